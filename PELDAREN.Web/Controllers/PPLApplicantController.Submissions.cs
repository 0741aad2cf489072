/*
 * Loads one license transaction, with its applicant, ratings, medical certificates, notes and
 * uploaded documents, into a PPLApprovalFormViewModel and renders it through one of several
 * partial forms. Each GET action also records the open license, applicant and SOP type in Session.
 * The POST actions send a workflow action, together with the posted worklist serial number, to
 * ServiceInterface.DoActionWorkflow. Only when the service answers "1" do they change the
 * database: license status, per-document satisfaction flags and remarks, a license note and a log
 * row, all saved in one SaveChangesAsync call. Some POST actions then run a stored procedure and
 * send an email. The Update* actions put the posted model into TempData and Session and redirect
 * to the matching GET action.
 */
using PELDAREN.DAL;
using PELDAREN.Models;
using PELDAREN.ViewModels;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data.Entity;
using System.Data.Entity.Migrations;
using System.Linq;
using System.Threading.Tasks;
using System.Web;
using System.Web.Mvc;
using PELDAREN.Helpers;
using System.Web.UI;
using System.Web.UI.WebControls;
using PELDAREN.Services;

namespace PELDAREN.Web.Controllers
{
    public partial class PPLApplicantController : Controller
    {
        #region METHODS
        /// <summary>
        /// The license must be loaded before the applicant, because the applicant is found through
        /// the license's id_applicant. If no license matches the id, reading id_applicant from the
        /// null result throws a NullReferenceException. The method also sets
        /// ViewBag.aircraft_category_rating, so any action that calls it exposes that rating list
        /// to the view it renders in the same request.
        /// </summary>
        private PPLApprovalFormViewModel GetLicensePPLDetailById(string id_trx_license)
        {
            PPLApprovalFormViewModel result = new PPLApprovalFormViewModel();

            //License Data
            result.spl_license_no = MstLicenseDAL.GetLicenseNoByTrxLicenseId(id_trx_license);
            result.TrxLicenseViewModel = TrxLicenseDAL.GetTrxLicenseById(id_trx_license);

            //Applicant Data
            result.Applicant         = MstApplicantDAL.GetApplicantById(result.TrxLicenseViewModel.id_applicant);
            result.radio_phone_no    = result.Applicant.radio_telephone_number;

            // The list goes into ViewBag rather than the model, so it is not part of what the form
            // posts back; only the view rendered in this request can read it.
            ViewBag.aircraft_category_rating = MstLookupDAL.GetAircraftClassRattingList();

            result.TrxLicenseViewModel = TrxLicenseDAL.GetTrxLicenseById(id_trx_license);

            result.Applicant = MstApplicantDAL.GetApplicantById(result.TrxLicenseViewModel.id_applicant);

            //Trx PPC
            result.TrxLicPpcViewModel = TrxLicPpcDAL.GetListTrxLicPpcJoinLookupByLicenseId(id_trx_license);

            //Trx Category Rating
            result.TrxLicAircraftCategoryRatingViewModel = TrxLicAircraftCategoryRatingDAL.GetListTrxLicAircraftCategoryRatingWithJoinLookupByLicenseId(id_trx_license);

            //Trx Medical Certificate
            result.TrxLicMedicalCertificateViewModel = TrxLicMedicalCertificateDAL.GetListTrxLicMedicalCertificateByLicenseId(id_trx_license);

            //Trx License Notes
            result.TrxLicenseNotesViewModel = TrxLicenseNotesDAL.GetListTrxLicenseNotesByLicenseId(id_trx_license);

            //Document List
            result.MstDocUploadViewModel = TrxUploadedDocumentDAL.GetListTrxUploadedDocumentByLicenseIdWithJoin(id_trx_license);


            //Jika jenis sop PPL add instrument model
            if (result.TrxLicenseViewModel.id_sop_type == "WL03")
            {
                // Instrument ratings are fetched only for SOP type WL03; for every other type the
                // property keeps whatever value the new view model started with.
                result.TrxLicInstrumentRatingViewModel = TrxLicInstrumentRatingDAL.GetListTrxLicInstrumentRatingWithJoinByLicenseId(id_trx_license);
                // When the query returns nothing, a list holding a single entry with is_history
                // set to true is put in its place. For this SOP type the view therefore always
                // receives at least one instrument row.
                if (result.TrxLicInstrumentRatingViewModel == null || result.TrxLicInstrumentRatingViewModel.Count() == 0)
                {
                    result.TrxLicInstrumentRatingViewModel = new List<TrxLicInstrumentRatingViewModel>();
                    result.TrxLicInstrumentRatingViewModel.Add(new TrxLicInstrumentRatingViewModel { is_history = true });
                }
            }
            // Gives the view a non-null upload model to bind to; nothing from the database is
            // loaded into it.
            result.TrxLicenseUploadViewModel = new TrxLicenseUploadViewModel();

            return result;
        }

