/*
 * Handles the applicant side of a license renewal: a POST that copies the submitted form into a
 * new draft license transaction, and a GET that reopens an existing renewal for revision. The POST
 * builds every row in one DbEntities context, linking each to a single freshly generated license
 * id, and writes them all with one SaveChanges call. If validation or the save fails, it rebuilds
 * the dropdowns and lookup values the Renewal view needs and shows the form again; otherwise it
 * redirects home. Both actions pass state to the next request through TempData, under
 * "renewal_data" and "revise_data".
 */
using System;
using System.Data.Entity;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using PELDAREN.DAL;
using PELDAREN.Models;
using PELDAREN.ViewModels;
using PELDAREN.Services;
using PELDAREN.Helpers;
using System.IO;

namespace PELDAREN.Web.Controllers
{
    public partial class FACApplicantController : Controller
    {
        /// <summary>
        /// Saves a renewal as a new draft license in state NEW rather than editing the old one. The
        /// old license is tied to the new one through a history row. On success the user is sent to
        /// Home/Index; on any validation or save error the Renewal view is shown again with the
        /// posted model.
        /// </summary>
        [HttpPost]
        [CustomAuthorize]
        [ValidateAntiForgeryToken]
        [AcceptVerbs(HttpVerbs.Post)]
        public ActionResult Renewal(FACRegisterFormViewModel model)
        {
            // TempData entries are cleared once read, so this value is held here and written back
            // before the form is redisplayed. That keeps it available if the user posts again.
            FACRegisterFormViewModel renewalData = TempData["renewal_data"] as FACRegisterFormViewModel;
            if (ModelState.IsValid)
            {
                #region Save To Database

                // Every Add below goes into this one context and nothing is written until the
                // single SaveChanges at the end. So either the license and all its child rows are
                // stored together or none are.
                using (DbEntities db = new DbEntities())
                {
                    // This upper-cased id is the new license's key, and every child row below
                    // points to it through id_trx_license.
                    string iGUID = Guid.NewGuid().ToString().ToUpper();
                    // The form sends the old license's id in fac_license_no, not its number. The
                    // number is looked up in the master license table and copied onto the new
                    // license. If no row matches, FirstOrDefault gives null and the new license
                    // has no number.
                    string licenseNo = db.t_mst_license.Where(a => a.id_mst_license == model.fac_license_no).Select(a => a.license_no).FirstOrDefault();
                    #region Save Master License
                    // The renewal starts as a draft in workflow state NEW with empty notes.
                    // created and updated fields both get the current user and local time.
                    db.t_trx_license.Add(new t_trx_license
                    {
                        id_trx_license = iGUID,
                        id_license_category = model.id_license_category,
                        id_license_type = model.id_license_type,
                        id_sop_type = model.id_sop_type,
                        id_applicant = model.id_applicant,
                        radio_phone_no = model.radio_phone_no,
                        total_flying_hours = model.total_flying_hours,
                        aircraft_category_rating = model.aircraft_category_rating,
                        license_no = licenseNo,
                        notes = "",
                        id_wf_status = WorkflowStatus.NEW,
                        is_draft = true,
                        is_active = true,
                        created_by = User.Identity.Name,
                        created_date = DateTime.Now,
                        updated_by = User.Identity.Name,
                        updated_date = DateTime.Now
                    });
                    #endregion

                    #region Save OLD-NEW ID LICENSE
                    // Links the new license id to the old license id from fac_license_no, so the
                    // renewal can be traced back to the license it replaces.
                    db.t_trx_license_his.Add(new t_trx_license_his
                    {
                        id_trx_license_his = Guid.NewGuid(),
                        id_trx_license = iGUID,
                        id_trx_license_old = model.fac_license_no,
                        is_active = true,
                        created_by = User.Identity.Name,
                        created_date = DateTime.Now,
                        updated_by = User.Identity.Name,
                        updated_date = DateTime.Now
                    });
                    #endregion

                    #region TrxLicMedicalCertificate
                    //Trx
                    bool? is_history_lmcr;
                    // This section is skipped when the form posted no medical certificates. The
                    // crew emergency training, aviation security, dangerous goods and crew
                    // resource management sections also check for null first. The aircraft type
                    // rating, competency check and recurrent type loops do not.
                    if (model.TrxLicMedicalCertificateViewModel != null)
                    {
                        foreach (TrxLicMedicalCertificateViewModel param in model.TrxLicMedicalCertificateViewModel)
                        {
                            // A row posted with an existing id was carried over from the old
                            // license and is flagged as history. A row whose id is null was
                            // entered during this renewal and gets false. The flag is therefore
                            // always true or false, never null, even though the type allows it.
                            // Each row is then stored under a new id, so the old record is copied,
                            // not moved.
                            is_history_lmcr = param.id_trx_lic_med_certi != null ? true : false;

                            db.t_trx_lic_medical_certificate.Add(new t_trx_lic_medical_certificate
                            {
                                id_trx_lic_med_certi = Guid.NewGuid().ToString().ToUpper(),
                                id_trx_license = iGUID,
                                med_certi_no = param.med_certi_no,
                                from_date = param.from_date,
                                until_date = param.until_date,
                                is_history = is_history_lmcr,
                                is_active = true,
                                created_by = User.Identity.Name,
                                created_date = DateTime.Now,
                                updated_by = User.Identity.Name,
                                updated_date = DateTime.Now
                            });
                        }
                    }
                    #endregion

                    #region TrxLicAircraftTypeRating
                    // Same pattern as the medical certificates: each posted rating becomes a new
                    // row on the new license. It counts as history only if it arrived with an
                    // existing id.
                    bool? is_history_ltr;
                    // This loop starts without checking for null, so the form must always post
                    // this collection.
                    foreach (TrxLicAircraftTypeRatingViewModel param in model.TrxLicAircraftTypeRatingViewModel)//Trx
                    {
                        is_history_ltr = param.id_trx_type_rating != null ? true : false;

                        db.t_trx_lic_aircraft_type_rating.Add(new t_trx_lic_aircraft_type_rating
                        {
                            id_trx_type_rating = Guid.NewGuid().ToString().ToUpper(),
                            id_trx_license = iGUID,
                            id_type_rating = param.id_type_rating,
                            type_rating_name = param.type_rating_name,
                            issued_date = param.issued_date,
                            is_history = is_history_ltr,
                            is_active = true,
                            created_by = User.Identity.Name,
                            created_date = DateTime.Now,
                            updated_by = User.Identity.Name,
                            updated_date = DateTime.Now
                        });
                    }
                    #endregion

                    #region TrxLicCompetencyCheck
                    // Competency checks are copied the same way. The view model's id_rating goes
                    // into the entity column id_ratting.
                    bool? is_history_lcc;
                    // This loop also has no null check, so the collection must be present in the
                    // post.
                    foreach (TrxLicCompetencyCheckViewModel param in model.TrxLicCompetencyCheckViewModel)//Trx
                    {
                        is_history_lcc = param.id_trx_lic_competency_check != null ? true : false;

                        db.t_trx_lic_competency_check.Add(new t_trx_lic_competency_check
                        {
                            id_trx_lic_competency_check = Guid.NewGuid().ToString().ToUpper(),
                            id_trx_license = iGUID,
                            id_ratting = param.id_rating,
                            rating = param.rating,
                            checked_date = param.checked_date,
                            expired_date = param.expired_date,
                            is_history = is_history_lcc,
                            is_active = true,
                            created_by = User.Identity.Name,
                            created_date = DateTime.Now,
                            updated_by = User.Identity.Name,
                            updated_date = DateTime.Now
                        });
                    }
                    #endregion

                    #region TrxLicRecurrentTypeOfAircraft
                    // Recurrent aircraft type checks follow the same copy-and-flag rule. The
                    // posted id only decides is_history and is never reused as the key.
                    bool? is_history_lra;
                    // This collection is also iterated without a null check, so the form must
                    // always send it.
                    foreach (TrxLicRecurrentTypeOfAircraftViewModel param in model.TrxLicRecurrentTypeOfAircraftViewModel)//Trx
                    {
                        is_history_lra = param.id_trx_recurrent_type != null ? true : false;

                        db.t_trx_lic_recurrent_type_of_aircraft.Add(new t_trx_lic_recurrent_type_of_aircraft
                        {
                            id_trx_recurrent_type = Guid.NewGuid().ToString().ToUpper(),
                            id_trx_license = iGUID,
                            id_rating = param.id_rating,
                            rating = param.rating,
                            checked_date = param.checked_date,
                            expired_date = param.expired_date,
                            is_history = is_history_lra,
                            is_active = true,
                            created_by = User.Identity.Name,
                            created_date = DateTime.Now,
                            updated_by = User.Identity.Name,
                            updated_date = DateTime.Now
                        });
                    }
                    #endregion

                    #region TrxLicCrewEmergencyTrainingViewModel
                    // Emergency training entries carry only a recurrent date and an expiry date,
                    // plus the history flag taken from whether an id was posted.
                    bool? is_history_lcet;
                    if (model.TrxLicCrewEmergencyTrainingViewModel != null)
                    {
                        foreach (TrxLicCrewEmergencyTrainingViewModel param in model.TrxLicCrewEmergencyTrainingViewModel)//Trx
                        {
                            is_history_lcet = param.id_trx_emergency_training != null ? true : false;

                            db.t_trx_lic_crew_emergency_training.Add(new t_trx_lic_crew_emergency_training
                            {
                                id_trx_emergency_training = Guid.NewGuid().ToString().ToUpper(),
                                id_trx_license = iGUID,
                                recurrent_date = param.recurrent_date,
                                expired_date = param.expired_date,
                                is_history = is_history_lcet,
                                is_active = true,
                                created_by = User.Identity.Name,
                                created_date = DateTime.Now,
                                updated_by = User.Identity.Name,
                                updated_date = DateTime.Now
                            });
                        }
                    }
                    #endregion

                    #region TrxLicAviationSecurityViewModel
                    // Aviation security entries are copied with their recurrent date and expiry
                    // date on the same history rule.
                    bool? is_history_las;
                    if (model.TrxLicAviationSecurityViewModel != null)
                    {
                        foreach (TrxLicAviationSecurityViewModel param in model.TrxLicAviationSecurityViewModel)//Trx
                        {
                            is_history_las = param.id_trx_aviation_security != null ? true : false;

                            db.t_trx_lic_aviation_security.Add(new t_trx_lic_aviation_security
                            {
                                id_trx_aviation_security = Guid.NewGuid().ToString(),
                                id_trx_license = iGUID,
                                recurrent_date = param.recurrent_date,
                                expired_date = param.expired_date,
                                is_history = is_history_las,
                                is_active = true,
                                created_by = User.Identity.Name,
                                created_date = DateTime.Now,
                                updated_by = User.Identity.Name,
                                updated_date = DateTime.Now
                            });
                        }
                    }
                    #endregion

                    #region TrxLicDangerousGoodsViewModel
                    // Dangerous goods training entries are copied the same way.
                    bool? is_history_ldg;
                    if (model.TrxLicDangerousGoodsViewModel != null)
                    {
                        foreach (TrxLicDangerousGoodsViewModel param in model.TrxLicDangerousGoodsViewModel)//Trx
                        {
                            is_history_ldg = param.id_trx_dangerous_goods != null ? true : false;

                            db.t_trx_lic_dangerous_goods.Add(new t_trx_lic_dangerous_goods
                            {
                                id_trx_dangerous_goods = Guid.NewGuid().ToString().ToUpper(),
                                id_trx_license = iGUID,
                                recurrent_date = param.recurrent_date,
                                expired_date = param.expired_date,
                                is_history = is_history_ldg,
                                is_active = true,
                                created_by = User.Identity.Name,
                                created_date = DateTime.Now,
                                updated_by = User.Identity.Name,
                                updated_date = DateTime.Now
                            });
                        }
                    }
                    #endregion

                    #region TrxLicCrewResourceManagementViewModel
                    // Crew resource management entries are copied the same way.
                    bool? is_history_lcrm;
                    if (model.TrxLicCrewResourceManagementViewModel != null)
                    {
                        foreach (TrxLicCrewResourceManagementViewModel param in model.TrxLicCrewResourceManagementViewModel)//Trx
                        {
                            is_history_lcrm = param.id_trx_crew_rsc_mgt != null ? true : false;

                            db.t_trx_lic_crew_resource_management.Add(new t_trx_lic_crew_resource_management
                            {
                                id_trx_crew_rsc_mgt = Guid.NewGuid().ToString(),
                                id_trx_license = iGUID,
                                recurrent_date = param.recurrent_date,
                                expired_date = param.expired_date,
                                is_history = is_history_lcrm,
                                is_active = true,
                                created_by = User.Identity.Name,
                                created_date = DateTime.Now,
                                updated_by = User.Identity.Name,
                                updated_date = DateTime.Now
                            });
                        }
                    }
                    #endregion

                    #region DocUpload
                    // i is the position of the file input and the index into
                    // MstDocUploadViewModel. Request.Files is enumerated only to count the posted
                    // file fields; each file is fetched by the name "[i].File", not by the key the
                    // loop provides. This requires the document list to hold an entry for every
                    // posted file field.
                    int i = 0;
                    foreach (string file in Request.Files)
                    {
                        var fileUpload = Request.Files["[" + i + "].File"];
                        // When a file is present, its name, extension and bytes overwrite those
                        // fields on the matching document entry. For example, an upload named
                        // "medical.pdf" gives the extension ".pdf".
                        if (fileUpload != null)
                        {
                            model.MstDocUploadViewModel[i].doc_file_name = fileUpload.FileName;
                            // Reads exactly ContentLength bytes from the upload stream. Disposing
                            // the reader also closes that stream.
                            using (BinaryReader reader = new BinaryReader(fileUpload.InputStream))
                            {
                                model.MstDocUploadViewModel[i].doc_file_extension = System.IO.Path.GetExtension(model.MstDocUploadViewModel[i].doc_file_name);
                                model.MstDocUploadViewModel[i].doc_file_data = reader.ReadBytes(fileUpload.ContentLength);
                            }
                        }

                        // A document row is added for every file field, even if no file was
                        // fetched for it. In that case the name, extension and data come from
                        // whatever the posted entry already held. The size is always taken from
                        // the posted model, not from the uploaded file. is_satisfied starts as
                        // null, which leaves the document unassessed.
                        db.t_trx_uploaded_document.Add(new t_trx_uploaded_document
                        {
                            id_trx_uploaded_doc = Guid.NewGuid().ToString().ToUpper(),
                            id_trx_license = iGUID,
                            id_doc_category = model.MstDocUploadViewModel[i].id_doc_category,
                            doc_file_name = model.MstDocUploadViewModel[i].doc_file_name,
                            doc_file_extension = model.MstDocUploadViewModel[i].doc_file_extension,
                            doc_file_data = model.MstDocUploadViewModel[i].doc_file_data,
                            doc_file_size = model.MstDocUploadViewModel[i].doc_file_size,
                            is_satisfied = null,
                            is_active = true,
                            created_by = User.Identity.Name,
                            created_date = DateTime.Now,
                            updated_by = User.Identity.Name,
                            updated_date = DateTime.Now
                        });
                        // Moves to the next field name, "[1].File", "[2].File" and so on, in step
                        // with the list index.
                        i++;
                    }
                    #endregion

                    // A failed save does not throw out of the action. It adds a general model
                    // error, which makes the check below false, so the user sees the form again
                    // instead of being redirected.
                    string eSavedMsg = "";
                    try
                    {
                        db.SaveChanges();
                    }
                    catch (Exception e)
                    {
                        eSavedMsg = e.Message.ToString();
                        ModelState.AddModelError("", "The renewal could not be saved. Please try again.");
                    }
                }
                #endregion
            }

            // The rating dropdown is built on both paths, before the validity check.
            ViewBag.ratingdrop = new SelectList(MstLicAircraftTypeRattingDAL.GetMasterAircraftRatingList(), "id_mst_aircraft_type", "aircraft_type");
            // This is true both when the post failed validation and when SaveChanges failed.
            // Either way, the lists and limits the Renewal view needs are reloaded, because none
            // of them travel back in the post.
            if (!ModelState.IsValid)
            {
                // The hierarchy entry for the submitted SOP type gives the license type and SOP
                // type used to find the applicant's old licenses below.
                var hierarchyLicense = MstHierarchyLicenseDAL.GetDataBySopType(model.id_sop_type);
                // The size limit comes from the parameter table under the key
                // MAX_FILE_UPLOAD_SIZE, so the view can enforce it on file inputs.
                ViewBag.DocUploadFileSize = MstParameterDAL.GetDataById("MAX_FILE_UPLOAD_SIZE").param_value;
                // Each skill code is passed to GetMinDateBySopTypeAndSkill together with the SOP
                // type. Its result is stored in ViewData under the same code so the view can read
                // it by that name.
                ViewData["SKILL01"] = MstMappingSkillLessTimeDAL.GetMinDateBySopTypeAndSkill(model.id_sop_type, "SKILL01");
                ViewData["SKILL06"] = MstMappingSkillLessTimeDAL.GetMinDateBySopTypeAndSkill(model.id_sop_type, "SKILL06");
                ViewData["SKILL07"] = MstMappingSkillLessTimeDAL.GetMinDateBySopTypeAndSkill(model.id_sop_type, "SKILL07");
                ViewData["SKILL05"] = MstMappingSkillLessTimeDAL.GetMinDateBySopTypeAndSkill(model.id_sop_type, "SKILL05");
                ViewBag.sop_type = model.id_sop_type;
                // Set to true unconditionally, whatever the posted data contains.
                ViewBag.HasLicenseMedicalCertificateHistory = true;
                // The old-license dropdown combines licenses matching the hierarchy's license type
                // and SOP type with licenses found by SOP type for renewal. LINQ Union drops items
                // that compare equal across the two lists. The id_lookup values are what the form
                // posts back as fac_license_no.
                ViewBag.fac_license_no = new SelectList(MstLicenseDAL.GetOldLicenseByIdApplicanAndLicenseType(model.id_applicant, hierarchyLicense.id_license_type, hierarchyLicense.id_sop_type)
                    .Union(MstLicenseDAL.GetOldLicenseByIdApplicanAndSopTypeForRenewal(model.id_applicant, hierarchyLicense.id_sop_type)).ToList(), "id_lookup", "lookup_value");
                // Puts back the entry read at the start, so it is still available for the next
                // submission of this form.
                TempData["renewal_data"] = renewalData;
                return View("Renewal", model);
            }
            // Reached only when validation passed and SaveChanges did not throw.
            return RedirectToAction("Index", "Home");
        }

