/*
 * Shows and registers CTRFOO licence applications. Views loads an existing application by workflow
 * serial number and licence id and renders it in the shared Approval view. The Register GET fills
 * the form from the first earlier licence found for the applicant and licence type, copying its
 * medical certificate and certificate lists. The Register POST writes a new draft licence, copies
 * of those lists and the uploaded files into one context and commits them with a single
 * SaveChanges. On success the user goes home; on failure the form is shown again with the error.
 */
using System;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using PELDAREN.Helpers;
using PELDAREN.Models;
using PELDAREN.ViewModels;
using PELDAREN.DAL;

namespace PELDAREN.Web.Controllers
{
    public partial class CTRFOOApplicantController : Controller
    {
        /// <summary>
        /// Reuses the Approval view for viewing an application, so the ViewBag flags set here are
        /// what that view reads for this entry, and the detail model is loaded by the serial number
        /// and the licence id together.
        /// </summary>
        [CustomAuthorize]
        public ActionResult Views(string p_sn, string p_id_trx_license)
        {
            ViewBag.documentUploadStatus = false;

            ViewBag.UploadDocumentForm = true;

            ViewBag.documentUploadNote = false;
            ViewBag.CreateNote = false;

            ViewBag.ViewAcceptName = true;

            CTRFOOApprovalViewModel trxLicenseViewModel = GetLicenseCTRFOODetailBySnAndId(p_sn, p_id_trx_license);
            // Overwrites whatever activity name the loaded detail carried, so from this action the
            // view always sees ACTV.
            trxLicenseViewModel.wf_activity_name = "ACTV";    

            return View("Approval", trxLicenseViewModel);
        }