        /// <summary>
        /// Builds the email data from the posted model and three lookups: the user named in the
        /// license's created_by, the abbreviation of the license type, and two app settings. It
        /// also adds an absolute link to the license's PDF report, then passes everything to
        /// MstEmailDAL.DeliveredEmailToUser. The filled model is returned, but the caller in this
        /// file ignores it.
        /// </summary>
        private MstEmailViewModel SendEmail(PPLApprovalFormViewModel model)
        {

            MstEmailViewModel resultEmail = new MstEmailViewModel();

            resultEmail.TrxLicense = model.TrxLicenseViewModel;
            resultEmail.Applicant = model.Applicant;
            resultEmail.MstUser = MstUserDAL.GetMstUserByUsername(model.TrxLicenseViewModel.created_by);
            resultEmail.CertificateName = MstLookupDAL.GetLookupAbbrByIdLookup(model.TrxLicenseViewModel.id_license_type);
            // AppSettings returns null for a key that is not configured, so ToString throws here
            // if SenderEmail or ImagePath is missing. No email is attempted in that case.
            resultEmail.SenderEmail = ConfigurationManager.AppSettings["SenderEmail"].ToString();
            resultEmail.ImagePath = ConfigurationManager.AppSettings["ImagePath"].ToString();
            // Passing Request.Url.Scheme makes Url.Action return a full URL with scheme and host,
            // not a relative path. A link opened from inside an email needs the full form.
            resultEmail.PdfPath = Url.Action("GetPDFReport", "Reports", new { id = model.TrxLicenseViewModel.id_trx_license}, Request.Url.Scheme).ToString();

            MstEmailDAL.DeliveredEmailToUser(resultEmail);

            return resultEmail;
        }
        /// <summary>
        /// Does the same work as SendEmail, and also adds the license's documents from
        /// GetDocUploadForEmailRevaise and an absolute link to Account/Login. The result is
        /// delivered through RevisedEmailToUser instead of DeliveredEmailToUser.
        /// ApprovedReviseSubmission is the only caller in this file.
        /// </summary>
        private MstEmailViewModel SendEmailRevise(PPLApprovalFormViewModel model)
        {

            MstEmailViewModel resultEmail = new MstEmailViewModel();

            resultEmail.TrxLicense = model.TrxLicenseViewModel;
            resultEmail.Applicant = model.Applicant;
            // The documents are looked up by the id on the license copied into the email model
            // just above, so TrxLicenseViewModel must not be null.
            resultEmail.MstDocUploadViewModel = TrxUploadedDocumentDAL.GetDocUploadForEmailRevaise(resultEmail.TrxLicense.id_trx_license);
            resultEmail.MstUser = MstUserDAL.GetMstUserByUsername(model.TrxLicenseViewModel.created_by);
            resultEmail.CertificateName = MstLookupDAL.GetLookupAbbrByIdLookup(model.TrxLicenseViewModel.id_license_type);
            resultEmail.SenderEmail = ConfigurationManager.AppSettings["SenderEmail"].ToString();
            resultEmail.ImagePath = ConfigurationManager.AppSettings["ImagePath"].ToString();
            resultEmail.PdfPath = Url.Action("GetPDFReport", "Reports", new { id = model.TrxLicenseViewModel.id_trx_license }, Request.Url.Scheme).ToString();
            // An absolute login URL is built the same way as the PDF link, with no route values.
            resultEmail.UrlPath = Url.Action("Login", "Account", null, Request.Url.Scheme);

            MstEmailDAL.RevisedEmailToUser(resultEmail);

            return resultEmail;
        }
        #endregion

        #region ACTION RESULT
        // GET: PPLApplicant/ApplyLicenseSubmission
        public ActionResult ApplyLicenseSubmission(string id_trx_license, string id_code_process)
        {
            // All six GET actions share this loader and the session bookkeeping below. They differ
            // only in the partial view they return and in what extra state they store.
            PPLApprovalFormViewModel result = GetLicensePPLDetailById(id_trx_license);

            // These session keys keep the license, applicant and SOP type currently open.
            // Whichever GET action ran last overwrites them, for every later request in the same
            // session.
            Session["curr_id_trx_license"] = result.TrxLicenseViewModel.id_trx_license;
            Session["curr_id_applicant"] = result.Applicant.id_applicant;
            Session["curr_id_sop_type"] = result.TrxLicenseViewModel.id_sop_type;
            // The process code comes from the session key curr_id_code_process, which none of
            // these actions writes. The "as string" cast gives null when the key is absent or
            // holds a non-string value.
            result.id_code_process = Session["curr_id_code_process"] as string;

            // A partial view returns a fragment without the layout, so this response is meant to
            // be inserted into a page that is already shown.
            return PartialView("_ApplyLicenseFormPartial", result);
        }

