/*
 * Drives one licence application, with a written exam, from registration through a chain of
 * workflow approval steps, keeping the licence rows in step with an external workflow service.
 * Register builds the applicant's form on GET. On POST it adds the licence, the written-exam
 * record, optional exam results and the uploaded documents to one DbEntities context, and saves
 * them together. Each ApprovalActNN GET loads a shared view model through GetLicenseWTIBySnAndId
 * and renders the common "Approval" view. Each matching POST first calls
 * ServiceInterface.DoActionWorkflow and writes local rows only when that call returns "1". Edit,
 * Revise and the private email helpers change or report on the same licence after it exists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using PELDAREN.Helpers;
using PELDAREN.ViewModels;
using PELDAREN.DAL;
using System.IO;
using PELDAREN.Models;
using System.Data;
using PELDAREN.Services;
using System.Configuration;

namespace PELDAREN.Web.Controllers
{
    /// <summary>
    /// Each action opens its own DbEntities context inside a using block, so nothing tracked by
    /// Entity Framework outlives a request. The only state shared between steps is what is stored
    /// in the database, the workflow serial number posted back as TrxWfViewModel.sn, and
    /// Session["appCode"].
    /// </summary>
    public class WTIApplicantController : Controller
    {
        #region Manifest Service
        /// <summary>
        /// Read-only display of a licence for a given workflow serial number and licence id. It
        /// fills the same view model the approval steps use, but fixes the activity name and falls
        /// back to an empty score upload.
        /// </summary>
        [CustomAuthorize]
        public ActionResult Views(string p_sn, string p_id_trx_license)
        {
            // These ViewBag flags go to the shared Approval view together with the model. The
            // other approval actions set different combinations of the same keys, so a new flag
            // must be set in each action that should change it.
            ViewBag.documentUploadStatus = false;
            ViewBag.UploadDocumentForm = true;
            ViewBag.documentUploadNote = false;
            ViewBag.ViewAcceptName = true;
            ViewBag.CreateNote = false;
            ViewBag.uploadScanExamResult = false;
            WTIApprovalViewModel wtiApproval = new WTIApprovalViewModel();
            // The instance created just above is replaced by the helper's result. The helper also
            // puts ExamValue, License_no, license_type_exam and license_name into ViewBag, so it
            // must run before View is returned.
            wtiApproval = GetLicenseWTIBySnAndId(p_sn, p_id_trx_license);
            //get list exam result
            wtiApproval.TrxLicWrittenExamResultViewModel = TrxLicWrittenExamResultDAL.GetListTrxLicWrittenExamResultWithJoinByIdSopType(wtiApproval.TrxLicenseViewModel.id_sop_type, wtiApproval.TrxLicenseViewModel.id_trx_license);

            // GetTrxLicenseUploadById may return null when no score file has been stored. The ??
            // fallback then supplies an upload model that carries only the licence id, so the form
            // still posts back which licence it belongs to.
            wtiApproval.TrxScoreResultUploadViewModel = TrxLicenseDAL.GetTrxLicenseUploadById(p_id_trx_license) ?? new TrxLicenseUploadViewModel { id_trx_license = wtiApproval.TrxLicenseViewModel.id_trx_license };
            // The activity name is stored on the model and reaches the view with it. Each action
            // in this controller sets its own value here.
            wtiApproval.wf_activity_name = "ACTV";
            return View("Approval", wtiApproval);
        }
        #endregion

        #region Register
        /// <summary>
        /// Builds the empty registration form for one applicant and one SOP type id. The SOP type
        /// is the key from which the licence hierarchy, the document list, the exam subjects and
        /// every dropdown below are derived.
        /// </summary>
        [CustomAuthorize]        
        public ActionResult Register(string id_applicant, string id_sop_type)
        {
            WTIRegisterFormViewModel model = new WTIRegisterFormViewModel();           

            // Starts false so the POST skips the exam-result block unless the form sets it to
            // true.
            model.is_have_exam = false;
            // Supplies the licence category and licence type that are copied onto the form and
            // written into t_trx_license on submit.
            MstHierarchyLicenseViewModel hierarchyLicensee = MstHierarchyLicenseDAL.GetDataBySopType(id_sop_type);
            
            model.id_applicant          = id_applicant;
            model.id_license_category   = hierarchyLicensee.id_license_category; 
            model.id_license_type       = hierarchyLicensee.id_license_type;
            model.id_sop_type           = id_sop_type;
            // The human-readable value of the SOP type lookup, kept on the model next to its id.
            model.id_sop_type_value     = MstLookupDAL.GetLookupValueByIdLookup(id_sop_type);

            // Two-step lookup: the SOP type maps to the licence-type lookup it requires, and that
            // id then maps to an exam-type group. Both ids feed the dropdowns below, and the POST
            // repeats the first step when it redisplays the form.
            string idLicenseType        = MstLicenseDAL.GetLicenseTypeByIdReqSopType(id_sop_type).id_lookup;
            string idExamType           = MstLookupDAL.GetLookupGroupByExamType(idLicenseType).id_lookup;
            model.Applicant             = MstApplicantDAL.GetApplicantById(id_applicant);
            model.TrxLicWrittenExamViewModel = new TrxLicWrittenExamViewModel();
            // The document list for this SOP type fixes the order of the per-document entries. The
            // POST pairs posted files with those entries by position, so the file inputs in the
            // view must follow this order.
            model.MstDocUploadViewModel = MstLookupDAL.GetDocListByLookupId(id_sop_type);
            // Passing null as the licence id fetches the exam subjects for the SOP type with no
            // licence yet attached, because the licence row is only created on submit.
            model.TrxLicWrittenExamResultViewModel = TrxLicWrittenExamResultDAL.GetListTrxLicWrittenExamResultWithJoinByIdSopType(id_sop_type, null);

            // The same licence-type exam list is also put into ViewBag by GetLicenseWTIBySnAndId
            // for the approval screens.
            ViewBag.license_type_exam = MstLookupDAL.GetLicenseTypeExamList();

            // Every SelectList here uses id_lookup as the option value and lookup_value as the
            // shown text, matching the lookup view models returned by the DAL calls.
            ViewBag.ExamTypeDrop = new SelectList(MstLookupDAL.GetExamTypeList(idExamType), "id_lookup", "lookup_value");
            ViewBag.license_name = new SelectList(MstLicenseDAL.GetReqLicenseTypeByLicenseType(idLicenseType), "id_lookup", "lookup_value");
            // Earlier licences the applicant holds for the required licence type. The third
            // argument is passed as null.
            ViewBag.license_number = new SelectList(MstLicenseDAL.GetOldLicenseByIdApplicanAndLicenseType(model.id_applicant, idLicenseType, null), "id_lookup", "lookup_value");

            // Minimum date for the SOP type and the "SKILL01" skill. It is stored under ViewData
            // with that same key.
            ViewData["SKILL01"] = MstMappingSkillLessTimeDAL.GetMinDateBySopTypeAndSkill(id_sop_type, "SKILL01");
            // The maximum upload size parameter is handed to the view as its raw param_value
            // string.
            ViewBag.DocUploadFileSize = MstParameterDAL.GetDataById("MAX_FILE_UPLOAD_SIZE").param_value;

            return View(model);
        }

        /// <summary>
        /// Creates a new licence application in one Entity Framework unit of work. The licence,
        /// written-exam, exam-result and document rows are all added to the same context, and one
        /// SaveChanges call persists them together. A success redirects to Home. An invalid model
        /// or a failed save redisplays the form with the error in ModelState.
        /// </summary>
        [CustomAuthorize]
        [HttpPost]
        [AcceptVerbs(HttpVerbs.Post)]
        [ValidateAntiForgeryToken]
        public ActionResult Register(WTIRegisterFormViewModel model)
        {
            // Position in the posted document list that matches the current file in Request.Files.
            // It is advanced once per file key, whether or not a file object came back.
            int applicantNO = 0;
            // Holds the message of a failed save so it can be added to ModelState.
            string err = "";

            if (ModelState.IsValid)
            {
                using (DbEntities DB = new DbEntities())
                {
                    // One upper-case GUID string is created here and reused as the foreign key on
                    // every child row added below, so all of them point at the same licence.
                    string id_trx_license       = Guid.NewGuid().ToString().ToUpper();

                    #region t_trx_license
                    // New licences start in WorkflowStatus.NEW as drafts, with notes set to
                    // "Written Exam", no licence number, an empty radio phone and zero flying
                    // hours. Created and updated audit fields both take the current user and time.
                    t_trx_license trx_license   = new t_trx_license() { 
                        id_trx_license          = id_trx_license,
                        id_license_category     = model.id_license_category,
                        id_license_type         = model.id_license_type, 
                        id_sop_type             = model.id_sop_type,
                        id_applicant            = model.id_applicant,
                        radio_phone_no          = "",
                        total_flying_hours      = 0,
                        license_no              = null,
                        notes                   = "Written Exam",
                        id_wf_status            = WorkflowStatus.NEW,
                        is_draft                = true,
                        is_active               = true,
                        created_by              = User.Identity.Name,
                        created_date            = DateTime.Now,
                        updated_by              = User.Identity.Name,
                        updated_date            = DateTime.Now
                    };
                    DB.t_trx_license.Add(trx_license);
                    #endregion
                    
                    #region t_trx_lic_written_exam
                    // Copies the applicant's medical validity dates, flight hours and
                    // prior-licence details from the nested exam view model. The model binder must
                    // have filled TrxLicWrittenExamViewModel for this to work.
                    t_trx_lic_written_exam writtenExam = new t_trx_lic_written_exam() {
                        id_trx_lic_written_exam     = Guid.NewGuid().ToString().ToUpper(), 
                        id_trx_license              = id_trx_license,
                        medical_valid_from_date     = model.TrxLicWrittenExamViewModel.medical_valid_from_date,
                        medical_valid_to_date       = model.TrxLicWrittenExamViewModel.medical_valid_to_date,
                        total_flight_hour           = model.TrxLicWrittenExamViewModel.total_flight_hour,
                        is_have_license             = model.TrxLicWrittenExamViewModel.is_have_license,
                        license_name                = model.TrxLicWrittenExamViewModel.license_name,
                        license_number              = model.TrxLicWrittenExamViewModel.license_number,
                        is_history                  = false,
                        is_active                   = true,
                        created_by                  = User.Identity.Name,
                        created_date                = DateTime.Now,
                        updated_by                  = User.Identity.Name,
                        updated_date                = DateTime.Now
                    };
                    DB.t_trx_lic_written_exam.Add(writtenExam);
                    #endregion

                    #region t_trx_lic_written_exam_result
                    // Exam results are saved only when the form sets is_have_exam. A null result
                    // list is skipped even when the flag is set.
                    if (model.is_have_exam)
                    {
                        
                        if (model.TrxLicWrittenExamResultViewModel != null)
                        {
                            foreach (var exam_result in model.TrxLicWrittenExamResultViewModel)
                            {
                                // An empty result id means a new row, which gets a fresh GUID and
                                // the new licence id. A non-empty id is taken to be an existing
                                // t_trx_lic_written_exam_result row, whose subject and value are
                                // overwritten in place. For example, id "" with value 80 adds a
                                // row, while id "ABC" with value 80 updates row ABC.
                                if (string.IsNullOrEmpty(exam_result.id_trx_lic_exam_result))
                                {
                                    DB.t_trx_lic_written_exam_result.Add(new t_trx_lic_written_exam_result
                                    {
                                        id_trx_lic_exam_result = Guid.NewGuid().ToString().ToUpper(),
                                        id_trx_license = id_trx_license,
                                        id_subject = exam_result.id_subject,
                                        result_value = exam_result.result_value,
                                        is_active = true,
                                        is_history = false,
                                        created_by = User.Identity.Name,
                                        created_date = DateTime.Now
                                    });
                                }
                                else
                                {
                                    // The lookup runs in the same context, so the changes made to
                                    // the found row are saved by the single SaveChanges below.
                                    t_trx_lic_written_exam_result t_trx_lic_exam_result = DB.t_trx_lic_written_exam_result.Where(x => x.id_trx_lic_exam_result == exam_result.id_trx_lic_exam_result).FirstOrDefault();
                                    t_trx_lic_exam_result.updated_by = User.Identity.Name;
                                    t_trx_lic_exam_result.updated_date = DateTime.Now;
                                    t_trx_lic_exam_result.id_subject = exam_result.id_subject;
                                    t_trx_lic_exam_result.result_value = exam_result.result_value;
                                }
                            }
                        }
                        
                    }
                    #endregion

                    #region t_trx_uploaded_document
                    // Enumerating Request.Files yields the form field names, not the files
                    // themselves. Each name is resolved to its HttpPostedFileBase, and the counter
                    // advances for every name so positions stay aligned. With three file inputs
                    // where the second returns null, only document entries 0 and 2 are filled and
                    // added.
                    foreach (string file in Request.Files)
                    {
                        HttpPostedFileBase hpf = Request.Files[file] as HttpPostedFileBase;
                        if (hpf != null)
                        {
                            // The browser-supplied file name is written back onto the matching
                            // posted document entry before the row is built from that entry.
                            model.MstDocUploadViewModel[applicantNO].doc_file_name = hpf.FileName;

                            using (BinaryReader reader = new BinaryReader(hpf.InputStream))
                            {
                                // The extension comes from the file name just stored, including
                                // its dot: "scan.pdf" gives ".pdf".
                                model.MstDocUploadViewModel[applicantNO].doc_file_extension = Path.GetExtension(model.MstDocUploadViewModel[applicantNO].doc_file_name);
                                // Reads exactly ContentLength bytes from the upload stream into
                                // the document entry. The reader is then disposed, which also
                                // closes the upload stream.
                                model.MstDocUploadViewModel[applicantNO].doc_file_data = reader.ReadBytes(hpf.ContentLength);
                            }

                            // The document category and doc_file_size come from the posted
                            // document entry, while the name, extension and data were set from the
                            // uploaded file above. Every new document starts with is_satisfied
                            // false for the reviewers to change.
                            DB.t_trx_uploaded_document.Add(new t_trx_uploaded_document
                            {
                                id_trx_uploaded_doc = Guid.NewGuid().ToString().ToUpper(),
                                id_trx_license = id_trx_license,
                                id_doc_category = model.MstDocUploadViewModel[applicantNO].id_doc_category,
                                doc_file_name = model.MstDocUploadViewModel[applicantNO].doc_file_name,
                                doc_file_extension = model.MstDocUploadViewModel[applicantNO].doc_file_extension,
                                doc_file_data = model.MstDocUploadViewModel[applicantNO].doc_file_data,
                                doc_file_size = model.MstDocUploadViewModel[applicantNO].doc_file_size,
                                is_satisfied = false,
                                is_active = true,
                                created_by = User.Identity.Name,
                                created_date = DateTime.Now,
                                updated_by = User.Identity.Name,
                                updated_date = DateTime.Now
                            });
                        }

                        applicantNO++;
                    }
                    #endregion
                    #region Save changes
                    // Clears any earlier message so ModelState only ever receives the message of
                    // this save attempt.
                    err = "";
                    try
                    {
                        // One SaveChanges call persists the licence, exam, result and document
                        // rows together. Entity Framework wraps that call in a transaction, so a
                        // failure leaves none of them stored.
                        DB.SaveChanges();
                        
                        return RedirectToAction("Index", "Home");
                    }
                    catch (Exception ex)
                    {
                        // The exception message goes into ModelState under an empty key, which
                        // makes it a model-level error on the redisplayed form.
                        err = ex.Message.ToString();
                        ModelState.AddModelError("", err);
                    }
                    #endregion
                }
            }

            // Reached when the model is invalid or the save failed. ViewBag does not survive
            // between requests, so the licence-name and old-licence dropdowns are rebuilt from the
            // posted SOP type and applicant before the form is shown again.
            string idLicenseType = MstLicenseDAL.GetLicenseTypeByIdReqSopType(model.id_sop_type).id_lookup;
            ViewBag.license_name = new SelectList(MstLicenseDAL.GetReqLicenseTypeByLicenseType(idLicenseType), "id_lookup", "lookup_value");
            ViewBag.license_number = new SelectList(MstLicenseDAL.GetOldLicenseByIdApplicanAndLicenseType(model.id_applicant, idLicenseType, null), "id_lookup", "lookup_value");
            return View(model);
        }
        #endregion

        #region Approval
        /// <summary>
        /// Shared loader for every approval, view, edit and revise screen. It starts from the
        /// licence row and uses its SOP type, applicant and id to gather the exam, notes, uploaded
        /// documents and lookup data. The workflow serial number sn is used only to load
        /// TrxWfViewModel. It also writes ExamValue, License_no, license_type_exam and license_name
        /// into ViewBag, so it must be called from within the action whose view uses them.
        /// </summary>
        private WTIApprovalViewModel GetLicenseWTIBySnAndId(string sn, string id_trx_license)
        {
            WTIApprovalViewModel wtiApproval = new WTIApprovalViewModel();
            wtiApproval.TrxLicenseViewModel = TrxLicenseDAL.GetTrxLicenseById(id_trx_license);
            // Every later lookup depends on TrxLicenseViewModel, so the licence must exist for the
            // given id.
            wtiApproval.id_sop_type_value = MstLookupDAL.GetLookupValueByIdLookup(wtiApproval.TrxLicenseViewModel.id_sop_type);
            MstLookupViewModel ReqLicenseType = MstLicenseDAL.GetLicenseTypeByIdReqSopType(wtiApproval.TrxLicenseViewModel.id_sop_type);
            string idReqLicenseType = ReqLicenseType.id_lookup;
            // The abbreviation of the required licence type, not its id, is what reaches the view
            // as ExamValue.
            ViewBag.ExamValue = ReqLicenseType.lookup_abbr;

            // "TellUserforExam" is the notes marker that the ApprovalAct01 POST writes when the
            // reviewer uses tellToUser. When the marker is present, the user who last updated the
            // licence is loaded so the screen can show who sent the exam details.
            if (wtiApproval.TrxLicenseViewModel.notes == "TellUserforExam")
                wtiApproval.MstUserViewModel = MstUserDAL.GetMstUserByUsername(wtiApproval.TrxLicenseViewModel.updated_by);
            
            wtiApproval.TrxLicWrittenExamViewModel = TrxLicWrittenExamDAL.GetTrxLicWrittenExamByLicenseId(id_trx_license);
            wtiApproval.Applicant = MstApplicantDAL.GetApplicantById(wtiApproval.TrxLicenseViewModel.id_applicant);
            wtiApproval.TrxLicenseNotesViewModel = TrxLicenseNotesDAL.GetListTrxLicenseNotesByLicenseId(id_trx_license);
            // The workflow record is looked up by the serial number from the request, not by the
            // licence id. The POSTs later read TrxWfViewModel.sn back from the form.
            wtiApproval.TrxWfViewModel = TrxWfDAL.GetTrxWfBySn(sn);
            wtiApproval.MstDocUploadViewModel = TrxUploadedDocumentDAL.GetListTrxUploadedDocumentByLicenseIdWithJoin(id_trx_license);
            // The licence upload model carries the existing licence number. The score-result
            // upload starts empty here, and most callers replace it with the stored upload after
            // this returns.
            wtiApproval.TrxLicenseUploadViewModel = new TrxLicenseUploadViewModel() { id_trx_license = id_trx_license, license_no = wtiApproval.TrxLicenseViewModel.license_no };
            wtiApproval.TrxScoreResultUploadViewModel = new TrxLicenseUploadViewModel() { id_trx_license = id_trx_license };
            ViewBag.License_no = wtiApproval.TrxLicenseViewModel.license_no;
            ViewBag.license_type_exam = MstLookupDAL.GetLicenseTypeExamList();

            ViewBag.license_name = new SelectList(MstLicenseDAL.GetReqLicenseTypeByLicenseType(idReqLicenseType), "id_lookup", "lookup_value");
            return wtiApproval;
        }

        /// <summary>
        /// First reviewer step. It enables the logs, the document form and the scan upload for exam
        /// results, then loads the licence, its exam results and the actions offered to the
        /// reviewer.
        /// </summary>
        [CustomAuthorize]
        public ActionResult ApprovalAct01(string p_sn, string p_id_trx_license)
        {
            ViewBag.Logs = true;
            ViewBag.UploadDocumentForm = true;
            ViewBag.uploadScanExamResult = true;
            // WorkflowAction.GetWFActions takes approve, reject and revise flags in that order.
            // The POST calls it with the flags decoded from the form and takes the code of the
            // first entry returned.
            ViewBag.WFActions = WorkflowAction.GetWFActions(true, false, true);
            WTIApprovalViewModel wtiApproval = new WTIApprovalViewModel();
            wtiApproval = GetLicenseWTIBySnAndId(p_sn, p_id_trx_license);
            //get list exam result
            wtiApproval.TrxLicWrittenExamResultViewModel = TrxLicWrittenExamResultDAL.GetListTrxLicWrittenExamResultWithJoinByIdSopType(wtiApproval.TrxLicenseViewModel.id_sop_type, wtiApproval.TrxLicenseViewModel.id_trx_license);
            wtiApproval.wf_activity_name = "ACT01";
            return View("Approval", wtiApproval);
        }

        /// <summary>
        /// Handles the first reviewer step. It calls the workflow service unless the reviewer chose
        /// tellToUser, then updates the licence, exam results, score scan, written exam, document
        /// review state and notes in one context. After the save it sends the revise or tell-user
        /// email. An exception from the workflow call, the save or an email goes to the
        /// InternalError page, and every other path redirects Home.
        /// </summary>
        [CustomAuthorize]
        [HttpPost]
        [AcceptVerbs(HttpVerbs.Post)]
        [ValidateAntiForgeryToken]
        public ActionResult ApprovalAct01(WTIApprovalViewModel model)
        {
            if (ModelState.IsValid)
            {
                #region Get Workflow Action From View
                // Each flag is true when a form field with that name is present at all, whatever
                // its value, which fits submit buttons named action_Y, action_N and action_R.
                bool isApproved = Request.Form["action_Y"] == null ? false : true;
                bool isReject = Request.Form["action_N"] == null ? false : true;
                bool isRevise = Request.Form["action_R"] == null ? false : true;
                bool isTellUser = Request.Form["tellToUser"] == null ? false : true;
                // Read from the nested exam model, so TrxLicWrittenExamViewModel must be bound,
                // otherwise this line throws before anything is written.
                string id_trx_lic_written_exam = model.TrxLicWrittenExamViewModel.id_trx_lic_written_exam;
                #endregion

                #region decide workflow and action base on action value
                string sOutput;
                // The action code sent to the workflow service is the code of the first WFAction
                // returned for the decoded flags.
                string strAction = (from a in WorkflowAction.GetWFActions(isApproved, isReject, isRevise) select a.kode).FirstOrDefault();
                string status = null;
                // Only revise sets a status in this step. It is written to the licence in the
                // revise branch below, and no other branch writes it.
                if (isRevise)
                {
                    status = WorkflowStatus.REVISED;
                }
                #endregion

                sOutput = "0";
                #region Do Action Workflow
                // A tell-user submission skips the workflow service, so sOutput stays "0". The
                // condition below lets it through on isTellUser alone, which means the workflow
                // stays on this step while the exam details are stored and mailed.
                if (!isTellUser)
                {
                    try
                    {
                        // The third argument is the application code kept in Session; the as-cast
                        // yields null when the entry is missing or is not a string. Any exception
                        // from the service ends the request on the error page before any local
                        // change is made.
                        sOutput = ServiceInterface.DoActionWorkflow(strAction, model.TrxWfViewModel.sn, Session["appCode"] as string);
                    }
                    catch (Exception e)
                    {
                        return RedirectToAction("InternalError", "Error");
                    }
                }
                #endregion

                // Local rows are written only when the service reports "1" or when this is a
                // tell-user submission.
                if (sOutput == "1" || isTellUser)
                {
                    #region Save Manual
                    using (DbEntities DB = new DbEntities())
                    {
                        #region Update t_trx_license
                        // On revise, the licence gets WorkflowStatus.REVISED and the reviewer's
                        // notes.
                        if (isRevise)
                        {
                            t_trx_license t_trx_license = DB.t_trx_license.Where(x => x.id_trx_license == model.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                            t_trx_license.id_wf_status = status;
                            t_trx_license.updated_by = User.Identity.Name;
                            t_trx_license.updated_date = DateTime.Now;
                            t_trx_license.notes = model.Notes;
                        }

                        // Tell-user marks the licence notes with "TellUserforExam", the marker
                        // GetLicenseWTIBySnAndId checks when the licence is next shown.
                        if (isTellUser)
                        {
                            t_trx_license t_trx_license = DB.t_trx_license.Where(x => x.id_trx_license == model.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                            t_trx_license.updated_by = User.Identity.Name;
                            t_trx_license.updated_date = DateTime.Now;
                            t_trx_license.notes = "TellUserforExam";
                        }
                        #endregion
                        else
                        {
                            // This else is paired with the isTellUser check, so every submission
                            // without tellToUser comes here, revise included. The licence notes
                            // become "Proceed", and the exam results and score scan are saved.
                            t_trx_license oldItem = DB.t_trx_license.Where(x => x.id_trx_license == model.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                            oldItem.updated_by = User.Identity.Name;
                            oldItem.updated_date = DateTime.Now;
                            oldItem.notes = "Proceed";

                        #region Update t_trx_lic_exam_result
                            // Same insert-or-update rule as in Register: an empty result id adds a
                            // new row under this licence, and a non-empty id overwrites that
                            // existing row's subject and value.
                            if (model.TrxLicWrittenExamResultViewModel != null)
                            {
                                foreach (var exam_result in model.TrxLicWrittenExamResultViewModel)
                                {
                                    if (string.IsNullOrEmpty(exam_result.id_trx_lic_exam_result))
                                    {
                                        DB.t_trx_lic_written_exam_result.Add(new t_trx_lic_written_exam_result
                                        {
                                            id_trx_lic_exam_result = Guid.NewGuid().ToString().ToUpper(),
                                            id_trx_license = model.TrxLicenseViewModel.id_trx_license,
                                            id_subject = exam_result.id_subject,
                                            result_value = exam_result.result_value,
                                            is_active = true,
                                            is_history = false,
                                            created_by = User.Identity.Name,
                                            created_date = DateTime.Now
                                        });
                                    }
                                    else
                                    {
                                        t_trx_lic_written_exam_result t_trx_lic_exam_result = DB.t_trx_lic_written_exam_result.Where(x => x.id_trx_lic_exam_result == exam_result.id_trx_lic_exam_result).FirstOrDefault();
                                        t_trx_lic_exam_result.updated_by = User.Identity.Name;
                                        t_trx_lic_exam_result.updated_date = DateTime.Now;
                                        t_trx_lic_exam_result.id_subject = exam_result.id_subject;
                                        t_trx_lic_exam_result.result_value = exam_result.result_value;
                                    }
                                }
                            }

                            // The score scan is looked up by its model-bound field name. An input
                            // left empty has ContentLength 0, so no upload row is added or
                            // changed.
                            HttpPostedFileBase hpf = Request.Files["TrxScoreResultUploadViewModel.File"] as HttpPostedFileBase;
                            if (hpf != null && hpf.ContentLength > 0)
                            {
                                model.TrxScoreResultUploadViewModel.doc_file_name = hpf.FileName;
                                using (BinaryReader reader = new BinaryReader(hpf.InputStream))
                                {
                                    // Only the bytes and the file name come from the uploaded
                                    // file. The extension and size written below are taken from
                                    // the posted score-upload model.
                                    model.TrxScoreResultUploadViewModel.doc_file_data = reader.ReadBytes(hpf.ContentLength);
                                }

                                // Keeps one upload row per licence: an existing
                                // t_trx_license_upload row for this licence is overwritten and
                                // reactivated, and only when none exists is a new row added.
                                if (DB.t_trx_license_upload.Where(a => a.id_trx_license == oldItem.id_trx_license).Any())
                                {
                                    t_trx_license_upload t_trx_license_upload = DB.t_trx_license_upload.Where(a => a.id_trx_license == oldItem.id_trx_license).FirstOrDefault();
                                    t_trx_license_upload.doc_file_name = model.TrxScoreResultUploadViewModel.doc_file_name;
                                    t_trx_license_upload.doc_file_extension = model.TrxScoreResultUploadViewModel.doc_file_extension;
                                    t_trx_license_upload.doc_file_data = model.TrxScoreResultUploadViewModel.doc_file_data;
                                    t_trx_license_upload.doc_file_size = model.TrxScoreResultUploadViewModel.doc_file_size;
                                    t_trx_license_upload.is_active = true;
                                    t_trx_license_upload.updated_by = User.Identity.Name;
                                    t_trx_license_upload.updated_date = DateTime.Now;
                                }
                                else
                                {
                                    // This table uses a Guid key directly, unlike the upper-case
                                    // GUID strings used for the other tables.
                                    DB.t_trx_license_upload.Add(new t_trx_license_upload
                                    {
                                        id_trx_license_upload = Guid.NewGuid(),
                                        id_trx_license = oldItem.id_trx_license,
                                        doc_file_name = model.TrxScoreResultUploadViewModel.doc_file_name,
                                        doc_file_extension = model.TrxScoreResultUploadViewModel.doc_file_extension,
                                        doc_file_data = model.TrxScoreResultUploadViewModel.doc_file_data,
                                        doc_file_size = model.TrxScoreResultUploadViewModel.doc_file_size,
                                        is_active = true,
                                        created_by = User.Identity.Name,
                                        created_date = DateTime.Now,
                                        updated_by = User.Identity.Name,
                                        updated_date = DateTime.Now
                                    });
                                }
                            }
                        
                        #endregion
                        }
                        #region Update t_trx_lic_written_exam
                        // When the exam row exists, tell-user stores the exam date, place and
                        // number, and any other submission stores the pass flag, total score and
                        // grade. note_exam and the audit fields are written in both cases.
                        if (model.TrxLicWrittenExamViewModel != null)
                        {
                            t_trx_lic_written_exam t_trx_lic_written_exam = DB.t_trx_lic_written_exam.Where(a => a.id_trx_lic_written_exam == model.TrxLicWrittenExamViewModel.id_trx_lic_written_exam).FirstOrDefault();
                            if (t_trx_lic_written_exam != null)
                            {
                                DateTime? date_exam = model.date_exam;
                                if (isTellUser)
                                {
                                    t_trx_lic_written_exam.date_exam = model.date_exam;
                                    t_trx_lic_written_exam.place_exam = model.place_exam;
                                    t_trx_lic_written_exam.exam_number = model.exam_number;
                                }
                                else
                                {
                                    t_trx_lic_written_exam.is_pass = model.TrxLicWrittenExamViewModel.is_pass;
                                    t_trx_lic_written_exam.total_score = model.TrxLicWrittenExamViewModel.total_score;
                                    t_trx_lic_written_exam.grade_score = model.TrxLicWrittenExamViewModel.grade_score;
                                }

                                t_trx_lic_written_exam.note_exam = model.TrxLicWrittenExamViewModel.note_exam;
                                t_trx_lic_written_exam.updated_by = User.Identity.Name;
                                t_trx_lic_written_exam.updated_date = DateTime.Now;
                            }
                        }
                        #endregion
                        #region Update t_trx_uploaded_document
                        int no = 0;
                        // The list of stored documents comes from the DAL outside this context,
                        // and each one is matched by id against the posted document list. When no
                        // posted entry matches, FirstOrDefault leaves is_satisfied and the remark
                        // null, so the stored flag is cleared to null.
                        List<TrxUploadedDocumentViewModel> uploadedList = TrxUploadedDocumentDAL.GetListTrxUploadedDocumentByLicenseId(model.TrxLicenseViewModel.id_trx_license);
                        foreach (TrxUploadedDocumentViewModel doc in uploadedList)
                        {
                            bool? isDocSatisfied = (from a in model.MstDocUploadViewModel where a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc select a.is_satisfied).FirstOrDefault();
                            string doc_remark = (from a in model.MstDocUploadViewModel where a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc select a.doc_remark).FirstOrDefault();
                            t_trx_uploaded_document t_trx_uploaded_document = DB.t_trx_uploaded_document.Where(x => x.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).FirstOrDefault();
                            // The tracked document row is loaded in this context by id, so its
                            // review flag and audit fields are saved with everything else.
                            t_trx_uploaded_document.is_satisfied = isDocSatisfied;
                            t_trx_uploaded_document.updated_by = User.Identity.Name;
                            t_trx_uploaded_document.updated_date = DateTime.Now;

                            // A remark row is added only when the posted entry has a non-null
                            // remark. Earlier remarks are kept, so each review with a remark adds
                            // one more row.
                            if (doc_remark != null)
                            {
                                t_trx_uploaded_document_remarks remarks = new t_trx_uploaded_document_remarks
                                {
                                    id_trx_uploaded_doc_remarks = Guid.NewGuid().ToString().ToUpper(),
                                    id_trx_uploaded_doc = doc.id_trx_uploaded_doc,
                                    doc_remark = doc_remark,
                                    is_active = true,
                                    created_by = User.Identity.Name,
                                    created_date = DateTime.Now,
                                };
                                DB.t_trx_uploaded_document_remarks.Add(remarks);
                            }
                            no++;
                        }
                        #endregion
                        #region t_trx_license_notes
                        // Every handled submission adds one licence-notes row linked to the
                        // workflow serial number, holding the reviewer's notes.
                        t_trx_license_notes t_trx_license_notes = new t_trx_license_notes
                        {
                            id_trx_lic_notes = Guid.NewGuid().ToString().ToUpper(),
                            id_trx_license = model.TrxLicenseViewModel.id_trx_license,
                            wf_sn = model.TrxWfViewModel.sn,
                            notes = model.Notes,
                            is_draft = false,
                            is_active = true,
                            created_by = User.Identity.Name,
                            created_date = DateTime.Now,
                            updated_by = User.Identity.Name,
                            updated_date = DateTime.Now
                        };
                        DB.t_trx_license_notes.Add(t_trx_license_notes);
                        #endregion

                        #region Save changes
                        try
                        {
                            // The emails go out only after SaveChanges succeeds, and
                            // SendEmailTellUser reads the exam details back from the database, so
                            // it sees the values just saved. An exception from an email helper
                            // also lands on the error page, even though the rows are already
                            // committed.
                            DB.SaveChanges();
                            if (isRevise) SendEmailRevise(model);
                            if (isTellUser) SendEmailTellUser(model);
                        }
                        catch (Exception ex)
                        {
                            return RedirectToAction("InternalError", "Error");
                        }
                        #endregion
                    }
                    #endregion
                }
            }

            // Reached after a successful save, an invalid model, or a service result other than
            // "1". Each of these redirects Home with no message.
            return RedirectToAction("Index", "Home");
        }

        /// <summary>
        /// Second reviewer step. It loads the stored score scan, without the fallback used in
        /// Views, and turns on the remark log. The same approve and revise choices as the first
        /// step are offered.
        /// </summary>
        public ActionResult ApprovalAct02(string p_sn, string p_id_trx_license)
        {
            ViewBag.Logs = true;
            ViewBag.UploadDocumentForm = true;
            ViewBag.uploadScanExamResult = false;
            ViewBag.RemarkLog = true;
            ViewBag.WFActions = WorkflowAction.GetWFActions(true, false, true);
            WTIApprovalViewModel wtiApproval = new WTIApprovalViewModel();
            wtiApproval = GetLicenseWTIBySnAndId(p_sn, p_id_trx_license);
            //get list exam result
            wtiApproval.TrxLicWrittenExamResultViewModel = TrxLicWrittenExamResultDAL.GetListTrxLicWrittenExamResultWithJoinByIdSopType(wtiApproval.TrxLicenseViewModel.id_sop_type, wtiApproval.TrxLicenseViewModel.id_trx_license);
            wtiApproval.TrxScoreResultUploadViewModel = TrxLicenseDAL.GetTrxLicenseUploadById(p_id_trx_license);
            wtiApproval.wf_activity_name = "ACT02";
            return View("Approval", wtiApproval);
        }

        /// <summary>
        /// Handles the second reviewer step. The workflow service is called first, and only when it
        /// returns "1" are the licence status, document review state and notes written and saved
        /// together.
        /// </summary>
        [HttpPost]
        [AcceptVerbsAttribute(HttpVerbs.Post)]
        [ValidateAntiForgeryToken]
        public ActionResult ApprovalAct02(WTIApprovalViewModel model)
        {
            if (ModelState.IsValid)
            {
                #region Get Workflow Action From View
                bool isApproved = Request.Form["action_Y"] == null ? false : true;
                bool isReject = Request.Form["action_N"] == null ? false : true;
                bool isRevise = Request.Form["action_R"] == null ? false : true;
                #endregion

                #region decide workflow and action base on action value
                string sOutput;
                string strAction = (from a in WorkflowAction.GetWFActions(isApproved, isReject, isRevise) select a.kode).FirstOrDefault();
                string status = null;
                // The checks run in order reject, revise, approve, so the first one present
                // decides the status. A form carrying both action_N and action_Y gives
                // WorkflowStatus.REJECTED. Approval moves the licence to WorkflowStatus.PRINT.
                if (isReject)
                {
                    status = WorkflowStatus.REJECTED;
                }
                else if (isRevise)
                {
                    status = WorkflowStatus.REVISED;
                }
                else if (isApproved)
                {
                    status = WorkflowStatus.PRINT;
                }
                #endregion

                // Pre-set to "0" so that any value other than "1" from the service skips the local
                // save.
                sOutput = "0";

                #region Do Action Workflow
                try
                {
                    sOutput = ServiceInterface.DoActionWorkflow(strAction, model.TrxWfViewModel.sn, Session["appCode"] as string);
                }
                catch (Exception e)
                {
                    return RedirectToAction("InternalError", "Error");
                }
                #endregion

                if (sOutput == "1")
                {
                    #region Save Manual
                    using (DbEntities DB = new DbEntities())
                    {
                        #region Update t_trx_license
                        // The status is written whatever was chosen. It is null when none of the
                        // three fields was posted.
                        t_trx_license t_trx_license = DB.t_trx_license.Where(x => x.id_trx_license == model.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                        t_trx_license.id_wf_status = status;
                        t_trx_license.updated_by = User.Identity.Name;
                        t_trx_license.updated_date = DateTime.Now;
                        
                        // The issue date is stamped only on approval, using the server's local
                        // time.
                        if (isApproved) {
                            t_trx_license.lic_issued_date = DateTime.Now;
                        } 
                        #endregion

                        #region Update t_trx_uploaded_document
                        int no = 0;
                        // Same document review update as in the first step. Each stored document
                        // takes is_satisfied and an optional new remark from the posted entry with
                        // the same id.
                        List<TrxUploadedDocumentViewModel> uploadedList = TrxUploadedDocumentDAL.GetListTrxUploadedDocumentByLicenseId(model.TrxLicenseViewModel.id_trx_license);
                        foreach (TrxUploadedDocumentViewModel doc in uploadedList)
                        {
                            bool? isDocSatisfied = (from a in model.MstDocUploadViewModel where a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc select a.is_satisfied).FirstOrDefault();
                            string doc_remark = (from a in model.MstDocUploadViewModel where a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc select a.doc_remark).FirstOrDefault();
                            t_trx_uploaded_document t_trx_uploaded_document = DB.t_trx_uploaded_document.Where(x => x.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).FirstOrDefault();
                            t_trx_uploaded_document.is_satisfied = isDocSatisfied;
                            t_trx_uploaded_document.updated_by = User.Identity.Name;
                            t_trx_uploaded_document.updated_date = DateTime.Now;

                            if (doc_remark != null)
                            {
                                t_trx_uploaded_document_remarks remarks = new t_trx_uploaded_document_remarks
                                {
                                    id_trx_uploaded_doc_remarks = Guid.NewGuid().ToString().ToUpper(),
                                    id_trx_uploaded_doc = doc.id_trx_uploaded_doc,
                                    doc_remark = doc_remark,
                                    is_active = true,
                                    created_by = User.Identity.Name,
                                    created_date = DateTime.Now,
                                };
                                DB.t_trx_uploaded_document_remarks.Add(remarks);
                            }
                            no++;
                        }
                        #endregion

                        #region t_trx_license_notes
                        // One notes row per submission, linked to the workflow serial number.
                        t_trx_license_notes t_trx_license_notes = new t_trx_license_notes
                        {
                            id_trx_lic_notes = Guid.NewGuid().ToString().ToUpper(),
                            id_trx_license = model.TrxLicenseViewModel.id_trx_license,
                            wf_sn = model.TrxWfViewModel.sn,
                            notes = model.Notes,
                            is_draft = false,
                            is_active = true,
                            created_by = User.Identity.Name,
                            created_date = DateTime.Now,
                            updated_by = User.Identity.Name,
                            updated_date = DateTime.Now
                        };
                        DB.t_trx_license_notes.Add(t_trx_license_notes);
                        #endregion

                        #region Save changes
                        try
                        {
                            // The licence, document and notes changes are saved together. A
                            // failure here goes to the error page after the workflow service has
                            // already moved on.
                            DB.SaveChanges();
                        }
                        catch (Exception ex)
                        {
                            return RedirectToAction("InternalError", "Error");
                        }
                        #endregion
                    }
                    #endregion
                }
            }

            return RedirectToAction("Index", "Home");
        }

        /// <summary>
        /// Third reviewer step. It offers approve and reject only. The first action returned is
        /// renamed to "Approved" before it reaches the view, which requires the list to hold at
        /// least one entry.
        /// </summary>
        public ActionResult ApprovalAct03(string p_sn, string p_id_trx_license)
        {
            var wfAction = WorkflowAction.GetWFActions(true, true, false);
            wfAction[0].name = "Approved";

            ViewBag.Logs = true;
            ViewBag.documentUploadStatus = false;
            ViewBag.uploadScanExamResult = false;
            ViewBag.UploadDocumentForm = true;
            ViewBag.WFActions = wfAction;
            ViewBag.documentUploadNote = false;
            ViewBag.RemarkLog = false;
            WTIApprovalViewModel wtiApproval = new WTIApprovalViewModel();
            wtiApproval = GetLicenseWTIBySnAndId(p_sn, p_id_trx_license);
            wtiApproval.TrxLicWrittenExamResultViewModel = TrxLicWrittenExamResultDAL.GetListTrxLicWrittenExamResultWithJoinByIdSopType(wtiApproval.TrxLicenseViewModel.id_sop_type, wtiApproval.TrxLicenseViewModel.id_trx_license);
            wtiApproval.TrxScoreResultUploadViewModel = TrxLicenseDAL.GetTrxLicenseUploadById(p_id_trx_license);
            wtiApproval.wf_activity_name = "ACT03";
            return View("Approval", wtiApproval);
        }

        /// <summary>
        /// Handles the third reviewer step. Only reject and approve set a status, reject being
        /// checked first. After a "1" from the workflow service, the licence, document review state
        /// and notes are saved as in the second step.
        /// </summary>
        [HttpPost]
        [AcceptVerbsAttribute(HttpVerbs.Post)]
        [ValidateAntiForgeryToken]
        public ActionResult ApprovalAct03(WTIApprovalViewModel model)
        {
            if (ModelState.IsValid)
            {
                #region Get Workflow Action From View
                bool isApproved = Request.Form["action_Y"] == null ? false : true;
                bool isReject = Request.Form["action_N"] == null ? false : true;
                bool isRevise = Request.Form["action_R"] == null ? false : true;
                #endregion

                #region decide workflow and action base on action value
                string sOutput;
                string strAction = (from a in WorkflowAction.GetWFActions(isApproved, isReject, isRevise) select a.kode).FirstOrDefault();
                string status = null;
                if (isReject)
                {
                    status = WorkflowStatus.REJECTED;
                }
                else if (isApproved)
                {
                    // Approval here also moves the licence to WorkflowStatus.PRINT and, below,
                    // stamps the issue date.
                    status = WorkflowStatus.PRINT;
                }
                #endregion

                sOutput = "0";

                #region Do Action Workflow
                try
                {
                    sOutput = ServiceInterface.DoActionWorkflow(strAction, model.TrxWfViewModel.sn, Session["appCode"] as string);
                }
                catch (Exception e)
                {
                    return RedirectToAction("InternalError", "Error");
                }
                #endregion

                if (sOutput == "1")
                {
                    #region Save Manual
                    using (DbEntities DB = new DbEntities())
                    {
                        #region Update t_trx_license
                        t_trx_license t_trx_license = DB.t_trx_license.Where(x => x.id_trx_license == model.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                        t_trx_license.id_wf_status = status;
                        t_trx_license.updated_by = User.Identity.Name;
                        t_trx_license.updated_date = DateTime.Now;

                        if (isApproved)
                        {
                            t_trx_license.lic_issued_date = DateTime.Now;
                        } 
                        #endregion

                        #region Update t_trx_uploaded_document
                        int no = 0;
                        // Same per-document review update as the earlier steps, driven by the
                        // documents stored for the licence.
                        List<TrxUploadedDocumentViewModel> uploadedList = TrxUploadedDocumentDAL.GetListTrxUploadedDocumentByLicenseId(model.TrxLicenseViewModel.id_trx_license);
                        foreach (TrxUploadedDocumentViewModel doc in uploadedList)
                        {
                            bool? isDocSatisfied = (from a in model.MstDocUploadViewModel where a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc select a.is_satisfied).FirstOrDefault();
                            string doc_remark = (from a in model.MstDocUploadViewModel where a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc select a.doc_remark).FirstOrDefault();
                            t_trx_uploaded_document t_trx_uploaded_document = DB.t_trx_uploaded_document.Where(x => x.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).FirstOrDefault();
                            t_trx_uploaded_document.is_satisfied = isDocSatisfied;
                            t_trx_uploaded_document.updated_by = User.Identity.Name;
                            t_trx_uploaded_document.updated_date = DateTime.Now;

                            if (doc_remark != null)
                            {
                                t_trx_uploaded_document_remarks remarks = new t_trx_uploaded_document_remarks
                                {
                                    id_trx_uploaded_doc_remarks = Guid.NewGuid().ToString().ToUpper(),
                                    id_trx_uploaded_doc = doc.id_trx_uploaded_doc,
                                    doc_remark = doc_remark,
                                    is_active = true,
                                    created_by = User.Identity.Name,
                                    created_date = DateTime.Now,
                                };
                                DB.t_trx_uploaded_document_remarks.Add(remarks);
                            }
                            no++;
                        }
                        #endregion

                        #region t_trx_license_notes
                        // One notes row per submission, linked to the workflow serial number.
                        t_trx_license_notes t_trx_license_notes = new t_trx_license_notes
                        {
                            id_trx_lic_notes = Guid.NewGuid().ToString().ToUpper(),
                            id_trx_license = model.TrxLicenseViewModel.id_trx_license,
                            wf_sn = model.TrxWfViewModel.sn,
                            notes = model.Notes,
                            is_draft = false,
                            is_active = true,
                            created_by = User.Identity.Name,
                            created_date = DateTime.Now,
                            updated_by = User.Identity.Name,
                            updated_date = DateTime.Now
                        };
                        DB.t_trx_license_notes.Add(t_trx_license_notes);
                        #endregion

                        #region Save changes
                        try
                        {
                            // The status, document flags and notes are saved together. Any failure
                            // goes to the error page.
                            DB.SaveChanges();
                        }
                        catch (Exception ex)
                        {
                            return RedirectToAction("InternalError", "Error");
                        }
                        #endregion
                    }
                    #endregion
                }
            }

            return RedirectToAction("Index", "Home");
        }

        /// <summary>
        /// Fourth step. It turns off the exam-detail and licence-generation sections and turns on
        /// the logs and remark log. It also calls a stored procedure for the licence before loading
        /// it, so the view reflects that procedure's changes.
        /// </summary>
        public ActionResult ApprovalAct04(string p_sn, string p_id_trx_license)
        {
            ViewBag.Logs = true;
            ViewBag.RemarkLog = true;
            ViewBag.GenerateLicense = false;
            ViewBag.uploadScanExamResult = false;
            ViewBag.ExamDetails = false;

            #region Update t_trx_lic_written_exam_result is_active = false
            using (DbEntities DB = new DbEntities())
            {
                // Calls sp_set_active_by_ishistory with the licence id and the flags true and
                // false. This runs every time the page is requested, not only when the step is
                // submitted.
                DB.sp_set_active_by_ishistory(p_id_trx_license,true,false);   
            }
            #endregion
            
            WTIApprovalViewModel wtiApproval = new WTIApprovalViewModel();
            wtiApproval = GetLicenseWTIBySnAndId(p_sn, p_id_trx_license);
            //get list exam result from current license
            wtiApproval.TrxLicWrittenExamResultViewModel = TrxLicWrittenExamResultDAL.GetListTrxLicWrittenExamResultWithJoinByIdSopType(wtiApproval.TrxLicenseViewModel.id_sop_type, wtiApproval.TrxLicenseViewModel.id_trx_license);
            wtiApproval.TrxScoreResultUploadViewModel = TrxLicenseDAL.GetTrxLicenseUploadById(p_id_trx_license);
            wtiApproval.wf_activity_name = "ACT04";
            return View("Approval", wtiApproval);
        }

        /// <summary>
        /// Handles the fourth step. It always sends action "Y" to the workflow service. On "1" it
        /// moves the licence to WorkflowStatus.SCAN, stores the posted expiry date and adds a notes
        /// row, then saves.
        /// </summary>
        [HttpPost]
        [AcceptVerbsAttribute(HttpVerbs.Post)]
        [ValidateAntiForgeryToken]
        public ActionResult ApprovalAct04(WTIApprovalViewModel model)
        {
            if (ModelState.IsValid)
            {
                string id_trx_license   = model.TrxLicenseViewModel.id_trx_license;
                string status           = WorkflowStatus.SCAN;
                string sOutput          = "0";

                #region Do Action Workflow
                try
                {
                    sOutput = ServiceInterface.DoActionWorkflow("Y", model.TrxWfViewModel.sn, Session["appCode"] as string);
                }
                catch (Exception e)
                {
                    return RedirectToAction("InternalError", "Error");
                }
                #endregion

                if (sOutput == "1")
                {
                    #region Save Manual
                    using (DbEntities DB = new DbEntities())
                    {
                        #region Update t_trx_license
                        t_trx_license t_trx_license = DB.t_trx_license.Where(x => x.id_trx_license == id_trx_license).FirstOrDefault();
                        t_trx_license.id_wf_status = status;
                        // The expiry date is taken as posted from the form, with no change made
                        // here.
                        t_trx_license.lic_expired_date = model.TrxLicenseViewModel.lic_expired_date;
                        t_trx_license.updated_by = User.Identity.Name;
                        t_trx_license.updated_date = DateTime.Now; 
                        #endregion

                        #region t_trx_license_notes
                        t_trx_license_notes t_trx_license_notes = new t_trx_license_notes
                        {
                            id_trx_lic_notes = Guid.NewGuid().ToString().ToUpper(),
                            id_trx_license = model.TrxLicenseViewModel.id_trx_license,
                            wf_sn = model.TrxWfViewModel.sn,
                            notes = model.Notes,
                            is_draft = false,
                            is_active = true,
                            created_by = User.Identity.Name,
                            created_date = DateTime.Now,
                            updated_by = User.Identity.Name,
                            updated_date = DateTime.Now
                        };
                        DB.t_trx_license_notes.Add(t_trx_license_notes);
                        #endregion

                        #region Save changes
                        try
                        {
                            DB.SaveChanges();
                        }
                        catch (Exception ex)
                        {
                            return RedirectToAction("InternalError", "Error");
                        }
                        #endregion
                    }
                    #endregion
                }
            }

            return RedirectToAction("Index", "Home");
        }

        /// <summary>
        /// Fifth step, which enables the licence-scan upload section and shows the stored score
        /// scan alongside the licence.
        /// </summary>
        public ActionResult ApprovalAct05(string p_sn, string p_id_trx_license)
        {
            ViewBag.Logs = true;
            ViewBag.UploadLicenseScan = true;
            ViewBag.uploadScanExamResult = false;
            WTIApprovalViewModel wtiApproval = new WTIApprovalViewModel();
            wtiApproval = GetLicenseWTIBySnAndId(p_sn, p_id_trx_license);
            wtiApproval.TrxLicWrittenExamResultViewModel = TrxLicWrittenExamResultDAL.GetListTrxLicWrittenExamResultWithJoinByIdSopType(wtiApproval.TrxLicenseViewModel.id_sop_type, wtiApproval.TrxLicenseViewModel.id_trx_license);
            wtiApproval.TrxScoreResultUploadViewModel = TrxLicenseDAL.GetTrxLicenseUploadById(p_id_trx_license);
            wtiApproval.wf_activity_name = "ACT05";
            return View("Approval", wtiApproval);
        }

        /// <summary>
        /// Handles the fifth step. It sends "Y" to the workflow service. On "1" it marks the
        /// licence WorkflowStatus.DELIVERED, adds a notes row and stores the uploaded licence scan.
        /// After the save it sends the delivery email through SendEmail.
        /// </summary>
        [HttpPost]
        [AcceptVerbsAttribute(HttpVerbs.Post)]
        [ValidateAntiForgeryToken]
        public ActionResult ApprovalAct05(WTIApprovalViewModel model)
        {
            if (ModelState.IsValid)
            {
                string id_trx_license = model.TrxLicenseViewModel.id_trx_license;
                string status = WorkflowStatus.DELIVERED;
                string sOutput = "0";

                #region Do Action Workflow
                try
                {
                    sOutput = ServiceInterface.DoActionWorkflow("Y", model.TrxWfViewModel.sn, Session["appCode"] as string);
                }
                catch (Exception e)
                {
                    return RedirectToAction("InternalError", "Error");
                }
                #endregion

                if (sOutput == "1")
                {
                    #region Save Manual
                    using (DbEntities DB = new DbEntities())
                    {
                        #region Update t_trx_license
                        t_trx_license t_trx_license = DB.t_trx_license.Where(x => x.id_trx_license == id_trx_license).FirstOrDefault();
                        t_trx_license.id_wf_status = status;
                        t_trx_license.updated_by = User.Identity.Name;
                        t_trx_license.updated_date = DateTime.Now;
                        #endregion

                        #region t_trx_license_notes
                        t_trx_license_notes t_trx_license_notes = new t_trx_license_notes
                        {
                            id_trx_lic_notes = Guid.NewGuid().ToString().ToUpper(),
                            id_trx_license = model.TrxLicenseViewModel.id_trx_license,
                            wf_sn = model.TrxWfViewModel.sn,
                            notes = model.Notes,
                            is_draft = false,
                            is_active = true,
                            created_by = User.Identity.Name,
                            created_date = DateTime.Now,
                            updated_by = User.Identity.Name,
                            updated_date = DateTime.Now
                        };
                        DB.t_trx_license_notes.Add(t_trx_license_notes);
                        #endregion

                        #region t_trx_license_upload
                        // The licence scan is read from its own model-bound field name. An absent
                        // or empty file means no upload row is added.
                        HttpPostedFileBase hpf = Request.Files["TrxLicenseUploadViewModel.File"] as HttpPostedFileBase;
                        if (hpf != null && hpf.ContentLength > 0)
                        {
                            model.TrxLicenseUploadViewModel.doc_file_name = hpf.FileName;
                            using (BinaryReader reader = new BinaryReader(hpf.InputStream))
                            {
                                model.TrxLicenseUploadViewModel.doc_file_data = reader.ReadBytes(hpf.ContentLength);
                            }

                            // This step always adds a new t_trx_license_upload row rather than
                            // updating an existing one as the first step does. The extension and
                            // size come from the posted licence-upload model, not from the file.
                            DB.t_trx_license_upload.Add(new t_trx_license_upload
                            {
                                id_trx_license_upload = Guid.NewGuid(),
                                id_trx_license = t_trx_license.id_trx_license,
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
                        #endregion

                        #region Save changes
                        try
                        {
                            // The delivery email is sent only after the save succeeds. An
                            // exception from it still sends the user to the error page.
                            DB.SaveChanges();
                            SendEmail(model); 
                        }
                        catch (Exception ex)
                        {
                            return RedirectToAction("InternalError", "Error");
                        }
                        #endregion
                    }
                    #endregion
                }
            }

            return RedirectToAction("Index", "Home");
        }

        /// <summary>
        /// Sixth step, which enables the registration-number check on the shared Approval view.
        /// </summary>
        public ActionResult ApprovalAct06(string p_sn, string p_id_trx_license)
        {
            ViewBag.Logs = true;
            ViewBag.CheckingRegNo = true;
            ViewBag.uploadScanExamResult = false;
            WTIApprovalViewModel wtiApproval = new WTIApprovalViewModel();
            wtiApproval = GetLicenseWTIBySnAndId(p_sn, p_id_trx_license);
            wtiApproval.TrxLicWrittenExamResultViewModel = TrxLicWrittenExamResultDAL.GetListTrxLicWrittenExamResultWithJoinByIdSopType(wtiApproval.TrxLicenseViewModel.id_sop_type, wtiApproval.TrxLicenseViewModel.id_trx_license);
            wtiApproval.TrxScoreResultUploadViewModel = TrxLicenseDAL.GetTrxLicenseUploadById(p_id_trx_license);
            wtiApproval.wf_activity_name = "ACT06";
            return View("Approval", wtiApproval);
        }

        /// <summary>
        /// Handles the sixth step. It sends "Y" to the workflow service. On "1" it sets
        /// WorkflowStatus.DELIVERED and records who received the licence and their identity card,
        /// then adds a notes row and saves.
        /// </summary>
        [HttpPost]
        [AcceptVerbsAttribute(HttpVerbs.Post)]
        [ValidateAntiForgeryToken]
        public ActionResult ApprovalAct06(WTIApprovalViewModel model)
        {
            if (ModelState.IsValid)
            {
                string id_trx_license = model.TrxLicenseViewModel.id_trx_license;
                string status = WorkflowStatus.DELIVERED;

                string sOutput = "0";
                #region Do Action Workflow
                try
                {
                    sOutput = ServiceInterface.DoActionWorkflow("Y", model.TrxWfViewModel.sn, Session["appCode"] as string);
                }
                catch (Exception e)
                {
                    return RedirectToAction("InternalError", "Error");
                }
                #endregion

                if (sOutput == "1")
                {
                    #region Save Manual
                    using (DbEntities DB = new DbEntities())
                    {
                        #region Update t_trx_license
                        t_trx_license t_trx_license = DB.t_trx_license.Where(x => x.id_trx_license == id_trx_license).FirstOrDefault();
                        t_trx_license.id_wf_status = status;
                        t_trx_license.updated_by = User.Identity.Name;
                        t_trx_license.updated_date = DateTime.Now;
                        // Both acceptance fields are copied as posted. Empty form values overwrite
                        // whatever was stored before.
                        t_trx_license.accepted_by = model.TrxLicenseViewModel.accepted_by;
                        t_trx_license.id_card_accepted = model.TrxLicenseViewModel.id_card_accepted;
                        #endregion

                        #region t_trx_license_notes
                        t_trx_license_notes t_trx_license_notes = new t_trx_license_notes
                        {
                            id_trx_lic_notes = Guid.NewGuid().ToString().ToUpper(),
                            id_trx_license = model.TrxLicenseViewModel.id_trx_license,
                            wf_sn = model.TrxWfViewModel.sn,
                            notes = model.Notes,
                            is_draft = false,
                            is_active = true,
                            created_by = User.Identity.Name,
                            created_date = DateTime.Now,
                            updated_by = User.Identity.Name,
                            updated_date = DateTime.Now
                        };
                        DB.t_trx_license_notes.Add(t_trx_license_notes);
                        #endregion

                        #region Save changes
                        try
                        {
                            DB.SaveChanges();
                        }
                        catch (Exception ex)
                        {
                            return RedirectToAction("InternalError", "Error");
                        }
                        #endregion
                    }
                    #endregion
                }
            }

            return RedirectToAction("Index", "Home");
        }
        #endregion

        #region Edit
        /// <summary>
        /// Loads the same approval model for editing. It renders the Edit view by the default name
        /// rather than the shared Approval view, and passes the upload size limit like Register
        /// does.
        /// </summary>
        [CustomAuthorize]
        public ActionResult Edit(string p_sn, string p_id_trx_license)
        {
            ViewBag.documentUploadStatus    = false;
            ViewBag.UploadDocumentForm      = true;
            ViewBag.documentUploadNote      = false;
            ViewBag.CreateNote              = false;
            ViewBag.DocUploadFileSize = MstParameterDAL.GetDataById("MAX_FILE_UPLOAD_SIZE").param_value;
            WTIApprovalViewModel wtiApproval = new WTIApprovalViewModel();
            wtiApproval = GetLicenseWTIBySnAndId(p_sn, p_id_trx_license);
            //get list exam result
            wtiApproval.TrxLicWrittenExamResultViewModel = TrxLicWrittenExamResultDAL.GetListTrxLicWrittenExamResultWithJoinByIdSopType(wtiApproval.TrxLicenseViewModel.id_sop_type, wtiApproval.TrxLicenseViewModel.id_trx_license);
            wtiApproval.wf_activity_name = "ACTE";
            return View(wtiApproval);
        }

        /// <summary>
        /// Saves edits to the applicant's prior-licence and medical details without calling the
        /// workflow service and without checking ModelState. Only the licence audit fields and the
        /// written-exam row are changed. A failed save is caught into a local string, and the user
        /// is redirected Home either way.
        /// </summary>
        [CustomAuthorize]
        [HttpPost]
        [AcceptVerbsAttribute(HttpVerbs.Post)]
        [ValidateAntiForgeryToken]
        public ActionResult Edit(WTIApprovalViewModel model)
        {
                #region Save Manual
                using (DbEntities DB = new DbEntities())
                {
                    #region Update t_trx_licence
                    // The licence row is touched only to record who edited it and when.
                    t_trx_license t_trx_license = DB.t_trx_license.Where(x => x.id_trx_license == model.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                    t_trx_license.updated_by = User.Identity.Name;
                    t_trx_license.updated_date = DateTime.Now;
                    #endregion

                    #region t_trx_license_exam
                    // The exam row is found by the id posted in the nested exam model, and five of
                    // its fields are overwritten with the posted values.
                    t_trx_lic_written_exam t_trx_lic_written_exam = DB.t_trx_lic_written_exam.Where(x => x.id_trx_lic_written_exam == model.TrxLicWrittenExamViewModel.id_trx_lic_written_exam).FirstOrDefault();
                    t_trx_lic_written_exam.is_have_license          = model.TrxLicWrittenExamViewModel.is_have_license;
                    t_trx_lic_written_exam.license_name             = model.TrxLicWrittenExamViewModel.license_name;
                    t_trx_lic_written_exam.license_number           = model.TrxLicWrittenExamViewModel.license_number;
                    t_trx_lic_written_exam.medical_valid_from_date  = model.TrxLicWrittenExamViewModel.medical_valid_from_date;
                    t_trx_lic_written_exam.medical_valid_to_date    = model.TrxLicWrittenExamViewModel.medical_valid_to_date;
                    t_trx_lic_written_exam.updated_by               = User.Identity.Name;
                    t_trx_lic_written_exam.updated_date             = DateTime.Now;
                    #endregion

                    #region Save changes
                    String error = "";
                    try
                    {
                        DB.SaveChanges();
                    }
                    catch (Exception ex)
                    {
                        // The exception is stored only in the local variable, so a failed edit
                        // shows no error to the user.
                        error = ex.Message;
                    }
                    #endregion
                }
                #endregion

            return RedirectToAction("Index", "Home");
        }
        #endregion

        #region Revise
        /// <summary>
        /// Loads the licence for the applicant to replace documents sent back for revision. It
        /// renders the Revise view with the upload size limit.
        /// </summary>
        [CustomAuthorize]
        public ActionResult Revise(string p_sn, string p_id_trx_license)
        {
            
            WTIApprovalViewModel wtiApproval = new WTIApprovalViewModel();
            wtiApproval = GetLicenseWTIBySnAndId(p_sn, p_id_trx_license);
            ViewBag.DocUploadFileSize = MstParameterDAL.GetDataById("MAX_FILE_UPLOAD_SIZE").param_value;
            wtiApproval.wf_activity_name = "ACTR";
            return View("Revise", wtiApproval);
        }

        /// <summary>
        /// Handles the applicant's resubmission. It sends "Y" to the workflow service, passing the
        /// signed-in user name where the approval steps pass Session["appCode"]. On "1" it moves
        /// the licence to WorkflowStatus.INPROGRESS and rewrites the unsatisfied documents, then
        /// saves.
        /// </summary>
        [CustomAuthorize]
        [HttpPost]
        [AcceptVerbsAttribute(HttpVerbs.Post)]
        [ValidateAntiForgeryToken]
        public ActionResult Revise(WTIApprovalViewModel model)
        {
                string status   = WorkflowStatus.INPROGRESS;
                string sOutput  = "0";

                #region Do Action Workflow
                try
                {
                    sOutput = ServiceInterface.DoActionWorkflow("Y", model.TrxWfViewModel.sn, User.Identity.Name);
                }
                catch (Exception e)
                {
                    return RedirectToAction("InternalError", "Error");
                }
                #endregion

                if (sOutput == "1")
                {
                    #region Save Manual
                    using (DbEntities DB = new DbEntities())
                    {
                        #region Update t_trx_licence
                        t_trx_license t_trx_license = DB.t_trx_license.Where(x => x.id_trx_license == model.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                        t_trx_license.id_wf_status = WorkflowStatus.INPROGRESS;
                        t_trx_license.updated_by = User.Identity.Name;
                        t_trx_license.updated_date = DateTime.Now;
                        #endregion

                        int i = 0;
                        // Walks the posted document list by position, with i as the index used to
                        // find the matching file input.
                        foreach (MstDocUploadViewModel doc in model.MstDocUploadViewModel)
                        {
                            // Finds the first posted entry with the same id as entry i. This is
                            // entry i itself unless two entries share an id.
                            var OldUpWTIdedDocument = (from a in model.MstDocUploadViewModel where a.id_trx_uploaded_doc == model.MstDocUploadViewModel[i].id_trx_uploaded_doc select a).FirstOrDefault();
                            // Comparing a bool? with false matches only an explicit false.
                            // Documents whose flag is true or null are left as they are.
                            if (OldUpWTIdedDocument.is_satisfied == false)
                            {
                                // File inputs are named by position, so entry 2 is read from
                                // "[2].File". The view's inputs must use the same indexing as the
                                // posted document list.
                                HttpPostedFileBase hpf = Request.Files["[" + i + "].File"] as HttpPostedFileBase;
                                if (hpf != null)
                                {
                                    // When a file is present, its name and bytes replace those on
                                    // the posted entry. Otherwise the entry keeps whatever the
                                    // form posted.
                                    model.MstDocUploadViewModel[i].doc_file_name = hpf.FileName;
                                    using (BinaryReader reader = new BinaryReader(hpf.InputStream))
                                    {
                                        model.MstDocUploadViewModel[i].doc_file_data = reader.ReadBytes(hpf.ContentLength);
                                    }
                                }

                                #region Update t_trx_uploadede_document
                                // The stored row is overwritten from the posted entry, with the
                                // extension and size taken from the form. This happens whether or
                                // not a new file came in.
                                t_trx_uploaded_document t_trx_uploaded_document = DB.t_trx_uploaded_document.Where(x => x.id_trx_uploaded_doc == OldUpWTIdedDocument.id_trx_uploaded_doc).FirstOrDefault();
                                t_trx_uploaded_document.updated_by = User.Identity.Name;
                                t_trx_uploaded_document.updated_date = DateTime.Now;
                                t_trx_uploaded_document.doc_file_name = model.MstDocUploadViewModel[i].doc_file_name;
                                t_trx_uploaded_document.doc_file_extension = model.MstDocUploadViewModel[i].doc_file_extension;
                                t_trx_uploaded_document.doc_file_data = model.MstDocUploadViewModel[i].doc_file_data;
                                t_trx_uploaded_document.doc_file_size = model.MstDocUploadViewModel[i].doc_file_size;
                                #endregion
                            }
                            i++;
                        }

                        #region Save changes
                        String error = "";
                        try
                        {
                            // The licence status and the rewritten documents are saved together. A
                            // failure goes to the error page after the workflow service has
                            // already moved on.
                            DB.SaveChanges();
                        }
                        catch (Exception ex)
                        {
                            error = ex.Message;
                            return RedirectToAction("InternalError", "Error");
                        }
                        #endregion
                    }
                    #endregion
            }

            return RedirectToAction("Index", "Home");
        }
        #endregion

        #region private function

        /// <summary>
        /// Builds the delivery email model from the posted licence and applicant, and hands it to
        /// MstEmailDAL.DeliveredEmailToUser. The recipient user is looked up from the licence's
        /// created_by, and the certificate name is the abbreviation of the licence-type lookup.
        /// </summary>
        private MstEmailViewModel SendEmail(WTIApprovalViewModel model)
        {

            MstEmailViewModel email = new MstEmailViewModel();
            email.TrxLicense        = model.TrxLicenseViewModel;
            email.Applicant         = model.Applicant;
            email.MstUser           = MstUserDAL.GetMstUserByUsername(model.TrxLicenseViewModel.created_by);
            email.CertificateName   = MstLookupDAL.GetLookupAbbrByIdLookup(model.TrxLicenseViewModel.id_license_type);
            // Sender address and image path come from appSettings, so both keys must be present in
            // the configuration.
            email.SenderEmail       = ConfigurationManager.AppSettings["SenderEmail"].ToString();
            email.ImagePath         = ConfigurationManager.AppSettings["ImagePath"].ToString();
            // Url.Action with a protocol argument produces an absolute link, using the current
            // request's scheme, to the Reports controller's GetPDFReport action for this licence.
            email.PdfPath           = Url.Action("GetPDFReport", "Reports", new { id_trx_license = model.TrxLicenseViewModel.id_trx_license }, Request.Url.Scheme).ToString();

            MstEmailDAL.DeliveredEmailToUser(email);
            return email;
        }

        /// <summary>
        /// Builds the revision email model, adding the list of documents to be revised and an
        /// absolute link to the login page, then passes it to MstEmailDAL.RevisedEmailToUser.
        /// </summary>
        private MstEmailViewModel SendEmailRevise(WTIApprovalViewModel model)
        {
            MstEmailViewModel email = new MstEmailViewModel();
            email.TrxLicense        = model.TrxLicenseViewModel;
            email.Applicant         = model.Applicant;
            // The revision document list is read from the database by licence id. The caller runs
            // this after SaveChanges, so it reflects the review flags just saved.
            email.MstDocUploadViewModel = TrxUploadedDocumentDAL.GetDocUploadForEmailRevaise(email.TrxLicense.id_trx_license);
            email.MstUser           = MstUserDAL.GetMstUserByUsername(model.TrxLicenseViewModel.created_by);
            email.CertificateName   = MstLookupDAL.GetLookupAbbrByIdLookup(model.TrxLicenseViewModel.id_license_type);
            email.SenderEmail       = ConfigurationManager.AppSettings["SenderEmail"].ToString();
            email.ImagePath         = ConfigurationManager.AppSettings["ImagePath"].ToString();
            email.PdfPath           = Url.Action("GetPDFReport", "Reports", new { id_trx_license = model.TrxLicenseViewModel.id_trx_license }, Request.Url.Scheme).ToString();
            email.UrlPath           = Url.Action("Login", "Account", null, Request.Url.Scheme);

            MstEmailDAL.RevisedEmailToUser(email);
            return email;
        }

        /// <summary>
        /// Builds the exam-notice email model and passes it to MstEmailDAL.TellToUser, together
        /// with the signed-in reviewer and the stored exam date, place and number.
        /// </summary>
        private MstEmailViewModel SendEmailTellUser(WTIApprovalViewModel model)
        {
            MstEmailViewModel email = new MstEmailViewModel();
            email.TrxLicense        = model.TrxLicenseViewModel;
            email.Applicant         = model.Applicant;
            email.MstUser           = MstUserDAL.GetMstUserByUsername(model.TrxLicenseViewModel.created_by);
            email.CertificateName   = MstLookupDAL.GetLookupAbbrByIdLookup(model.TrxLicenseViewModel.id_license_type);
            email.SenderEmail       = ConfigurationManager.AppSettings["SenderEmail"].ToString();
            email.ImagePath         = ConfigurationManager.AppSettings["ImagePath"].ToString();

            // The reviewer is the current signed-in user, while email.MstUser is the licence's
            // creator.
            MstUserViewModel mstUser    = MstUserDAL.GetMstUserByUsername(User.Identity.Name);
            // The exam details are read back from the database rather than from the form. This
            // works because the caller runs this only after SaveChanges, so the values just posted
            // are the ones sent.
            TrxLicWrittenExamViewModel writtenExam = TrxLicWrittenExamDAL.GetTrxLicWrittenExamByLicenseId(model.TrxLicenseViewModel.id_trx_license);
            
            // Null exam fields become empty strings before they are passed on. A stored date is
            // turned into text with ToString, which uses the server's current culture format.
            string date_exam    = writtenExam.date_exam == null ? string.Empty : writtenExam.date_exam.ToString();
            string place_exam   = writtenExam.place_exam == null ? string.Empty : writtenExam.place_exam;
            string exam_number  = writtenExam.exam_number == null ? string.Empty : writtenExam.exam_number.ToString(); 

            MstEmailDAL.TellToUser(email,mstUser,date_exam,place_exam,exam_number);

            return email;
        }
        #endregion
    }
}
