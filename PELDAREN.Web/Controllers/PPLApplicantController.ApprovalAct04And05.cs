/*
 * Drives two approval steps of a licence workflow, ACT04 and ACT05, each as a GET that builds the
 * shared "Approval" form and a POST that records the decision. Each GET loads the licence detail
 * by workflow sn and licence id, tags it with its activity name and stores it in
 * TempData["approval_data"] for the next request. Each POST first advances the external workflow
 * with action "Y". Only when the service answers "1" does it move the licence to its next status,
 * add a note and a log row, and save them together. ACT04 moves the licence to SCAN; ACT05 moves
 * it to FINISHED, can store an uploaded licence scan and sends an email after saving.
 */
using PELDAREN.DAL;
using PELDAREN.Helpers;
using PELDAREN.Models;
using PELDAREN.Services;
using PELDAREN.ViewModels;
using System;
using System.Data.Entity;
using System.Linq;
using System.Net.Mail;
using System.Web;
using System.Web.Mvc;
using System.Web.UI;

namespace PELDAREN.Web.Controllers
{
    public partial class PPLApplicantController : Controller
    {
        #region ACCEPT ACT04 - 1
        public ActionResult ApprovalAct04(string p_sn, string p_id_trx_license)
        {
            // These flags switch on the logs, remark log, licence generation and radio phone
            // sections of the shared Approval view, and the buttons come from GetButtonPrint.
            ViewBag.Logs = true;
            ViewBag.RemarkLog = true;
            ViewBag.GenerateLicense = true;
            ViewBag.radio_phone_no = true;
            ViewBag.WFActions = WorkflowAction.GetButtonPrint();
            ViewBag.AircraftOrSIM = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");

            using (var ctx = new DbEntities())
            {
                // The stored procedure runs in its own context, which is disposed before the
                // detail below is loaded, so the form is filled only after the procedure call has
                // returned.
                ctx.sp_set_active_by_ishistory(p_id_trx_license, true, false);

            }
            //fill form approval
            var _model = GetLicensePPLDetailBySnAndId(p_sn, p_id_trx_license);
            // The activity name tells the shared view which step this form belongs to, and the
            // model is then kept in TempData for one following request.
            _model.wf_activity_name = "ACT04";
            TempData["approval_data"] = _model;
            return View("Approval", _model);
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult ApprovalAct04(PPLApprovalFormViewModel model)
        {
            // Reading TempData removes the entry for later requests; the stored copy is not
            // compared with the post here, and the updates below use the posted licence id and sn.
            var _model = TempData["approval_data"] as PPLApprovalFormViewModel;
            if (ModelState.IsValid)
            {
                var _nextWFStatus = WorkflowStatus.SCAN;
                // Starting at "0" means any answer other than the service's "1" skips every
                // database write.
                var _resultWFID = "0";
                try
                {
                    // The workflow step is advanced before any database write, so if SaveChanges
                    // later fails the workflow has moved on while the licence row keeps its old
                    // status.
                    _resultWFID = ServiceInterface.DoActionWorkflow("Y", model.TrxWfViewModel.sn, Session["appCode"] as string);
                }
                catch (Exception)
                {
                    // A workflow service exception sends the user to the error page with nothing
                    // written.
                    return RedirectToAction("InternalError", "Error");
                }
                if (_resultWFID == "1")
                {
                    //update to db
                    using (var ctx = new DbEntities())
                    {

                        // The licence row is looked up by the posted id; the status and audit
                        // changes are tracked by this context and written only at SaveChanges.
                        var doc = ctx.t_trx_license.Where(x => x.id_trx_license == model.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                        doc.id_wf_status = _nextWFStatus;
                        doc.updated_by = User.Identity.Name;
                        doc.updated_date = System.DateTime.Now;
                        // Each approval adds a new note row keyed by an upper-case GUID string,
                        // linking the notes text to both the licence and the workflow sn.
                        ctx.t_trx_license_notes.Add(new t_trx_license_notes
                        {
                            id_trx_lic_notes = Guid.NewGuid().ToString().ToUpper(),
                            id_trx_license = model.TrxLicenseViewModel.id_trx_license,
                            wf_sn = model.TrxWfViewModel.sn,
                            notes = model.Notes,
                            is_draft = false,
                            is_active = true,
                            created_by = User.Identity.Name,
                            created_date = System.DateTime.Now,
                            updated_by = User.Identity.Name,
                            updated_date = System.DateTime.Now
                        });

                        // The log row records an UPDATED message for SCAN with status SUCCESS, and
                        // origin_table is left as an empty string.
                        ctx.t_trx_log.Add(new t_trx_log
                        {
                            id = Guid.NewGuid().ToString().ToUpper(),
                            id_tx = model.TrxLicenseViewModel.id_trx_license,
                            origin_table = string.Empty,
                            log_type = LogStatus.LOGTYPE,
                            message = LogStatus.MessageFormat(LogStatus.UPDATED, LogStatus.SCAN),
                            status = LogStatus.SUCCESS,
                            created_by = User.Identity.Name,
                            created_dt = DateTime.Now,
                        });
                        try
                        {
                            // One SaveChanges writes the status change, note and log together, so
                            // if it throws none of them is stored.
                            ctx.SaveChanges();
                        }
                        catch (Exception ex)
                        {
                            return RedirectToAction("InternalError", "Error");
                        }

                    }
                }
            }
            // An invalid model state or a workflow result other than "1" also ends here, with no
            // message shown to the user.
            return RedirectToAction("Index", "Home");
        }
        #endregion

        #region ACCEPT ACT05 - 2
        public ActionResult ApprovalAct05(string p_sn, string p_id_trx_license)
        {
            // The ACT05 form enables the licence-scan upload and takes its buttons from
            // GetButtonFinish instead of the print button used by ACT04.
            ViewBag.Logs = true;
            ViewBag.UploadLicenseScan = true;
            ViewBag.radio_phone_no = true;
            ViewBag.WFActions = WorkflowAction.GetButtonFinish();
            ViewBag.AircraftOrSIM = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");
            //fill form approval
            var _model = GetLicensePPLDetailBySnAndId(p_sn, p_id_trx_license);
            _model.wf_activity_name = "ACT05";
            TempData["approval_data"] = _model;
            return View("Approval", _model);
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult ApprovalAct05(PPLApprovalFormViewModel model)
        {
            var _model = TempData["approval_data"] as PPLApprovalFormViewModel;
            // The POST is refused unless the TempData copy from the GET exists and carries the
            // same licence id as the posted form, so a repeated post or one without a prior GET
            // goes to the error page.
            if (_model == null || _model.TrxLicenseViewModel.id_trx_license != model.TrxLicenseViewModel.id_trx_license)
            {
                return RedirectToAction("InternalError", "Error");
            }
            if (ModelState.IsValid)
            {
                // A successful ACT05 post sets the licence status to FINISHED.
                var _nextWFStatus = WorkflowStatus.FINISHED;
                var _resultWFID = "0";
                try
                {
                    _resultWFID = ServiceInterface.DoActionWorkflow("Y", model.TrxWfViewModel.sn, Session["appCode"] as string);
                }
                catch (Exception)
                {
                    return RedirectToAction("InternalError", "Error");
                }
                if (_resultWFID == "1")
                {
                    //update to db
                    using (var ctx = new DbEntities())
                    {

                        var doc = ctx.t_trx_license.Where(x => x.id_trx_license == model.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                        doc.id_wf_status = _nextWFStatus;
                        doc.updated_by = User.Identity.Name;
                        doc.updated_date = System.DateTime.Now;
                        // An upload row is added only when the request carries a file under the
                        // form field name TrxLicenseUploadViewModel.File.
                        if (Request.Files["TrxLicenseUploadViewModel.File"] != null)
                        {
                            model.TrxLicenseUploadViewModel.doc_file_name = Request.Files["TrxLicenseUploadViewModel.File"].FileName;
                            // The file body is read into a byte array of ContentLength bytes and
                            // kept on the posted model before being copied into the new row; the
                            // file extension and size are taken from the posted model fields, not
                            // from the file.
                            using (System.IO.BinaryReader br = new System.IO.BinaryReader(Request.Files["TrxLicenseUploadViewModel.File"].InputStream))
                            {
                                model.TrxLicenseUploadViewModel.doc_file_data = br.ReadBytes(Request.Files["TrxLicenseUploadViewModel.File"].ContentLength);
                            }
                            // The upload row gets a Guid key, unlike the string keys of the note
                            // and log rows, and is linked to the licence row just loaded.
                            ctx.t_trx_license_upload.Add(new t_trx_license_upload
                            {
                                id_trx_license_upload = Guid.NewGuid(),
                                id_trx_license = doc.id_trx_license,
                                doc_file_name = model.TrxLicenseUploadViewModel.doc_file_name,
                                doc_file_extension = model.TrxLicenseUploadViewModel.doc_file_extension,
                                doc_file_data = model.TrxLicenseUploadViewModel.doc_file_data,
                                doc_file_size = model.TrxLicenseUploadViewModel.doc_file_size,
                                is_active = true,
                                created_by = User.Identity.Name,
                                created_date = System.DateTime.Now,
                                updated_by = User.Identity.Name,
                                updated_date = System.DateTime.Now
                            });
                        }
                        ctx.t_trx_license_notes.Add(new t_trx_license_notes
                        {
                            id_trx_lic_notes = Guid.NewGuid().ToString().ToUpper(),
                            id_trx_license = model.TrxLicenseViewModel.id_trx_license,
                            wf_sn = model.TrxWfViewModel.sn,
                            notes = model.Notes,
                            is_draft = false,
                            is_active = true,
                            created_by = User.Identity.Name,
                            created_date = System.DateTime.Now,
                            updated_by = User.Identity.Name,
                            updated_date = System.DateTime.Now
                        });

                        // The log message pairs UPDATED with FINISHED, matching the new status.
                        ctx.t_trx_log.Add(new t_trx_log
                        {
                            id = Guid.NewGuid().ToString().ToUpper(),
                            id_tx = model.TrxLicenseViewModel.id_trx_license,
                            origin_table = string.Empty,
                            log_type = LogStatus.LOGTYPE,
                            message = LogStatus.MessageFormat(LogStatus.UPDATED, LogStatus.FINISHED),
                            status = LogStatus.SUCCESS,
                            created_by = User.Identity.Name,
                            created_dt = DateTime.Now,
                        });

                        try
                        {
                            ctx.SaveChanges();
                            // The email is built from the TempData copy checked above and is sent
                            // only after SaveChanges succeeds; an exception from either call
                            // redirects to the error page, so an email failure also ends there
                            // although the data is already saved.
                            SendEmail(_model);
                        }
                        catch (Exception ex)
                        {
                            return RedirectToAction("InternalError", "Error");
                        }

                    }

                }
            }
            return RedirectToAction("Index", "Home");
        }
        #endregion
    }
}