        // GET: PPLApplicant/ApprovalSubmission
        public ActionResult ApprovalSubmission(string id_trx_license, string id_code_process)
        {
            // Loads and records the same data as ApplyLicenseSubmission, but renders the approval
            // form.
            PPLApprovalFormViewModel result = GetLicensePPLDetailById(id_trx_license);

            Session["curr_id_trx_license"] = result.TrxLicenseViewModel.id_trx_license;
            Session["curr_id_applicant"] = result.Applicant.id_applicant;
            Session["curr_id_sop_type"] = result.TrxLicenseViewModel.id_sop_type;
            result.id_code_process = Session["curr_id_code_process"] as string;

            return PartialView("_ApprovalFormPartial", result);
        }

        // GET: PPLApplicant/ReviewSubmission
        public ActionResult ReviewSubmission(string id_trx_license, string id_code_process)
        {
             // Loads the same data again, but renders the form whose POST sends the action_R
             // workflow action.
             PPLApprovalFormViewModel result = GetLicensePPLDetailById(id_trx_license);

            Session["curr_id_trx_license"] = result.TrxLicenseViewModel.id_trx_license;
            Session["curr_id_applicant"] = result.Applicant.id_applicant;
            Session["curr_id_sop_type"] = result.TrxLicenseViewModel.id_sop_type;
            result.id_code_process = Session["curr_id_code_process"] as string;

            return PartialView("_ReviewLicenseFormPartial", result);
        }

        public ActionResult FirstApproveSubmission(string id_trx_license, string id_code_process)
        {
            // Unlike the three actions above, the approval GETs also keep the loaded model under
            // Session["approval_data"].
            PPLApprovalFormViewModel result = GetLicensePPLDetailById(id_trx_license);

            Session["curr_id_trx_license"] = result.TrxLicenseViewModel.id_trx_license;
            Session["curr_id_applicant"] = result.Applicant.id_applicant;
            Session["curr_id_sop_type"] = result.TrxLicenseViewModel.id_sop_type;
            result.id_code_process = Session["curr_id_code_process"] as string;

            // The same key is later overwritten by UpdateFirstApproval with the posted model, so
            // it holds either the loaded or the posted data, whichever came last.
            Session["approval_data"] = result;

            return PartialView("_FirstApprovalFormPartial", result);
        }

        public ActionResult LastApproveSubmission(string id_trx_license, string id_code_process)
        {
            // Has the same structure as FirstApproveSubmission; only the partial view differs.
            PPLApprovalFormViewModel result = GetLicensePPLDetailById(id_trx_license);

            Session["curr_id_trx_license"] = result.TrxLicenseViewModel.id_trx_license;
            Session["curr_id_applicant"] = result.Applicant.id_applicant;
            Session["curr_id_sop_type"] = result.TrxLicenseViewModel.id_sop_type;
            result.id_code_process = Session["curr_id_code_process"] as string;

            // Shares the Session["approval_data"] key with the other approval actions, so opening
            // one form replaces the model stored by another.
            Session["approval_data"] = result;

            return PartialView("_LastApprovalFormPartial", result);
        }


        public ActionResult ApprovedReviseSubmission(string id_trx_license, string id_code_process)
        {
            // Loads the model in the same way, then pre-fills the comment field for the revise
            // form.
            PPLApprovalFormViewModel result = GetLicensePPLDetailById(id_trx_license);

            Session["curr_id_trx_license"] = result.TrxLicenseViewModel.id_trx_license;
            Session["curr_id_applicant"] = result.Applicant.id_applicant;
            Session["curr_id_sop_type"] = result.TrxLicenseViewModel.id_sop_type;
            result.id_code_process = Session["curr_id_code_process"] as string;

            Session["approval_data"] = result;
            // notesComment starts as the license's stored notes; no other GET action sets it.
            result.notesComment = result.TrxLicenseViewModel.notes;

            return PartialView("_ApprovedReviseFormPartial", result);
        }
        #endregion

