/*
 * Runs the last two approval steps of a CTRFAC license request, ACT05 and ACT06. Each step has a
 * GET action that fills the shared Approval view and a POST action that commits the step. Each
 * POST first asks the workflow service to advance the item with the posted serial number, passing
 * the application code kept in session, and changes the database only when that call returns "1".
 * It then sets the license's workflow status, adds a note row and saves both in one SaveChanges
 * call. ACT05 also stores at most one uploaded scan and sends an email after saving. A thrown
 * error redirects to the error page; otherwise control ends at the home index.
 */
using System;
using System.Data.Entity.Core.Objects;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using PELDAREN.Models;
using PELDAREN.ViewModels;
using PELDAREN.DAL;
using PELDAREN.Services;
using PELDAREN.Helpers;

namespace PELDAREN.Web.Controllers
{
    public partial class CTRFACApplicantController : Controller
    {
        public ActionResult ApprovalAct05(string p_sn, string p_id_trx_license)
        {
            // The view flags for this step turn on the log display and the license scan upload
            // field.
            ViewBag.Logs = true;
            ViewBag.UploadLicenseScan = true;

            ViewBag.WFActions = WorkflowAction.GetButtonFinish();

            ViewBag.AircraftOrSIM = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");
            ViewBag.ratingdrop = new SelectList(MstLicAircraftTypeRattingDAL.GetMasterAircraftRatingList(), "id_mst_aircraft_type", "aircraft_type");
            
            // Both steps render the same Approval view, so the activity name set on the model is
            // what marks this page as ACT05.
            CTRFACApprovalViewModel model = GetLicenseCTRFACDetailBySnAndId(p_sn, p_id_trx_license);
            model.wf_activity_name = "ACT05";

            return View("Approval", model);
        }

        [AcceptVerbs(HttpVerbs.Post)]
        [HttpPost]
        [ValidateAntiForgeryToken]
        //act05 submit
        public ActionResult ApprovalAct05(CTRFACApprovalViewModel model)
        {
            if (ModelState.IsValid)
            {
                string status = WorkflowStatus.FINISHED;

                // Starts as "0", so the database update runs only when the service returns exactly
                // the string "1".
                string output = "0";

                try
                {
                    // The workflow engine is advanced before any local record changes, so local
                    // changes follow only a successful engine step.
                    output = ServiceInterface.DoActionWorkflow("Y", model.TrxWfViewModel.sn, Session["appCode"] as string);
                }
                catch (Exception ex)
                {
                    
                    return RedirectToAction("InternalError", "Error");
                }

                // Any other result, such as "0", skips all saving and falls through to the home
                // redirect without a message.
                if (output == "1")
                {
                    using (DbEntities db = new DbEntities())
                    {
                        // The license row is found by the id posted back in the view model, and
                        // its status becomes FINISHED.
                        t_trx_license license = db.t_trx_license.Where(x => x.id_trx_license == model.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                        license.id_wf_status = status;


                        // The note id is an uppercase GUID string, while the upload id below is
                        // stored as a Guid value.
                        db.t_trx_license_notes.Add(new t_trx_license_notes()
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
                        });

                        string filename = "";
                        byte[] content = null;

                        // Enumerating Request.Files yields the form field names, and each name
                        // then indexes its posted file.
                        foreach (string upload in Request.Files)
                        {

                            HttpPostedFileBase picture = Request.Files[upload];

                            // File inputs left empty report a length of 0 and are skipped.
                            if (picture != null && picture.ContentLength > 0)
                            {
                                filename = picture.FileName;

                                using (var reader = new System.IO.BinaryReader(picture.InputStream))
                                {
                                    // Exactly ContentLength bytes are read, so a 2048-byte scan
                                    // gives a 2048-byte array.
                                    content = reader.ReadBytes(picture.ContentLength);
                                }

                                // The file name and bytes come from the posted file, while the
                                // extension and size are taken from the view model's fields.
                                db.t_trx_license_upload.Add(new t_trx_license_upload()
                                {
                                    id_trx_license_upload = Guid.NewGuid(),
                                    id_trx_license = model.TrxLicenseViewModel.id_trx_license,
                                    doc_file_name = filename,
                                    doc_file_extension = model.TrxLicenseUploadViewModel.doc_file_extension,
                                    doc_file_data = content,
                                    doc_file_size = model.TrxLicenseUploadViewModel.doc_file_size,
                                    is_active = true,
                                    created_by = User.Identity.Name,
                                    created_date = DateTime.Now,
                                    updated_by = User.Identity.Name,
                                    updated_date = DateTime.Now
                                });

                                // Leaving the loop after the first non-empty file means one
                                // submission adds at most one upload row, even if several files
                                // were sent.
                                break;
                            }
                        }

                        // The email runs only after the save succeeds; if sending throws, the data
                        // is already stored but the user still lands on the error page.
                        try
                        {
                            db.SaveChanges();
                            this.SendEmail(model);
                        }
                        catch (Exception ex)
                        {
                            return RedirectToAction("InternalError", "Error");
                        }
                    }
                }
            }

            ViewBag.ratingdrop = new SelectList(MstLicAircraftTypeRattingDAL.GetMasterAircraftRatingList(), "id_mst_aircraft_type", "aircraft_type");

            // Every path that throws no error ends here: invalid model, a service result other
            // than "1", or a completed save.
            return RedirectToAction("Index", "Home");
        }

