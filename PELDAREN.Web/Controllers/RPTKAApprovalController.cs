/*
 * Runs an application-for-license record through registration and a chain of approval activities,
 * each a GET that renders a screen and a POST that applies the reviewer's decision. Every GET sets
 * ViewBag switches for the shared view, loads the same view model through GetLicenseRPTKABySnAndId
 * and tags it with an activity name. Every POST first asks ServiceInterface.DoActionWorkflow to
 * move the workflow item identified by its serial number. Only when that call returns "1" does it
 * open a DbEntities context and update status, document verdicts, remarks, uploads and notes,
 * committing them with a single SaveChanges. Nothing here undoes the workflow call if that save
 * then fails.
 */
using PELDAREN.DAL;
using PELDAREN.Helpers;
using PELDAREN.ViewModels;
using System;
using System.Web;
using System.IO;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Web.Mvc;
using PELDAREN.Models;
using PELDAREN.Services;
using System.Configuration;
using System.Drawing.Imaging;

namespace PELDAREN.Web.Controllers
{
    /// <summary>
    /// MVC controller with no instance fields; all data passes between requests through the form,
    /// the database, Session["appCode"] and, in Register, TempData.
    /// </summary>
    public class RPTKAApprovalController : Controller
    {
        /// <summary>
        /// Read-only display of a license; the switches below turn off upload status, notes and
        /// note creation on the shared "Approval" view, and no workflow actions are placed in
        /// ViewBag.
        /// </summary>
        [CustomAuthorize]
        public ActionResult Views(string p_sn, string p_id_trx_license)
        {
            ViewBag.documentUploadStatus = false;
            ViewBag.UploadDocumentForm = true;
            ViewBag.documentUploadNote = false;
            ViewBag.CreateNote = false;
            ViewBag.ViewAcceptName = true;

            // The helper also writes ViewBag entries, so it has to run inside the action before
            // the view is returned.
            RPTKAApprovalFormViewModel model = GetLicenseRPTKABySnAndId(p_sn, p_id_trx_license);
            model.wf_activity_name = "ACTV";

            return View("Approval", model);
        }
        
        /// <summary>
        /// Builds an empty registration form for one applicant and one SOP type; the id_trx_license
        /// made here is only shown, because the POST generates a fresh id of its own.
        /// </summary>
        [CustomAuthorize]
        public ActionResult Register(string id_applicant, string id_sop_type)
        {
            // The hierarchy row for the SOP type supplies the license category and type, so an
            // unknown id_sop_type leaves sopType without those values for the next lines to read.
            var sopType = MstHierarchyLicenseDAL.GetDataBySopType(id_sop_type);
            RPTKARegisterFromViewModel model = new RPTKARegisterFromViewModel();
            model.id_trx_license = Guid.NewGuid().ToString().ToUpper();
            model.id_applicant = id_applicant;
            model.id_license_category = sopType.id_license_category;
            model.id_license_type = sopType.id_license_type;
            model.id_sop_type = id_sop_type;
            model.id_sop_type_value = MstLookupDAL.GetLookupValueByIdLookup(id_sop_type);
            // The upload size limit is a database parameter, read on each request because ViewBag
            // does not survive a redirect or postback.
            ViewBag.DocUploadFileSize = MstParameterDAL.GetDataById("MAX_FILE_UPLOAD_SIZE").param_value;
            model.Applicant = MstApplicantDAL.GetApplicantById(id_applicant);
            // This list fixes the document slots, in order; the POST fills them with posted files
            // by position.
            model.MstDocUploadViewModel = MstLookupDAL.GetDocListByLookupId(id_sop_type);

            // TempData keeps the model for one following request only.
            TempData["register_data"] = model;


            return View(model);
        }

