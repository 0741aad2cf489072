/*
 * Builds the AMELFormViewModel that the AMEL licence pages show, by chaining data-access calls.
 * Each read action loads the licence record first, because every later lookup is keyed on its
 * applicant, category, type, SOP type or number. Register's GET prefills a new, unsaved licence
 * from the master licence for an SOP type and from the applicant's last licence. Its POST writes a
 * draft licence and a history link, and adds training rows, type ratings and uploaded documents,
 * all in one SaveChanges. ApprovalAct01 also gathers the opinion histories and workflow step, and
 * keeps the model in TempData for the following request.
 */
using PELDAREN.DAL;
using PELDAREN.Helpers;
using PELDAREN.Models;
using PELDAREN.ViewModels;
using Gma.QrCodeNet.Encoding;
using System;
using System.Data.Entity;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Web;
using System.Web.Mvc;

namespace PELDAREN.Web.Controllers
{
    public partial class AMELApplicantController : Controller
    {
        /// <summary>
        /// The role name (t_mst_role.role_name, e.g. Enumerations.Role.KABID) of the signed-in user's profile; null
        /// when the user has no role.
        /// </summary>
        private string currentUserRoleId()
        {
            var user = UserManagementDAL.GetCurrentUser(User.Identity.Name);
            // Each step checks for null, so an unknown user or a role id with no matching role
            // gives null instead of throwing.
            var role = user == null ? null : MstRoleDAL.GetDataById(user.id_role);
            return role == null ? null : role.role_name;
        }

        /// <summary>
        /// Read-only assembly of a whole application. The licence is loaded by p_id_trx_license,
        /// and the applicant and every list after it are derived from that record.
        /// </summary>
        [CustomAuthorize]
        public async Task<ActionResult> ViewInitial(string p_sn, string p_id_trx_license)
        {
            AMELFormViewModel model = new AMELFormViewModel();
            model.TrxLicenseViewModel = await TrxLicenseDAL.GetDataByIdAsync(p_id_trx_license);
            model.Applicant = await ApplicantDAL.GetDataByIdAsync(model.TrxLicenseViewModel.id_applicant);
            // The three training lists come from the same query and differ only in the
            // training-type constant. They are scoped by applicant and licence category, not by
            // this licence's id.
            model.BasicKnowladgeTraining = await TrxLicExamBasicTrainingDAL.GetDataByIdApplicantAndLicenseCategoryAsync(model.Applicant.id_applicant, model.TrxLicenseViewModel.id_license_category, ExamTrainingType.BasicKnowladge);
            model.AircraftTypeRatingTraining = await TrxLicExamBasicTrainingDAL.GetDataByIdApplicantAndLicenseCategoryAsync(model.Applicant.id_applicant, model.TrxLicenseViewModel.id_license_category, ExamTrainingType.AricraftType);
            model.RecurrentTraining = await TrxLicExamBasicTrainingDAL.GetDataByIdApplicantAndLicenseCategoryAsync(model.Applicant.id_applicant, model.TrxLicenseViewModel.id_license_category, ExamTrainingType.Recurrent);
            // Type ratings are matched on the SOP type and the applicant, so rows held for the
            // same applicant under other licences of that SOP type can appear.
            model.TrxLicAircraftTypeRatingViewModel = await TrxLicAircraftTypeRatingDAL.GetDataBySopTypeAndApplicantIdToTrxTypeRatingAsync(model.TrxLicenseViewModel.id_sop_type, model.TrxLicenseViewModel.id_applicant);
            // The last exam is found from the applicant, the licence type and the licence number
            // stored on this record.
            model.LastExam = await TrxLicenseDAL.GetLastExamByIdApplicantAndLicenseTypeAsync(model.Applicant.id_applicant, model.TrxLicenseViewModel.id_license_type, model.TrxLicenseViewModel.license_no);
            model.ApproveApplicantViewModel = await TrxApproveApplicantDAL.GetLicenseByIdTrxLicesnseAndIsActiveAsync(model.TrxLicenseViewModel.id_trx_license);
            // The document list is chosen by licence category, with null passed as the second
            // argument.
            model.MstDocUploadViewModel = await TrxLicenseDAL.GetDataByLicenseCategoryToMstDocUploadAsync(model.TrxLicenseViewModel.id_license_category, null);
            return View(model);
        }

