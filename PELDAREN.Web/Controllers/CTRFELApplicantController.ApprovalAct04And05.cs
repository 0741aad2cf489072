/*
 * Moves a license transaction through two late approval steps: ACT04 sets the license to the scan
 * status, and ACT05 finishes it and sends an email. Each step has a GET action that sets ViewBag
 * flags and dropdowns, loads the license detail through GetLicenseCTRFELDetailBySnAndId, tags it
 * with the step name and renders the shared "Approval" view. The matching POST first advances the
 * external workflow through ServiceInterface.DoActionWorkflow. Only when that returns "1" does it
 * update the license status, add a note and store at most one uploaded file, all in one DbEntities
 * context saved once. An exception from the workflow call or the save redirects to the error page;
 * every other path ends on the home index.
 */
using PELDAREN.ViewModels;
using PELDAREN.Helpers;
using PELDAREN.Services;
using PELDAREN.Models;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System;
using System.IO;
using PELDAREN.DAL;

namespace PELDAREN.Web.Controllers
{
    public partial class CTRFELApplicantController : Controller
    {
        /// <summary>
        /// GET for ACT04: sets the Logs, RemarkLog and GenerateLicense flags and the print button
        /// set, which the Approval view reads, then loads the model.
        /// </summary>
        public ActionResult ApprovalAct04(string p_sn, string p_id_trx_license)
        {
            ViewBag.Logs = true;
            ViewBag.RemarkLog = true;
            ViewBag.GenerateLicense = true;
            ViewBag.WFActions = WorkflowAction.GetButtonPrint();

            ViewBag.AircraftOrSIM = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");
            ViewBag.ratingdrop = new SelectList(MstLicAircraftTypeRattingDAL.GetMasterAircraftRatingList(), "id_mst_aircraft_type", "aircraft_type");

            #region Re-Assign/Re-Edit

            // Runs the stored procedure in its own short-lived context, and the context is
            // disposed before the detail load below, so the model is read after any rows it
            // changes. ACT05 makes no such call.
            using (DbEntities ctx = new DbEntities())
            {
                ctx.sp_set_active_by_ishistory(p_id_trx_license, true, false);
            }

            var model = GetLicenseCTRFELDetailBySnAndId(p_sn, p_id_trx_license);
            // One Approval view serves both steps, so this name records which step the model
            // belongs to.
            model.wf_activity_name = "ACT04";

            return View("Approval", model);

            #endregion
        }

