/*
 * Lets an applicant start a CPL license request. The GET Register builds a
 * CPLRegisterFormViewModel prefilled from the hierarchy entry for the SOP type, the applicant
 * record, and the applicant's existing type and instrument ratings. It fills ViewBag and ViewData
 * with dropdown sources and limits, and keeps the model in TempData under "register_data". When
 * ModelState is valid, the POST Register writes a new draft t_trx_license with status NEW and a
 * history row pointing at the chosen old license. It also writes child rows for medical
 * certificates, category ratings, PPCs, instrument and type ratings, and uploaded documents, all
 * keyed by one fresh license id and committed by a single SaveChanges.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using PELDAREN.Helpers;
using PELDAREN.ViewModels;
using PELDAREN.DAL;
using PELDAREN.Models;

namespace PELDAREN.Web.Controllers
{
    [Authorize]
    public partial class CPLApplicantController : Controller
    {
        /// <summary>
        /// Adds the custom authorization check on top of the class-level Authorize.
        /// </summary>
        [CustomAuthorize]
        public ActionResult Register(string id_applicant, string id_sop_type)
        {                     
            // The hierarchy entry for the SOP type supplies the license category and type ids.
            // They go on the model and also filter the old-license dropdown below.
            MstHierarchyLicenseViewModel data = MstHierarchyLicenseDAL.GetDataBySopType(id_sop_type);

            CPLRegisterFormViewModel model = new CPLRegisterFormViewModel();
            // This id lives only on the form model. The POST creates the license under a new GUID
            // of its own.
            model.id_trx_license = Guid.NewGuid().ToString().ToUpper();
            model.id_applicant = id_applicant;
            model.id_license_category = data.id_license_category;
            model.id_license_type = data.id_license_type;
            model.id_sop_type = id_sop_type;
            model.Applicant = MstApplicantDAL.GetApplicantById(id_applicant);
            // The radio phone number is prefilled from the applicant record.
            model.radio_phone_no = model.Applicant.radio_telephone_number;

            model.TrxLicAircraftCategoryRatingViewModel = new List<TrxLicAircraftCategoryRatingViewModel>();

            model.TrxLicAircraftTypeRatingViewModel = TrxLicAircraftTypeRatingDAL.GetDataByLicenseIdToTrxTypeRatingByApplicantId(id_applicant);

            // When the applicant has no type ratings, one blank row flagged is_history = true is
            // added, so the list always has at least one entry.
            if (model.TrxLicAircraftTypeRatingViewModel == null || model.TrxLicAircraftTypeRatingViewModel.Count() == 0)
            {
                model.TrxLicAircraftTypeRatingViewModel = new List<TrxLicAircraftTypeRatingViewModel>();
                model.TrxLicAircraftTypeRatingViewModel.Add(new TrxLicAircraftTypeRatingViewModel { is_history = true });
            }

            model.TrxLicPpcViewModel = new List<TrxLicPpcViewModel>();

            model.TrxLicInstrumentRatingViewModel = TrxLicInstrumentRatingDAL.GetListTrxLicInstrumentRatingFromByIdApplicant(id_applicant);

            // Same rule as type ratings: an empty result becomes a single blank history row.
            if (model.TrxLicInstrumentRatingViewModel == null || model.TrxLicInstrumentRatingViewModel.Count() == 0)
            {
                model.TrxLicInstrumentRatingViewModel = new List<TrxLicInstrumentRatingViewModel>();
                model.TrxLicInstrumentRatingViewModel.Add(new TrxLicInstrumentRatingViewModel { is_history = true });
            }

            model.TrxLicMedicalCertificateViewModel = new List<TrxLicMedicalCertificateViewModel>();

            // One empty medical certificate row is always supplied.
            model.TrxLicMedicalCertificateViewModel.Add(new TrxLicMedicalCertificateViewModel { });
            // The order of this document list sets the indices that the POST matches to the
            // "[i].File" upload keys.
            model.MstDocUploadViewModel = MstLookupDAL.GetDocListByLookupId(id_sop_type);
            // Passes the "MAX_FILE_UPLOAD_SIZE" parameter value to the view.
            ViewBag.DocUploadFileSize = MstParameterDAL.GetDataById("MAX_FILE_UPLOAD_SIZE").param_value;

            ViewBag.aircraft_category_rating = MstLookupDAL.GetAircraftClassRattingList();

            ViewBag.ratingdrop = new SelectList(MstLicAircraftTypeRattingDAL.GetMasterAircraftRatingList(), "id_mst_aircraft_type", "aircraft_type");

            ViewBag.airsimtypedrop = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");
            // The value selected here is posted back as cpl_license_no and stored as
            // id_trx_license_old in the history row.
            ViewBag.cpl_license_no = new SelectList(MstLicenseDAL.GetOldLicenseByIdApplicanAndLicenseType(id_applicant, data.id_license_type, id_sop_type), "id_lookup", "lookup_value");
            // The minimum date for each skill code under this SOP type, read by the view through
            // ViewData keys of the same names.
            ViewData["SKILL01"] = MstMappingSkillLessTimeDAL.GetMinDateBySopTypeAndSkill(id_sop_type, "SKILL01");
            ViewData["SKILL02"] = MstMappingSkillLessTimeDAL.GetMinDateBySopTypeAndSkill(id_sop_type, "SKILL02");
            ViewData["SKILL03"] = MstMappingSkillLessTimeDAL.GetMinDateBySopTypeAndSkill(id_sop_type, "SKILL03");
            ViewBag.sop_type = id_sop_type;
            ViewBag.HasLicenseMedicalCertificateHistory = true;
            // Keeps the built model for the POST action, which reads it back as templatedata.
            TempData["register_data"] = model;
            return View(model);
        }

        [CustomAuthorize]
        [ValidateAntiForgeryToken]
        [HttpPost]
        [AcceptVerbs(HttpVerbs.Post)]
        public ActionResult Register(CPLRegisterFormViewModel model)
        {
            // Reading marks the TempData entry for removal at the end of this request.
            CPLRegisterFormViewModel templatedata = TempData["register_data"] as CPLRegisterFormViewModel;

            // On invalid input nothing is saved, and the user is still redirected to Home/Index
            // instead of seeing the form again.
            if (ModelState.IsValid)
            {
                using (var db = new DbEntities())
                {
                    // One fresh id links the license, its history row and every child row added
                    // below.
                    String id_trx_license = Guid.NewGuid().ToString().ToUpper();

                    // The license starts as an active draft with status NEW, an empty license
                    // number and empty notes.
                    db.t_trx_license.Add(new t_trx_license
                    {
                        id_trx_license = id_trx_license,
                        id_license_category = model.id_license_category,
                        id_license_type = model.id_license_type,
                        id_sop_type = model.id_sop_type,
                        id_applicant = model.id_applicant,
                        aircraft_category_rating = model.aircraft_category_rating,
                        radio_phone_no = model.radio_phone_no,
                        total_flying_hours = model.total_flying_hours,
                        license_no = "",
                        notes = "",
                        id_wf_status = WorkflowStatus.NEW,
                        is_draft = true,
                        is_active = true,
                        created_by = User.Identity.Name,
                        created_date = DateTime.Now,
                        updated_by = User.Identity.Name,
                        updated_date = DateTime.Now,
                    });

                    // The history row's own key is a Guid value rather than an upper-case string
                    // like the other keys.
                    db.t_trx_license_his.Add(new t_trx_license_his
                    {
                        id_trx_license_his = Guid.NewGuid(),
                        id_trx_license = id_trx_license,
                        id_trx_license_old = model.cpl_license_no,
                        is_active = true,
                        created_by = User.Identity.Name,
                        created_date = DateTime.Now,
                        updated_by = User.Identity.Name,
                        updated_date = DateTime.Now,
                    });

                    // This one variable is reused by both the medical certificate and type rating
                    // loops.
                    bool? is_history = null;

                    if (model.TrxLicMedicalCertificateViewModel != null)
                    {
                        foreach (var item in model.TrxLicMedicalCertificateViewModel)
                        {
                            // A row that arrived with an existing id is saved as history. A new
                            // row has a null id and is saved with false, as with the blank row
                            // from the GET.
                            is_history = (item.id_trx_lic_med_certi == null ? false : true);

                            db.t_trx_lic_medical_certificate.Add(new t_trx_lic_medical_certificate
                            {
                                id_trx_lic_med_certi = Guid.NewGuid().ToString().ToUpper(),
                                id_trx_license = id_trx_license,
                                med_certi_no = item.med_certi_no,
                                from_date = item.from_date,
                                until_date = item.until_date,
                                is_history = is_history,
                                is_active = true,
                                created_by = User.Identity.Name,
                                created_date = DateTime.Now,
                                updated_by = User.Identity.Name,
                                updated_date = DateTime.Now,
                            });
                        }
                    }

                    if (model.TrxLicAircraftCategoryRatingViewModel != null)
                    {
                        foreach (var item in model.TrxLicAircraftCategoryRatingViewModel)
                        {
                            // Every posted category rating is saved as history, with no field
                            // checks.
                            db.t_trx_lic_aircraft_category_rating.Add(new t_trx_lic_aircraft_category_rating
                            {
                                id_trx_category_rating = Guid.NewGuid().ToString().ToUpper(),
                                id_trx_license = id_trx_license,
                                id_class_rating = item.id_class_rating,
                                issued_date = item.issued_date,
                                is_history = true,
                                is_active = true,
                                created_by = User.Identity.Name,
                                created_date = DateTime.Now,
                                updated_by = User.Identity.Name,
                                updated_date = DateTime.Now,
                            });
                        }
                    }

                    if (model.TrxLicPpcViewModel != null)
                    {
                        foreach (var item in model.TrxLicPpcViewModel)
                        {
                            // Every posted PPC row is saved as history, with no field checks.
                            db.t_trx_lic_ppc.Add(new t_trx_lic_ppc
                            {
                                id_trx_license = id_trx_license,
                                id_trx_lic_ppc = Guid.NewGuid().ToString().ToUpper(),
                                ppc_type_rating = item.ppc_type_rating,
                                id_ppc_type_rating = item.id_ppc_type_rating,
                                id_air_sim_type = item.id_air_sim_type,
                                checked_date = item.checked_date,
                                expired_date = item.expired_date,
                                ppc_pic = item.ppc_pic,
                                is_active = true,
                                is_history = true,
                                created_by = User.Identity.Name,
                                created_date = DateTime.Now,
                                updated_by = User.Identity.Name,
                                updated_date = DateTime.Now,
                            });
                        }
                    }

                    if (model.TrxLicInstrumentRatingViewModel != null)
                    {
                        foreach (var item in model.TrxLicInstrumentRatingViewModel)
                        {
                            // A row is saved only with a checked date, a non-empty air or sim type
                            // and an expiry date, so a blank placeholder row left empty is
                            // dropped.
                            if (item.checked_date != null && item.id_air_sim_type != null && item.id_air_sim_type != "" && item.expired_date != null)
                            {
                                bool bool_flag_lic_ins_rating;
                                // Only the exact string "TRUE" gives true. "true", null or
                                // anything else gives false.
                                bool_flag_lic_ins_rating = item.is_history_value == "TRUE" ? true : false;
                                db.t_trx_lic_instrument_rating.Add(new t_trx_lic_instrument_rating
                                {
                                    id_trx_lic_instrument_rating = Guid.NewGuid().ToString().ToUpper(),
                                    id_trx_license = id_trx_license,
                                    id_air_sim_type = item.id_air_sim_type,
                                    checked_date = item.checked_date,
                                    expired_date = item.expired_date,
                                    is_active = true,
                                    is_history = bool_flag_lic_ins_rating,
                                    created_by = User.Identity.Name,
                                    created_date = DateTime.Now,
                                    updated_by = User.Identity.Name,
                                    updated_date = DateTime.Now
                                });
                            }
                        }
                    }

                    if (model.TrxLicAircraftTypeRatingViewModel != null)
                    {
                        foreach (var item in model.TrxLicAircraftTypeRatingViewModel)
                        {
                            // History is set from whether the row already had an id. The row is
                            // saved only with an issue date and a non-empty type rating id.
                            is_history = (item.id_trx_type_rating == null ? false : true);
                            if (item.issued_date != null && (item.id_type_rating != null && item.id_type_rating != ""))
                            {
                                db.t_trx_lic_aircraft_type_rating.Add(new t_trx_lic_aircraft_type_rating
                                {
                                    id_trx_type_rating = Guid.NewGuid().ToString().ToUpper(),
                                    id_trx_license = id_trx_license,
                                    id_type_rating = item.id_type_rating,
                                    type_rating_name = item.type_rating_name,
                                    issued_date = item.issued_date,
                                    is_history = is_history,
                                    is_active = true,
                                    created_by = User.Identity.Name,
                                    created_date = DateTime.Now,
                                    updated_by = User.Identity.Name,
                                    updated_date = DateTime.Now
                                });
                            }
                        }
                    }

                    // The loop runs once per key in Request.Files, not once per document in the
                    // list. i indexes both the upload key and MstDocUploadViewModel.
                    var i = 0;
                    foreach (string file in Request.Files)
                    {
                        // The first pass reads "[0].File", the second "[1].File", and so on.
                        var upload_file = Request.Files[@"[" + i + "].File"];
                        // When no upload matches the index, the row below is still added with
                        // whatever the posted model holds.
                        if (upload_file != null)
                        {
                            model.MstDocUploadViewModel[i].doc_file_name = upload_file.FileName;

                            using (var reader = new System.IO.BinaryReader(upload_file.InputStream))
                            {
                                // The extension is taken from the file name, so "scan.pdf" gives
                                // ".pdf".
                                model.MstDocUploadViewModel[i].doc_file_extension = System.IO.Path.GetExtension(model.MstDocUploadViewModel[i].doc_file_name);
                                // Reads ContentLength bytes from the upload stream.
                                model.MstDocUploadViewModel[i].doc_file_data = reader.ReadBytes((int)upload_file.ContentLength);
                            }
                        }

                        // doc_file_size comes from the posted model, not from the upload.
                        // is_satisfied starts null, and Revise replaces a file only when this flag
                        // is false.
                        db.t_trx_uploaded_document.Add(new t_trx_uploaded_document
                        {
                            id_trx_uploaded_doc = Guid.NewGuid().ToString().ToUpper(),
                            id_trx_license = id_trx_license,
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

                        i += 1;
                    }

                    String strMessage = "";
                    try
                    {
                        // Every row queued above is committed in one call.
                        db.SaveChanges();
                    }
                    catch (Exception ex)
                    {
                        strMessage = ex.Message;
                        // The exception message is captured before the exception is rethrown with
                        // its original stack trace, so the caller sees the failure.
                        throw;
                    }                    
                }
            }

            // Reached after a successful save and also when ModelState is invalid.
            return RedirectToAction("Index", "Home");
        }
    }
}
