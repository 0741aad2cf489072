/*
 * Handles an applicant's revision of a returned PPL renewal, and shows the TAC form view. The post
 * action takes the original form snapshot from TempData["revise_data"] and sends the workflow
 * action "Y" for its serial number. Only when that call returns "1" does it apply the posted
 * edits. Each edited row is matched by id against the snapshot, so posted rows that are not in the
 * snapshot are ignored. The license status, rows, files and a new note are all committed by a
 * single SaveChanges.
 */
using PELDAREN.DAL;
using PELDAREN.Helpers;
using PELDAREN.Models;
using PELDAREN.ViewModels;
using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace PELDAREN.Web.Controllers
{
    public partial class PPLApplicantController : Controller
    {
        /// <summary>
        /// Compares the posted model against the snapshot: the snapshot supplies ids and the
        /// satisfied flags, and the posted model supplies the new values.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        [AcceptVerbs(HttpVerbs.Post)]
        [CustomAuthorize]
        public ActionResult RenewalRevise(PPLApprovalFormViewModel model)
        {
            // TempData holds the snapshot from an earlier request; if it is absent, Result is null
            // and the first dereference in the try block below sends the user to the error page.
            PPLApprovalFormViewModel Result = TempData["revise_data"] as PPLApprovalFormViewModel;

            // Every revised license is put back to INPROGRESS, whatever status it had before.
            var StatusDone = Helpers.WorkflowStatus.INPROGRESS;
            // Starts at "0" so that only an explicit "1" from the workflow service leads to any
            // database writes.
            var output = "0";
            try
            {
                //Register to workflow
                output = Services.ServiceInterface.DoActionWorkflow(
                    "Y",
                    Result.TrxWfViewModel.sn,
                    User.Identity.Name
                    );
            }
            catch (Exception)
            {
                // Any failure here, including a null snapshot, leaves the database untouched.
                return RedirectToAction("InternalError", "Error");
            }
            // Any other result skips all writes and falls through to the Home redirect.
            if (output == "1")
            {
                // All edits below are only tracked by this context until the single SaveChanges at
                // the end.
                using (var ctx = new DbEntities())
                {
                    #region t_trx_license
                    // The license id comes from the snapshot, not from the posted form.
                    var license = ctx.t_trx_license.FirstOrDefault(x => x.id_trx_license == Result.TrxLicenseViewModel.id_trx_license);
                    license.id_wf_status = StatusDone;
                    license.updated_by = User.Identity.Name;
                    license.updated_date = DateTime.Now;
                    #endregion

                    #region t_trx_category_rating
                    // A missing list means no category edits were posted; each posted item must
                    // match a snapshot row by id or it is skipped.
                    if (model.TrxLicAircraftCategoryRatingViewModel != null)
                    foreach (TrxLicAircraftCategoryRatingViewModel item in model.TrxLicAircraftCategoryRatingViewModel)
                    {
                        var oldData = Result.TrxLicAircraftCategoryRatingViewModel.Where(x => x.id_trx_category_rating == item.id_trx_category_rating).FirstOrDefault();
                        if (oldData == null) continue;
                        var category = ctx.t_trx_lic_aircraft_category_rating.Where(x => x.id_trx_category_rating == oldData.id_trx_category_rating).FirstOrDefault();
                        // Rows flagged as history keep their values; only current rows take the
                        // new class rating and issued date.
                        if (category.is_history == false)
                        {
                            category.id_class_rating = item.id_class_rating;
                            category.issued_date = item.issued_date;
                            category.updated_by = User.Identity.Name;
                            category.updated_date = DateTime.Now;
                        }
                    }
                    #endregion
                    #region t_trx_ppc

                    // PPC entries follow the same rule: match by id in the snapshot, skip
                    // unmatched, and update only non-history rows.
                    if (model.TrxLicPpcViewModel != null)
                    foreach (TrxLicPpcViewModel item in model.TrxLicPpcViewModel)
                    {
                        var oldPPC = Result.TrxLicPpcViewModel.Where(x => x.id_trx_lic_ppc == item.id_trx_lic_ppc).FirstOrDefault();
                        if (oldPPC == null) continue;
                        var ppc = ctx.t_trx_lic_ppc.Where(x => x.id_trx_lic_ppc == oldPPC.id_trx_lic_ppc).FirstOrDefault();

                        // Copies the type rating, aircraft or simulator type, checked and expiry
                        // dates, and the pilot in command field.
                        if (ppc.is_history == false)
                        {
                            ppc.ppc_type_rating = item.ppc_type_rating;
                            ppc.id_air_sim_type = item.id_air_sim_type;
                            ppc.checked_date = item.checked_date;
                            ppc.expired_date = item.expired_date;
                            ppc.ppc_pic = item.ppc_pic;
                            ppc.updated_by = User.Identity.Name;
                            ppc.updated_date = DateTime.Now;
                        }
                    }
                    #endregion
                    #region t_trx_instrument_rating
                    // Instrument ratings are matched the same way, and a row missing from the
                    // database is also skipped.
                    if (model.TrxLicInstrumentRatingViewModel != null)
                    foreach (TrxLicInstrumentRatingViewModel instrument in model.TrxLicInstrumentRatingViewModel)
                    {
                        var oldinstrument = Result.TrxLicInstrumentRatingViewModel.Where(x => x.id_trx_lic_instrument_rating == instrument.id_trx_lic_instrument_rating).FirstOrDefault();
                        if (oldinstrument != null)
                        {
                            var ir = ctx.t_trx_lic_instrument_rating.Where(x => x.id_trx_lic_instrument_rating == oldinstrument.id_trx_lic_instrument_rating).FirstOrDefault();
                            if (ir != null)
                            {
                                if (ir.is_history == false)
                                {
                                    ir.id_air_sim_type = instrument.id_air_sim_type;
                                    ir.checked_date = instrument.checked_date;
                                    ir.expired_date = instrument.expired_date;
                                    ir.updated_by = User.Identity.Name;
                                    ir.updated_date = DateTime.Now;
                                }
                            }
                        }
                    }
                    #endregion
                    //UPDATED UPLOADED DOCUMENT PROCESS
                    #region Upload new document if any
                    var i = 0;
                    // i pairs each posted document with its request file key "[i].File" and counts
                    // every item, satisfied or not, so keys stay aligned with list positions; the
                    // third document, for example, reads "[2].File".
                    foreach (MstDocUploadViewModel item in model.MstDocUploadViewModel)
                    {
                        var OldUploadedDocument = Result.MstDocUploadViewModel.Where(x => x.id_trx_uploaded_doc == item.id_trx_uploaded_doc).FirstOrDefault();
                        // Only documents the snapshot marks as not satisfied are reprocessed;
                        // satisfied ones are left alone.
                        if (OldUploadedDocument.is_satisfied == false)
                        {
                            //process files
                            HttpPostedFileBase photo = Request.Files["[" + i + "].File"];
                            if (photo != null)
                            {
                                //Saved to DB
                                model.MstDocUploadViewModel[i].doc_file_name = photo.FileName;
                                // Reads exactly ContentLength bytes of the posted file into the
                                // view model entry at position i.
                                using (var reader = new System.IO.BinaryReader(photo.InputStream))
                                {
                                    model.MstDocUploadViewModel[i].doc_file_data = reader.ReadBytes(photo.ContentLength);
                                }
                            }
                            // The audit fields are refreshed even when no new file was sent for
                            // this unsatisfied document.
                            var trx_uplod = ctx.t_trx_uploaded_document.Where(x => x.id_trx_uploaded_doc == OldUploadedDocument.id_trx_uploaded_doc).FirstOrDefault();
                            trx_uplod.updated_by = User.Identity.Name;
                            trx_uplod.updated_date = DateTime.Now;
                            // A missing or empty file leaves the stored file untouched; otherwise
                            // the name and bytes come from the upload, while the extension and
                            // size come from the posted model.
                            if (photo != null && photo.ContentLength > 0)
                            {
                                trx_uplod.doc_file_name = model.MstDocUploadViewModel[i].doc_file_name;
                                trx_uplod.doc_file_extension = model.MstDocUploadViewModel[i].doc_file_extension;
                                trx_uplod.doc_file_data = model.MstDocUploadViewModel[i].doc_file_data;
                                trx_uplod.doc_file_size = model.MstDocUploadViewModel[i].doc_file_size;
                            }


                        }
                        i++;
                    }
                    #endregion

                    #region Add notes
                    // Records the applicant's remark with a new upper-case GUID, tied to both the
                    // license and this workflow serial number.
                    ctx.t_trx_license_notes.Add(new t_trx_license_notes()
                    {
                        id_trx_lic_notes = Guid.NewGuid().ToString().ToUpper(),
                        id_trx_license = Result.TrxLicenseViewModel.id_trx_license,
                        wf_sn = Result.TrxWfViewModel.sn,
                        notes = model.Notes,
                        is_draft = false,
                        is_active = true,
                        created_by = User.Identity.Name,
                        created_date = DateTime.Now,
                        updated_by = User.Identity.Name,
                        updated_date = DateTime.Now
                    });
                    #endregion
                    // By this point the workflow action has already been sent, so a save failure
                    // here only redirects to the error page.
                    try
                    {
                        ctx.SaveChanges();
                    }
                    catch (Exception)
                    {
                        return RedirectToAction("InternalError", "Error");
                    }
                }

            }

            // Both the successful path and a workflow result other than "1" end at Home.
            return RedirectToAction("Index", "Home");
        }
        /// <summary>
        /// Loads the license detail by id and sets the ViewBag flags that the TAC view uses to
        /// choose its sections.
        /// </summary>
        [CustomAuthorize]
        [System.Web.Mvc.HttpGet]
        public ActionResult ViewFormForTAC(string p_id_trx_license)
        {
            var result = GetLicensePPLDetailById(p_id_trx_license);
            ViewBag.radio_phone_no = true;
            ViewBag.documentUploadStatus = false;
            ViewBag.UploadDocumentForm = true;
            ViewBag.RemarkLog = true;
            // The dropdown posts id_lookup as its value and shows lookup_value as its text.
            ViewBag.AircraftOrSIM = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");

            return View("ViewFormForTAC", result);
        }
    }

}