        #region FIRST AND LAST APPROVAL
        /// <summary>
        /// The POST checks the antiforgery token and model state, works out which submit button was
        /// pressed, and maps that to a workflow action code. The database is written only after the
        /// workflow service reports "1". With a null model.TrxWfViewModel, reading sn throws before
        /// the service is called.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public async Task<ActionResult> FirstApproveSubmission(PPLApprovalFormViewModel model)
        {
            // TempData entries are removed once read, so this read uses up whatever
            // UpdateFirstApproval stored.
            PPLApprovalFormViewModel result = TempData["approval_data"] as PPLApprovalFormViewModel;

            // An invalid model sends the user home without calling the workflow service or
            // touching the database.
            if (!ModelState.IsValid)
            {
                return RedirectToAction("Index", "Home");
            }

            #region CHECK ACTION SUBMIT
            // A browser posts the name only of the submit button that was clicked, so normally
            // exactly one flag is true. For example, clicking the button named action_N gives
            // isApprove=false, isReject=true and isReview=false.
            bool isApprove  = (Request.Form["action_Y"] != null) ? true : false;
            bool isReject   = (Request.Form["action_N"] != null) ? true : false;
            bool isReview   = (Request.Form["action_R"] != null) ? true : false;


            // The three flags are passed through unchanged, and GetWFActions decides which
            // workflow action or actions they mean.
            var listOfActions = WorkflowAction.GetWFActions(isApprove, isReject, isReview);

            // Only the kode of the first action is used; an empty list gives null, and null is
            // then passed to the service.
            string action = listOfActions.Select(a => a.kode).FirstOrDefault();

            string id_wf_status = "";

            // If both action_N and action_Y were posted, reject wins because it is tested first.
            // Approval maps to WorkflowStatus.PRINT.
            if (isReject)
            {
                id_wf_status = WorkflowStatus.REJECTED;
            }
            else if (isApprove)
            {
                id_wf_status = WorkflowStatus.PRINT;
            }
            #endregion
            #region WORKFLOW

            // Starting from "0" means any reply other than the service's "1" skips every database
            // change and simply redirects home.
            string isSuccess = "0";
            try
            {
                // The application code is read from Session, and a missing entry is passed as
                // null. Any exception from the service goes to the error page before anything is
                // written.
                isSuccess = ServiceInterface.DoActionWorkflow(action, model.TrxWfViewModel.sn, Session["appCode"] as string);
            }
            catch (Exception ex)
            {
                return RedirectToAction("InternalError", "Error");
            }
            #endregion
            // The workflow step has already happened at this point, so the database updates below
            // record a transition the service has accepted.
            if (isSuccess == "1")
            {
                using (DbEntities entities = new DbEntities())
                {

                    #region UPDATE WORKFLOW AND PAYMENT

                    // FirstOrDefault yields null for an unknown license id, and the assignment
                    // that follows would then throw outside any try block.
                    t_trx_license trx_license = entities.t_trx_license.Where(x => x.id_trx_license == model.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                    trx_license.id_wf_status    = id_wf_status;
                    trx_license.updated_by      = User.Identity.Name;
                    trx_license.updated_date    = DateTime.Now;

                    // The issue date is stamped only on approval; a rejection leaves any existing
                    // value as it was.
                    if (isApprove)
                    {
                        trx_license.lic_issued_date = DateTime.Now;
                    }

                    #endregion
                    #region UPLOADED DOC
                    int count = 0;
                    // The list comes through the DAL, but each document is loaded again through
                    // this context. That way its changes are tracked and saved together with the
                    // license update.
                    var listDoc = DAL.TrxUploadedDocumentDAL.GetListTrxUploadedDocumentByLicenseId(model.TrxLicenseViewModel.id_trx_license);
                    foreach (var doc in listDoc)
                    {
                        // The posted entry is matched by document id. A stored document with no
                        // matching posted entry gets null here, which clears is_satisfied. A null
                        // MstDocUploadViewModel makes Where throw ArgumentNullException.
                        bool? InSatisfied = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc)
                                                                        .Select(a => a.is_satisfied)
                                                                        .FirstOrDefault();

                        // By default MVC model binding turns an empty text box into null, so a
                        // blank remark adds no remark row.
                        string docRemark = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc)
                                                                       .Select(a => a.doc_remark)
                                                                       .FirstOrDefault();

                        // Each document is fetched with its own query inside the loop, so the
                        // number of queries grows with the number of documents.
                        t_trx_uploaded_document t_Doc = entities.t_trx_uploaded_document.Where(x => x.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).FirstOrDefault();
                        t_Doc.is_satisfied    = InSatisfied;
                        t_Doc.updated_by      = User.Identity.Name;
                        t_Doc.updated_date    = DateTime.Now;

                        // Remarks are added as new rows and never replace old ones, so every
                        // submission with text adds another remark for that document.
                        if (docRemark != null)
                        {
                            entities.t_trx_uploaded_document_remarks.Add(
                                new t_trx_uploaded_document_remarks
                                {
                                    id_trx_uploaded_doc_remarks = Guid.NewGuid().ToString().ToUpper(),
                                    id_trx_uploaded_doc         = doc.id_trx_uploaded_doc,
                                    doc_remark                  = docRemark,
                                    is_active                   = true,
                                    created_by                  = User.Identity.Name,
                                    created_date                = DateTime.Now
                                }
                            );

                        }

                        count++;
                    }
                    #endregion
                    #region LICENSE NOTES & TRX LOGS
                    //Add License Notes
                    entities.t_trx_license_notes.Add(new t_trx_license_notes
                    {
                        id_trx_lic_notes    = Guid.NewGuid().ToString().ToUpper(),
                        id_trx_license      = model.TrxLicenseViewModel.id_trx_license,
                        wf_sn               = model.TrxWfViewModel.sn,
                        notes               = model.Notes,
                        is_draft            = false,
                        is_active           = true,
                        created_by          = User.Identity.Name,
                        created_date        = DateTime.Now,
                        updated_by          = User.Identity.Name,
                        updated_date        = DateTime.Now,
                    }
                    );

                    // The log entry is built in full before it is added, so its id and timestamps
                    // come from this request.
                    t_trx_log trx_log = new t_trx_log();

                    trx_log.id          = Guid.NewGuid().ToString().ToUpper();
                    trx_log.id_tx       = model.TrxLicenseViewModel.id_trx_license;
                    trx_log.origin_table = string.Empty;
                    trx_log.log_type    = LogStatus.LOGTYPE;
                    // The message records REJECTED when action_N was pressed and PRINT in every
                    // other case.
                    trx_log.message     = LogStatus.MessageFormat(LogStatus.UPDATED, isReject ? LogStatus.REJECTED : LogStatus.PRINT);
                    trx_log.status      = LogStatus.SUCCESS;
                    trx_log.created_by  = User.Identity.Name;
                    trx_log.created_dt  = DateTime.Now;

                    entities.t_trx_log.Add(trx_log);
                    #endregion

                    try
                    {
                        // One SaveChangesAsync call commits the status, documents, remarks, note
                        // and log together; Entity Framework runs it as a single transaction, so a
                        // failure saves none of them. The workflow call made earlier is not undone
                        // by such a failure.
                        await entities.SaveChangesAsync();
                    }
                    catch (Exception ex)
                    {
                        // A failed save is reported to the browser as a 404 response rather than
                        // the error page.
                        return HttpNotFound();
                    }
                }
            }

