/*
 * Handles the final two approval steps of a license workflow. Each POST first advances the
 * workflow item named by `sn` through `ServiceInterface.DoActionWorkflow` with action "Y" and the
 * session's `appCode`. Only when that call returns "1" does it load the license row, set its
 * workflow status and add a note; ACT05 can also add an upload and sends email. The GET
 * `ApprovalAct06` fills ViewBag dropdowns and renders the shared "Approval" view for the license
 * detail. Thrown exceptions redirect to Error/InternalError, and every other path ends at
 * Home/Index.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using PELDAREN.DAL;
using PELDAREN.Models;
using PELDAREN.Services;
using PELDAREN.Helpers;
using PELDAREN.ViewModels;

namespace PELDAREN.Web.Controllers
{
    public partial class CTRFOOApplicantController : Controller
    {
        #region =============== Controller : Workflow ACT05 ===============

        /// <summary>
        /// ACT05 moves the license to `FINISHED`. It stores the note and at most one uploaded file,
        /// then emails through `SendEmail`.
        /// </summary>
        [HttpPost]
        [AcceptVerbs(HttpVerbs.Post)]
        [ValidateAntiForgeryToken()]
        public ActionResult ApprovalAct05(CTRFOOApprovalViewModel model)
        {
            // With an invalid model the action makes no workflow call and no database write, and
            // it still redirects to Home/Index.
            if (ModelState.IsValid)
            {
                // "Y" is the action code sent to the workflow service. `_wfSts` is written to the
                // license only after the service confirms.
                string _act = "Y", _wfSts = WorkflowStatus.FINISHED;
                var rtvWFNum = "0";

                //UPDATE WORKFLOW
                try
                {
                    // The workflow advances before any database change, so a throw here leaves the
                    // license untouched. A result other than "1" skips the whole license update
                    // and falls through to the Home redirect.
                    rtvWFNum = ServiceInterface.DoActionWorkflow(_act, model.TrxWfViewModel.sn, Session["appCode"] as string);
                }
                catch (Exception)
                {
                    return RedirectToAction("InternalError", "Error");
                }

                //UPDATE LICENSE STATUS
                if (rtvWFNum == "1")
                {
                    using (DbEntities _db = new DbEntities())
                    {
                        // The row is matched by the license id posted with the form.
                        // `FirstOrDefault` yields null when no row matches.
                        t_trx_license dt = _db.t_trx_license
                                        .Where(x => x.id_trx_license == model.TrxLicenseViewModel.id_trx_license)
                                        .FirstOrDefault();

                        // This change is only tracked here. It is persisted by the single
                        // `SaveChanges` below, together with the note and upload.
                        dt.id_wf_status = _wfSts;

                        //SAVE NOTES
                        _db.t_trx_license_notes.Add(new t_trx_license_notes
                        {
                            id_trx_lic_notes = System.Guid.NewGuid().ToString().ToUpper(),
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

                        //SAVE UPLOAD
                        var file_name = "";
                        byte[] upload_file = null;
                        // Enumerating `Request.Files` yields the form field keys. Each key is
                        // resolved to its posted file inside the loop.
                        foreach (string upload in Request.Files)
                        {
                            HttpPostedFileBase fileBase = Request.Files[upload];
                            // Empty file inputs are skipped. The `break` below ends the loop after
                            // the first non-empty file, so a second file is never stored.
                            if (fileBase != null && fileBase.ContentLength > 0)
                            {
                                file_name = fileBase.FileName;
                                using (System.IO.BinaryReader rdr = new System.IO.BinaryReader(fileBase.InputStream))
                                {
                                    // The whole file is read into memory, using `ContentLength` as
                                    // the byte count, and stored in the row's data column.
                                    upload_file = rdr.ReadBytes(fileBase.ContentLength);
                                }

                                // The file name and bytes come from the posted file. The extension
                                // and size are taken from the view model instead, so they depend
                                // on what the form sent.
                                _db.t_trx_license_upload.Add(new t_trx_license_upload
                                {
                                    id_trx_license_upload = Guid.NewGuid(),
                                    id_trx_license = model.TrxLicenseViewModel.id_trx_license,
                                    doc_file_name = file_name,
                                    doc_file_extension = model.TrxLicenseUploadViewModel.doc_file_extension,
                                    doc_file_data = upload_file,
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

                        // Save and email share one try. If `SendEmail` throws after `SaveChanges`
                        // succeeded, the data is already committed but the user still lands on
                        // InternalError.
                        try
                        {
                            _db.SaveChanges();
                            SendEmail(model);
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

        #endregion

        #region =============== Controller : Workflow ACT06 ===============

        /// <summary>
        /// The GET for ACT06 renders the shared Approval view. It first fills the ViewBag values
        /// that view reads: log display, delivery buttons, registration-number checking and two
        /// dropdown lists.
        /// </summary>
        public ActionResult ApprovalAct06(string p_sn, string p_id_trx_license)
        {
            ViewBag.Logs = true;


            ViewBag.WFActions = WorkflowAction.GetButtonDelivered();
            ViewBag.CheckingRegNo = true;
            ViewBag.AircraftOrSIM = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");
            ViewBag.ratingdrop = new SelectList(MstLicAircraftTypeRattingDAL.GetMasterAircraftRatingList(), "id_mst_aircraft_type", "aircraft_type");
            // The detail is loaded by workflow serial number and license id. It is then marked as
            // the ACT06 step before rendering.
            var r = GetLicenseCTRFOODetailBySnAndId(p_sn, p_id_trx_license);
            r.wf_activity_name = "ACT06";
            return View("Approval", r);
        }

        /// <summary>
        /// ACT06 follows the same sequence as ACT05 but sets `DELIVERED`. It also stamps
        /// `updated_by` and `updated_date` and records who accepted the license. There is no file
        /// upload and no email.
        /// </summary>
        [HttpPost]
        [AcceptVerbs(HttpVerbs.Post)]
        [ValidateAntiForgeryToken()]
        public ActionResult ApprovalAct06(CTRFOOApprovalViewModel model)
        {
            if (ModelState.IsValid)
            {
                string _act = "Y", _wfSts = WorkflowStatus.DELIVERED;
                var rtvWFNum = "0";

                //UPDATE WORKFLOW
                try
                {
                    rtvWFNum = ServiceInterface.DoActionWorkflow(_act, model.TrxWfViewModel.sn, Session["appCode"] as string);
                }
                catch (Exception)
                {
                    return RedirectToAction("InternalError", "Error");
                }

                //UPDATE LICENSE STATUS
                if (rtvWFNum == "1")
                {
                    using (DbEntities _db = new DbEntities())
                    {
                        t_trx_license dt = _db.t_trx_license
                                        .Where(x => x.id_trx_license == model.TrxLicenseViewModel.id_trx_license)
                                        .FirstOrDefault();

                        dt.id_wf_status = _wfSts;
                        dt.updated_by = User.Identity.Name;
                        dt.updated_date = DateTime.Now;

                        // The acceptor's name and ID card value are copied straight from the form
                        // onto the license row.
                        dt.accepted_by = model.TrxLicenseViewModel.accepted_by;
                        dt.id_card_accepted = model.TrxLicenseViewModel.id_card_accepted;

                        //SAVE NOTES
                        _db.t_trx_license_notes.Add(new t_trx_license_notes
                        {
                            id_trx_lic_notes = System.Guid.NewGuid().ToString().ToUpper(),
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


                        // Unlike ACT05, only the save is inside the try. A failure here comes
                        // after the workflow has already advanced in the service.
                        try
                        {
                            _db.SaveChanges();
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

        #endregion
    }
}