        /// <summary>
        /// Saves a new draft license and one uploaded-document row per posted file, then redirects
        /// home; on a failed save the form is shown again with the error.
        /// </summary>
        [HttpPost]
        [AcceptVerbs(HttpVerbs.Post)]
        [ValidateAntiForgeryToken]
        [CustomAuthorize]
        public ActionResult Register(RPTKARegisterFromViewModel model)
        {

            // Invalid input skips all database work and falls through to the re-render further
            // down.
            if (ModelState.IsValid)
            {

                using (DbEntities ctx = new DbEntities())
                {
                    // Every document row below is linked to this new id, not to the one shown by
                    // the GET.
                    String id_trx_license = Guid.NewGuid().ToString().ToUpper();

                    // The license starts as a draft with status NEW, no license number, zero
                    // flying hours and empty notes.
                    ctx.t_trx_license.Add(
                        new t_trx_license()
                        {
                            id_trx_license = id_trx_license,
                            id_license_category = model.id_license_category,
                            id_license_type = model.id_license_type,
                            id_sop_type = model.id_sop_type,
                            id_applicant = model.id_applicant,
                            radio_phone_no = "",
                            total_flying_hours = 0,
                            license_no = null,
                            notes = "",
                            id_wf_status = WorkflowStatus.NEW,
                            is_draft = true,
                            is_active = true,
                            created_by = User.Identity.Name,
                            created_date = DateTime.Now,
                            updated_by = User.Identity.Name,
                            updated_date = DateTime.Now
                        }
                    );

                    // Files are matched to document slots purely by position: the counter advances
                    // for every key in Request.Files, even when its entry is null, so the third
                    // file input always feeds the third slot. For example, with three slots and a
                    // null second entry, rows are added for slots one and three only.
                    int i = 0;
                    foreach (string file in Request.Files)
                    {
                        var fileContent = Request.Files[file];
                        if (fileContent != null)
                        {
                            // The posted slot list must contain at least as many entries as there
                            // are file keys, since it is indexed with the same counter.
                            model.MstDocUploadViewModel[i].doc_file_name = fileContent.FileName;
                            using (var reader = new BinaryReader(fileContent.InputStream))
                            {
                                // The whole file is read into memory, ContentLength bytes, and
                                // stored in the row as a byte array.
                                model.MstDocUploadViewModel[i].doc_file_data = reader.ReadBytes(fileContent.ContentLength);
                            }
                            // Category, extension and size come from the posted slot; only the
                            // name and bytes come from the file itself. New documents start
                            // unsatisfied.
                            ctx.t_trx_uploaded_document.Add(
                                new t_trx_uploaded_document()
                                {
                                    id_trx_uploaded_doc = Guid.NewGuid().ToString().ToUpper(),
                                    id_trx_license = id_trx_license,
                                    id_doc_category = model.MstDocUploadViewModel[i].id_doc_category,
                                    doc_file_name = model.MstDocUploadViewModel[i].doc_file_name,
                                    doc_file_extension = model.MstDocUploadViewModel[i].doc_file_extension,
                                    doc_file_data = model.MstDocUploadViewModel[i].doc_file_data,
                                    doc_file_size = model.MstDocUploadViewModel[i].doc_file_size,
                                    is_satisfied = false,
                                    is_active = true,
                                    created_by = User.Identity.Name,
                                    created_date = DateTime.Now,
                                    updated_by = User.Identity.Name,
                                    updated_date = DateTime.Now
                                });
                        }
                        i++;
                    }

                    String outputMessage="";
                    // One SaveChanges commits the license and all documents together; on success
                    // the user goes home.
                    try
                    {
                        ctx.SaveChanges();
                        return RedirectToAction("Index", "Home");

                    }
                    catch (Exception ex)
                    {
                        // The exception text becomes a model-level error, which makes ModelState
                        // invalid so the branch below re-renders the form with it.
                        outputMessage = ex.Message.ToString();
                        ModelState.AddModelError("", outputMessage);
                    }
                }


            }



            // Reached after invalid input or a failed save; the size limit is reloaded because
            // ViewBag was not carried over from the GET.
            if (!ModelState.IsValid)
            {
                ViewBag.DocUploadFileSize = MstParameterDAL.GetDataById("MAX_FILE_UPLOAD_SIZE").param_value;
                return View(model);
            }
            return RedirectToAction("Index", "Home");
        }




        /// <summary>
        /// First review screen: document upload form, Nota Dinas upload, expiry date entry and the
        /// log are switched on. The flags given to GetWFActions follow the Y, N, R order that the
        /// POST uses for posted buttons, so here Y and R are asked for.
        /// </summary>
        [CustomAuthorize]
        public ActionResult  ApprovalAct01(string p_sn, string p_id_trx_license)
        {
            ViewBag.UploadDocumentForm = true;
            ViewBag.UploadNotaDinas = true;
            ViewBag.ExpiredDate = true;
            ViewBag.Logs = true;
            ViewBag.WFActions = WorkflowAction.GetWFActions(true, false, true);

            RPTKAApprovalFormViewModel model = GetLicenseRPTKABySnAndId(p_sn, p_id_trx_license);
            // The activity name travels with the model so the shared view can tell which step it
            // is rendering.
            model.wf_activity_name = "ACT01";

            return View("Approval", model);
        }

