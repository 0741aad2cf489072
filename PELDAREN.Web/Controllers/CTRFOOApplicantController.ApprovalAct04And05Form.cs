/*
 * Handles the two approval steps tagged ACT04 and ACT05 for a license transaction. Both GET
 * actions set ViewBag flags, workflow buttons and two drop-down lists, load the license detail by
 * workflow serial number and license id, stamp the activity name, and render the shared Approval
 * view. The ACT04 POST first advances the external workflow item through ServiceInterface, using
 * the session's application code. Only when that call returns "1" does it set the license status
 * to SCAN, add a notes row and at most one uploaded file, and save them in one SaveChanges. Every
 * path that raises no error ends on Home/Index.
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
using System.IO;

namespace PELDAREN.Web.Controllers
{
    public partial class CTRFOOApplicantController : Controller
    {
        public ActionResult ApprovalAct04(string p_sn, string p_id_trx_license)
        {
            ViewBag.Logs = true;
            ViewBag.RemarkLog = false;
            ViewBag.GenerateLicense = false;
            ViewBag.WFActions = WorkflowAction.GetButtonPrint();
            ViewBag.AircraftOrSIM = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");
            ViewBag.ratingdrop = new SelectList(MstLicAircraftTypeRattingDAL.GetMasterAircraftRatingList(), "id_mst_aircraft_type", "aircraft_type");
            using (var db = new DbEntities())
            {
                // The stored procedure runs in its own short-lived context and finishes before the
                // detail is loaded on the next line, so the loaded model reflects whatever it has
                // set.
                db.sp_set_active_by_ishistory(p_id_trx_license, true, false);
            }
            var model = GetLicenseCTRFOODetailBySnAndId(p_sn, p_id_trx_license);
            // Both steps render the same view, so this name is the only model field set here that
            // separates ACT04 from ACT05.
            model.wf_activity_name = "ACT04";
            return View("Approval", model);
        }

        [HttpPost]
        [AcceptVerbs(HttpVerbs.Post)]
        [ValidateAntiForgeryToken]
        public ActionResult ApprovalAct04(CTRFOOApprovalViewModel model)
        {
            // An invalid model skips all work and still falls through to the Home redirect, with
            // no validation message returned.
            if (ModelState.IsValid)
            {
                string p_wfStatus = WorkflowStatus.SCAN;
                string result = "0";
                try
                {
                    // A thrown exception here leaves the database untouched, because nothing local
                    // has been written yet.
                    result = ServiceInterface.DoActionWorkflow("Y", model.TrxWfViewModel.sn, Session["appCode"] as string);
                }
                catch (Exception)
                {
                    return RedirectToAction("InternalError", "Error");
                }
                // Any result other than "1" skips the local updates but still redirects to Home.
                if (result == "1")
                {
                    using (var db = new DbEntities())
                    {
                        // The license row is tracked by this context, so its status change is
                        // saved by the single SaveChanges below, together with the note and any
                        // upload.
                        t_trx_license trxLicense = db.t_trx_license.Where(x => x.id_trx_license == model.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                        trxLicense.id_wf_status = p_wfStatus;
                        // The note key is an upper-case GUID string, while the upload row below
                        // takes a Guid value directly.
                        t_trx_license_notes note = new t_trx_license_notes()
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
                            updated_date = DateTime.Now
                        };
                        db.t_trx_license_notes.Add(note);

                        string fileName = string.Empty;
                        byte[] bytes = null;
                        // Enumerating Request.Files yields the form field names, and each name is
                        // then used to fetch its posted file; inputs with no file or zero length
                        // are skipped.
                        foreach (string fileInput in Request.Files)
                        {
                            HttpPostedFileBase file = Request.Files[fileInput] as HttpPostedFileBase;
                            if (file != null && file.ContentLength > 0)
                            {
                                fileName = file.FileName;
                                using (var binaryReader = new BinaryReader(file.InputStream))
                                {
                                    bytes = binaryReader.ReadBytes(file.ContentLength);
                                }
                                // The file name and bytes come from the posted file, but the
                                // extension and size are taken from the submitted view model.
                                t_trx_license_upload trxLicenseUpload = new t_trx_license_upload()
                                {
                                    id_trx_license_upload = Guid.NewGuid(),
                                    id_trx_license = model.TrxLicenseViewModel.id_trx_license,
                                    doc_file_name = fileName,
                                    doc_file_extension = model.TrxLicenseUploadViewModel.doc_file_extension,
                                    doc_file_data = bytes,
                                    doc_file_size = model.TrxLicenseUploadViewModel.doc_file_size,
                                    is_active = true,
                                    created_by = User.Identity.Name,
                                    created_date = DateTime.Now,
                                    updated_by = User.Identity.Name,
                                    updated_date = DateTime.Now
                                };
                                db.t_trx_license_upload.Add(trxLicenseUpload);
                                // Stops at the first non-empty file, so at most one upload row is
                                // added per post. For example, if two files are posted and both
                                // have content, only the first is stored.
                                break;
                            }
                        }
                        try
                        {
                            // Status, note and optional upload are committed together. If the save
                            // fails, the user goes to the error page after the workflow step has
                            // already been taken.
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
            return RedirectToAction("Index", "Home");
        }

        /// <summary>
        /// ACT05 shows the scan upload area and the finish buttons, and unlike ACT04 it runs no
        /// stored procedure before loading the detail.
        /// </summary>
        public ActionResult ApprovalAct05(string p_sn, string p_id_trx_license)
        {
            ViewBag.Logs = true;
            ViewBag.UploadLicenseScan = true;
            ViewBag.WFActions = WorkflowAction.GetButtonFinish();
            ViewBag.AircraftOrSIM = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");
            ViewBag.ratingdrop = new SelectList(MstLicAircraftTypeRattingDAL.GetMasterAircraftRatingList(), "id_mst_aircraft_type", "aircraft_type");
            var model = GetLicenseCTRFOODetailBySnAndId(p_sn, p_id_trx_license);
            model.wf_activity_name = "ACT05";
            return View("Approval", model);
        }
    }
}
