/*
 * Completes the ACT07 decision and holds the detail loader shared by every approval page plus the
 * revision form. The ACT07 POST checks the TempData copy against the posted licence, turns the
 * pressed button into a workflow action and status, calls the workflow service and, only on a "1"
 * answer, updates the licence status, each uploaded document's check result and remarks, and adds
 * a note, saving all in one call. GetLicenseFOOLDetailBySnAndId builds the approval view model
 * and, as a side effect, fills ViewBag and ViewData for the view of the current request. Revise
 * loads the same detail for the revision view and keeps it in TempData under "revise_data".
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using PELDAREN.DAL;
using PELDAREN.ViewModels;
using Microsoft.Owin.Security;
using System.Drawing.Imaging;
using PELDAREN.Helpers;
using PELDAREN.Models;
using Newtonsoft.Json;
using PELDAREN.Services;

namespace PELDAREN.Web.Controllers
{
    public partial class FOOLApplicantController : Controller
    {
        [AcceptVerbs(HttpVerbs.Post), ValidateAntiForgeryToken, HttpPost]
        public ActionResult ApprovalAct07(FOOLApprovalFormViewModel model)
        {
            // ambil data approval dulu dr tempdata
            FOOLApprovalFormViewModel tmpModelData = TempData["approval_data"] as FOOLApprovalFormViewModel;
            // A missing entry (already read, expired, or no ACT07 GET in this session) or one for
            // another licence sends the post to the error page.
            if (tmpModelData == null || tmpModelData.TrxLicenseViewModel.id_trx_license != model.TrxLicenseViewModel.id_trx_license)
            {
                return RedirectToAction("InternalError", "Error");
            }
            if (ModelState.IsValid)
            { 
                // The pressed submit button is the only form key present among these three, so
                // these flags tell which action the reviewer chose.
                bool yes = Request.Form["action_Y"] != null;
                bool no = Request.Form["action_N"] != null;
                bool revise = Request.Form["action_R"] != null;

                // Do Action In Workflow
                var wfAction = WorkflowAction.GetWFActions(yes, no, revise).Select(a => a.kode).FirstOrDefault();

                // get Status for next wf state
                string wfStatus = null;
                // Approve moves the licence to PRINT and reject to REJECTED; when only action_R is
                // posted, wfStatus stays null and that null is what gets written to the licence.
                if (yes)
                {
                    wfStatus = WorkflowStatus.PRINT;
                }
                else if (no)
                {
                    wfStatus = WorkflowStatus.REJECTED;
                }

                String DoWorkflowResult = "0";
                try
                {
                    // The workflow service is called first; if it throws, nothing has been written
                    // locally.
                    DoWorkflowResult = ServiceInterface.DoActionWorkflow(wfAction, tmpModelData.TrxWfViewModel.sn, Session["appCode"] as string);
                }
                catch (Exception)
                {
                    return RedirectToAction("InternalError", "Error");
                }

                // Any other answer skips every database write and still redirects home.
                if (DoWorkflowResult == "1")
                {
                    using (DbEntities entity = new DbEntities())
                    {
                        // update license status
                        t_trx_license license = entity.t_trx_license.Where(x => x.id_trx_license == tmpModelData.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                        license.id_wf_status = wfStatus;

                        // Update Document List Check List
                        int trxUploasDocCounter = 0;
                        // The document list is read fresh through the DAL rather than taken from
                        // the TempData copy, so it reflects the rows as they are now.
                        List<TrxUploadedDocumentViewModel> trxDocList = TrxUploadedDocumentDAL.GetListTrxUploadedDocumentByLicenseId(tmpModelData.TrxLicenseViewModel.id_trx_license);
                        // Posted entries are matched by document id and category together, so
                        // their order in the form does not matter; a document with no matching
                        // entry gets the type's default is_satisfied and no remark.
                        foreach(var item in trxDocList)
                        {
                            // get satisfy & remark
                            var satisfy = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == item.id_trx_uploaded_doc && a.id_doc_category == item.id_doc_category).Select(a => a.is_satisfied).FirstOrDefault();
                            var remark = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == item.id_trx_uploaded_doc && a.id_doc_category == item.id_doc_category).Select(a => a.doc_remark).FirstOrDefault();

                            // update uploaded doc
                            var updUploadedDoc = entity.t_trx_uploaded_document.Where(x => x.id_trx_uploaded_doc == item.id_trx_uploaded_doc).FirstOrDefault();
                            updUploadedDoc.is_satisfied = satisfy;
                            updUploadedDoc.updated_by = User.Identity.Name;
                            updUploadedDoc.updated_date = DateTime.Now;

                            // add remark if exist
                            if (remark != null)
                            {
                                // Each post adds a new active remark row rather than editing an
                                // earlier one, so a document's remarks build up over successive
                                // reviews.
                                entity.t_trx_uploaded_document_remarks.Add(
                                    new t_trx_uploaded_document_remarks()
                                    {
                                        id_trx_uploaded_doc_remarks = Guid.NewGuid().ToString().ToUpper(),
                                        id_trx_uploaded_doc = item.id_trx_uploaded_doc,
                                        doc_remark = remark,
                                        is_active = true,
                                        created_by = User.Identity.Name,
                                        created_date = DateTime.Now
                                    }
                                );
                            }

                            trxUploasDocCounter++;
                        }

                        // approval notes
                        entity.t_trx_license_notes.Add(
                            new t_trx_license_notes()
                            {
                                id_trx_lic_notes = Guid.NewGuid().ToString().ToUpper(),
                                id_trx_license = tmpModelData.TrxLicenseViewModel.id_trx_license,
                                wf_sn = tmpModelData.TrxWfViewModel.sn,
                                notes = model.Notes,
                                is_draft = false,
                                is_active = true,
                                created_by = User.Identity.Name,
                                created_date = DateTime.Now,
                                updated_by = User.Identity.Name,
                                updated_date = DateTime.Now
                            }
                        );

                        try
                        {
                            // The licence status, the document updates, the new remarks and the
                            // note all go to the database in this single SaveChanges call.
                            entity.SaveChanges();
                        }
                        catch (Exception)
                        {
                            return RedirectToAction("InternalError", "Error");
                        }
                    }
                }

            }

            ViewBag.ratingdrop = new SelectList(MstLicAircraftTypeRattingDAL.GetMasterAircraftRatingList(), "id_mst_aircraft_type", "aircraft_type");
            return RedirectToAction("Index", "Home");
        }

        /// <summary>
        /// The licence is loaded first because the applicant id and SOP type used further down come
        /// from it. The ViewBag and ViewData values set here reach only the view rendered in the
        /// same request; the model stored in TempData carries none of them.
        /// </summary>
        private FOOLApprovalFormViewModel GetLicenseFOOLDetailBySnAndId(string sn, string id_trx_license)
        {
            FOOLApprovalFormViewModel model = new FOOLApprovalFormViewModel();

            model.TrxLicenseViewModel = TrxLicenseDAL.GetTrxLicenseById(id_trx_license);
            model.Applicant = MstApplicantDAL.GetApplicantById(model.TrxLicenseViewModel.id_applicant);

            ViewBag.PositionOrPIC = new SelectList(MstLookupDAL.GetLookupListByGroup("Position / PIC"), "lookup_value", "lookup_value");

            model.TrxLicenseNotesViewModel = TrxLicenseNotesDAL.GetListTrxLicenseNotesByLicenseId(id_trx_license);
            // The workflow record found by serial is what the POST actions later use for the
            // workflow call and for each note's wf_sn.
            model.TrxWfViewModel = TrxWfDAL.GetTrxWfBySn(sn);
            // This joined document list fills MstDocUploadViewModel, the same collection the ACT07
            // POST receives back with is_satisfied and doc_remark.
            model.MstDocUploadViewModel = TrxUploadedDocumentDAL.GetListTrxUploadedDocumentByLicenseIdWithJoin(id_trx_license);

            // Empty objects give the scan upload fields in the view something to bind to.
            model.LicenseScan = new MstDocUploadViewModel();
            model.TrxLicenseUploadViewModel = new TrxLicenseUploadViewModel();

            model.TrxLicAircraftTypeRatingViewModel = TrxLicAircraftTypeRatingDAL.GetListTrxLicAircraftTypeRatingByLicenseId(id_trx_license);
            model.TrxLicCompetencyCheckViewModel = TrxLicCompetencyCheckDAL.GetListTrxLicCompetencyCheckByLicenseId(id_trx_license);
            model.TrxLicRecurrentTypeOfAircraftViewModel = TrxLicRecurrentTypeOfAircraftDAL.GetListTrxLicRecurrentTypeOfAircraftByLicenseId(id_trx_license);
            model.TrxLicFamiliarizationFlightViewModel = TrxLicFamiliarizationFlightDAL.GetListTrxLicFamiliarizationFlightByLicenseId(id_trx_license);
            model.TrxLicDispatchResourceManagementViewModel = TrxLicDispatchResourceManagementDAL.GetListTrxLicDispatchResourceManagementByLicenseId(id_trx_license);
            model.TrxLicAviationSecurityViewModel = TrxLicAviationSecurityDAL.GetListTrxLicAviationSecurityByLicenseId(id_trx_license);
            model.TrxLicDangerousGoodsViewModel = TrxLicDangerousGoodsDAL.GetListTrxLicDangerousGoodsByLicenseId(id_trx_license);
            model.TrxLicMedicalCertificateViewModel = TrxLicMedicalCertificateDAL.GetListTrxLicMedicalCertificateByLicenseId(id_trx_license);

            // Five SKILL codes are looked up for the licence's SOP type, each stored under its own
            // code as the ViewData key.
            ViewData["SKILL01"] = MstMappingSkillLessTimeDAL.GetMinDateBySopTypeAndSkill(model.TrxLicenseViewModel.id_sop_type, "SKILL01");
            ViewData["SKILL05"] = MstMappingSkillLessTimeDAL.GetMinDateBySopTypeAndSkill(model.TrxLicenseViewModel.id_sop_type, "SKILL05");
            ViewData["SKILL06"] = MstMappingSkillLessTimeDAL.GetMinDateBySopTypeAndSkill(model.TrxLicenseViewModel.id_sop_type, "SKILL06");
            ViewData["SKILL07"] = MstMappingSkillLessTimeDAL.GetMinDateBySopTypeAndSkill(model.TrxLicenseViewModel.id_sop_type, "SKILL07");
            ViewData["SKILL08"] = MstMappingSkillLessTimeDAL.GetMinDateBySopTypeAndSkill(model.TrxLicenseViewModel.id_sop_type, "SKILL08");

            return model;
        }

        [CustomAuthorize]
        public ActionResult Revise(string p_sn, string p_id_trx_license)
        {
            FOOLApprovalFormViewModel model = GetLicenseFOOLDetailBySnAndId(p_sn, p_id_trx_license);
            model.wf_activity_name = "ACTR";
            // The maximum upload size is read from the MAX_FILE_UPLOAD_SIZE parameter row and
            // passed to the revision view.
            ViewData["DocUploadFileSize"] = MstParameterDAL.GetDataById("MAX_FILE_UPLOAD_SIZE").param_value;
            ViewBag.ratingdrop = new SelectList(MstLicAircraftTypeRattingDAL.GetMasterAircraftRatingList(), "id_mst_aircraft_type", "aircraft_type");
            // Set TempData as transmitter to dashboard Controller ( SAVE UPLOAD)
            TempData["revise_data"] = model;
            return View("Revise",model);
        }
    }
}