            // Both a saved change and a workflow reply other than "1" end here.
            return RedirectToAction("Index", "Home");
        }

        /// <summary>
        /// Puts the posted model in TempData, which lasts until it is read in a following request,
        /// and in Session, which lasts for the whole session. It then redirects to the
        /// FirstApproveSubmission GET with no route values.
        /// </summary>
        [HttpPost]
        public ActionResult UpdateFirstApproval(PPLApprovalFormViewModel model)
        {
            PPLApprovalFormViewModel result = new PPLApprovalFormViewModel();

            TempData["approval_data"] = model;
            Session["approval_data"] = model;

            return RedirectToAction("FirstApproveSubmission", "PPLApplicant");
        }

        /// <summary>
        /// The POST always sends the action_R workflow action. On success it sets the license to
        /// APPROVED_REVISE, updates documents and remarks, adds a note and a log row, runs
        /// sp_generate_new_radio_number and sends the delivery email.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public async Task<ActionResult> ReviewSubmission(PPLApprovalFormViewModel model)
        {
            if (!ModelState.IsValid)
            {
                // Unlike the approval POSTs, an invalid model here goes to the error page instead
                // of home.
                return RedirectToAction("InternalError", "Error");  
            }

            #region WORKFLOW
            bool isReview = true;

            // Only the action_R flag is passed as true, so the action code is whatever
            // GetWFActions returns for that case.
            var listOfActions = WorkflowAction.GetWFActions(false, false, isReview);

            string action = listOfActions.Select(a => a.kode).FirstOrDefault();

            string result = string.Empty;
            try
            {
                result = ServiceInterface.DoActionWorkflow(action, model.TrxWfViewModel.sn, Session["appCode"] as string);
            }
            catch (Exception ex)
            {
                return RedirectToAction("InternalError", "Error");
            }
            #endregion

            if (result == "1")
            {
                #region SAVE STATUS LICENSE & DOCUMENT & NOTES
                // This context is created without a using block; the finally below disposes it,
                // and finally also runs when the catch returns.
                DbEntities entities = new DbEntities();

                t_trx_license trx_license = entities.t_trx_license.Where(x => x.id_trx_license == model.TrxLicenseViewModel.id_trx_license).FirstOrDefault();

                // The status becomes APPROVED_REVISE whatever satisfaction flags the documents
                // receive below.
                trx_license.id_wf_status    = WorkflowStatus.APPROVED_REVISE;
                trx_license.updated_by      = User.Identity.Name;
                trx_license.updated_date    = DateTime.Now;
           
                int count = 0;
                var listDoc = DAL.TrxUploadedDocumentDAL.GetListTrxUploadedDocumentByLicenseId(model.TrxLicenseViewModel.id_trx_license);
                foreach (var doc in listDoc)
                {
                    // Document matching works as in FirstApproveSubmission: a stored document
                    // missing from the posted list gets is_satisfied set to null.
                    bool? InSatisfied = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc)
                    
                                                                    .Select(a => a.is_satisfied)
                                                                    .FirstOrDefault();

                    string docRemark = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc)
                                                                   .Select(a => a.doc_remark)
                                                                   .FirstOrDefault();

                    t_trx_uploaded_document t_Doc = entities.t_trx_uploaded_document.Where(x => x.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).FirstOrDefault();
                    t_Doc.is_satisfied    = InSatisfied;
                    t_Doc.updated_by      = User.Identity.Name;
                    t_Doc.updated_date    = DateTime.Now;

                    // A non-null remark adds a new remarks row for the document; earlier remarks
                    // stay as they are.
                    if (docRemark != null)
                    {
                        entities.t_trx_uploaded_document_remarks.Add(
                            new t_trx_uploaded_document_remarks
                            {
                                id_trx_uploaded_doc_remarks = Guid.NewGuid().ToString().ToUpper(),
                                id_trx_uploaded_doc         = doc.id_trx_uploaded_doc,
                                doc_remark                  = docRemark,
                                is_active                   = true,
                                created_by                  = User.Identity.Name,
                                created_date                = DateTime.Now
                            }
                        );

                    }

                    count++;
                }

