/*
 * Resubmits a returned licence application and shows a licence on the shared approval page. Revise
 * takes the same path as RenewalRevise: it checks the copy kept in TempData, advances the
 * workflow, and only when that call returns "1" applies the posted edits and adds a note in one
 * SaveChanges. It differs in a few ways. Medical rows get only their dates. Documents are matched
 * to the stored copy by id, and a new file counts only when it has content. The context is
 * disposed in a finally block. Views loads a licence by workflow serial number and licence id and
 * renders the "Approval" view.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using PELDAREN.ViewModels;
using PELDAREN.DAL;
using PELDAREN.Services;
using PELDAREN.Models;
using PELDAREN.Helpers;
namespace PELDAREN.Web.Controllers
{
    public partial class FOOLApplicantController : Controller
    {
        /// <summary>
        /// Always redirects: to the error page when the stored copy is missing or mismatched, when
        /// the workflow call throws, or when the save fails; otherwise to the home page, whether or
        /// not the workflow returned "1".
        /// </summary>
        [HttpPost]
        [AcceptVerbs(HttpVerbs.Post)]
        [ValidateAntiForgeryToken]
        public ActionResult Revise(FOOLApprovalFormViewModel model)
        {
            // The stored copy decides which rows may be touched. Its licence id must equal the
            // posted one, so a form posted for licence A after the revise page for licence B was
            // opened is refused.
            var result = TempData["revise_data"] as FOOLApprovalFormViewModel;
            if (result == null || result.TrxLicenseViewModel.id_trx_license != model.TrxLicenseViewModel.id_trx_license)
            {
                return RedirectToAction("InternalError", "Error");
            }

            string wfResult = "0";

            try
            {
                // The workflow advances before any entity is changed. A later save failure leaves
                // the workflow moved on with the corrections unsaved.
                wfResult = ServiceInterface.DoActionWorkflow("Y", result.TrxWfViewModel.sn, User.Identity.Name);
            }
            catch (Exception)
            {
                return RedirectToAction("InternalError", "Error");
            }

            // Any other result, such as the initial "0", skips every change, adds no note and
            // still returns home.
            if (wfResult == "1")
            {
                // There is no using block here. The finally below disposes the context on every
                // way out of the try, including the early return after a failed save and any
                // exception from the updates.
                var db = new PELDAREN.Models.DbEntities();
                try {
                    // The licence row must exist. Its status goes back to INPROGRESS and its audit
                    // fields are stamped with the current user and time.
                    var currentData = db.t_trx_license.FirstOrDefault(x => x.id_trx_license == result.TrxLicenseViewModel.id_trx_license);
                    currentData.id_wf_status = PELDAREN.Helpers.WorkflowStatus.INPROGRESS;
                    currentData.updated_by = User.Identity.Name;
                    currentData.updated_date = DateTime.Now;

                    // conductible
                    //edit
                    if (model.TrxLicAircraftTypeRatingViewModel != null) foreach (var AirCraft in model.TrxLicAircraftTypeRatingViewModel)
                    {
                        // An id that is not in the stored copy is skipped without error, so posted
                        // ids can only reach rows that were shown on the revise page. The same
                        // check guards the competency, recurrent and medical loops.
                        if (result.TrxLicAircraftTypeRatingViewModel == null || !result.TrxLicAircraftTypeRatingViewModel.Any(x => x.id_trx_type_rating == AirCraft.id_trx_type_rating))
                        {
                            continue;
                        }
                        var AirCraftData = db.t_trx_lic_aircraft_type_rating.FirstOrDefault(a => a.id_trx_type_rating == AirCraft.id_trx_type_rating);
                        AirCraftData.id_type_rating = AirCraft.id_type_rating;
                        AirCraftData.type_rating_name = AirCraft.type_rating_name;
                        AirCraftData.issued_date = AirCraft.issued_date;
                        AirCraftData.updated_by = User.Identity.Name;
                        AirCraftData.updated_date = DateTime.Now;
                    }

                    // competency check
                    //edit
                    if (model.TrxLicCompetencyCheckViewModel != null) foreach (var Competency in model.TrxLicCompetencyCheckViewModel)
                    {
                        if (result.TrxLicCompetencyCheckViewModel == null || !result.TrxLicCompetencyCheckViewModel.Any(x => x.id_trx_lic_competency_check == Competency.id_trx_lic_competency_check))
                        {
                            continue;
                        }
                        var CompetencyData = db.t_trx_lic_competency_check.FirstOrDefault(a => a.id_trx_lic_competency_check == Competency.id_trx_lic_competency_check);
                        CompetencyData.id_ratting = Competency.id_rating;
                        CompetencyData.rating = Competency.rating;
                        CompetencyData.checked_date = Competency.checked_date;
                        CompetencyData.expired_date = Competency.expired_date;
                        CompetencyData.updated_by = User.Identity.Name;
                        CompetencyData.updated_date = DateTime.Now;
                    }

                    // Recurrent
                    //edit
                    if (model.TrxLicRecurrentTypeOfAircraftViewModel != null) foreach (var Recurrent in model.TrxLicRecurrentTypeOfAircraftViewModel)
                    {
                        if (result.TrxLicRecurrentTypeOfAircraftViewModel == null || !result.TrxLicRecurrentTypeOfAircraftViewModel.Any(x => x.id_trx_recurrent_type == Recurrent.id_trx_recurrent_type))
                        {
                            continue;
                        }
                        var RecurrentData = db.t_trx_lic_recurrent_type_of_aircraft.FirstOrDefault(a => a.id_trx_recurrent_type == Recurrent.id_trx_recurrent_type);
                        RecurrentData.id_rating = Recurrent.id_rating;
                        RecurrentData.rating = Recurrent.rating;
                        RecurrentData.checked_date = Recurrent.checked_date;
                        RecurrentData.expired_date = Recurrent.expired_date;
                        RecurrentData.updated_by = User.Identity.Name;
                        RecurrentData.updated_date = DateTime.Now;
                    }

                    //medical certi
                    if (model.TrxLicMedicalCertificateViewModel != null)
                    {
                        //edit
                        foreach (var medical in model.TrxLicMedicalCertificateViewModel)
                        {
                            if (result.TrxLicMedicalCertificateViewModel == null || !result.TrxLicMedicalCertificateViewModel.Any(x => x.id_trx_lic_med_certi == medical.id_trx_lic_med_certi))
                            {
                                continue;
                            }
                            // Unlike RenewalRevise, only from_date and until_date are copied here;
                            // med_certi_no is left unchanged.
                            var medicalData = db.t_trx_lic_medical_certificate.FirstOrDefault(a => a.id_trx_lic_med_certi == medical.id_trx_lic_med_certi);
                            if (medicalData != null)
                            {
                                // The ! applies to the nullable flag before ??. So false gives
                                // true and the row is edited, true gives false, and null stays
                                // null and becomes false. Rows flagged as history, or with no
                                // flag, are therefore left untouched.
                                if (!medicalData.is_history ?? false)
                                {
                                    medicalData.from_date = medical.from_date;
                                    medicalData.until_date = medical.until_date;
                                    medicalData.updated_by = User.Identity.Name;
                                    medicalData.updated_date = DateTime.Now;
                                }
                            }
                        }
                    }


                    // The counter i tracks the loop position. It picks the file input "[i].File"
                    // and the matching view-model entry, so file inputs must be posted in the same
                    // order as the document list.
                    int i = 0;
                    if (model.MstDocUploadViewModel != null) foreach (var OldUploadedDocumentViewModel in model.MstDocUploadViewModel)
                    {
                        // The stored entry is found by the posted document's id, not by position.
                        // An id missing from the stored copy yields null, and the flag check below
                        // then throws.
                        var OldUploadedDocument = result.MstDocUploadViewModel.Where(x => x.id_trx_uploaded_doc == OldUploadedDocumentViewModel.id_trx_uploaded_doc).FirstOrDefault();

                        // The flag comes from the stored copy, not the posted form. Only false
                        // qualifies: false gives !false = true and the document is updated, while
                        // true, or null coalesced to false, skips it.
                        if (!OldUploadedDocument.is_satisfied ?? false)
                        {
                            var file = Request.Files["[" + i + "].File"];
                        
                            // A file is used only when it has at least one byte. A missing or
                            // empty input keeps the stored name, extension, data and size.
                            if(file != null && file.ContentLength > 0)
                            {
                                var BaseFile = model.MstDocUploadViewModel[i];
                                BaseFile.doc_file_name = file.FileName;
                                BaseFile.doc_file_extension = System.IO.Path.GetExtension(file.FileName);
                                BaseFile.doc_file_size = file.ContentLength;

                                using (var binaryReader = new System.IO.BinaryReader(file.InputStream))
                                {
                                    model.MstDocUploadViewModel[i].doc_file_data = binaryReader.ReadBytes(file.ContentLength);
                                }
                            }
                            
                            //update
                            var updateData = db.t_trx_uploaded_document.Where(x => x.id_trx_uploaded_doc == OldUploadedDocument.id_trx_uploaded_doc).FirstOrDefault();
                            // The audit fields of an unsatisfied document are stamped even when no
                            // new file was posted.
                            updateData.updated_by = User.Identity.Name;
                            updateData.updated_date = DateTime.Now;
                            if(file != null && file.ContentLength > 0)
                            {
                                updateData.doc_file_name = model.MstDocUploadViewModel[i].doc_file_name;
                                updateData.doc_file_extension = model.MstDocUploadViewModel[i].doc_file_extension;
                                updateData.doc_file_data = model.MstDocUploadViewModel[i].doc_file_data;
                                updateData.doc_file_size = model.MstDocUploadViewModel[i].doc_file_size;
                            }
                        }
                        i++;
                    }
                                    
                    // Each resubmission adds a separate note, tied to the licence and the current
                    // workflow serial number.
                    db.t_trx_license_notes.Add(
                          new t_trx_license_notes { 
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

                    try
                    {
                        // This commits the licence status, edited rows, replaced documents and the
                        // note together.
                        db.SaveChanges();
                    }
                    catch (Exception)
                    {
                        return RedirectToAction("InternalError", "Error");
                    }
                }
            finally
                {
                  // The finally block disposes the context.
                  if (db != null) ((IDisposable)db).Dispose();
                }
            }

            return RedirectToAction("Index", "Home");
        }

        /// <summary>
        /// Read-only display action. It sets flags on ViewBag for the view, builds the aircraft
        /// rating dropdown and renders the licence with the "Approval" view, not a view named after
        /// this action.
        /// </summary>
        [CustomAuthorize]
        public ActionResult Views(string p_sn, string p_id_trx_license)
        {
           
            // These five flags are read by the "Approval" view. This action sets the upload form
            // and accept-name flags on, and the upload status, upload note and note-creation flags
            // off.
            ViewBag.documentUploadStatus = false;
            ViewBag.UploadDocumentForm = true;
            ViewBag.documentUploadNote = false;
            ViewBag.CreateNote = false;
            ViewBag.ViewAcceptName = true;

            // aircraft
            ViewBag.ratingdrop = new SelectList(MstLicAircraftTypeRattingDAL.GetMasterAircraftRatingList(), "id_mst_aircraft_type", "aircraft_type");

            // The detail model is loaded by workflow serial number and licence id. It is
            // dereferenced on the next line, so a lookup that yields null throws.
            var model = GetLicenseFOOLDetailBySnAndId(p_sn, p_id_trx_license);
            // A fixed activity name is set on the model before rendering, for the view to use.
            model.wf_activity_name = "ACTV";
            return View("Approval", model);
        }
    }
}