        public ActionResult ApprovalAct06(string p_sn, string p_id_trx_license)
        {
            // This step shows logs, offers the delivered button set and turns on
            // registration-number checking, with no upload field.
            ViewBag.Logs = true;

            ViewBag.WFActions = WorkflowAction.GetButtonDelivered();
            ViewBag.CheckingRegNo = true;

            ViewBag.AircraftOrSIM = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");
            ViewBag.ratingdrop = new SelectList(MstLicAircraftTypeRattingDAL.GetMasterAircraftRatingList(), "id_mst_aircraft_type", "aircraft_type");
            
            CTRFACApprovalViewModel model = GetLicenseCTRFACDetailBySnAndId(p_sn, p_id_trx_license);
            // Tagging the model ACT06 tells the shared Approval view which step it is showing.
            model.wf_activity_name = "ACT06";

            return View("Approval", model);
        }

        [AcceptVerbs(HttpVerbs.Post)]
        [HttpPost]
        [ValidateAntiForgeryToken]
        //act06 submit
        public ActionResult ApprovalAct06(CTRFACApprovalViewModel model)
        {
            if (ModelState.IsValid)
            {
                // A successful submission of this step moves the license to DELIVERED.
                string status = WorkflowStatus.DELIVERED;

                string output = "0";

                try
                {
                    output = ServiceInterface.DoActionWorkflow("Y", model.TrxWfViewModel.sn, Session["appCode"] as string);
                }
                catch (Exception ex)
                {

                    return RedirectToAction("InternalError", "Error");
                }

                if (output == "1")
                {
                    using (DbEntities db = new DbEntities())
                    {
                        t_trx_license license = db.t_trx_license.Where(x => x.id_trx_license == model.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                        license.id_wf_status = status;
                        // Besides the status, the row records who updated it and copies the
                        // accepting person and their card id from the posted form.
                        license.updated_by = User.Identity.Name;
                        license.updated_date = DateTime.Now;
                        license.accepted_by = model.TrxLicenseViewModel.accepted_by;
                        license.id_card_accepted = model.TrxLicenseViewModel.id_card_accepted;

                        db.t_trx_license_notes.Add(new t_trx_license_notes()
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
                        });

                        // No file is stored and no email is sent in this step; only the status
                        // change and the note are saved together.
                        try
                        {
                            db.SaveChanges();
                        }
                        catch (Exception ex)
                        {
                            return RedirectToAction("InternalError", "Error");
                        }
                    }
                }
            }

            ViewBag.ratingdrop = new SelectList(MstLicAircraftTypeRattingDAL.GetMasterAircraftRatingList(), "id_mst_aircraft_type", "aircraft_type");

                // As in ACT05, any outcome without a thrown error returns the user to the home
                // index.
                return RedirectToAction("Index", "Home");
        }
    }
}
