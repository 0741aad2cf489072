/*
 * Handles the ACT01 approval post and prepares the ACT02 form for validation licence requests. The
 * POST checks the submitted licence against the model that the ACT01 GET left in TempData, then
 * asks the workflow service to perform the pressed action. Only when the service replies "1" does
 * it write the licence, medical certificates, document checks and a note, all in one SaveChanges.
 * The ACT02 GET loads the request again, fills the dropdown lists in ViewBag and stores the model
 * under the same TempData key, so its POST must come before another approval page overwrites that
 * key.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using PELDAREN.Helpers;
using PELDAREN.Models;
using PELDAREN.Services;
using PELDAREN.ViewModels;
using Microsoft.Owin.Security;
using PELDAREN.DAL;

namespace PELDAREN.Web.Controllers
{
    public partial class ValidasiApplicantController
    {
        [HttpPost]
        [ValidateAntiForgeryToken]
        [AcceptVerbs(HttpVerbs.Post)]
        [CustomAuthorize]
        public ActionResult ApprovalAct01(ValidasiApprovalFormViewModel model)
        {
            // A post with no stored model, or with a licence id that differs from the one the GET
            // stored, goes to the error page before the workflow service is called.
            ValidasiApprovalFormViewModel result = TempData["approval_data"] as ValidasiApprovalFormViewModel;
            if (result == null || result.TrxLicenseViewModel.id_trx_license != model.TrxLicenseViewModel.id_trx_license)
            {
                return RedirectToAction("InternalError", "Error");
            }
            if (ModelState.IsValid)
            {
                Boolean actionY = Request.Form["action_Y"] != null ? true : false;
                Boolean actionN = Request.Form["action_N"] != null ? true : false;
                Boolean actionR = Request.Form["action_R"] != null ? true : false;

                // The flags are passed in Y, N, R order and only the first returned code is sent,
                // so if several buttons arrive in one post, the order of that list decides the
                // action.
                var action = WorkflowAction.GetWFActions(actionY, actionN, actionR).Select(a => a.kode).FirstOrDefault();

                string status = null;
                // Only a revision gets a status; on approve or reject the licence's id_wf_status
                // is left unchanged below.
                if (actionR)
                {
                    status = WorkflowStatus.REVISED;
                }

                string result_action = "0";

                try
                {
                    result_action = ServiceInterface.DoActionWorkflow(action, result.TrxWfViewModel.sn, Session["appCode"] as String);
                }
                catch (System.Exception e)
                {
                    return RedirectToAction("InternalError", "Error");
                }

                // Any reply other than "1" skips every write but still redirects home.
                if (result_action == "1")
                {
                    var DbContext = new DbEntities();
                    // The workflow transition has already happened by now, so a failed save sends
                    // the user to the error page while the workflow and the database may disagree.
                    try
                    {
                        var license = DbContext.t_trx_license.Where(x => x.id_trx_license == result.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                        if (actionR)
                        {
                            license.id_wf_status = status;
                        }
                        // The expiry date is copied from the posted form whatever action was
                        // taken.
                        license.lic_expired_date = model.TrxLicenseViewModel.lic_expired_date;

                        foreach (TrxLicMedicalCertificateViewModel item in model.TrxLicMedicalCertificateViewModel)
                        {
                            // Only certificates that were in the model the GET loaded are updated;
                            // a posted id not in that list, or a null stored list, is skipped.
                            if (result.TrxLicMedicalCertificateViewModel == null || !result.TrxLicMedicalCertificateViewModel.Any(c => c.id_trx_lic_med_certi == item.id_trx_lic_med_certi))
                            {
                                continue;
                            }
                            var medCerti = DbContext.t_trx_lic_medical_certificate.Where(a => a.id_trx_lic_med_certi == item.id_trx_lic_med_certi).FirstOrDefault();
                            medCerti.med_certi_no = item.med_certi_no;
                            medCerti.from_date = item.from_date;
                            medCerti.until_date = item.until_date;
                            medCerti.updated_by = User.Identity.Name;
                            medCerti.updated_date = DateTime.Now;
                        }

                        int counter = 0;
                        var docViewModel = TrxUploadedDocumentDAL.GetListTrxUploadedDocumentByLicenseId(result.TrxLicenseViewModel.id_trx_license);
                        foreach (TrxUploadedDocumentViewModel doc in docViewModel)
                        {
                            // Rows with a null value are filtered out first, so a document takes
                            // the first posted row that has a value. For example, rows (doc A,
                            // null) and (doc A, true) give true; with no such row, is_satisfied
                            // becomes null.
                            var is_satisfied = model.MstDocUploadViewModel.Where(a => a.is_satisfied != null && a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).Select(a => a.is_satisfied).FirstOrDefault();
                            var doc_remark = model.MstDocUploadViewModel.Where(a => a.doc_remark != null && a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).Select(a => a.doc_remark).FirstOrDefault();

                            var doc_log = DbContext.t_trx_uploaded_document.Where(x => x.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).FirstOrDefault();
                            doc_log.is_satisfied = is_satisfied;
                            doc_log.updated_by = User.Identity.Name;
                            doc_log.updated_date = DateTime.Now;

                            if (doc_remark != null)
                            {
                                // Remarks are appended as new active rows, so earlier remarks
                                // stay.
                                DbContext.t_trx_uploaded_document_remarks.Add(new t_trx_uploaded_document_remarks { id_trx_uploaded_doc_remarks = System.Guid.NewGuid().ToString().ToUpper(), id_trx_uploaded_doc = doc.id_trx_uploaded_doc, doc_remark = doc_remark, is_active = true, created_by = User.Identity.Name, created_date = DateTime.Now });
                            }

                            counter++;
                        }

                        DbContext.t_trx_license_notes.Add(new t_trx_license_notes
                        {
                            id_trx_lic_notes = System.Guid.NewGuid().ToString().ToUpper(),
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
                            // The revise email is sent only after the save succeeds; if sending
                            // throws, the data is already stored and the user still lands on the
                            // error page.
                            DbContext.SaveChanges();
                            if (actionR)
                            {
                                SendEmailRevise(model);
                            }
                        }
                        catch (System.Exception ex)
                        {
                            return RedirectToAction("InternalError", "Error");
                        }
                    }
                    finally
                    {
                        // The finally block disposes the context on every path, including the
                        // error-page return inside the try.
                        if (DbContext != null)
                            DbContext.Dispose();
                    }
                }
            }

            // Every path ends in a redirect, so this list never reaches a view.
            ViewBag.ratingdrop = new SelectList(MstLicAircraftTypeRattingDAL.GetMasterAircraftRatingList(), "id_mst_aircraft_type", "aircraft_type");

            return RedirectToAction("Index", "Home");
        }

        /// <summary>
        /// Builds the ACT02 form with the same licence-type filter as ACT01 and shows the remark
        /// log.
        /// </summary>
        public ActionResult ApprovalAct02(String p_sn, String p_id_trx_license)
        {
            ViewBag.Logs = true;
            ViewBag.TypeValidation = MstLookupDAL.GetTypeValidation();
            ViewBag.LicenseType = new SelectList(MstLookupDAL.GetLicenseTypeList().Where(a => a.id_lookup == "LC02" || a.id_lookup == "LC04" || a.id_lookup == "LC06"), "id_lookup", "lookup_value");
            ViewBag.Position = new SelectList(MstLookupDAL.GetLookupListByGroup("position"), "id_lookup", "lookup_value");
            ViewBag.type_ratting = new SelectList(MstLicAircraftTypeRattingDAL.GetMasterAircraftRatingList(), "id_mst_aircraft_type", "aircraft_type");
            ViewBag.UploadDocumentForm = true;
            ViewBag.RemarkLog = true;
            ViewBag.AircraftOrSIM = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");
            // With the Y, N, R order this offers approve and revise but not reject.
            ViewBag.WFActions = WorkflowAction.GetWFActions(true, false, true);

            ValidasiApprovalFormViewModel licenseValidasi = GetLicenseValidasiDetailBySnAndId(p_sn, p_id_trx_license);
            licenseValidasi.wf_activity_name = "ACT02";
            // This replaces any model an earlier approval page stored under the same key.
            TempData["approval_data"] = licenseValidasi;
            return View("Approval", licenseValidasi);
        }
    }
}