        /// <summary>
        /// POST for ACT04. If ModelState is invalid, no work is done and the user is still sent to
        /// the home index with no message.
        /// </summary>
        [HttpPost]
        [AcceptVerbs(HttpVerbs.Post)]
        [ValidateAntiForgeryToken]
        public ActionResult ApprovalAct04(CTRFELApprovalViewModel model)
        {
            if (ModelState.IsValid)
            {
                string wfstatus = WorkflowStatus.SCAN;
                string res = "0";
                try
                {
                    // Sends the "Y" action for workflow item sn with the session's appCode. The
                    // `as` cast gives null if that entry is missing or is not a string.
                    res = ServiceInterface.DoActionWorkflow("Y", model.TrxWfViewModel.sn, Session["appCode"] as string);
                }
                catch (Exception ex)
                {
                    return RedirectToAction("InternalError", "Error");
                }

                // Only "1" counts as success; any other result skips all database changes. The
                // workflow has already moved at this point, so a later save failure does not undo
                // that step.
                if (res == "1")
                {
                    using (DbEntities ctx = new DbEntities())
                    {
                        // The entity is tracked by the context, so setting its status here is
                        // written by the single SaveChanges below.
                        t_trx_license trx = ctx.t_trx_license.Where(x => x.id_trx_license == model.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                        trx.id_wf_status = wfstatus;

                        #region Notes

                        // Adds a note row even when model.Notes is empty. Its key is an upper-case
                        // GUID string, while the upload key below is a Guid value.
                        ctx.t_trx_license_notes.Add(new t_trx_license_notes
                        {
                            id_trx_lic_notes = Guid.NewGuid().ToString().ToUpper(),
                            id_trx_license = model.TrxLicenseViewModel.id_trx_license,
                            wf_sn = model.TrxWfViewModel.sn,
                            notes = model.Notes,
                            is_draft = false,
                            is_active = true,
                            created_by = User.Identity.Name,
                            created_date = DateTime.Now,
                            updated_by = User.Identity.Name,
                            updated_date = DateTime.Now,
                        });

                        #endregion

                        #region Save File

                        string fileName = "";
                        byte[] binFile = null;

                        // Walks the posted files in key order and stores only the first one with
                        // content, because the break ends the loop. If every file is missing or
                        // empty, no upload row is added.
                        foreach (string file in Request.Files.AllKeys)
                        {
                            var uploadedFile = Request.Files[file];

                            if (uploadedFile != null && uploadedFile.ContentLength > 0)
                            {
                                fileName = uploadedFile.FileName;
                                using (BinaryReader br = new BinaryReader(uploadedFile.InputStream))
                                {
                                    // Reads ContentLength bytes from the stream, so the whole file
                                    // is held in memory before it is stored in the row.
                                    binFile = br.ReadBytes(uploadedFile.ContentLength);
                                }

                                // The file name comes from the upload itself, but the extension
                                // and size are taken from posted view-model fields.
                                ctx.t_trx_license_upload.Add(new t_trx_license_upload
                                {
                                    id_trx_license_upload = Guid.NewGuid(),
                                    id_trx_license = model.TrxLicenseViewModel.id_trx_license,
                                    doc_file_name = fileName,
                                    doc_file_extension = model.TrxLicenseUploadViewModel.doc_file_extension,
                                    doc_file_data = binFile,
                                    doc_file_size = model.TrxLicenseUploadViewModel.doc_file_size,
                                    is_active = true,
                                    created_by = User.Identity.Name,
                                    created_date = DateTime.Now,
                                    updated_by = User.Identity.Name,
                                    updated_date = DateTime.Now,
                                });

                                break;
                            }
                        }

                        #endregion

                        try
                        {
                            // Status change, note and upload are committed together in one
                            // SaveChanges.
                            ctx.SaveChanges();
                        }
                        catch (Exception ex) { return RedirectToAction("InternalError", "Error"); }
                    }
                }
            }

            ViewBag.ratingdrop = new SelectList(MstLicAircraftTypeRattingDAL.GetMasterAircraftRatingList(), "id_mst_aircraft_type", "aircraft_type");
            // Every path that returns no error ends here, including an invalid model and a
            // workflow result other than "1".
            return RedirectToAction("Index", "Home");
        }

        /// <summary>
        /// GET for ACT05. Unlike ACT04, it sets UploadLicenseScan and the finish buttons, leaves
        /// out RemarkLog and GenerateLicense, and makes no stored procedure call.
        /// </summary>
        public ActionResult ApprovalAct05(string p_sn, string p_id_trx_license)
        {
            ViewBag.Logs = true;
            ViewBag.UploadLicenseScan = true;
            ViewBag.WFActions = WorkflowAction.GetButtonFinish();

            ViewBag.AircraftOrSIM = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");
            ViewBag.ratingdrop = new SelectList(MstLicAircraftTypeRattingDAL.GetMasterAircraftRatingList(), "id_mst_aircraft_type", "aircraft_type");

            #region Re-Assign/Re-Edit

            var model = GetLicenseCTRFELDetailBySnAndId(p_sn, p_id_trx_license);
            // Marks the model as the ACT05 step for the shared Approval view.
            model.wf_activity_name = "ACT05";

            return View("Approval", model);

            #endregion
        }

        /// <summary>
        /// POST for ACT05 follows the same steps as ACT04, but sets the FINISHED status and sends
        /// an email after saving.
        /// </summary>
        [HttpPost]
        [AcceptVerbs(HttpVerbs.Post)]
        [ValidateAntiForgeryToken]
        public ActionResult ApprovalAct05(CTRFELApprovalViewModel model)
        {
            if (ModelState.IsValid)
            {
                string wfstatus = WorkflowStatus.FINISHED;
                string res = "0";
                try
                {
                    // Same workflow call as ACT04. The database work below runs only if the result
                    // is "1".
                    res = ServiceInterface.DoActionWorkflow("Y", model.TrxWfViewModel.sn, Session["appCode"] as string);
                }
                catch (Exception ex)
                {
                    return RedirectToAction("InternalError", "Error");
                }

                if (res == "1")
                {
                    using (DbEntities ctx = new DbEntities())
                    {
                        // Loads the tracked license entity so its status can be set to FINISHED in
                        // the same save.
                        t_trx_license trx = ctx.t_trx_license.Where(x => x.id_trx_license == model.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                        trx.id_wf_status = wfstatus;

                        #region Notes

                        ctx.t_trx_license_notes.Add(new t_trx_license_notes
                        {
                            id_trx_lic_notes = Guid.NewGuid().ToString().ToUpper(),
                            id_trx_license = model.TrxLicenseViewModel.id_trx_license,
                            wf_sn = model.TrxWfViewModel.sn,
                            notes = model.Notes,
                            is_draft = false,
                            is_active = true,
                            created_by = User.Identity.Name,
                            created_date = DateTime.Now,
                            updated_by = User.Identity.Name,
                            updated_date = DateTime.Now,
                        });

                        #endregion

                        #region Save File

                        string fileName = "";
                        byte[] binFile = null;

                        // As in ACT04, only the first non-empty posted file is stored.
                        foreach (string file in Request.Files.AllKeys)
                        {
                            var uploadedFile = Request.Files[file];

                            if (uploadedFile != null && uploadedFile.ContentLength > 0)
                            {
                                fileName = uploadedFile.FileName;
                                using (BinaryReader br = new BinaryReader(uploadedFile.InputStream))
                                {
                                    binFile = br.ReadBytes(uploadedFile.ContentLength);
                                }

                                ctx.t_trx_license_upload.Add(new t_trx_license_upload
                                {
                                    id_trx_license_upload = Guid.NewGuid(),
                                    id_trx_license = model.TrxLicenseViewModel.id_trx_license,
                                    doc_file_name = fileName,
                                    doc_file_extension = model.TrxLicenseUploadViewModel.doc_file_extension,
                                    doc_file_data = binFile,
                                    doc_file_size = model.TrxLicenseUploadViewModel.doc_file_size,
                                    is_active = true,
                                    created_by = User.Identity.Name,
                                    created_date = DateTime.Now,
                                    updated_by = User.Identity.Name,
                                    updated_date = DateTime.Now,
                                });

                                break;
                            }
                        }

                        #endregion

                        try
                        {
                            ctx.SaveChanges();
                            // SendEmail runs only after SaveChanges succeeds. If it throws, the
                            // user is sent to the error page even though the data is already
                            // committed.
                            SendEmail(model);
                        }
                        catch (Exception ex) { return RedirectToAction("InternalError", "Error"); }
                    }
                }
            }

            ViewBag.ratingdrop = new SelectList(MstLicAircraftTypeRattingDAL.GetMasterAircraftRatingList(), "id_mst_aircraft_type", "aircraft_type");
            // Ends on the home index whether or not the workflow step or save ran.
            return RedirectToAction("Index", "Home");
        }
    }
}
