/*
 * Builds and saves an applicant's licence registration. The GET action builds a form model with a
 * new upper-case GUID as the transaction id, the applicant record, a category and type looked up
 * from the SOP type, empty rating and PPC lists, one medical certificate entry and the document
 * list for that SOP type, and puts lookup lists and limits in ViewBag. The POST action reads the
 * model back and adds one license row plus child rows for ratings, PPC checks, medical
 * certificates and uploaded files. All of these rows share the transaction id and one user name
 * and time, and are written in a single SaveChanges call. The user is sent to Home/Index unless
 * saving throws.
 */
namespace PELDAREN.Web.Controllers
{
    using PELDAREN.DAL;
    using PELDAREN.Helpers;
    using PELDAREN.Models;
    using PELDAREN.ViewModels;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Web;
    using System.Web.Mvc;

    public partial class SPPLApplicantController : Controller
    {
        /// <summary>
        /// Both ids go straight into the lookups, so id_sop_type alone decides the license category
        /// and type, the document list and the skill dates.
        /// </summary>
        [CustomAuthorize]
        public ActionResult Register(string id_applicant,string id_sop_type)
        {
            var getLicenseType = MstHierarchyLicenseDAL.GetDataBySopType(id_sop_type);

            SPPLRegisterFormViewModel registerData = new SPPLRegisterFormViewModel();

            // The POST keys the license and every child row on the id_trx_license it receives, so
            // this value has to come back through the form unchanged.
            registerData.id_trx_license = Guid.NewGuid().ToString().ToUpper();
            registerData.id_applicant = id_applicant;            
            // Category and type come from the hierarchy row found for the SOP type, not from the
            // caller.
            registerData.id_license_category = getLicenseType.id_license_category;
            registerData.id_license_type = getLicenseType.id_license_type;
            registerData.id_sop_type = id_sop_type;            

            //Applicant
            registerData.Applicant = MstApplicantDAL.GetApplicantById(id_applicant);

            //Identitas Pemohon
            registerData.radio_phone_no = registerData.Applicant.radio_telephone_number;

            //Kategori Rating
            ViewBag.aircraft_category_rating = MstLookupDAL.GetAircraftClassRattingList();

            //Tanggal Rating & Kelas Rating
            List<TrxLicAircraftCategoryRatingViewModel> rating = new List<TrxLicAircraftCategoryRatingViewModel>();
            // The rating and PPC lists start empty. In the POST a null list means nothing is saved
            // for it.
            registerData.TrxLicAircraftCategoryRatingViewModel = rating;

            //PKP-S
            List<TrxLicPpcViewModel> ppc = new List<TrxLicPpcViewModel>();
            registerData.TrxLicPpcViewModel = ppc;

            //Medical Certificate
            List<TrxLicMedicalCertificateViewModel> medicalCertificate = new List<TrxLicMedicalCertificateViewModel>();
            // One entry is seeded with med_certi_no "SECOND" and no id_trx_lic_med_certi. The POST
            // saves an entry with no id with is_history false.
            medicalCertificate.Add(new TrxLicMedicalCertificateViewModel { med_certi_no = "SECOND" });
            registerData.TrxLicMedicalCertificateViewModel = medicalCertificate;

            //Dokumen Upload
            registerData.MstDocUploadViewModel = MstLookupDAL.GetDocListByLookupId(id_sop_type);

            //Perubahan Data Pribadi
            ViewBag.spl_license_no = new SelectList(MstLicenseDAL.GetOldLicenseByIdApplicanAndLicenseType(id_applicant, getLicenseType.id_license_type, getLicenseType.id_sop_type), "id_lookup", "lookup_value");

            //Refreshment Skill
            ViewBag.SKILL01 = MstMappingSkillLessTimeDAL.GetMinDateBySopTypeAndSkill(id_sop_type, "SKILL01");
            // Like SKILL01, each skill code gets its own minimum date for this SOP type, and the
            // view reads each one by its own ViewBag name.
            ViewBag.SKILL02 = MstMappingSkillLessTimeDAL.GetMinDateBySopTypeAndSkill(id_sop_type, "SKILL02");
            ViewBag.SKILL03 = MstMappingSkillLessTimeDAL.GetMinDateBySopTypeAndSkill(id_sop_type, "SKILL03");
            // Only the param_value of the MAX_FILE_UPLOAD_SIZE parameter row is handed to the
            // view.
            ViewBag.DocUploadFileSize = MstParameterDAL.GetDataById("MAX_FILE_UPLOAD_SIZE").param_value;
            ViewBag.sop_type = id_sop_type;

            // TempData holds the model until a later request reads it. The POST below does not
            // read it and uses the bound model instead.
            TempData["register_data"] = registerData;

            return View(registerData);
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        [AcceptVerbs(HttpVerbs.Post)]
        [CustomAuthorize]
        public ActionResult Register(SPPLRegisterFormViewModel model)
        {
            // When ModelState is invalid nothing is saved, and the user is still redirected to
            // Home/Index.
            if (ModelState.IsValid)
            {
                using (var db = new DbEntities())
                {
                    var username = User.Identity.Name;
                    // The user name and timestamp are taken once here and used as both the created
                    // and updated values on every row added below.
                    var date = DateTime.Now;

                    var id_license = model.id_trx_license;

                    // The license starts as an active draft with status NEW and empty license_no
                    // and notes. Category, type and SOP type are whatever the form posted back.
                    db.t_trx_license.Add(new t_trx_license()
                    {
                        id_trx_license = model.id_trx_license,
                        id_license_category = model.id_license_category,
                        id_license_type = model.id_license_type,
                        id_sop_type = model.id_sop_type,
                        id_applicant = model.id_applicant,
                        radio_phone_no = model.radio_phone_no,
                        aircraft_category_rating = model.aircraft_category_rating,
                        total_flying_hours = model.total_flying_hours,
                        license_no = "",
                        notes = "",
                        id_wf_status = WorkflowStatus.NEW,
                        is_draft = true,
                        is_active = true,
                        created_by = username,
                        created_date = date,
                        updated_by = username,
                        updated_date = date
                    });

                    if (model.TrxLicAircraftCategoryRatingViewModel != null)
                    {
                        foreach (var item in model.TrxLicAircraftCategoryRatingViewModel)
                        {
                            // Each rating gets its own upper-case GUID and links to the license
                            // through model.id_trx_license, the same value as id_license.
                            db.t_trx_lic_aircraft_category_rating.Add(new t_trx_lic_aircraft_category_rating()
                            {
                                id_trx_category_rating = Guid.NewGuid().ToString().ToUpper(),
                                id_trx_license = model.id_trx_license,
                                id_class_rating = item.id_class_rating,                            
                                issued_date = item.issued_date,
                                is_history = false,
                                is_active = true,
                                created_by = username,
                                created_date = date,
                                updated_by = username,
                                updated_date = date
                            });
                        }
                    }

                    if (model.TrxLicPpcViewModel != null)
                    {
                        foreach (var item in model.TrxLicPpcViewModel)
                        {
                            // PPC ids are GUIDs in the default lower-case format, unlike the other
                            // rows added here.
                            db.t_trx_lic_ppc.Add(new t_trx_lic_ppc()
                            {
                                id_trx_license = id_license,
                                id_trx_lic_ppc = Guid.NewGuid().ToString(),
                                ppc_type_rating = item.ppc_type_rating,
                                id_air_sim_type = item.id_air_sim_type,
                                checked_date = item.checked_date,
                                expired_date = item.expired_date,
                                ppc_pic = item.ppc_pic,
                                is_active = true,
                                is_history = false,
                                created_by = username,
                                created_date = date,
                                updated_by = username,
                                updated_date = date
                            });
                        }
                    }

                    bool? is_each_history = null;
                    if (model.TrxLicMedicalCertificateViewModel != null)
                    {
                        foreach (var item in model.TrxLicMedicalCertificateViewModel)
                        {
                            // An entry that arrived with an id is stored as history, and one
                            // without an id is not. For example, the seeded entry from the GET has
                            // no id, so it gets is_history false. Every entry gets a fresh GUID
                            // either way.
                            is_each_history = item.id_trx_lic_med_certi == null ? false : true;

                            db.t_trx_lic_medical_certificate.Add(new t_trx_lic_medical_certificate()
                            {
                                id_trx_lic_med_certi = Guid.NewGuid().ToString().ToUpper(),
                                id_trx_license = id_license,                                
                                med_certi_no = item.med_certi_no,
                                from_date = item.from_date,
                                until_date = item.until_date,
                                is_history = is_each_history,
                                is_active = true,
                                created_by = username,
                                created_date = date,
                                updated_by = username,
                                updated_date = date
                            });
                        }
                    }

                    // x steps through MstDocUploadViewModel in step with Request.Files. Files are
                    // therefore matched to document entries by position, not by their form key.
                    int x = 0;

                    // loop through each file and get the file info
                    foreach (string file in Request.Files)
                    {
                        // Enumerating Request.Files yields the form keys, and indexing by a key
                        // returns that posted file.
                        HttpPostedFileBase filePostedFilebase = Request.Files[file] as HttpPostedFileBase;
                        // If no file object comes back, the entry keeps the name, extension and
                        // data the form already posted, and a document row is still added for it.
                        if (filePostedFilebase != null)
                        {
                            model.MstDocUploadViewModel[x].doc_file_name = filePostedFilebase.FileName;
                            using (var binaryReader = new BinaryReader(filePostedFilebase.InputStream))
                            {
                                model.MstDocUploadViewModel[x].doc_file_extension = Path.GetExtension(model.MstDocUploadViewModel[x].doc_file_name);
                                // Exactly ContentLength bytes are read into memory and stored in
                                // the database row. The extension comes from the client's file
                                // name, for example report.pdf gives .pdf.
                                model.MstDocUploadViewModel[x].doc_file_data = binaryReader.ReadBytes(filePostedFilebase.ContentLength);
                            }
                        }

                        // doc_file_size and is_satisfied are copied from the posted model, not
                        // measured from the uploaded file.
                        var t_doc = new t_trx_uploaded_document()
                        {
                            id_trx_uploaded_doc = Guid.NewGuid().ToString().ToUpper(),
                            id_trx_license = id_license,
                            id_doc_category = model.MstDocUploadViewModel[x].id_doc_category,
                            doc_file_name = model.MstDocUploadViewModel[x].doc_file_name,
                            doc_file_extension = model.MstDocUploadViewModel[x].doc_file_extension,
                            doc_file_data = model.MstDocUploadViewModel[x].doc_file_data,
                            doc_file_size = model.MstDocUploadViewModel[x].doc_file_size,
                            is_satisfied = model.MstDocUploadViewModel[x].is_satisfied,
                            is_active = true,
                            created_by = username,
                            created_date = date,
                            updated_by = username,
                            updated_date = date
                        };

                        db.t_trx_uploaded_document.Add(t_doc);
                        x = x + 1;
                    }

                    try
                    {
                        // Nothing reaches the database before this point. The license, rating,
                        // PPC, certificate and document rows all go in this one call.
                        db.SaveChanges();
                    }
                    catch (Exception)
                    {
                        // Any exception from saving is answered with a 404 result, and the
                        // exception itself is discarded.
                        return HttpNotFound();
                    }
                    
                }
            }

            // This is reached after a successful save and also when the model was invalid.
            return RedirectToAction("Index", "Home");

        }
    }
}
