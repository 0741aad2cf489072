/*
 * Handles the ACT03 approval step for an SPPL licence. The GET action loads the licence, sets
 * ViewBag flags for the shared "Approval" view and stores the model in TempData. The POST action
 * checks that stored model against the posted licence id and sends the chosen action to the
 * workflow service. Only when the service returns "1" does it record document verdicts, remarks
 * and a licence note in one database save. After the checks and the service call, the POST
 * redirects home whether or not anything was saved.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using PELDAREN.DAL;
using PELDAREN.Helpers;
using PELDAREN.Models;
using PELDAREN.ViewModels;
using PELDAREN.Services;

namespace PELDAREN.Web.Controllers
{
    public partial class SPPLApplicantController : Controller
    {
        [CustomAuthorize]
        public ActionResult ApprovalAct03(string p_sn, string p_id_trx_license)
        {
            ViewBag.Logs = true;
            ViewBag.Note = true;
            ViewBag.documentUploadStatus = true;
            ViewBag.UploadDocumentForm = true;
            // The three flags follow the same approve, reject, revise order the POST uses.
            // Indexing the first entry assumes the returned list is not empty; that entry is
            // relabelled "Approved" for display.
            List<WorkflowAction> wfAction = WorkflowAction.GetWFActions(true, true, false);
            wfAction[0].name = "Approved";
            ViewBag.WFActions = wfAction;
            ViewBag.AircraftOrSIM = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");
            ViewBag.documentUploadNote = false;
            ViewBag.RemarkLog = false;

            SPPLApprovalFormViewModel model = GetLicenseSPPLDetailBySnAndId(p_sn, p_id_trx_license);
            // This is set before the TempData assignment, so the stored copy also carries ACT03.
            model.wf_activity_name = "ACT03";
            TempData["approval_data"] = model;
            return View("Approval", model);
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        [AcceptVerbs(HttpVerbs.Post)]
        [CustomAuthorize]
        public ActionResult ApprovalAct03(SPPLApprovalFormViewModel model)
        {
            // The GET action stores this model in TempData, and the POST reads the workflow serial
            // number and licence id from it rather than from the posted form. TempData is read
            // once, so this POST relies on the GET having run just before it in the same session;
            // without it, or after another licence's approval page, it goes to the error page.
            SPPLApprovalFormViewModel result = TempData["approval_data"] as SPPLApprovalFormViewModel;
            // A missing TempData entry, or one left by a different licence, sends the user to the
            // error page before anything is done.
            if (result == null || result.TrxLicenseViewModel.id_trx_license != model.TrxLicenseViewModel.id_trx_license)
            {
                return RedirectToAction("InternalError", "Error");
            }
            if (ModelState.IsValid)
            {
                // Under the HTML form rules only the submit button that was pressed is posted, so
                // the present key shows which action was chosen.
                bool ApprovedAct = (Request.Form["action_Y"] != null) ? true : false;
                bool RejectedAct = (Request.Form["action_N"] != null) ? true : false;
                bool RevisionAct = (Request.Form["action_R"] != null) ? true : false;

                // The code of the first returned action becomes the workflow command; with a
                // single flag set, this is the pressed button's action.
                string action = WorkflowAction.GetWFActions(ApprovedAct, RejectedAct, RevisionAct).Select(a => a.kode).FirstOrDefault();

                // This stays null unless the action is a rejection, and it is only read in the
                // rejection branch.
                string trxStatus = null;
                if (RejectedAct) trxStatus = WorkflowStatus.REJECTED;

                string hasil = "0";
                try
                {
                    // A thrown exception ends at the error page before any database change is
                    // made.
                    hasil = ServiceInterface.DoActionWorkflow(action, result.TrxWfViewModel.sn, (Session["appCode"] as string));
                }
                catch (Exception)
                {
                    return RedirectToAction("InternalError", "Error");
                }

                // Any other result skips every database write but still redirects home.
                if (hasil == "1")
                {
                    using (DbEntities db = new DbEntities())
                    {
                        if (RejectedAct)
                        {
                            // Only a rejection changes the licence status here; an approval leaves
                            // the row untouched.
                            var license = db.t_trx_license.Where(x => x.id_trx_license == result.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                            license.id_wf_status = trxStatus;
                        }

                        int f = 0;
                        // Each listed document is reloaded through this context, so its updates
                        // are tracked and saved together with the note.
                        var listDokumen = TrxUploadedDocumentDAL.GetListTrxUploadedDocumentByLicenseId(result.TrxLicenseViewModel.id_trx_license);
                        foreach (var doc in listDokumen)
                        {
                            // A document missing from the posted list gets null here, which clears
                            // its stored verdict.
                            bool? is_satisfied = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).Select(a => a.is_satisfied).FirstOrDefault();
                            var doc_notes = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).Select(a => a.doc_remark).FirstOrDefault();

                            var tmp_doc = db.t_trx_uploaded_document.Where(x => x.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).FirstOrDefault();
                            tmp_doc.is_satisfied = is_satisfied;
                            tmp_doc.updated_by = User.Identity.Name;
                            tmp_doc.updated_date = DateTime.Now;

                            // A remark row is added only when a remark was posted for this
                            // document.
                            if (doc_notes != null)
                            {
                                db.t_trx_uploaded_document_remarks.Add(new t_trx_uploaded_document_remarks
                                {
                                    id_trx_uploaded_doc_remarks = Guid.NewGuid().ToString().ToUpper(),
                                    id_trx_uploaded_doc = doc.id_trx_uploaded_doc,
                                    doc_remark=doc_notes,
                                    is_active = true,
                                    created_by = User.Identity.Name,
                                    created_date = DateTime.Now
                                });
                            }
                            f++;
                        }
                        // One note is added per submission and tied to the workflow serial number.
                        db.t_trx_license_notes.Add(new t_trx_license_notes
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
                            updated_date = DateTime.Now,
                        });

                        try
                        {
                            // This single save commits the status, verdicts, remarks and note
                            // together. It runs after the workflow call has already returned "1",
                            // and a failure is rethrown.
                            db.SaveChanges();
                        }
                        catch (Exception)
                        {
                            throw;
                        }
                    }
                }

                return RedirectToAction("Index", "Home");
            }
            // Invalid model state redirects home without calling the workflow service.
            return RedirectToAction("Index", "Home");
        }

    }
}
