/*
 * Handles the workflow approval steps ACT03 and ACT04 of a licence. The GET ApprovalAct04 fills
 * the dropdown data for the shared Approval view, loads the licence detail and stores it in
 * TempData under "approval_data". Each POST reads that model back and requires the same licence
 * id, so the matching GET must come first. Each POST then calls the workflow service with the
 * serial number, and only when it answers "1" does it change the licence status and add a note in
 * one SaveChanges.
 */
using PELDAREN.DAL;
using PELDAREN.Helpers;
using PELDAREN.Models;
using PELDAREN.Services;
using PELDAREN.ViewModels;
using System;
using System.Linq;
using System.Web.Mvc;
using QRCode = Gma.QrCodeNet.Encoding.QrCode;
using System.Data;
using System.Drawing.Imaging;

namespace PELDAREN.Web.Controllers
{
    public partial class ValidasiApplicantController : Controller
    {
        /// <summary>
        /// Records the decision from the ACT03 page. Which submit button was pressed decides
        /// between approve, reject and update.
        /// </summary>
        [CustomAuthorize]
        [HttpPost]
        [AcceptVerbs(HttpVerbs.Post)]
        [ValidateAntiForgeryToken]
        public ActionResult ApprovalAct03(ValidasiApprovalFormViewModel model)
        {
            // The view model is read back from TempData, where the GET action stored it; TempData
            // survives only one read, so a repost finds null here, and a second tab's approval page
            // leaves another licence here; either sends the post to the error page.
            ValidasiApprovalFormViewModel result = TempData["approval_data"] as ValidasiApprovalFormViewModel;
            if (result == null || result.TrxLicenseViewModel.id_trx_license != model.TrxLicenseViewModel.id_trx_license)
            {
                return RedirectToAction("InternalError", "Error");
            }
            if (ModelState.IsValid)
            {
                // A browser posts only the name of the submit button that was clicked. For
                // example, clicking action_N makes isReject true and the other two flags false.
                bool isApprove = Request.Form["action_Y"] == null ? false : true;
                bool isReject = Request.Form["action_N"] == null ? false : true;
                bool isUpdate = Request.Form["action_R"] == null ? false : true;

                // The workflow code is the first kode that GetWFActions returns for these flags,
                // or null if it returns none.
                string action = WorkflowAction.GetWFActions(isApprove, isReject, isUpdate).Select(a => a.kode).FirstOrDefault();
                // Only approve and reject assign a status. After action_R the value stays null and
                // is written to id_wf_status that way below.
                string statusWFId = null;
                if (isApprove)
                {
                    statusWFId = WorkflowStatus.PRINT;
                }
                else if (isReject)
                {
                    statusWFId = WorkflowStatus.REJECTED;
                }

                // Only a reply of exactly "1" from the service leads to database writes. Any other
                // reply skips them and falls through to the Home redirect.
                string validity = "0";
                try
                {
                    // The workflow service is called before anything is written. If it throws, the
                    // database is left untouched.
                    validity = ServiceInterface.DoActionWorkflow(action, result.TrxWfViewModel.sn, Session["appCode"] as string);
                }
                catch (Exception)
                {
                    return RedirectToAction("InternalError", "Error");
                }

                if (validity == "1")
                {
                    // Status, document flags, remarks and the note are all tracked by this one
                    // context. The single SaveChanges stores them together or stores none of them.
                    using (DbEntities db = new DbEntities())
                    {
                        var trx_license = db.t_trx_license.Where(x => x.id_trx_license == result.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                        // Only a rejection stamps the licence with the updating user and time.
                        if (isReject)
                        {
                            trx_license.updated_by = User.Identity.Name;
                            trx_license.updated_date = DateTime.Now;
                        }

                        trx_license.id_wf_status = statusWFId;
                        if (isApprove)
                        {
                            // On approval, the issue date is the server's local time at the moment
                            // of posting.
                            trx_license.lic_issued_date = DateTime.Now;
                        }

                        // Pada halaman verifikasi user bisa memberikan remark terhadap document
                        int row = 0;
                        var docs = TrxUploadedDocumentDAL.GetListTrxUploadedDocumentByLicenseId(result.TrxLicenseViewModel.id_trx_license);
                        // Each stored document takes is_satisfied and the remark from the posted
                        // row with the same id_trx_uploaded_doc; with no matching row,
                        // FirstOrDefault gives the type's default and no remark is added.
                        foreach(var doc in docs)
                        {
                            var is_satisfied = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).Select(a => a.is_satisfied).FirstOrDefault();
                            var doc_remark = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).Select(a => a.doc_remark).FirstOrDefault();

                            // The DAL list supplies only the ids. The row is reloaded from this
                            // context so that SaveChanges persists the change.
                            var trx_licdoc = db.t_trx_uploaded_document.Where(x => x.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).FirstOrDefault();
                            trx_licdoc.is_satisfied = is_satisfied;
                            trx_licdoc.updated_by = User.Identity.Name;
                            trx_licdoc.updated_date = DateTime.Now;

                            // Each non-null remark adds a new remark row, so earlier remarks on
                            // the document stay in place.
                            if(doc_remark != null)
                            {
                                db.t_trx_uploaded_document_remarks.Add(new t_trx_uploaded_document_remarks
                                {
                                    id_trx_uploaded_doc_remarks = Guid.NewGuid().ToString().ToUpper(),
                                    id_trx_uploaded_doc = doc.id_trx_uploaded_doc,
                                    doc_remark = doc_remark,
                                    is_active = true,
                                    created_by = User.Identity.Name,
                                    created_date = DateTime.Now,
                                });
                            }

                            row++;
                        }

                        // Every decision the service accepts adds one non-draft note, tied to the
                        // workflow serial number, holding the posted Notes text.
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
                            updated_date = DateTime.Now
                        });

                        try
                        {
                            db.SaveChanges();
                        }
                        catch (Exception)
                        {
                            return RedirectToAction("InternalError", "Error");
                        }
                    }
                }
            }

            // Reached after a successful save, when ModelState is invalid, and when the service
            // reply is not "1".
            return RedirectToAction("Index", "Home");
        }

        /// <summary>
        /// Prepares the Approval view for activity ACT04, the print step. ViewBag carries the
        /// lookup lists and flags the view uses.
        /// </summary>
        public ActionResult ApprovalAct04(string p_sn, string p_id_trx_license)
        {
            ViewBag.Logs = true;
            ViewBag.TypeValidation = MstLookupDAL.GetTypeValidation();
            // The licence type list is limited to the lookups LC02, LC04 and LC06.
            ViewBag.LicenseType = new SelectList(MstLookupDAL.GetLicenseTypeList().Where(a => a.id_lookup == "LC02" || a.id_lookup == "LC04" || a.id_lookup == "LC06"), "id_lookup", "lookup_value");
            ViewBag.Position = new SelectList(MstLookupDAL.GetLookupListByGroup("position"), "id_lookup", "lookup_value");
            ViewBag.type_ratting = new SelectList(MstLicAircraftTypeRattingDAL.GetMasterAircraftRatingList(), "id_mst_aircraft_type", "aircraft_type");
            ViewBag.RemarkLog = true;
            ViewBag.GenerateLicense = true;
            // Only the print button set is offered on this step.
            ViewBag.WFActions = WorkflowAction.GetButtonPrint();

            using (DbEntities db = new DbEntities())
            {
                // The stored procedure runs in its own context, which is disposed before the
                // licence detail is read.
                db.sp_set_active_by_ishistory(p_id_trx_license, true, false);
            }

            var result = GetLicenseValidasiDetailBySnAndId(p_sn, p_id_trx_license);
            // Marks the loaded model as ACT04 for the shared Approval view.
            result.wf_activity_name = "ACT04";

            // The POST ApprovalAct04 reads this back once and compares its licence id with the
            // posted one.
            TempData["approval_data"] = result;
            return View("Approval", result);
        }

        /// <summary>
        /// Completes ACT04. It does not inspect which button was pressed.
        /// </summary>
        [CustomAuthorize]
        [HttpPost]
        [AcceptVerbs(HttpVerbs.Post)]
        [ValidateAntiForgeryToken]
        public ActionResult ApprovalAct04(ValidasiApprovalFormViewModel model)
        {
            // The same single-read TempData check as in ApprovalAct03. A repost or a model from
            // another licence goes to the error page.
            ValidasiApprovalFormViewModel result = TempData["approval_data"] as ValidasiApprovalFormViewModel;
            if (result == null || result.TrxLicenseViewModel.id_trx_license != model.TrxLicenseViewModel.id_trx_license)
            {
                return RedirectToAction("InternalError", "Error");
            }
            if (ModelState.IsValid)
            {
                // Every accepted ACT04 post moves the licence to SCAN.
                string statusWFId = WorkflowStatus.SCAN;

                string validity = "0";
                try
                {
                    // The workflow code is always "Y", so this step can only go forward.
                    validity = ServiceInterface.DoActionWorkflow("Y", result.TrxWfViewModel.sn, Session["appCode"] as string);
                }
                catch (Exception)
                {
                    return RedirectToAction("InternalError", "Error");
                }

                if (validity == "1")
                {
                    using (DbEntities db = new DbEntities())
                    {
                        // Only the status changes here. Issue date and the audit fields are left
                        // as they are, unlike in ApprovalAct03.
                        var trx_license = db.t_trx_license.Where(x => x.id_trx_license == result.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                        trx_license.id_wf_status = statusWFId;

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
                            updated_date = DateTime.Now
                        });

                        try
                        {
                            // A failure here happens after the workflow service has already
                            // accepted the action, so the service has advanced while the status
                            // and note are not stored.
                            db.SaveChanges();
                        }
                        catch (Exception)
                        {
                            return RedirectToAction("InternalError", "Error");
                        }
                    }
                }
            }
            ViewBag.ratingdrop = new SelectList(MstLicAircraftTypeRattingDAL.GetMasterAircraftRatingList(), "id_mst_aircraft_type", "aircraft_type");
            // Every path that gets past the TempData check and does not throw ends here on the
            // Home page.
            return RedirectToAction("Index", "Home");
        }
    }
}
