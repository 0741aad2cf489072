/*
 * Starts a licence application for an applicant. The GET action builds an empty form for an SOP
 * type. It derives the licence category and type from the hierarchy, loads the required document
 * list, adds one blank row to each section and sets the dropdown and skill date data the view
 * needs. The POST action stages a draft licence with status NEW and one child row per posted entry
 * in each section, each under a fresh upper-case GUID linked by the licence id. It also stores
 * every uploaded file, paired by position with the document list, and commits everything in one
 * SaveChanges. Validation or save errors re-render the form with the same supporting data; success
 * redirects home.
 */
namespace PELDAREN.Web.Controllers
{
    using System;
    using System.Collections.Generic;
    using System.Web;
    using System.Web.Mvc;
    using PELDAREN.DAL;
    using PELDAREN.Helpers;
    using PELDAREN.ViewModels;
    using System.Data.Entity;
    using System.IO;
    using PELDAREN.Models;
    using Newtonsoft.Json;

    [Authorize]
    public partial class FOOLApplicantController : Controller
    {


        /// <summary>
        /// Builds the blank registration form. The SOP type selects the hierarchy entry, the
        /// document list and the minimum skill dates, and both ids are copied onto the model so the
        /// POST receives them back.
        /// </summary>
        [CustomAuthorize]
        public ActionResult Register(string id_applicant, string id_sop_type)
        {
            // The hierarchy entry for the SOP type must exist, because its category and type ids
            // are read straight away.
            MstHierarchyLicenseViewModel mstHierarchyLicenseViewModel = MstHierarchyLicenseDAL.GetDataBySopType(id_sop_type);

            var trxLic = new FOOLRegisterFormViewModel();
            trxLic.id_applicant = id_applicant;
            trxLic.id_license_category = mstHierarchyLicenseViewModel.id_license_category;
            trxLic.id_license_type = mstHierarchyLicenseViewModel.id_license_type;
            trxLic.id_sop_type = id_sop_type;
            MstApplicantViewModel applicant = new MstApplicantViewModel();
            applicant = MstApplicantDAL.GetApplicantById(id_applicant);

            // The applicant is loaded onto the form model so the view can show the applicant's
            // details.
            trxLic.Applicant = MstApplicantDAL.GetApplicantById(id_applicant);


            // The required documents come from the lookup keyed by the SOP type. The POST pairs
            // this list, by position, with the uploaded files.
            trxLic.MstDocUploadViewModel = MstLookupDAL.GetDocListByLookupId(id_sop_type);
            // Each section list gets exactly one empty entry, so the form starts with one blank
            // row per section. The POST then creates one child row for each entry posted back.
            trxLic.TrxLicAircraftTypeRatingViewModel = new List<TrxLicAircraftTypeRatingViewModel>();
            trxLic.TrxLicAircraftTypeRatingViewModel.Add(new TrxLicAircraftTypeRatingViewModel());

            trxLic.TrxLicCompetencyCheckViewModel = new List<TrxLicCompetencyCheckViewModel>();
            trxLic.TrxLicCompetencyCheckViewModel.Add(new TrxLicCompetencyCheckViewModel());

            trxLic.TrxLicRecurrentTypeOfAircraftViewModel = new List<TrxLicRecurrentTypeOfAircraftViewModel>();
            trxLic.TrxLicRecurrentTypeOfAircraftViewModel.Add(new TrxLicRecurrentTypeOfAircraftViewModel());

            trxLic.TrxLicFamiliarizationFlightViewModel = new List<TrxLicFamiliarizationFlightViewModel>();
            trxLic.TrxLicFamiliarizationFlightViewModel.Add(new TrxLicFamiliarizationFlightViewModel());

            trxLic.TrxLicDispatchResourceManagementViewModel = new List<TrxLicDispatchResourceManagementViewModel>();
            trxLic.TrxLicDispatchResourceManagementViewModel.Add(new TrxLicDispatchResourceManagementViewModel());

            trxLic.TrxLicAviationSecurityViewModel = new List<TrxLicAviationSecurityViewModel>();
            trxLic.TrxLicAviationSecurityViewModel.Add(new TrxLicAviationSecurityViewModel());

            trxLic.TrxLicDangerousGoodsViewModel = new List<TrxLicDangerousGoodsViewModel>();
            trxLic.TrxLicDangerousGoodsViewModel.Add(new TrxLicDangerousGoodsViewModel());

            trxLic.TrxLicMedicalCertificateViewModel = new List<TrxLicMedicalCertificateViewModel>();
            trxLic.TrxLicMedicalCertificateViewModel.Add(new TrxLicMedicalCertificateViewModel());

            // The maximum upload size parameter is passed to the view as its raw string value.
            ViewBag.DocUploadFileSize = MstParameterDAL.GetDataById("MAX_FILE_UPLOAD_SIZE").param_value;

            // Each of the five skill codes gets the minimum date mapped for this SOP type, stored
            // under the skill code as key. The POST repeats these calls when it re-renders.
            ViewData["SKILL01"] = MstMappingSkillLessTimeDAL.GetMinDateBySopTypeAndSkill(id_sop_type, "SKILL01");
            ViewData["SKILL05"] = MstMappingSkillLessTimeDAL.GetMinDateBySopTypeAndSkill(id_sop_type, "SKILL05");
            ViewData["SKILL06"] = MstMappingSkillLessTimeDAL.GetMinDateBySopTypeAndSkill(id_sop_type, "SKILL06");
            ViewData["SKILL07"] = MstMappingSkillLessTimeDAL.GetMinDateBySopTypeAndSkill(id_sop_type, "SKILL07");
            ViewData["SKILL08"] = MstMappingSkillLessTimeDAL.GetMinDateBySopTypeAndSkill(id_sop_type, "SKILL08");

            ViewBag.ratingdrop = new SelectList(MstLicAircraftTypeRattingDAL.GetMasterAircraftRatingList(), "id_mst_aircraft_type", "aircraft_type");

            ViewBag.sop_type = id_sop_type;
            // The form model is kept in TempData under "register_data". The POST writes the posted
            // model back under the same key.
            TempData["register_data"] = trxLic;

            return View(trxLic);
        }


