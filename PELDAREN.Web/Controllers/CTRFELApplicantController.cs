/*
 * Handles the CTR FEL applicant screens: a detail view, a registration form prefilled from the
 * applicant's earlier licence, and the post that saves a new draft licence. The GET Register finds
 * the earlier licence through the SOP type and loads its medical certificates, type ratings,
 * competency checks and recurrent checks into the form. The POST Register writes a new licence
 * row, a history row that points to the earlier licence, a copy of every posted child row and each
 * uploaded file, all under one new id. These are committed with a single save. Rows that carried
 * an id from the earlier licence are stored as history, and rows without one are stored as new.
 */
using PELDAREN.DAL;
using PELDAREN.Helpers;
using PELDAREN.Models;
using PELDAREN.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Web;
using System.Web.Mvc;
using PELDAREN.Services;
using System.Data.Entity;

namespace PELDAREN.Web.Controllers
{
    public partial class CTRFELApplicantController : Controller
    {
        /// <summary>
        /// View Detail license and update for checklist category (CTR FEL Applicant authority)
        /// </summary>
        /// <param name="p_sn"></param>
        /// <param name="p_id_trx_license"></param>
        /// <returns></returns>
        public ActionResult Views(string p_sn, string p_id_trx_license)
        {
            ViewBag.documentUploadStatus = false;
            ViewBag.RemarkLog = false;

            ViewBag.ViewAcceptName = true;

            // Both dropdowns are filled from the full master lists. Register GET is different: it
            // filters the rating list by applicant.
            ViewBag.AircraftOrSIM = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");
            ViewBag.ratingdrop = new SelectList(MstLicAircraftTypeRattingDAL.GetMasterAircraftRatingList(), "id_mst_aircraft_type", "aircraft_type");

            var detailRegisterForm = GetLicenseCTRFELDetailBySnAndId(p_sn, p_id_trx_license);

            // Whatever activity name the lookup returned is replaced with ACTV. The generic "View"
            // view is then rendered rather than a view named after this action.
            detailRegisterForm.wf_activity_name = "ACTV";

            return View("View", detailRegisterForm);
        }
        /// <summary>
        /// Register new license CTR FEL
        /// </summary>
        /// <param name="id_sop_type"></param>
        /// <returns></returns>
        [CustomAuthorize]
        public ActionResult Register(string id_applicant, string id_sop_type)
        {
            CTRFELRegisterFormViewModel vmCTRFEL = new CTRFELRegisterFormViewModel();
            // The SOP type supplies the licence category and type copied into the model. The same
            // SOP type later selects the required documents and the skill dates.
            MstHierarchyLicenseViewModel licenseType = MstHierarchyLicenseDAL.GetDataBySopType(id_sop_type);

            vmCTRFEL.id_applicant = id_applicant;
            vmCTRFEL.id_license_category = licenseType.id_license_category;
            vmCTRFEL.id_license_type = licenseType.id_license_type;
            vmCTRFEL.id_sop_type = id_sop_type;

            // Both ids stay empty when the applicant has no earlier licence of this type, so the
            // lookups below then run with an empty id.
            var trxLicenseId = String.Empty;
            var licId = String.Empty;

            List<MstLookupViewModel> modelLicenseATPL = MstLicenseDAL.GetOldLicenseByIdApplicanAndLicenseType(id_applicant, licenseType.id_license_type, id_sop_type);

            // When earlier licences exist, the first entry of the list is taken. Its id_lookup is
            // the master licence id, and that id in turn gives the transaction licence whose data
            // prefills the form.
            if (modelLicenseATPL.Any())
            {
                //Get Last Submitted License
                licId = modelLicenseATPL.FirstOrDefault().id_lookup;
                trxLicenseId = MstLicenseDAL.GetDataByLicenseId(licId).id_trx_license;

                // id_mst_license is posted back with the form and becomes id_trx_license_old in
                // the history row that the POST Register writes.
                vmCTRFEL.id_mst_license = licId;
            }

            vmCTRFEL.TrxLicenseViewModel = TrxLicenseDAL.GetTrxLicenseById(trxLicenseId);
            vmCTRFEL.Applicant = MstApplicantDAL.GetApplicantById(id_applicant);
            
            vmCTRFEL.TrxLicMedicalCertificateViewModel = MstLicMedicalCertificateDAL.GetDataByApplicantIdToTrxMedic(id_applicant);
            // The form needs at least one medical certificate row. An applicant with none on file
            // gets a single blank row with is_history false, and existing certificates are used as
            // returned.
            if(vmCTRFEL.TrxLicMedicalCertificateViewModel == null || vmCTRFEL.TrxLicMedicalCertificateViewModel.Count() == 0){
                vmCTRFEL.TrxLicMedicalCertificateViewModel = new List<TrxLicMedicalCertificateViewModel>();
                vmCTRFEL.TrxLicMedicalCertificateViewModel.Add(new TrxLicMedicalCertificateViewModel()
                {
                    is_history = false
                });
            }

            // The three child lists are keyed by the earlier master licence id, so for a
            // first-time applicant they are looked up with an empty id.
            vmCTRFEL.TrxLicAircraftTypeRatingViewModel = TrxLicAircraftTypeRatingDAL.GetDataByLicenseIdToTrxTypeRating(licId);

            vmCTRFEL.TrxLicCompetencyCheckViewModel = TrxLicCompetencyCheckDAL.GetDataByLicenseIdToTrxCompetencyCheck(licId);

            vmCTRFEL.TrxLicRecurrentTypeOfAircraftViewModel = TrxLicRecurrentTypeOfAircraftDAL.GetDataByLicenseIdToTrxRecurrentTypeOfAircraft(licId);

            vmCTRFEL.MstDocUploadViewModel = MstLookupDAL.GetDocListByLookupId(id_sop_type);
            // Here the rating dropdown is built with the applicant id, while Views and the failed
            // POST path use the unfiltered list.
            ViewBag.ratingdrop = new SelectList(MstLicAircraftTypeRattingDAL.GetMasterAircraftRatingList(id_applicant), "id_mst_aircraft_type", "aircraft_type");
            ViewBag.AircraftOrSIM = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");
            // The upload size limit is read from the MAX_FILE_UPLOAD_SIZE parameter row and passed
            // to the view.
            ViewBag.DocUploadFileSize = MstParameterDAL.GetDataById("MAX_FILE_UPLOAD_SIZE").param_value;

            ViewBag.sop_type = id_sop_type;
            ViewBag.HasLicenseMedicalCertificateHistory = true;
            // Each SKILL key holds the minimum date configured for this SOP type and skill code,
            // and the view reads them by these exact keys.
            ViewData["SKILL01"] = MstMappingSkillLessTimeDAL.GetMinDateBySopTypeAndSkill(id_sop_type, "SKILL01");
            ViewData["SKILL05"] = MstMappingSkillLessTimeDAL.GetMinDateBySopTypeAndSkill(id_sop_type, "SKILL05");
            ViewData["SKILL06"] = MstMappingSkillLessTimeDAL.GetMinDateBySopTypeAndSkill(id_sop_type, "SKILL06");
            ViewData["SKILL07"] = MstMappingSkillLessTimeDAL.GetMinDateBySopTypeAndSkill(id_sop_type, "SKILL07");

            return View(vmCTRFEL);
        }
        /// <summary>
        /// Register new license CTR FEL
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        [AcceptVerbs(HttpVerbs.Post)]
        [HttpPost]
        [ValidateAntiForgeryToken]
        [CustomAuthorize]
        public ActionResult Register(CTRFELRegisterFormViewModel model)
        {
            // When validation fails nothing is written, and the form is shown again with the
            // posted values.
            if (ModelState.IsValid)
            {

                using (var ctx = new DbEntities())
                {
                    // One uppercase GUID string becomes the new licence id. It is stamped on every
                    // child row below, which ties them to this licence before anything is saved.
                    var GenId = Guid.NewGuid().ToString().ToUpper();

                    // The new licence starts as a NEW, draft, active row. Only the licence number
                    // is taken from the form, while radio phone, notes and flying hours start
                    // empty or zero.
                    ctx.t_trx_license.Add(new t_trx_license
                    {
                        id_trx_license = GenId,
                        id_license_category = model.id_license_category,
                        id_license_type = model.id_license_type,
                        id_sop_type = model.id_sop_type,
                        id_applicant = model.id_applicant,
                        radio_phone_no = "",
                        total_flying_hours = 0,
                        license_no = model.TrxLicenseViewModel.license_no,
                        notes = "",
                        id_wf_status = WorkflowStatus.NEW,
                        is_draft = true,
                        is_active = true,
                        created_by = User.Identity.Name,
                        created_date = DateTime.Now,
                        updated_by = User.Identity.Name,
                        updated_date = DateTime.Now
                    });

                    // The history row links the new licence to the earlier one through
                    // id_mst_license, the value Register GET set when it found a previous licence.
                    ctx.t_trx_license_his.Add(new t_trx_license_his
                    {
                        id_trx_license_his = Guid.NewGuid(),
                        id_trx_license = GenId,
                        id_trx_license_old = model.id_mst_license,
                        is_active = true,
                        created_by = User.Identity.Name,
                        created_date = DateTime.Now,
                        updated_by = User.Identity.Name,
                        updated_date = DateTime.Now
                    });

                    // isHistory is shared by every loop below and is set afresh for each row.
                    bool? isHistory = null;
                    if (model.TrxLicMedicalCertificateViewModel != null)
                    {
                        foreach (var item in model.TrxLicMedicalCertificateViewModel)
                        {
                            // A row with an id came from the earlier licence and is stored with
                            // is_history true, while a row added on the form has no id and is
                            // stored false. Only a null id counts as new here. Every stored row
                            // gets a new GUID, so earlier rows are copied, not moved.
                            isHistory = (item.id_trx_lic_med_certi == null) ? false : true;
                            ctx.t_trx_lic_medical_certificate.Add(new t_trx_lic_medical_certificate
                            {
                                id_trx_lic_med_certi = Guid.NewGuid().ToString().ToUpper(),
                                id_trx_license = GenId,
                                med_certi_no = item.med_certi_no,
                                from_date = item.from_date,
                                until_date = item.until_date,
                                is_history = isHistory,
                                is_active = true,
                                created_by = User.Identity.Name,
                                created_date = DateTime.Now,
                                updated_by = User.Identity.Name,
                                updated_date = DateTime.Now
                            });
                        }
                    }

                    // Type ratings, competency checks and recurrent checks follow the same history
                    // rule. Here string.IsNullOrEmpty decides it, so an empty id also counts as a
                    // new row.
                    foreach (var item in model.TrxLicAircraftTypeRatingViewModel)
                    {
                        isHistory = (string.IsNullOrEmpty(item.id_trx_type_rating)) ? false : true;

                        ctx.t_trx_lic_aircraft_type_rating.Add(new t_trx_lic_aircraft_type_rating
                        {
                            id_trx_type_rating = Guid.NewGuid().ToString().ToUpper(),
                            id_trx_license = GenId,
                            id_type_rating = item.id_type_rating,
                            type_rating_name = item.type_rating_name,
                            issued_date = item.issued_date,
                            is_history = isHistory,
                            is_active = true,
                            created_by = User.Identity.Name,
                            created_date = DateTime.Now,
                            updated_by = User.Identity.Name,
                            updated_date = DateTime.Now
                        });
                    }

                    foreach (var item in model.TrxLicCompetencyCheckViewModel)
                    {
                        isHistory = (string.IsNullOrEmpty(item.id_trx_lic_competency_check)) ? false : true;

                        // The view model's id_rating is written into the entity's id_ratting
                        // column.
                        ctx.t_trx_lic_competency_check.Add(new t_trx_lic_competency_check
                        {
                            id_trx_lic_competency_check = Guid.NewGuid().ToString().ToUpper(),
                            id_trx_license = GenId,
                            id_ratting = item.id_rating,
                            rating = item.rating,
                            id_air_sim_type = item.id_air_sim_type,
                            checked_date = item.checked_date,
                            expired_date = item.expired_date,
                            is_history = isHistory,
                            is_active = true,
                            created_by = User.Identity.Name,
                            created_date = DateTime.Now,
                            updated_by = User.Identity.Name,
                            updated_date = DateTime.Now
                        });
                    }

                    foreach (var item in model.TrxLicRecurrentTypeOfAircraftViewModel)
                    {
                        isHistory = (string.IsNullOrEmpty(item.id_trx_recurrent_type)) ? false : true;

                        ctx.t_trx_lic_recurrent_type_of_aircraft.Add(new t_trx_lic_recurrent_type_of_aircraft
                        {
                            id_trx_recurrent_type = Guid.NewGuid().ToString().ToUpper(),
                            id_trx_license = GenId,
                            id_rating = item.id_rating,
                            rating = item.rating,
                            checked_date = item.checked_date,
                            expired_date = item.expired_date,
                            is_history = isHistory,
                            is_active = true,
                            created_by = User.Identity.Name,
                            created_date = DateTime.Now,
                            updated_by = User.Identity.Name,
                            updated_date = DateTime.Now
                        });
                    }

                    // docCounter pairs the nth key of Request.Files with the nth slot of
                    // MstDocUploadViewModel. The file inputs must therefore be posted in the same
                    // order as the document list.
                    int docCounter = 0;
                    HttpPostedFileBase file;
                    foreach (string fileName in Request.Files)
                    {
                        file = Request.Files[fileName];
                        // A null file adds no document row, but its slot is still used up by the
                        // counter below.
                        if (file != null)
                        {
                            model.MstDocUploadViewModel[docCounter].doc_file_name = file.FileName;
                            using (var binaryReader = new BinaryReader(file.InputStream))
                            {
                                // The extension comes from the client file name, for example
                                // "scan.pdf" gives ".pdf".
                                model.MstDocUploadViewModel[docCounter].doc_file_extension = Path.GetExtension(model.MstDocUploadViewModel[docCounter].doc_file_name);
                                // Exactly ContentLength bytes are read, so the whole file is held
                                // in memory as one array before the row is added.
                                model.MstDocUploadViewModel[docCounter].doc_file_data = binaryReader.ReadBytes(file.ContentLength);
                            }

                            // Each uploaded document starts as not satisfied. Its doc_file_size is
                            // copied from the posted model, not measured from the file.
                            ctx.t_trx_uploaded_document.Add(new t_trx_uploaded_document
                            {
                                id_trx_uploaded_doc = Guid.NewGuid().ToString().ToUpper(),
                                id_trx_license = GenId,
                                id_doc_category = model.MstDocUploadViewModel[docCounter].id_doc_category,
                                doc_file_name = model.MstDocUploadViewModel[docCounter].doc_file_name,
                                doc_file_extension = model.MstDocUploadViewModel[docCounter].doc_file_extension,
                                doc_file_data = model.MstDocUploadViewModel[docCounter].doc_file_data,
                                doc_file_size = model.MstDocUploadViewModel[docCounter].doc_file_size,
                                is_satisfied = false,
                                is_active = true,
                                created_by = User.Identity.Name,
                                created_date = DateTime.Now,
                                updated_by = User.Identity.Name,
                                updated_date = DateTime.Now
                            });
                        }

                        // The counter advances even for a null entry, which keeps later files
                        // aligned with their slots. For example, with three keys and the second
                        // one null, the files go to slots 0 and 2.
                        docCounter++;
                    }


                    string message = "";
                    try
                    {
                        // One SaveChanges commits the licence, the history row, the child rows and
                        // the documents as a unit. If it throws, the exception message is shown as
                        // a model error and the form is rendered again.
                        ctx.SaveChanges();
                        return RedirectToAction("Index", "Home");
                    }
                    catch (Exception ex)
                    {
                        message = ex.Message.ToString();
                        ModelState.AddModelError("", message);
                    }
                }
            }

            // After a failed validation or save, only the two dropdowns are rebuilt, using the
            // unfiltered rating list, before the posted model is shown again.
            ViewBag.ratingdrop = new SelectList(MstLicAircraftTypeRattingDAL.GetMasterAircraftRatingList(), "id_mst_aircraft_type", "aircraft_type");
            ViewBag.AircraftOrSIM = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");
            return View(model);
        }
    }
}
