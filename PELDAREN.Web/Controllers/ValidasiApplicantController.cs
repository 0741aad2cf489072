/*
 * Starts a new licence validation request for an applicant. The GET action builds the form model
 * from the SOP type's licence hierarchy, the applicant record and the document list for that SOP
 * type. It fills the dropdowns in ViewBag and assigns the new licence id up front. The POST action
 * reads that id back from the form and, when model validation passes, inserts the licence, its
 * medical certificates, one validation row and one row per listed document, saving them together
 * in one SaveChanges call.
 */
using PELDAREN.DAL;
using PELDAREN.Helpers;
using PELDAREN.Models;
using PELDAREN.ViewModels;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace PELDAREN.Web.Controllers
{
    public partial class ValidasiApplicantController : Controller
    {
        [CustomAuthorize]
        public ActionResult Register(string id_applicant, string id_sop_type)
        {
            // The licence category and type both come from the hierarchy entry for the SOP type,
            // so one id_sop_type fixes both for the new request.
            var hierarchyLicense = MstHierarchyLicenseDAL.GetDataBySopType(id_sop_type);
            // The licence id is generated here as an upper-case GUID string and travels with the
            // form, so the POST inserts every row under this same id.
            var model = new ValidasiRegisterFormViewModel()
            {
                id_trx_license = Guid.NewGuid().ToString().ToUpper(),
                id_applicant = id_applicant,
                id_license_category = hierarchyLicense.id_license_category,
                id_license_type = hierarchyLicense.id_license_type,
                id_sop_type = id_sop_type,
                Applicant = MstApplicantDAL.GetApplicantById(id_applicant)
            };
            // The radio telephone number is prefilled from the applicant record loaded just above.
            model.radio_phone_no = model.Applicant.radio_telephone_number;
            ViewBag.LicenseType = new SelectList(MstLookupDAL.GetLicenseTypeList().Where(a => a.id_lookup == "LC02" || a.id_lookup == "LC04" || a.id_lookup == "LC06"), "id_lookup", "lookup_value");
            ViewBag.type_ratting = new SelectList(MstLicAircraftTypeRattingDAL.GetMasterAircraftRatingList(), "id_mst_aircraft_type", "aircraft_type");
            ViewBag.Position = new SelectList(MstLookupDAL.GetLookupListByGroup("position"), "id_lookup", "lookup_value");
            model.TrxLicMedicalCertificateViewModel = new List<TrxLicMedicalCertificateViewModel>();
            // The form starts with one medical certificate entry whose number is preset to
            // "SECOND"; the POST inserts one certificate row per entry posted back.
            model.TrxLicMedicalCertificateViewModel.Add(new TrxLicMedicalCertificateViewModel() { med_certi_no = "SECOND" });
            
            ViewBag.TypeValidation = MstLookupDAL.GetTypeValidation();
            ViewBag.DocUploadFileSize = MstParameterDAL.GetDataById("MAX_FILE_UPLOAD_SIZE").param_value;
            // Filled from MstLicenseDAL using the applicant, the hierarchy's licence type and the
            // SOP type; it is a separate ViewBag entry from LicenseType despite the similar name.
            ViewBag.license_type = new SelectList(MstLicenseDAL.GetOldLicenseByIdApplicanAndLicenseType(id_applicant, hierarchyLicense.id_license_type, id_sop_type), "id_lookup", "lookup_value");

            // The document slots shown, and so the document rows the POST inserts, are the list
            // returned for this SOP type.
            model.MstDocUploadViewModel = MstLookupDAL.GetDocListByLookupId(id_sop_type);
            ViewBag.sop_type = id_sop_type;
            TempData["register_data"] = model;
            return View(model);
        }

        [CustomAuthorize]
        [HttpPost]
        [AcceptVerbs(HttpVerbs.Post)]
        [ValidateAntiForgeryToken]
        public ActionResult Register(ValidasiRegisterFormViewModel model)
        {
            // When validation fails nothing is written, and the user is still redirected to Home,
            // the same as after a successful save.
            if (ModelState.IsValid)
            {
                using (var db = new DbEntities())
                {
                    var id_trx_license = model.id_trx_license;
                    // The licence starts as a draft with workflow status NEW; aircraft_type_rating
                    // is taken from the form's id_rating field.
                    db.t_trx_license.Add(new t_trx_license
                    {
                        id_trx_license = model.id_trx_license,
                        id_license_category = model.id_license_category,
                        id_license_type = model.id_license_type,
                        id_sop_type = model.id_sop_type,
                        id_applicant = model.id_applicant,
                        aircraft_type_rating = model.id_rating,
                        total_flying_hours = model.total_flying_hours,
                        license_no = model.license_no,
                        remarks_references = model.remarks_references,
                        id_wf_status = WorkflowStatus.NEW,
                        is_draft = true,
                        is_active = true,
                        created_by = User.Identity.Name,
                        created_date = DateTime.Now,
                        updated_by = User.Identity.Name,
                        updated_date = DateTime.Now
                    });

                    // Each posted medical certificate becomes a new current row with its own GUID,
                    // linked to the licence through the shared id.
                    foreach (var item in model.TrxLicMedicalCertificateViewModel)
                    {
                        db.t_trx_lic_medical_certificate.Add(new t_trx_lic_medical_certificate
                        {
                            id_trx_lic_med_certi = Guid.NewGuid().ToString().ToUpper(),
                            id_trx_license = id_trx_license,
                            med_certi_no = item.med_certi_no,
                            from_date = item.from_date,
                            until_date = item.until_date,
                            is_history = false,
                            is_active = true,
                            created_by = User.Identity.Name,
                            created_date = DateTime.Now,
                            updated_by = User.Identity.Name,
                            updated_date = DateTime.Now
                        });
                    }

                    // Exactly one validation row is added; its type, licence type, position and
                    // check dates come from differently named form fields such as type_validasi,
                    // LicenseType and LastProfStart.
                    db.t_trx_lic_validation.Add(new t_trx_lic_validation
                    {
                        id_trx_lic_validation = Guid.NewGuid().ToString().ToUpper(),
                        id_trx_license = id_trx_license,
                        id_validation_type = model.type_validasi,
                        id_lic_type_validation = model.LicenseType,
                        id_position = model.Position,
                        state_of_issue = model.state_of_issue,
                        pic_validation = model.pic_value,
                        first_officer_validation = model.firstofficer_Value,
                        from_check_date = model.LastProfStart,
                        until_check_date = model.LastProfUntil,
                        is_history = false,
                        is_active = true,
                        created_by = User.Identity.Name,
                        created_date = DateTime.Now,
                        updated_by = User.Identity.Name,
                        updated_date = DateTime.Now
                    });

                    int i = 0;
                    foreach (var item in model.MstDocUploadViewModel)
                    {
                        // Files are matched to documents by position: the document at index i
                        // reads the input "[i].File", so i must step for every document.
                        var file = Request.Files["[" + i + "].File"];
                        // A present file sets the name, extension and bytes. doc_file_size is not
                        // taken from the file, so the inserted size is whatever the form posted
                        // for that document.
                        if (file != null)
                        {
                            model.MstDocUploadViewModel[i].doc_file_name = file.FileName;
                            using (var reader = new BinaryReader(file.InputStream))
                            {
                                model.MstDocUploadViewModel[i].doc_file_extension = Path.GetExtension(model.MstDocUploadViewModel[i].doc_file_name);
                                model.MstDocUploadViewModel[i].doc_file_data = reader.ReadBytes(file.ContentLength);
                            }
                        }

                        // A document with no file name is stored under its label plus ".jpg", so a
                        // label of "Passport" gives "Passport.jpg". is_satisfied is copied from
                        // the posted model.
                        db.t_trx_uploaded_document.Add(new t_trx_uploaded_document
                        {
                            id_trx_uploaded_doc = Guid.NewGuid().ToString().ToUpper(),
                            id_trx_license = id_trx_license,
                            id_doc_category = model.MstDocUploadViewModel[i].id_doc_category,
                            doc_file_name = model.MstDocUploadViewModel[i].doc_file_name ?? string.Format("{0}.jpg", model.MstDocUploadViewModel[i].label_name),
                            doc_file_extension = model.MstDocUploadViewModel[i].doc_file_extension,
                            doc_file_data = model.MstDocUploadViewModel[i].doc_file_data,
                            doc_file_size = model.MstDocUploadViewModel[i].doc_file_size,
                            is_satisfied = model.MstDocUploadViewModel[i].is_satisfied,
                            is_active = true,
                            created_by = User.Identity.Name,
                            created_date = DateTime.Now,
                            updated_by = User.Identity.Name,
                            updated_date = DateTime.Now
                        });
                        i++;
                    }

                    string error = string.Empty;
                    try
                    {
                        // All inserted rows are saved in this one call; an exception sends the
                        // user to the error page and none of the rows are kept.
                        db.SaveChanges();
                    }
                    catch (Exception ex)
                    {
                        error = ex.Message;
                        return RedirectToAction("InternalError", "Error");
                    }
                }
            }
        return RedirectToAction("Index", "Home");
        }
    }
}
