/*
 * Handles two steps of the FAC licence approval workflow: the posted ACT05 step, which marks a
 * licence finished, and the ACT06 step, which records its delivery. The ACT06 GET action loads
 * licence and workflow details, stores them in TempData under "approval_data" and renders the
 * shared Approval view. Each POST action reads that entry back and rejects the request unless its
 * licence id matches the posted one. It then asks the workflow service to approve the work item by
 * serial number, and only on a "1" reply does it write the new status, a note and a log row in one
 * save.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using PELDAREN.Helpers;
using PELDAREN.Models;
using PELDAREN.ViewModels;

using PELDAREN.DAL;


namespace PELDAREN.Web.Controllers
{
    public partial class FACApplicantController : Controller
    {
        /// <summary>
        /// Completes ACT05. Every outcome is a redirect: to the error page on a missing or
        /// mismatched snapshot or a thrown exception, otherwise to the home page, even when nothing
        /// was saved.
        /// </summary>
        [AcceptVerbs(HttpVerbs.Post)]
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult ApprovalAct05(FACApprovalViewModel model)
        {
            // response starts as "0", so an invalid model or a workflow reply other than "1"
            // leaves the database untouched.
            string status = "",
                   response = "0";
                   
            // Reading TempData marks the entry for removal at the end of the request, so the
            // snapshot from the GET serves one post only; a repeat post finds null and goes to the
            // error page. The serial number and licence id used below come from this snapshot, not
            // from the form.
            FACApprovalViewModel result = TempData["approval_data"] as FACApprovalViewModel;
            if (result == null || result.TrxLicenseViewModel.id_trx_license != model.TrxLicenseViewModel.id_trx_license)
            {
                return RedirectToAction("InternalError", "Error");
            }
            // An invalid model skips the workflow call and all writes, then falls through to the
            // home redirect with no message.
            if (ModelState.IsValid)
            {
                status = status = WorkflowStatus.FINISHED;

                try
                {
                    // "Y" is sent with the snapshot's serial number and the session's appCode; the
                    // reply is a string compared with "1" below.
                    response = Services.ServiceInterface.DoActionWorkflow("Y", result.TrxWfViewModel.sn, Session["appCode"] as string);
                }
                catch (Exception e)
                {
                    // alert error terjadi kesalahan (internal server error)
                    return RedirectToAction("InternalError", "Error");
                }

                // Database writes happen only after the workflow service accepts the action.
                if (response == "1")
                {
                    #region Data Update
                    using (DbEntities db = new DbEntities())
                    {
                        // Only the workflow status is changed on the licence row here; the ACT06
                        // post also sets the updated and collector fields.
                        t_trx_license trx = db.t_trx_license.Where(x => x.id_trx_license == result.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                        trx.id_wf_status = status;

                        //simpan notes 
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

                        //Simpan File upload 
                        var fileName = "";
                        byte[] fileData = null;
                        // Enumerating Request.Files yields the form field names, which are used as
                        // keys to fetch each posted file.
                        foreach (string file in Request.Files)
                        {
                            var upload = Request.Files[file];
                            if (upload != null)
                            {
                                // The stored file name comes from the upload, but the extension
                                // and size stored with it come from the posted view model, not
                                // from the file.
                                fileName = upload.FileName;
                                using (var reader = new System.IO.BinaryReader(upload.InputStream))
                                {
                                    // Reads exactly ContentLength bytes from the upload stream
                                    // into memory.
                                    fileData = reader.ReadBytes(upload.ContentLength);
                                }
                                db.t_trx_license_upload.Add(new t_trx_license_upload
                                {
                                    id_trx_license_upload = Guid.NewGuid(),
                                    id_trx_license = result.TrxLicenseViewModel.id_trx_license,
                                    doc_file_name = fileName,
                                    doc_file_extension = model.TrxLicenseUploadViewModel.doc_file_extension,
                                    doc_file_data = fileData,
                                    doc_file_size = model.TrxLicenseUploadViewModel.doc_file_size,
                                    is_active = true,
                                    created_by = User.Identity.Name,
                                    created_date = DateTime.Now,
                                    updated_by = User.Identity.Name,
                                    updated_date = DateTime.Now
                                });
                                // Stops after the first non-null file, so at most one upload row
                                // is added; with no files, none is added.
                                break;
                            }
                        }
                        
                        //simpan log
                        db.t_trx_log.Add(new t_trx_log
                        {
                            id = Guid.NewGuid().ToString().ToUpper(),
                            id_tx = model.TrxLicenseViewModel.id_trx_license,
                            origin_table = string.Empty,
                            log_type = LogStatus.LOGTYPE,
                            message = LogStatus.MessageFormat(LogStatus.UPDATED, LogStatus.FINISHED),
                            status = LogStatus.SUCCESS,
                            created_by = User.Identity.Name,
                            created_dt = DateTime.Now
                        });

                        // One SaveChanges call writes the status change, note, upload and log
                        // together. The e-mail goes out only after that save succeeds. Any
                        // exception from either step is caught and sends the user to the error
                        // page.
                        try
                        {
                            // save the changes to the database
                            db.SaveChanges();

                            //==================== Send Email =================//
                            SendEmail(model);
                            //================= End Send Email ===============//
                        }
                        catch (Exception e)
                        {
                            // alert error terjadi kesalahan (internal server error)
                            return RedirectToAction("InternalError", "Error");
                        }
                    }
                    #endregion
                }


            }

            
            ViewBag.ratingdrop = new SelectList(MstLicAircraftTypeRattingDAL.GetMasterAircraftRatingList(), "id_mst_aircraft_type", "aircraft_type");

            return RedirectToAction("Index", "Home");
        }

        /// <summary>
        /// Shows the ACT06 approval page. The ViewBag flags and lists feed the shared Approval
        /// view: logs shown, the delivered action buttons, registration-number checking, the
        /// aircraft-or-simulator list and the rating list.
        /// </summary>
        public ActionResult ApprovalAct06(string p_sn, string p_id_trx_license)
        {
            ViewBag.Logs = true;
            ViewBag.WFActions = WorkflowAction.GetButtonDelivered();
            ViewBag.CheckingRegNo = true;
            ViewBag.AircraftOrSIM = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");
            
            ViewBag.ratingdrop = new SelectList(MstLicAircraftTypeRattingDAL.GetMasterAircraftRatingList(), "id_mst_aircraft_type", "aircraft_type");

            FACApprovalViewModel result = GetLicenseFACLDetailBySnAndId(p_sn, p_id_trx_license);
            // Tells the shared view which workflow step it is rendering.
            result.wf_activity_name = "ACT06";

            // The matching POST requires this snapshot; without it, or with a different licence id
            // posted, the post goes to the error page.
            TempData["approval_data"] = result;
            
            return View("Approval", result);
        }

        #region Act 06
        /// <summary>
        /// Completes ACT06 by marking the licence delivered and recording who collected it. It
        /// follows the same checks and redirects as ApprovalAct05 but sends no e-mail and stores no
        /// upload.
        /// </summary>
        [AcceptVerbs(HttpVerbs.Post)]
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult ApprovalAct06(FACApprovalViewModel model)
        {
            string status = "",
                   response = "0";

            // As in ACT05, the TempData snapshot is single-use and must belong to the posted
            // licence.
            FACApprovalViewModel result = TempData["approval_data"] as FACApprovalViewModel;
            if (result == null || result.TrxLicenseViewModel.id_trx_license != model.TrxLicenseViewModel.id_trx_license)
            {
                return RedirectToAction("InternalError", "Error");
            }

            if (ModelState.IsValid)
            {
                status = status = WorkflowStatus.DELIVERED;
            
                try
                {
                    // The same workflow approval call as ACT05; a thrown exception sends the user
                    // to the error page before any database work.
                    response = Services.ServiceInterface.DoActionWorkflow("Y", result.TrxWfViewModel.sn, Session["appCode"] as string);
                }
                catch (Exception e)
                {
                    // alert error terjadi kesalahan (internal server error)
                    return RedirectToAction("InternalError", "Error");
                }

                // Nothing is written unless the workflow service replies "1".
                if (response == "1")
                {
                    #region Data Update
                    using (DbEntities db = new DbEntities())
                    {
                        t_trx_license trx = db.t_trx_license.Where(x => x.id_trx_license == result.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                        trx.id_wf_status = status;
                        // Besides the status, this step stamps the updating user and time on the
                        // licence row.
                        trx.updated_by = User.Identity.Name;
                        trx.updated_date = DateTime.Now;
                        // The collector's name and id card number are taken from the posted form,
                        // not from the snapshot.
                        trx.accepted_by = model.TrxLicenseViewModel.accepted_by;
                        trx.id_card_accepted = model.TrxLicenseViewModel.id_card_accepted;
                        

                        //simpan notes 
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

                        //simpan log
                        db.t_trx_log.Add(new t_trx_log
                        {
                            id = Guid.NewGuid().ToString().ToUpper(),
                            id_tx = model.TrxLicenseViewModel.id_trx_license,
                            origin_table = string.Empty,
                            log_type = LogStatus.LOGTYPE,
                            message = LogStatus.MessageFormat(LogStatus.UPDATED, LogStatus.DELIVERED),
                            status = LogStatus.SUCCESS,
                            created_by = User.Identity.Name,
                            created_dt = DateTime.Now
                        });

                        // The status, collector details, note and log are saved in one call. A
                        // failure here is caught and sends the user to the error page.
                        try
                        {
                            // save the changes to the database
                            db.SaveChanges();
                        }
                        catch (Exception e)
                        {
                            // alert error terjadi kesalahan (internal server error)
                            return RedirectToAction("InternalError", "Error");
                        }
                    }
                    #endregion
                }

                
            }

            
            ViewBag.ratingdrop = new SelectList(MstLicAircraftTypeRattingDAL.GetMasterAircraftRatingList(), "id_mst_aircraft_type", "aircraft_type");
            
            // Reached after a successful save, an invalid model or a workflow reply other than
            // "1"; the user cannot tell these cases apart.
            return RedirectToAction("Index", "Home");
        }

        #endregion
    }
}
