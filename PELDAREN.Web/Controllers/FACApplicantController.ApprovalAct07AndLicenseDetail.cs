/*
 * Shows a licence application at workflow step ACT07 for approval and then records the reviewer's
 * decision. The GET action builds a detail model through GetLicenseFACLDetailBySnAndId, fills
 * ViewBag with dropdowns and workflow actions, keeps the model in TempData and renders the shared
 * "Approval" view. The POST action needs that TempData entry from a preceding GET for the same
 * licence. It works out which submit button was pressed, sends the matching workflow action to
 * ServiceInterface, and only on a "1" result writes the licence status, per-document checks,
 * remarks, a note and a log row in one database context.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using PELDAREN.DAL;
using PELDAREN.Helpers;
using PELDAREN.Models;
using PELDAREN.Services;
using PELDAREN.ViewModels;

namespace PELDAREN.Web.Controllers
{
    [CustomAuthorize]
    public partial class FACApplicantController : Controller
    {
        /// <summary>
        /// Renders the approval page for the workflow item p_sn and licence p_id_trx_license, and
        /// prepares the TempData entry the POST action checks against.
        /// </summary>
        public ActionResult ApprovalAct07(string p_sn, string p_id_trx_license)
        {
            ViewBag.isRequestedEye = true;
            ViewBag.documentUploadStatus = false;
            ViewBag.UploadDocumentForm = new UploadDocumentForm();
            ViewBag.documentUploadNote = new TrxDocUploadNoteViewModel();
            ViewBag.RemarkLog = new TrxRemarkLogViewModel();

            // The flags ask for the approve and reject actions but not re-request. The first entry
            // is relabelled "Approved" for display, so the list must hold at least one action or
            // the index throws.
            List<WorkflowAction> lwa = WorkflowAction.GetWFActions(true, true, false);
            lwa[0].name = "Approved";
            ViewBag.WFActions = lwa;

            ViewBag.AircraftOrSIM = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");
            ViewBag.ratingdrop = new SelectList(MstLicAircraftTypeRattingDAL.GetMasterAircraftRatingList(), "id_mst_aircraft_type", "aircraft_type");
            // Besides building the model, the helper sets ViewBag.PositionOrPIC and the SKILL
            // ViewData dates, so it must run in this request before the view is returned.
            FACApprovalViewModel model = GetLicenseFACLDetailBySnAndId(p_sn, p_id_trx_license);

            // Set after loading so the shared Approval view knows which workflow step it is
            // showing.
            model.wf_activity_name = "ACT07";

            // The posted model is never trusted for the workflow serial number or the licence row;
            // the POST reads both from this stored copy.
            TempData["approval_data"] = model;

            return View("Approval", model);
        }

        [HttpPost]
        [AcceptVerbs(HttpVerbs.Post)]
        [ValidateAntiForgeryToken]
        public ActionResult ApprovalAct07(FACApprovalViewModel model)
        {
            // The GET action stores the loaded model in TempData; it is read once here, so a
            // repost, a post without a prior GET, or one whose TempData holds another licence,
            // goes to the error page.
            var approvalViewModel = TempData["approval_data"] as FACApprovalViewModel;
            if (approvalViewModel == null || approvalViewModel.TrxLicenseViewModel.id_trx_license != model.TrxLicenseViewModel.id_trx_license)
            {
                return RedirectToAction("InternalError", "Error");
            }

            if (ModelState.IsValid)
            {
                // A browser posts only the name of the submit button that was clicked, so at most
                // one of these flags is normally true. If none is present, all three stay false.
                bool submitApprove = Request.Form["action_Y"] != null;
                bool submitReject = Request.Form["action_N"] != null;
                bool submitReRequest = Request.Form["action_R"] != null;

                // Takes the code of the first workflow action matching the flags; it is null when
                // no action matches.
                string id = WorkflowAction.GetWFActions(submitApprove, submitReject, submitReRequest).Select(a => a.kode).FirstOrDefault();

                // Re-request leaves status null, and that null is what is later written to the
                // licence's id_wf_status.
                string status = null;
                if (submitApprove)
                {
                    status = WorkflowStatus.PRINT;
                }
                else if (submitReject)
                {
                    status = WorkflowStatus.REJECTED;
                }
                // Only a service reply of exactly "1" leads to database changes; any other value,
                // including this default, skips them.
                string result = "0";

                try
                {
                    // The serial number comes from the TempData copy, and the application code
                    // comes from the session.
                    result = ServiceInterface.DoActionWorkflow(id,
                        approvalViewModel.TrxWfViewModel.sn,
                        Session["appCode"] as string);
                }
                catch (Exception)
                {
                    return RedirectToAction("InternalError", "Error");
                }

                // For any other result nothing is saved, and the user still ends at the Home
                // redirect below with no message.
                if (result == "1")//1=Successfull
                {
                    using (DbEntities context = new DbEntities())
                    {

                        var license = context.t_trx_license
                            .Where(x => x.id_trx_license == approvalViewModel.TrxLicenseViewModel.id_trx_license)
                            .FirstOrDefault();

                        // Only a rejection stamps the licence's issued date and its updated_by and
                        // updated_date fields; approval changes only the status.
                        if (submitReject)
                        {
                            license.lic_issued_date = DateTime.Now;
                            license.updated_by = User.Identity.Name;
                            license.updated_date = DateTime.Now;
                        }

                        license.id_wf_status = status;

                        int countDoc = 0;
                        // The document list is read by the licence id from the TempData model, so
                        // only documents stored for that licence are updated. Posted entries for
                        // other ids are ignored.
                        List<TrxUploadedDocumentViewModel> documentList = TrxUploadedDocumentDAL.GetListTrxUploadedDocumentByLicenseId(approvalViewModel.TrxLicenseViewModel.id_trx_license);
                        foreach (var doc in documentList)
                        {
                            // Document checks are matched by id_trx_uploaded_doc from the posted
                            // list; a document with no posted entry gets is_satisfied null, which
                            // overwrites any earlier value.
                            bool? isSatisfied = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).Select(a => a.is_satisfied).FirstOrDefault();
                            string remarks = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).Select(a => a.doc_remark).FirstOrDefault();

                            // Loaded through this context so the edits below are tracked and saved
                            // by the single SaveChanges.
                            t_trx_uploaded_document tud = context.t_trx_uploaded_document.Where(x => x.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).FirstOrDefault();
                            tud.is_satisfied = isSatisfied;
                            tud.updated_by = User.Identity.Name;
                            tud.updated_date = DateTime.Now;

                            // A null remark adds nothing, but an empty string still creates a row.
                            // Each posted remark adds a new row, and earlier remarks stay in
                            // place.
                            if (remarks != null)
                            {
                                context.t_trx_uploaded_document_remarks.Add(new t_trx_uploaded_document_remarks()
                                {
                                    id_trx_uploaded_doc_remarks = Guid.NewGuid().ToString().ToUpper(),
                                    id_trx_uploaded_doc = doc.id_trx_uploaded_doc,
                                    doc_remark = remarks,
                                    is_active = true,
                                    created_by = User.Identity.Name,
                                    created_date = DateTime.Now
                                });
                            }

                            countDoc++;
                        }

                        // One note row is added per decision, linked to both the licence and the
                        // workflow serial number, even when model.Notes is empty.
                        context.t_trx_license_notes.Add(new t_trx_license_notes()
                        {
                            id_trx_lic_notes = Guid.NewGuid().ToString().ToUpper(),
                            id_trx_license = approvalViewModel.TrxLicenseViewModel.id_trx_license,
                            wf_sn = approvalViewModel.TrxWfViewModel.sn,
                            notes = model.Notes,
                            is_draft = false,
                            is_active = true,
                            created_by = User.Identity.Name,
                            created_date = DateTime.Now,
                            updated_by = User.Identity.Name,
                            updated_date = DateTime.Now
                        });

                        //Mst Log Report Logging for Action Print / Reject
                        context.t_trx_log.Add(new t_trx_log()
                        {
                            id = Guid.NewGuid().ToString().ToUpper(),
                            id_tx = model.TrxLicenseViewModel.id_trx_license,
                            origin_table = string.Empty,
                            log_type = LogStatus.LOGTYPE,
                            message = LogStatus.MessageFormat(LogStatus.UPDATED, submitReject ? LogStatus.REJECTED : LogStatus.PRINT),
                            status = LogStatus.SUCCESS,
                            created_by = User.Identity.Name,
                            created_dt = DateTime.Now
                        });

                        // All changes above are committed in one SaveChanges, so they succeed or
                        // fail together; a failure sends the user to the error page.
                        try
                        {
                            context.SaveChanges();
                        }
                        catch (Exception)
                        {
                            return RedirectToAction("InternalError", "Error");
                        }
                    }
                }
            }

            ViewBag.ratingdrop = new SelectList(MstLicAircraftTypeRattingDAL.GetMasterAircraftRatingList(), "id_mst_aircraft_type", "aircraft_type");
            // Reached after a successful save, a service result other than "1", or an invalid
            // ModelState; the last case discards the post without saving.
            return RedirectToAction("Index", "Home");
        }

        /// <summary>
        /// Gathers every section of a licence from its DAL calls into one FACApprovalViewModel. It
        /// also writes ViewBag and ViewData entries as a side effect.
        /// </summary>
        private FACApprovalViewModel GetLicenseFACLDetailBySnAndId(string sn, string id_trx_license)
        {

            FACApprovalViewModel model = new FACApprovalViewModel();

            // Later steps read id_applicant, license_no and id_sop_type from this result, so a
            // licence id that loads nothing stops the method at the first of those reads.
            model.TrxLicenseViewModel = TrxLicenseDAL.GetTrxLicenseById(id_trx_license);

            model.fac_license_no = MstLicenseDAL.GetLicenseNoByTrxLicenseId(id_trx_license);

            model.Applicant = MstApplicantDAL.GetApplicantById(model.TrxLicenseViewModel.id_applicant);

            model.TrxLicAircraftTypeRatingViewModel =
                TrxLicAircraftTypeRatingDAL.GetListTrxLicAircraftTypeRatingByLicenseId(id_trx_license);

            // Populates a dropdown for the view; it is stored in ViewBag and not on the model, so
            // it works only when called from an action that returns a view.
            ViewBag.PositionOrPIC = new SelectList(MstLookupDAL.GetLookupListByGroup("Position / PIC"), "lookup_value", "lookup_value");

            model.TrxLicCompetencyCheckViewModel = TrxLicCompetencyCheckDAL.GetListTrxLicCompetencyCheckByLicenseId(id_trx_license);

            model.TrxLicRecurrentTypeOfAircraftViewModel = TrxLicRecurrentTypeOfAircraftDAL.GetListTrxLicRecurrentTypeOfAircraftByLicenseId(id_trx_license);

            model.TrxLicCrewEmergencyTrainingViewModel = TrxLicCrewEmergencyTrainingDAL.GetListTrxLicCrewEmergencyTrainingByLicenseId(id_trx_license);

            model.TrxLicAviationSecurityViewModel = TrxLicAviationSecurityDAL.GetListTrxLicAviationSecurityByLicenseId(id_trx_license);

            model.TrxLicDangerousGoodsViewModel = TrxLicDangerousGoodsDAL.GetListTrxLicDangerousGoodsByLicenseId(id_trx_license);

            model.TrxLicCrewResourceManagementViewModel= TrxLicCrewResourceManagementDAL.GetListTrxLicCrewResourceManagementByLicenseId(id_trx_license);

            model.TrxLicenseNotesViewModel = TrxLicenseNotesDAL.GetListTrxLicenseNotesByLicenseId(id_trx_license);
            // Its sn is what the POST action passes to the workflow service, taken from the stored
            // TempData copy.
            model.TrxWfViewModel = TrxWfDAL.GetTrxWfBySn(sn);
            // The join variant supplies the master document list whose id_trx_uploaded_doc values
            // the POST uses to match posted checks.
            model.MstDocUploadViewModel = TrxUploadedDocumentDAL.GetListTrxUploadedDocumentByLicenseIdWithJoin(id_trx_license);
            model.TrxLicMedicalCertificateViewModel = TrxLicMedicalCertificateDAL.GetListTrxLicMedicalCertificateByLicenseId(id_trx_license);

            // Pre-fills the licence upload form with the licence id and the number from the loaded
            // licence.
            model.TrxLicenseUploadViewModel = new TrxLicenseUploadViewModel()
            {
                id_trx_license = id_trx_license,
                license_no = model.TrxLicenseViewModel.license_no
            };

            //SKILL01 Assesment Date by SopTypeId
            ViewData["SKILL01"] =
                MstMappingSkillLessTimeDAL.GetMinDateBySopTypeAndSkill(model.TrxLicenseViewModel.id_sop_type, "SKILL01");
            //SKILL05 Assesment Date by SopTypeId
            ViewData["SKILL05"] =
                MstMappingSkillLessTimeDAL.GetMinDateBySopTypeAndSkill(model.TrxLicenseViewModel.id_sop_type, "SKILL05");
            //SKILL06 Assesment Date by SopTypeId
            ViewData["SKILL06"] =
                MstMappingSkillLessTimeDAL.GetMinDateBySopTypeAndSkill(model.TrxLicenseViewModel.id_sop_type, "SKILL06");
            //SKILL07 Assesment Date by SopTypeId
            ViewData["SKILL07"] =
                MstMappingSkillLessTimeDAL.GetMinDateBySopTypeAndSkill(model.TrxLicenseViewModel.id_sop_type, "SKILL07");

            // wf_activity_name is left unset here; the calling action assigns it.
            return model;
        }
    }
}
