/*
 * Handles the applicant's post of a revised validation request. The post is first checked against
 * the copy the revise page stored in TempData under "revise_data". The workflow item with that
 * copy's serial number is then advanced, and only after the workflow answers "1" does the code
 * update the licence, its medical certificates, its validation row and its uploaded documents and
 * add a note, all saved in one SaveChanges call. Row ids always come from the stored copy; the
 * posted model supplies only field values and files.
 */
namespace PELDAREN.Web.Controllers
{
    using System;
    using System.IO;
    using PELDAREN.Helpers;
    using System.Linq;
    using System.Net.Mail;
    using System.Security.Cryptography;
    using System.Web.Mvc;
    using PELDAREN.DAL;
    using PELDAREN.Models;
    using PELDAREN.Services;
    using PELDAREN.ViewModels;
    using System.Data.Entity.Infrastructure;
    using System.Data.Entity;

    public partial class ValidasiApplicantController : Controller
    {
        [CustomAuthorize]
        [ValidateAntiForgeryToken]
        [AcceptVerbs(HttpVerbs.Post)]
        [HttpPost]
        public ActionResult Revise(ValidasiApprovalFormViewModel model)
        {
            // TempData is removed once it is read. A repeated post, or one for a different licence
            // than the revise page last opened, finds null or a mismatched id and ends on the
            // error page.
            ValidasiApprovalFormViewModel result = TempData["revise_data"] as ValidasiApprovalFormViewModel;
            if (result == null || result.TrxLicenseViewModel.id_trx_license != model.TrxLicenseViewModel.id_trx_license)
            {
                return RedirectToAction("InternalError", "Error");
            }
            
            var xFinishRegister = WorkflowStatus.INPROGRESS;
            string message = "0";

            try
            {
                // The workflow call comes before any database work, and the serial number is taken
                // from the stored copy, not the form; a thrown exception goes to the error page
                // before the database is opened.
                message = ServiceInterface.DoActionWorkflow("Y", result.TrxWfViewModel.sn, User.Identity.Name);
            }
            catch (Exception ex)
            {
                return RedirectToAction("InternalError", "Error"); ;
            }

            // Any answer other than "1" skips every write and falls through to the redirect to
            // Home, the same place a successful save goes.
            if (message == "1")
            {
                using (var db = new DbEntities())
                {
                    // The licence row is found by the stored id, and its status is set back to in
                    // progress along with the edited fields and audit columns from the form.
                    t_trx_license t_trx_license = db.t_trx_license.Where(x => x.id_trx_license == result.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                    
                    t_trx_license.id_wf_status = WorkflowStatus.INPROGRESS;
                    t_trx_license.license_no = model.TrxLicenseViewModel.license_no;
                    t_trx_license.aircraft_type_rating = model.TrxLicenseViewModel.aircraft_type_rating;
                    t_trx_license.total_flying_hours = model.TrxLicenseViewModel.total_flying_hours;
                    t_trx_license.remarks_references = model.TrxLicenseViewModel.remarks_references;
                    t_trx_license.updated_by = User.Identity.Name;
                    t_trx_license.updated_date = DateTime.Now;

                    if (model.TrxLicMedicalCertificateViewModel != null)
                    { 
                        foreach (var medical in model.TrxLicMedicalCertificateViewModel)
                        {
                            // A posted certificate counts only if its id is in the stored list;
                            // others are ignored, so the form cannot reach certificates of another
                            // licence.
                            if (result.TrxLicMedicalCertificateViewModel == null || !result.TrxLicMedicalCertificateViewModel.Any(c => c.id_trx_lic_med_certi == medical.id_trx_lic_med_certi))
                            {
                                continue;
                            }
                            var t_trx_lic_medical_certificate = db.t_trx_lic_medical_certificate.Where(a => a.id_trx_lic_med_certi == medical.id_trx_lic_med_certi).FirstOrDefault();
                            // Certificates whose is_history is true keep their values; only
                            // current ones are edited.
                            if (t_trx_lic_medical_certificate != null && t_trx_lic_medical_certificate.is_history == false)
                            {
                                t_trx_lic_medical_certificate.med_certi_no = medical.med_certi_no;
                                t_trx_lic_medical_certificate.from_date = medical.from_date;
                                t_trx_lic_medical_certificate.until_date = medical.until_date;
                                t_trx_lic_medical_certificate.updated_by = User.Identity.Name;
                                t_trx_lic_medical_certificate.updated_date = DateTime.Now;
                            }
                        }
                       
                    }

                    // The validation row is chosen by the stored id. id_validation_type is not
                    // assigned here, so the row keeps the validation type it already has.
                    var t_trx_lic_validation = db.t_trx_lic_validation.Where(x => x.id_trx_lic_validation == result.TrxLicenseValidationViewModel.id_trx_lic_validation).FirstOrDefault();
                    t_trx_lic_validation.id_lic_type_validation = model.TrxLicenseValidationViewModel.id_lic_type_validation;
                    t_trx_lic_validation.id_position = model.TrxLicenseValidationViewModel.id_position;
                    t_trx_lic_validation.state_of_issue = model.TrxLicenseValidationViewModel.state_of_issue;
                    t_trx_lic_validation.pic_validation = model.TrxLicenseValidationViewModel.pic_validation;
                    t_trx_lic_validation.first_officer_validation = model.TrxLicenseValidationViewModel.first_officer_validation;
                    t_trx_lic_validation.from_check_date = model.TrxLicenseValidationViewModel.from_check_date;
                    t_trx_lic_validation.until_check_date = model.TrxLicenseValidationViewModel.until_check_date;
                    t_trx_lic_validation.updated_date = DateTime.Now;
                    t_trx_lic_validation.updated_by = User.Identity.Name;

                    // i is both the index into the posted list and the suffix of the file input
                    // name, so it is increased for every document, skipped or not; with three
                    // documents the inputs read are "[0].File", "[1].File" and "[2].File".
                    int i = 0;
                    foreach(var item in model.MstDocUploadViewModel)
                    {
                        var OldUploadedDocument = result.MstDocUploadViewModel.Where(x => x.id_trx_uploaded_doc == item.id_trx_uploaded_doc).FirstOrDefault();
                        // The stored document with the same id decides whether a replacement is
                        // allowed; only one whose is_satisfied is false may change, so accepted
                        // documents keep their file.
                        if (OldUploadedDocument.is_satisfied == false)
                        {
                            var file = Request.Files["[" + i + "].File"];
                            
                            // A missing input or a zero-length upload leaves the stored file
                            // fields untouched; only the audit columns change.
                            bool hasFile = file != null && file.ContentLength > 0;
                            if (hasFile)
                            {
                                model.MstDocUploadViewModel[i].doc_file_name = file.FileName;
                                model.MstDocUploadViewModel[i].doc_file_extension = Path.GetExtension(file.FileName);
                                model.MstDocUploadViewModel[i].doc_file_size = file.ContentLength;
                                using (var reader = new BinaryReader(file.InputStream))
                                {
                                    // ContentLength is the size of the whole upload, so the file
                                    // is read into memory in full and kept in the model before
                                    // being copied to the entity.
                                    model.MstDocUploadViewModel[i].doc_file_data = reader.ReadBytes(file.ContentLength);
                                }
                            }

                            t_trx_uploaded_document t_trx_uploaded_document = db.t_trx_uploaded_document.Where(x => x.id_trx_uploaded_doc == OldUploadedDocument.id_trx_uploaded_doc).FirstOrDefault();
                            t_trx_uploaded_document.updated_by = User.Identity.Name;
                            t_trx_uploaded_document.updated_date = DateTime.Now;
                            if (hasFile)
                            {
                                t_trx_uploaded_document.doc_file_name = model.MstDocUploadViewModel[i].doc_file_name;
                                t_trx_uploaded_document.doc_file_extension = model.MstDocUploadViewModel[i].doc_file_extension;
                                t_trx_uploaded_document.doc_file_data = model.MstDocUploadViewModel[i].doc_file_data;
                                t_trx_uploaded_document.doc_file_size = model.MstDocUploadViewModel[i].doc_file_size;
                            }
                        }
                        i = i + 1;
                    }

                    // Each successful revise adds one new active, non-draft note tied to the
                    // licence and the workflow serial number, whatever the note text.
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

                    string msg = "";
                    try
                    {
                        // Every change above goes out in this single call, so a failure leaves
                        // none of these row changes saved, although the workflow step was already
                        // taken.
                        db.SaveChanges();
                    }
                    catch (Exception ex)
                    {
                        msg = ex.Message;
                        return RedirectToAction("InternalError", "Error");
                    }

                }
            }

            return RedirectToAction("Index", "Home");
        }

    }
}
