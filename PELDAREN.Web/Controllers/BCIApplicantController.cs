/*
 * Takes one license request through its whole life: applicant registration, approval steps ACT01
 * to ACT06, revision, printing, scan upload and hand-over. Rows are written through an Entity
 * Framework DbEntities context, and the outside workflow is advanced through
 * ServiceInterface.DoActionWorkflow. Each GET step builds a BCIFormViewModel with
 * GetLicenseBCIDetailBySnAndId, stamps an activity code on it, sets ViewBag flags that shape the
 * shared "Approval" view, and stores the model in TempData. The matching approval POST reads that
 * entry back, checks the license id, and calls the workflow service. Only when the service returns
 * "1" does it change rows and add a notes row, all saved with one SaveChanges call. E-mails go out
 * only after that save has succeeded.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.Entity;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using PELDAREN.DAL;
using PELDAREN.Helpers;
using PELDAREN.Models;
using PELDAREN.Services;
using PELDAREN.ViewModels;

namespace PELDAREN.Web.Controllers
{
    /// <summary>
    /// Every action carries CustomAuthorize. A GET hands state to its POST only through the
    /// TempData keys "register_data", "approval_data" and "revise_data". MVC marks a TempData entry
    /// for removal once it is read, so each POST relies on its GET having run earlier in the same
    /// session, and on no other GET having replaced the entry in between.
    /// </summary>
    public class BCIApplicantController : Controller
    {
        /// <summary>
        /// Read-only display of a license. It loads the full detail, stamps activity code "ACTV"
        /// and renders the shared Approval view. Nothing goes into TempData, so no POST follows
        /// this page.
        /// </summary>
        [CustomAuthorize]
        public ActionResult Views(string p_sn, string p_id_trx_license)
        {
            // These flags are read by the Approval view. This action turns off upload status,
            // document notes and note creation, and keeps the upload form on.
            ViewBag.documentUploadStatus = false;
            ViewBag.UploadDocumentForm = true;
            ViewBag.documentUploadNote = false;
            ViewBag.CreateNote = false;

            // ViewAcceptName is set only by this action; none of the approval steps sets it.
            ViewBag.ViewAcceptName = true;

            // This fresh instance is replaced at once by the helper's result, which builds its own
            // model from the database.
            BCIFormViewModel model = new BCIFormViewModel();
            model = GetLicenseBCIDetailBySnAndId(p_sn, p_id_trx_license);
            // The helper never sets wf_activity_name, so every caller stamps its own code after
            // the call.
            model.wf_activity_name = "ACTV";
            return View("Approval", model);
        }

        /// <summary>
        /// Builds an empty registration form for one applicant and one SOP type, then stores it
        /// under "register_data" for the POST. Category and license type come from the hierarchy
        /// record of the SOP type, and the document list comes from the lookup for that type.
        /// Earlier licenses of the same applicant, SOP type and license type become read-only
        /// certificate rows. When that list of earlier licenses is null, the action redirects to
        /// Home instead of showing the form.
        /// </summary>
        [CustomAuthorize]
        public ActionResult Register(string id_applicant, string id_sop_type)
        {
            // Id_sop_type from Combobox

            MstHierarchyLicenseViewModel hirarki = MstHierarchyLicenseDAL.GetDataBySopType(id_sop_type);
            // value from object:
            //      id_license_category
            //      id_license_type
            //      id_sop_type
            // get value from  hirarki
            BCIFormViewModel model = new BCIFormViewModel();
            // A new transaction view model is filled by hand here; no existing license is loaded
            // during registration.
            model.TrxLicenseViewModel = new TrxLicenseViewModel();
            model.TrxLicenseViewModel.id_applicant = id_applicant;
            // Category and license type are taken from the hierarchy record, not from the request,
            // so a caller can only choose the SOP type.
            model.TrxLicenseViewModel.id_license_category = hirarki.id_license_category;
            model.TrxLicenseViewModel.id_license_type = hirarki.id_license_type;
            model.TrxLicenseViewModel.id_sop_type = id_sop_type;
            // The SOP type id itself is the lookup key for its display value.
            model.TrxLicenseViewModel.id_sop_type_value = MstLookupDAL.GetLookupValueByIdLookup(model.TrxLicenseViewModel.id_sop_type);

            // Variabel keluaran
            model.MstDocUploadViewModel = MstLookupDAL.GetDocListByLookupId(id_sop_type);
            // The applicant is loaded by the id from the query string. Its id_applicant is read
            // again below for the certificate stored-procedure call.
            model.Applicant = MstApplicantDAL.GetApplicantById(id_applicant);
            // Each training list starts with one empty row so the view always has a first row to
            // render and post back. The POST stores the basic-knowledge row even when empty, and
            // drops empty rows of the other two lists.
            model.BasicKnowladgeTraining = new List<TrxLicExamBasicTrainingViewModel>();
            model.BasicKnowladgeTraining.Add(new TrxLicExamBasicTrainingViewModel());
            model.AircraftTypeRatingTraining = new List<TrxLicExamBasicTrainingViewModel>();
            model.AircraftTypeRatingTraining.Add(new TrxLicExamBasicTrainingViewModel());
            model.RecurrentTraining = new List<TrxLicExamBasicTrainingViewModel>();
            model.RecurrentTraining.Add(new TrxLicExamBasicTrainingViewModel());
            // The maximum upload size is read from the parameter table by its id and passed to the
            // view as the raw param_value.
            ViewBag.DocUploadFileSize = MstParameterDAL.GetDataById("MAX_FILE_UPLOAD_SIZE").param_value;

            // DAta Exam Basic Certificate
            model.BasicCertificateExam = new List<BCEFormViewModel>();
            // Assignemnt yg double tidak akan muncul
            List<TrxLicenseViewModel> listLicense = TrxLicenseDAL.GetTheLastMstLicenseToTrxByIdSopTypeAndIdApplicantList(model.TrxLicenseViewModel.id_sop_type, model.TrxLicenseViewModel.id_license_type, id_applicant);

            // Only a null list sends the user Home. An empty but non-null list still renders the
            // form, just with no earlier-certificate rows.
            if (listLicense != null)
            {
                // Each earlier license becomes one BCEFormViewModel that carries the license and
                // the numbers of its selected certificate exam.
                foreach (TrxLicenseViewModel license in listLicense)
                {
                    BCEFormViewModel temp = new BCEFormViewModel();
                    temp.TrxLicenseViewModel = license;
                    List<TrxLicExamBasicCertificateViewModel> valueList = TrxLicBasicCertificateDAL.GetListMstLicExamBasicCertificateToTrxByJoinLookupLicenseId(license.id_trx_license);
                    // Both numbers come from the first row with is_selected true. If the list
                    // holds two selected rows, both numbers still come from the first of them. If
                    // no row is selected, both take the type's default value.
                    temp.exam_attandance_number = valueList.Where(a => a.is_selected).Select(a => a.exam_attandance_number).FirstOrDefault();
                    temp.exam_number = valueList.Where(a => a.is_selected).Select(a => a.exam_number).FirstOrDefault();
                    model.BasicCertificateExam.Add(temp);
                }
                // The applicant's full certificate list comes from a stored-procedure call keyed
                // by applicant id and SOP type. It is filled only on this branch.
                model.TrxLicExamBasicCertificateViewModel = TrxLicBasicCertificateDAL.GetListMstLicExamBasicCertificateToTrxUsingSp(model.Applicant.id_applicant, model.TrxLicenseViewModel.id_sop_type);

                // The whole model is kept under "register_data". The POST reads it back, but the
                // rows it saves are built from the posted model and fresh DAL calls.
                TempData["register_data"] = model;
                return View(model);
            }
            else
            {
                // Kalau tidak ditemukan di atas
                return RedirectToAction("Index", "Home");
            }
        }

        /// <summary>
        /// Creates a draft license and all its child rows in one context, keyed by a new upper-case
        /// GUID string, then saves them with one call. The child rows are certificate rows, a
        /// history link, training rows and uploaded documents. With an invalid ModelState nothing
        /// is written and the user is redirected Home, just as after a successful save.
        /// </summary>
        [CustomAuthorize]
        [HttpPost]
        [ValidateAntiForgeryToken]
        [AcceptVerbs(HttpVerbs.Post)]
        public ActionResult Register(BCIFormViewModel model)
        {
            // Reading TempData here marks "register_data" for removal at the end of this request.
            BCIFormViewModel oldModel = TempData["register_data"] as BCIFormViewModel;

            if (ModelState.IsValid)
            {
                // The context is disposed when the block ends, so every added entity must be saved
                // inside it.
                using (DbEntities entities = new DbEntities())
                {
                    // Header table.
                    string newid = Guid.NewGuid().ToString().ToUpper();
                    // The header row starts as a draft with status NEW and is_active true. It has
                    // an empty radio phone number, an empty license number and zero flying hours.
                    // Each DateTime.Now is evaluated separately, so created and updated stamps can
                    // differ by a few ticks.
                    entities.t_trx_license.Add(new t_trx_license
                    {
                        id_trx_license = newid,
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


                    // The id of the license returned here becomes id_trx_license_old in the
                    // history row below. If this lookup returns null, that property access throws
                    // before SaveChanges runs, and nothing from this request is stored.
                    TrxLicenseViewModel tempLicense = TrxLicenseDAL.GetTheLastMstLicenseToTrxByIdSopTypeAndIdApplicant(model.TrxLicenseViewModel.id_sop_type, model.TrxLicenseViewModel.id_license_type, model.TrxLicenseViewModel.id_applicant);

                    // The posted certificate list is overwritten with the initial list from the
                    // DAL for this applicant and SOP type. The certificate rows stored below
                    // therefore come from the server, not from form fields.
                    model.TrxLicExamBasicCertificateViewModel = TrxLicBasicCertificateDAL.GetListTrxLicExamBasicCertificateInitial(model.TrxLicenseViewModel.id_applicant, model.TrxLicenseViewModel.id_sop_type);

                    // A null list adds no certificate rows. Each row that is present is copied
                    // under the new license id with is_history false.
                    if (model.TrxLicExamBasicCertificateViewModel != null)
                    {
                        foreach (TrxLicExamBasicCertificateViewModel temp in model.TrxLicExamBasicCertificateViewModel)
                        {
                            entities.t_trx_lic_exam_basic_certificate.Add(new t_trx_lic_exam_basic_certificate
                            {
                                id_trx_lic_basic_certificate = Guid.NewGuid().ToString().ToUpper(),
                                id_trx_license = newid,
                                id_basic_certificate = temp.id_basic_certificate,
                                is_selected = temp.is_selected,
                                is_history = false,
                                is_active = true,
                                exam_date = temp.exam_date,
                                is_passed = temp.is_passed,
                                exam_number = temp.exam_number,
                                exam_attandance_number = temp.exam_attandance_number,
                                created_by = User.Identity.Name,
                                created_date = DateTime.Now,
                                updated_by = User.Identity.Name,
                                updated_date = DateTime.Now

                            });
                        }
                    }

                    //Adding New History Licensen Menambahkan id trx lama.
                    entities.t_trx_license_his.Add(
                            new t_trx_license_his
                            {
                                id_trx_license_his = Guid.NewGuid(),
                                id_trx_license = newid,
                                id_trx_license_old = tempLicense.id_trx_license,
                                is_active = true,
                                created_by = User.Identity.Name,
                                created_date = DateTime.Now,
                                updated_by = User.Identity.Name,
                                updated_date = DateTime.Now
                            }
                        );

                    // Cek dulu apakah ada field yg masih Kosong (Masih NULL)
                    bool IsHistory = false;




                    // Basic-knowledge rows are stored without the completeness check used for the
                    // other two lists, so the empty first row sent by the form is stored too.
                    if (model.BasicKnowladgeTraining != null)
                    {
                        foreach (TrxLicExamBasicTrainingViewModel item in model.BasicKnowladgeTraining)
                        {
                            // IsHistory is recomputed for every row, so no value carries over. A
                            // posted row that still carries an existing id_trx_exam_basic_training
                            // is stored with is_history true; a newly added row gets false.
                            IsHistory = (item.id_trx_exam_basic_training != null) ? true : false;
                            entities.t_trx_lic_exam_basic_training.Add(new t_trx_lic_exam_basic_training
                            {
                                id_trx_exam_basic_training = Guid.NewGuid().ToString().ToUpper(),
                                id_trx_license = newid,
                                id_type_basic_training = ExamTrainingType.BasicKnowladge,
                                name_of_school = item.name_of_school,
                                place_of_school = item.place_of_school,
                                duration_training = item.duration_training,
                                year_training = item.year_training,
                                result_training = item.result_training,
                                is_history = IsHistory,
                                is_active = true,
                                created_by = User.Identity.Name,
                                created_date = DateTime.Now,
                                updated_by = User.Identity.Name,
                                updated_date = DateTime.Now
                            });
                        }
                    }

                    // A null list is skipped. Otherwise only rows that pass the five-field check
                    // below are inserted with the aircraft-type code.
                    if (model.AircraftTypeRatingTraining != null)
                    {
                        foreach (TrxLicExamBasicTrainingViewModel item in model.AircraftTypeRatingTraining)
                        {
                            // A row is kept only when all five text fields are neither null nor
                            // "". A row with only year_training left blank is dropped without a
                            // message. The check does not trim, so a field holding only spaces
                            // passes.
                            if (item.name_of_school != null && item.name_of_school != "" && item.place_of_school != null && item.place_of_school != "" && item.duration_training != null && item.duration_training != "" && item.year_training != null && item.year_training != "" && item.result_training != null && item.result_training != "")
                            {
                                IsHistory = (item.id_trx_exam_basic_training != null) ? true : false;
                                entities.t_trx_lic_exam_basic_training.Add(new t_trx_lic_exam_basic_training
                                {
                                    id_trx_exam_basic_training = Guid.NewGuid().ToString().ToUpper(),
                                    id_trx_license = newid,
                                    id_type_basic_training = ExamTrainingType.AricraftType,
                                    name_of_school = item.name_of_school,
                                    place_of_school = item.place_of_school,
                                    duration_training = item.duration_training,
                                    year_training = item.year_training,
                                    result_training = item.result_training,
                                    is_history = IsHistory,
                                    is_active = true,
                                    created_by = User.Identity.Name,
                                    created_date = DateTime.Now,
                                    updated_by = User.Identity.Name,
                                    updated_date = DateTime.Now
                                });
                            }
                        }
                    }

                    // Recurrent rows follow the same rule as the aircraft rows, stored with the
                    // Recurrent training type code.
                    if (model.RecurrentTraining != null)
                    {
                        foreach (TrxLicExamBasicTrainingViewModel item in model.RecurrentTraining)
                        {
                            // Same five-field completeness test as above; partly filled recurrent
                            // rows are discarded.
                            if (item.name_of_school != null && item.name_of_school != "" && item.place_of_school != null && item.place_of_school != "" && item.duration_training != null && item.duration_training != "" && item.year_training != null && item.year_training != "" && item.result_training != null && item.result_training != "")
                            {
                                IsHistory = (item.id_trx_exam_basic_training != null) ? true : false;
                                entities.t_trx_lic_exam_basic_training.Add(new t_trx_lic_exam_basic_training
                                {
                                    id_trx_exam_basic_training = Guid.NewGuid().ToString().ToUpper(),
                                    id_trx_license = newid,
                                    id_type_basic_training = ExamTrainingType.Recurrent,
                                    name_of_school = item.name_of_school,
                                    place_of_school = item.place_of_school,
                                    duration_training = item.duration_training,
                                    year_training = item.year_training,
                                    result_training = item.result_training,
                                    is_history = IsHistory,
                                    is_active = true,
                                    created_by = User.Identity.Name,
                                    created_date = DateTime.Now,
                                    updated_by = User.Identity.Name,
                                    updated_date = DateTime.Now
                                });
                            }
                        }
                    }

                    // Pake variable i krn tidak punya ID Document yang ke tangkap di Model
                    int i = 0;
                    // Documents are matched to uploaded files by position, not by id. Row i reads
                    // the file posted under the key "[i].File", so the third row reads "[2].File".
                    // The loop needs the posted document list to be non-null.
                    foreach (MstDocUploadViewModel item in model.MstDocUploadViewModel)
                    {
                        // When no file arrives under that key, the row is still saved with
                        // whatever name, extension and data the form posted.
                        var file = Request.Files["[" + i + "].File"];
                        if (file != null)
                        {
                            // The name is the one sent by the client. The extension comes from it
                            // through Path.GetExtension, so "scan.pdf" gives ".pdf" and a name
                            // without a dot gives an empty string.
                            model.MstDocUploadViewModel[i].doc_file_name = file.FileName;
                            // Disposing the BinaryReader also closes the posted file's input
                            // stream.
                            using (var reader = new BinaryReader(file.InputStream))
                            {
                                model.MstDocUploadViewModel[i].doc_file_extension = Path.GetExtension(model.MstDocUploadViewModel[i].doc_file_name);
                                // ReadBytes(ContentLength) loads the whole file into memory.
                                // doc_file_size is not computed here; it comes from the posted
                                // model.
                                model.MstDocUploadViewModel[i].doc_file_data = reader.ReadBytes(file.ContentLength);
                            }
                        }

                        t_trx_uploaded_document tempUploadDoc = new t_trx_uploaded_document
                        {
                            id_trx_uploaded_doc = Guid.NewGuid().ToString().ToUpper(),
                            id_trx_license = newid,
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
                        // A document row is added for every posted entry, whether or not a file
                        // came with it.
                        entities.t_trx_uploaded_document.Add(tempUploadDoc);
                        i++;
                    }

                    // SaveChanges writes all the rows added above together, so a failure leaves
                    // none of them stored. Any exception becomes a 404 response instead of an
                    // error page.
                    try
                    {
                        entities.SaveChanges();
                    }
                    catch (Exception)
                    {
                        return HttpNotFound();
                    }
                }
            }
            // Success and invalid input both end here with a redirect to Home.
            return RedirectToAction("Index", "Home");
        }

        // Action Approval 01
        [CustomAuthorize]
        public ActionResult ApprovalAct01(string p_sn, string p_id_trx_license)
        {
            // The first approval step shows logs and the upload form.
            ViewBag.Logs = true;

            ViewBag.UploadDocumentForm = true;
            // The three flags choose which actions the view offers: here Y and R, but not N. The
            // POST calls the same method with the flags of the clicked button to get the action
            // code.
            ViewBag.WFActions = WorkflowAction.GetWFActions(true, false, true);

            BCIFormViewModel model = new BCIFormViewModel();
            model = GetLicenseBCIDetailBySnAndId(p_sn, p_id_trx_license);
            // "ACT01" is stamped after the helper call, and the model is stored under
            // "approval_data" for the POST to compare against.
            model.wf_activity_name = "ACT01";
            TempData["approval_data"] = model;

            return View("Approval", model);
        }


        /// <summary>
        /// After the guard, it works out the clicked action and advances the workflow. If the
        /// service returns "1", it updates the license notes, the training rows matched by id and
        /// the satisfied flag of each stored document, and adds remarks and a notes row. For R it
        /// also sets status REVISED and sends the revise e-mail after saving.
        /// </summary>
        [CustomAuthorize]
        [ValidateAntiForgeryToken]
        [HttpPost]
        [AcceptVerbs(HttpVerbs.Post)]
        public ActionResult ApprovalAct01(BCIFormViewModel model)
        {
            BCIFormViewModel oldModel = TempData["approval_data"] as BCIFormViewModel;
            // A missing entry, whether expired or already read, fails this check, and so does a
            // posted license id that differs from the stored one. Opening a second approval page
            // in the same session replaces "approval_data", so posting the first page then lands
            // on InternalError.
            if (oldModel == null || oldModel.TrxLicenseViewModel.id_trx_license != model.TrxLicenseViewModel.id_trx_license)
            {
                return RedirectToAction("InternalError", "Error");
            }

            if (ModelState.IsValid)
            {

                // A flag is true when a form field with that name was posted, which for submit
                // buttons means the one that was clicked.
                bool boolY = Request.Form["action_Y"] != null;
                bool boolN = Request.Form["action_N"] != null;
                bool boolR = Request.Form["action_R"] != null;

                // The code sent to the workflow is the kode of the first action returned for these
                // flags. If no button name was posted, the result depends on what GetWFActions
                // returns for three false flags.
                string actionValue = WorkflowAction.GetWFActions(boolY, boolN, boolR).Select(a => a.kode).FirstOrDefault();

                // for set another value
                string setStatus = null;

                // Only R sets a status. For Y and N the license keeps its stored status, and only
                // the workflow service moves on.
                if (boolR)
                {
                    setStatus = WorkflowStatus.REVISED;
                }

                // The workflow is called before any row changes. It uses the sn from the stored
                // model and the session's appCode. Any result other than "1" skips the whole
                // block, and the user is sent Home with no row changed. If the service succeeds
                // but SaveChanges later fails, the workflow step has already been taken.
                string result = ServiceInterface.DoActionWorkflow(actionValue, oldModel.TrxWfViewModel.sn, Session["appCode"] as string);

                if (result == "1")
                {
                    using (DbEntities entities = new DbEntities())
                    {
                        #region Update t_licAnse
                        // Update status menjadina 
                        // Update Trx_License :
                        // 1. Update id wf status nya
                        // 2. Update Notes nya
                        // 3. Update changedate & changeBy nya
                        t_trx_license license = entities.t_trx_license.Where(x => x.id_trx_license == oldModel.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                        // The license is looked up with the id from the stored model, not the
                        // posted one, and its notes are overwritten with the posted notes.
                        license.notes = model.TrxLicenseViewModel.notes;
                        license.updated_by = User.Identity.Name;
                        license.updated_date = DateTime.Now;
                        // setStatus is non-null only on this branch, so Y and N leave id_wf_status
                        // as it is.
                        if (boolR)
                        {
                            license.id_wf_status = setStatus;
                        }
                        #endregion

                        #region Update t_trx_lic_exam_basic_training
                        // Existing training rows are updated in place, matched by the posted id. A
                        // posted row without a matching id finds nothing and is skipped, so this
                        // step never inserts new training rows.
                        if (model.BasicKnowladgeTraining != null)
                        {
                            foreach (TrxLicExamBasicTrainingViewModel basic_knowladge in model.BasicKnowladgeTraining)
                            {
                                // Each row runs its own query through this context, so the changes
                                // are tracked and written by the single SaveChanges below.
                                var temp = entities.t_trx_lic_exam_basic_training.Where(a => a.id_trx_exam_basic_training == basic_knowladge.id_trx_exam_basic_training).FirstOrDefault();
                                // var lang telah di update dgn ID_TRx_License nya
                                if (temp != null)
                                {
                                    // Sebelum Edit di Assignm key nya terlebih dahulu
                                    temp.name_of_school = basic_knowladge.name_of_school;
                                    // All five text fields are replaced, even with empty values,
                                    // because basic-knowledge rows have no completeness check
                                    // here.
                                    temp.place_of_school = basic_knowladge.place_of_school;
                                    temp.duration_training = basic_knowladge.duration_training;
                                    temp.year_training = basic_knowladge.year_training;
                                    temp.result_training = basic_knowladge.result_training;
                                    temp.updated_by = User.Identity.Name;
                                    temp.updated_date = DateTime.Now;
                                }
                            }
                        }

                        // Aircraft rows must pass the five-field check before any lookup. A row
                        // with a blank field is neither updated nor cleared.
                        if (model.AircraftTypeRatingTraining != null)
                        {
                            foreach (TrxLicExamBasicTrainingViewModel aircraft_taining in model.AircraftTypeRatingTraining)
                            {
                                // Same emptiness test as in Register; whitespace-only values count
                                // as filled.
                                if (aircraft_taining.name_of_school != null && aircraft_taining.name_of_school != "" && aircraft_taining.place_of_school != null && aircraft_taining.place_of_school != "" && aircraft_taining.duration_training != null && aircraft_taining.duration_training != "" && aircraft_taining.year_training != null && aircraft_taining.year_training != "" && aircraft_taining.result_training != null && aircraft_taining.result_training != "")
                                {
                                    // Only rows that already exist can change; an id that is not
                                    // stored gives null and the row is skipped.
                                    var temp = entities.t_trx_lic_exam_basic_training.Where(a => a.id_trx_exam_basic_training == aircraft_taining.id_trx_exam_basic_training).FirstOrDefault();
                                    // var lang telah di update dgn ID_TRx_License nya
                                    if (temp != null)
                                    {
                                        // Sebelum Edit di Assignm key nya terlebih dahulu
                                        temp.name_of_school = aircraft_taining.name_of_school;
                                        // Only the text fields and the update stamps change; the
                                        // training type and license link stay as stored.
                                        temp.place_of_school = aircraft_taining.place_of_school;
                                        temp.duration_training = aircraft_taining.duration_training;
                                        temp.year_training = aircraft_taining.year_training;
                                        temp.result_training = aircraft_taining.result_training;
                                        temp.updated_by = User.Identity.Name;
                                        temp.updated_date = DateTime.Now;
                                    }
                                }
                            }
                        }

                        // Recurrent rows follow the same check-then-update pattern as the aircraft
                        // rows.
                        if (model.RecurrentTraining != null)
                        {
                            foreach (TrxLicExamBasicTrainingViewModel recurrent_taining in model.RecurrentTraining)
                            {
                                // A recurrent row with any empty field is left exactly as stored.
                                if (recurrent_taining.name_of_school != null && recurrent_taining.name_of_school != "" && recurrent_taining.place_of_school != null && recurrent_taining.place_of_school != "" && recurrent_taining.duration_training != null && recurrent_taining.duration_training != "" && recurrent_taining.year_training != null && recurrent_taining.year_training != "" && recurrent_taining.result_training != null && recurrent_taining.result_training != "")
                                {
                                    // The lookup is by the posted id alone; the license id is not
                                    // part of the match.
                                    var temp = entities.t_trx_lic_exam_basic_training.Where(a => a.id_trx_exam_basic_training == recurrent_taining.id_trx_exam_basic_training).FirstOrDefault();
                                    if (temp != null)
                                    {
                                        temp.name_of_school = recurrent_taining.name_of_school;
                                        temp.place_of_school = recurrent_taining.place_of_school;
                                        temp.duration_training = recurrent_taining.duration_training;
                                        temp.year_training = recurrent_taining.year_training;
                                        temp.result_training = recurrent_taining.result_training;
                                        temp.updated_by = User.Identity.Name;
                                        temp.updated_date = DateTime.Now;
                                    }
                                }
                            }
                        }
                        #endregion

                        #region Update Trx Upload Document

                        // Pake variable i krn tidak punya ID Document yang ke tangkap di Model
                        int i = 0;
                        // Untuk merubah jika ada document yang di update dari requestor
                        List<TrxUploadedDocumentViewModel> uploadedDocument = TrxUploadedDocumentDAL.GetListTrxUploadedDocumentByLicenseId(oldModel.TrxLicenseViewModel.id_trx_license);
                        // The loop walks the documents stored for the license and, for each one,
                        // looks for the posted row with the same id_trx_uploaded_doc. A null
                        // posted list stops the loop on its first pass, so no document changes.
                        // When no posted row matches, FirstOrDefault on bool? gives null, so
                        // is_satisfied becomes null and no remark is added.
                        foreach (TrxUploadedDocumentViewModel doc in uploadedDocument)
                        {
                            if (model.MstDocUploadViewModel == null) break;

                            // DAta ID Document harus di satuin terlebih dahulu
                            bool? data_boll = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).Select(a => a.is_satisfied).FirstOrDefault();
                            string data_sn = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).Select(a => a.doc_remark).FirstOrDefault();

                            // Update ulang t_trx_uploaded_document SET satisfied = data_boll
                            t_trx_uploaded_document dataUpdate = entities.t_trx_uploaded_document.Where(x => x.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).FirstOrDefault();
                            // The document is loaded through this context so the change is written
                            // by the shared SaveChanges. Its id comes from the DAL list, so the
                            // row is expected to exist.
                            dataUpdate.is_satisfied = data_boll;
                            dataUpdate.updated_by = User.Identity.Name;
                            dataUpdate.updated_date = DateTime.Now;

                            // A non-null remark always adds a new remarks row, even an empty
                            // string. Each approval therefore adds to the remark log instead of
                            // replacing earlier remarks.
                            if (data_sn != null)
                            {
                                entities.t_trx_uploaded_document_remarks.Add(new t_trx_uploaded_document_remarks
                                {
                                    id_trx_uploaded_doc_remarks = Guid.NewGuid().ToString().ToUpper(),
                                    id_trx_uploaded_doc = doc.id_trx_uploaded_doc,
                                    doc_remark = data_sn,
                                    is_active = true,
                                    created_by = User.Identity.Name,
                                    created_date = DateTime.Now
                                });
                            }

                            i++;
                        }

                        #endregion
                        #region Add Notes

                        // Every approval action adds one notes row tied to the license and to the
                        // workflow sn. Its text comes from model.Notes, not from the license notes
                        // field updated above.
                        entities.t_trx_license_notes.Add(new t_trx_license_notes
                        {
                            id_trx_lic_notes = Guid.NewGuid().ToString().ToUpper(),
                            id_trx_license = oldModel.TrxLicenseViewModel.id_trx_license,
                            wf_sn = oldModel.TrxWfViewModel.sn,
                            notes = model.Notes,
                            is_draft = false,
                            is_active = true,
                            created_by = User.Identity.Name,
                            created_date = DateTime.Now,
                            updated_by = User.Identity.Name,
                            updated_date = DateTime.Now
                        });

                        #endregion

                        // The revise e-mail is sent only after SaveChanges succeeds. An exception
                        // from the mail call is caught by the same handler, so the user sees
                        // InternalError even though the rows are already stored.
                        try
                        {
                            entities.SaveChanges();

                            if (boolR)
                            {
                                SendEmailRevise(model);
                            }
                        }
                        catch (Exception)
                        {
                            return RedirectToAction("InternalError", "Error");
                        }
                    }
                }
            }
            return RedirectToAction("Index", "Home");
        }

        // Action Approval 02
        [CustomAuthorize]
        public ActionResult ApprovalAct02(string p_sn, string p_id_trx_license)
        {

            // The second step turns on the remark log in addition to logs and the upload form.
            ViewBag.Logs = true;
            ViewBag.UploadDocumentForm = true;
            ViewBag.RemarkLog = true;

            // The same Y and R actions as step one are offered.
            ViewBag.WFActions = WorkflowAction.GetWFActions(true, false, true);

            BCIFormViewModel model = new BCIFormViewModel();
            model = GetLicenseBCIDetailBySnAndId(p_sn, p_id_trx_license);
            // "ACT02" is stamped, and "approval_data" is replaced, so any earlier approval page in
            // this session fails its POST check.
            model.wf_activity_name = "ACT02";
            TempData["approval_data"] = model;

            return View("Approval", model);
        }

        /// <summary>
        /// Same guard and workflow call as step one. This step does not touch license notes or
        /// training rows. The license row changes only for R, which sets status REVISED and later
        /// sends the revise e-mail.
        /// </summary>
        [CustomAuthorize]
        [AcceptVerbs(HttpVerbs.Post)]
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult ApprovalAct02(BCIFormViewModel model)
        {
            BCIFormViewModel oldModel = TempData["approval_data"] as BCIFormViewModel;
            // Both a missing TempData entry and a mismatched license id lead to the InternalError
            // page before the workflow is called.
            if (oldModel == null || oldModel.TrxLicenseViewModel.id_trx_license != model.TrxLicenseViewModel.id_trx_license)
            {
                return RedirectToAction("InternalError", "Error");
            }

            if (ModelState.IsValid)
            {
                // The flags are read once here. The action code and the R branch below read the
                // same form fields again, so they get the same values.
                bool boolY = Request.Form["action_Y"] != null;
                bool boolN = Request.Form["action_N"] != null;
                bool boolR = Request.Form["action_R"] != null;

                // The action code is the kode of the first action returned for the posted flags.
                string actionValue = WorkflowAction.GetWFActions(Request.Form["action_Y"] != null, Request.Form["action_N"] != null, Request.Form["action_R"] != null).Select(a => a.kode).FirstOrDefault();
                string setStatus = null;

                // Only R sets a status; Y and N leave setStatus null, and it is not used on those
                // paths.
                if (Request.Form["action_R"] != null)
                {
                    setStatus = WorkflowStatus.REVISED;
                }

                // Any result other than "1" means nothing is written and the user is sent Home.
                string result = ServiceInterface.DoActionWorkflow(actionValue, oldModel.TrxWfViewModel.sn, Session["appCode"] as string);

                if (result == "1")
                {
                    using (DbEntities entities = new DbEntities())
                    {
                        // The license row is loaded and changed only on R. For other actions only
                        // the document flags, remarks and the notes row are saved.
                        if (Request.Form["action_R"] != null)
                        {
                            // Update status menjadina 
                            // Update Trx_License :
                            // 1. Update id wf status nya
                            // 2. Update Notes nya
                            // 3. Update changedate & changeBy nya
                            t_trx_license license = entities.t_trx_license.Where(x => x.id_trx_license == oldModel.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                            // REVISED is written together with the update stamps; the license
                            // notes field is not changed in this step.
                            license.id_wf_status = setStatus;
                            license.updated_by = User.Identity.Name;
                            license.updated_date = DateTime.Now;
                        }

                        int i = 0;
                        // Untuk merubah jika ada document yang di update dari requestor
                        List<TrxUploadedDocumentViewModel> uploadedDocument = TrxUploadedDocumentDAL.GetListTrxUploadedDocumentByLicenseId(oldModel.TrxLicenseViewModel.id_trx_license);
                        // Stored documents get the satisfied flag and remark posted for the same
                        // id. Unmatched documents get a null flag, as in step one.
                        foreach (TrxUploadedDocumentViewModel doc in uploadedDocument)
                        {
                            if (model.MstDocUploadViewModel == null) break;

                            // DAta ID Document harus di satuin terlebih dahulu
                            bool? data_boll = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).Select(a => a.is_satisfied).FirstOrDefault();
                            string data_sn = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).Select(a => a.doc_remark).FirstOrDefault();

                            // Update ulang t_trx_uploaded_document SET satisfied = data_boll
                            t_trx_uploaded_document dataUpdate = entities.t_trx_uploaded_document.Where(x => x.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).FirstOrDefault();
                            // The flag is written as posted, including null.
                            dataUpdate.is_satisfied = data_boll;
                            dataUpdate.updated_by = User.Identity.Name;
                            dataUpdate.updated_date = DateTime.Now;

                            // Each non-null remark adds a new remarks row keyed to the document.
                            if (data_sn != null)
                            {
                                entities.t_trx_uploaded_document_remarks.Add(new t_trx_uploaded_document_remarks
                                {
                                    id_trx_uploaded_doc_remarks = Guid.NewGuid().ToString().ToUpper(),
                                    id_trx_uploaded_doc = doc.id_trx_uploaded_doc,
                                    doc_remark = data_sn,
                                    is_active = true,
                                    created_by = User.Identity.Name,
                                    created_date = DateTime.Now
                                });
                            }

                            i++;
                        }

                        // Notes,
                        entities.t_trx_license_notes.Add(new t_trx_license_notes
                        {
                            id_trx_lic_notes = Guid.NewGuid().ToString().ToUpper(),
                            id_trx_license = oldModel.TrxLicenseViewModel.id_trx_license,
                            wf_sn = oldModel.TrxWfViewModel.sn,
                            notes = model.Notes,
                            is_draft = false,
                            is_active = true,
                            created_by = User.Identity.Name,
                            created_date = DateTime.Now,
                            updated_by = User.Identity.Name,
                            updated_date = DateTime.Now
                        });

                        // The notes row and the document changes are saved together. The revise
                        // e-mail follows only after a successful save, and a mail error also leads
                        // to InternalError.
                        try
                        {
                            entities.SaveChanges();

                            if (boolR)
                            {
                                SendEmailRevise(model);
                            }
                        }
                        catch (Exception)
                        {
                            return RedirectToAction("InternalError", "Error");
                        }
                    }
                }
            }
            return RedirectToAction("Index", "Home");
        }

        // Action Approval 03
        [CustomAuthorize]
        public ActionResult ApprovalAct03(string p_sn, string p_id_trx_license)
        {
            // The third step shows logs and the upload form but turns off document notes, the
            // remark log and upload status.
            ViewBag.Logs = true;
            ViewBag.UploadDocumentForm = true;
            ViewBag.documentUploadNote = false;
            ViewBag.RemarkLog = false;
            ViewBag.documentUploadStatus = false;

            // Y and N are offered here but not R, so this step cannot send the license back for
            // revision.
            var wf = WorkflowAction.GetWFActions(true, true, false);
            // Only the label of the first action is changed for the view. The POST builds a new
            // list, so the kode it sends is not affected. The indexer needs the list to hold at
            // least one entry.
            wf[0].name = "Approved";
            ViewBag.WFActions = wf;

            BCIFormViewModel model = new BCIFormViewModel();
            model = GetLicenseBCIDetailBySnAndId(p_sn, p_id_trx_license);
            // "ACT03" is stamped and the model replaces "approval_data".
            model.wf_activity_name = "ACT03";
            TempData["approval_data"] = model;

            return View("Approval", model);
        }

        /// <summary>
        /// The posted form binds to SPLApprovalViewModel. Only its TrxLicenseViewModel,
        /// MstDocUploadViewModel and Notes are read. Y moves the license to PRINT and sets the
        /// issue date, N moves it to REJECTED, and the document flags and a notes row are saved as
        /// in the earlier steps. No e-mail is sent here.
        /// </summary>
        [CustomAuthorize]
        [AcceptVerbs(HttpVerbs.Post)]
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult ApprovalAct03(SPLApprovalViewModel model)
        {
            BCIFormViewModel oldModel = TempData["approval_data"] as BCIFormViewModel;
            // The stored model is still a BCIFormViewModel, so the guard compares license ids
            // across the two model types.
            if (oldModel == null || oldModel.TrxLicenseViewModel.id_trx_license != model.TrxLicenseViewModel.id_trx_license)
            {
                return RedirectToAction("InternalError", "Error");
            }

            if (ModelState.IsValid)
            {
                bool boolY = Request.Form["action_Y"] != null;
                bool boolN = Request.Form["action_N"] != null;
                bool boolR = Request.Form["action_R"] != null;

                string actionValue = WorkflowAction.GetWFActions(boolY, boolN, boolR).Select(a => a.kode).FirstOrDefault();
                string setStatus = null;

                // Y maps to PRINT and N to REJECTED. The workflow service gets the action code
                // separately, from GetWFActions.
                if (boolY)
                {
                    setStatus = WorkflowStatus.PRINT;
                }
                else if (boolN)
                {
                    setStatus = WorkflowStatus.REJECTED;
                }

                // The status change and everything below happen only when the service returns "1".
                string result = ServiceInterface.DoActionWorkflow(actionValue, oldModel.TrxWfViewModel.sn, Session["appCode"] as string);

                if (result == "1")
                {
                    using (DbEntities entities = new DbEntities())
                    {
                        t_trx_license license = entities.t_trx_license.Where(x => x.id_trx_license == oldModel.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                        // setStatus is written to the license together with the update stamps.
                        license.id_wf_status = setStatus;
                        license.updated_by = User.Identity.Name;
                        license.updated_date = DateTime.Now;

                        // The issue date is set only on approval and uses the server's local time.
                        if (boolY)
                        {
                            license.lic_issued_date = DateTime.Now;
                        }

                        int i = 0;
                        // Untuk merubah jika ada document yang di update dari requestor
                        List<TrxUploadedDocumentViewModel> uploadedDocument = TrxUploadedDocumentDAL.GetListTrxUploadedDocumentByLicenseId(oldModel.TrxLicenseViewModel.id_trx_license);
                        // Document flags and remarks are handled as in the earlier steps, matched
                        // by document id.
                        foreach (TrxUploadedDocumentViewModel doc in uploadedDocument)
                        {
                            if (model.MstDocUploadViewModel == null) break;

                            // DAta ID Document harus di satuin terlebih dahulu
                            bool? data_boll = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).Select(a => a.is_satisfied).FirstOrDefault();
                            string data_sn = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).Select(a => a.doc_remark).FirstOrDefault();

                            // Update ulang t_trx_uploaded_document SET satisfied = data_boll
                            t_trx_uploaded_document dataUpdate = entities.t_trx_uploaded_document.Where(x => x.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).FirstOrDefault();
                            // A stored document with no matching posted row gets a null flag.
                            dataUpdate.is_satisfied = data_boll;
                            dataUpdate.updated_by = User.Identity.Name;
                            dataUpdate.updated_date = DateTime.Now;

                            // Only a non-null remark adds a new remarks row.
                            if (data_sn != null)
                            {
                                entities.t_trx_uploaded_document_remarks.Add(new t_trx_uploaded_document_remarks
                                {
                                    id_trx_uploaded_doc_remarks = Guid.NewGuid().ToString().ToUpper(),
                                    id_trx_uploaded_doc = doc.id_trx_uploaded_doc,
                                    doc_remark = data_sn,
                                    is_active = true,
                                    created_by = User.Identity.Name,
                                    created_date = DateTime.Now
                                });
                            }

                            i++;
                        }

                        // Notes,
                        entities.t_trx_license_notes.Add(new t_trx_license_notes
                        {
                            id_trx_lic_notes = Guid.NewGuid().ToString().ToUpper(),
                            id_trx_license = oldModel.TrxLicenseViewModel.id_trx_license,
                            wf_sn = oldModel.TrxWfViewModel.sn,
                            notes = model.Notes,
                            is_draft = false,
                            is_active = true,
                            created_by = User.Identity.Name,
                            created_date = DateTime.Now,
                            updated_by = User.Identity.Name,
                            updated_date = DateTime.Now
                        });

                        // One SaveChanges writes the status, the document flags, the remarks and
                        // the notes row.
                        try
                        {
                            entities.SaveChanges();
                        }
                        catch (Exception)
                        {
                            return RedirectToAction("InternalError", "Error");
                        }
                    }
                }
            }
            return RedirectToAction("Index", "Home");
        }

        // Action Approval 04
        [CustomAuthorize]
        public ActionResult ApprovalAct04(string p_sn, string p_id_trx_license)
        {

            // Define Controller Untuk Base Form Approval
            ViewBag.Logs = true;
            // The fourth step shows the remark log and license generation; its only button comes
            // from GetButtonPrint.
            ViewBag.RemarkLog = true;
            ViewBag.GenerateLicense = true;
            ViewBag.WFActions = WorkflowAction.GetButtonPrint();

            // Define setting Active & InActive
            using (DbEntities entities = new DbEntities())
            {
                // The stored procedure runs each time this page is opened, before the detail is
                // loaded, so the model shows its effect. It uses its own short-lived context,
                // disposed right after the call.
                entities.sp_set_active_by_ishistory(p_id_trx_license, true, false);
            }

            // define Model action
            BCIFormViewModel model = new BCIFormViewModel();
            model = GetLicenseBCIDetailBySnAndId(p_sn, p_id_trx_license);
            // "ACT04" is stamped, and the model is stored for the printing POST.
            model.wf_activity_name = "ACT04";
            TempData["approval_data"] = model;

            return View("Approval", model);
        }

        // Action Approval 004 Cetak License
        [CustomAuthorize]
        [AcceptVerbs(HttpVerbs.Post)]
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult ApprovalAct04(BCIFormViewModel model)
        {
            BCIFormViewModel oldModel = TempData["approval_data"] as BCIFormViewModel;
            // The same TempData guard as the other steps: a missing or different license id goes
            // to InternalError.
            if (oldModel == null || oldModel.TrxLicenseViewModel.id_trx_license != model.TrxLicenseViewModel.id_trx_license)
            {
                return RedirectToAction("InternalError", "Error");
            }

            if (ModelState.IsValid)
            {
                // Aksi ini tidak akan digunakan tpi akan di set next printing ke workflow
                string actionValue = WorkflowStatus.SCAN;
                // The action code is fixed at "Y", so the Request.Form flags are never read here.
                // actionValue holds the license status to store, not a workflow code.
                string result = ServiceInterface.DoActionWorkflow("Y", oldModel.TrxWfViewModel.sn, Session["appCode"] as string);

                if (result == "1")
                {
                    using (DbEntities entities = new DbEntities())
                    {
                        t_trx_license license = entities.t_trx_license.Where(x => x.id_trx_license == oldModel.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                        // The license moves to SCAN only after the workflow call returned "1".
                        license.id_wf_status = actionValue;
                        license.updated_by = User.Identity.Name;
                        license.updated_date = DateTime.Now;
                        entities.t_trx_license_notes.Add(new t_trx_license_notes
                        {
                            id_trx_lic_notes = Guid.NewGuid().ToString().ToUpper(),
                            id_trx_license = oldModel.TrxLicenseViewModel.id_trx_license,
                            wf_sn = oldModel.TrxWfViewModel.sn,
                            notes = model.Notes,
                            is_draft = false,
                            is_active = true,
                            created_by = User.Identity.Name,
                            created_date = DateTime.Now,
                            updated_by = User.Identity.Name,
                            updated_date = DateTime.Now
                        });

                        try
                        {
                            // Status and notes row are saved together; any failure leads to
                            // InternalError after the workflow step was already taken.
                            entities.SaveChanges();
                        }
                        catch (Exception)
                        {
                            return RedirectToAction("InternalError", "Error");
                        }
                    }
                }
            }
            return RedirectToAction("Index", "Home");
        }

        // Action Approval 05
        [CustomAuthorize]
        public ActionResult ApprovalAct05(string p_sn, string p_id_trx_license)
        {
            ViewBag.Logs = true;
            // The fifth step offers the scanned-license upload and a finish button.
            ViewBag.UploadLicenseScan = true;
            ViewBag.WFActions = WorkflowAction.GetButtonFinish();

            BCIFormViewModel model = new BCIFormViewModel();
            model = GetLicenseBCIDetailBySnAndId(p_sn, p_id_trx_license);
            // "ACT05" is stamped, and the model goes into "approval_data" for the upload POST.
            model.wf_activity_name = "ACT05";
            TempData["approval_data"] = model;

            return View("Approval", model);
        }

        [CustomAuthorize]
        [AcceptVerbs(HttpVerbs.Post)]
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult ApprovalAct05(BCIFormViewModel model)
        {
            BCIFormViewModel oldModel = TempData["approval_data"] as BCIFormViewModel;
            // A missing or different license id goes to InternalError before any workflow call.
            if (oldModel == null || oldModel.TrxLicenseViewModel.id_trx_license != model.TrxLicenseViewModel.id_trx_license)
            {
                return RedirectToAction("InternalError", "Error");
            }

            if (ModelState.IsValid)
            {
                // FINISHED is the status written to the license after a successful workflow call.
                string actionValue = WorkflowStatus.FINISHED;
                // The action code sent to the service is always "Y".
                string result = ServiceInterface.DoActionWorkflow("Y", oldModel.TrxWfViewModel.sn, Session["appCode"] as string);

                if (result == "1")
                {
                    using (DbEntities entities = new DbEntities())
                    {
                        t_trx_license license = entities.t_trx_license.Where(x => x.id_trx_license == oldModel.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                        // The status is changed on the tracked license row and written with the
                        // notes row and any upload.
                        license.id_wf_status = actionValue;
                        license.updated_by = User.Identity.Name;
                        license.updated_date = DateTime.Now;
                        entities.t_trx_license_notes.Add(new t_trx_license_notes
                        {
                            id_trx_lic_notes = Guid.NewGuid().ToString().ToUpper(),
                            id_trx_license = oldModel.TrxLicenseViewModel.id_trx_license,
                            wf_sn = oldModel.TrxWfViewModel.sn,
                            notes = model.Notes,
                            is_draft = false,
                            is_active = true,
                            created_by = User.Identity.Name,
                            created_date = DateTime.Now,
                            updated_by = User.Identity.Name,
                            updated_date = DateTime.Now
                        });

                        // The scan is read from the fixed form key
                        // "TrxLicenseUploadViewModel.File"; only a non-null file adds an upload
                        // row.
                        System.Web.HttpPostedFileBase file = Request.Files["TrxLicenseUploadViewModel.File"];
                        if (file != null)
                        {
                            // The file name comes from the client and the bytes from the stream.
                            // Extension and size are copied from the posted model, not computed
                            // from the file.
                            model.TrxLicenseUploadViewModel.doc_file_name = file.FileName;
                            using (var reader = new BinaryReader(file.InputStream))
                            {
                                model.TrxLicenseUploadViewModel.doc_file_data = reader.ReadBytes(file.ContentLength);
                            }
                            // The upload row links to the id of the license row loaded above. Its
                            // key is a Guid value, not an upper-case string.
                            entities.t_trx_license_upload.Add(new t_trx_license_upload
                            {
                                id_trx_license_upload = Guid.NewGuid(),
                                id_trx_license = license.id_trx_license,
                                doc_file_name = model.TrxLicenseUploadViewModel.doc_file_name,
                                doc_file_extension = model.TrxLicenseUploadViewModel.doc_file_extension,
                                doc_file_data = model.TrxLicenseUploadViewModel.doc_file_data,
                                doc_file_size = model.TrxLicenseUploadViewModel.doc_file_size,
                                is_active = true,
                                created_by = User.Identity.Name,
                                created_date = DateTime.Now,
                                updated_by = User.Identity.Name,
                                updated_date = DateTime.Now
                            });

                        }
                        try
                        {
                            entities.SaveChanges();
                            // The completion e-mail is sent only after the save. A mail exception
                            // still leads to InternalError, even though the rows are stored.
                            SendEmail(model);
                        }
                        catch (Exception)
                        {
                            return RedirectToAction("InternalError", "Error");
                        }
                    }
                }
            }
            return RedirectToAction("Index", "Home");
        }

        // Action Approval 06
        [CustomAuthorize]
        public ActionResult ApprovalAct06(string p_sn, string p_id_trx_license)
        {
            // Define Controller Untuk Base Form Approval
            ViewBag.Logs = true;
            // The last step offers only the delivered button and turns on the registration-number
            // check in the view.
            ViewBag.WFActions = WorkflowAction.GetButtonDelivered();
            ViewBag.CheckingRegNo = true;
            BCIFormViewModel model = new BCIFormViewModel();
            model = GetLicenseBCIDetailBySnAndId(p_sn, p_id_trx_license);
            // "ACT06" is stamped, and the model is stored under "approval_data".
            model.wf_activity_name = "ACT06";
            TempData["approval_data"] = model;

            return View("Approval", model);
        }

        /// <summary>
        /// Marks the license DELIVERED after a "Y" workflow call. It records who received the
        /// license and their ID card number from the posted model, and adds a notes row.
        /// </summary>
        [CustomAuthorize]
        [AcceptVerbs(HttpVerbs.Post)]
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult ApprovalAct06(BCIFormViewModel model)
        {
            BCIFormViewModel oldModel = TempData["approval_data"] as BCIFormViewModel;
            // A missing or different license id goes to InternalError before any workflow call.
            if (oldModel == null || oldModel.TrxLicenseViewModel.id_trx_license != model.TrxLicenseViewModel.id_trx_license)
            {
                return RedirectToAction("InternalError", "Error");
            }

            if (ModelState.IsValid)
            {
                // Aksi ini tidak akan digunakan tpi akan di set next printing ke workflow
                string actionValue = WorkflowStatus.DELIVERED;
                // As in steps four and five, the code sent is always "Y", whatever button was
                // posted.
                string result = ServiceInterface.DoActionWorkflow("Y", oldModel.TrxWfViewModel.sn, Session["appCode"] as string);

                if (result == "1")
                {
                    using (DbEntities entities = new DbEntities())
                    {
                        t_trx_license license = entities.t_trx_license.Where(x => x.id_trx_license == oldModel.TrxLicenseViewModel.id_trx_license).FirstOrDefault();

                        // Status, receiver name and card id are written only when the service
                        // returned "1".
                        license.id_wf_status = actionValue;
                        license.updated_by = User.Identity.Name;
                        license.updated_date = DateTime.Now;
                        // The receiver fields come straight from the posted form, with no check in
                        // this action.
                        license.accepted_by = model.TrxLicenseViewModel.accepted_by;
                        license.id_card_accepted = model.TrxLicenseViewModel.id_card_accepted;

                        entities.t_trx_license_notes.Add(new t_trx_license_notes
                        {
                            id_trx_lic_notes = Guid.NewGuid().ToString().ToUpper(),
                            id_trx_license = oldModel.TrxLicenseViewModel.id_trx_license,
                            wf_sn = oldModel.TrxWfViewModel.sn,
                            notes = model.Notes,
                            is_draft = false,
                            is_active = true,
                            created_by = User.Identity.Name,
                            created_date = DateTime.Now,
                            updated_by = User.Identity.Name,
                            updated_date = DateTime.Now
                        });

                        try
                        {
                            // A failed save shows InternalError, but the workflow step has already
                            // been taken.
                            entities.SaveChanges();
                        }
                        catch (Exception)
                        {
                            return RedirectToAction("InternalError", "Error");
                        }
                    }
                }
            }
            return RedirectToAction("Index", "Home");
        }

        /// <summary>
        /// Builds the full detail model used by every approval step, Views and Revise. It loads the
        /// license by id and its applicant, and splits the training rows into the three types,
        /// giving an empty list one blank row. It also loads notes, the workflow record for sn and
        /// the uploaded documents. Earlier licenses of the same applicant, SOP type and license
        /// type become certificate rows. When that list is not null, it also sets ViewBag.ReadOnly
        /// to true for the calling action's view.
        /// </summary>
        private BCIFormViewModel GetLicenseBCIDetailBySnAndId(string sn, string id_trx_license)
        {
            BCIFormViewModel model = new BCIFormViewModel();

            #region Master Data for request
            // DATA Master Should be request
            model.TrxLicenseViewModel = new TrxLicenseViewModel();
            model.TrxLicenseViewModel.id_sop_type_value = MstLookupDAL.GetLookupValueByIdLookup(model.TrxLicenseViewModel.id_sop_type);
            // Wajib di Request semua
            #endregion

            model.TrxLicenseViewModel = TrxLicenseDAL.GetTrxLicenseById(id_trx_license);
            // The applicant comes from the stored license, so the license lookup must return a
            // record before this line.
            model.Applicant = MstApplicantDAL.GetApplicantById(model.TrxLicenseViewModel.id_applicant);

            // One query returns all training rows of the license; the three lists below are
            // filtered from it in memory.
            List<TrxLicExamBasicTrainingViewModel> listExamBasicTraining = TrxLicExamBasicTrainingDAL.GetListTrxLicExamBasicTrainingByJoinLookupLicenseId(id_trx_license);
            // The type codes are copied into locals that the filter lambdas below use.
            string basic_knowladge = ExamTrainingType.BasicKnowladge, aircraft = ExamTrainingType.AricraftType, recurrent = ExamTrainingType.Recurrent;
            // ToList never returns null, so the Count test decides whether the blank row is added.
            // With rows of types basic, recurrent and recurrent, basic keeps one row, aircraft
            // gets one blank row and recurrent keeps two.
            model.BasicKnowladgeTraining = listExamBasicTraining.Where(a => a.id_type_basic_training == basic_knowladge).ToList();
            if (model.BasicKnowladgeTraining == null || model.BasicKnowladgeTraining.Count() == 0)
            {
                model.BasicKnowladgeTraining = new List<TrxLicExamBasicTrainingViewModel>();
                model.BasicKnowladgeTraining.Add(new TrxLicExamBasicTrainingViewModel());

            }
            // Aircraft-type rows are filtered the same way; with none stored, the list gets one
            // blank row.
            model.AircraftTypeRatingTraining = listExamBasicTraining.Where(a => a.id_type_basic_training == aircraft).ToList();
            if (model.AircraftTypeRatingTraining == null || model.AircraftTypeRatingTraining.Count() == 0)
            {
                model.AircraftTypeRatingTraining = new List<TrxLicExamBasicTrainingViewModel>();
                model.AircraftTypeRatingTraining.Add(new TrxLicExamBasicTrainingViewModel());
            }
            // Recurrent rows are filtered last, with the same blank-row rule.
            model.RecurrentTraining = listExamBasicTraining.Where(a => a.id_type_basic_training == recurrent).ToList();
            if (model.RecurrentTraining == null || model.RecurrentTraining.Count() == 0)
            {
                model.RecurrentTraining = new List<TrxLicExamBasicTrainingViewModel>();
                model.RecurrentTraining.Add(new TrxLicExamBasicTrainingViewModel());
            }

            // Notes are loaded by license id, and the workflow record by the sn passed in. The
            // approval POSTs read TrxWfViewModel.sn from the stored copy of this model.
            model.TrxLicenseNotesViewModel = TrxLicenseNotesDAL.GetListTrxLicenseNotesByLicenseId(id_trx_license);
            model.TrxWfViewModel = TrxWfDAL.GetTrxWfBySn(sn);
            // The document list comes from the stored uploads of the license, so each entry
            // carries the id_trx_uploaded_doc the POSTs match on.
            model.MstDocUploadViewModel = TrxUploadedDocumentDAL.GetListTrxUploadedDocumentByLicenseIdWithJoin(id_trx_license);
            // An empty upload model is supplied so the scan-upload part of the view has an object
            // to bind to.
            model.TrxLicenseUploadViewModel = new TrxLicenseUploadViewModel();
            model.BasicCertificateExam = new List<BCEFormViewModel>();
            // Assignemnt yg double tidak akan muncul
            List<TrxLicenseViewModel> listLicense = TrxLicenseDAL.GetTheLastMstLicenseToTrxByIdSopTypeAndIdApplicantList(model.TrxLicenseViewModel.id_sop_type, model.TrxLicenseViewModel.id_license_type, model.Applicant.id_applicant);

            // A null list returns early, without the certificate lists and without touching
            // ViewBag.ReadOnly.
            if (listLicense == null)
            {
                return model;
            }
            else
            {
                // Each earlier license becomes a BCEFormViewModel with the numbers of its first
                // selected certificate exam, as in Register.
                foreach (TrxLicenseViewModel license in listLicense)
                {
                    BCEFormViewModel temp = new BCEFormViewModel();
                    temp.TrxLicenseViewModel = license;
                    List<TrxLicExamBasicCertificateViewModel> valueList = TrxLicBasicCertificateDAL.GetListMstLicExamBasicCertificateToTrxByJoinLookupLicenseId(license.id_trx_license);
                    temp.exam_attandance_number = valueList.Where(a => a.is_selected).Select(a => a.exam_attandance_number).FirstOrDefault();
                    temp.exam_number = valueList.Where(a => a.is_selected).Select(a => a.exam_number).FirstOrDefault();
                    model.BasicCertificateExam.Add(temp);
                }
                // The full certificate list comes from the stored-procedure call for applicant and
                // SOP type.
                model.TrxLicExamBasicCertificateViewModel = TrxLicBasicCertificateDAL.GetListMstLicExamBasicCertificateToTrxUsingSp(model.Applicant.id_applicant, model.TrxLicenseViewModel.id_sop_type);

                // ViewBag belongs to the controller instance, so this value reaches the calling
                // action's view. Revise sets it back to false after calling this helper.
                ViewBag.ReadOnly = true;
                return model;
            }

        }

        // Revise action
        [CustomAuthorize]
        public ActionResult Revise(string p_sn, string p_id_trx_license)
        {
            // The detail model is stored under "revise_data" for the revise POST.
            var model = GetLicenseBCIDetailBySnAndId(p_sn, p_id_trx_license);
            TempData["revise_data"] = model;
            ViewBag.DocUploadFileSize = MstParameterDAL.GetDataById("MAX_FILE_UPLOAD_SIZE").param_value;
            // This line runs after the helper call, so its false replaces the true the helper may
            // have set, and the form becomes editable.
            ViewBag.ReadOnly = false;
            return View(model);
        }

        /// <summary>
        /// Sends "Y" to the workflow. When the service returns "1" and the model is valid, it sets
        /// the license to INPROGRESS and updates its notes and the existing training rows. It then
        /// replaces the file of each document that was stored with is_satisfied false, and adds a
        /// notes row.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        [AcceptVerbs(HttpVerbs.Post)]
        [CustomAuthorize]
        public ActionResult Revise(BCIFormViewModel model)
        {
            // The stored model supplies the workflow sn, the license id and the earlier satisfied
            // flag of each document.
            BCIFormViewModel oldModel = TempData["revise_data"] as BCIFormViewModel;

            // The third argument here is the user name; the approval actions pass
            // Session["appCode"] instead.
            string result = ServiceInterface.DoActionWorkflow("Y", oldModel.TrxWfViewModel.sn, User.Identity.Name);

            if (result == "1")
            {
                {
                    // The ModelState check comes after the workflow call and guards only the row
                    // changes.
                    if (ModelState.IsValid)
                    {
                        using (DbEntities entities = new DbEntities())
                        {
                            t_trx_license license = entities.t_trx_license.Where(x => x.id_trx_license == oldModel.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                            // The license goes back to INPROGRESS, and its notes are replaced with
                            // the posted text.
                            license.id_wf_status = WorkflowStatus.INPROGRESS;
                            license.notes = model.TrxLicenseViewModel.notes;
                            license.updated_by = User.Identity.Name;
                            license.updated_date = DateTime.Now;

                            // Training rows are updated by id exactly as in step one; posted rows
                            // without a stored id are ignored.
                            if (model.BasicKnowladgeTraining != null)
                            {
                                foreach (TrxLicExamBasicTrainingViewModel basic_knowladge in model.BasicKnowladgeTraining)
                                {
                                    var temp = entities.t_trx_lic_exam_basic_training.Where(a => a.id_trx_exam_basic_training == basic_knowladge.id_trx_exam_basic_training).FirstOrDefault();
                                    // var lang telah di update dgn ID_TRx_License nya
                                    if (temp != null)
                                    {
                                        // Sebelum Edit di Assignm key nya terlebih dahulu
                                        temp.name_of_school = basic_knowladge.name_of_school;
                                        // Basic-knowledge rows are overwritten without an
                                        // emptiness check.
                                        temp.place_of_school = basic_knowladge.place_of_school;
                                        temp.duration_training = basic_knowladge.duration_training;
                                        temp.year_training = basic_knowladge.year_training;
                                        temp.result_training = basic_knowladge.result_training;
                                        temp.updated_by = User.Identity.Name;
                                        temp.updated_date = DateTime.Now;
                                    }
                                }
                            }

                            // Aircraft rows need all five fields filled before the matching row is
                            // updated.
                            if (model.AircraftTypeRatingTraining != null)
                            {
                                foreach (TrxLicExamBasicTrainingViewModel aircraft_taining in model.AircraftTypeRatingTraining)
                                {
                                    if (aircraft_taining.name_of_school != null && aircraft_taining.name_of_school != "" && aircraft_taining.place_of_school != null && aircraft_taining.place_of_school != "" && aircraft_taining.duration_training != null && aircraft_taining.duration_training != "" && aircraft_taining.year_training != null && aircraft_taining.year_training != "" && aircraft_taining.result_training != null && aircraft_taining.result_training != "")
                                    {
                                        var temp = entities.t_trx_lic_exam_basic_training.Where(a => a.id_trx_exam_basic_training == aircraft_taining.id_trx_exam_basic_training).FirstOrDefault();
                                        // var lang telah di update dgn ID_TRx_License nya
                                        if (temp != null)
                                        {
                                            // Sebelum Edit di Assignm key nya terlebih dahulu
                                            temp.name_of_school = aircraft_taining.name_of_school;
                                            // Only the text fields and update stamps change.
                                            temp.place_of_school = aircraft_taining.place_of_school;
                                            temp.duration_training = aircraft_taining.duration_training;
                                            temp.year_training = aircraft_taining.year_training;
                                            temp.result_training = aircraft_taining.result_training;
                                            temp.updated_by = User.Identity.Name;
                                            temp.updated_date = DateTime.Now;
                                        }
                                    }
                                }
                            }

                            // Recurrent rows follow the same check-then-update rule.
                            if (model.RecurrentTraining != null)
                            {
                                foreach (TrxLicExamBasicTrainingViewModel recurrent_taining in model.RecurrentTraining)
                                {
                                    if (recurrent_taining.name_of_school != null && recurrent_taining.name_of_school != "" && recurrent_taining.place_of_school != null && recurrent_taining.place_of_school != "" && recurrent_taining.duration_training != null && recurrent_taining.duration_training != "" && recurrent_taining.year_training != null && recurrent_taining.year_training != "" && recurrent_taining.result_training != null && recurrent_taining.result_training != "")
                                    {
                                        var temp = entities.t_trx_lic_exam_basic_training.Where(a => a.id_trx_exam_basic_training == recurrent_taining.id_trx_exam_basic_training).FirstOrDefault();
                                        if (temp != null)
                                        {
                                            // A matching recurrent row gets all five posted values
                                            // and a new update stamp.
                                            temp.name_of_school = recurrent_taining.name_of_school;
                                            temp.place_of_school = recurrent_taining.place_of_school;
                                            temp.duration_training = recurrent_taining.duration_training;
                                            temp.year_training = recurrent_taining.year_training;
                                            temp.result_training = recurrent_taining.result_training;
                                            temp.updated_by = User.Identity.Name;
                                            temp.updated_date = DateTime.Now;
                                        }
                                    }
                                }
                            }


                            // Pake variable i krn tidak punya ID Document yang ke tangkap di Model
                            int i = 0;
                            // Posted documents are walked by position. Each one is matched to the
                            // stored copy by id_trx_uploaded_doc, so every posted id must exist in
                            // the stored list.
                            foreach (MstDocUploadViewModel item in model.MstDocUploadViewModel)
                            {
                                // The satisfied flag is taken from the stored copy, so a value
                                // edited in the form cannot unlock a document.
                                MstDocUploadViewModel OldUploadedDocument = oldModel.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == model.MstDocUploadViewModel[i].id_trx_uploaded_doc).FirstOrDefault();

                                // With bool?, "== false" holds only for false. A document stored
                                // as null or true is never replaced in this step.
                                if (OldUploadedDocument.is_satisfied == false)
                                {
                                    // The file key follows the posted row's position, so the
                                    // second row reads "[1].File".
                                    var file = Request.Files["[" + i + "].File"];
                                    if (file != null)
                                    {
                                        model.MstDocUploadViewModel[i].doc_file_name = file.FileName;
                                        using (var reader = new BinaryReader(file.InputStream))
                                        {
                                            // Only the name and bytes are taken from the file;
                                            // extension and size stay as the form posted them.
                                            model.MstDocUploadViewModel[i].doc_file_data = reader.ReadBytes(file.ContentLength);
                                        }
                                    }

                                    // The stored row gets new update stamps even when no file was
                                    // sent.
                                    t_trx_uploaded_document dataUpdate = entities.t_trx_uploaded_document.Where(x => x.id_trx_uploaded_doc == OldUploadedDocument.id_trx_uploaded_doc).FirstOrDefault();
                                    dataUpdate.updated_by = User.Identity.Name;
                                    dataUpdate.updated_date = DateTime.Now;

                                    // The file fields are replaced only when a non-empty file
                                    // arrived; a zero-length upload keeps the earlier file.
                                    if (file != null && file.ContentLength > 0)
                                    {
                                        dataUpdate.doc_file_name = model.MstDocUploadViewModel[i].doc_file_name;
                                        dataUpdate.doc_file_extension = model.MstDocUploadViewModel[i].doc_file_extension;
                                        dataUpdate.doc_file_data = model.MstDocUploadViewModel[i].doc_file_data;
                                        dataUpdate.doc_file_size = model.MstDocUploadViewModel[i].doc_file_size;
                                    }
                                }
                                i++;
                            }

                            // Each revision adds a notes row tied to the license and workflow sn,
                            // with the posted Notes text.
                            entities.t_trx_license_notes.Add(new t_trx_license_notes
                            {
                                id_trx_lic_notes = Guid.NewGuid().ToString().ToUpper(),
                                id_trx_license = oldModel.TrxLicenseViewModel.id_trx_license,
                                wf_sn = oldModel.TrxWfViewModel.sn,
                                notes = model.Notes,
                                is_draft = false,
                                is_active = true,
                                created_by = User.Identity.Name,
                                created_date = DateTime.Now,
                                updated_by = User.Identity.Name,
                                updated_date = DateTime.Now
                            });

                            // All changes are saved together; a failure leads to InternalError
                            // after the workflow step was taken.
                            try
                            {
                                entities.SaveChanges();
                            }
                            catch (Exception)
                            {
                                return RedirectToAction("InternalError", "Error");
                            }
                        }
                    }
                }
            }
            return RedirectToAction("Index", "Home");
        }

        /// <summary>
        /// Builds the completion e-mail model and passes it to MstEmailDAL.DeliveredEmailToUser.
        /// The model holds the license, the applicant, the user who created the license and the
        /// certificate abbreviation of its license type, plus the sender and image path from
        /// appSettings and an absolute link to the PDF report. Callers ignore the returned model.
        /// </summary>
        private MstEmailViewModel SendEmail(BCIFormViewModel model)
        {
            MstEmailViewModel emailModel = new MstEmailViewModel();
            emailModel.TrxLicense = model.TrxLicenseViewModel;
            emailModel.Applicant = model.Applicant;
            // The recipient user is looked up by the license's created_by, as posted back by the
            // form.
            emailModel.MstUser = MstUserDAL.GetMstUserByUsername(model.TrxLicenseViewModel.created_by);
            // The certificate name is the lookup abbreviation of the license type id.
            emailModel.CertificateName = MstLookupDAL.GetLookupAbbrByIdLookup(model.TrxLicenseViewModel.id_license_type);
            // A missing appSettings key makes AppSettings return null, and the ToString call then
            // throws. The caller's catch turns that into InternalError after the rows are already
            // saved.
            emailModel.SenderEmail = ConfigurationManager.AppSettings["SenderEmail"].ToString();
            emailModel.ImagePath = ConfigurationManager.AppSettings["ImagePath"].ToString();
            // Url.Action with a protocol builds an absolute link to Reports/GetPDFReport that uses
            // the current request's scheme and carries the license id.
            emailModel.PdfPath = Url.Action("GetPDFReport", "Reports", new { id_trx_license = model.TrxLicenseViewModel.id_trx_license }, Request.Url.Scheme).ToString();
            MstEmailDAL.DeliveredEmailToUser(emailModel);

            return emailModel;
        }

        /// <summary>
        /// Builds the revise e-mail like SendEmail, then calls MstEmailDAL.RevisedEmailToUser. It
        /// adds the document list for the revise mail and a login link. All values come from the
        /// posted model, so the form must post back the license id, created_by and id_license_type.
        /// </summary>
        private MstEmailViewModel SendEmailRevise(BCIFormViewModel model)
        {
            MstEmailViewModel emailModel = new MstEmailViewModel();
            emailModel.TrxLicense = model.TrxLicenseViewModel;
            emailModel.Applicant = model.Applicant;
            // The documents listed in the mail are loaded by the license id from the posted model,
            // after the caller has saved the new flags.
            emailModel.MstDocUploadViewModel = TrxUploadedDocumentDAL.GetDocUploadForEmailRevaise(emailModel.TrxLicense.id_trx_license);
            emailModel.MstUser = MstUserDAL.GetMstUserByUsername(model.TrxLicenseViewModel.created_by);
            emailModel.CertificateName = MstLookupDAL.GetLookupAbbrByIdLookup(model.TrxLicenseViewModel.id_license_type);
            emailModel.SenderEmail = ConfigurationManager.AppSettings["SenderEmail"].ToString();
            emailModel.ImagePath = ConfigurationManager.AppSettings["ImagePath"].ToString();
            emailModel.PdfPath = Url.Action("GetPDFReport", "Reports", new { id_trx_license = model.TrxLicenseViewModel.id_trx_license }, Request.Url.Scheme).ToString();
            // UrlPath is an absolute link to Account/Login built with the request's scheme, so the
            // mail can point the applicant back to the site.
            emailModel.UrlPath = Url.Action("Login", "Account", null, Request.Url.Scheme);
            MstEmailDAL.RevisedEmailToUser(emailModel);

            return emailModel;
        }

    }
}
