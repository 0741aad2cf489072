/*
 * Runs one license request from registration through a chain of approval steps. Register stores a
 * draft t_trx_license row with its supporting files. Each later step has a GET and a POST. The GET
 * loads the shared "Approval" view model through GetLicenseAuthenticationLetterBySnAndId and sets
 * ViewBag flags and a wf_activity_name. The POST first calls ServiceInterface.DoActionWorkflow
 * with the workflow serial number, and only when that returns "1" does it stage status changes,
 * document checks, a note and any upload in one DbEntities context and save them together. The
 * license row, keyed by id_trx_license, links the steps; revision and finish emails are sent only
 * after a successful save.
 */
namespace PELDAREN.Web.Controllers
{
    using PELDAREN.DAL;
    using PELDAREN.Helpers;
    using PELDAREN.Models;
    using PELDAREN.Services;
    using PELDAREN.ViewModels;
    using Microsoft.Owin.Security;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using System;
    using System.IO;
    using System.Collections.Generic;
    using System.Linq;
    using System.Web;
    using System.Web.Routing;
    using System.Web.Mvc;
    using System.Configuration;


    /// <summary>
    /// Holds no fields of its own; every action works only from the request, Session["appCode"],
    /// the signed-in user name and the database, so any action can be called on its own.
    /// </summary>
    public class AuthenticationLetterController : Controller
    {
        /// <summary>
        /// Read-only display of a request: the upload status and note panels are switched off, the
        /// accepted-by name is shown, and no WFActions are set, so the view gets no action buttons
        /// from this action.
        /// </summary>
        [CustomAuthorize]
        public ActionResult Views(string p_sn, string p_id_trx_license)
        {
            ViewBag.documentUploadStatus = false;
            ViewBag.UploadDocumentForm = true;

            ViewBag.documentUploadNote = false;
            ViewBag.CreateNote = false;
            ViewBag.ViewAcceptName = true;

            // The shared loader also sets ViewBag.License_no as a side effect, so it must run
            // inside the action before View is returned.
            AuthenticationLetterApprovalViewModel model = GetLicenseAuthenticationLetterBySnAndId(p_sn, p_id_trx_license);
            // Each step sets its own activity name on the same "Approval" view model, and the view
            // can branch on it; here it is "ACTV".
            model.wf_activity_name = "ACTV";

            return View("Approval", model);
        }

        /// <summary>
        /// Prepares an empty registration form for one applicant and one SOP type, filling in
        /// everything the POST needs to create the license row without a second lookup.
        /// </summary>
        [CustomAuthorize]
        public ActionResult Register(string id_applicant, string id_sop_type)
        {
            AuthenticationLetterRegisterFormViewModel model = new AuthenticationLetterRegisterFormViewModel();

            // The SOP type decides the license category and type; both are copied into the model
            // so the POST can write them onto the new t_trx_license row.
            MstHierarchyLicenseViewModel mstHierarchyLicenseViewModel = MstHierarchyLicenseDAL.GetDataBySopType(id_sop_type);
            model.id_applicant = id_applicant;
            model.id_license_category = mstHierarchyLicenseViewModel.id_license_category;
            model.id_license_type = mstHierarchyLicenseViewModel.id_license_type;
            model.id_sop_type = id_sop_type;

            model.Applicant = MstApplicantDAL.GetApplicantById(id_applicant);

            // The maximum upload size is read from the parameter table and handed to the view
            // through ViewBag; this action does not check any file against it.
            ViewBag.DocUploadFileSize = MstParameterDAL.GetDataById("MAX_FILE_UPLOAD_SIZE").param_value;

            // The order of this document list matters: the POST pairs the n-th posted file with
            // the n-th entry of this list to find its id_doc_category.
            model.MstDocUploadViewModel = MstLookupDAL.GetDocListByLookupId(id_sop_type);

            return View(model);
        }