        /// <summary>
        /// Creates the draft licence and all its child rows, staged on one context and saved
        /// together. It always falls through to the shared tail below, which re-renders on any
        /// error and redirects home otherwise.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        [AcceptVerbs(HttpVerbs.Post)]
        public ActionResult Register(FOOLRegisterFormViewModel model)
        {
            // When validation fails, nothing is staged or saved; control goes straight to the
            // re-render path.
            if (ModelState.IsValid)
            {
                using (DbEntities context = new DbEntities())
                {

                    // The new licence id is an upper-case GUID string. Every child row below uses
                    // it as its id_trx_license.
                    string trxLicenseId = Guid.NewGuid().ToString().ToUpper();

                    // A new licence starts with status NEW, as a draft, with empty radio phone
                    // number, licence number and notes, and zero flying hours.
                    var trxLicense = new t_trx_license
                    {
                        id_trx_license = trxLicenseId,
                        id_license_category = model.id_license_category,
                        id_license_type = model.id_license_type,
                        id_sop_type = model.id_sop_type,
                        id_applicant = model.id_applicant,
                        radio_phone_no = "",
                        total_flying_hours = 0,
                        license_no = "",
                        notes = "",
                        id_wf_status = WorkflowStatus.NEW,
                        is_draft = true,
                        is_active = true,
                        created_by = User.Identity.Name,
                        created_date = DateTime.Now,
                        updated_by = User.Identity.Name,
                        updated_date = DateTime.Now
                    };
                    // Add only stages the entity; nothing reaches the database until the
                    // SaveChanges call.
                    context.t_trx_license.Add(trxLicense);

                    // This section and the four after it are looped without a null check, so their
                    // lists must be posted. Each posted entry becomes a new row with is_history
                    // false.
                    foreach (TrxLicAircraftTypeRatingViewModel TypeRating in model.TrxLicAircraftTypeRatingViewModel)
                    {
                        var trxLicenseTypeRating = new t_trx_lic_aircraft_type_rating
                        {
                            id_trx_type_rating = Guid.NewGuid().ToString().ToUpper(),
                            id_trx_license = trxLicenseId,
                            id_type_rating = TypeRating.id_type_rating,
                            type_rating_name = TypeRating.type_rating_name,
                            issued_date = TypeRating.issued_date,
                            is_history = false,
                            is_active = true,
                            created_by = User.Identity.Name,
                            created_date = DateTime.Now,
                            updated_by = User.Identity.Name,
                            updated_date = DateTime.Now
                        };
                        context.t_trx_lic_aircraft_type_rating.Add(trxLicenseTypeRating);
                    }

                    foreach (TrxLicCompetencyCheckViewModel CompetencyCheck in model.TrxLicCompetencyCheckViewModel)
                    {
                        var trxLicenseCompetencyCheck = new t_trx_lic_competency_check
                        {
                            id_trx_lic_competency_check = Guid.NewGuid().ToString().ToUpper(),
                            id_trx_license = trxLicenseId,
                            id_ratting = CompetencyCheck.id_rating,
                            rating = CompetencyCheck.rating,
                            checked_date = CompetencyCheck.checked_date,
                            expired_date = CompetencyCheck.expired_date,
                            is_history = false,
                            is_active = true,
                            created_by = User.Identity.Name,
                            created_date = DateTime.Now,
                            updated_by = User.Identity.Name,
                            updated_date = DateTime.Now
                        };
                        context.t_trx_lic_competency_check.Add(trxLicenseCompetencyCheck);
                    }

                    foreach (TrxLicRecurrentTypeOfAircraftViewModel RecurrentTypeOfAircraft in model.TrxLicRecurrentTypeOfAircraftViewModel)
                    {
                        var trxLicenseRecurrentTypeOfAircraft = new t_trx_lic_recurrent_type_of_aircraft
                        {
                            id_trx_recurrent_type = Guid.NewGuid().ToString().ToUpper(),
                            id_trx_license = trxLicenseId,
                            id_rating = RecurrentTypeOfAircraft.id_rating,
                            rating = RecurrentTypeOfAircraft.rating,
                            checked_date = RecurrentTypeOfAircraft.checked_date,
                            expired_date = RecurrentTypeOfAircraft.expired_date,
                            is_history = false,
                            is_active = true,
                            created_by = User.Identity.Name,
                            created_date = DateTime.Now,
                            updated_by = User.Identity.Name,
                            updated_date = DateTime.Now
                        };
                        context.t_trx_lic_recurrent_type_of_aircraft.Add(trxLicenseRecurrentTypeOfAircraft);
                    }

                    foreach (TrxLicFamiliarizationFlightViewModel FamiliarizationFlight in model.TrxLicFamiliarizationFlightViewModel)
                    {
                        var trxLicenseFamiliarizationFlight = new t_trx_lic_familiarization_flight
                        {
                            id_trx_familiarization_flight = Guid.NewGuid().ToString().ToUpper(),
                            id_trx_license = trxLicenseId,
                            id_rating = FamiliarizationFlight.id_rating,
                            group_type_rating = FamiliarizationFlight.group_type_rating,
                            recurrent_date = FamiliarizationFlight.recurrent_date,
                            expired_date = FamiliarizationFlight.expired_date,
                            is_history = false,
                            is_active = true,
                            created_by = User.Identity.Name,
                            created_date = DateTime.Now,
                            updated_by = User.Identity.Name,
                            updated_date = DateTime.Now
                        };
                        context.t_trx_lic_familiarization_flight.Add(trxLicenseFamiliarizationFlight);
                    }

                    foreach (TrxLicDispatchResourceManagementViewModel DispatchResourceManagement in model.TrxLicDispatchResourceManagementViewModel)
                    {
                        var trxLicenseDispatchResourceManagement = new t_trx_lic_dispatch_resource_management
                        {
                            id_trx_dispatch_rsc_mgt = Guid.NewGuid().ToString().ToUpper(),
                            id_trx_license = trxLicenseId,
                            recurrent_date = DispatchResourceManagement.recurrent_date,
                            expired_date = DispatchResourceManagement.expired_date,
                            is_history = false,
                            is_active = true,
                            created_by = User.Identity.Name,
                            created_date = DateTime.Now,
                            updated_by = User.Identity.Name,
                            updated_date = DateTime.Now
                        };
                        context.t_trx_lic_dispatch_resource_management.Add(trxLicenseDispatchResourceManagement);
                    }

                    //Aviation Security
                    if (model.TrxLicAviationSecurityViewModel != null)
                    {
                        // Aviation security, dangerous goods and medical certificates are guarded,
                        // so an absent list simply adds no rows.
                        foreach (TrxLicAviationSecurityViewModel AviationSecurity in model.TrxLicAviationSecurityViewModel)
                        {
                            // This id is stored as Guid.ToString produces it, in lower case, while
                            // the other ids in this action are upper-cased.
                            var trxLicenseAviationSecurity = new t_trx_lic_aviation_security
                            {
                                id_trx_aviation_security = Guid.NewGuid().ToString(),
                                id_trx_license = trxLicenseId,
                                recurrent_date = AviationSecurity.recurrent_date,
                                expired_date = AviationSecurity.expired_date,
                                is_history = false,
                                is_active = true,
                                created_by = User.Identity.Name,
                                created_date = DateTime.Now,
                                updated_by = User.Identity.Name,
                                updated_date = DateTime.Now
                            };
                            context.t_trx_lic_aviation_security.Add(trxLicenseAviationSecurity);
                        }
                    }

                    //Dangerous Goods
                    if (model.TrxLicDangerousGoodsViewModel != null)
                    {
                        foreach (TrxLicDangerousGoodsViewModel DangerousGood in model.TrxLicDangerousGoodsViewModel)
                        {
                            var trxLicenseDangerousGood = new t_trx_lic_dangerous_goods
                            {
                                id_trx_dangerous_goods = Guid.NewGuid().ToString().ToUpper(),
                                id_trx_license = trxLicenseId,
                                recurrent_date = DangerousGood.recurrent_date,
                                expired_date = DangerousGood.expired_date,
                                is_history = false,
                                is_active = true,
                                created_by = User.Identity.Name,
                                created_date = DateTime.Now,
                                updated_by = User.Identity.Name,
                                updated_date = DateTime.Now
                            };
                            context.t_trx_lic_dangerous_goods.Add(trxLicenseDangerousGood);
                        }
                    }

                    //Medical Certificate
                    bool? isHistoryMedCertRecord = null;
                    if (model.TrxLicMedicalCertificateViewModel != null)
                    {
                        foreach (TrxLicMedicalCertificateViewModel MedicalCertificate in model.TrxLicMedicalCertificateViewModel)
                        {
                            // A posted row that carries an existing id is saved as a history
                            // record, while a blank row is saved as current. Either way the new
                            // row gets a fresh id. For example, a prefilled certificate gives
                            // is_history true, and the empty row added by the GET gives false.
                            // Revise edits only rows whose flag is false.
                            isHistoryMedCertRecord = MedicalCertificate.id_trx_lic_med_certi != null ? true : false;
                            var trxLicenseMedicalCertificate = new t_trx_lic_medical_certificate
                            {
                                id_trx_lic_med_certi = Guid.NewGuid().ToString().ToUpper(),
                                id_trx_license = trxLicenseId,
                                med_certi_no = MedicalCertificate.med_certi_no,
                                from_date = MedicalCertificate.from_date,
                                until_date = MedicalCertificate.until_date,
                                is_history = isHistoryMedCertRecord,
                                is_active = true,
                                created_by = User.Identity.Name,
                                created_date = DateTime.Now,
                                updated_by = User.Identity.Name,
                                updated_date = DateTime.Now
                            };
                            context.t_trx_lic_medical_certificate.Add(trxLicenseMedicalCertificate);
                        }
                    }

                    // The counter sn is the position in the uploaded-file collection. It also
                    // indexes MstDocUploadViewModel, so the nth file key belongs to the nth
                    // document entry.
                    int sn = 0;
                    
                    // Enumerating Request.Files yields the file input keys in the order the
                    // collection holds them. The inputs must appear in the same order as the
                    // document list, and there must be no more of them than list entries.
                    foreach (string file1 in Request.Files)
                    {
                        HttpPostedFileBase file2 = Request.Files[file1];
                        // Only a null entry is skipped; any other entry creates a document row.
                        if (file2 != null)
                        {
                            model.MstDocUploadViewModel[sn].doc_file_name = file2.FileName;
                            using (BinaryReader br = new BinaryReader(file2.InputStream))
                            {
                                model.MstDocUploadViewModel[sn].doc_file_extension = Path.GetExtension(model.MstDocUploadViewModel[sn].doc_file_name);
                                // The extension comes from the posted file name. The data is read
                                // as exactly ContentLength bytes from the upload stream.
                                model.MstDocUploadViewModel[sn].doc_file_data = br.ReadBytes((Int32)file2.ContentLength);
                            }
                            // New documents start with is_satisfied false. The stored size is the
                            // doc_file_size value posted in the form, not the length of the
                            // uploaded file.
                            var trxUploadedDocument = new t_trx_uploaded_document
                            {
                                id_trx_uploaded_doc = Guid.NewGuid().ToString().ToUpper(),
                                id_trx_license = trxLicenseId,
                                id_doc_category = model.MstDocUploadViewModel[sn].id_doc_category,
                                doc_file_name = model.MstDocUploadViewModel[sn].doc_file_name,
                                doc_file_extension = model.MstDocUploadViewModel[sn].doc_file_extension,
                                doc_file_data = model.MstDocUploadViewModel[sn].doc_file_data,
                                doc_file_size = model.MstDocUploadViewModel[sn].doc_file_size,
                                is_satisfied = false,
                                is_active = true,
                                created_by = User.Identity.Name,
                                created_date = DateTime.Now,
                                updated_by = User.Identity.Name,
                                updated_date = DateTime.Now
                            };
                            context.t_trx_uploaded_document.Add(trxUploadedDocument);
                        }
                        // The counter advances even when an entry is skipped, so later files stay
                        // paired with their own document entries.
                        sn += 1;
                        
                    }

                    string picc = "";
                    try
                    {
                        // One SaveChanges commits the licence, every child row and every document,
                        // so a failure stores none of them.
                        context.SaveChanges();

                    }
                    catch (Exception ex)
                    {
                        // The exception message becomes a model-level error. That makes ModelState
                        // invalid, so the form is re-rendered rather than redirecting home.
                        picc = ex.Message.ToString();
                        ModelState.AddModelError("", picc);
                    }
                }
            }

            // The rating dropdown and the TempData copy are set on both the error and success
            // paths, before the validity check.
            ViewBag.ratingdrop = new SelectList(MstLicAircraftTypeRattingDAL.GetMasterAircraftRatingList(), "id_mst_aircraft_type", "aircraft_type");
            TempData["register_data"] = model;

            // This covers both failed validation and a failed save. The view data built by the GET
            // is rebuilt from the posted SOP type, and the posted model is shown again.
            if (!ModelState.IsValid)
            {
                ViewBag.DocUploadFileSize = MstParameterDAL.GetDataById("MAX_FILE_UPLOAD_SIZE").param_value;
                ViewData["SKILL01"] = MstMappingSkillLessTimeDAL.GetMinDateBySopTypeAndSkill(model.id_sop_type, "SKILL01");
                ViewData["SKILL05"] = MstMappingSkillLessTimeDAL.GetMinDateBySopTypeAndSkill(model.id_sop_type, "SKILL05");
                ViewData["SKILL06"] = MstMappingSkillLessTimeDAL.GetMinDateBySopTypeAndSkill(model.id_sop_type, "SKILL06");
                ViewData["SKILL07"] = MstMappingSkillLessTimeDAL.GetMinDateBySopTypeAndSkill(model.id_sop_type, "SKILL07");
                ViewData["SKILL08"] = MstMappingSkillLessTimeDAL.GetMinDateBySopTypeAndSkill(model.id_sop_type, "SKILL08");
                ViewBag.sop_type = model.id_sop_type;
                return View(model);
            }

            // Reached only when validation passed and the save succeeded.
            return RedirectToAction("Index", "Home");
        }
    }
}
