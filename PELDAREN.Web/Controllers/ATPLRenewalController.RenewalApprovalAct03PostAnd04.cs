/*
 * Handles the ACT03 and ACT04 approval steps of an ATPL license renewal. Each POST first checks
 * the view model that a GET stored in TempData["approval_data"] against the posted license id. It
 * then calls ServiceInterface.DoActionWorkflow with the workflow serial number and the session
 * appCode. Only when that call returns "1" does it update t_trx_license, add a t_trx_license_notes
 * row and save. ACT03 also records per-document satisfaction and remarks and stamps the issue
 * date; ACT04 always sends "Y", sets the status to SCAN and sends an email. The ACT04 GET fills
 * the print view and seeds TempData for its POST.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using PELDAREN.Models;
using PELDAREN.Helpers;
using PELDAREN.DAL;
using PELDAREN.ViewModels;
using PELDAREN.Services;

namespace PELDAREN.Web.Controllers
{
    public partial class ATPLRenewalController : Controller
    {
        [CustomAuthorize]
        [AcceptVerbs(HttpVerbs.Post)]
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult RenewalApprovalAct03(ATPLRenewalApprovalViewModel model)
        {
            // Reading TempData marks the entry for removal after this request, so a repeated POST
            // has nothing to match and goes to the error page. Posting a different license id than
            // the one stored also goes to the error page.
            ATPLRenewalApprovalViewModel result = TempData["approval_data"] as ATPLRenewalApprovalViewModel;
            if (result == null || result.TrxLicenseViewModel.id_trx_license != model.TrxLicenseViewModel.id_trx_license)
            {
                return RedirectToAction("InternalError", "Error");
            }
            if (ModelState.IsValid)
            {
                bool isY = Request.Form["action_Y"] != null;
                bool isN = Request.Form["action_N"] != null;
                bool isR = Request.Form["action_R"] != null;
                // Takes the kode of the first action GetWFActions returns for the pressed buttons,
                // or null if it returns none.
                string workflowAction = WorkflowAction.GetWFActions(isY, isN, isR).Select(a => a.kode).FirstOrDefault();
                string last_status = WorkflowStatus.PRINT;
                if (isY) last_status = WorkflowStatus.PRINT;
                if (isN) last_status = WorkflowStatus.REJECTED;
                string ret = "0";
                try
                {
                    // The workflow call runs before any database change. An exception here leaves
                    // the database untouched.
                    ret = PELDAREN.Services.ServiceInterface.DoActionWorkflow(workflowAction, result.TrxWfViewModel.sn, Session["appCode"] as string);
                }
                catch (Exception)
                {
                    return RedirectToAction("InternalError", "Error");
                }
                // Any reply other than "1" skips all writes and falls through to the redirect to
                // Home.
                if (ret == "1")
                {
                    // The context is created outside a using block, so the finally block below
                    // disposes it on every exit, including the early error redirect.
                    var entities = new DbEntities();
                    try
                    {
                        var trx_license_upd = entities.t_trx_license.Where(x => x.id_trx_license == result.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                        // The issue date is stamped whichever button was pressed, together with
                        // the status chosen above.
                        trx_license_upd.lic_issued_date = DateTime.Now;
                        trx_license_upd.id_wf_status = last_status;
                        trx_license_upd.updated_by = this.User.Identity.Name;
                        trx_license_upd.updated_date = DateTime.Now;
                        int i = 0;
                        // Loops over the uploaded documents stored for the license, not over the
                        // posted list. A document the form did not post is still visited.
                        List<TrxUploadedDocumentViewModel> trxUploadedDocumentViewModelAll = PELDAREN.DAL.TrxUploadedDocumentDAL.GetListTrxUploadedDocumentByLicenseId(result.TrxLicenseViewModel.id_trx_license);
                        foreach (var doc in trxUploadedDocumentViewModelAll)
                        {
                            // With no posted document list, the loop ends and no document rows
                            // change.
                            if (model.MstDocUploadViewModel == null) break;

                            //Is Satisfied
                            bool? is_satisfied = null;
                            // FirstOrDefault on a bool? gives null when no posted entry matches,
                            // so an unposted document has its is_satisfied cleared to null.
                            is_satisfied = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).Select(a => a.is_satisfied).FirstOrDefault();
                            string doc_remark = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).Select(a => a.doc_remark).FirstOrDefault();
                            var trxUploadedDocument_upd = entities.t_trx_uploaded_document.Where(x => x.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).FirstOrDefault();
                            trxUploadedDocument_upd.is_satisfied = is_satisfied;
                            trxUploadedDocument_upd.updated_by = this.User.Identity.Name;
                            trxUploadedDocument_upd.updated_date = DateTime.Now;
                            // A remark row is added only when a non-null remark was posted for
                            // this document. Existing remark rows are not changed.
                            if (doc_remark != null)
                            {
                                entities.t_trx_uploaded_document_remarks.Add(new t_trx_uploaded_document_remarks()
                                {
                                    id_trx_uploaded_doc_remarks = Guid.NewGuid().ToString().ToUpper(),
                                    id_trx_uploaded_doc = doc.id_trx_uploaded_doc,
                                    doc_remark = doc_remark,
                                    is_active = true,
                                    created_by = this.User.Identity.Name,
                                    created_date = DateTime.Now
                                });
                            }
                            i++;
                        }
                        #region [add t_trx_license_notes]
                        // The note links the posted notes to both the license and the workflow
                        // serial number of this step.
                        entities.t_trx_license_notes.Add(new t_trx_license_notes()
                       {
                           id_trx_lic_notes = Guid.NewGuid().ToString().ToUpper(),
                           id_trx_license = result.TrxLicenseViewModel.id_trx_license,
                           wf_sn = result.TrxWfViewModel.sn,
                           notes = model.Notes,
                           is_draft = false,
                           is_active = true,
                           created_by = this.User.Identity.Name,
                           created_date = DateTime.Now,
                           updated_by = this.User.Identity.Name,
                           updated_date = DateTime.Now
                       });
                        #endregion

                        try
                        {
                            // One SaveChanges commits the license update, the document updates,
                            // the new remarks and the note together. If it fails, nothing from
                            // this request is saved, but the workflow step already taken stays.
                            entities.SaveChanges();
                        }
                        catch (Exception)
                        {
                            return RedirectToAction("InternalError", "Error");
                        }
                    }
                    finally
                    {
                        if (entities != null)
                            entities.Dispose();
                    }
                }
            }
            ViewBag.ratingdrop = new SelectList(PELDAREN.DAL.MstLicAircraftTypeRattingDAL.GetMasterAircraftRatingList(), "id_mst_aircraft_type", "aircraft_type");
            ViewBag.airsimtypedrop = new SelectList(PELDAREN.DAL.MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");
            // Reached after a successful save, after a workflow reply other than "1", and when the
            // model state is invalid. All three end at Home/Index.
            return RedirectToAction("Index", "Home");
        }

        [CustomAuthorize]
        public ActionResult RenewalApprovalAct04(string p_sn, string p_id_trx_license)
        {
            ViewBag.RemarkLog = true; //ini di set true untuk menampilkan remark log saat inspektor melihat detail dari approval
            ViewBag.GenerateLicense = true;
            // The only workflow action offered at this step is the print button.
            ViewBag.WFActions = WorkflowAction.GetButtonPrint();

            ViewBag.AircraftOrSIM = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");
            using (var entities = new DbEntities())
            {
                // The stored procedure is run on this license before its details are read below.
                entities.sp_set_active_by_ishistory(p_id_trx_license, true, false);
            }
            var trxLicViewModel = GetLicenseATPLRenewalDetailBySnAndId(p_sn, p_id_trx_license);
            // Marks the loaded model as the ACT04 activity, so the shared RenewalApproval view
            // renders this step.
            trxLicViewModel.wf_activity_name = "ACT04";
            // The POST overload below compares this stored model's license id with the posted one
            // and uses its workflow serial number.
            TempData["approval_data"] = trxLicViewModel;
            return View("RenewalApproval", trxLicViewModel);
        }

        [AcceptVerbs(HttpVerbs.Post)]
        [HttpPost]
        [ValidateAntiForgeryToken]
        [CustomAuthorize]
        public ActionResult RenewalApprovalAct04(ATPLRenewalApprovalViewModel model)
        {
            ATPLRenewalApprovalViewModel result = TempData["approval_data"] as ATPLRenewalApprovalViewModel;
            if (result == null || result.TrxLicenseViewModel.id_trx_license != model.TrxLicenseViewModel.id_trx_license)
            {
                return RedirectToAction("InternalError", "Error");
            }
            if (ModelState.IsValid)
            {
                // Unlike ACT03, no button flags are read: the step always sends "Y" and sets SCAN.
                string last_status = WorkflowStatus.SCAN;
                string ret = "0";
                try
                {
                    ret = PELDAREN.Services.ServiceInterface.DoActionWorkflow("Y", result.TrxWfViewModel.sn, Session["appCode"] as string);
                }
                catch (Exception)
                {
                    return RedirectToAction("InternalError", "Error");
                }
                if (ret == "1")
                {
                    var entities = new DbEntities();
                    try
                    {
                        var trx_license_upd = entities.t_trx_license.Where(x => x.id_trx_license == result.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                        // Only the status and audit fields change here. The issue date and the
                        // document rows are left as ACT03 set them.
                        trx_license_upd.id_wf_status = last_status;
                        trx_license_upd.updated_by = this.User.Identity.Name;
                        trx_license_upd.updated_date = DateTime.Now;
                        #region [add t_trx_license_notes]
                        entities.t_trx_license_notes.Add(new t_trx_license_notes()
                        {
                            id_trx_lic_notes = Guid.NewGuid().ToString().ToUpper(),
                            id_trx_license = result.TrxLicenseViewModel.id_trx_license,
                            wf_sn = result.TrxWfViewModel.sn,
                            notes = model.Notes,
                            is_draft = false,
                            is_active = true,
                            created_by = this.User.Identity.Name,
                            created_date = DateTime.Now,
                            updated_by = this.User.Identity.Name,
                            updated_date = DateTime.Now
                        });
                        #endregion

                        try
                        {
                            entities.SaveChanges();
                            // The email is sent only after the save succeeds. If sending throws,
                            // the data is already committed, but the user still lands on the error
                            // page.
                            SendEmail(model);

                        }
                        catch (Exception)
                        {
                            return RedirectToAction("InternalError", "Error");
                        }
                    }
                    finally
                    {
                        if (entities != null)
                            entities.Dispose();
                    }
                }
            }
            ViewBag.ratingdrop = new SelectList(PELDAREN.DAL.MstLicAircraftTypeRattingDAL.GetMasterAircraftRatingList(), "id_mst_aircraft_type", "aircraft_type");
            ViewBag.airsimtypedrop = new SelectList(PELDAREN.DAL.MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");

            // Same exits as ACT03: a successful save, a workflow reply other than "1", or an
            // invalid model all redirect to Home/Index.
            return RedirectToAction("Index", "Home");
        }
    }
}
