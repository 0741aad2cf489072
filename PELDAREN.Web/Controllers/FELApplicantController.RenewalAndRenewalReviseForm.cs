/*
 * Lets an applicant renew a license, covering the renewal form, saving a renewal, opening a
 * renewal for revision and building the revision email. The GET Renewal action builds an empty
 * form for a SOP type, fills the dropdowns, size limit and skill dates the view reads, and keeps
 * the form in TempData. The POST action queues a new draft license, a history row linking it to
 * the chosen old license, every posted child row and each uploaded file on one context, then saves
 * them with a single SaveChanges call. If validation or the save fails, the POST rebuilds the same
 * view data and shows the form again; on success it redirects to Home. RenewalRevise loads an
 * existing license for the revise view, and SendEmailRevise gathers what a revision email needs
 * and passes it to the email DAL.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Configuration;
//---------------------------------------------
using PELDAREN.Models;
using PELDAREN.Helpers;
using PELDAREN.ViewModels;
using PELDAREN.DAL;
using PELDAREN.Services;

namespace PELDAREN.Web.Controllers
{
    public partial class FELApplicantController : Controller
    {
        /// <summary>
        /// Builds the email model from the approval model: license and applicant are copied, then
        /// the license's uploaded documents, the user named in created_by, the certificate
        /// abbreviation for the license type, two appSettings values and two absolute links are
        /// added. It is then passed to RevisedEmailToUser, and the filled model is returned to the
        /// caller.
        /// </summary>
        private MstEmailViewModel SendEmailRevise(FELApprovalViewModel model)
        {
            MstEmailViewModel mstEmailModel = new MstEmailViewModel();

            mstEmailModel.TrxLicense = model.TrxLicenseViewModel;
            mstEmailModel.Applicant = model.Applicant;
            // Every lookup below reads from TrxLicenseViewModel, so the approval model must carry
            // a non-null license.
            mstEmailModel.MstDocUploadViewModel = TrxUploadedDocumentDAL.GetDocUploadForEmailRevaise(mstEmailModel.TrxLicense.id_trx_license);
            mstEmailModel.MstUser = MstUserDAL.GetMstUserByUsername(model.TrxLicenseViewModel.created_by);
            mstEmailModel.CertificateName = MstLookupDAL.GetLookupAbbrByIdLookup(model.TrxLicenseViewModel.id_license_type);
            // The SenderEmail and ImagePath keys must both exist in appSettings, because a missing
            // key gives null and the ToString call then throws before any email is built.
            mstEmailModel.SenderEmail = ConfigurationManager.AppSettings["SenderEmail"].ToString();
            mstEmailModel.ImagePath = ConfigurationManager.AppSettings["ImagePath"].ToString();
            mstEmailModel.PdfPath = Url.Action("GetPDFReport", "Reports", new { id_trx_license = model.TrxLicenseViewModel.id_trx_license }, Request.Url.Scheme).ToString();
            mstEmailModel.UrlPath = Url.Action("Login", "Account", null, Request.Url.Scheme);

            MstEmailDAL.RevisedEmailToUser(mstEmailModel);

            return mstEmailModel;
        }

        /// <summary>
        /// Shows a blank renewal form for one applicant and SOP type, with category and type taken
        /// from the hierarchy row for that SOP type.
        /// </summary>
        public ActionResult Renewal(string id_applicant, string id_sop_type)
        {
            // The hierarchy row supplies the category and license type for the form, and later
            // filters the applicant's old licenses.
            MstHierarchyLicenseViewModel dataHierarchy = MstHierarchyLicenseDAL.GetDataBySopType(id_sop_type);

            FELRegisterFormViewModel FELRegisterFormViewModel = new FELRegisterFormViewModel();

            // This id only lives on the form, because the POST generates its own id for the saved
            // license.
            FELRegisterFormViewModel.id_trx_license = Guid.NewGuid().ToString().ToUpper();
            FELRegisterFormViewModel.id_applicant = id_applicant;
            FELRegisterFormViewModel.id_license_category = dataHierarchy.id_license_category;
            FELRegisterFormViewModel.id_license_type = dataHierarchy.id_license_type;
            FELRegisterFormViewModel.id_sop_type = id_sop_type;
            FELRegisterFormViewModel.Applicant = MstApplicantDAL.GetApplicantById(id_applicant);
            // Each repeated section starts with exactly one empty entry, so the form opens with
            // one blank row per section.
            FELRegisterFormViewModel.TrxLicAircraftTypeRatingViewModel = new List<TrxLicAircraftTypeRatingViewModel>();
            FELRegisterFormViewModel.TrxLicAircraftTypeRatingViewModel.Add(new TrxLicAircraftTypeRatingViewModel());
            FELRegisterFormViewModel.TrxLicCompetencyCheckViewModel = new List<TrxLicCompetencyCheckViewModel>();
            FELRegisterFormViewModel.TrxLicCompetencyCheckViewModel.Add(new TrxLicCompetencyCheckViewModel());
            FELRegisterFormViewModel.TrxLicRecurrentTypeOfAircraftViewModel = new List<TrxLicRecurrentTypeOfAircraftViewModel>();
            FELRegisterFormViewModel.TrxLicRecurrentTypeOfAircraftViewModel.Add(new TrxLicRecurrentTypeOfAircraftViewModel());
            FELRegisterFormViewModel.TrxLicMedicalCertificateViewModel = new List<TrxLicMedicalCertificateViewModel>();
            FELRegisterFormViewModel.TrxLicMedicalCertificateViewModel.Add(new TrxLicMedicalCertificateViewModel());
            // The empty list is replaced at once by the required documents for the SOP type, and
            // their order matters because the POST pairs the n-th file input with the n-th entry.
            FELRegisterFormViewModel.MstDocUploadViewModel = new List<MstDocUploadViewModel>();
            FELRegisterFormViewModel.MstDocUploadViewModel = MstLookupDAL.GetDocListByLookupId(id_sop_type);
            ViewBag.DocUploadFileSize = (MstParameterDAL.GetDataById("MAX_FILE_UPLOAD_SIZE").param_value);
            // Lists the applicant's earlier licenses of this type, and the chosen value comes back
            // as fel_license_no, which the POST matches against id_mst_license.
            ViewBag.fel_license_no = new SelectList(MstLicenseDAL.GetOldLicenseByIdApplicanAndLicenseType(id_applicant, dataHierarchy.id_license_type, dataHierarchy.id_sop_type), "id_lookup", "lookup_value");
            ViewBag.ratingdrop = new SelectList(MstLicAircraftTypeRattingDAL.GetMasterAircraftRatingList(), "id_mst_aircraft_type", "aircraft_type");
            ViewBag.AircraftOrSIM = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");
            // Minimum dates for the three skill codes, looked up per SOP type and passed to the
            // view under the code names.
            ViewData["SKILL01"] = MstMappingSkillLessTimeDAL.GetMinDateBySopTypeAndSkill(id_sop_type, "SKILL01");
            ViewData["SKILL06"] = MstMappingSkillLessTimeDAL.GetMinDateBySopTypeAndSkill(id_sop_type, "SKILL06");
            ViewData["SKILL07"] = MstMappingSkillLessTimeDAL.GetMinDateBySopTypeAndSkill(id_sop_type, "SKILL07");
            ViewBag.sop_type = id_sop_type;
            ViewBag.HasLicenseMedicalCertificateHistory = true;

            // Keeps the prepared form for the next request, where the POST reads it back.
            TempData["renewal_data"] = FELRegisterFormViewModel;
            return View(FELRegisterFormViewModel);
        }

        /// <summary>
        /// Saves a renewal as a new draft license (status NEW, is_draft true) together with its
        /// history link, child rows and files, or shows the form again with errors.
        /// </summary>
        [HttpPost]
        [AcceptVerbs(HttpVerbs.Post)]
        [ValidateAntiForgeryToken]
        public ActionResult Renewal(FELRegisterFormViewModel model)
        {
            // Reading the entry marks it for removal from TempData, so after a redisplay the next
            // POST finds nothing under this key.
            FELRegisterFormViewModel model_original = TempData["renewal_data"] as FELRegisterFormViewModel;

            if (ModelState.IsValid)
            {
                using (var dbContext = new DbEntities())
                {
                    // One id ties together the license, history, rating, check, certificate and
                    // document rows queued below.
                    var id_trx_license = Guid.NewGuid().ToString().ToUpper();
                    // Carries the old license number over to the renewal, and it is null when the
                    // selected id matches no license.
                    var license_no = dbContext.t_mst_license.Where(a => a.id_mst_license == model.fel_license_no).Select(a => a.license_no).FirstOrDefault();

                    // add to dbContext : t_trx_license
                    dbContext.t_trx_license.Add(new t_trx_license
                    {
                        id_trx_license = id_trx_license,
                        id_license_category = model.id_license_category,
                        id_license_type = model.id_license_type,
                        id_sop_type = model.id_sop_type,
                        id_applicant = model.id_applicant,
                        radio_phone_no = model.radio_phone_no,
                        total_flying_hours = model.total_flying_hours,
                        aircraft_category_rating = model.aircraft_category_rating,
                        license_no = license_no,
                        notes = "",
                        id_wf_status = WorkflowStatus.NEW,
                        is_draft = true,
                        is_active = true,
                        created_by = User.Identity.Name,
                        created_date = DateTime.Now,
                        updated_by = User.Identity.Name,
                        updated_date = DateTime.Now
                    });//end - add to dbContext : t_trx_license

                    // add to dbContext : t_trx_license_his
                    dbContext.t_trx_license_his.Add(new t_trx_license_his
                    {
                        id_trx_license_his = Guid.NewGuid(),
                        id_trx_license = id_trx_license,
                        id_trx_license_old = model.fel_license_no,
                        is_active = true,
                        created_by = User.Identity.Name,
                        created_date = DateTime.Now,
                        updated_by = User.Identity.Name,
                        updated_date = DateTime.Now
                    });//end - add to dbContext : t_trx_license_his

                    // add to dbContext : t_trx_lic_aircraft_type_rating
                    foreach (var item in model.TrxLicAircraftTypeRatingViewModel)
                    {
                        // The posted list must be non-null for this loop, and each item becomes
                        // one current row with is_history false.
                        dbContext.t_trx_lic_aircraft_type_rating.Add(new t_trx_lic_aircraft_type_rating
                        {
                            id_trx_type_rating = Guid.NewGuid().ToString().ToUpper(),
                            id_trx_license = id_trx_license,
                            id_type_rating = item.id_type_rating,
                            type_rating_name = item.type_rating_name,
                            issued_date = item.issued_date,
                            is_history = false,
                            is_active = true,
                            created_by = User.Identity.Name,
                            created_date = DateTime.Now,
                            updated_by = User.Identity.Name,
                            updated_date = DateTime.Now
                        });
                    }//end - add to dbContext : t_trx_lic_aircraft_type_rating

                    // add to dbContext : t_trx_lic_competency_check
                    foreach (var item in model.TrxLicCompetencyCheckViewModel)
                    {
                        // The view model's id_rating is stored in the entity's id_ratting column.
                        dbContext.t_trx_lic_competency_check.Add(new t_trx_lic_competency_check
                        {
                            id_trx_lic_competency_check = Guid.NewGuid().ToString().ToUpper(),
                            id_trx_license = id_trx_license,
                            id_ratting = item.id_rating,
                            rating = item.rating,
                            id_air_sim_type = item.id_air_sim_type,
                            checked_date = item.checked_date,
                            expired_date = item.expired_date,
                            is_history = false,
                            is_active = true,
                            created_by = User.Identity.Name,
                            created_date = DateTime.Now,
                            updated_by = User.Identity.Name,
                            updated_date = DateTime.Now
                        });
                    }//end - add to dbContext : t_trx_lic_competency_check

                    // add to dbContext : t_trx_lic_recurrent_type_of_aircraft
                    foreach (var item in model.TrxLicRecurrentTypeOfAircraftViewModel)
                    {
                        dbContext.t_trx_lic_recurrent_type_of_aircraft.Add(new t_trx_lic_recurrent_type_of_aircraft
                        {
                            id_trx_recurrent_type = Guid.NewGuid().ToString().ToUpper(),
                            id_trx_license = id_trx_license,
                            id_rating = item.id_rating,
                            rating = item.rating,
                            checked_date = item.checked_date,
                            expired_date = item.expired_date,
                            is_history = false,
                            is_active = true,
                            created_by = User.Identity.Name,
                            created_date = DateTime.Now,
                            updated_by = User.Identity.Name,
                            updated_date = DateTime.Now
                        });
                    }//end - add to dbContext : t_trx_lic_recurrent_type_of_aircraft


                    // Stays null when no medical certificate rows are posted, since the
                    // certificate list is the only collection checked for null.
                    Boolean? HasLicenseMedicalCertificateHistory = null;

                    // add to dbContext : t_trx_lic_medical_certificate
                    if (model.TrxLicMedicalCertificateViewModel != null)
                    {
                        foreach (var item in model.TrxLicMedicalCertificateViewModel)
                        {
                            // A row that already had a certificate id came from existing records
                            // and is saved as history, while a row without one is new. For
                            // example, rows with ids "A" and null are saved with is_history true
                            // and false.
                            HasLicenseMedicalCertificateHistory = item.id_trx_lic_med_certi == null ? false : true;

                            dbContext.t_trx_lic_medical_certificate.Add(new t_trx_lic_medical_certificate
                            {
                                id_trx_lic_med_certi = Guid.NewGuid().ToString().ToUpper(),
                                id_trx_license = id_trx_license,
                                med_certi_no = item.med_certi_no,
                                from_date = item.from_date,
                                until_date = item.until_date,
                                is_history = HasLicenseMedicalCertificateHistory,
                                is_active = true,
                                created_by = User.Identity.Name,
                                created_date = DateTime.Now,
                                updated_by = User.Identity.Name,
                                updated_date = DateTime.Now
                            });
                        }
                    }
                    //end - add to dbContext : t_trx_lic_medical_certificate

                    var count = 0;
                    // Iterating Request.Files yields input names in posted order, and count pairs
                    // each one with the same position in MstDocUploadViewModel. The posted list
                    // must therefore have at least as many entries as file inputs, or the indexing
                    // throws.
                    foreach (string inputTagName in Request.Files)
                    {
                        HttpPostedFileBase file = Request.Files[inputTagName];
                        //Save file content goes here
                        if (file != null)
                        {
                            // The model entry is filled first and then copied into the entity, so
                            // both hold the same name, extension and bytes.
                            model.MstDocUploadViewModel[count].doc_file_name = file.FileName;
                            using (var binaryReader = new BinaryReader(file.InputStream))
                            {
                                model.MstDocUploadViewModel[count].doc_file_extension = Path.GetExtension(model.MstDocUploadViewModel[count].doc_file_name);
                                // Reads exactly ContentLength bytes from the stream, while
                                // doc_file_size below is taken from the posted model rather than
                                // from the file.
                                model.MstDocUploadViewModel[count].doc_file_data = binaryReader.ReadBytes(file.ContentLength);
                            }

                            // add to DbEntities : t_trx_uploaded_document
                            dbContext.t_trx_uploaded_document.Add(new t_trx_uploaded_document
                            {
                                id_trx_uploaded_doc = Guid.NewGuid().ToString().ToUpper(),
                                id_trx_license = id_trx_license,
                                id_doc_category = model.MstDocUploadViewModel[count].id_doc_category,                                
                                doc_file_name = model.MstDocUploadViewModel[count].doc_file_name,
                                doc_file_extension = model.MstDocUploadViewModel[count].doc_file_extension,
                                doc_file_data = model.MstDocUploadViewModel[count].doc_file_data,
                                doc_file_size = model.MstDocUploadViewModel[count].doc_file_size,
                                is_satisfied = false,
                                is_active = true,
                                created_by = User.Identity.Name,
                                created_date = DateTime.Now,
                                updated_by = User.Identity.Name,
                                updated_date = DateTime.Now
                            });//end - add to dbContext : t_trx_uploaded_document
                        }//end - save file content

                        // The counter advances even when the file is null, so later files stay
                        // paired with their own document entries.
                        count = count + 1;
                    }

                    var tmpError = "";
                    try
                    {
                        // All queued rows go to the database in one call, so a failure here stores
                        // none of the renewal.
                        dbContext.SaveChanges();
                    }
                    catch (Exception e)
                    {
                        tmpError = e.Message.ToString();
                        // The added model error makes the check below fail, which shows the form
                        // again instead of redirecting.
                        ModelState.AddModelError("", "The renewal could not be saved. Please try again.");
                    }

                }
            }

            // Set before the check so it is present whenever the form is shown again.
            ViewBag.ratingdrop = new SelectList(MstLicAircraftTypeRattingDAL.GetMasterAircraftRatingList(), "id_mst_aircraft_type", "aircraft_type");
            if (!ModelState.IsValid)
            {
                // Rebuilds the same view data as the GET action, using the SOP type and applicant
                // from the posted model because the TempData copy is not used.
                MstHierarchyLicenseViewModel dataHierarchy = MstHierarchyLicenseDAL.GetDataBySopType(model.id_sop_type);
                ViewBag.DocUploadFileSize = (MstParameterDAL.GetDataById("MAX_FILE_UPLOAD_SIZE").param_value);
                ViewBag.fel_license_no = new SelectList(MstLicenseDAL.GetOldLicenseByIdApplicanAndLicenseType(model.id_applicant, dataHierarchy.id_license_type, dataHierarchy.id_sop_type), "id_lookup", "lookup_value");
                ViewBag.AircraftOrSIM = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");
                ViewData["SKILL01"] = MstMappingSkillLessTimeDAL.GetMinDateBySopTypeAndSkill(model.id_sop_type, "SKILL01");
                ViewData["SKILL06"] = MstMappingSkillLessTimeDAL.GetMinDateBySopTypeAndSkill(model.id_sop_type, "SKILL06");
                ViewData["SKILL07"] = MstMappingSkillLessTimeDAL.GetMinDateBySopTypeAndSkill(model.id_sop_type, "SKILL07");
                ViewBag.sop_type = model.id_sop_type;
                ViewBag.HasLicenseMedicalCertificateHistory = true;
                return View(model);
            }

            // Reached only when validation and SaveChanges both succeed.
            return RedirectToAction("Index", "Home");
        }

        /// <summary>
        /// Opens an existing license for revision, loading its details by serial and license id and
        /// storing the model under revise_data for the following request.
        /// </summary>
        [CustomAuthorize]
        public ActionResult RenewalRevise(string p_sn, string p_id_trx_license)
        {
            FELApprovalViewModel model = GetLicenseFELDetailBySnAndId(p_sn, p_id_trx_license);

            TempData["revise_data"] = model;
            return View(model);
        }

    }
}
