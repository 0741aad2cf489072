/*
 * Runs the last two approval steps of a licence workflow. The ACT07 post reads which decision
 * button was pressed and advances the workflow through the service. If the service returns "1", it
 * saves the licence status, each uploaded document's satisfaction flag and remark, and a licence
 * note in one save. The ACT08 GET loads the licence detail, stores it in TempData and renders the
 * shared Approval view. The ACT08 post checks that stored data, advances the workflow with a fixed
 * "Y", marks the licence finished, adds a note, saves and sends an email. Any service result other
 * than "1" skips every database write.
 */
using System;
using System.Data.Entity;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using PELDAREN.DAL;
using PELDAREN.Models;
using PELDAREN.ViewModels;
using PELDAREN.Helpers;
using PELDAREN.Services;

namespace PELDAREN.Web.Controllers
{
    public partial class SPPLApplicantController : Controller
    {

        // POST: SPPLApplicant/ApprovalAct07/
        [HttpPost]
        [AcceptVerbs(HttpVerbs.Post)]
        [ValidateAntiForgeryToken]
        [CustomAuthorize]
        public ActionResult ApprovalAct07(SPPLApprovalFormViewModel model)
        {
            // The form data comes from TempData, which only holds what the GET action for this
            // activity stored on the previous request and is emptied once read, so a post without
            // that GET first leaves result null; that, or another licence's data (an approval page
            // opened later in the same session), sends the post to the error page.
            SPPLApprovalFormViewModel result = TempData["approval_data"] as SPPLApprovalFormViewModel;
            if (result == null || result.TrxLicenseViewModel.id_trx_license != model.TrxLicenseViewModel.id_trx_license)
            {
                return RedirectToAction("InternalError", "Error");
            }
            if (ModelState.IsValid)
            {
                // A browser posts the name of a submit button only for the button that was
                // clicked, so at most one of these flags is normally true.
                bool Approve_Y = Request.Form["action_Y"] != null;
                bool Approve_N = Request.Form["action_N"] != null;
                bool Approve_R = Request.Form["action_R"] != null;

                // The workflow action code is taken from the first action matching the flags.
                // FirstOrDefault yields null when none match, and that null is passed to the
                // service.
                string doAction = WorkflowAction.GetWFActions(Y: Approve_Y, N: Approve_N, R: Approve_R).Select(a => a.kode).FirstOrDefault();
                // Only Y and N map to a status here. Any other choice, such as R, leaves wfStatus
                // null, and that null is what gets written to the licence below.
                string wfStatus = null;

                if (Approve_Y == true)
                {
                    wfStatus = WorkflowStatus.PRINT;
                }
                else if (Approve_N == true)
                {
                    wfStatus = WorkflowStatus.REJECTED;
                }

                // The default is anything but "1", so only an explicit success string from the
                // service leads to the database writes.
                string result_wf = "0";
                try
                {
                    // If the session holds no appCode, null is passed. Any exception from the
                    // service ends the request at the error page before anything is saved.
                    result_wf = ServiceInterface.DoActionWorkflow(doAction, result.TrxWfViewModel.sn, Session["appCode"] as string);
                }
                catch (Exception)
                {
                    return RedirectToAction("InternalError", "Error");
                }

                // Every result other than "1" falls through to the home redirect with the licence
                // and documents unchanged.
                if (result_wf == "1")
                {

                    // Everything below is tracked by this one context and committed by the single
                    // SaveChanges at the end.
                    DbEntities context = new DbEntities();

                    /* update trx license */
                    var license = context.t_trx_license.Where(x => x.id_trx_license == result.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                    license.id_wf_status = wfStatus;
                    // Only approval stamps the issue date, so a rejection leaves lic_issued_date
                    // as it was.
                    if (Approve_Y == true)
                    {
                        /* set lic_issued_date */
                        license.lic_issued_date = DateTime.Now;
                    }
                    int count_satisfied_upload = 0;
                    // The loop runs over documents stored for the licence, not over the posted
                    // list. Posted entries with other ids are ignored.
                    foreach (TrxUploadedDocumentViewModel doc in TrxUploadedDocumentDAL.GetListTrxUploadedDocumentByLicenseId(result.TrxLicenseViewModel.id_trx_license))
                    {
                        // A stored document with no matching posted entry gets satisfied = null
                        // and no remark. For example, if the post lists only document A, document
                        // B's flag is overwritten with null.
                        bool? satisfied = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).Select(a => a.is_satisfied).FirstOrDefault();
                        string doc_remark = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).Select(a => a.doc_remark).FirstOrDefault();

                        /* update trx uploaded document */
                        var trx_upload_doc = context.t_trx_uploaded_document.Where(x => x.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).FirstOrDefault();
                        trx_upload_doc.is_satisfied = satisfied;
                        trx_upload_doc.updated_by = User.Identity.Name;
                        trx_upload_doc.updated_date = DateTime.Now;

                        /* insert remarks */
                        if (doc_remark != null)
                        {
                            // A new remark row is added for each document whose posted remark is
                            // non-null. Earlier remarks stay, so repeated approvals add more rows.
                            context.t_trx_uploaded_document_remarks.Add(new t_trx_uploaded_document_remarks
                            {
                                id_trx_uploaded_doc_remarks = Guid.NewGuid().ToString().ToUpper(),
                                id_trx_uploaded_doc = doc.id_trx_uploaded_doc,
                                doc_remark = doc_remark,
                                is_active = true,
                                created_by = User.Identity.Name,
                                created_date = DateTime.Now
                            });
                        }

                        count_satisfied_upload++;
                    }
                    
                    /* insert trx license notes */
                    context.t_trx_license_notes.Add(new t_trx_license_notes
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

                    // The status, document, remark and note changes are committed together, and
                    // the context is disposed after the save.
                    using (context)
                    {
                        try
                        {
                            context.SaveChanges();
                        }
                        catch (Exception ex)
                        {
                            // The exception is rethrown with its stack intact. By this point the
                            // workflow service has already accepted the action, so a failed save
                            // leaves the workflow advanced while the database is not.
                            throw;
                        }
                    }

                }

            }
            // An invalid ModelState also ends here, with no workflow call and no message shown.
            return RedirectToAction("Index", "Home");
        }
        