        /// <summary>
        /// Applies the first review: moves the workflow, then records status (only for revision),
        /// expiry date, per-document verdicts and remarks, an optional Nota Dinas file and the
        /// reviewer's note.
        /// </summary>
        [HttpPost]
        [AcceptVerbs(HttpVerbs.Post)]
        [CustomAuthorize]
        [ValidateAntiForgeryToken]
        public ActionResult ApprovalAct01(RPTKAApprovalFormViewModel model)
        {
            if (ModelState.IsValid)
            {

                // A browser posts the name of the submit button that was clicked and no other, so
                // normally exactly one of these three flags is true.
                bool wfY = Request.Form["action_Y"] == null ? false : true;
                bool wfN = Request.Form["action_N"] == null ? false : true;
                bool wfR = Request.Form["action_R"] == null ? false : true;

                // The chosen code is the kode of the first action built from the flags; for
                // instance, if only action_R was posted the list is built from (false, false,
                // true) and its first kode is sent.
                string wfAction = WorkflowAction.GetWFActions(wfY, wfN, wfR).Select(a => a.kode).FirstOrDefault();

                // Despite its name this holds a workflow status string, set only when the revision
                // button was pressed.
                string is_draft = null;
                if (wfR)
                {
                    is_draft = WorkflowStatus.REVISED;
                }

                // The workflow engine is called before any database change; any result other than
                // "1" skips every update below and just redirects home.
                string output = ServiceInterface.DoActionWorkflow(wfAction, model.TrxWfViewModel.sn, Session["appCode"] as String);

                if (output == "1")
                {

                    using (DbEntities ctx = new DbEntities())
                    {
                        // The license row is fetched through this context so the edits below are
                        // tracked and saved by it.
                        var model_license = ctx.t_trx_license.Where(x => x.id_trx_license == model.TrxLicenseViewModel.id_trx_license).FirstOrDefault();

                        //Update Revision for Action R
                        if (wfR)
                        {
                            // Only a revision changes the status here; an approval leaves
                            // id_wf_status as it was.
                            model_license.id_wf_status = is_draft;
                            model_license.updated_by = User.Identity.Name;
                            model_license.updated_date = DateTime.Now;
                        }

                        // The expiry date from the form is written whichever action was chosen.
                        model_license.lic_expired_date = model.TrxLicenseViewModel.lic_expired_date;

                        //Update DOCUMENT UPLOAD l
                        int i = 0;
                        // Iterates the stored documents, not the posted list, so each stored
                        // document is updated once and any posted entry whose id matches no stored
                        // document is ignored.
                        var DocUploaded = TrxUploadedDocumentDAL.GetListTrxUploadedDocumentByLicenseId(model.TrxLicenseViewModel.id_trx_license);
                        foreach (var doc in DocUploaded)
                        {

                            //check doc satisfied
                            bool? is_satisfied = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).Select(a => a.is_satisfied).FirstOrDefault();
                            // When no posted entry matches a stored document, FirstOrDefault
                            // yields the default values, so the verdict is overwritten with that
                            // default and no remark is added.
                            string doc_remark = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).Select(a => a.doc_remark).FirstOrDefault();

                            // The DAL list is separate from this context, so the row is loaded
                            // again here to be tracked for the update.
                            var model_docRemark = ctx.t_trx_uploaded_document.Where(x => x.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).FirstOrDefault();
                            // The verdict is stored per document; Revise later lets the applicant
                            // replace only documents whose verdict is false.
                            model_docRemark.is_satisfied = is_satisfied;
                            model_docRemark.updated_by = User.Identity.Name;
                            model_docRemark.updated_date = DateTime.Now;

                            

                            //Insert remarks
                            if (doc_remark != null)
                            {
                                // A non-null remark always adds a new remarks row; earlier remarks
                                // are kept, so the rows build up a history per document.
                                ctx.t_trx_uploaded_document_remarks.Add(
                                    new t_trx_uploaded_document_remarks()
                                    {
                                        id_trx_uploaded_doc_remarks = Guid.NewGuid().ToString().ToUpper(),
                                        id_trx_uploaded_doc = doc.id_trx_uploaded_doc,
                                        doc_remark = doc_remark,
                                        is_active = true,
                                        created_by = User.Identity.Name,
                                        created_date = DateTime.Now
                                    }
                                );
                            }

                            i++;
                        }

                        //Upload Nota Dinas
                        model.NotaDinasDocumentUpload = new MstDocUploadViewModel();
                        // The key must match the name of the file input on the form; with no such
                        // input the Nota Dinas step is skipped.
                        var fileContent = Request.Files["NotaDinas.File"];
                        if (fileContent != null)
                        {
                            // The view model was replaced just above, so everything stored comes
                            // from the posted file, not from posted fields.
                            model.NotaDinasDocumentUpload.doc_file_name = fileContent.FileName;
                            using (var reader = new BinaryReader(fileContent.InputStream))
                            {
                                // The extension is derived from the file name, e.g. "memo.pdf"
                                // gives ".pdf".
                                model.NotaDinasDocumentUpload.doc_file_extension = Path.GetExtension(model.NotaDinasDocumentUpload.doc_file_name);
                                model.NotaDinasDocumentUpload.doc_file_data = reader.ReadBytes(fileContent.ContentLength);
                            }
                            // The Nota Dinas is stored as an ordinary uploaded document under the
                            // fixed category "UPL87"; each post with a file adds another row
                            // rather than replacing an earlier one.
                            ctx.t_trx_uploaded_document.Add(
                                new t_trx_uploaded_document()
                                {
                                    id_trx_uploaded_doc = Guid.NewGuid().ToString().ToUpper(),
                                    id_trx_license = model_license.id_trx_license,
                                    id_doc_category = "UPL87",
                                    doc_file_name = model.NotaDinasDocumentUpload.doc_file_name,
                                    doc_file_extension = model.NotaDinasDocumentUpload.doc_file_extension,
                                    doc_file_data = model.NotaDinasDocumentUpload.doc_file_data,
                                    doc_file_size = model.NotaDinasDocumentUpload.doc_file_size,
                                    is_active = true,
                                    created_by = User.Identity.Name,
                                    created_date = DateTime.Now,
                                    updated_by = User.Identity.Name,
                                    updated_date = DateTime.Now
                                });
                        }


                        //Insert Notes
                        ctx.t_trx_license_notes.Add(
                        new t_trx_license_notes()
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
                        }
             
                    );

                        //Do work

                        string outputMessage = "";
                        // One SaveChanges commits status, verdicts, remarks, the Nota Dinas and
                        // the note; on failure the user is sent to the error page with the
                        // workflow already moved.
                        try
                        {
                            ctx.SaveChanges();

                        }
                        catch (Exception ex)
                        {
                            outputMessage = ex.Message.ToString();
                            return RedirectToAction("InternalError", "Error");
                        }

                    }
                }


            }



            return RedirectToAction("Index", "Home");
        }

        /// <summary>
        /// Second review screen: shows remark log, log and the Nota Dinas for viewing, offers the
        /// same Y and R choice as the first review, but has no expiry or Nota Dinas upload.
        /// </summary>
        public ActionResult ApprovalAct02(string p_sn, string p_id_trx_license)
        {
            ViewBag.UploadDocumentForm = true;
            ViewBag.RemarkLog = true;
            ViewBag.Logs = true;
            ViewBag.NotaDinasView = true;
            ViewBag.WFActions = WorkflowAction.GetWFActions(true, false, true);

            RPTKAApprovalFormViewModel model = GetLicenseRPTKABySnAndId(p_sn, p_id_trx_license);
            model.wf_activity_name = "ACT02";

            return View("Approval", model);
        }

        /// <summary>
        /// Same sequence as the first review's POST, without the expiry date and without a Nota
        /// Dinas upload.
        /// </summary>
        [HttpPost]
        [AcceptVerbs(HttpVerbs.Post)]
        [ValidateAntiForgeryToken]
        public ActionResult ApprovalAct02(RPTKAApprovalFormViewModel model)
        {
            if (ModelState.IsValid)
            {

                // Only the clicked submit button's name is posted, so these flags reflect the
                // single action chosen.
                bool wfY = Request.Form["action_Y"] == null ? false : true;
                bool wfN = Request.Form["action_N"] == null ? false : true;
                bool wfR = Request.Form["action_R"] == null ? false : true;

                string wfAction = WorkflowAction.GetWFActions(wfY, wfN, wfR).Select(a => a.kode).FirstOrDefault();

                string is_draft = null;
                if (wfR)
                {
                    is_draft = WorkflowStatus.REVISED;
                }

                // The database is updated only if the workflow engine answers "1"; otherwise the
                // request ends at the redirect home.
                string output = ServiceInterface.DoActionWorkflow(wfAction, model.TrxWfViewModel.sn, Session["appCode"] as String);

                if (output == "1")
                {

                    using (DbEntities ctx = new DbEntities())
                    {
                        //Update Revision for Action R
                        if (wfR)
                        {
                            // Unlike the first review, the license row is loaded only when it has
                            // to change, which is only for a revision.
                            var model_license = ctx.t_trx_license.Where(x => x.id_trx_license == model.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                            model_license.id_wf_status = is_draft;
                            model_license.updated_by = User.Identity.Name;
                            model_license.updated_date = DateTime.Now;
                        }


                        //Update DOCUMENT UPLOAD l
                        int i = 0;
                        // Stored documents drive the loop; each gets the posted verdict with the
                        // matching id, or the default when none matches.
                        var DocUploaded = TrxUploadedDocumentDAL.GetListTrxUploadedDocumentByLicenseId(model.TrxLicenseViewModel.id_trx_license);
                        foreach (var doc in DocUploaded)
                        {

                            //check doc satisfied
                            bool? is_satisfied = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).Select(a => a.is_satisfied).FirstOrDefault();
                            string doc_remark = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).Select(a => a.doc_remark).FirstOrDefault();
                            // Reloaded through this context so the verdict change is tracked and
                            // saved.
                            var model_docRemark = ctx.t_trx_uploaded_document.Where(x => x.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).FirstOrDefault();
                            model_docRemark.is_satisfied = is_satisfied;
                            model_docRemark.updated_by = User.Identity.Name;
                            model_docRemark.updated_date = DateTime.Now;

                            //Insert remarks
                            if (doc_remark != null)
                            {
                                // Each non-null remark adds a new row, keeping earlier remarks as
                                // history.
                                ctx.t_trx_uploaded_document_remarks.Add(
                                    new t_trx_uploaded_document_remarks()
                                    {
                                        id_trx_uploaded_doc_remarks = Guid.NewGuid().ToString().ToUpper(),
                                        id_trx_uploaded_doc = doc.id_trx_uploaded_doc,
                                        doc_remark = doc_remark,
                                        is_active = true,
                                        created_by = User.Identity.Name,
                                        created_date = DateTime.Now
                                    }
                                );
                            }

                            i++;
                        }


                        //Insert Notes
                        ctx.t_trx_license_notes.Add(
                        new t_trx_license_notes()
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
                        }
                    );

                        //Do work

                        string outputMessage = "";
                        try
                        {
                            // All changes are saved together; a failure leads to the error page
                            // after the workflow has already moved.
                            ctx.SaveChanges();
                        }
                        catch (Exception ex)
                        {
                            outputMessage = ex.Message.ToString();
                            return RedirectToAction("InternalError", "Error");

                        }

                    }
                }


            }



            return RedirectToAction("Index", "Home");
        }

        /// <summary>
        /// Decision screen: upload form and Nota Dinas view with logs, offering the actions built
        /// from (true, true, false), that is Y and N in the POST's order.
        /// </summary>
        public ActionResult ApprovalAct03(string p_sn, string p_id_trx_license)
        {
            ViewBag.documentUploadStatus = false;
            ViewBag.UploadDocumentForm = true;
            ViewBag.NotaDinasView = true;
            ViewBag.Logs = true;
            List<WorkflowAction> WFActionss = WorkflowAction.GetWFActions(true, true, false);
            // Relabels the first entry of the list for this screen only; the list has to be
            // non-empty for this index to work.
            WFActionss[0].name = "Approved";
            ViewBag.WFActions = WFActionss;
            ViewBag.documentUploadNote = false;
            ViewBag.RemarkLog = false;

            RPTKAApprovalFormViewModel model = GetLicenseRPTKABySnAndId(p_sn, p_id_trx_license);
            model.wf_activity_name = "ACT03";

            return View("Approval", model);
        }

        /// <summary>
        /// Records the final decision: moves the workflow, always writes a status, stamps the issue
        /// date on approval, and updates verdicts, remarks and notes.
        /// </summary>
        [HttpPost]
        [AcceptVerbs(HttpVerbs.Post)]
        [ValidateAntiForgeryToken]
        public ActionResult ApprovalAct03(RPTKAApprovalFormViewModel model)
        {
            if (ModelState.IsValid)
            {

                bool wfY = Request.Form["action_Y"] == null ? false : true;
                bool wfN = Request.Form["action_N"] == null ? false : true;
                bool wfR = Request.Form["action_R"] == null ? false : true;

                string wfAction = WorkflowAction.GetWFActions(wfY, wfN, wfR).Select(a => a.kode).FirstOrDefault();

                string is_draft = null;
                // N is checked before Y, so it wins if both were posted; if neither was posted the
                // variable stays null and that null is what gets written as the status.
                if (wfN)
                {
                    is_draft = WorkflowStatus.REJECTED;
                }
                else if(wfY)
                {
                    // Approval sends the license to the PRINT status, which the printing step
                    // later moves on.
                    is_draft = WorkflowStatus.PRINT;
                }

                // Any answer other than "1" skips every update below.
                string output = ServiceInterface.DoActionWorkflow(wfAction, model.TrxWfViewModel.sn, Session["appCode"] as String);

                if (output == "1")
                {

                    using (DbEntities ctx = new DbEntities())
                    {
                        //Update Revision Act03
                        var model_license = ctx.t_trx_license.Where(x => x.id_trx_license == model.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                        // Unlike the review steps, this one writes the status for every action.
                        model_license.id_wf_status = is_draft;
                        model_license.updated_by = User.Identity.Name;
                        model_license.updated_date = DateTime.Now;

                        if(wfY)
                        {
                            // The issue date is the server's current time at approval; a rejection
                            // leaves it unchanged.
                            model_license.lic_issued_date = DateTime.Now;
                        }


                        //Update DOCUMENT UPLOAD l
                        int i = 0;
                        // Same verdict and remark update as in the reviews, driven by the stored
                        // documents.
                        var DocUploaded = TrxUploadedDocumentDAL.GetListTrxUploadedDocumentByLicenseId(model.TrxLicenseViewModel.id_trx_license);
                        foreach (var doc in DocUploaded)
                        {

                            //check doc satisfied
                            bool? is_satisfied = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).Select(a => a.is_satisfied).FirstOrDefault();
                            string doc_remark = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).Select(a => a.doc_remark).FirstOrDefault();
                            // Loaded through this context so the changes are tracked.
                            var model_docRemark = ctx.t_trx_uploaded_document.Where(x => x.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).FirstOrDefault();
                            model_docRemark.is_satisfied = is_satisfied;
                            model_docRemark.updated_by = User.Identity.Name;
                            model_docRemark.updated_date = DateTime.Now;

                            //Insert remarks
                            if (doc_remark != null)
                            {
                                // Non-null remarks are appended as new rows, never replacing older
                                // ones.
                                ctx.t_trx_uploaded_document_remarks.Add(
                                    new t_trx_uploaded_document_remarks()
                                    {
                                        id_trx_uploaded_doc_remarks = Guid.NewGuid().ToString().ToUpper(),
                                        id_trx_uploaded_doc = doc.id_trx_uploaded_doc,
                                        doc_remark = doc_remark,
                                        is_active = true,
                                        created_by = User.Identity.Name,
                                        created_date = DateTime.Now
                                    }
                                );
                            }

                            i++;
                        }

                        //Insert Notes
                        ctx.t_trx_license_notes.Add(
                        new t_trx_license_notes()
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
                        }
                    );

                        //Do work
                        string outputMessage = "";
                        try
                        {
                            // Status, issue date, verdicts, remarks and note are committed
                            // together.
                            ctx.SaveChanges();
                        }
                        catch (Exception ex)
                        {
                            outputMessage = ex.Message.ToString();
                            return RedirectToAction("InternalError", "Error");
                        }
                    }
                }


            }

            return RedirectToAction("Index", "Home");
        }

        /// <summary>
        /// Print screen: no upload form, shows logs, remarks, Nota Dinas and expiry, and offers
        /// only the print button; the license number is produced on this screen.
        /// </summary>
        public ActionResult ApprovalAct04(string p_sn, string p_id_trx_license)
        {
            ViewBag.documentUploadStatus = false;
            ViewBag.UploadDocumentForm = false;
            ViewBag.Logs = true;
            ViewBag.RemarkLog = true;
            ViewBag.GenerateLicense = true;
            ViewBag.NotaDinasView = true;
            ViewBag.ExpiredLicense = true;
            ViewBag.WFActions = WorkflowAction.GetButtonPrint();

            using (DbEntities ctx = new DbEntities())
            {
                // This stored procedure runs on every load of the page, before the model is read,
                // so whatever it changes is already visible in the data loaded below.
                ctx.sp_set_active_by_ishistory(p_id_trx_license, true, false);
            }


            RPTKAApprovalFormViewModel model = GetLicenseRPTKABySnAndId(p_sn, p_id_trx_license);
            model.wf_activity_name = "ACT04";

            return View("Approval", model);
        }

        /// <summary>
        /// Completes printing with a fixed "Y" action, since no other button is offered, then
        /// stores the license number and moves the status to SCAN.
        /// </summary>
        [HttpPost]
        [AcceptVerbs(HttpVerbs.Post)]
        [ValidateAntiForgeryToken]
        public ActionResult ApprovalAct04(RPTKAApprovalFormViewModel model)
        {
            if (ModelState.IsValid)
            {
                string is_draft = WorkflowStatus.SCAN;

                // The workflow move is unconditional on the form's buttons; the database is
                // touched only if it returns "1".
                string output = ServiceInterface.DoActionWorkflow("Y", model.TrxWfViewModel.sn, Session["appCode"] as String);

                if (output == "1")
                {

                    using (DbEntities ctx = new DbEntities())
                    {
                        //Update Status Act04
                        var model_license = ctx.t_trx_license.Where(x => x.id_trx_license == model.TrxLicenseViewModel.id_trx_license).FirstOrDefault();


                        model_license.id_wf_status = is_draft;
                        // The license number comes from the posted form; the next step reads it
                        // back from this row.
                        model_license.license_no = model.TrxLicenseViewModel.license_no;
                        model_license.updated_by = User.Identity.Name;
                        model_license.updated_date = DateTime.Now;

                        //Insert Notes
                        ctx.t_trx_license_notes.Add(
                        new t_trx_license_notes()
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
                        }
                    );

                        
                        //Do work
                        string outputMessage = "";
                        try
                        {
                            // Status, license number and note are saved together; failure leads to
                            // the error page.
                            ctx.SaveChanges();
                        }
                        catch (Exception ex)
                        {
                            outputMessage = ex.Message.ToString();
                            return RedirectToAction("InternalError", "Error");

                        }

                    }
                }


            }



            return RedirectToAction("Index", "Home");
        }


        /// <summary>
        /// Scan upload screen: shows the signed license upload and logs with the finish button
        /// only.
        /// </summary>
        public ActionResult ApprovalAct05(string p_sn, string p_id_trx_license)
        {
            ViewBag.UploadLicenseScan = true;
            ViewBag.documentUploadStatus = false;
            ViewBag.Logs = true;
            ViewBag.UploadDocumentForm = false;
            ViewBag.WFActions = WorkflowAction.GetButtonFinish();

            RPTKAApprovalFormViewModel model = GetLicenseRPTKABySnAndId(p_sn, p_id_trx_license);
            model.wf_activity_name = "ACT05";

            return View("Approval", model);
        }

        /// <summary>
        /// Stores the scanned, signed license, sets the status to DELIVERED and, after a successful
        /// save, sends the notification email.
        /// </summary>
        [HttpPost]
        [AcceptVerbs(HttpVerbs.Post)]
        [ValidateAntiForgeryToken]
        public ActionResult ApprovalAct05(RPTKAApprovalFormViewModel model)
        {
            if (ModelState.IsValid)
            {
                string is_draft = WorkflowStatus.DELIVERED;

                // Fixed "Y" action; every update and the email depend on this call returning "1".
                string output = ServiceInterface.DoActionWorkflow("Y", model.TrxWfViewModel.sn, Session["appCode"] as String);

                if (output == "1")
                {

                    using (DbEntities ctx = new DbEntities())
                    {

                        //Update Status Act05
                        var model_license = ctx.t_trx_license.Where(x => x.id_trx_license == model.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                        // Copies the number saved at the print step into the posted model, because
                        // SendEmail builds its message from model.TrxLicenseViewModel.
                        model.TrxLicenseViewModel.license_no = model_license.license_no;

                        model_license.id_wf_status = is_draft;

                        //Insert Notes
                        ctx.t_trx_license_notes.Add(
                        new t_trx_license_notes()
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
                        }
             
                    );

                        //Update Signed License
                        var fileContent = Request.Files["TrxLicenseUploadViewModel.File"];
                        // The key must match the form's file input name; without a file the status
                        // and note are still saved.
                        if (fileContent != null)
                        {
                            model.TrxLicenseUploadViewModel.doc_file_name = fileContent.FileName;
                            using (var reader = new BinaryReader(fileContent.InputStream))
                            {
                                // The file is read whole into memory; extension and size below
                                // come from posted fields, not from the file.
                                model.TrxLicenseUploadViewModel.doc_file_data = reader.ReadBytes(fileContent.ContentLength);
                            }

                            // This table's key is a Guid value, while the other tables here use
                            // upper-case Guid strings.
                            ctx.t_trx_license_upload.Add(
                       new t_trx_license_upload()
                       {
                           id_trx_license_upload = Guid.NewGuid(),
                           id_trx_license = model_license.id_trx_license,
                           doc_file_name = model.TrxLicenseUploadViewModel.doc_file_name,
                           doc_file_extension = model.TrxLicenseUploadViewModel.doc_file_extension,
                           doc_file_data = model.TrxLicenseUploadViewModel.doc_file_data,
                           doc_file_size = model.TrxLicenseUploadViewModel.doc_file_size,
                           is_active = true,
                           created_by = User.Identity.Name,
                           created_date = DateTime.Now,
                           updated_by = User.Identity.Name,
                           updated_date = DateTime.Now
                       }
                   );
                        }
                        //Do work
                        string outputMessage = "";
                        try
                        {
                            // The email is sent only after the save succeeds; an exception from
                            // SendEmail still leads to the error page even though the data is
                            // already stored.
                            ctx.SaveChanges();
                            SendEmail(model);
                        }
                        catch (Exception ex)
                        {
                            outputMessage = ex.Message.ToString();
                            return RedirectToAction("InternalError", "Error");

                        }
                    }
                }
            }

            return RedirectToAction("Index", "Home");
        }




        /// <summary>
        /// Hand-over screen: no uploads, a registration number check switch and the delivered
        /// button.
        /// </summary>
        public ActionResult ApprovalAct06(string p_sn, string p_id_trx_license)
        {
            ViewBag.documentUploadStatus = false;
            ViewBag.UploadDocumentForm = false;
            ViewBag.WFActions = WorkflowAction.GetButtonDelivered();
            ViewBag.CheckingRegNo = true;

            RPTKAApprovalFormViewModel model = GetLicenseRPTKABySnAndId(p_sn, p_id_trx_license);
            model.wf_activity_name = "ACT06";

            return View("Approval", model);
        }

        /// <summary>
        /// Records who collected the license and their identity card, keeping the DELIVERED status
        /// set by the previous step.
        /// </summary>
        [HttpPost]
        [AcceptVerbs(HttpVerbs.Post)]
        [ValidateAntiForgeryToken]
        public ActionResult ApprovalAct06(RPTKAApprovalFormViewModel model)
        {
            if (ModelState.IsValid)
            {
                string is_draft = WorkflowStatus.DELIVERED;

                // Fixed "Y" action; nothing is stored unless it returns "1".
                string output = ServiceInterface.DoActionWorkflow("Y", model.TrxWfViewModel.sn, Session["appCode"] as String);

                if (output == "1")
                {

                    using (DbEntities ctx = new DbEntities())
                    {

                        //Update Status Act06
                        var model_license = ctx.t_trx_license.Where(x => x.id_trx_license == model.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                        model_license.id_wf_status = is_draft;
                        model_license.updated_by = User.Identity.Name;
                        model_license.updated_date = DateTime.Now;
                        // Both recipient fields come straight from the posted form.
                        model_license.accepted_by = model.TrxLicenseViewModel.accepted_by;
                        model_license.id_card_accepted = model.TrxLicenseViewModel.id_card_accepted;

                        //Insert Notes
                        ctx.t_trx_license_notes.Add(
                        new t_trx_license_notes()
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
                        }
             
                    );

                        //Do work
                        string outputMessage = "";
                        try
                        {
                            // Status, recipient details and note are saved together.
                            ctx.SaveChanges();
                        }
                        catch (Exception ex)
                        {
                            outputMessage = ex.Message.ToString();
                            return RedirectToAction("InternalError", "Error");

                        }

                    }
                }
            }

            return RedirectToAction("Index", "Home");
        }

        /// <summary>
        /// Shows the applicant's revision form, rendered by the "Revise" view instead of the shared
        /// approval view.
        /// </summary>
        [CustomAuthorize]
        public ActionResult Revise(string p_sn, string p_id_trx_license)
        {

            RPTKAApprovalFormViewModel model = GetLicenseRPTKABySnAndId(p_sn, p_id_trx_license);
            model.wf_activity_name = "ACTR";

            return View("Revise", model);
        }

        /// <summary>
        /// Lets the applicant replace documents marked unsatisfied and returns the license to
        /// INPROGRESS; it does not check ModelState.
        /// </summary>
        [HttpPost]
        [AcceptVerbs(HttpVerbs.Post)]
        [CustomAuthorize]
        [ValidateAntiForgeryToken]
        public ActionResult Revise(RPTKAApprovalFormViewModel model)
        {
            var wfAction = WorkflowStatus.INPROGRESS;
            // Unlike the approval steps, the third argument is the signed-in user's name rather
            // than Session["appCode"]; nothing below runs unless the answer is "1".
            var output = ServiceInterface.DoActionWorkflow("Y", model.TrxWfViewModel.sn, User.Identity.Name);

            if (output == "1")
            {
                using (DbEntities ctx = new DbEntities())
                {
                    var model_license = ctx.t_trx_license.Where(x => x.id_trx_license == model.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                    // Every successful revision puts the license back in progress, whichever
                    // documents were replaced.
                    model_license.id_wf_status = WorkflowStatus.INPROGRESS;
                    model_license.updated_by = User.Identity.Name;
                    model_license.updated_date = DateTime.Now;

                    //Update DOCUMENT UPLOAD
                    for (int i = 0; i < model.MstDocUploadViewModel.Count; i++)
                    {
                        // Finds the first posted entry with the same id as entry i, which is entry
                        // i itself unless ids repeat in the posted list.
                        var oldUploadedDocument = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == model.MstDocUploadViewModel[i].id_trx_uploaded_doc).FirstOrDefault();
                        // Only an entry whose verdict is false can be replaced; true or null
                        // verdicts are left alone.
                        if (oldUploadedDocument.is_satisfied == false)
                            {
                            // File inputs are named by position, e.g. "[2].File" for the third
                            // entry, so the form must use the same numbering as the posted list.
                            var fileContent = Request.Files["[" + i + "].File"];
                            // An empty file input has zero length and is treated as no
                            // replacement.
                            if (fileContent != null && fileContent.ContentLength > 0)
                            {
                                model.MstDocUploadViewModel[i].doc_file_name = fileContent.FileName;
                                using (var reader = new BinaryReader(fileContent.InputStream))
                                {
                                    model.MstDocUploadViewModel[i].doc_file_data = reader.ReadBytes(fileContent.ContentLength);
                                }
                            }
                            // The stored row is touched even without a new file, so its updated_by
                            // and updated_date change regardless.
                            var model_docRemark = ctx.t_trx_uploaded_document.Where(x => x.id_trx_uploaded_doc == oldUploadedDocument.id_trx_uploaded_doc).FirstOrDefault();
                            model_docRemark.updated_by = User.Identity.Name;
                            model_docRemark.updated_date = DateTime.Now;
                            if (fileContent != null && fileContent.ContentLength > 0)
                            {
                                model_docRemark.doc_file_name = model.MstDocUploadViewModel[i].doc_file_name;
                                // Name and bytes come from the file, while extension and size are
                                // taken from the posted entry.
                                model_docRemark.doc_file_extension = model.MstDocUploadViewModel[i].doc_file_extension;
                                model_docRemark.doc_file_data = model.MstDocUploadViewModel[i].doc_file_data;
                                model_docRemark.doc_file_size = model.MstDocUploadViewModel[i].doc_file_size;
                            }
                        }
                    }
                    //Do work
                    string outputMessage = "";
                    try
                    {
                        // The status change and all replacements are committed together; failure
                        // leads to the error page.
                        ctx.SaveChanges();

                    }
                    catch (Exception ex)
                    {
                        outputMessage = ex.Message.ToString();
                        return RedirectToAction("InternalError", "Error");
                    }

                }
            }
            
        return RedirectToAction("Index", "Home");
        }

        /// <summary>
        /// Assembles the view model every screen uses; the license must exist, because its SOP
        /// type, applicant and number are read straight after loading it.
        /// </summary>
        private RPTKAApprovalFormViewModel GetLicenseRPTKABySnAndId(string sn, string id_trx_license)
        {
            RPTKAApprovalFormViewModel model = new RPTKAApprovalFormViewModel();
            model.TrxLicenseViewModel = TrxLicenseDAL.GetTrxLicenseById(id_trx_license);
            model.id_sop_type_value = MstLookupDAL.GetLookupValueByIdLookup(model.TrxLicenseViewModel.id_sop_type);
            model.Applicant = MstApplicantDAL.GetApplicantById(model.TrxLicenseViewModel.id_applicant);
            model.TrxLicenseNotesViewModel = TrxLicenseNotesDAL.GetListTrxLicenseNotesByLicenseId(id_trx_license);
            // The workflow item is found by serial number, independently of the license id; the
            // POSTs later send its sn back to the workflow engine.
            model.TrxWfViewModel = TrxWfDAL.GetTrxWfBySn(sn);
            // The full document list with joined data feeds the verdict and remark inputs; the
            // single document below is loaded separately for the Nota Dinas area.
            model.MstDocUploadViewModel = TrxUploadedDocumentDAL.GetListTrxUploadedDocumentByLicenseIdWithJoin(id_trx_license);
            model.NotaDinasDocumentUpload = TrxUploadedDocumentDAL.GetTrxUploadedDocumentByLicenseIdWithJoin(id_trx_license);

            // An empty placeholder tied to the license keeps the Nota Dinas form bindable when no
            // such document is stored yet.
            if (model.NotaDinasDocumentUpload == null)
            {
                model.NotaDinasDocumentUpload = new MstDocUploadViewModel()
                {
                    id_trx_license = id_trx_license
                };
            }
            // Prefilled so the scan upload form carries the license id and the number set at the
            // print step.
            model.TrxLicenseUploadViewModel = new TrxLicenseUploadViewModel() { id_trx_license = id_trx_license, license_no = model.TrxLicenseViewModel.license_no };

            // ViewBag belongs to this controller instance, so values set here reach the view
            // returned by the calling action.
            ViewBag.DocUploadFileSize = MstParameterDAL.GetDataById("MAX_FILE_UPLOAD_SIZE").param_value;

            ViewBag.License_no = model.TrxLicenseViewModel.license_no;

            return model;
        }

        /// <summary>
        /// Builds the delivery email from the posted model and passes it to the email DAL; the
        /// recipient user is the one who created the license record.
        /// </summary>
        private MstEmailViewModel SendEmail(RPTKAApprovalFormViewModel model)
        {
            MstEmailViewModel email = new MstEmailViewModel();
            email.TrxLicense = model.TrxLicenseViewModel;
            email.Applicant = model.Applicant;
            email.MstUser = MstUserDAL.GetMstUserByUsername(model.TrxLicenseViewModel.created_by);
            // The certificate name is the lookup abbreviation of the license type.
            email.CertificateName = MstLookupDAL.GetLookupAbbrByIdLookup(model.TrxLicenseViewModel.id_license_type);
            // Both appSettings keys must be present, since ToString is called on the value that
            // AppSettings returns.
            email.SenderEmail = ConfigurationManager.AppSettings["SenderEmail"].ToString();
            email.ImagePath = ConfigurationManager.AppSettings["ImagePath"].ToString();
            // Delivery is done by the DAL; the returned model is not used by the caller.
            MstEmailDAL.DeliveredEmailRPTKAApproval(email);
            return email;
        }
    }
}