        /// <summary>
        /// Creates the license row and one uploaded-document row for each posted file, and commits
        /// them in a single SaveChanges so the license and its files are stored together or not at
        /// all. An invalid model skips all of this and falls through to the redirect at the end.
        /// </summary>
        [CustomAuthorize]
        [HttpPost]
        [ValidateAntiForgeryToken]
        [AcceptVerbs(HttpVerbs.Post)]
        public ActionResult Register(AuthenticationLetterRegisterFormViewModel model)
        {
            if (ModelState.IsValid)
            {
                using (DbEntities db = new DbEntities())
                {
                    // The key is made here, before saving, so the document rows added below can
                    // point at the license before either is written. It is an upper-case GUID
                    // string.
                    string id_trx_license = System.Guid.NewGuid().ToString().ToUpper();

                    db.t_trx_license.Add(new t_trx_license
                    {
                        id_trx_license = id_trx_license,
                        id_license_category = model.id_license_category,
                        id_license_type = model.id_license_type,
                        id_sop_type = model.id_sop_type,
                        id_applicant = model.id_applicant,
                        radio_phone_no = "",
                        total_flying_hours = 0,
                        license_no = null,
                        notes = "Authentication Letter",
                        id_wf_status = WorkflowStatus.NEW,
                        is_draft = true,
                        is_active = true,
                        created_by = this.User.Identity.Name,
                        created_date = DateTime.Now,
                        updated_by = this.User.Identity.Name,
                        updated_date = DateTime.Now
                    });

                    // a is the position in model.MstDocUploadViewModel for the current file. It
                    // goes up for every posted file key, even an empty one, so positions stay
                    // aligned. For example, the third file field maps to entry [2] and takes that
                    // entry's id_doc_category. The list must have at least as many entries as
                    // there are file fields, or the indexer throws.
                    int a = 0;
                    // Enumerating Request.Files yields the form field names, not the files; each
                    // name is resolved to its file on the next line.
                    foreach (string file in Request.Files)
                    {
                        var fileContent = Request.Files[file];

                        if (fileContent != null)
                        {
                            // The client's file name replaces whatever name came back in the
                            // posted entry.
                            model.MstDocUploadViewModel[a].doc_file_name = fileContent.FileName;

                            using (var reader = new BinaryReader(fileContent.InputStream))
                            {
                                // The extension comes from the client's file name and keeps the
                                // dot, so "scan.pdf" gives ".pdf"; a name without a dot gives an
                                // empty extension.
                                model.MstDocUploadViewModel[a].doc_file_extension = Path.GetExtension(model.MstDocUploadViewModel[a].doc_file_name);
                                // Reads the whole upload into memory as ContentLength bytes; the
                                // bytes are stored in the document row itself.
                                model.MstDocUploadViewModel[a].doc_file_data = reader.ReadBytes(fileContent.ContentLength);
                            }

                            // The new document starts with is_satisfied false, which is the state
                            // the approval steps later update. doc_file_size is taken from the
                            // posted model, not measured from the upload.
                            db.t_trx_uploaded_document.Add(new t_trx_uploaded_document
                            {
                                id_trx_uploaded_doc = System.Guid.NewGuid().ToString().ToUpper(),
                                id_trx_license = id_trx_license,
                                id_doc_category = model.MstDocUploadViewModel[a].id_doc_category,
                                doc_file_name = model.MstDocUploadViewModel[a].doc_file_name,
                                doc_file_extension = model.MstDocUploadViewModel[a].doc_file_extension,
                                doc_file_data = model.MstDocUploadViewModel[a].doc_file_data,
                                doc_file_size = model.MstDocUploadViewModel[a].doc_file_size,
                                is_satisfied = false,
                                is_active = true,
                                created_by = this.User.Identity.Name,
                                created_date = DateTime.Now,
                                updated_by = this.User.Identity.Name,
                                updated_date = DateTime.Now
                            });
                        }

                        a++;
                    }

                    // On a save failure the form is shown again with the exception message as a
                    // model-level error; on success the user goes to Home.
                    string error = "";
                    try
                    {
                        db.SaveChanges();
                        return RedirectToAction("Index", "Home");
                    }
                    catch (Exception ex)
                    {
                        error = ex.Message.ToString();
                        ModelState.AddModelError(string.Empty, error);
                        return View(model);
                    }
                }
            }

            // Reached only when the model is invalid; nothing has been saved and no error is shown
            // to the user.
            return RedirectToAction("Index", "Home");
        }

        /// <summary>
        /// Builds the approval view model with five DAL reads. The license is read by id first,
        /// because its id_applicant is needed to load the applicant. Notes and the joined
        /// uploaded-document list are read by license id, and the workflow item by serial number.
        /// It also prepares an upload sub-model that carries the license id and number, so the view
        /// can post a scan back for this license.
        /// </summary>
        private AuthenticationLetterApprovalViewModel GetLicenseAuthenticationLetterBySnAndId(string sn, string id_trx_license)
        {
            AuthenticationLetterApprovalViewModel model = new AuthenticationLetterApprovalViewModel();

            model.TrxLicenseViewModel = TrxLicenseDAL.GetTrxLicenseById(id_trx_license);
            // Must come after the license read above; a license without a usable id_applicant
            // leaves nothing to look up.
            model.Applicant = MstApplicantDAL.GetApplicantById(model.TrxLicenseViewModel.id_applicant);
            model.TrxLicenseNotesViewModel = TrxLicenseNotesDAL.GetListTrxLicenseNotesByLicenseId(id_trx_license);
            model.TrxWfViewModel = TrxWfDAL.GetTrxWfBySn(sn);
            model.MstDocUploadViewModel = TrxUploadedDocumentDAL.GetListTrxUploadedDocumentByLicenseIdWithJoin(id_trx_license);

            model.TrxLicenseUploadViewModel = new TrxLicenseUploadViewModel()
            {
                id_trx_license = id_trx_license,
                license_no = model.TrxLicenseViewModel.license_no
            };

            // Callers receive this ViewBag entry without setting it themselves, so the view can
            // show the license number outside the model.
            ViewBag.License_no = model.TrxLicenseViewModel.license_no;

            return model;
        }

        /// <summary>
        /// First review step. It shows the logs, the document upload form and the expiry-date
        /// field, and offers the Y and R buttons. GetWFActions takes its flags in the same Y, N, R
        /// order that the POST handler uses.
        /// </summary>
        [CustomAuthorize]
        public ActionResult ApprovalAct01(string p_sn, string p_id_trx_license)
        {
            ViewBag.Logs = true;

            ViewBag.UploadDocumentForm = true;
            ViewBag.ExpiredLicense = true;

            ViewBag.WFActions = WorkflowAction.GetWFActions(true, false, true);

            AuthenticationLetterApprovalViewModel model = GetLicenseAuthenticationLetterBySnAndId(p_sn, p_id_trx_license);
            model.wf_activity_name = "ACT01";

            return View("Approval", model);
        }

