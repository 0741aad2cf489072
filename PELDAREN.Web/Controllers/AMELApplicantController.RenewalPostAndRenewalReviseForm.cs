/*
 * Handles the renewal and revision flow for AMEL licences, plus the form data for an initial
 * application. The POST Renewal action stages a new draft licence transaction, a history row
 * linking it to the licence being renewed, training rows and uploaded-document rows on one
 * context, then commits them together. If validation fails, it instead rebuilds the old-licence
 * dropdown and redisplays the form. GetDataAMELInitialByIdMstLicense reads theory items and
 * flying-privilege requirements for a master licence into an AMELFormViewModel for the AMELInitial
 * view. RenewalRevise loads an existing renewal through GetLicenseAMELRenewalDetailBySnAndId and
 * shows it in the AMELRenewal view.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.IO;
using System.Linq;
using System.Web.Mvc;
using PELDAREN.Models;
using PELDAREN.ViewModels;
using PELDAREN.Helpers;
using System.Threading.Tasks;

namespace PELDAREN.Web.Controllers
{
    public partial class AMELApplicantController : Controller
    {

        #region Renewal
        /// <summary>
        /// Accepts only POST requests that carry a valid anti-forgery token, and is guarded by the
        /// CustomAuthorize filter.
        /// </summary>
        [CustomAuthorize]
        [ValidateAntiForgeryToken]
        [HttpPost]
        [AcceptVerbs(HttpVerbs.Post)]
        public ActionResult Renewal(AMELFormViewModel model)
        {
            var register_data = TempData["register_data"] as AMELFormViewModel;
            
            // Entities are written only when model binding and validation succeed; otherwise the
            // else branch redisplays the form with the same model.
            if(ModelState.IsValid)
            {
                // Every row below is added to this one context and committed by the single
                // SaveChanges call at the end. So a failure leaves none of the licence, history,
                // training or document rows written.
                using (var context = new DbEntities())
                {
                    //Generate GUID Trx_License
                    var license_guid = Guid.NewGuid().ToString().ToUpper();
                    // Copies the licence number from the master licence that was picked as the one
                    // being renewed. It stays null when no master row matches, and is stored that
                    // way on the new transaction.
                    var license_no = context.t_mst_license.Where(a => a.id_mst_license == model.amel_license_no).Select(a => a.license_no).FirstOrDefault();

                    
                    //Save data Lisense
                    context.t_trx_license.Add(new t_trx_license
                    {
                        id_trx_license = license_guid,
                        id_license_category = model.TrxLicenseViewModel.id_license_category,
                        id_license_type = model.TrxLicenseViewModel.id_license_type,
                        id_sop_type = model.TrxLicenseViewModel.id_sop_type,
                        id_applicant = model.TrxLicenseViewModel.id_applicant,
                        aircraft_type_rating = model.TrxLicenseViewModel.aircraft_type_rating,
                        radio_phone_no = "",
                        total_flying_hours = model.TrxLicenseViewModel.total_flying_hours,
                        license_no = license_no,
                        notes = model.TrxLicenseViewModel.notes,
                        id_wf_status = WorkflowStatus.NEW,
                        is_draft = true,
                        is_active = true,
                        created_by = User.Identity.Name,
                        created_date = System.DateTime.Now,
                        updated_by = User.Identity.Name,
                        updated_date = System.DateTime.Now
                    });

                    //Save Data Trx License History
                    context.t_trx_license_his.Add(new t_trx_license_his
                    {
                        id_trx_license_his = Guid.NewGuid(),
                        id_trx_license = license_guid,
                        id_trx_license_old = model.amel_license_no,
                        is_active = true,
                        created_by = User.Identity.Name,
                        created_date = System.DateTime.Now,
                        updated_by = User.Identity.Name,
                        updated_date = System.DateTime.Now
                    });

                    //Save data Basic Knowladge, Training, Prior-Experience Course
                    bool status_history = false;
                    // Basic-knowledge rows are saved without the non-empty field check used for
                    // the aircraft-type and recurrent lists, so blank rows in this list are kept.
                    if (model.BasicKnowladgeTraining != null)
                    {
                        foreach (var BasicKnowlogde in model.BasicKnowladgeTraining)
                        {
                            // A posted row that already carries an id came from an earlier record
                            // and is flagged as history. A row typed in fresh has a null id and
                            // gets false. The new row always receives a fresh GUID either way.
                            status_history = BasicKnowlogde.id_trx_exam_basic_training == null ? false : true;

                            context.t_trx_lic_exam_basic_training.Add(new t_trx_lic_exam_basic_training
                            {
                                id_trx_exam_basic_training = Guid.NewGuid().ToString().ToUpper(),
                                id_trx_license = license_guid,
                                id_type_basic_training = ExamTrainingType.BasicKnowladge,
                                name_of_school = BasicKnowlogde.name_of_school,
                                place_of_school = BasicKnowlogde.place_of_school,
                                duration_training = BasicKnowlogde.duration_training,
                                year_training = BasicKnowlogde.year_training,
                                result_training = BasicKnowlogde.result_training,
                                is_history = status_history,
                                is_active = true,
                                created_by = User.Identity.Name,
                                created_date = System.DateTime.Now,
                                updated_by = User.Identity.Name,
                                updated_date = System.DateTime.Now
                            });
                        }
                    }

                    //Save data Advanced Knowladge, Training, Prior-Experience Course
                    if(model.AircraftTypeRatingTraining != null)
                    {
                        foreach (var AircraftTyp in model.AircraftTypeRatingTraining)
                        {
                            // An aircraft-type row is saved only when all five text fields are
                            // non-null and non-empty. For example, a row with a blank
                            // year_training is dropped silently.
                            if (AircraftTyp.name_of_school != null && AircraftTyp.name_of_school != "" &&
                                AircraftTyp.place_of_school != null && AircraftTyp.place_of_school != "" &&
                                AircraftTyp.duration_training != null && AircraftTyp.duration_training != "" &&
                                AircraftTyp.year_training != null && AircraftTyp.year_training != "" &&
                                AircraftTyp.result_training != null && AircraftTyp.result_training != "")
                            {
                                // Same history rule as the basic-knowledge rows: an existing id
                                // means the training came from a previous record.
                                status_history = AircraftTyp.id_trx_exam_basic_training == null ? false : true;

                                context.t_trx_lic_exam_basic_training.Add(new t_trx_lic_exam_basic_training
                                {
                                    id_trx_exam_basic_training = Guid.NewGuid().ToString().ToUpper(),
                                    id_trx_license = license_guid,
                                    id_type_basic_training = ExamTrainingType.AricraftType,
                                    name_of_school = AircraftTyp.name_of_school,
                                    place_of_school = AircraftTyp.place_of_school,
                                    duration_training = AircraftTyp.duration_training,
                                    year_training = AircraftTyp.year_training,
                                    result_training = AircraftTyp.result_training,
                                    is_history = status_history,
                                    is_active = true,
                                    created_by = User.Identity.Name,
                                    created_date = System.DateTime.Now,
                                    updated_by = User.Identity.Name,
                                    updated_date = System.DateTime.Now
                                });
                            }
                        }
                    }
                    
                    //Save data Recurrent, Training, Prior-Experience Course
                    if(model.RecurrentTraining != null)
                    {
                        foreach (var Recurrent in model.RecurrentTraining)
                        {
                            // Same five-field completeness check as the aircraft-type rows;
                            // incomplete recurrent rows are skipped.
                            if (Recurrent.name_of_school != null && Recurrent.name_of_school != "" &&
                                Recurrent.place_of_school != null && Recurrent.place_of_school != "" &&
                                Recurrent.duration_training != null && Recurrent.duration_training != "" &&
                                Recurrent.year_training != null && Recurrent.year_training != "" &&
                                Recurrent.result_training != null && Recurrent.result_training != "")
                            {
                                // Recomputed for each row because status_history is shared across
                                // all three training loops.
                                status_history = Recurrent.id_trx_exam_basic_training == null ? false : true;

                                context.t_trx_lic_exam_basic_training.Add(new t_trx_lic_exam_basic_training
                                {
                                    id_trx_exam_basic_training = Guid.NewGuid().ToString().ToUpper(),
                                    id_trx_license = license_guid,
                                    id_type_basic_training = ExamTrainingType.Recurrent,
                                    name_of_school = Recurrent.name_of_school,
                                    place_of_school = Recurrent.place_of_school,
                                    duration_training = Recurrent.duration_training,
                                    year_training = Recurrent.year_training,
                                    result_training = Recurrent.result_training,
                                    is_history = status_history,
                                    is_active = true,
                                    created_by = User.Identity.Name,
                                    created_date = System.DateTime.Now,
                                    updated_by = User.Identity.Name,
                                    updated_date = System.DateTime.Now
                                });
                            }
                        }
                    }
                    
                    //Upload Image / File
                    int _int = 0;
                    // One uploaded-document row is created per view-model entry, whether or not a
                    // file was posted for it.
                    foreach (var item in model.MstDocUploadViewModel)
                    {
                        // Files are looked up by position, so entry 0 reads the field "[0].File",
                        // entry 1 reads "[1].File", and so on. The _int counter must stay in step
                        // with the list order for each file to land on the right document
                        // category.
                        var upload_file = Request.Files["[" + _int + "].File"];
                        // When no file came in for this index, the entry keeps whatever file name,
                        // extension and data were posted with the model.
                        if (upload_file != null)
                        {
                            model.MstDocUploadViewModel[_int].doc_file_name = upload_file.FileName;
                            using (var reader = new BinaryReader(upload_file.InputStream))
                            {
                                // The extension comes from the client-supplied file name, for
                                // example "scan.pdf" gives ".pdf".
                                model.MstDocUploadViewModel[_int].doc_file_extension = System.IO.Path.GetExtension(model.MstDocUploadViewModel[_int].doc_file_name);
                                // Reads exactly ContentLength bytes from the upload stream into
                                // memory for storage in the database row.
                                model.MstDocUploadViewModel[_int].doc_file_data = reader.ReadBytes(upload_file.ContentLength);
                            }
                        }

                        // doc_file_size and is_satisfied are taken from the posted model, not
                        // measured from the uploaded file.
                        var archievement_license = new t_trx_uploaded_document
                        {
                            id_trx_uploaded_doc = Guid.NewGuid().ToString().ToUpper(),
                            id_trx_license = license_guid,
                            id_doc_category = model.MstDocUploadViewModel[_int].id_doc_category,
                            doc_file_name = model.MstDocUploadViewModel[_int].doc_file_name,
                            doc_file_extension = model.MstDocUploadViewModel[_int].doc_file_extension,
                            doc_file_data = model.MstDocUploadViewModel[_int].doc_file_data,
                            doc_file_size = model.MstDocUploadViewModel[_int].doc_file_size,
                            is_satisfied = model.MstDocUploadViewModel[_int].is_satisfied,
                            is_active = true,
                            created_by = User.Identity.Name,
                            created_date = System.DateTime.Now,
                            updated_by = User.Identity.Name,
                            updated_date = System.DateTime.Now
                        };

                        // Added to the context only; nothing is written until SaveChanges below.
                        context.t_trx_uploaded_document.Add(archievement_license);

                        // Advances the index used both for the Request.Files key and for the list
                        // element.
                        _int++;
                    }

                    try
                    {
                        // Any exception while saving is turned into a 404 response, and nothing
                        // from this request is persisted.
                        context.SaveChanges();
                    }
                    catch (Exception) { return HttpNotFound(); }
                }
            }
            else
            {
                // The dropdown of renewable licences is not posted back, so it is rebuilt from the
                // applicant and SOP type before redisplaying the form.
                ViewBag.amel_license_no = new SelectList(PELDAREN.DAL.MstLicenseDAL.GetOldLicenseRenewalByIdApplicanAndSopType(model.TrxLicenseViewModel.id_applicant, model.TrxLicenseViewModel.id_sop_type), "id_lookup", "lookup_value");
                return View(model);
            }

            // Reached only after a successful save; follows the post with a redirect to the home
            // page.
            return RedirectToAction("Index", "Home");
        }
        #endregion

        #region Applicant AMEL Initial 

        /// <summary>
        /// Builds the initial-application form for one master licence and applicant. Theory items
        /// and flying-privilege conditions are read from that licence's master tables. The model is
        /// rendered with the AMELInitial view instead of a view named after this action.
        /// </summary>
        public async Task<ActionResult> GetDataAMELInitialByIdMstLicense(string id_mst_license, string id_applicant)
        {
            using (var db = new DbEntities())
            {
                var viewmodel = new AMELFormViewModel();
                // Keeps the selected master licence id on the model so the form can post it back.
                viewmodel.amel_license_no = id_mst_license;
                // Null when no master licence matches the id.
                viewmodel.license_no = db.t_mst_license.Where(a => a.id_mst_license == id_mst_license).Select(a => a.license_no).FirstOrDefault();

                // Theory descriptions come in seq order, so the form lists them in the configured
                // sequence.
                var theory = await db.t_mst_exm_theory.Where(a => a.id_mst_license == id_mst_license).OrderBy(a => a.seq).Select(a => a.theory_desc).ToListAsync();
                var theoryExm = new List<TheoryOfFlightViewModel>();
                if(theory != null)
                {
                    // Each description becomes its own TheoryOfFlightViewModel with only
                    // field_desc set.
                    foreach(var item in theory)
                    {
                        var temptheoryExm = new TheoryOfFlightViewModel();
                        temptheoryExm.field_desc = item;
                        theoryExm.Add(temptheoryExm);
                    }
                }
                viewmodel.TheoryOfFlight = theoryExm;

                var RequirementFlyingPrivilegesSyarat1 = new RequirementFlyingPrivilegesViewModel();
                var RequirementFlyingPrivilegesSyarat2 = new RequirementFlyingPrivilegesViewModel();
                var RequirementFlyingPrivilegesSyarat3 = new RequirementFlyingPrivilegesViewModel();
                // Only the first requirement row by seq is used; later rows for the same licence
                // are ignored.
                var RequirementFlyingPrivileges = await db.t_mst_req_flying_privileges.Where(a => a.id_mst_license == id_mst_license).OrderBy(a => a.seq).FirstOrDefaultAsync();
                if (RequirementFlyingPrivileges != null)
                {
                    // desc_2 and the three conditions are filled only when a requirement row
                    // exists.
                    viewmodel.RequirementFlyingPrivileges2Desc = RequirementFlyingPrivileges.desc_2;

                    RequirementFlyingPrivilegesSyarat1.field_desc = RequirementFlyingPrivileges.condition1;
                    RequirementFlyingPrivilegesSyarat2.field_desc = RequirementFlyingPrivileges.condition2;
                    RequirementFlyingPrivilegesSyarat3.field_desc = RequirementFlyingPrivileges.condition3;
                }

                // The list always holds exactly three entries, one per condition. When no
                // requirement row was found, all three have a null field_desc, so the form still
                // gets three slots.
                var FlyingPrivilegeEndorsement = new List<RequirementFlyingPrivilegesViewModel>();
                FlyingPrivilegeEndorsement.Add(RequirementFlyingPrivilegesSyarat1);
                FlyingPrivilegeEndorsement.Add(RequirementFlyingPrivilegesSyarat2);
                FlyingPrivilegeEndorsement.Add(RequirementFlyingPrivilegesSyarat3);

                viewmodel.RequirementFlyingPrivileges3 = FlyingPrivilegeEndorsement;

                //Receive Applicant
                viewmodel.TrxLicenseViewModel = new TrxLicenseViewModel();
                // Carries the applicant id into the nested licence model so the posted form keeps
                // it.
                viewmodel.TrxLicenseViewModel.id_applicant = id_applicant;

                // The view is named explicitly because the action name does not match the
                // AMELInitial view.
                return View("AMELInitial", viewmodel);
            }
        }

        #endregion

        #region Applicant AMEL Renewal

        [CustomAuthorize]
        public async Task<ActionResult> RenewalRevise(string p_sn, string p_id_trx_license)
        {
            // The serial number and licence transaction id are passed unchanged to
            // GetLicenseAMELRenewalDetailBySnAndId, and its result becomes the view model.
            var request = await GetLicenseAMELRenewalDetailBySnAndId(p_sn, p_id_trx_license);

            // Reuses the AMELRenewal view for revising an existing renewal.
            return View("AMELRenewal", request);
        }
        
        #endregion
    }
}