        /// <summary>
        /// Opens an existing renewal for revision, using a serial number and a license transaction
        /// id. The loaded approval model is given the activity name "ACTR", the lookup lists are
        /// filled, and the model is stored in TempData as "revise_data" for the next request before
        /// the RenewalRevise view is rendered.
        /// </summary>
        [CustomAuthorize]
        public ActionResult RenewalRevise(string p_sn, string p_id_trx_license)
        {
            // AircraftOrSIM here and airsimtypedrop below are built from the same air and
            // simulator lookup list, each under its own name.
            ViewBag.AircraftOrSIM = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");
            // GetLicenseFACLDetailBySnAndId is defined in another part of this partial controller.
            // The activity name set on its result is carried into the view.
            FACApprovalViewModel model = GetLicenseFACLDetailBySnAndId(p_sn, p_id_trx_license);
            model.wf_activity_name = "ACTR";

            // Unlike the other lookups, this one is passed as the raw list, not wrapped in a
            // SelectList.
            ViewBag.aircraft_category_rating = MstLookupDAL.GetAircraftClassRattingList();
            ViewBag.airsimtypedrop = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");
            ViewBag.DocUploadFileSize = MstParameterDAL.GetDataById("MAX_FILE_UPLOAD_SIZE").param_value;
            // Stored in TempData so it lasts only until the next request reads it.
            TempData["revise_data"] = model;
            return View("RenewalRevise", model);
        }
    }
}