        /// <summary>
        /// Prepares a new registration form for an applicant under a SOP type. The SOP type drives
        /// the licence category and type, the document list, the skill dates and the medical
        /// fallback.
        /// </summary>
        [CustomAuthorize]
        public ActionResult Register(string id_applicant, string id_sop_type)
        {
            var model = new CTRFOORegisterFormViewModel();
            // The hierarchy for the SOP type supplies the licence category and type copied into
            // the model; the type also narrows the search for an earlier licence below.
            MstHierarchyLicenseViewModel hierarchylicense = MstHierarchyLicenseDAL.GetDataBySopType(id_sop_type);
            
            //Applicant
            model.id_applicant = id_applicant;
            model.id_license_category = hierarchylicense.id_license_category;
            model.id_license_type = hierarchylicense.id_license_type;
            model.id_sop_type = id_sop_type;


            // Both ids stay empty when the applicant has no earlier licence, and every lookup
            // below then runs with an empty id instead of an old licence's id.
            string id_trx_license = string.Empty;
            string id_mst_license = string.Empty;
            var mstLicenseList = MstLicenseDAL.GetOldLicenseByIdApplicanAndLicenseType(id_applicant, hierarchylicense.id_license_type, id_sop_type);
            // When several earlier licences match, only the first one in the returned list is
            // used.
            if (mstLicenseList.Any())
            {
                //find old licence
                id_mst_license = mstLicenseList.FirstOrDefault().id_lookup;
                // The list yields the master licence id (its id_lookup), and the transaction
                // licence id is then fetched from it. The licence and medical lookups take the
                // transaction id, while the certificate lookups below take the master id.
                id_trx_license = MstLicenseDAL.GetDataByLicenseId(id_mst_license).id_trx_license;
                model.id_mst_license = id_mst_license;
            }

            // find old licensing information
            model.TrxLicenseViewModel = TrxLicenseDAL.GetTrxLicenseById(id_trx_license);

            // find applicant
            model.Applicant = MstApplicantDAL.GetApplicantById(id_applicant);

            //find old medical certificate 
            var oldMedical = TrxLicMedicalCertificateDAL.GetTrxLicMedicalCertificateByLicenseId(id_trx_license);
            // With no earlier medical certificate, the first medical class set up for the SOP type
            // is used instead; if that list is empty too, the model gets null.
            if (oldMedical == null)
            {
                //if there's no old medical certificate then find medical certificate base on sop type
                oldMedical = TrxLicMedicalCertificateDAL.GetListMedicalClassByIdSopType(id_sop_type).FirstOrDefault();
            }
            model.TrxLicMedicalCertificateViewModel = oldMedical;

            //get old certificate
            model.TrxLicAircraftTypeRatingViewModel = TrxLicAircraftTypeRatingDAL.GetDataByLicenseIdToTrxTypeRating(id_mst_license);
            // The certificate lists, including the type ratings above, are read by the master
            // licence id, not the transaction id. The POST stores any row that still carries an id
            // as history.
            model.TrxLicCompetencyCheckViewModel = TrxLicCompetencyCheckDAL.GetDataByLicenseIdToTrxCompetencyCheck(id_mst_license);
            model.TrxLicRecurrentTypeOfAircraftViewModel = TrxLicRecurrentTypeOfAircraftDAL.GetDataByLicenseIdToTrxRecurrentTypeOfAircraft(id_mst_license);
            model.TrxLicDispatchResourceManagementViewModel = TrxLicDispatchResourceManagementDAL.GetDataByLicenseIdToTrxDipatch(id_mst_license);
            model.TrxLicAviationSecurityViewModel = TrxLicAviationSecurityDAL.GetDataByLicenseIdToTrxAviationSecurity(id_mst_license);
            model.TrxLicDangerousGoodsViewModel = TrxLicDangerousGoodsDAL.GetDataByLicenseIdToTrxDangerousGoods(id_mst_license);
            model.TrxLicFamiliarizationFlightViewModel = TrxLicFamiliarizationFlightDAL.GetDataByLicenseIdToFamiliarizationFlight(id_mst_license);

            // The maximum upload size is handed to the view as the stored parameter string, with
            // no conversion here.
            ViewBag.DocUploadFileSize = MstParameterDAL.GetDataById("MAX_FILE_UPLOAD_SIZE").param_value;
            // One minimum date per skill code for this SOP type, stored in ViewData under the
            // skill code itself as key.
            ViewData["SKILL01"] = MstMappingSkillLessTimeDAL.GetMinDateBySopTypeAndSkill(id_sop_type, "SKILL01");
            ViewData["SKILL06"] = MstMappingSkillLessTimeDAL.GetMinDateBySopTypeAndSkill(id_sop_type, "SKILL06");
            ViewData["SKILL07"] = MstMappingSkillLessTimeDAL.GetMinDateBySopTypeAndSkill(id_sop_type, "SKILL07");
            ViewData["SKILL08"] = MstMappingSkillLessTimeDAL.GetMinDateBySopTypeAndSkill(id_sop_type, "SKILL08");

            // The required documents depend on the SOP type. The POST pairs uploaded files with
            // this list by position, so the view has to post its entries in the same order as its
            // file inputs.
            model.MstDocUploadViewModel = MstLookupDAL.GetDocListByLookupId(id_sop_type);
            // The rating drop-down lists the master aircraft ratings for this applicant, valued by
            // id_mst_aircraft_type and labelled by aircraft_type.
            ViewBag.ratingdrop = new SelectList(MstLicAircraftTypeRattingDAL.GetMasterAircraftRatingList(id_applicant),
                                               "id_mst_aircraft_type", "aircraft_type");
            return View(model);
        }

