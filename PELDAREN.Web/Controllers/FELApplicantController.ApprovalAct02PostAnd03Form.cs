/*
 * Handles a validator's decision on a licence application and renders the review form for the
 * ACT03 workflow step. ApprovalAct02 checks the posted licence against the page state kept in
 * TempData. It turns the pressed submit button into a workflow action and sends it to the workflow
 * service. Only when the service answers "1" does it update document flags, remark logs, a licence
 * note and, on revise, the licence status, all in one database save. ApprovalAct03 loads the
 * licence detail and stores it in TempData under the "approval_data" key that ApprovalAct02 reads
 * back.
 */
using PELDAREN.DAL;
using PELDAREN.Helpers;
using PELDAREN.Models;
using PELDAREN.Services;
using PELDAREN.ViewModels;
using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace PELDAREN.Web.Controllers
{
    public partial class FELApplicantController : Controller
    {
        //
        // POST: /FELApplicant/ApprovalAct02
        /// <summary>
        /// disubmit oleh admin (validator)
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        [CustomAuthorize]
        [HttpPost]
        [AcceptVerbs(HttpVerbs.Post)]
        [ValidateAntiForgeryToken]
        public ActionResult ApprovalAct02(FELApprovalViewModel model)
        {
            // The page state comes from TempData written when the approval page was rendered, not
            // from the posted model. TempData is read only once, so a repeated post, or one whose
            // TempData holds another licence, goes to the error page.
            var result = TempData["approval_data"] as FELApprovalViewModel;
            if (result == null || result.TrxLicenseViewModel.id_trx_license != model.TrxLicenseViewModel.id_trx_license)
            {
                return RedirectToAction("InternalError", "Error");
            }

            // When model state is invalid, neither the workflow service nor the database is
            // touched, and the user still lands on the Home page.
            if (ModelState.IsValid)
            {
                // Each flag is true when the form posted a field of that name, which is how the
                // pressed submit button is detected.
                var isAction_Y = Request.Form["action_Y"] == null ? false : true;
                var isAction_N = Request.Form["action_N"] == null ? false : true;
                var isAction_R = Request.Form["action_R"] == null ? false : true;

                // Only the code of the first matching action is used; if the flags match none,
                // wfAction is the default value.
                var wfAction = WorkflowAction.GetWFActions(isAction_Y, isAction_N, isAction_R).Select(a => a.kode).FirstOrDefault();
                string statusVal = null;

                // Only a revise changes the licence status here; approve and reject leave
                // statusVal null and the licence row unchanged.
                if (isAction_R)
                {
                    statusVal = WorkflowStatus.REVISED;
                }

                // Any response other than "1" skips all database work but still redirects to Home,
                // so the user sees no error.
                var responseWF = "0";

                try
                {
                    // The workflow serial number comes from the stored page state rather than the
                    // posted model, and the application code comes from the session.
                    responseWF = ServiceInterface.DoActionWorkflow(wfAction, result.TrxWfViewModel.sn, Session["appCode"] as string);
                }
                catch (Exception)
                {
                    return RedirectToAction("InternalError", "Error");
                }

                if (responseWF == "1")
                {
                    // One context gathers every change, so the status, documents, remarks and note
                    // are written by the single SaveChanges below.
                    DbEntities context = new DbEntities();

                    try
                    {
                        //license status
                        if (isAction_R)
                        {
                            var license = context.t_trx_license
                                .Where(x => x.id_trx_license == result.TrxLicenseViewModel.id_trx_license)
                                .FirstOrDefault();            
                            license.id_wf_status = statusVal;
                            license.updated_by = User.Identity.Name;
                            license.updated_date = DateTime.Now;
                        }

                        //UploadDocument
                        var satisfied = 0;
                        // The loop runs over the documents stored for the licence, not the posted
                        // list. Posted entries with other ids are ignored, and a stored document
                        // with no posted entry gets the default value for is_satisfied.
                        var trx_uploaded_doc = TrxUploadedDocumentDAL.GetListTrxUploadedDocumentByLicenseId(result.TrxLicenseViewModel.id_trx_license);

                        foreach (var doc in trx_uploaded_doc)
                        {
                            var is_satisfied = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc)
                                .Select(a => a.is_satisfied)
                                .FirstOrDefault();

                            var doc_remark = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc)
                                .Select(a => a.doc_remark)
                                .FirstOrDefault();

                            var trx_upload = context.t_trx_uploaded_document
                                .Where(x => x.id_trx_uploaded_doc == doc.id_trx_uploaded_doc)
                                .FirstOrDefault();

                            trx_upload.is_satisfied = is_satisfied;
                            trx_upload.updated_by = User.Identity.Name;
                            trx_upload.updated_date = DateTime.Now;

                            #region saving remark log

                            // A remark row is added whenever the posted remark is not null, so an
                            // empty string still creates a log entry.
                            if (doc_remark != null)
                            {
                               context.t_trx_uploaded_document_remarks.Add(new PELDAREN.Models.t_trx_uploaded_document_remarks
                                {
                                   id_trx_uploaded_doc_remarks = Guid.NewGuid().ToString().ToUpper(),
                                   id_trx_uploaded_doc = doc.id_trx_uploaded_doc,
                                   doc_remark = doc_remark,
                                   is_active = true,
                                   created_by = User.Identity.Name,
                                   created_date = DateTime.Now
                                });
                            }
                            #endregion

                            satisfied++;
                        }

                        //Notes                       
                        context.t_trx_license_notes.Add(new PELDAREN.Models.t_trx_license_notes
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
                            // The workflow service has already returned "1" by the time this runs.
                            // A failed save only redirects to the error page.
                            context.SaveChanges();
                        }
                        catch (Exception)
                        {
                            return RedirectToAction("InternalError", "Error");
                        }

                        try
                        {
                            // The applicant is emailed only after the save succeeds. A failure in
                            // sending the email sends the user to the error page.
                            if (isAction_R) {
                                SendEmailRevise(model);
                            }
                        }
                        catch (Exception) { return RedirectToAction("InternalError", "Error"); }
                    }
                    finally
                    {
                        // This runs on every exit from the try block, including the error
                        // redirects and the early returns.
                        if (context != null)
                            context.Dispose();
                    }
                }
            }
            // Reached after a successful save, after a workflow response other than "1", or when
            // model state is invalid.
            return RedirectToAction("Index", "Home");
        }

        /// <summary>
        /// ini untuk data review (revise/en-Route/return) ACT02
        /// </summary>
        /// <returns></returns>
        [CustomAuthorize]
        public ActionResult ApprovalAct03(String p_sn, String p_id_trx_license)
        {
            // These flags tell the shared Approval view which sections to show for this step: logs
            // and the upload form are on, while upload status, upload note and the remark log are
            // off.
            ViewBag.Logs = true;
            ViewBag.documentUploadStatus = false;
            ViewBag.UploadDocumentForm = true;
            ViewBag.documentUploadNote = false;
            ViewBag.RemarkLog = false;

            // The arguments follow the Y, N, R order used in ApprovalAct02, so revise is not
            // offered here. The first entry's display name is replaced with "Approved".
            var wfActions = WorkflowAction.GetWFActions(true, true, false);
            wfActions[0].name = "Approved";

            ViewBag.WFActions = wfActions;
            ViewBag.AircraftOrSIM = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");
            // The detail is looked up from the serial number and licence id in the request, then
            // tagged as activity ACT03.
            var result = GetLicenseFELDetailBySnAndId(p_sn, p_id_trx_license);
            result.wf_activity_name = "ACT03";
            // Stored so that the next post of this form can be checked against the same licence
            // id.
            TempData["approval_data"] = result;
            return View("Approval", result);
        }
    }
}