                //Add License Notes
                entities.t_trx_license_notes.Add(new t_trx_license_notes
                {
                    id_trx_lic_notes    = Guid.NewGuid().ToString().ToUpper(),
                    id_trx_license      = model.TrxLicenseViewModel.id_trx_license,
                    wf_sn               = model.TrxWfViewModel.sn,
                    notes               = model.notesComment,
                    is_draft            = false,
                    is_active           = true,
                    created_by          = User.Identity.Name,
                    created_date        = DateTime.Now,
                    updated_by          = User.Identity.Name,
                    updated_date        = DateTime.Now,
                }
                );

                // The note added just above takes its text from notesComment, while the approval
                // POSTs use Notes.
                t_trx_log trx_log = new t_trx_log();

                trx_log.id          = Guid.NewGuid().ToString().ToUpper();
                trx_log.id_tx       = model.TrxLicenseViewModel.id_trx_license;
                trx_log.origin_table = string.Empty;
                trx_log.log_type    = LogStatus.LOGTYPE;
                // This path logs APPROVED instead of PRINT or REJECTED.
                trx_log.message     = LogStatus.MessageFormat(LogStatus.UPDATED, LogStatus.APPROVED);
                trx_log.status      = LogStatus.SUCCESS;
                trx_log.created_by  = User.Identity.Name;
                trx_log.created_dt  = DateTime.Now;

                entities.t_trx_log.Add(trx_log);

                try
                {
                    await entities.SaveChangesAsync();
                    // The stored procedure runs after the save has committed, with the applicant
                    // id and a fixed "0000000" argument. It is outside that transaction, so if it
                    // throws, the user reaches the error page even though the changes above are
                    // already saved.
                    entities.sp_generate_new_radio_number(trx_license.id_applicant, "0000000");
                }
                catch (Exception)
                {
                    return RedirectToAction("InternalError", "Error");
                }
                finally
                {
                    // Runs on success and on failure alike, so the context is released before the
                    // email step, which does not use it.
                    entities.Dispose();
                }

                #endregion

