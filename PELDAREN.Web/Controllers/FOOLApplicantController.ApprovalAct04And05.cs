/*
 * Handles the print (ACT04) and finish (ACT05) steps of licence approval. Each GET loads the
 * licence detail through GetLicenseFOOLDetailBySnAndId, tags it with its activity name, keeps it
 * in TempData under "approval_data" and renders the shared Approval view. The matching POST reads
 * that entry back and sends any request where it is missing or belongs to another licence to the
 * error page. It then calls the workflow service with action "Y" and, only when the service
 * answers "1", writes the new licence status and a note in one SaveChanges. ACT04 moves the
 * licence to SCAN; ACT05 moves it to FINISHED, can store one uploaded scan, and sends an email.
 */
using PELDAREN.DAL;
using PELDAREN.Helpers;
using PELDAREN.Models;
using PELDAREN.Services;
using PELDAREN.ViewModels;
using System;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace PELDAREN.Web.Controllers
{
    [Authorize]
    public partial class FOOLApplicantController : Controller
    {
        #region Admin Approval Controller

        #region Approval ACT04
        /// <summary>
        /// The ViewBag flags switch on the logs, the remark log and licence generation in the
        /// shared Approval view, and only the print button is offered as an action.
        /// </summary>
        public ActionResult ApprovalAct04(string p_sn, string p_id_trx_license)
        {
            ViewBag.Logs = true;
            ViewBag.RemarkLog = true;
            ViewBag.GenerateLicense = true;
            ViewBag.WFActions = WorkflowAction.GetButtonPrint();
            ViewBag.AircraftOrSIM = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");
            ViewBag.ratingdrop = new SelectList(MstLicAircraftTypeRattingDAL.GetMasterAircraftRatingList(), "id_mst_aircraft_type", "aircraft_type");

            using (DbEntities dbe = new DbEntities())
            {
                // The stored procedure runs for this licence before GetLicenseFOOLDetailBySnAndId
                // below, so any rows it changes are already in place when the detail is read; its
                // context is disposed straight after the call.
                dbe.sp_set_active_by_ishistory(p_id_trx_license, true, false);
            }

            // Besides building the model, this helper fills ViewBag.PositionOrPIC and the SKILL
            // entries in ViewData, so it has to run in this request before the view is returned.
            FOOLApprovalFormViewModel model = this.GetLicenseFOOLDetailBySnAndId(p_sn, p_id_trx_license);
            model.wf_activity_name = "ACT04";
            // TempData keeps the model for the next request only, so the ACT04 POST must be the
            // request that follows for it to find this entry.
            TempData["approval_data"] = model;
            return View("Approval", model);
        }

        [AcceptVerbs(HttpVerbs.Post)]
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult ApprovalAct04(FOOLApprovalFormViewModel model)
        {
            // The licence id and workflow serial are taken from this stored copy, not from the
            // posted model; the posted model supplies only the id used for the match check and the
            // note text.
            var result = TempData["approval_data"] as FOOLApprovalFormViewModel;
            if (result == null || result.TrxLicenseViewModel.id_trx_license != model.TrxLicenseViewModel.id_trx_license)
            {
                return RedirectToAction("InternalError", "Error");
            }
            if (ModelState.IsValid)
            {
                // No submit button is read on this step: the status is always SCAN and the
                // workflow action is always "Y".
                string appStatus = WorkflowStatus.SCAN;
                string backResult = "0";
                try
                {
                    // The workflow service is called before anything is written locally, so if it
                    // throws, the request ends on the error page with the database unchanged.
                    backResult = ServiceInterface.DoActionWorkflow("Y", result.TrxWfViewModel.sn, Session["appCode"] as string);
                }
                catch (Exception ex)
                {
                    return RedirectToAction("InternalError", "Error");
                }

                // Any answer other than "1", including the initial "0", skips all database work
                // and falls through to the Home redirect.
                if (backResult == "1")
                {
                    using (DbEntities dbe = new DbEntities())
                    {
                        t_trx_license ws = dbe.t_trx_license.Where(x => x.id_trx_license == result.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                        // Only the status column of the licence row is changed here; who acted and
                        // when is recorded on the note added below.
                        ws.id_wf_status = appStatus;

                        #region Simpan Notes
                        t_trx_license_notes wsn = new t_trx_license_notes()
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
                        };
                        dbe.t_trx_license_notes.Add(wsn);
                        try
                        {
                            // The status change and the note are saved together; if saving fails,
                            // the workflow step has already been taken while the local rows stay
                            // as they were.
                            dbe.SaveChanges();
                        }
                        catch (Exception ex)
                        {
                            return RedirectToAction("InternalError", "Error");
                        }
                        #endregion
                    }
                }
            }
            ViewBag.ratingdrop = new SelectList(MstLicAircraftTypeRattingDAL.GetMasterAircraftRatingList(), "id_mst_aircraft_type", "aircraft_type");
            return RedirectToAction("Index", "Home");
        }
        #endregion

        #region Approval ACT05
        /// <summary>
        /// For the finish step the view shows the licence scan upload, and only the finish button
        /// is offered.
        /// </summary>
        public ActionResult ApprovalAct05(string p_sn, string p_id_trx_license)
        {

            ViewBag.Logs = true;
            ViewBag.UploadLicenseScan = true;

            ViewBag.WFActions = WorkflowAction.GetButtonFinish();
            ViewBag.AircraftOrSIM = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");
            ViewBag.ratingdrop = new SelectList(MstLicAircraftTypeRattingDAL.GetMasterAircraftRatingList(), "id_mst_aircraft_type", "aircraft_type");

            FOOLApprovalFormViewModel model = this.GetLicenseFOOLDetailBySnAndId(p_sn, p_id_trx_license);
            model.wf_activity_name = "ACT05";
            TempData["approval_data"] = model;

            return View("Approval", model);
        }

        [ValidateAntiForgeryToken]
        [AcceptVerbs(HttpVerbs.Post)]
        [HttpPost]
        public ActionResult ApprovalAct05(FOOLApprovalFormViewModel model)
        {
            var result = TempData["approval_data"] as FOOLApprovalFormViewModel;
            if (result == null || result.TrxLicenseViewModel.id_trx_license != model.TrxLicenseViewModel.id_trx_license)
            {
                return RedirectToAction("InternalError", "Error");
            }
            if (ModelState.IsValid)
            {
                // FINISHED is written to the licence only after the workflow service accepts the
                // "Y" action below.
                string appStatus = WorkflowStatus.FINISHED;
                string backResult = "0";
                try
                {
                    // As in ACT04, a throw here leaves the database untouched and ends on the
                    // error page.
                    backResult = ServiceInterface.DoActionWorkflow("Y", result.TrxWfViewModel.sn, Session["appCode"] as string);
                }
                catch (Exception ex)
                {
                    return RedirectToAction("InternalError", "Error");
                }

                if (backResult == "1")
                {
                    using (DbEntities dbe = new DbEntities())
                    {
                        t_trx_license ws = dbe.t_trx_license.Where(x => x.id_trx_license == result.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                        ws.id_wf_status = appStatus;

                        #region Simpan Notes
                        t_trx_license_notes wsn = new t_trx_license_notes()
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
                        };
                        dbe.t_trx_license_notes.Add(wsn);
                        #endregion

                        #region Simpan License Scan
                        string fileName = "";
                        byte[] fileData = null;
                        // Request.Files is walked by key; the first file with content is stored
                        // and the loop stops, so any later files are ignored, and if none has
                        // content only the status and note are saved.
                        foreach (string file in Request.Files)
                        {
                            var postedFile = Request.Files[file];
                            if (postedFile != null && postedFile.ContentLength > 0)
                            {
                                fileName = postedFile.FileName;
                                using (var binaryReader = new BinaryReader(postedFile.InputStream))
                                {
                                    // ReadBytes with ContentLength reads the whole posted stream
                                    // into memory in one buffer.
                                    fileData = binaryReader.ReadBytes(postedFile.ContentLength);
                                }

                                // The file name and bytes come from the posted file itself, while
                                // the extension and size are copied from the posted view model.
                                t_trx_license_upload wsu = new t_trx_license_upload()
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
                                    updated_date = DateTime.Now,
                                };
                                dbe.t_trx_license_upload.Add(wsu);
                                break;
                            }
                        }
                        #endregion
                        try
                        {
                            dbe.SaveChanges();
                            // SendEmail runs only after SaveChanges succeeds, inside the same try,
                            // so a failure while sending shows the error page even though the data
                            // is already saved.
                            SendEmail(model);
                        }
                        catch (Exception ex)
                        {
                            return RedirectToAction("InternalError", "Error");
                        }
                    }
                }
            }
            ViewBag.ratingdrop = new SelectList(MstLicAircraftTypeRattingDAL.GetMasterAircraftRatingList(), "id_mst_aircraft_type", "aircraft_type");
            return RedirectToAction("Index", "Home");
        }
        #endregion
        #endregion
    }
}