        /// <summary>
        /// Applies the reviewer's choice. The workflow service is called first, and only on "1" are
        /// the changes staged in one context: R marks the license REVISED, Y stores the expiry
        /// date, and each stored document gets its posted check and optional remark. A note row is
        /// also added for the step. R then sends the revision email after the save.
        /// </summary>
        [HttpPost]
        [CustomAuthorize]
        [ValidateAntiForgeryToken]
        [AcceptVerbs(HttpVerbs.Post)]
        public ActionResult ApprovalAct01(AuthenticationLetterApprovalViewModel model)
        {
            //ApprovalFlag="Y"|"N"|"R"
            if (ModelState.IsValid)
            {
                // HTML posts only the name of the submit button that was clicked, so normally
                // exactly one of these flags is true and the others are false.
                bool Y = Request.Form["action_Y"] != null ? true : false;
                bool N = Request.Form["action_N"] != null ? true : false;
                bool R = Request.Form["action_R"] != null ? true : false;

                // The code of the first action that GetWFActions returns for the flags is sent to
                // the workflow service. If the list is empty, FirstOrDefault gives null.
                string kode = (from a in WorkflowAction.GetWFActions(Y, N, R) select a.kode).FirstOrDefault();

                //ini = digunakan untuk update t_trx_license.id_wf_status
                string id_wf_status = null;
                // Only R has a status to write at this step; Y and N leave id_wf_status null and
                // it is not used for them.
                if (R)
                    id_wf_status = WorkflowStatus.REVISED;

                string eService = "0";
                try
                {
                    // Runs before any database work, so if the service throws, the user goes to
                    // the error page and nothing is staged. A missing or non-string session value
                    // reaches the service as null, because of the as cast.
                    eService = ServiceInterface.DoActionWorkflow(kode, model.TrxWfViewModel.sn, Session["appCode"] as string);
                }
                catch (Exception ex)
                {
                    return RedirectToAction("InternalError", "Error");
                }

                // Any result other than "1" skips every database change and goes straight to the
                // Home redirect.
                if (eService == "1")
                {
                    using (DbEntities db = new DbEntities())
                    {                        
                        if (R)
                        {
                                t_trx_license t_trx_license_revise_1_00 = db.t_trx_license.Where(x => x.id_trx_license == model.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                                t_trx_license_revise_1_00.id_wf_status = id_wf_status;
                        }

                        // Y records the expiry date entered on the form but leaves the license
                        // status as it is.
                        if (Y)
                        {
                            t_trx_license t_trx_license = db.t_trx_license.Where(x => x.id_trx_license == model.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                            t_trx_license.lic_expired_date = model.TrxLicenseViewModel.lic_expired_date;
                        }

                        //UPDATE ON CHECK BOX DOCUMENT
                        int i = 0;
                        // Walks the documents stored for the license and matches each to a posted
                        // entry by id_trx_uploaded_doc, so the posted order does not matter. A
                        // stored document with no posted match gets null from both FirstOrDefault
                        // queries: its is_satisfied becomes null and no remark is added.
                        List<TrxUploadedDocumentViewModel> TrxUploadedDocumentCollection = TrxUploadedDocumentDAL.GetListTrxUploadedDocumentByLicenseId(model.TrxLicenseViewModel.id_trx_license);
                        foreach (TrxUploadedDocumentViewModel doc in TrxUploadedDocumentCollection)
                        {
                            // With no posted document list, the loop stops before touching any
                            // document.
                            if (model.MstDocUploadViewModel == null) break;

                            bool? is_satisfied = (from a in model.MstDocUploadViewModel where a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc select a.is_satisfied).FirstOrDefault();
                            string doc_remark = (from a in model.MstDocUploadViewModel where a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc select a.doc_remark).FirstOrDefault();

                            t_trx_uploaded_document t_trx_uploaded_document = db.t_trx_uploaded_document.Where(x => x.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).FirstOrDefault();
                            t_trx_uploaded_document.is_satisfied = is_satisfied;
                            t_trx_uploaded_document.updated_by = this.User.Identity.Name;
                            t_trx_uploaded_document.updated_date = DateTime.Now;

                            // Each non-null remark adds a new remarks row instead of editing an
                            // old one, so the remarks of each review step build up per document.
                            if (doc_remark != null)
                            {
                                db.t_trx_uploaded_document_remarks.Add(new t_trx_uploaded_document_remarks
                                {
                                    id_trx_uploaded_doc_remarks = System.Guid.NewGuid().ToString().ToUpper(),

                                    id_trx_uploaded_doc = doc.id_trx_uploaded_doc,
                                    doc_remark = doc_remark,
                                    is_active = true,
                                    created_by = this.User.Identity.Name,
                                    created_date = DateTime.Now
                                });
                            }

                            i++;
                        }

                        //SIMPAN STEP TO DB BY ACTION
                        db.t_trx_license_notes.Add(new t_trx_license_notes
                        {
                            id_trx_lic_notes = System.Guid.NewGuid().ToString().ToUpper(),
                            id_trx_license = model.TrxLicenseViewModel.id_trx_license,
                            wf_sn = model.TrxWfViewModel.sn,
                            notes = model.Notes,
                            is_draft = false,
                            is_active = true,
                            created_by = this.User.Identity.Name,
                            created_date = DateTime.Now,
                            updated_by = this.User.Identity.Name,
                            updated_date = DateTime.Now
                        });

                        // The license change, document flags, remarks and note all commit in this
                        // one SaveChanges, after the workflow call has already returned "1". The
                        // revision email runs only after the save succeeds. If the email throws,
                        // the same handler sends the user to the error page even though the data
                        // is already saved.
                        try
                        {
                            db.SaveChanges();

                            if (R)
                                SendEmailRevise(model);
                        }
                        catch (Exception ex)
                        {
                            return RedirectToAction("InternalError", "Error");
                        }
                    }
                }
            }

            return RedirectToAction("Index", "Home");
        }

        /// <summary>
        /// Second review step. It matches the first but also shows the remark log, so earlier
        /// remarks are visible; the Y and R buttons are offered again.
        /// </summary>
        public ActionResult ApprovalAct02(string p_sn, string p_id_trx_license)
        {
            ViewBag.Logs = true;
            ViewBag.UploadDocumentForm = true;

            ViewBag.RemarkLog = true;
            ViewBag.ExpiredLicense = true;
            ViewBag.WFActions = WorkflowAction.GetWFActions(true, false, true);

            AuthenticationLetterApprovalViewModel model = GetLicenseAuthenticationLetterBySnAndId(p_sn, p_id_trx_license);
            model.wf_activity_name = "ACT02";

            return View("Approval", model);
        }

        /// <summary>
        /// Same flow as the first step's POST, with one difference: Y changes nothing on the
        /// license row, and only R writes a status (REVISED). Document checks, remarks and the note
        /// are saved for either choice, and R sends the revision email after the save.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        [AcceptVerbs(HttpVerbs.Post)]
        public ActionResult ApprovalAct02(AuthenticationLetterApprovalViewModel model)
        {
            //ApprovalFlag="Y"|"N"|"R"
            if (ModelState.IsValid)
            {
                bool Y = Request.Form["action_Y"] != null ? true : false;
                bool N = Request.Form["action_N"] != null ? true : false;
                bool R = Request.Form["action_R"] != null ? true : false;

                string kode = (from a in WorkflowAction.GetWFActions(Y, N, R) select a.kode).FirstOrDefault();

                //ini = digunakan untuk update t_trx_license.id_wf_status
                string id_wf_status = null;
                // As in the first step, only R produces a status to write.
                if (R)
                    id_wf_status = WorkflowStatus.REVISED;

                string eService = "0";
                try
                {
                    eService = ServiceInterface.DoActionWorkflow(kode, model.TrxWfViewModel.sn, Session["appCode"] as string);
                }
                catch (Exception ex)
                {
                    return RedirectToAction("InternalError", "Error");
                }

                if (eService == "1")
                {
                    using (DbEntities db = new DbEntities())
                    {
                        // The license row is loaded and changed only for a revision; for Y, this
                        // step's changes touch documents and notes only.
                        if (R)
                        {
                            t_trx_license t_trx_license_revise_2_00 = db.t_trx_license.Where(x => x.id_trx_license == model.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                            t_trx_license_revise_2_00.id_wf_status = id_wf_status;
                        }

                        //UPDATE ON CHECK BOX DOCUMENT
                        int i = 0;
                        List<TrxUploadedDocumentViewModel> TrxUploadedDocumentCollection = TrxUploadedDocumentDAL.GetListTrxUploadedDocumentByLicenseId(model.TrxLicenseViewModel.id_trx_license);
                        foreach (TrxUploadedDocumentViewModel doc in TrxUploadedDocumentCollection)
                        {
                            // A missing posted document list skips all document updates for this
                            // step.
                            if (model.MstDocUploadViewModel == null) break;

                            bool? is_satisfied = (from a in model.MstDocUploadViewModel where a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc select a.is_satisfied).FirstOrDefault();
                            string doc_remark = (from a in model.MstDocUploadViewModel where a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc select a.doc_remark).FirstOrDefault();

                            t_trx_uploaded_document t_trx_uploaded_document = db.t_trx_uploaded_document.Where(x => x.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).FirstOrDefault();
                            t_trx_uploaded_document.is_satisfied = is_satisfied;
                            t_trx_uploaded_document.updated_by = this.User.Identity.Name;
                            t_trx_uploaded_document.updated_date = DateTime.Now;

                            // A non-null remark is added as a new row linked to the stored
                            // document.
                            if (doc_remark != null)
                            {
                                db.t_trx_uploaded_document_remarks.Add(new t_trx_uploaded_document_remarks
                                {
                                    id_trx_uploaded_doc_remarks = System.Guid.NewGuid().ToString().ToUpper(),

                                    id_trx_uploaded_doc = doc.id_trx_uploaded_doc,
                                    doc_remark = doc_remark,
                                    is_active = true,
                                    created_by = this.User.Identity.Name,
                                    created_date = DateTime.Now
                                });
                            }

                            i++;
                        }

                        //SIMPAN STEP TO DB BY ACTION
                        db.t_trx_license_notes.Add(new t_trx_license_notes
                        {
                            id_trx_lic_notes = System.Guid.NewGuid().ToString().ToUpper(),
                            id_trx_license = model.TrxLicenseViewModel.id_trx_license,
                            wf_sn = model.TrxWfViewModel.sn,
                            notes = model.Notes,
                            is_draft = false,
                            is_active = true,
                            created_by = this.User.Identity.Name,
                            created_date = DateTime.Now,
                            updated_by = this.User.Identity.Name,
                            updated_date = DateTime.Now
                        });

                        // One save covers everything staged above; the revision email is sent only
                        // after it succeeds.
                        try
                        {
                            db.SaveChanges();

                            if (R)
                                SendEmailRevise(model);
                        }
                        catch (Exception ex)
                        {
                            return RedirectToAction("InternalError", "Error");
                        }
                    }
                }
            }

            return RedirectToAction("Index", "Home");
        }

        /// <summary>
        /// Final decision step. It offers Y and N instead of R, and it relabels the first button as
        /// "Approved". This assumes GetWFActions returns at least one action and that the Y action
        /// comes first.
        /// </summary>
        public ActionResult ApprovalAct03(string p_sn, string p_id_trx_license)
        {
            ViewBag.Logs = true;
            ViewBag.documentUploadStatus = false;
            ViewBag.UploadDocumentForm = true;

            ViewBag.documentUploadNote = false;
            ViewBag.RemarkLog = false;
            ViewBag.ExpiredLicense = true;

            // The list is changed before it goes into ViewBag, so the view shows the new label.
            List<WorkflowAction> workflowAction = WorkflowAction.GetWFActions(true, true, false);
            workflowAction[0].name = "Approved";
            ViewBag.WFActions = workflowAction;

            AuthenticationLetterApprovalViewModel model = GetLicenseAuthenticationLetterBySnAndId(p_sn, p_id_trx_license);
            model.wf_activity_name = "ACT03";

            return View("Approval", model);
        }

        /// <summary>
        /// Records the final decision. Y moves the license to PRINT and stamps lic_issued_date with
        /// the server's local time. N moves it to REJECTED. Either way, the posted document checks,
        /// remarks and a note are saved, and no email is sent from this step.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        [AcceptVerbs(HttpVerbs.Post)]
        public ActionResult ApprovalAct03(AuthenticationLetterApprovalViewModel model)
        {
            //ApprovalFlag="Y"|"N"|"R"
            if (ModelState.IsValid)
            {
                bool Y = Request.Form["action_Y"] != null ? true : false;
                bool N = Request.Form["action_N"] != null ? true : false;
                bool R = Request.Form["action_R"] != null ? true : false;

                string kode = (from a in WorkflowAction.GetWFActions(Y, N, R) select a.kode).FirstOrDefault();

                //ini = digunakan untuk update t_trx_license.id_wf_status
                string id_wf_status = null;
                // Y and N each pick their own status; with one flag set per post, only one of
                // these assignments takes effect.
                if (Y)
                    id_wf_status = WorkflowStatus.PRINT;
                if (N)
                    id_wf_status = WorkflowStatus.REJECTED;

                string eService = "0";
                try
                {
                    eService = ServiceInterface.DoActionWorkflow(kode, model.TrxWfViewModel.sn, Session["appCode"] as string);
                }
                catch (Exception ex)
                {
                    return RedirectToAction("InternalError", "Error");
                }

                if (eService == "1")
                {
                    using (DbEntities db = new DbEntities())
                    {
                        // A rejection changes only the status; the issued date stays as it was.
                        if (N)
                        {
                            t_trx_license t_trx_license_reject_1_00 = db.t_trx_license.Where(x => x.id_trx_license == model.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                            t_trx_license_reject_1_00.id_wf_status = id_wf_status;
                        }

                        // Approval sets the PRINT status and the issue date in the same staged
                        // update.
                        if (Y)
                        {
                            t_trx_license t_trx_license = db.t_trx_license.Where(x => x.id_trx_license == model.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                            t_trx_license.id_wf_status = id_wf_status;
                            t_trx_license.lic_issued_date = DateTime.Now;
                        }

                        //UPDATE ON CHECK BOX DOCUMENT
                        int i = 0;
                        List<TrxUploadedDocumentViewModel> TrxUploadedDocumentCollection = TrxUploadedDocumentDAL.GetListTrxUploadedDocumentByLicenseId(model.TrxLicenseViewModel.id_trx_license);
                        foreach (TrxUploadedDocumentViewModel doc in TrxUploadedDocumentCollection)
                        {
                            // With no posted document list, only the status change and the note
                            // are saved.
                            if (model.MstDocUploadViewModel == null) break;

                            bool? is_satisfied = (from a in model.MstDocUploadViewModel where a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc select a.is_satisfied).FirstOrDefault();
                            string doc_remark = (from a in model.MstDocUploadViewModel where a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc select a.doc_remark).FirstOrDefault();

                            t_trx_uploaded_document t_trx_uploaded_document = db.t_trx_uploaded_document.Where(x => x.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).FirstOrDefault();
                            t_trx_uploaded_document.is_satisfied = is_satisfied;
                            t_trx_uploaded_document.updated_by = this.User.Identity.Name;
                            t_trx_uploaded_document.updated_date = DateTime.Now;

                            // Each non-null remark becomes a new remarks row for the matching
                            // document.
                            if (doc_remark != null)
                            {
                                db.t_trx_uploaded_document_remarks.Add(new t_trx_uploaded_document_remarks
                                {
                                    id_trx_uploaded_doc_remarks = System.Guid.NewGuid().ToString().ToUpper(),
                                    id_trx_uploaded_doc = doc.id_trx_uploaded_doc,
                                    doc_remark = doc_remark,
                                    is_active = true,
                                    created_by = this.User.Identity.Name,
                                    created_date = DateTime.Now
                                });
                            }

                            i++;
                        }

                        //SIMPAN LICENSE TO DB BY ACTION
                        db.t_trx_license_notes.Add(new t_trx_license_notes
                        {
                            id_trx_lic_notes = System.Guid.NewGuid().ToString().ToUpper(),
                            id_trx_license = model.TrxLicenseViewModel.id_trx_license,
                            wf_sn = model.TrxWfViewModel.sn,
                            notes = model.Notes,
                            is_draft = false,
                            is_active = true,
                            created_by = this.User.Identity.Name,
                            created_date = DateTime.Now,
                            updated_by = this.User.Identity.Name,
                            updated_date = DateTime.Now
                        });

                        // No email follows this save; failures go to the error page after the
                        // workflow call has already succeeded.
                        try
                        {
                            db.SaveChanges();
                        }
                        catch (Exception ex)
                        {
                            return RedirectToAction("InternalError", "Error");
                        }
                    }
                }
            }

            return RedirectToAction("Index", "Home");
        }

        /// <summary>
        /// Print step. It shows only the print button and the logs, and before loading the model it
        /// runs a stored procedure for this license. That call uses its own context, which is
        /// disposed first, so the model built afterwards reflects the procedure's result.
        /// </summary>
        public ActionResult ApprovalAct04(string p_sn, string p_id_trx_license)
        {  
            ViewBag.Logs = true;
            ViewBag.RemarkLog = true;
            ViewBag.GenerateLicense = true;
            ViewBag.WFActions = WorkflowAction.GetButtonPrint();

            // This database call runs every time the page is opened, including on a reload, not
            // only when the step is submitted.
            using (DbEntities db = new DbEntities())
            {
                //make current scan document backup
                db.sp_set_active_by_ishistory(p_id_trx_license, true, false);
            }

            AuthenticationLetterApprovalViewModel model = GetLicenseAuthenticationLetterBySnAndId(p_sn, p_id_trx_license);
            model.wf_activity_name = "ACT04";

            return View("Approval", model);
        }

        /// <summary>
        /// Always sends "Y" to the workflow service; there is no flag reading here. On "1" it moves
        /// the license to SCAN, adds a note, and stores the first posted file in
        /// t_trx_license_upload, all in one save. If no file was posted, the status and note are
        /// still saved.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        [AcceptVerbs(HttpVerbs.Post)]
        public ActionResult ApprovalAct04(AuthenticationLetterApprovalViewModel model)
        {
            //ApprovalFlag="Y"
            if (ModelState.IsValid)
            {
                // The status is fixed for this step and does not depend on whether a file arrives.
                string id_wf_status = WorkflowStatus.SCAN;

                string eService = "0";
                try
                {
                    eService = ServiceInterface.DoActionWorkflow("Y", model.TrxWfViewModel.sn, Session["appCode"] as string);
                }
                catch (Exception ex)
                {
                    return RedirectToAction("InternalError", "Error");
                }

                if (eService == "1")
                {
                    using (DbEntities db = new DbEntities())
                    {
                        t_trx_license t_trx_license = db.t_trx_license.Where(x => x.id_trx_license == model.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                        t_trx_license.id_wf_status = id_wf_status;

                        //SIMPAN STEP TO DB BY ACTION
                        db.t_trx_license_notes.Add(new t_trx_license_notes
                        {
                            id_trx_lic_notes = System.Guid.NewGuid().ToString().ToUpper(),
                            id_trx_license = model.TrxLicenseViewModel.id_trx_license,
                            wf_sn = model.TrxWfViewModel.sn,
                            notes = model.Notes,
                            is_draft = false,
                            is_active = true,
                            created_by = this.User.Identity.Name,
                            created_date = DateTime.Now,
                            updated_by = this.User.Identity.Name,
                            updated_date = DateTime.Now
                        });

                        //insert new data
                        string wf_doc_name = "";
                        byte[] wf_doc_data = null;

                        // The break after the first non-null file means only one upload row is
                        // added, even if several file fields were posted.
                        foreach (string file in Request.Files)
                        {
                            var fileContent = Request.Files[file];

                            if (fileContent != null)
                            {
                                wf_doc_name = fileContent.FileName;

                                using (var reader = new BinaryReader(fileContent.InputStream))
                                {
                                    wf_doc_data = reader.ReadBytes(fileContent.ContentLength);
                                }

                                // This table uses a Guid key instead of the upper-case string used
                                // elsewhere. The extension and size come from the posted upload
                                // sub-model, while the name and bytes come from the file itself.
                                db.t_trx_license_upload.Add(new t_trx_license_upload
                                {
                                    id_trx_license_upload = System.Guid.NewGuid(),
                                    id_trx_license = model.TrxLicenseViewModel.id_trx_license,
                                    doc_file_name = wf_doc_name,
                                    doc_file_extension = model.TrxLicenseUploadViewModel.doc_file_extension,
                                    doc_file_data = wf_doc_data,
                                    doc_file_size = model.TrxLicenseUploadViewModel.doc_file_size,
                                    is_active = true,
                                    created_by = this.User.Identity.Name,
                                    created_date = DateTime.Now,
                                    updated_by = this.User.Identity.Name,
                                    updated_date = DateTime.Now
                                });

                                break;
                            }
                        }

                        try
                        {
                            db.SaveChanges();
                        }
                        catch (Exception ex)
                        {
                            return RedirectToAction("InternalError", "Error");
                        }
                    }
                }
            }

            return RedirectToAction("Index", "Home");
        }

        /// <summary>
        /// Scan-upload step. It shows the scan upload field and a finish button, and the view model
        /// already holds the license id needed for the upload.
        /// </summary>
        public ActionResult ApprovalAct05(string p_sn, string p_id_trx_license)
        {
            ViewBag.Logs = true;
            ViewBag.UploadLicenseScan = true;
            ViewBag.WFActions = WorkflowAction.GetButtonFinish();
            
            AuthenticationLetterApprovalViewModel model = GetLicenseAuthenticationLetterBySnAndId(p_sn, p_id_trx_license);
            model.wf_activity_name = "ACT05";

            return View("Approval", model);
        }

        /// <summary>
        /// Works like the print step's POST: it sends "Y" to the workflow, sets the status
        /// (FINISHED), adds a note and stores the first posted file. After the save it sends the
        /// completion email through SendEmail.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        [AcceptVerbs(HttpVerbs.Post)]
        public ActionResult ApprovalAct05(AuthenticationLetterApprovalViewModel model)
        {
            //ApprovalFlag="Y"
            if (ModelState.IsValid)
            {
                string id_wf_status = WorkflowStatus.FINISHED;

                string eService = "0";
                try
                {
                    eService = ServiceInterface.DoActionWorkflow("Y", model.TrxWfViewModel.sn, Session["appCode"] as string);
                }
                catch (Exception ex)
                {
                    return RedirectToAction("InternalError", "Error");
                }

                if (eService == "1")
                {
                    using (DbEntities db = new DbEntities())
                    {
                        t_trx_license t_trx_license = db.t_trx_license.Where(x => x.id_trx_license == model.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                        t_trx_license.id_wf_status = id_wf_status;

                        //SIMPAN STEP TO DB BY ACTION
                        db.t_trx_license_notes.Add(new t_trx_license_notes
                        {
                            id_trx_lic_notes = System.Guid.NewGuid().ToString().ToUpper(),
                            id_trx_license = model.TrxLicenseViewModel.id_trx_license,
                            wf_sn = model.TrxWfViewModel.sn,
                            notes = model.Notes,
                            is_draft = false,
                            is_active = true,
                            created_by = this.User.Identity.Name,
                            created_date = DateTime.Now,
                            updated_by = this.User.Identity.Name,
                            updated_date = DateTime.Now
                        });

                        //insert new data
                        string wf_doc_name = "";
                        byte[] wf_doc_data = null;

                        // Only the first non-null posted file is read and stored; the break below
                        // ends the loop.
                        foreach (string file in Request.Files)
                        {
                            var fileContent = Request.Files[file];
                            if (fileContent != null)
                            {
                                wf_doc_name = fileContent.FileName;

                                using (var reader = new BinaryReader(fileContent.InputStream))
                                {
                                    wf_doc_data = reader.ReadBytes(fileContent.ContentLength);
                                }

                                db.t_trx_license_upload.Add(new t_trx_license_upload
                                {
                                    id_trx_license_upload = System.Guid.NewGuid(),
                                    id_trx_license = model.TrxLicenseViewModel.id_trx_license,
                                    doc_file_name = wf_doc_name,
                                    doc_file_extension = model.TrxLicenseUploadViewModel.doc_file_extension,
                                    doc_file_data = wf_doc_data,
                                    doc_file_size = model.TrxLicenseUploadViewModel.doc_file_size,
                                    is_active = true,
                                    created_by = this.User.Identity.Name,
                                    created_date = DateTime.Now,
                                    updated_by = this.User.Identity.Name,
                                    updated_date = DateTime.Now
                                });

                                break;
                            }
                        }

                        // SendEmail runs only after the save. If it throws, for example because of
                        // a missing appSettings key, the user sees the error page although the
                        // license is already FINISHED.
                        try
                        {
                            db.SaveChanges();
                            SendEmail(model);
                        }
                        catch (Exception ex)
                        {
                            return RedirectToAction("InternalError", "Error");
                        }
                    }
                }
            }

            return RedirectToAction("Index", "Home");
        }

        /// <summary>
        /// Delivery step. It shows the logs and the delivered button, and it sets CheckingRegNo so
        /// the view can turn on its registration-number check.
        /// </summary>
        public ActionResult ApprovalAct06(string p_sn, string p_id_trx_license)
        {

            ViewBag.Logs = true;
            ViewBag.WFActions = WorkflowAction.GetButtonDelivered();
            ViewBag.CheckingRegNo = true;

            AuthenticationLetterApprovalViewModel model = GetLicenseAuthenticationLetterBySnAndId(p_sn, p_id_trx_license);
            model.wf_activity_name = "ACT06";

            return View("Approval", model);
        }

        /// <summary>
        /// Sends "Y" to the workflow, then marks the license DELIVERED, stamps the updater, records
        /// who accepted the document, and adds a note, all in one save.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        [AcceptVerbs(HttpVerbs.Post)]
        public ActionResult ApprovalAct06(AuthenticationLetterApprovalViewModel model)
        {
            //ApprovalFlag="Y"
            if (ModelState.IsValid)
            {
                string id_wf_status = WorkflowStatus.DELIVERED;

                string eService = "0";
                try
                {
                    eService = ServiceInterface.DoActionWorkflow("Y", model.TrxWfViewModel.sn, Session["appCode"] as string);
                }
                catch (Exception ex)
                {
                    return RedirectToAction("InternalError", "Error");
                }

                if (eService == "1")
                {
                    using (DbEntities db = new DbEntities())
                    {
                        t_trx_license t_trx_license = db.t_trx_license.Where(x => x.id_trx_license == model.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                        t_trx_license.id_wf_status = id_wf_status;
                        t_trx_license.updated_by = this.User.Identity.Name;
                        t_trx_license.updated_date = DateTime.Now;
                        // The accepted-by name comes from the posted form. This is the value the
                        // read-only Views page displays when ViewAcceptName is on.
                        t_trx_license.accepted_by = model.TrxLicenseViewModel.accepted_by;

                        //SIMPAN STEP TO DB BY ACTION
                        db.t_trx_license_notes.Add(new t_trx_license_notes
                        {
                            id_trx_lic_notes = System.Guid.NewGuid().ToString().ToUpper(),
                            id_trx_license = model.TrxLicenseViewModel.id_trx_license,
                            wf_sn = model.TrxWfViewModel.sn,
                            notes = model.Notes,
                            is_draft = false,
                            is_active = true,
                            created_by = this.User.Identity.Name,
                            created_date = DateTime.Now,
                            updated_by = this.User.Identity.Name,
                            updated_date = DateTime.Now
                        });

                        try
                        {
                            db.SaveChanges();
                        }
                        catch (Exception ex)
                        {
                            return RedirectToAction("InternalError", "Error");
                        }
                    }
                }
            }

            return RedirectToAction("Index", "Home");
        }

        /// <summary>
        /// Opens the applicant's revision form with the same model as the approval steps, plus the
        /// maximum upload size from the parameter table.
        /// </summary>
        [CustomAuthorize]
        public ActionResult Revise(string p_sn, string p_id_trx_license)
        {            
            ViewBag.DocUploadFileSize = MstParameterDAL.GetDataById("MAX_FILE_UPLOAD_SIZE").param_value;

            AuthenticationLetterApprovalViewModel model = GetLicenseAuthenticationLetterBySnAndId(p_sn, p_id_trx_license);
            model.wf_activity_name = "ACTR";

            return View("Revise", model);
        }

        /// <summary>
        /// Resubmits a revised request. Unlike the approval steps, it does not check ModelState,
        /// and it passes the signed-in user name as the third workflow argument. On "1" it sets the
        /// license back to INPROGRESS and rewrites each document the posted data marks as not
        /// satisfied, then saves everything at once.
        /// </summary>
        [HttpPost]
        [CustomAuthorize]
        [ValidateAntiForgeryToken]
        [AcceptVerbs(HttpVerbs.Post)]
        public ActionResult Revise(AuthenticationLetterApprovalViewModel model)
        {
            //ApprovalFlag="Y"
                string id_wf_status = WorkflowStatus.INPROGRESS;

                string eService = "0";
                try
                {
                    eService = ServiceInterface.DoActionWorkflow("Y", model.TrxWfViewModel.sn, this.User.Identity.Name);
                }
                catch (Exception ex)
                {
                    return RedirectToAction("InternalError", "Error");
                }

                if (eService == "1")
                {
                    using (DbEntities db = new DbEntities())
                    {
                        t_trx_license t_trx_license = db.t_trx_license.Where(x => x.id_trx_license == model.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                        // The status is written directly here; the local id_wf_status above holds
                        // the same value.
                        t_trx_license.id_wf_status = WorkflowStatus.INPROGRESS;
                        t_trx_license.updated_by = this.User.Identity.Name;
                        t_trx_license.updated_date = DateTime.Now;

                    //insert or update data
                        int i = 0;
                        // i tracks the position of doc, so model.MstDocUploadViewModel[i] and doc
                        // are the same entry during each pass.
                        foreach (MstDocUploadViewModel doc in model.MstDocUploadViewModel)
                        {
                            // Looks up the first posted entry with entry i's id; when ids are
                            // distinct, that is entry i itself. Its is_satisfied is the posted
                            // value, not the one stored in the database.
                            MstDocUploadViewModel OldUploadedDocument = (model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == model.MstDocUploadViewModel[i].id_trx_uploaded_doc).FirstOrDefault());
                            // Only entries equal to false are rewritten; entries marked true keep
                            // their stored file untouched.
                            if (OldUploadedDocument.is_satisfied == false)
                            {
                                // The file is found by field name built from the index, so the
                                // view must name its inputs this way. For example, i = 2 looks up
                                // "[2].File".
                                var fileContent = Request.Files[string.Concat("[", i, "].File")];
                                if (fileContent != null)
                                {
                                    model.MstDocUploadViewModel[i].doc_file_name = fileContent.FileName;
                                    using (var reader = new BinaryReader(fileContent.InputStream))
                                    {
                                        model.MstDocUploadViewModel[i].doc_file_data = reader.ReadBytes(fileContent.ContentLength);
                                        // Here the size is measured from the upload, while
                                        // Register takes it from the posted model.
                                        model.MstDocUploadViewModel[i].doc_file_size = fileContent.ContentLength;
                                    }
                                }

                                // The stored row is overwritten with the entry's values even when
                                // no file came for it; in that case the posted name, extension,
                                // data and size are written back as received.
                                t_trx_uploaded_document t_trx_uploaded_document = db.t_trx_uploaded_document.Where(x => x.id_trx_uploaded_doc == OldUploadedDocument.id_trx_uploaded_doc).FirstOrDefault();
                                t_trx_uploaded_document.updated_by = this.User.Identity.Name;
                                t_trx_uploaded_document.updated_date = DateTime.Now;
                                t_trx_uploaded_document.doc_file_name = model.MstDocUploadViewModel[i].doc_file_name;
                                // The extension is not recalculated from the new file name; it
                                // comes from the posted entry as it stands.
                                t_trx_uploaded_document.doc_file_extension = model.MstDocUploadViewModel[i].doc_file_extension;
                                t_trx_uploaded_document.doc_file_data = model.MstDocUploadViewModel[i].doc_file_data;
                                t_trx_uploaded_document.doc_file_size = model.MstDocUploadViewModel[i].doc_file_size;
                            }

                            i++;
                        }

                        string error = "";
                        // All document rewrites and the status change commit together; any failure
                        // sends the user to the error page.
                        try
                        {
                            db.SaveChanges();
                        }
                        catch (Exception ex)
                        {
                            error = ex.Message;
                            return RedirectToAction("InternalError", "Error");
                        }
                    }
                }

            // Reached after a successful save or when the service did not return "1"; in the
            // second case nothing was written.
            return RedirectToAction("Index", "Home");
        }

        /// <summary>
        /// Builds the data for the completion email and passes it to
        /// MstEmailDAL.DeliveredEmailToUser. The license and applicant come from the posted model,
        /// so created_by and id_license_type must come back in the form: they are used to look up
        /// the creator's user record and the certificate abbreviation. The sender address and image
        /// path come from appSettings, and a missing key makes ToString throw.
        /// </summary>
        private MstEmailViewModel SendEmail(AuthenticationLetterApprovalViewModel model)
        {
            MstEmailViewModel data = new MstEmailViewModel();
            
            data.TrxLicense = model.TrxLicenseViewModel;
            data.Applicant = model.Applicant;
            data.MstUser = MstUserDAL.GetMstUserByUsername(model.TrxLicenseViewModel.created_by);            
            data.CertificateName = MstLookupDAL.GetLookupAbbrByIdLookup(model.TrxLicenseViewModel.id_license_type);

            data.SenderEmail = ConfigurationManager.AppSettings["SenderEmail"].ToString();
            data.ImagePath = ConfigurationManager.AppSettings["ImagePath"].ToString();
            // Passing Request.Url.Scheme makes Url.Action return an absolute URL with scheme and
            // host, so the PDF link still works when opened from an email client.
            data.PdfPath = Url.Action("GetPDFReport", "Reports", new { id_trx_license = model.TrxLicenseViewModel.id_trx_license }, Request.Url.Scheme).ToString();

            MstEmailDAL.DeliveredEmailToUser(data);

            return data;
        }

        /// <summary>
        /// Builds the revision email data and passes it to MstEmailDAL.RevisedEmailToUser. It has
        /// the same fields as SendEmail, plus the license's document list from
        /// GetDocUploadForEmailRevaise and an absolute login link. It is called only after the
        /// step's document flags and remarks have been committed.
        /// </summary>
        private MstEmailViewModel SendEmailRevise(AuthenticationLetterApprovalViewModel model)
        {
            MstEmailViewModel data = new MstEmailViewModel();
            
            data.TrxLicense = model.TrxLicenseViewModel;            
            data.Applicant = model.Applicant;
            // The document list is read by license id from data.TrxLicense, which is the posted
            // license view model set just above, so that id must be present.
            data.MstDocUploadViewModel = TrxUploadedDocumentDAL.GetDocUploadForEmailRevaise(data.TrxLicense.id_trx_license);
            data.MstUser= MstUserDAL.GetMstUserByUsername(model.TrxLicenseViewModel.created_by);
            data.CertificateName = MstLookupDAL.GetLookupAbbrByIdLookup(model.TrxLicenseViewModel.id_license_type);

            data.SenderEmail = ConfigurationManager.AppSettings["SenderEmail"].ToString();
            data.ImagePath = ConfigurationManager.AppSettings["ImagePath"].ToString();
            data.PdfPath = Url.Action("GetPDFReport", "Reports", new { id_trx_license = model.TrxLicenseViewModel.id_trx_license }, Request.Url.Scheme).ToString();
            // No route values are passed, so this is the plain absolute address of the login
            // action.
            data.UrlPath = Url.Action("Login", "Account", new { }, Request.Url.Scheme);

            MstEmailDAL.RevisedEmailToUser(data);

            return data;
        }
    }
}