        /// <summary>
        /// Loads the same data as ViewInitial, then adds the basic-knowledge and aircraft-type
        /// certificates.
        /// </summary>
        [CustomAuthorize]
        public async Task<ActionResult> ViewRenewal(string p_sn, string p_id_trx_license)
        {
            AMELFormViewModel model = new AMELFormViewModel();
            model.TrxLicenseViewModel = await TrxLicenseDAL.GetDataByIdAsync(p_id_trx_license);
            model.Applicant = await ApplicantDAL.GetDataByIdAsync(model.TrxLicenseViewModel.id_applicant);
            model.BasicKnowladgeTraining = await TrxLicExamBasicTrainingDAL.GetDataByIdApplicantAndLicenseCategoryAsync(model.Applicant.id_applicant, model.TrxLicenseViewModel.id_license_category, ExamTrainingType.BasicKnowladge);
            model.AircraftTypeRatingTraining = await TrxLicExamBasicTrainingDAL.GetDataByIdApplicantAndLicenseCategoryAsync(model.Applicant.id_applicant, model.TrxLicenseViewModel.id_license_category, ExamTrainingType.AricraftType);
            model.RecurrentTraining = await TrxLicExamBasicTrainingDAL.GetDataByIdApplicantAndLicenseCategoryAsync(model.Applicant.id_applicant, model.TrxLicenseViewModel.id_license_category, ExamTrainingType.Recurrent);
            model.TrxLicAircraftTypeRatingViewModel = await TrxLicAircraftTypeRatingDAL.GetDataBySopTypeAndApplicantIdToTrxTypeRatingAsync(model.TrxLicenseViewModel.id_sop_type, model.TrxLicenseViewModel.id_applicant);
            model.LastExam = await TrxLicenseDAL.GetLastExamByIdApplicantAndLicenseTypeAsync(model.Applicant.id_applicant, model.TrxLicenseViewModel.id_license_type, model.TrxLicenseViewModel.license_no);
            model.ApproveApplicantViewModel = await TrxApproveApplicantDAL.GetLicenseByIdTrxLicesnseAndIsActiveAsync(model.TrxLicenseViewModel.id_trx_license);
            model.MstDocUploadViewModel = await TrxLicenseDAL.GetDataByLicenseCategoryToMstDocUploadAsync(model.TrxLicenseViewModel.id_license_category, null);


            // The certificates are fetched once with the BasicKnowladge type and then split in
            // memory on id_basic_certificate. The aircraft-type list can therefore hold only rows
            // that this query returned.
            var trxLicBasicCertificate = await TrxLicExamBasicCertificateDAL.GetDataByIdLicenseAndLicenseCategoryAsync(model.Applicant.id_applicant, model.TrxLicenseViewModel.id_license_category, ExamCertificateType.BasicKnowladge);
            model.BasicKnowladgeCertificate = trxLicBasicCertificate.Where(x => x.id_basic_certificate == ExamCertificateType.BasicKnowladge).ToList();

            model.AircraftTypeRatingCertificate = trxLicBasicCertificate.Where(x => x.id_basic_certificate == ExamCertificateType.AricraftType).ToList();


            return View(model);
        }

