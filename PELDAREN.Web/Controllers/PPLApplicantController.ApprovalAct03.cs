/*
 * Handles approval activity ACT03 for a PPL license application. The GET action loads the
 * application, sets the view flags and the action dropdown, and keeps the loaded model in
 * TempData. The POST action reads that model back and rejects any submission whose license id or
 * workflow serial number differs from it. A valid decision is first sent to the external workflow
 * service. Only when that call returns "1" are the license status, document checks, notes and log
 * written, and all of them are saved in one SaveChanges call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using PELDAREN.Helpers;
using PELDAREN.Services;
using PELDAREN.ViewModels;
using PELDAREN.Models;
using PELDAREN.DAL;

namespace PELDAREN.Web.Controllers
{
    public partial class PPLApplicantController : Controller
    {
        // PPL WL03 Approval Activity 03
        public ActionResult ApprovalAct03(string p_sn, string p_id_trx_license)
        {
            // The model is dereferenced right away, so this lookup must return a model whose
            // TrxLicenseViewModel is set.
            var model = GetLicensePPLDetailBySnAndId(p_sn, p_id_trx_license);
            
            if (model.TrxLicenseViewModel.id_sop_type == "WL03")
            {
                // This flag is set only for SOP type WL03; for other types it is never assigned
                // here.
                ViewBag.radio_phone_no = true;
            }

            // List Doc Upload
            ViewBag.Logs = true;
            // These flags configure the shared Approval view for this step: logs and the upload
            // form are shown, while upload status, upload notes and the remark log are hidden.
            ViewBag.documentUploadStatus = false;
            ViewBag.UploadDocumentForm = true;
            ViewBag.documentUploadNote = false;
            ViewBag.RemarkLog = false;

            // Aircraft / Simulator List
            var WFActions = WorkflowAction.GetWFActions(true, true, false);
            // Only the approve and reject flags are requested, and the first entry in the result
            // is shown as "Approved". This line assumes the list has at least one entry.
            WFActions[0].name = "Approved";

            ViewBag.WFActions = WFActions; // Buat combobox dropdown saja

            // The dropdown values come from the id_lookup column and the visible text from the
            // lookup_value column.
            ViewBag.AircraftOrSIM = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");

            // The activity name is set before the model is stored, so the POST action gets it back
            // from TempData.
            model.wf_activity_name = "ACT03";
            // The POST action compares the submitted form against this stored copy. TempData
            // normally keeps a value for only one later read, so each decision needs a fresh GET.
            TempData["approval_data"] = model;

            return View("Approval", model);
        }

        [AcceptVerbs(HttpVerbs.Post)]
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult ApprovalAct03(PPLApprovalFormViewModel model)
        {
            // If the entry was already read or has expired, this is null and the check below sends
            // the user home.
            PPLApprovalFormViewModel approvalData = TempData["approval_data"] as PPLApprovalFormViewModel;
            if (ModelState.IsValid)
            {
                // The decision applies only to the application loaded for this approval step
                if (approvalData == null
                    || approvalData.TrxLicenseViewModel == null || approvalData.TrxWfViewModel == null
                    || model.TrxLicenseViewModel == null || model.TrxWfViewModel == null
                    || approvalData.TrxLicenseViewModel.id_trx_license != model.TrxLicenseViewModel.id_trx_license
                    || approvalData.TrxWfViewModel.sn != model.TrxWfViewModel.sn)
                {
                    return RedirectToAction("Index", "Home");
                }
                // The SOP type is taken from the stored copy, not from the form, because it
                // decides which status gets written.
                model.TrxLicenseViewModel.id_sop_type = approvalData.TrxLicenseViewModel.id_sop_type;

                // The button that was pressed is found by which of these form keys is present.
                bool cond_y = Request.Form["action_Y"] != null;
                bool cond_n = Request.Form["action_N"] != null;
                bool cond_r = Request.Form["action_R"] != null;

                // The first action code that matches the pressed button is sent to the workflow
                // service.
                string actionKeyCode = WorkflowAction.GetWFActions(cond_y, cond_n, cond_r).Select(a => a.kode).FirstOrDefault();
                // The status stays null unless the user rejected, or approved a WL03 application,
                // which moves it to PRINT.
                string wfStatus = null;
                if (cond_n)
                    wfStatus = WorkflowStatus.REJECTED;
                else if (cond_y && model.TrxLicenseViewModel.id_sop_type == "WL03")
                    wfStatus = WorkflowStatus.PRINT;

                // Do Action on workflow
                string doWFResponse = "0";
                try
                {
                    // If the appCode session value is missing or is not a string, null is passed.
                    doWFResponse = ServiceInterface.DoActionWorkflow(actionKeyCode, model.TrxWfViewModel.sn, Session["appCode"] as string);
                }
                catch(Exception)
                {
                    return RedirectToAction("InternalError", "Error");
                }

                // Any reply other than "1" skips all database changes and still redirects home.
                if (doWFResponse == "1")
                {
                    using (var dbContext = new DbEntities())
                    {
                        // Update Status
                        if (cond_n || model.TrxLicenseViewModel.id_sop_type == "WL03")
                        {
                            // A status update runs on a rejection or on any WL03 decision. In that
                            // case wfStatus is assigned even if it is still null.
                            var trxLicense = dbContext.t_trx_license.Where(x => x.id_trx_license == model.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                            trxLicense.id_wf_status = wfStatus;
                            trxLicense.updated_by = this.User.Identity.Name;
                            trxLicense.updated_date = DateTime.Now;
                        }

                        // Update Document
                        int i = 0;
                        List<TrxUploadedDocumentViewModel> listDoc = TrxUploadedDocumentDAL.GetListTrxUploadedDocumentByLicenseId(model.TrxLicenseViewModel.id_trx_license);
                        foreach (var doc in listDoc)
                        {
                            // A document missing from the posted list gets null here, so its
                            // is_satisfied value is cleared.
                            bool? isSatisfied = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).Select(a => a.is_satisfied).FirstOrDefault();
                            string doc_remark = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).Select(a => a.doc_remark).FirstOrDefault();

                            var trxDoc = dbContext.t_trx_uploaded_document.Where(x => x.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).FirstOrDefault();
                            trxDoc.is_satisfied = isSatisfied;
                            trxDoc.updated_by = this.User.Identity.Name;
                            trxDoc.updated_date = DateTime.Now;

                            // add remark to context
                            if (doc_remark != null)
                            {
                                // A remark row is added only when a remark was posted for this
                                // document.
                                dbContext.t_trx_uploaded_document_remarks.Add(
                                    new t_trx_uploaded_document_remarks
                                    {
                                        id_trx_uploaded_doc_remarks = Guid.NewGuid().ToString().ToUpper(),
                                        id_trx_uploaded_doc = doc.id_trx_uploaded_doc,
                                        doc_remark = doc_remark,
                                        is_active = true,
                                        created_by = this.User.Identity.Name,
                                        created_date = DateTime.Now
                                    }
                                );
                            }
                            i++;
                        }
                        
                        // add notes to context
                        dbContext.t_trx_license_notes.Add(new t_trx_license_notes
                        {
                            id_trx_lic_notes = Guid.NewGuid().ToString().ToUpper(),
                            id_trx_license = model.TrxLicenseViewModel.id_trx_license,
                            wf_sn = model.TrxWfViewModel.sn,
                            notes = model.Notes,
                            is_active = true,
							is_draft = false,
                            created_by = this.User.Identity.Name,
                            created_date = DateTime.Now,
                            updated_by = this.User.Identity.Name,
                            updated_date = DateTime.Now
                        });

                        // add log to context
                        dbContext.t_trx_log.Add(new t_trx_log
                        {
                            id = Guid.NewGuid().ToString().ToUpper(),
                            id_tx = model.TrxLicenseViewModel.id_trx_license,
                            origin_table = String.Empty,
                            log_type = LogStatus.LOGTYPE,
                            message = LogStatus.MessageFormat(LogStatus.UPDATED, cond_n ? LogStatus.REJECTED : LogStatus.PRINT),
                            status = LogStatus.SUCCESS,
                            created_by = this.User.Identity.Name,
                            created_dt = DateTime.Now
                        });

                        // save context
                        try
                        {
                            // The license, document, remark, note and log changes are all saved in
                            // this single call. If it fails, none of them are kept, although the
                            // workflow action has already been done.
                            dbContext.SaveChanges();
                        }
                        catch (Exception)
                        {
                            // Send the user to the error page when saving fails.
                            return RedirectToAction("InternalError", "Error");
                        }
                    }
                }

                // Send the user home once the decision has been processed.
                return RedirectToAction("Index","Home");
            }

            // An invalid ModelState also ends here, without calling the workflow service.
            return RedirectToAction("Index", "Home");
        }
    }
}
