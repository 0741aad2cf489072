/*
 * Shows and processes the ACT02 approval step for a FOOL licence. The GET action loads the licence
 * detail, fills the dropdowns and workflow buttons, keeps the loaded model in TempData and renders
 * the shared Approval view. The POST action reads that entry back and runs the chosen workflow
 * action for its serial number. Only when the workflow service returns "1" does it save, in one
 * go, per-document verdicts and remarks, a licence note and, on revise, the revised status. Every
 * path of the post ends in a redirect, to the error page or to the home page.
 */
using PELDAREN.DAL;
using PELDAREN.Helpers;
using PELDAREN.Models;
using PELDAREN.Services;
using PELDAREN.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace PELDAREN.Web.Controllers
{
    public partial class FOOLApplicantController : Controller
    {
        /// <summary>
        /// p_sn and p_id_trx_license are only passed on to GetLicenseFOOLDetailBySnAndId to load
        /// the detail shown on the form.
        /// </summary>
        public ActionResult ApprovalAct02(string p_sn, string p_id_trx_license)
        {
            ViewBag.Logs = true;

            ViewBag.UploadDocumentForm = true;

            ViewBag.RemarkLog = true;

            // Takes the same argument order as the post (approve, not approve, revise), so here
            // only the not-approve flag is off.
            ViewBag.WFActions = WorkflowAction.GetWFActions(true, false, true);

            ViewBag.AircraftOrSIM = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");

            ViewBag.ratingdrop = new SelectList(MstLicAircraftTypeRattingDAL.GetMasterAircraftRatingList(), "id_mst_aircraft_type", "aircraft_type");

            FOOLApprovalFormViewModel result = GetLicenseFOOLDetailBySnAndId(p_sn, p_id_trx_license);
            // Set before the TempData store below, so the post reads back a model that already
            // carries the step name.
            result.wf_activity_name = "ACT02";

            TempData["approval_data"] = result;

            return View("Approval", result);
        }

        [HttpPost]
        [AcceptVerbs(HttpVerbs.Post)]
        [ValidateAntiForgeryToken]
        public ActionResult ApprovalAct02(FOOLApprovalFormViewModel model)
        {
            // Taken from TempData, not from the posted model, so sn and id_trx_license come from
            // the server-side load. It is null if the entry has expired or was already read; a null
            // or another licence's load (an approval page opened later in the same session) sends
            // the post to the error page.
            FOOLApprovalFormViewModel result = (TempData["approval_data"] as FOOLApprovalFormViewModel);
            if (result == null || result.TrxLicenseViewModel.id_trx_license != model.TrxLicenseViewModel.id_trx_license)
            {
                return RedirectToAction("InternalError", "Error");
            }

            if (ModelState.IsValid)
            {
                // Each flag is true when a form field of that name was posted, which is how the
                // pressed submit button is told apart.
                bool approve = Request.Form["action_Y"] != null;
                bool not_approve = Request.Form["action_N"] != null;
                bool revise = Request.Form["action_R"] != null;

                // Only the first code returned for these flags is used; if the returned list is
                // empty, FirstOrDefault gives a null action.
                string action = WorkflowAction.GetWFActions(approve, not_approve, revise).Select(a => a.kode).FirstOrDefault();

                string idStatus = null;
                // Only revise changes the licence status in this method; approve and not approve
                // leave id_wf_status untouched here.
                if (revise)
                {
                    idStatus = WorkflowStatus.REVISED;
                }

                string result2 = "0";
                try
                {
                    result2 = ServiceInterface.DoActionWorkflow(action, result.TrxWfViewModel.sn, Session["appCode"] as string);
                }
                catch (Exception e)
                {
                    return RedirectToAction("InternalError", "Error");
                }

                // Any other return value, including null, skips every database write and falls
                // through to the home page.
                if (result2 == "1")
                {
                    using (DbEntities dbEntity = new DbEntities())
                    {
                        if (revise)
                        {
                            t_trx_license trxLicense = dbEntity.t_trx_license.Where(x => x.id_trx_license == result.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                            trxLicense.id_wf_status = idStatus;
                        }

                        // Documents come from the database, not from the post, so each document of
                        // the licence is updated; one missing from the posted list gets
                        // is_satisfied set to null, since FirstOrDefault on bool? yields null.
                        List<TrxUploadedDocumentViewModel> trxUploadedDocumentList = TrxUploadedDocumentDAL.GetListTrxUploadedDocumentByLicenseId(result.TrxLicenseViewModel.id_trx_license);
                        foreach (TrxUploadedDocumentViewModel doc in trxUploadedDocumentList)
                        {
                            bool? isSatisfied = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).Select(a => a.is_satisfied).FirstOrDefault();
                            string remarks = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).Select(a => a.doc_remark).FirstOrDefault();

                            t_trx_uploaded_document trxUploadedDocument = dbEntity.t_trx_uploaded_document.Where(x => x.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).FirstOrDefault();
                            trxUploadedDocument.is_satisfied = isSatisfied;
                            trxUploadedDocument.updated_by = User.Identity.Name;
                            trxUploadedDocument.updated_date = DateTime.Now;

                            // A remark row is added only for a non-null posted remark, so an empty
                            // string still creates one.
                            if (remarks != null)
                            {
                                dbEntity.t_trx_uploaded_document_remarks.Add(new t_trx_uploaded_document_remarks
                                {
                                    id_trx_uploaded_doc_remarks = Guid.NewGuid().ToString().ToUpper(),
                                    id_trx_uploaded_doc = doc.id_trx_uploaded_doc,
                                    doc_remark = remarks,
                                    is_active = true,
                                    created_by = User.Identity.Name,
                                    created_date = DateTime.Now
                                });
                            }
                        }

                        // One note is written per action, tied to both the licence and the
                        // workflow serial number.
                        dbEntity.t_trx_license_notes.Add(new t_trx_license_notes
                        {
                            id_trx_lic_notes = Guid.NewGuid().ToString().ToUpper(),
                            id_trx_license = result.TrxLicenseViewModel.id_trx_license,
                            wf_sn = result.TrxWfViewModel.sn,
                            notes = model.Notes,
                            is_draft = false,
                            is_active = true,
                            created_by = User.Identity.Name,
                            created_date = DateTime.Now,
                            updated_by = User.Identity.Name,
                            updated_date = DateTime.Now
                        });

                        try
                        {
                            // The status, document, remark and note changes all go out in this
                            // single save. The email follows only after it succeeds, and an
                            // exception from SendEmailRevise also leads to the error page although
                            // the data is already saved.
                            dbEntity.SaveChanges();
                            if (revise)
                            {
                                SendEmailRevise(model);
                            }
                        }
                        catch (Exception e)
                        {
                            return RedirectToAction("InternalError", "Error");
                        }
                    }
                }
            }

            ViewBag.ratingdrop = new SelectList(MstLicAircraftTypeRattingDAL.GetMasterAircraftRatingList(), "id_mst_aircraft_type", "aircraft_type");

            // Every other path ends on the home page, whether the model was invalid, the workflow
            // call was refused or the save succeeded.
            return RedirectToAction("Index", "Home");
        }

    }
}