        /// <summary>
        /// Prefills a new licence form for an applicant and SOP type. Nothing is saved here; the
        /// POST overload writes the record.
        /// </summary>
        public async Task<ActionResult> Register(string id_applicant, string id_sop_type)
        {
            AMELFormViewModel model = new AMELFormViewModel();
            MstApplicantViewModel applicant = await ApplicantDAL.GetDataByIdAsync(id_applicant);
            model.Applicant = applicant;
            MstLicenseViewModel MstLicenseViewModel = await MstLicenseDAL.GetDataBySopTypeAsync(id_sop_type);
            model.TrxLicenseViewModel = new TrxLicenseViewModel();
            // Category, type, SOP and amendment fields are copied from the master licence found
            // for id_sop_type, so a posted SOP type with no master record fails at this point.
            model.TrxLicenseViewModel.id_license_category = MstLicenseViewModel.id_license_category;
            model.TrxLicenseViewModel.id_license_category_name = MstLicenseViewModel.license_category_name;
            //start
            model.TrxLicenseViewModel.id_license_type = MstLicenseViewModel.id_license_type;
            model.TrxLicenseViewModel.id_license_type_name = MstLicenseViewModel.license_type_name;

            model.TrxLicenseViewModel.id_sop_type = MstLicenseViewModel.id_sop_type;
            model.TrxLicenseViewModel.sop_type_name = MstLicenseViewModel.name;

            model.TrxLicenseViewModel.sop_amendment_no = MstLicenseViewModel.sop_amendment_no;
            model.TrxLicenseViewModel.sop_slug = MstLicenseViewModel.slug;
            model.TrxLicenseViewModel.id_applicant = applicant.id_applicant;
            //end

            model.BasicKnowladgeTraining = await TrxLicExamBasicTrainingDAL.GetDataByIdApplicantAndLicenseCategoryAsync(applicant.id_applicant, MstLicenseViewModel.id_license_category, ExamTrainingType.BasicKnowladge);
            model.AircraftTypeRatingTraining = await TrxLicExamBasicTrainingDAL.GetDataByIdApplicantAndLicenseCategoryAsync(applicant.id_applicant, MstLicenseViewModel.id_license_category, ExamTrainingType.AricraftType);
            model.RecurrentTraining = await TrxLicExamBasicTrainingDAL.GetDataByIdApplicantAndLicenseCategoryAsync(applicant.id_applicant, MstLicenseViewModel.id_license_category, ExamTrainingType.Recurrent);
            model.TrxLicAircraftTypeRatingViewModel = await TrxLicAircraftTypeRatingDAL.GetDataBySopTypeAndApplicantIdToTrxTypeRatingAsync(model.TrxLicenseViewModel.id_sop_type, model.TrxLicenseViewModel.id_applicant);


            // license_no has not been assigned yet, so this lookup runs with whatever value a new
            // TrxLicenseViewModel starts with.
            var LastLicense = await TrxLicenseDAL.GetLastExamByIdApplicantAndLicenseTypeAsync(applicant.id_applicant, model.TrxLicenseViewModel.id_license_type, model.TrxLicenseViewModel.license_no);
            if (LastLicense != null)
            {
                // When a previous licence exists, its rating, hours, number and notes carry over
                // into the new form. Otherwise those fields keep their defaults.
                model.TrxLicenseViewModel.aircraft_type_rating = LastLicense.TrxLicenseViewModel.aircraft_type_rating;
                model.TrxLicenseViewModel.total_flying_hours = LastLicense.TrxLicenseViewModel.total_flying_hours;
                model.TrxLicenseViewModel.license_no = LastLicense.TrxLicenseViewModel.license_no;
                model.TrxLicenseViewModel.notes = LastLicense.TrxLicenseViewModel.notes;
            }


            model.MstDocUploadViewModel = await TrxLicenseDAL.GetDataByLicenseCategoryToMstDocUploadAsync(model.TrxLicenseViewModel.id_license_category, null);
            // This second lookup runs after license_no may have been copied from LastLicense, so
            // it can match a different record than the first lookup did.
            model.LastExam = await TrxLicenseDAL.GetLastExamByIdApplicantAndLicenseTypeAsync(applicant.id_applicant, model.TrxLicenseViewModel.id_license_type, model.TrxLicenseViewModel.license_no);

            return View("Register", model);
        }