        /// <summary>
        /// Saves the form as a new draft licence. All rows are only added to one context and
        /// written by one SaveChanges, so either the whole registration is stored or, when that
        /// call throws, none of it is.
        /// </summary>
        [HttpPost]
        [AcceptVerbs(HttpVerbs.Post)]
        [ValidateAntiForgeryToken]
        [CustomAuthorize]
        public ActionResult Register(CTRFOORegisterFormViewModel model)
        {
            // An invalid model skips all database work and shows the form again.
            if (ModelState.IsValid)
            {
                using (var db = new DbEntities())
                {
                    // add license
                    var newIdTrxLicence = Guid.NewGuid().ToString().ToUpper();
                    // The new licence starts as a draft with workflow status NEW, zero flying
                    // hours and blank phone and notes; only the licence number comes from the
                    // form, and the signed-in user is both creator and updater.
                    db.t_trx_license.Add(new t_trx_license
                    {
                        id_trx_license = newIdTrxLicence,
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
                    // id_mst_license, the master id carried over from the GET; it is added even
                    // when no earlier licence was found.
                    db.t_trx_license_his.Add(new t_trx_license_his
                    {
                        id_trx_license_his = Guid.NewGuid(),
                        id_trx_license = newIdTrxLicence,
                        id_trx_license_old = model.id_mst_license,
                        is_active = true,
                        created_by = User.Identity.Name,
                        created_date = DateTime.Now,
                        updated_by = User.Identity.Name,
                        updated_date = DateTime.Now
                    });

                    //Add License Medical
                    db.t_trx_lic_medical_certificate.Add(new t_trx_lic_medical_certificate
                    {
                        id_trx_lic_med_certi = Guid.NewGuid().ToString().ToUpper(),
                        id_trx_license = newIdTrxLicence,
                        med_certi_no = model.TrxLicMedicalCertificateViewModel.med_certi_no,
                        from_date = model.TrxLicMedicalCertificateViewModel.from_date,
                        until_date = model.TrxLicMedicalCertificateViewModel.until_date,
                        is_history = false,
                        is_active = true,
                        created_by = User.Identity.Name,
                        created_date = DateTime.Now,
                        updated_by = User.Identity.Name,
                        updated_date = DateTime.Now
                    });

                    //Add License Type Rating
                    bool? isEmptyRecord;
                    // Each certificate row is copied under a new id for the new licence. This list
                    // and the next four are looped without a null check, so the form has to post
                    // them, if only empty, and the medical certificate must be present too;
                    // aviation security and dangerous goods may be absent.
                    foreach (var item in model.TrxLicAircraftTypeRatingViewModel)
                    {
                        // isEmptyRecord is true when the posted row has an id and false when it
                        // has none: a row posted with a non-empty id is stored with is_history
                        // true, a row with an empty id with is_history false. The four loops below
                        // apply the same rule.
                        isEmptyRecord = string.IsNullOrEmpty(item.id_trx_type_rating)? false:true;
                        db.t_trx_lic_aircraft_type_rating.Add(new t_trx_lic_aircraft_type_rating
                        {
                            id_trx_type_rating = Guid.NewGuid().ToString().ToUpper(),
                            id_trx_license = newIdTrxLicence,
                            id_type_rating = item.id_type_rating,
                            type_rating_name = item.type_rating_name,
                            issued_date = item.issued_date,
                            is_history = isEmptyRecord,
                            is_active = true,
                            created_by = User.Identity.Name,
                            created_date = DateTime.Now,
                            updated_by = User.Identity.Name,
                            updated_date = DateTime.Now
                        });
                    }

                    //Add License Competency Check
                    foreach (var item in model.TrxLicCompetencyCheckViewModel)
                    {
                        // The posted id_rating goes into the column named id_ratting.
                        isEmptyRecord = string.IsNullOrEmpty(item.id_trx_lic_competency_check) ? false : true;
                        db.t_trx_lic_competency_check.Add(new t_trx_lic_competency_check
                        {
                            id_trx_lic_competency_check = Guid.NewGuid().ToString().ToUpper(),
                            id_trx_license = newIdTrxLicence,
                            id_ratting = item.id_rating,
                            rating = item.rating,
                            checked_date = item.checked_date,
                            expired_date = item.expired_date,
                            is_history = isEmptyRecord,
                            is_active = true,
                            created_by = User.Identity.Name,
                            created_date = DateTime.Now,
                            updated_by = User.Identity.Name,
                            updated_date = DateTime.Now
                        });

                    }

                    //Add License Recurrent Type Aircraft
                    foreach (var item in model.TrxLicRecurrentTypeOfAircraftViewModel)
                    {
                        isEmptyRecord = string.IsNullOrEmpty(item.id_trx_recurrent_type) ? false : true;
                        db.t_trx_lic_recurrent_type_of_aircraft.Add(new t_trx_lic_recurrent_type_of_aircraft
                        {
                            id_trx_recurrent_type = Guid.NewGuid().ToString().ToUpper(),
                            id_trx_license = newIdTrxLicence,
                            id_rating = item.id_rating,
                            rating = item.rating,
                            checked_date = item.checked_date,
                            expired_date = item.expired_date,
                            is_history = isEmptyRecord,
                            is_active = true,
                            created_by = User.Identity.Name,
                            created_date = DateTime.Now,
                            updated_by = User.Identity.Name,
                            updated_date = DateTime.Now
                        });

                    }

                    //Add License Familiarization Flight
                    foreach (var item in model.TrxLicFamiliarizationFlightViewModel)
                    {
                        isEmptyRecord = string.IsNullOrEmpty(item.id_trx_familiarization_flight) ? false : true;
                        db.t_trx_lic_familiarization_flight.Add(new t_trx_lic_familiarization_flight
                        {
                            id_trx_familiarization_flight = Guid.NewGuid().ToString().ToUpper(),
                            id_trx_license = newIdTrxLicence,
                            id_rating = item.id_rating,
                            group_type_rating = item.group_type_rating,
                            recurrent_date = item.recurrent_date,
                            expired_date = item.expired_date,
                            is_history = isEmptyRecord,
                            is_active = true,
                            created_by = User.Identity.Name,
                            created_date = DateTime.Now,
                            updated_by = User.Identity.Name,
                            updated_date = DateTime.Now
                        });
                    }

                    //Add License Resource Management and Decision Making Skill
                    foreach (var item in model.TrxLicDispatchResourceManagementViewModel)
                    {
                        isEmptyRecord = string.IsNullOrEmpty(item.id_trx_dispatch_rsc_mgt) ? false : true;
                        db.t_trx_lic_dispatch_resource_management.Add(new t_trx_lic_dispatch_resource_management
                        {
                            id_trx_dispatch_rsc_mgt = Guid.NewGuid().ToString().ToUpper(),
                            id_trx_license = newIdTrxLicence,
                            recurrent_date = item.recurrent_date,
                            expired_date = item.expired_date,
                            is_history = isEmptyRecord,
                            is_active = true,
                            created_by = User.Identity.Name,
                            created_date = DateTime.Now,
                            updated_by = User.Identity.Name,
                            updated_date = DateTime.Now
                        });
                    }

                    //Add License Aviation Security
                    if (model.TrxLicAviationSecurityViewModel != null)
                    {
                        // A null list here simply adds no aviation security rows; the dangerous
                        // goods list below is handled the same way.
                        foreach (var item in model.TrxLicAviationSecurityViewModel)
                        {
                            isEmptyRecord = string.IsNullOrEmpty(item.id_trx_aviation_security) ? false : true;
                            db.t_trx_lic_aviation_security.Add(new t_trx_lic_aviation_security
                            {
                                id_trx_aviation_security = Guid.NewGuid().ToString(),
                                id_trx_license = newIdTrxLicence,
                                recurrent_date = item.recurrent_date,
                                expired_date = item.expired_date,
                                is_history = isEmptyRecord,
                                is_active = true,
                                created_by = User.Identity.Name,
                                created_date = DateTime.Now,
                                updated_by = User.Identity.Name,
                                updated_date = DateTime.Now
                            });
                        };
                    }

                    //Add License Dangerous Goods
                    if (model.TrxLicDangerousGoodsViewModel != null)
                    {
                        foreach (var item in model.TrxLicDangerousGoodsViewModel)
                        {
                            isEmptyRecord = string.IsNullOrEmpty(item.id_trx_dangerous_goods) ? false : true;
                            db.t_trx_lic_dangerous_goods.Add(new t_trx_lic_dangerous_goods
                            {
                                id_trx_dangerous_goods = Guid.NewGuid().ToString().ToUpper(),
                                id_trx_license = newIdTrxLicence,
                                recurrent_date = item.recurrent_date,
                                expired_date = item.expired_date,
                                is_history = isEmptyRecord,
                                is_active = true,
                                created_by = User.Identity.Name,
                                created_date = DateTime.Now,
                                updated_by = User.Identity.Name,
                                updated_date = DateTime.Now
                            });
                        };
                    }
                   
                    // Add Upload Document
                    //add document to model
                    int fileIndex=0;
                    // Request.Files is enumerated by form key, and fileIndex counts every key, so
                    // the n-th file input is paired with MstDocUploadViewModel[n]: with three
                    // inputs, the third fills entry 2. The posted document list needs at least as
                    // many entries as there are file inputs.
                    foreach (string file in Request.Files)
                    {
                        HttpPostedFileBase hpf = Request.Files[file] as HttpPostedFileBase;
                        if (hpf != null)
                        {
                            // Name, extension and bytes are written into the posted model entry
                            // first and then copied to the new row; doc_file_size, by contrast, is
                            // taken from the posted entry, not from the uploaded file.
                            model.MstDocUploadViewModel[fileIndex].doc_file_name = hpf.FileName;
                            using (BinaryReader b = new BinaryReader(hpf.InputStream))
                            {
                                model.MstDocUploadViewModel[fileIndex].doc_file_extension = System.IO.Path.GetExtension(model.MstDocUploadViewModel[fileIndex].doc_file_name);
                                // The whole file, ContentLength bytes, is read into memory; the
                                // extension comes from the client file name and keeps its dot, so
                                // report.pdf gives .pdf.
                                model.MstDocUploadViewModel[fileIndex].doc_file_data = b.ReadBytes(hpf.ContentLength);
                            }

                            //add document to database
                            db.t_trx_uploaded_document.Add(new t_trx_uploaded_document
                            {
                                id_trx_uploaded_doc = Guid.NewGuid().ToString().ToUpper(),
                                id_trx_license = newIdTrxLicence,
                                id_doc_category = model.MstDocUploadViewModel[fileIndex].id_doc_category,
                                doc_file_name = model.MstDocUploadViewModel[fileIndex].doc_file_name,
                                doc_file_extension = model.MstDocUploadViewModel[fileIndex].doc_file_extension,
                                doc_file_data = model.MstDocUploadViewModel[fileIndex].doc_file_data,
                                doc_file_size = model.MstDocUploadViewModel[fileIndex].doc_file_size,
                                is_satisfied = false,
                                is_active = true,
                                created_by = User.Identity.Name,
                                created_date = DateTime.Now,
                                updated_by = User.Identity.Name,
                                updated_date = DateTime.Now
                            });
                        }
                        // Incremented outside the null check so a key without a file still uses up
                        // its position in the document list.
                        fileIndex++;
                    }
                    // Filled only when SaveChanges throws.
                    string messages = "";
                    try
                    {
                        // save record
                        db.SaveChanges();
                        // Reached only after the commit succeeds.
                        return RedirectToAction("Index", "Home");
                    }
                    catch(Exception ex)
                    {
                        // The exception message is shown as a model-wide error, the context is
                        // disposed on leaving the using block, and the form is rebuilt below.
                        messages = ex.Message.ToString();
                        ModelState.AddModelError("", messages);
                    }
                }
            }

            // Reached when validation fails or SaveChanges throws. Only the rating drop-down is
            // rebuilt here, by a call without an applicant id.
            ViewBag.ratingdrop = new SelectList(MstLicAircraftTypeRattingDAL.GetMasterAircraftRatingList(),
                                               "id_mst_aircraft_type", "aircraft_type");
            // The posted model goes back to the view as it stands, including any file bytes read
            // into its document entries above.
            return View(model);
            
        }
    }
}
