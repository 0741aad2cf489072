/*
 * Handles the posted renewal revise form for a licence. It checks the post against the copy stored
 * in TempData when the form was shown, then asks the workflow service to take the "Y" action on
 * the workflow item. Only when that call returns "1" does it write the revisions: the licence
 * status, the aircraft type rating, competency, recurrent and medical rows, replacement files for
 * documents not marked satisfied, and a new note. All of these go through one DbEntities context
 * that is saved once at the end. The user then lands on the home page unless an error sends them
 * to the error page.
 */
using PELDAREN.Helpers;
using PELDAREN.Models;
using PELDAREN.Services;
using PELDAREN.ViewModels;
using System;
using System.IO;
using System.Linq;
using System.Reflection.Emit;
using System.Web;
using System.Web.Mvc; 
namespace PELDAREN.Web.Controllers
{
    public partial class FOOLApplicantController : Controller
    {
        /// <summary>
        /// Only posts with a valid anti-forgery token reach the body. The model binder fills model
        /// from the form fields, while uploaded files are read from Request.Files further down.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        [AcceptVerbs(HttpVerbs.Post)]
        public ActionResult RenewalRevise(FOOLApprovalFormViewModel model)
        {
            // The copy placed in TempData when the revise form was shown is the reference: only
            // rows listed there are updated, so row ids posted in the form cannot reach other
            // records. It must be present and hold the posted licence (not one whose revise page
            // was opened later in the same session), or the request goes to the error page.
            var result = TempData["revise_data"] as FOOLApprovalFormViewModel;
            if (result == null || result.TrxLicenseViewModel.id_trx_license != model.TrxLicenseViewModel.id_trx_license)
            {
                return RedirectToAction("InternalError", "Error");
            }
            var response = WorkflowStatus.INPROGRESS;
            // This value stays "0" unless the service returns something else.
            var idActionResult = "0";

            try
            {
                #region Workflow
                // The workflow action runs before any database change, so it has already been
                // taken by the time the save at the end is tried. Any exception from the service,
                // of any kind, sends the user to the error page with nothing written.
                idActionResult = ServiceInterface.DoActionWorkflow("Y", result.TrxWfViewModel.sn, User.Identity.Name);
                #endregion
            }
            catch (System.Exception)
            {
                return RedirectToAction("InternalError", "Error");
            }

            // Any result other than "1" skips every update below, and the user is still sent to
            // the home page.
            if (idActionResult == "1")
            {
                using (var db = new DbEntities())
                {
                    // The licence is looked up by the id from the TempData copy, which the check
                    // at the top has tied to the posted id. Its status is set to in progress
                    // whatever it was before.
                    var TrxLicense = db.t_trx_license.Where(x => x.id_trx_license == result.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                    TrxLicense.id_wf_status = WorkflowStatus.INPROGRESS;
                    TrxLicense.updated_by = User.Identity.Name;
                    TrxLicense.updated_date = DateTime.Now;

                    #region Aircraft
                    // This list, and the competency, recurrent and medical lists below, are
                    // skipped when not posted.
                    if (model.TrxLicAircraftTypeRatingViewModel != null)
                    foreach (var item in model.TrxLicAircraftTypeRatingViewModel)
                    {
                        // A posted row counts only if its id is in the stored copy. A posted id
                        // missing from that list is skipped without error, and a null stored list
                        // skips every posted row.
                        if (result.TrxLicAircraftTypeRatingViewModel == null || !result.TrxLicAircraftTypeRatingViewModel.Any(r => r.id_trx_type_rating == item.id_trx_type_rating))
                        {
                            continue;
                        }

                        // Each matching row is loaded and overwritten from the posted values, and
                        // the current user and time stamp the change.
                        var AirCraft = db.t_trx_lic_aircraft_type_rating.Where(a => a.id_trx_type_rating == item.id_trx_type_rating).FirstOrDefault();

                        AirCraft.id_type_rating = item.id_type_rating;
                        AirCraft.type_rating_name = item.type_rating_name;
                        AirCraft.issued_date = item.issued_date;
                        AirCraft.updated_by = User.Identity.Name;
                        AirCraft.updated_date = DateTime.Now;
                    }
                    #endregion

                    #region Competency Check
                    if (model.TrxLicCompetencyCheckViewModel != null)
                    foreach (var Competency in model.TrxLicCompetencyCheckViewModel)
                    {
                        if (result.TrxLicCompetencyCheckViewModel == null || !result.TrxLicCompetencyCheckViewModel.Any(r => r.id_trx_lic_competency_check == Competency.id_trx_lic_competency_check))
                        {
                            continue;
                        }

                        var comp = db.t_trx_lic_competency_check.Where(a => a.id_trx_lic_competency_check == Competency.id_trx_lic_competency_check).FirstOrDefault();
                        // The entity column is named id_ratting and the view model property is
                        // id_rating. After this line both hold the same value.
                        comp.id_ratting = Competency.id_rating;
                        comp.rating = Competency.rating;
                        comp.checked_date = Competency.checked_date;
                        comp.expired_date = Competency.expired_date;
                        comp.updated_by = User.Identity.Name;
                        comp.updated_date = DateTime.Now;
                    }
                    #endregion

                    #region Recurrent Type Of Aircraft
                    if (model.TrxLicRecurrentTypeOfAircraftViewModel != null)
                    foreach (var Recurrent in model.TrxLicRecurrentTypeOfAircraftViewModel)
                    {
                        if (result.TrxLicRecurrentTypeOfAircraftViewModel == null || !result.TrxLicRecurrentTypeOfAircraftViewModel.Any(r => r.id_trx_recurrent_type == Recurrent.id_trx_recurrent_type))
                        {
                            continue;
                        }

                        // The same rule applies as for the other lists: only ids listed in the
                        // stored copy are loaded and overwritten.
                        var ReType = db.t_trx_lic_recurrent_type_of_aircraft.Where(a => a.id_trx_recurrent_type == Recurrent.id_trx_recurrent_type).FirstOrDefault();
                        ReType.id_rating = Recurrent.id_rating;
                        ReType.rating = Recurrent.rating;
                        ReType.checked_date = Recurrent.checked_date;
                        ReType.expired_date = Recurrent.expired_date;
                        ReType.updated_by = User.Identity.Name;
                        ReType.updated_date = DateTime.Now;
                    }
                    #endregion

                    #region Medical Certificate
                    if (model.TrxLicMedicalCertificateViewModel != null)
                    {
                        foreach (var medical in model.TrxLicMedicalCertificateViewModel)
                        {
                            if (result.TrxLicMedicalCertificateViewModel == null || !result.TrxLicMedicalCertificateViewModel.Any(r => r.id_trx_lic_med_certi == medical.id_trx_lic_med_certi))
                            {
                                continue;
                            }

                            var med = db.t_trx_lic_medical_certificate.Where(a => a.id_trx_lic_med_certi == medical.id_trx_lic_med_certi).FirstOrDefault();
                            // With a nullable is_history, !null stays null and ?? turns it into
                            // false. So a row is updated only when is_history is exactly false;
                            // true or null leaves it unchanged, as does a missing row.
                            if (med != null && (!med.is_history ?? false))
                            {
                                med.med_certi_no = medical.med_certi_no;
                                med.from_date = medical.from_date;
                                med.until_date = medical.until_date;
                                med.updated_by = User.Identity.Name;
                                med.updated_date = DateTime.Now;
                            }
                        }
                    }
                    #endregion

                    #region Document upload 
                    int i = 0;
                    // i counts positions in the posted list, so it always equals the index of doc.
                    // It is used both to name the file field and to write back into the model.
                    foreach (var doc in model.MstDocUploadViewModel)
                    {
                        // The stored copy is searched by the posted id at the same position. The
                        // satisfied flag therefore comes from the values kept when the form was
                        // shown, not from the form.
                        var OldUploadedDocument = result.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == model.MstDocUploadViewModel[i].id_trx_uploaded_doc).FirstOrDefault();
                        
                        // A null is_satisfied counts as satisfied. Only documents whose flag was
                        // false are revised, and all others are left untouched.
                        if (!(OldUploadedDocument.is_satisfied ?? true))
                        {
                            // File inputs are named by position: the third document (i = 2) reads
                            // the field "[2].File".
                            var file = Request.Files[string.Format("[{0}].File", i)];
                            // With no new file, the stored name, data, extension and size are
                            // left as they are.
                            if (file != null && !string.IsNullOrEmpty(file.FileName))
                            {
                                model.MstDocUploadViewModel[i].doc_file_name = file.FileName;
                                model.MstDocUploadViewModel[i].doc_file_extension = Path.GetExtension(file.FileName);
                                model.MstDocUploadViewModel[i].doc_file_size = file.ContentLength;
                                using (var reader = new BinaryReader(file.InputStream))
                                {
                                    // The whole upload is read into memory using its declared
                                    // length. It is kept in the model and then copied to the
                                    // entity below.
                                    model.MstDocUploadViewModel[i].doc_file_data = reader.ReadBytes(file.ContentLength);
                                }
                            }

                            // The stored row is stamped with the user and time even when no new
                            // file came. Its content is replaced only when a file was posted.
                            var d = db.t_trx_uploaded_document.Where(x => x.id_trx_uploaded_doc == OldUploadedDocument.id_trx_uploaded_doc).FirstOrDefault();
                            d.updated_by = User.Identity.Name;
                            d.updated_date = DateTime.Now;
                            if (file != null && !string.IsNullOrEmpty(file.FileName))
                            {
                                d.doc_file_name = model.MstDocUploadViewModel[i].doc_file_name;
                                d.doc_file_extension = model.MstDocUploadViewModel[i].doc_file_extension;
                                d.doc_file_data = model.MstDocUploadViewModel[i].doc_file_data;
                                d.doc_file_size = model.MstDocUploadViewModel[i].doc_file_size;
                            }
                        }
                        i++;
                    }

                    #endregion

                    // One note is added for each revise that reaches this point, keyed by an
                    // upper-case GUID. It is linked to the licence and the workflow serial number,
                    // holds the posted Notes text, and is marked final and active.
                    db.t_trx_license_notes.Add(new t_trx_license_notes()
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

                    var pErrMsg = "";
                    try
                    {
                        // Every change queued in this context (licence, rows, documents and note)
                        // is sent in this single call, so they are saved together or not at all.
                        db.SaveChanges();
                    }
                    catch (Exception ex)
                    {
                        // The message is kept in a local variable, and the action leads to the
                        // error page.
                        pErrMsg = ex.Message;
                        return RedirectToAction("InternalError", "Error");
                    }
                }
            }

            // This is reached after a successful save and also when the workflow result was not
            // "1".
            return RedirectToAction("Index", "Home");
        }
    }
}