        /// <summary>
        /// Creates the licence and its child rows from the posted form. Every row gets a fresh id
        /// and is tied to the new licence id.
        /// </summary>
        [CustomAuthorize, ValidateAntiForgeryToken, HttpPost, AcceptVerbs(HttpVerbs.Post)]
        public ActionResult Register(AMELFormViewModel model)
        {
            AMELFormViewModel regModel = TempData["register_data"] as AMELFormViewModel;
            // When the model is invalid, nothing is written and the action falls through to the
            // home redirect.
            if (ModelState.IsValid)
            {
                using (DbEntities db = new DbEntities())
                {
                    // The uppercase GUID string becomes the licence key, and every child row below
                    // points to it.
                    var id_trx_license = Guid.NewGuid().ToString().ToUpper();
                    // The new licence always starts as a NEW, active draft. Radio phone and
                    // licence number are empty and flying hours are zero, whatever was posted.
                    db.t_trx_license.Add(new t_trx_license()
                    {
                        id_trx_license = id_trx_license,
                        id_license_category = model.TrxLicenseViewModel.id_license_category,
                        id_license_type = model.TrxLicenseViewModel.id_license_type,
                        id_sop_type = model.TrxLicenseViewModel.id_sop_type,
                        id_applicant = model.TrxLicenseViewModel.id_applicant,
                        aircraft_type_rating = model.TrxLicenseViewModel.aircraft_type_rating,
                        radio_phone_no = "",
                        total_flying_hours = 0,
                        license_no = "",
                        notes = model.TrxLicenseViewModel.notes,
                        id_wf_status = WorkflowStatus.NEW,
                        is_draft = true,
                        is_active = true,
                        created_by = User.Identity.Name,
                        created_date = DateTime.Now,
                        updated_by = User.Identity.Name,
                        updated_date = DateTime.Now
                    });

                    //jika ada proses ini, maka tambahkan juga history-nya
                    db.t_trx_license_his.Add(new t_trx_license_his()
                    {
                        id_trx_license_his = Guid.NewGuid(),
                        id_trx_license = id_trx_license,
                        id_trx_license_old = model.LastExam.TrxLicenseViewModel.id_trx_license,
                        is_active = true,
                        created_by = User.Identity.Name,
                        created_date = DateTime.Now,
                        updated_by = User.Identity.Name,
                        updated_date = DateTime.Now
                    });

                    //#Exam Training: BasicKnowladge
                    bool is_history = false;
                    // Basic-knowledge rows are added even when their fields are blank, unlike the
                    // type-rating and recurrent rows below.
                    if (model.BasicKnowladgeTraining != null)
                    {
                        foreach (var item in model.BasicKnowladgeTraining)
                        {
                            // A posted row that already carries an id is saved as history. A row
                            // with a null id, for example one typed into an empty slot, is saved
                            // with is_history false.
                            is_history = item.id_trx_exam_basic_training != null ? true : false;

                            // The posted row is copied under a new id. A row it was loaded from
                            // keeps its own id and is not changed by this insert.
                            db.t_trx_lic_exam_basic_training.Add(new t_trx_lic_exam_basic_training()
                            {
                                id_trx_exam_basic_training = Guid.NewGuid().ToString().ToUpper(),
                                id_trx_license = id_trx_license,
                                id_type_basic_training = ExamTrainingType.BasicKnowladge,
                                name_of_school = item.name_of_school,
                                place_of_school = item.place_of_school,
                                duration_training = item.duration_training,
                                year_training = item.year_training,
                                result_training = item.result_training,
                                is_history = is_history,
                                is_active = true,
                                created_by = User.Identity.Name,
                                created_date = DateTime.Now,
                                updated_by = User.Identity.Name,
                                updated_date = DateTime.Now
                            });
                        }
                    }

                    //#Exam Training: AircraftTypeRating
                    if (model.AircraftTypeRatingTraining != null)
                    {
                        foreach (var item in model.AircraftTypeRatingTraining)
                        {
                            // A row is kept only when all five text fields are non-null and
                            // non-empty. A partly filled row, such as one with a school but no
                            // year, is dropped.
                            if (item.name_of_school != null && item.name_of_school != "" && item.place_of_school != null && item.place_of_school != "" && item.duration_training != null && item.duration_training != "" && item.year_training != null && item.year_training != "" && item.result_training != null && item.result_training != "")
                            {
                                // is_history is reassigned before each insert, so the value from
                                // an earlier row never carries into the next one.
                                is_history = item.id_trx_exam_basic_training != null ? true : false;

                                db.t_trx_lic_exam_basic_training.Add(new t_trx_lic_exam_basic_training()
                                {
                                    id_trx_exam_basic_training = Guid.NewGuid().ToString().ToUpper(),
                                    id_trx_license = id_trx_license,
                                    id_type_basic_training = ExamTrainingType.AricraftType,
                                    name_of_school = item.name_of_school,
                                    place_of_school = item.place_of_school,
                                    duration_training = item.duration_training,
                                    year_training = item.year_training,
                                    result_training = item.result_training,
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

                    //#Exam Training: TrxLicAircraftTypeRating
                    model.TrxLicAircraftTypeRatingViewModel = TrxLicAircraftTypeRatingDAL.GetDataBySopTypeAndApplicantIdToTrxTypeRating(model.TrxLicenseViewModel.id_sop_type, model.TrxLicenseViewModel.id_applicant);
                    // This list was just reloaded from the database through the synchronous DAL
                    // call, so posted type-rating values are replaced by the stored ones.
                    if (model.TrxLicAircraftTypeRatingViewModel != null)
                    {
                        foreach (var item in model.TrxLicAircraftTypeRatingViewModel)
                        {
                            // Entries without a type rating name are skipped. Every copied rating
                            // is marked as history.
                            if (item.type_rating_name != null && item.type_rating_name != "")
                            {
                                db.t_trx_lic_aircraft_type_rating.Add(new t_trx_lic_aircraft_type_rating()
                                {
                                    id_trx_type_rating = Guid.NewGuid().ToString().ToUpper(),
                                    id_trx_license = id_trx_license,
                                    id_type_rating = item.id_type_rating,
                                    type_rating_name = item.type_rating_name,
                                    issued_date = item.issued_date,
                                    is_history = true,
                                    is_active = true,
                                    created_by = User.Identity.Name,
                                    created_date = DateTime.Now,
                                    updated_by = User.Identity.Name,
                                    updated_date = DateTime.Now
                                });
                            }
                        }
                    }

                    //#Exam Training: Recurrent
                    if (model.RecurrentTraining != null)
                    {
                        foreach (var item in model.RecurrentTraining)
                        {
                            // Same all-five-fields rule as the aircraft-type rows.
                            if (item.name_of_school != null && item.name_of_school != "" && item.place_of_school != null && item.place_of_school != "" && item.duration_training != null && item.duration_training != "" && item.year_training != null && item.year_training != "" && item.result_training != null && item.result_training != "")
                            {
                                is_history = item.id_trx_exam_basic_training != null ? true : false;

                                db.t_trx_lic_exam_basic_training.Add(new t_trx_lic_exam_basic_training()
                                {
                                    id_trx_exam_basic_training = Guid.NewGuid().ToString().ToUpper(),
                                    id_trx_license = id_trx_license,
                                    id_type_basic_training = ExamTrainingType.Recurrent,
                                    name_of_school = item.name_of_school,
                                    place_of_school = item.place_of_school,
                                    duration_training = item.duration_training,
                                    year_training = item.year_training,
                                    result_training = item.result_training,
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

                    // i follows the posted index, so the file key and
                    // model.MstDocUploadViewModel[i] refer to the same entry as item.
                    var i = 0;
                    foreach (var item in model.MstDocUploadViewModel)
                    {

                        // The files are keyed by index, for example "[2].File" for the third
                        // document entry.
                        HttpPostedFileBase pos_file_path = Request.Files["[" + i + "].File"];

                        // When no file is posted under the key, the row is still written, using
                        // whatever name and data the posted model holds.
                        if (pos_file_path != null)
                        {
                            model.MstDocUploadViewModel[i].doc_file_name = pos_file_path.FileName;
                            using (var reader = new System.IO.BinaryReader(pos_file_path.InputStream))
                            {
                                // The extension is taken from the uploaded name, for example
                                // ".pdf" for "scan.pdf". The size still comes from the posted
                                // model.
                                model.MstDocUploadViewModel[i].doc_file_extension = Path.GetExtension(model.MstDocUploadViewModel[i].doc_file_name);
                                // Reads exactly ContentLength bytes from the upload stream.
                                model.MstDocUploadViewModel[i].doc_file_data = reader.ReadBytes(pos_file_path.ContentLength);
                            }
                        }

                        //#Uploaded Document
                        t_trx_uploaded_document tblSchoolUploadDoc = new t_trx_uploaded_document
                        {
                            id_trx_uploaded_doc = Guid.NewGuid().ToString().ToUpper(),
                            id_trx_license = id_trx_license,
                            id_doc_category = model.MstDocUploadViewModel[i].id_doc_category,
                            doc_file_name = model.MstDocUploadViewModel[i].doc_file_name,
                            doc_file_extension = model.MstDocUploadViewModel[i].doc_file_extension,
                            doc_file_data = model.MstDocUploadViewModel[i].doc_file_data,
                            doc_file_size = model.MstDocUploadViewModel[i].doc_file_size,
                            is_satisfied = model.MstDocUploadViewModel[i].is_satisfied,
                            is_active = true,
                            created_by = User.Identity.Name,
                            created_date = DateTime.Now,
                            updated_by = User.Identity.Name,
                            updated_date = DateTime.Now
                        };

                        // One document row is added for each posted entry, uploaded or not, and
                        // is_satisfied is copied from the form.
                        db.t_trx_uploaded_document.Add(tblSchoolUploadDoc);

                        i += 1;
                    }

                    try
                    {
                        // Every row above is only tracked until this call, so the licence,
                        // history, training, ratings and documents are saved together or not at
                        // all.
                        db.SaveChanges();
                    }
                    catch (Exception)
                    {
                        // A failed save returns HttpNotFound, and none of the tracked rows are
                        // stored.
                        return HttpNotFound();
                    }
                }
            }
            // Reached after a successful save and also when the model was invalid.
            return RedirectToAction("Index", "Home");
        }

        /// <summary>
        /// Builds the approval page for the first action step. It adds the opinion histories of
        /// each workflow action, measurements and text fields to the usual application data.
        /// </summary>
        [CustomAuthorize]
        public async Task<ActionResult> ApprovalAct01(string p_sn, string p_id_trx_license)
        {
            AMELFormViewModel model = new AMELFormViewModel();
            model.TrxLicenseViewModel = await TrxLicenseDAL.GetDataByIdAsync(p_id_trx_license);
            model.Applicant = await ApplicantDAL.GetDataByIdAsync(model.TrxLicenseViewModel.id_applicant);
            model.BasicKnowladgeTraining = await TrxLicExamBasicTrainingDAL.GetDataByIdApplicantAndLicenseCategoryAsync(model.Applicant.id_applicant, model.TrxLicenseViewModel.id_license_category, ExamTrainingType.BasicKnowladge);
            model.AircraftTypeRatingTraining = await TrxLicExamBasicTrainingDAL.GetDataByIdApplicantAndLicenseCategoryAsync(model.Applicant.id_applicant, model.TrxLicenseViewModel.id_license_category, ExamTrainingType.AricraftType);
            model.RecurrentTraining = await TrxLicExamBasicTrainingDAL.GetDataByIdApplicantAndLicenseCategoryAsync(model.Applicant.id_applicant, model.TrxLicenseViewModel.id_license_category, ExamTrainingType.Recurrent);
            model.TrxLicAircraftTypeRatingViewModel = await TrxLicAircraftTypeRatingDAL.GetDataBySopTypeAndApplicantIdToTrxTypeRatingAsync(model.TrxLicenseViewModel.id_sop_type, model.TrxLicenseViewModel.id_applicant);
            model.LastExam = await TrxLicenseDAL.GetLastExamByIdApplicantAndLicenseTypeAsync(model.Applicant.id_applicant, model.TrxLicenseViewModel.id_license_type, model.TrxLicenseViewModel.license_no);
            model.MstDocUploadViewModel = await TrxLicenseDAL.GetDataByLicenseCategoryToMstDocUploadAsync(model.TrxLicenseViewModel.id_license_category, null);
            var trxLicBasicCertificate = await TrxLicExamBasicCertificateDAL.GetDataByIdLicenseAndLicenseCategoryAsync(model.Applicant.id_applicant, model.TrxLicenseViewModel.id_license_category, ExamCertificateType.BasicKnowladge);
            // The certificates are split in memory from one query made with the BasicKnowladge
            // type, as in ViewRenewal.
            model.BasicKnowladgeCertificate = trxLicBasicCertificate.Where(x => x.id_basic_certificate == ExamCertificateType.BasicKnowladge).ToList();
            model.AircraftTypeRatingCertificate = trxLicBasicCertificate.Where(x => x.id_basic_certificate == ExamCertificateType.AricraftType).ToList();
            model.ApproveApplicantViewModel = await TrxApproveApplicantDAL.GetLicenseByIdTrxLicesnseAndIsActiveAsync(model.TrxLicenseViewModel.id_trx_license);
            //------------------------- [ END CEK ] -------------------------

            model.OpinionHistoryAct01ViewModel = await TrxOpinionHistoryDAL.GetDataByIdTrxLicenseAndTrxActionLogTypeAsync(model.TrxLicenseViewModel.id_trx_license, TrxActionLogType.Act01);
            //------------------------- [ END ACTION 01 ] -------------------------

            model.OpinionHistoryAct03ViewModel = await TrxOpinionHistoryDAL.GetDataByIdTrxLicenseAndTrxActionLogTypeAsync(model.TrxLicenseViewModel.id_trx_license, TrxActionLogType.Act03);
            // Each opinion-history list comes from the same query on licence id and one action-log
            // type constant, so adding a step means adding another call with its constant.
            model.OpinionHistoryRespAct04ViewModel = await TrxOpinionHistoryDAL.GetDataByIdTrxLicenseAndTrxActionLogTypeAsync(model.TrxLicenseViewModel.id_trx_license, TrxActionLogType.Act04);
            //------------------------- [ END ACTION 03 & ACTION 04 ] -------------------------

            model.OpinionHistoryAct061ViewModel = await TrxOpinionHistoryDAL.GetDataByIdTrxLicenseAndTrxActionLogTypeAsync(model.TrxLicenseViewModel.id_trx_license, TrxActionLogType.Act061);
            //------------------------- [ END ACTION 06.1 ] -------------------------
            model.OpinionHistoryAct062ViewModel = await TrxOpinionHistoryDAL.GetDataByIdTrxLicenseAndTrxActionLogTypeAsync(model.TrxLicenseViewModel.id_trx_license, TrxActionLogType.Act062);
            //------------------------- [ END ACTION 06.2 ] -------------------------
            model.OpinionHistoryRespAct071ViewModel = await TrxOpinionHistoryDAL.GetDataByIdTrxLicenseAndTrxActionLogTypeAsync(model.TrxLicenseViewModel.id_trx_license, TrxActionLogType.Act071);
            //------------------------- [ END ACTION 07.1 ] -------------------------
            model.OpinionHistoryAct072ViewModel = await TrxOpinionHistoryDAL.GetDataByIdTrxLicenseAndTrxActionLogTypeAsync(model.TrxLicenseViewModel.id_trx_license, TrxActionLogType.Act072);
            //------------------------- [ END ACTION 07.2 ] -------------------------
            model.OpinionHistoryRespAct09ViewModel = await TrxOpinionHistoryDAL.GetDataByIdTrxLicenseAndTrxActionLogTypeAsync(model.TrxLicenseViewModel.id_trx_license, TrxActionLogType.Act09);
            // Measurements are loaded by licence id only.
            model.TrxLicenseMeasurementViewModel = await TrxLicenseMeasurementDAL.GetDataByIdTrxLicenseAsync(model.TrxLicenseViewModel.id_trx_license);

            // The description text takes the SOP type name as {0} and the applicant's full name as
            // {1}.
            model.LastDescription = string.Format("Kepada Yth PJ Permohonan Surat Keterangan Ujian {0} dari {1}", model.TrxLicenseViewModel.sop_type_name, model.Applicant.full_name);
            // LastAmendment repeats the SOP amendment number of the current licence.
            model.LastAmendment = model.TrxLicenseViewModel.sop_amendment_no;


            model.LicenseExamCertificateViewModel = await TrxLicenseDAL.GetDataByIdApplicantAndLicenseTypeToTrxLicenseExamCertificate(model.TrxLicenseViewModel.id_license_type, model.TrxLicenseViewModel.id_applicant);
            // LastExamDate is set only when a certificate record is found; otherwise it keeps its
            // default.
            if (model.LicenseExamCertificateViewModel != null)
            {
                model.LastExamDate = model.LicenseExamCertificateViewModel.license_date;
            }
            // The step's POST reads the workflow step and the application from TempData.
            model.TrxWfViewModel = TrxWfDAL.GetTrxWfBySn(p_sn);
            // The view's action choices come from WorkflowAction.GetWFActions with the three flags
            // as passed.
            ViewBag.WFActions = WorkflowAction.GetWFActions(true, false, true);
            // The model is stored after TrxWfViewModel is set, so the copy in TempData includes
            // the workflow step and its serial number.
            TempData["approval_data"] = model;




            // The same model instance is rendered and stored, so changes made to it later in this
            // request also show in the TempData copy.
            return View(model);
        }

    }


}