                //Send Email
                SendEmail(model);
            }

            // Reached after the email on success, or straight away when the workflow reply was not
            // "1". An exception from SendEmail is not caught here.
            return RedirectToAction("Index", "Home");
        }

        /// <summary>
        /// Stores the posted model under the same approval_data keys as the approval actions, then
        /// redirects to the ReviewSubmission GET.
        /// </summary>
        [HttpPost]
        public ActionResult UpdateReview(PPLApprovalFormViewModel model)
        {
            PPLApprovalFormViewModel result = new PPLApprovalFormViewModel();

            TempData["approval_data"] = model;
            Session["approval_data"] = model;

            return RedirectToAction("ReviewSubmission", "PPLApplicant");
        }

        /// <summary>
        /// Follows the same flow as the FirstApproveSubmission POST: button detection, workflow
        /// call, then status, document, note and log updates on a "1" reply. The difference is that
        /// sp_generate_new_radio_number also runs after the save.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public async Task<ActionResult> LastApproveSubmission(PPLApprovalFormViewModel model)
        {
            PPLApprovalFormViewModel result = TempData["approval_data"] as PPLApprovalFormViewModel;

            if (!ModelState.IsValid)
            {
                return RedirectToAction("Index", "Home");
            }

            #region CHECK ACTION SUBMIT
            // Each flag is true only when its button name is present in the posted form.
            bool isApprove  = (Request.Form["action_Y"] != null) ? true : false;
            bool isReject   = (Request.Form["action_N"] != null) ? true : false;
            bool isReview   = (Request.Form["action_R"] != null) ? true : false;

            var listOfActions = WorkflowAction.GetWFActions(isApprove, isReject, isReview);

            string action = listOfActions.Select(a => a.kode).FirstOrDefault();

            string id_wf_status = "";

            // Reject is checked before approve, so its status wins when both fields are present.
            if (isReject)
            {
                id_wf_status = WorkflowStatus.REJECTED;
            }
            else if (isApprove)
            {
                id_wf_status = WorkflowStatus.PRINT;
            }


            #endregion
            #region WORKFLOW

            // Any service reply other than "1" leaves the database as it was.
            string isSuccess = "0";
            try
            {
                isSuccess = ServiceInterface.DoActionWorkflow(action, model.TrxWfViewModel.sn, Session["appCode"] as string);
            }
            catch (Exception ex)
            {
                return RedirectToAction("InternalError", "Error");
            }
            #endregion

            if (isSuccess == "1")
            {
                using (DbEntities entities = new DbEntities())
                {

                    #region UPDATE WORKFLOW AND PAYMENT

                    // A license id with no match gives null, and the assignment that follows
                    // throws.
                    t_trx_license trx_license = entities.t_trx_license.Where(x => x.id_trx_license == model.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                    trx_license.id_wf_status    = id_wf_status;
                    trx_license.updated_by      = User.Identity.Name;
                    trx_license.updated_date    = DateTime.Now;

                    if (isApprove)
                    {
                        trx_license.lic_issued_date = DateTime.Now;
                    }

                    #endregion
                    #region UPLOADED DOC
                    int count = 0;
                    // Documents are reloaded through this context so that their updates join the
                    // same save.
                    var listDoc = DAL.TrxUploadedDocumentDAL.GetListTrxUploadedDocumentByLicenseId(model.TrxLicenseViewModel.id_trx_license);
                    foreach (var doc in listDoc)
                    {
                        // A document missing from the posted list gets is_satisfied set to null.
                        bool? InSatisfied = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc)
                                                                        .Select(a => a.is_satisfied)
                                                                        .FirstOrDefault();

                        string docRemark = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc)
                                                                       .Select(a => a.doc_remark)
                                                                       .FirstOrDefault();

                        t_trx_uploaded_document t_Doc = entities.t_trx_uploaded_document.Where(x => x.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).FirstOrDefault();
                        t_Doc.is_satisfied    = InSatisfied;
                        t_Doc.updated_by      = User.Identity.Name;
                        t_Doc.updated_date    = DateTime.Now;

                        // A non-null remark is stored as an extra row; nothing is overwritten.
                        if (docRemark != null)
                        {
                            entities.t_trx_uploaded_document_remarks.Add(
                                new t_trx_uploaded_document_remarks
                                {
                                    id_trx_uploaded_doc_remarks = Guid.NewGuid().ToString().ToUpper(),
                                    id_trx_uploaded_doc         = doc.id_trx_uploaded_doc,
                                    doc_remark                  = docRemark,
                                    is_active                   = true,
                                    created_by                  = User.Identity.Name,
                                    created_date                = DateTime.Now
                                }
                            );

                        }

                        count++;
                    }
                    #endregion
                    #region LICENSE NOTES & TRX LOGS
                    //Add License Notes
                    entities.t_trx_license_notes.Add(new t_trx_license_notes
                    {
                        id_trx_lic_notes    = Guid.NewGuid().ToString().ToUpper(),
                        id_trx_license      = model.TrxLicenseViewModel.id_trx_license,
                        wf_sn               = model.TrxWfViewModel.sn,
                        notes               = model.Notes,
                        is_draft            = false,
                        is_active           = true,
                        created_by          = User.Identity.Name,
                        created_date        = DateTime.Now,
                        updated_by          = User.Identity.Name,
                        updated_date        = DateTime.Now,
                    }
                    );

                    t_trx_log trx_log = new t_trx_log();

                    trx_log.id          = Guid.NewGuid().ToString().ToUpper();
                    trx_log.id_tx       = model.TrxLicenseViewModel.id_trx_license;
                    trx_log.origin_table = string.Empty;
                    trx_log.log_type    = LogStatus.LOGTYPE;
                    // The message is REJECTED only for action_N and PRINT otherwise.
                    trx_log.message     = LogStatus.MessageFormat(LogStatus.UPDATED, isReject ? LogStatus.REJECTED : LogStatus.PRINT);
                    trx_log.status      = LogStatus.SUCCESS;
                    trx_log.created_by  = User.Identity.Name;
                    trx_log.created_dt  = DateTime.Now;

                    entities.t_trx_log.Add(trx_log);
                    #endregion

                    try
                    {
                        await entities.SaveChangesAsync();
                        // The radio number procedure runs only after the save succeeds. A failure
                        // in it reaches the same catch and returns 404, even though the save has
                        // already committed.
                        entities.sp_generate_new_radio_number(trx_license.id_applicant, "0000000");
                    }
                    catch (Exception ex)
                    {
                        // Any exception from the save or the procedure becomes a 404 response.
                        return HttpNotFound();
                    }
                }
            }

            // Both a saved change and a workflow reply other than "1" end here.
            return RedirectToAction("Index", "Home");
        }


        /// <summary>
        /// Stores the posted model in TempData and Session, then redirects to the
        /// LastApproveSubmission GET.
        /// </summary>
        [HttpPost]
        public ActionResult UpdateLastApproval(PPLApprovalFormViewModel model)
        {
            PPLApprovalFormViewModel result = new PPLApprovalFormViewModel();

            TempData["approval_data"] = model;
            Session["approval_data"] = model;

            return RedirectToAction("LastApproveSubmission", "PPLApplicant");
        }

        /// <summary>
        /// The POST always sends an approval action. On success it sets the license to PRINT with
        /// an issue date, clears is_doc_revised on every stored document, logs APPROVED, runs the
        /// radio number procedure and sends the revise email. A workflow reply other than "1" goes
        /// to the error page.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public async Task<ActionResult> ApprovedReviseSubmission(PPLApprovalFormViewModel model)
        {
            PPLApprovalFormViewModel result = TempData["approval_data"] as PPLApprovalFormViewModel;

            if (!ModelState.IsValid)
            {
                return RedirectToAction("Index", "Home");
            }

            #region WORKFLOW

            // This single-argument GetWFActions call differs from the three-flag call used by the
            // other POSTs; its first kode is the action sent.
            var listOfActions = WorkflowAction.GetWFActions(true);

            string action = listOfActions.Select(a => a.kode).FirstOrDefault();

            string result_execute = "0";
            try
            {
                result_execute = ServiceInterface.DoActionWorkflow(action, model.TrxWfViewModel.sn, Session["appCode"] as string);
            }
            catch (Exception ex)
            {
                return RedirectToAction("InternalError", "Error");
            }
            #endregion

            if (result_execute == "1")
            {
                #region SAVE STATUS LICENSE & DOCUMENT & NOTES
                using (DbEntities entities = new DbEntities())
                {

                    t_trx_license trx_license = entities.t_trx_license.Where(x => x.id_trx_license == model.TrxLicenseViewModel.id_trx_license).FirstOrDefault();

                    // The license moves straight to PRINT and is stamped as issued, whatever the
                    // documents contain.
                    trx_license.id_wf_status        = WorkflowStatus.PRINT;
                    trx_license.lic_issued_date     = DateTime.Now;
                    trx_license.updated_by          = User.Identity.Name;
                    trx_license.updated_date        = DateTime.Now;

                    int count = 0;
                    var listDoc = DAL.TrxUploadedDocumentDAL.GetListTrxUploadedDocumentByLicenseId(model.TrxLicenseViewModel.id_trx_license);
                    foreach (var doc in listDoc)
                    {
                        // No posted document values are read here: each stored document for the
                        // license simply has is_doc_revised set to false.
                        t_trx_uploaded_document t_Doc = entities.t_trx_uploaded_document.Where(x => x.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).FirstOrDefault();
                        t_Doc.is_doc_revised   = false;
                        t_Doc.updated_by        = User.Identity.Name;
                        t_Doc.updated_date      = DateTime.Now;

                        count++;
                    }

                    t_trx_log trx_log = new t_trx_log();

                    trx_log.id              = Guid.NewGuid().ToString().ToUpper();
                    trx_log.id_tx           = model.TrxLicenseViewModel.id_trx_license;
                    trx_log.origin_table    = string.Empty;
                    trx_log.log_type        = LogStatus.LOGTYPE;
                    trx_log.message         = LogStatus.MessageFormat(LogStatus.UPDATED, LogStatus.APPROVED);
                    trx_log.status          = LogStatus.SUCCESS;
                    trx_log.created_by      = User.Identity.Name;
                    trx_log.created_dt      = DateTime.Now;

                    entities.t_trx_log.Add(trx_log);

                    try
                    {
                        // The document flags, license update and log row are committed together
                        // before the procedure runs.
                        await entities.SaveChangesAsync();
                        // The procedure runs outside that transaction, so if it fails the changes
                        // stay saved and the user gets a 404.
                        entities.sp_generate_new_radio_number(trx_license.id_applicant, "0000000");
                    }
                    catch (Exception ex)
                    {
                        // A failed save or procedure call ends the request here, and no revise
                        // email is sent.
                        return HttpNotFound();
                    }
                }
                #endregion

                //Send Email
                SendEmailRevise(model);
            }
            else
            {
                // Unlike the other POSTs, a workflow reply other than "1" is treated as an error
                // instead of a silent redirect home.
                return RedirectToAction("InternalError", "Error");
            }


            // Reached only after a successful save and the revise email.
            return RedirectToAction("Index", "Home");
        }
        #endregion
    }
}
