/*
 * Handles a posted revision of a licence renewal. It first advances the workflow item held in the
 * TempData snapshot, and only when that call returns "1" does it write the applicant's edits back
 * to the licence and its child records. The snapshot in TempData["revise_data"] supplies the
 * licence id, the workflow serial number and the child record ids that may change, while the
 * posted model supplies the new values. Each child collection is matched by id against the
 * snapshot, and the matching entities are edited in one DbEntities context. A note is then added,
 * everything is saved at once, and the user is redirected.
 */
using PELDAREN.DAL;
using PELDAREN.Helpers;
using PELDAREN.Models;
using PELDAREN.ViewModels;
using System;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace PELDAREN.Web.Controllers
{
    public partial class FACApplicantController : Controller
    {
        /// <summary>
        /// The action runs only for POST requests that pass the custom authorization attribute and
        /// carry a valid anti-forgery token.
        /// </summary>
        [CustomAuthorize]
        [HttpPost]
        [AcceptVerbs(HttpVerbs.Post)]
        [ValidateAntiForgeryToken]
        public ActionResult RenewalRevise(FACApprovalViewModel model)
        {
            // TempData holds the snapshot only if an earlier request stored it. When it is absent,
            // result is null, and the dereference in the workflow call below throws inside the
            // try, which sends the user to the error page.
            FACApprovalViewModel result = TempData["revise_data"] as FACApprovalViewModel;

            // Starts at "0", so any reply other than "1" skips all database work and falls through
            // to the home redirect.
            var resRenewalWf = "0";
            try
            {
                // The workflow is acted on before any database change. The "Y" argument and the
                // serial number from the snapshot are passed as they stand, and the returned
                // string decides whether the licence is updated.
                resRenewalWf = Services.ServiceInterface.DoActionWorkflow("Y", result.TrxWfViewModel.sn, User.Identity.Name);
            }
            catch (Exception)
            {
                return RedirectToAction("InternalError", "Error");
            }

            // Only the exact string "1" counts as success; any other value leaves the licence and
            // its records untouched.
            if (resRenewalWf == "1")
            {
                using (var db = new DbEntities())
                {

                    //update trx license id_wf_status

                    var trxlicense = db.t_trx_license.FirstOrDefault(x => x.id_trx_license == result.TrxLicenseViewModel.id_trx_license);
                    // The status change is written by the same final save as the child edits and
                    // the note.
                    trxlicense.id_wf_status = WorkflowStatus.INPROGRESS;
                    trxlicense.updated_by = User.Identity.Name;
                    trxlicense.updated_date = DateTime.Now;

                    // Each posted collection is handled the same way. A null collection is skipped
                    // entirely, and a posted row is applied only when its id also appears in the
                    // snapshot. For example, a posted type rating whose id is absent from
                    // result.TrxLicAircraftTypeRatingViewModel reaches the continue and changes
                    // nothing.
                    if (model.TrxLicAircraftTypeRatingViewModel != null)
                    foreach (var AirCraft in model.TrxLicAircraftTypeRatingViewModel)
                    {
                        if (result.TrxLicAircraftTypeRatingViewModel == null || !result.TrxLicAircraftTypeRatingViewModel.Any(r => r.id_trx_type_rating == AirCraft.id_trx_type_rating))
                        {
                            continue;
                        }

                        // The tracked row is loaded by the id confirmed against the snapshot, and
                        // its fields are overwritten with the posted values. Nothing reaches the
                        // database until SaveChanges at the end.
                        var trxlicensephil = db.t_trx_lic_aircraft_type_rating.FirstOrDefault(a => a.id_trx_type_rating == AirCraft.id_trx_type_rating);

                        trxlicensephil.id_type_rating = AirCraft.id_type_rating;
                        trxlicensephil.type_rating_name = AirCraft.type_rating_name;
                        trxlicensephil.issued_date = AirCraft.issued_date;
                        trxlicensephil.updated_by = User.Identity.Name;
                        trxlicensephil.updated_date = DateTime.Now;
                    }

                    if (model.TrxLicCompetencyCheckViewModel != null)
                    foreach (var Competency in model.TrxLicCompetencyCheckViewModel)
                    {
                        if (result.TrxLicCompetencyCheckViewModel == null || !result.TrxLicCompetencyCheckViewModel.Any(r => r.id_trx_lic_competency_check == Competency.id_trx_lic_competency_check))
                        {
                            continue;
                        }

                        var trxlicensephil = db.t_trx_lic_competency_check.FirstOrDefault(a => a.id_trx_lic_competency_check == Competency.id_trx_lic_competency_check);

                        // The posted id_rating is copied into the entity's id_ratting column.
                        trxlicensephil.id_ratting = Competency.id_rating;
                        trxlicensephil.rating = Competency.rating;
                        trxlicensephil.checked_date = Competency.checked_date;
                        trxlicensephil.expired_date = Competency.expired_date;
                        trxlicensephil.updated_by = User.Identity.Name;
                        trxlicensephil.updated_date = DateTime.Now;
                    }

                    if (model.TrxLicRecurrentTypeOfAircraftViewModel != null)
                    foreach (var Recurrent in model.TrxLicRecurrentTypeOfAircraftViewModel)
                    {
                        if (result.TrxLicRecurrentTypeOfAircraftViewModel == null || !result.TrxLicRecurrentTypeOfAircraftViewModel.Any(r => r.id_trx_recurrent_type == Recurrent.id_trx_recurrent_type))
                        {
                            continue;
                        }

                        var trxlicensephil = db.t_trx_lic_recurrent_type_of_aircraft.FirstOrDefault(a => a.id_trx_recurrent_type == Recurrent.id_trx_recurrent_type);

                        trxlicensephil.id_rating = Recurrent.id_rating;
                        trxlicensephil.rating = Recurrent.rating;
                        trxlicensephil.checked_date = Recurrent.checked_date;
                        trxlicensephil.expired_date = Recurrent.expired_date;
                        trxlicensephil.updated_by = User.Identity.Name;
                        trxlicensephil.updated_date = DateTime.Now;
                    }

                    if (model.TrxLicMedicalCertificateViewModel != null)
                    {
                        foreach (var medical in model.TrxLicMedicalCertificateViewModel)
                        {
                            if (result.TrxLicMedicalCertificateViewModel == null || !result.TrxLicMedicalCertificateViewModel.Any(r => r.id_trx_lic_med_certi == medical.id_trx_lic_med_certi))
                            {
                                continue;
                            }

                            var trxlicensephil = db.t_trx_lic_medical_certificate.FirstOrDefault(a => a.id_trx_lic_med_certi == medical.id_trx_lic_med_certi);

                            // Unlike the collections above, a medical certificate id with no
                            // stored row is skipped rather than dereferenced.
                            if (trxlicensephil != null)
                            {
                                // Only rows whose is_history is false get the new certificate
                                // number and dates; a row flagged true is left as it was.
                                if (!trxlicensephil.is_history == true)
                                {
                                    trxlicensephil.med_certi_no = medical.med_certi_no;
                                    trxlicensephil.from_date = medical.from_date;
                                    trxlicensephil.until_date = medical.until_date;
                                    trxlicensephil.updated_by = User.Identity.Name;
                                    trxlicensephil.updated_date = DateTime.Now;
                                }
                            }
                        }
                    }

                    if (model.TrxLicCrewEmergencyTrainingViewModel != null)
                    {

                        foreach (var Emergency in model.TrxLicCrewEmergencyTrainingViewModel)
                        {
                            if (result.TrxLicCrewEmergencyTrainingViewModel == null || !result.TrxLicCrewEmergencyTrainingViewModel.Any(r => r.id_trx_emergency_training == Emergency.id_trx_emergency_training))
                            {
                                continue;
                            }

                            var trxlicensephil = db.t_trx_lic_crew_emergency_training.FirstOrDefault(a => a.id_trx_emergency_training == Emergency.id_trx_emergency_training);

                            trxlicensephil.recurrent_date = Emergency.recurrent_date;
                            trxlicensephil.expired_date = Emergency.expired_date;
                            trxlicensephil.updated_by = User.Identity.Name;
                            trxlicensephil.updated_date = DateTime.Now;
                        }
                    }

                    // i is the position in the posted document list. Files are looked up by a form
                    // key built from that position, and the new name and bytes are written back
                    // into the same list entry. For the third document, i is 2 and the key is
                    // "[2].File".
                    int i = 0;
                    foreach (MstDocUploadViewModel Doc in model.MstDocUploadViewModel)
                    {
                        var OldUploadedDocument =
                              result
                              .MstDocUploadViewModel
                                .Where(a => a.id_trx_uploaded_doc == Doc.id_trx_uploaded_doc).FirstOrDefault();
                        // Only documents the snapshot marks as not satisfied are revised.
                        // Satisfied ones are skipped, but i still advances at the end of the loop
                        // so later positions stay aligned with their file keys.
                        if (OldUploadedDocument.is_satisfied == false)
                        {
                            HttpPostedFileBase file = Request.Files["[" + (i) + "].File"];
                            // When no new file is posted, the stored file is left as it is.
                            if (file != null && file.ContentLength > 0)
                            {
                                model.MstDocUploadViewModel[i].doc_file_name = file.FileName;
                                using (var binaryReader = new BinaryReader(file.InputStream))
                                {
                                    // ReadBytes pulls exactly ContentLength bytes from the upload
                                    // stream into the model entry, which is then copied to the
                                    // entity below.
                                    model.MstDocUploadViewModel[i].doc_file_data = binaryReader.ReadBytes(file.ContentLength);
                                }

                            }


                            // The stored row is stamped with the current user and time even when
                            // no new file was posted, so every unsatisfied document in the list
                            // gets an update stamp.
                            var trx_uploaded_doc = db.t_trx_uploaded_document.Where(x => x.id_trx_uploaded_doc == OldUploadedDocument.id_trx_uploaded_doc).FirstOrDefault();

                            trx_uploaded_doc.updated_by = User.Identity.Name;
                            trx_uploaded_doc.updated_date = DateTime.Now;
                            if (file != null && file.ContentLength > 0)
                            {
                                trx_uploaded_doc.doc_file_name = model.MstDocUploadViewModel[i].doc_file_name;
                                // The extension and size come from the posted model values as they
                                // stand; only the name and bytes are taken from the uploaded file.
                                trx_uploaded_doc.doc_file_extension = model.MstDocUploadViewModel[i].doc_file_extension;
                                trx_uploaded_doc.doc_file_data = model.MstDocUploadViewModel[i].doc_file_data;
                                trx_uploaded_doc.doc_file_size = model.MstDocUploadViewModel[i].doc_file_size;
                            }

                        }
                        i++;
                    }

                    // One note is added per successful revision, keyed by a new upper-case GUID
                    // and tied to both the licence id and the workflow serial number from the
                    // snapshot. The posted Notes text is stored as it arrives.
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
                        updated_date = DateTime.Now,
                    });

                    try
                    {
                        // All updates and the new note are committed together in this single save.
                        // The workflow has already advanced by this point, so a failed save leaves
                        // it moved on with no licence changes stored, and the user is sent to the
                        // error page.
                        db.SaveChanges();
                    }
                    catch (Exception)
                    {
                        return RedirectToAction("InternalError", "Error");
                    }
                }
            }

            // Every path that does not hit the workflow or save error ends here.
            return RedirectToAction("Index", "Home");
        }
    }
}