        // GET: APPLICANT FOR APPROVAL
        [CustomAuthorize]
        public ActionResult ApprovalAct08(string p_sn, string p_id_trx_license)
        {
            ViewBag.Logs = true;
            ViewBag.UploadLicenseScan = true;
            // Only the finish buttons are offered, which matches the post, since it always sends
            // action "Y".
            ViewBag.WFActions = WorkflowAction.GetButtonFinish();
            ViewBag.AircraftOrSIM = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");
            SPPLApprovalFormViewModel result = GetLicenseSPPLDetailBySnAndId(p_sn, p_id_trx_license);
            // The model is tagged with the activity code before it is both stored and rendered.
            result.wf_activity_name = "ACT08";
            // The post reads this copy back and compares its licence id, so the same object must
            // be stored here.
            TempData["approval_data"] = result;
            return View("Approval", result);
        }

        [HttpPost]
        [AcceptVerbs(HttpVerbs.Post)]
        [CustomAuthorize]
        [ValidateAntiForgeryToken]
        public ActionResult ApprovalAct08(SPPLApprovalFormViewModel model)
        {
            // This follows the same TempData check as ACT07: a missing or mismatched licence id
            // goes to the error page.
            SPPLApprovalFormViewModel result = TempData["approval_data"] as SPPLApprovalFormViewModel;
            if (result == null || result.TrxLicenseViewModel.id_trx_license != model.TrxLicenseViewModel.id_trx_license)
            {
                return RedirectToAction("InternalError", "Error");
            }
            if (ModelState.IsValid)
            {
                // The action is fixed to "Y" whatever button was pressed, so this step can only
                // finish the licence.
                string doAction = "Y";
                string wfStatus = WorkflowStatus.FINISHED;

                string result_wf = "0";
                try
                {
                    result_wf = ServiceInterface.DoActionWorkflow(doAction, result.TrxWfViewModel.sn, Session["appCode"] as string);
                }
                catch (Exception)
                {
                    return RedirectToAction("InternalError", "Error");
                }

                if (result_wf == "1")
                {

                    DbEntities context = new DbEntities();

                    /* update trx license */
                    var license = context.t_trx_license.Where(x => x.id_trx_license == result.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                    license.id_wf_status = wfStatus;
                    // This step stamps updated_by and updated_date on the licence itself, which
                    // ACT07 does not do.
                    license.updated_by = User.Identity.Name;
                    license.updated_date = DateTime.Now;

                    /* insert trx license notes */
                    context.t_trx_license_notes.Add(new t_trx_license_notes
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

                    using (context)
                    {
                        try
                        {
                            context.SaveChanges();
                            // The email goes out only after the save succeeds. If SendEmail
                            // throws, the data is already committed and the exception propagates
                            // through the rethrow.
                            this.SendEmail(model);
                        }
                        catch (Exception ex)
                        {
                            throw;
                        }
                    }

                }

            }
            ViewBag.ratingdrop = new SelectList(MstLookupDAL.GetAircraftRattingList(), "id_lookup", "lookup_value");
            ViewBag.airsimtypedrop = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");
            return RedirectToAction("Index", "Home");
        }
    }
}
