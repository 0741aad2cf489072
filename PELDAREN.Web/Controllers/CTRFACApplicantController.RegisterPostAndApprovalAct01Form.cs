/*
 * Handles two steps of a license application: the POST of the registration form and the loading of
 * the first approval screen. Register turns the posted view model into one draft license row plus
 * its child rows and uploaded documents, all keyed by one freshly generated license id, and saves
 * them together. If validation or saving fails, it redisplays the form.
 * GetLicenseCTRFACDetailBySnAndId reads a stored license and everything linked to it back into an
 * approval view model. ApprovalAct01 calls it to render the shared "Approval" view for activity
 * ACT01.
 */
using PELDAREN.DAL;
using PELDAREN.Helpers;
using PELDAREN.Models;
using PELDAREN.ViewModels;
using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.IO;

namespace PELDAREN.Web.Controllers
{
    public partial class CTRFACApplicantController : Controller
    {
        /// <summary>
        /// Creates a new draft license from the posted form, together with its medical certificate,
        /// rating and training rows and uploaded files. On success it redirects to the home page.
        /// Otherwise it returns the same form with the errors and a rebuilt rating dropdown.
        /// </summary>
        [CustomAuthorize]
        [HttpPost]
        [AcceptVerbs(HttpVerbs.Post)]
        [ValidateAntiForgeryToken]
        public ActionResult Register(CTRFACRegisterFormViewModel model)
        {
            // When validation fails, nothing is written. Control drops to the dropdown rebuild at
            // the end and the form is shown again with the posted values.
            if (ModelState.IsValid)
            {
                // The rows below are only added to the context here. None of them reaches the
                // database until the single SaveChanges call near the end, so an exception before
                // that point leaves nothing stored.
                using (DbEntities db = new DbEntities())
                {

                    // This upper-case GUID string is the new license key. Every child row below
                    // uses it as id_trx_license, so it has to be generated before any of them is
                    // added.
                    string new_id_trx_license = Guid.NewGuid().ToString().ToUpper();
                    // The license starts as a draft in workflow status NEW. Radio phone and notes
                    // are empty, and flying hours are zero. The license number is the only field
                    // taken from the nested license view model.
                    db.t_trx_license.Add(new t_trx_license
                    {
                        id_trx_license = new_id_trx_license,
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

                    //TrLicenseHis
                    db.t_trx_license_his.Add(new t_trx_license_his
                    {
                        id_trx_license_his = Guid.NewGuid(),
                        id_trx_license = new_id_trx_license,//change becase FK column
                        id_trx_license_old = model.id_mst_license,
                        is_active = true,
                        created_by = User.Identity.Name,
                        created_date = DateTime.Now,
                        updated_by = User.Identity.Name,
                        updated_date = DateTime.Now
                    });

                    //TrLicMedicalCertificate
                    db.t_trx_lic_medical_certificate.Add(new t_trx_lic_medical_certificate
                    {
                        id_trx_lic_med_certi = Guid.NewGuid().ToString().ToUpper(),
                        id_trx_license = new_id_trx_license,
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

                    //TrLicAircraftRating
                    bool isHistory = default(bool);
                    // These first three lists are enumerated without a null check. Unlike the
                    // later sections, the posted form has to supply them, even if they are empty.
                    var TrxLicAircraftTypeRatingList = model.TrxLicAircraftTypeRatingViewModel;
                    foreach (var l in TrxLicAircraftTypeRatingList)
                    {
                        // is_history only records whether the posted row already carried an id.
                        // For example, a row posted with id "X" is stored with is_history = true,
                        // and a row with an empty or null id gets false. Either way the stored row
                        // always gets a brand-new key, so the posted id is used only for this
                        // flag.
                        isHistory = string.IsNullOrEmpty(l.id_trx_type_rating) ? false : true;

                        // Each posted type-rating row becomes a new row linked to the new license.
                        // Its rating id, name and issued date are copied from the form.
                        db.t_trx_lic_aircraft_type_rating.Add(new t_trx_lic_aircraft_type_rating
                        {
                            id_trx_type_rating = Guid.NewGuid().ToString().ToUpper(),
                            id_trx_license = new_id_trx_license,
                            id_type_rating = l.id_type_rating,
                            type_rating_name = l.type_rating_name,
                            issued_date = l.issued_date,
                            is_history = isHistory,
                            is_active = true,
                            created_by = User.Identity.Name,
                            created_date = DateTime.Now,
                            updated_by = User.Identity.Name,
                            updated_date = DateTime.Now
                        });
                    }

                    //TrLicCompetencyCheck
                    var TrxLicCompetencyCheckList = model.TrxLicCompetencyCheckViewModel;
                    // Same pattern as the type ratings. Note that the rating id goes into the
                    // column named id_ratting.
                    foreach (var l in TrxLicCompetencyCheckList)
                    {
                        // The flag is true exactly when the posted competency-check row had a
                        // non-empty id.
                        isHistory = string.IsNullOrEmpty(l.id_trx_lic_competency_check) ? false : true;

                        // Checked and expiry dates are copied unchanged. No date-range check is
                        // made here.
                        db.t_trx_lic_competency_check.Add(new t_trx_lic_competency_check
                        {
                            id_trx_lic_competency_check = Guid.NewGuid().ToString().ToUpper(),
                            id_trx_license = new_id_trx_license,
                            id_ratting = l.id_rating,
                            rating = l.rating,
                            checked_date = l.checked_date,
                            expired_date = l.expired_date,
                            is_history = isHistory,
                            is_active = true,
                            created_by = User.Identity.Name,
                            created_date = DateTime.Now,
                            updated_by = User.Identity.Name,
                            updated_date = DateTime.Now
                        });
                    }

                    //TrLicRecurrentTypeOfAircraft
                    var TrxLicRecurrentTypeOfAircraftList = model.TrxLicRecurrentTypeOfAircraftViewModel;
                    // Recurrent type-of-aircraft rows follow the same copy pattern, with their own
                    // rating id, rating, checked date and expiry date.
                    foreach (var l in TrxLicRecurrentTypeOfAircraftList)
                    {
                        // The flag comes from id_trx_recurrent_type in the same way as in the
                        // earlier sections.
                        isHistory = string.IsNullOrEmpty(l.id_trx_recurrent_type) ? false : true;

                        // Each row gets a new upper-case GUID key and points at the new license.
                        db.t_trx_lic_recurrent_type_of_aircraft.Add(new t_trx_lic_recurrent_type_of_aircraft
                        {
                            id_trx_recurrent_type = Guid.NewGuid().ToString().ToUpper(),
                            id_trx_license = new_id_trx_license,
                            id_rating = l.id_rating,
                            rating = l.rating,
                            checked_date = l.checked_date,
                            expired_date = l.expired_date,
                            is_history = isHistory,
                            is_active = true,
                            created_by = User.Identity.Name,
                            created_date = DateTime.Now,
                            updated_by = User.Identity.Name,
                            updated_date = DateTime.Now
                        });

                    }

                    //TrLicCrewEmergencyTraining
                    if (model.TrxLicCrewEmergencyTrainingViewModel != null)
                    {
                        // This section and the next three are skipped when their list is null. An
                        // absent section in the form therefore adds no rows.
                        var TrxLicCrewEmergencyTrainingList = model.TrxLicCrewEmergencyTrainingViewModel;
                        // Only the recurrent and expiry dates of each emergency-training row are
                        // stored.
                        foreach (var l in TrxLicCrewEmergencyTrainingList)
                        {
                            // The flag is true when the posted row had an
                            // id_trx_emergency_training value.
                            isHistory = string.IsNullOrEmpty(l.id_trx_emergency_training) ? false : true;

                            // Each row gets a new upper-case GUID key.
                            db.t_trx_lic_crew_emergency_training.Add(new t_trx_lic_crew_emergency_training
                            {
                                id_trx_emergency_training = Guid.NewGuid().ToString().ToUpper(),
                                id_trx_license = new_id_trx_license,
                                recurrent_date = l.recurrent_date,
                                expired_date = l.expired_date,
                                is_history = isHistory,
                                is_active = true,
                                created_by = User.Identity.Name,
                                created_date = DateTime.Now,
                                updated_by = User.Identity.Name,
                                updated_date = DateTime.Now
                            });
                        }
                    }

                    //TrLicAviationSecurity
                    if (model.TrxLicAviationSecurityViewModel != null)
                    {
                        // Aviation security rows carry only recurrent and expiry dates.
                        var TrxLicAviationSecurityList = model.TrxLicAviationSecurityViewModel;
                        // One stored row is added per posted row.
                        foreach (var l in TrxLicAviationSecurityList)
                        {
                            // The flag is derived from id_trx_aviation_security.
                            isHistory = string.IsNullOrEmpty(l.id_trx_aviation_security) ? false : true;

                            // The key here is Guid.NewGuid().ToString() without ToUpper, so it is
                            // stored in lower case, unlike most keys in this method.
                            db.t_trx_lic_aviation_security.Add(new t_trx_lic_aviation_security
                            {
                                id_trx_aviation_security = Guid.NewGuid().ToString(),
                                id_trx_license = new_id_trx_license,
                                recurrent_date = l.recurrent_date,
                                expired_date = l.expired_date,
                                is_history = isHistory,
                                is_active = true,
                                created_by = User.Identity.Name,
                                created_date = DateTime.Now,
                                updated_by = User.Identity.Name,
                                updated_date = DateTime.Now
                            });
                        }
                    }

                    //TrLicDangerousGoods
                    if (model.TrxLicDangerousGoodsViewModel != null)
                    {
                        // Dangerous-goods rows follow the same null-guarded pattern.
                        var TrxLicDangerousGoodsList = model.TrxLicDangerousGoodsViewModel;
                        // One stored row is added per posted row.
                        foreach (var l in TrxLicDangerousGoodsList)
                        {
                            // The flag is derived from id_trx_dangerous_goods.
                            isHistory = string.IsNullOrEmpty(l.id_trx_dangerous_goods) ? false : true;

                            // Each row gets a new upper-case GUID key.
                            db.t_trx_lic_dangerous_goods.Add(new t_trx_lic_dangerous_goods
                            {
                                id_trx_dangerous_goods = Guid.NewGuid().ToString().ToUpper(),
                                id_trx_license = new_id_trx_license,
                                recurrent_date = l.recurrent_date,
                                expired_date = l.expired_date,
                                is_history = isHistory,
                                is_active = true,
                                created_by = User.Identity.Name,
                                created_date = DateTime.Now,
                                updated_by = User.Identity.Name,
                                updated_date = DateTime.Now
                            });
                        }
                    }

                    //TrLicCrewResourceManagement
                    if (model.TrxLicCrewResourceManagementViewModel != null)
                    {
                        // Crew resource management rows follow the same null-guarded pattern.
                        var TrxLicCrewResourceManagementList = model.TrxLicCrewResourceManagementViewModel;
                        // One stored row is added per posted row.
                        foreach (  var l in  TrxLicCrewResourceManagementList)
                        {
                            // The flag is derived from id_trx_crew_rsc_mgt.
                            isHistory = string.IsNullOrEmpty(l.id_trx_crew_rsc_mgt) ? false : true;

                            // As with aviation security, this key is not upper-cased.
                            db.t_trx_lic_crew_resource_management.Add(new t_trx_lic_crew_resource_management
                            {
                                id_trx_crew_rsc_mgt = Guid.NewGuid().ToString(),
                                id_trx_license = new_id_trx_license,
                                recurrent_date = l.recurrent_date,
                                expired_date = l.expired_date,
                                is_history = isHistory,
                                is_active = true,
                                created_by = User.Identity.Name,
                                created_date = DateTime.Now,
                                updated_by = User.Identity.Name,
                                updated_date = DateTime.Now
                            });
                        }
                    }

                    //TrUploadedFile
                    int nFile = 0;
                    // nFile is the position of the current file among the posted file fields. The
                    // file at position n is described by MstDocUploadViewModel[n], so that list
                    // needs at least as many entries as there are file fields.
                    HttpPostedFileBase f;
                    //Loop for every file the user has uploaded:
                    foreach (string file in Request.Files)
                    {
                        // Enumerating Request.Files yields the field names, and this lookup turns
                        // each name into the posted file.
                        f = Request.Files[file];
                        // A null entry adds no document, but its position is still counted below.
                        if (f != null)
                        {
                            //Save the file
                            model.MstDocUploadViewModel[nFile].doc_file_name = f.FileName;
                            // The whole upload is read into memory. The bytes are then kept both
                            // on the view model and in the row added below.
                            BinaryReader br = new BinaryReader(f.InputStream);  

                            // try/finally makes sure the reader is disposed even if the read
                            // throws. Disposing a BinaryReader also closes the upload stream it
                            // wraps.
                            try
                            {
                                // The extension comes from the client-supplied file name. For
                                // "scan.pdf" it is ".pdf", and a name without a dot gives an empty
                                // string.
                                model.MstDocUploadViewModel[nFile].doc_file_extension = Path.GetExtension(model.MstDocUploadViewModel[nFile].doc_file_name);
                                // ReadBytes returns up to ContentLength bytes. It returns fewer
                                // only if the stream ends early.
                                model.MstDocUploadViewModel[nFile].doc_file_data = br.ReadBytes(f.ContentLength);
                            }
                            finally
                            {
                                // The cast calls Dispose through IDisposable. The null test cannot
                                // be false, because br was assigned by a constructor.
                                if (br != null) { ((IDisposable)br).Dispose(); }
                            }

                            // The document category comes from the form entry at the same
                            // position. doc_file_size is copied from that entry as posted, not
                            // measured from the upload. Each document starts with is_satisfied =
                            // false.
                            db.t_trx_uploaded_document.Add(new t_trx_uploaded_document
                            {
                                id_trx_uploaded_doc = Guid.NewGuid().ToString().ToUpper(),
                                id_trx_license = new_id_trx_license,
                                id_doc_category = model.MstDocUploadViewModel[nFile].id_doc_category,
                                doc_file_name = model.MstDocUploadViewModel[nFile].doc_file_name,
                                doc_file_extension = model.MstDocUploadViewModel[nFile].doc_file_extension,
                                doc_file_data = model.MstDocUploadViewModel[nFile].doc_file_data,
                                doc_file_size = model.MstDocUploadViewModel[nFile].doc_file_size,
                                is_satisfied = false,
                                is_active = true,
                                created_by = User.Identity.Name,
                                created_date = DateTime.Now,
                                updated_by = User.Identity.Name,
                                updated_date = DateTime.Now
                            });
                        }
                        // The counter advances even for null files, which keeps positions aligned
                        // with MstDocUploadViewModel.
                        nFile = nFile + 1;
                    }

                    // msg holds the exception text so it can be shown as a form-level error.
                    var msg = "";
                    // Any exception from saving is caught here and shown to the user instead of
                    // propagating.
                    try
                    {
                        // All the rows added above are written by this single call.
                        db.SaveChanges();
                        // The redirect happens only after a successful save.
                        return RedirectToAction("Index", "Home");
                    }
                    catch (Exception ex)
                    {
                        // Only the top-level exception message is used. Inner exception details
                        // are not shown.
                        msg = ex.Message.ToString();
                        // The empty key attaches the error to the model as a whole rather than to
                        // any one field.
                        ModelState.AddModelError("", msg);
                    }



                }
            }
            // ViewBag values do not survive a post. The rating dropdown therefore has to be
            // rebuilt on every path that redisplays the form: an invalid model or a failed save.
            ViewBag.ratingdrop = new SelectList(MstLicAircraftTypeRattingDAL.GetMasterAircraftRatingList(), "id_mst_aircraft_type", "aircraft_type");
            // The posted model goes back to the view, including any file bytes already read into
            // it.
            return View(model);
        }

        /// <summary>
        /// Builds the approval view model for one license and workflow item. It also sets ViewBag
        /// and ViewData entries as a side effect, so the calling action must render a view that
        /// reads them.
        /// </summary>
        private CTRFACApprovalViewModel GetLicenseCTRFACDetailBySnAndId(string sn, string id_trx_license)
        {
            // The license is fetched before everything else because the applicant and SOP-type
            // lookups below read fields from it.
            CTRFACApprovalViewModel t = new CTRFACApprovalViewModel();
            // Loads the stored license record that the rest of this method builds on.
            t.TrxLicenseViewModel = TrxLicenseDAL.GetTrxLicenseById(id_trx_license);
            // The applicant is found through the license's id_applicant, so this line has to
            // follow the license load.
            t.Applicant = MstApplicantDAL.GetApplicantById(t.TrxLicenseViewModel.id_applicant);

            // The Position / PIC dropdown takes its items from lookup group "Position / PIC" and
            // uses lookup_value as both the stored value and the displayed text.
            ViewBag.PositionOrPIC = new SelectList(MstLookupDAL.GetLookupListByGroup("Position / PIC"), "lookup_value", "lookup_value");

            // The medical certificate and every child list after it are loaded by the same license
            // id.
            t.TrxLicMedicalCertificateViewModel = TrxLicMedicalCertificateDAL.GetTrxLicMedicalCertificateByLicenseId(id_trx_license);
            // Loads the aircraft type ratings stored for this license.
            t.TrxLicAircraftTypeRatingViewModel = TrxLicAircraftTypeRatingDAL.GetListTrxLicAircraftTypeRatingByLicenseId(id_trx_license);
            // Loads the competency checks stored for this license.
            t.TrxLicCompetencyCheckViewModel = TrxLicCompetencyCheckDAL.GetListTrxLicCompetencyCheckByLicenseId(id_trx_license);
            // Loads the recurrent type-of-aircraft rows stored for this license.
            t.TrxLicRecurrentTypeOfAircraftViewModel = TrxLicRecurrentTypeOfAircraftDAL.GetListTrxLicRecurrentTypeOfAircraftByLicenseId(id_trx_license);
            // Loads the crew emergency training rows stored for this license.
            t.TrxLicCrewEmergencyTrainingViewModel = TrxLicCrewEmergencyTrainingDAL.GetListTrxLicCrewEmergencyTrainingByLicenseId(id_trx_license);
            // Loads the aviation security rows stored for this license.
            t.TrxLicAviationSecurityViewModel = TrxLicAviationSecurityDAL.GetListTrxLicAviationSecurityByLicenseId(id_trx_license);
            // Loads the dangerous goods rows stored for this license.
            t.TrxLicDangerousGoodsViewModel = TrxLicDangerousGoodsDAL.GetListTrxLicDangerousGoodsByLicenseId(id_trx_license);
            // Loads the crew resource management rows stored for this license.
            t.TrxLicCrewResourceManagementViewModel = TrxLicCrewResourceManagementDAL.GetListTrxLicCrewResourceManagementByLicenseId(id_trx_license);
            // License notes are loaded by license id as well.
            t.TrxLicenseNotesViewModel = TrxLicenseNotesDAL.GetListTrxLicenseNotesByLicenseId(id_trx_license);

            // The workflow record is the only item here looked up by sn instead of by license id.
            t.TrxWfViewModel = TrxWfDAL.GetTrxWfBySn(sn);

            //Load license SKILL01 date from list
            var mpSkillLessTimeModel = MstMappingSkillLessTimeDAL.GetMinDateBySopTypeAndSkill(t.TrxLicenseViewModel.id_sop_type, "SKILL01");
            // Each skill code gets its own result from the same lookup for the license's SOP type.
            // The result is stored under a ViewData key equal to the code, so the view reads
            // "SKILL01" for SKILL01.
            ViewData["SKILL01"] = mpSkillLessTimeModel;
            // Same lookup for SKILL05.
            mpSkillLessTimeModel = MstMappingSkillLessTimeDAL.GetMinDateBySopTypeAndSkill(t.TrxLicenseViewModel.id_sop_type, "SKILL05");
            // Stored under the key "SKILL05".
            ViewData["SKILL05"] = mpSkillLessTimeModel;
            // Same lookup for SKILL06.
            mpSkillLessTimeModel = MstMappingSkillLessTimeDAL.GetMinDateBySopTypeAndSkill(t.TrxLicenseViewModel.id_sop_type, "SKILL06");
            // Stored under the key "SKILL06".
            ViewData["SKILL06"] = mpSkillLessTimeModel;
            // Same lookup for SKILL07.
            mpSkillLessTimeModel = MstMappingSkillLessTimeDAL.GetMinDateBySopTypeAndSkill(t.TrxLicenseViewModel.id_sop_type, "SKILL07");
            // Stored under the key "SKILL07".
            ViewData["SKILL07"] = mpSkillLessTimeModel;

                // Loads the uploaded documents for this license through the DAL's joined query.
                t.MstDocUploadViewModel = TrxUploadedDocumentDAL.GetListTrxUploadedDocumentByLicenseIdWithJoin(id_trx_license);
                // The upload sub-form model carries only the license id and number, which it takes
                // from the license loaded above.
                t.TrxLicenseUploadViewModel = new TrxLicenseUploadViewModel
                {
                    id_trx_license = id_trx_license,
                    license_no = t.TrxLicenseViewModel.license_no
                };

            // The license number is also put in the ViewBag, separately from the model.
            ViewBag.license_no = t.TrxLicenseViewModel.license_no;

            // Returns the filled model. The ViewBag and ViewData entries set above stay on this
            // controller instance for the view.
            return t;
        }

        /// <summary>
        /// Shows approval step ACT01 for one workflow item and its license. Unlike Register, it has
        /// no HttpPost attribute.
        /// </summary>
        [CustomAuthorize]
        public ActionResult ApprovalAct01(string p_sn, string p_id_trx_license)
        {
            // These ViewBag flags and the activity id are set before the model is loaded. The
            // helper below adds further ViewBag and ViewData entries alongside them.
            ViewBag.Logs = true;
            ViewBag.UploadDocumentForm = true;
            ViewBag.activity_id = "ACT01";
            // The view's workflow action choices come from GetWFActions with the arguments true,
            // false, true.
            ViewBag.WFActions = WorkflowAction.GetWFActions(true, false, true);
            // The aircraft-or-simulator dropdown stores id_lookup and displays lookup_value.
            ViewBag.AircraftOrSIM = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");

            // Loads the license and its related data, and fills the remaining ViewBag and ViewData
            // entries.
            var t = GetLicenseCTRFACDetailBySnAndId(p_sn, p_id_trx_license);
            // The model's activity name is set to the same ACT01 value as ViewBag.activity_id.
            t.wf_activity_name = "ACT01";

            //Collection For Dropdown Rating
            ViewBag.ratingdrop = new SelectList(MstLicAircraftTypeRattingDAL.GetMasterAircraftRatingList(), "id_mst_aircraft_type", "aircraft_type");
            // The view is named explicitly, so this action renders "Approval" rather than a view
            // named after ApprovalAct01.
            return View("Approval", t);
        }
    }
}
