/*
 * Builds and saves new FEL license applications and shows an existing one for viewing. Register
 * (GET) assembles a form model from master data: the hierarchy for the SOP type, the applicant,
 * one empty row each for type rating, competency check and recurrent check, the applicant's
 * medical certificates and the document list, plus dropdown and minimum-date data. Register (POST)
 * turns the posted model into one draft license row and its child rows, all keyed by a fresh
 * license id. It also reads uploaded files into document rows and commits everything in a single
 * SaveChanges. RegisterFormView sets the same view data as the GET, so an invalid or failed post
 * can redisplay the form.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using PELDAREN.Helpers;
using PELDAREN.DAL;
using PELDAREN.ViewModels;
using PELDAREN.Models;
using System.Data.Entity;

namespace PELDAREN.Web.Controllers
{
    public partial class FELApplicantController : Controller
    {
        /// <summary>
        /// Read-only display of one application. It loads the application by workflow serial number
        /// and license id, then renders the shared Approval view with the upload form shown and
        /// note creation turned off.
        /// </summary>
        [CustomAuthorize]
        public ActionResult Views(string p_sn, string p_id_trx_license)
        {
            ViewBag.documentUploadStatus = false;
            ViewBag.UploadDocumentForm = true;
            ViewBag.documentUploadNote = false;
            ViewBag.CreateNote = false;
            ViewBag.ViewAcceptName = true;

            FELApprovalViewModel viewModel = GetLicenseFELDetailBySnAndId(p_sn, p_id_trx_license);
            // The activity name is set after loading and replaces whatever the loaded model
            // carried, so the Approval view treats this page as the ACTV activity.
            viewModel.wf_activity_name = "ACTV";
            return View("Approval", viewModel);
        }

        /// <summary>
        /// Prepares an empty registration form for one applicant and SOP type. Both values come
        /// from the request and are copied into the model, so the POST carries them back.
        /// </summary>
        [CustomAuthorize]
        public ActionResult Register(string id_applicant, string id_sop_type)
        {
            // The SOP type decides the license category and type. The result is dereferenced
            // straight away, so the SOP type must have a hierarchy row.
            MstHierarchyLicenseViewModel hierarchyData = MstHierarchyLicenseDAL.GetDataBySopType(id_sop_type);

            MstApplicantViewModel applicantData = new MstApplicantViewModel();
            FELRegisterFormViewModel viewModel = new FELRegisterFormViewModel();
            viewModel.id_applicant = id_applicant;
            viewModel.id_license_category = hierarchyData.id_license_category;
            viewModel.id_license_type = hierarchyData.id_license_type;
            viewModel.id_sop_type = id_sop_type;

            viewModel.Applicant = MstApplicantDAL.GetApplicantById(id_applicant);

            // Each repeating section starts with one blank row so the form shows one editable
            // entry. The POST saves every posted row of these sections.
            viewModel.TrxLicAircraftTypeRatingViewModel = new List<TrxLicAircraftTypeRatingViewModel>();
            viewModel.TrxLicAircraftTypeRatingViewModel.Add(new TrxLicAircraftTypeRatingViewModel());

            viewModel.TrxLicCompetencyCheckViewModel = new List<TrxLicCompetencyCheckViewModel>();
            viewModel.TrxLicCompetencyCheckViewModel.Add(new TrxLicCompetencyCheckViewModel());

            viewModel.TrxLicRecurrentTypeOfAircraftViewModel = new List<TrxLicRecurrentTypeOfAircraftViewModel>();
            viewModel.TrxLicRecurrentTypeOfAircraftViewModel.Add(new TrxLicRecurrentTypeOfAircraftViewModel());

            // Medical certificates are prefilled from the applicant's master records. These rows
            // carry an id_trx_lic_med_certi, which the POST uses to mark them as history.
            viewModel.TrxLicMedicalCertificateViewModel = MstLicMedicalCertificateDAL.GetDataByApplicantIdToTrxMedic(id_applicant);
            // When the applicant has no certificate on file, one blank row with is_history false
            // is shown instead, and it posts back with a null id.
            if(viewModel.TrxLicMedicalCertificateViewModel == null || viewModel.TrxLicMedicalCertificateViewModel.Count() == 0)
            {
                viewModel.TrxLicMedicalCertificateViewModel = new List<TrxLicMedicalCertificateViewModel>();
                viewModel.TrxLicMedicalCertificateViewModel.Add(new TrxLicMedicalCertificateViewModel() { is_history = false });
            }

            viewModel.MstDocUploadViewModel = new List<MstDocUploadViewModel>();
            // The document list for the SOP type defines the upload slots. The POST matches file
            // input n to entry n of this list.
            viewModel.MstDocUploadViewModel = MstLookupDAL.GetDocListByLookupId(id_sop_type);

            ViewBag.sop_type = id_sop_type;
            // The maximum upload size is read from the parameter table. The entry must exist
            // because param_value is read directly.
            ViewBag.DocUploadFileSize = MstParameterDAL.GetDataById("MAX_FILE_UPLOAD_SIZE").param_value;
            ViewBag.ratingdrop = new SelectList(MstLicAircraftTypeRattingDAL.GetMasterAircraftRatingList(), "id_mst_aircraft_type", "aircraft_type");
            ViewBag.AircraftOrSIM = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");

            // Earliest allowed dates for each skill code under this SOP type, for the view to
            // read. RegisterFormView loads the same four keys, so both places must change
            // together.
            ViewData["SKILL01"] = MstMappingSkillLessTimeDAL.GetMinDateBySopTypeAndSkill(id_sop_type, "SKILL01");
            ViewData["SKILL05"] = MstMappingSkillLessTimeDAL.GetMinDateBySopTypeAndSkill(id_sop_type, "SKILL05");
            ViewData["SKILL06"] = MstMappingSkillLessTimeDAL.GetMinDateBySopTypeAndSkill(id_sop_type, "SKILL06");
            ViewData["SKILL07"] = MstMappingSkillLessTimeDAL.GetMinDateBySopTypeAndSkill(id_sop_type, "SKILL07");

            // The finished model is also placed in TempData for a later request.
            TempData["register_data"] = viewModel;
            return View(viewModel);
        }

        /// <summary>
        /// Saves a new registration. An invalid model redisplays the form. Otherwise every row is
        /// added to one context and committed together, so a failed save writes none of them and
        /// the form comes back with an error.
        /// </summary>
        [AcceptVerbs(HttpVerbs.Post)]
        [HttpPost]
        [ValidateAntiForgeryToken]
        [CustomAuthorize]
        public ActionResult Register(FELRegisterFormViewModel model)
        {
            if (!ModelState.IsValid)
                return RegisterFormView(model);

            if (ModelState.IsValid)
            {
                using (DbEntities dbContext = new DbEntities())
                {
                    // The new license id is an uppercased GUID string. It is the foreign key on
                    // every child row added below, so it is generated once and reused.
                    string id_trx_license = Guid.NewGuid().ToString().ToUpper();
                    dbContext.t_trx_license.Add(new t_trx_license()
                    {
                        id_trx_license = id_trx_license,
                        id_license_category = model.id_license_category,
                        id_license_type = model.id_license_type,
                        id_sop_type = model.id_sop_type,
                        id_applicant = model.id_applicant,
                        radio_phone_no = "",
                        total_flying_hours = model.total_flying_hours,
                        license_no = "",
                        notes = "",
                        id_wf_status = WorkflowStatus.NEW,
                        is_draft = true,
                        is_active = true,
                        created_by = User.Identity.Name,
                        created_date = DateTime.Now,
                        updated_by = User.Identity.Name,
                        updated_date = DateTime.Now
                    });

                    // One row is added per posted type rating, each with its own GUID and
                    // is_history false. The competency and recurrent loops below follow the same
                    // pattern.
                    foreach (TrxLicAircraftTypeRatingViewModel list in model.TrxLicAircraftTypeRatingViewModel)
                    {
                        dbContext.t_trx_lic_aircraft_type_rating.Add(new t_trx_lic_aircraft_type_rating()
                        {
                            id_trx_type_rating = Guid.NewGuid().ToString().ToUpper(),
                            id_trx_license = id_trx_license,
                            id_type_rating = list.id_type_rating,
                            type_rating_name = list.type_rating_name,
                            issued_date = list.issued_date,
                            is_history = false,
                            is_active = true,
                            created_by = User.Identity.Name,
                            created_date = DateTime.Now,
                            updated_by = User.Identity.Name,
                            updated_date = DateTime.Now
                        });
                    }

                    foreach (TrxLicCompetencyCheckViewModel list in model.TrxLicCompetencyCheckViewModel)
                    {
                        dbContext.t_trx_lic_competency_check.Add(new t_trx_lic_competency_check()
                        {
                            id_trx_lic_competency_check = Guid.NewGuid().ToString().ToUpper(),
                            id_trx_license = id_trx_license,
                            id_ratting = list.id_rating,
                            rating = list.rating,
                            id_air_sim_type = list.id_air_sim_type,
                            checked_date = list.checked_date,
                            expired_date = list.expired_date,
                            is_history = false,
                            is_active = true,
                            created_by = User.Identity.Name,
                            created_date = DateTime.Now,
                            updated_by = User.Identity.Name,
                            updated_date = DateTime.Now
                        });
                    }

                    foreach (TrxLicRecurrentTypeOfAircraftViewModel list in model.TrxLicRecurrentTypeOfAircraftViewModel)
                    {
                        dbContext.t_trx_lic_recurrent_type_of_aircraft.Add(new t_trx_lic_recurrent_type_of_aircraft()
                        {
                            id_trx_recurrent_type = Guid.NewGuid().ToString().ToUpper(),
                            id_trx_license = id_trx_license,
                            id_rating = list.id_rating,
                            rating = list.rating,
                            checked_date = list.checked_date,
                            expired_date = list.expired_date,
                            is_history = false,
                            is_active = true,
                            created_by = User.Identity.Name,
                            created_date = DateTime.Now,
                            updated_by = User.Identity.Name,
                            updated_date = DateTime.Now
                        });
                    }

                    // A certificate row gets is_history true when the posted row had an id,
                    // meaning it was prefilled from master records, and false when it was entered
                    // fresh. For example, one prefilled row and one new row give true and false.
                    bool? is_change_medic = null;
                    // The medical list may be missing from the post, so it is null-checked, unlike
                    // the three lists above.
                    if (model.TrxLicMedicalCertificateViewModel != null)
                    {
                        foreach (TrxLicMedicalCertificateViewModel list in model.TrxLicMedicalCertificateViewModel)
                        {
                            is_change_medic = (list.id_trx_lic_med_certi == null ? false : true);
                            dbContext.t_trx_lic_medical_certificate.Add(new t_trx_lic_medical_certificate()
                            {
                                id_trx_lic_med_certi = Guid.NewGuid().ToString().ToUpper(),
                                id_trx_license = id_trx_license,
                                med_certi_no = list.med_certi_no,
                                from_date = list.from_date,
                                until_date = list.until_date,
                                is_history = is_change_medic,
                                is_active = true,
                                created_by = User.Identity.Name,
                                created_date = DateTime.Now,
                                updated_by = User.Identity.Name,
                                updated_date = DateTime.Now
                            });
                        }
                    }

                    // fileUploadIndex ties each file input to a document slot. With two inputs,
                    // the keys "[0].File" and "[1].File" fill MstDocUploadViewModel[0] and [1].
                    // The loop runs once per key in Request.Files, so the posted document list
                    // needs at least that many entries.
                    int fileUploadIndex = 0;
                    foreach (string file in Request.Files)
                    {
                        HttpPostedFileBase hpf = Request.Files["[" + fileUploadIndex + "].File"] as HttpPostedFileBase;

                        // When no file is found under that name, a document row is still added. It
                        // uses whatever name, extension and data the posted slot already carried.
                        if (hpf != null)
                        {
                            model.MstDocUploadViewModel[fileUploadIndex].doc_file_name = hpf.FileName;

                            // The extension is taken from the client's file name, and
                            // ContentLength bytes are read into memory so they can be stored in
                            // the row.
                            using (BinaryReader br = new BinaryReader(hpf.InputStream))
                            {
                                model.MstDocUploadViewModel[fileUploadIndex].doc_file_extension = Path.GetExtension(model.MstDocUploadViewModel[fileUploadIndex].doc_file_name);
                                model.MstDocUploadViewModel[fileUploadIndex].doc_file_data = br.ReadBytes(hpf.ContentLength);
                            }
                        }

                        // doc_file_size comes from the posted slot, while the name, extension and
                        // data come from the file when one is present. is_satisfied starts as null
                        // until a reviewer sets it.
                        dbContext.t_trx_uploaded_document.Add(new t_trx_uploaded_document()
                        {
                            id_trx_uploaded_doc = Guid.NewGuid().ToString().ToUpper(),
                            id_trx_license = id_trx_license,
                            id_doc_category = model.MstDocUploadViewModel[fileUploadIndex].id_doc_category,
                            doc_file_name = model.MstDocUploadViewModel[fileUploadIndex].doc_file_name,
                            doc_file_extension = model.MstDocUploadViewModel[fileUploadIndex].doc_file_extension,
                            doc_file_data = model.MstDocUploadViewModel[fileUploadIndex].doc_file_data,
                            doc_file_size = model.MstDocUploadViewModel[fileUploadIndex].doc_file_size,
                            is_satisfied = null,
                            is_active = true,
                            created_by = User.Identity.Name,
                            created_date = DateTime.Now,
                            updated_by = User.Identity.Name,
                            updated_date = DateTime.Now
                        });

                        fileUploadIndex++;
                    }

                    // Any exception from the single commit returns the form with a general error.
                    // Because everything was staged in one SaveChanges, none of this registration
                    // is stored at that point.
                    try { dbContext.SaveChanges(); }
                    catch (Exception)
                    {
                        ModelState.AddModelError("", "The registration could not be saved. Please try again.");
                        return RegisterFormView(model);
                    }
                }
            }
            // Reached only after a successful save.
            return RedirectToAction("Index", "Home");
        }

        /// <summary>
        /// Redisplays the Register view for a posted model. Lookup lists and ViewData are not part
        /// of the post, so they are reloaded here under the same keys the GET sets.
        /// </summary>
        private ActionResult RegisterFormView(FELRegisterFormViewModel model)
        {
            // Applicant details are not posted back, so they are reloaded by id when missing.
            if (model.Applicant == null)
                model.Applicant = MstApplicantDAL.GetApplicantById(model.id_applicant);

            ViewBag.sop_type = model.id_sop_type;
            ViewBag.DocUploadFileSize = MstParameterDAL.GetDataById("MAX_FILE_UPLOAD_SIZE").param_value;
            ViewBag.ratingdrop = new SelectList(MstLicAircraftTypeRattingDAL.GetMasterAircraftRatingList(), "id_mst_aircraft_type", "aircraft_type");
            ViewBag.AircraftOrSIM = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");

            ViewData["SKILL01"] = MstMappingSkillLessTimeDAL.GetMinDateBySopTypeAndSkill(model.id_sop_type, "SKILL01");
            ViewData["SKILL05"] = MstMappingSkillLessTimeDAL.GetMinDateBySopTypeAndSkill(model.id_sop_type, "SKILL05");
            ViewData["SKILL06"] = MstMappingSkillLessTimeDAL.GetMinDateBySopTypeAndSkill(model.id_sop_type, "SKILL06");
            ViewData["SKILL07"] = MstMappingSkillLessTimeDAL.GetMinDateBySopTypeAndSkill(model.id_sop_type, "SKILL07");

            return View("Register", model);
        }
    }
}
