/*
 * Drives an RPTKA license application from registration through a chain of approval steps. Each
 * step's GET loads the license through GetLicenseRPTKABySnAndId, sets ViewBag flags and an
 * activity name, and renders the shared Approval view. Each step's POST first advances the
 * external workflow through ServiceInterface.DoActionWorkflow. Only when that call returns "1"
 * does the POST write status changes, document checks and a notes row through one DbEntities
 * context. Register creates the draft license with its files, Revise replaces unsatisfied
 * documents using data its GET cached in TempData, and two helpers send emails after a successful
 * save.
 */
using PELDAREN.DAL;
using PELDAREN.Helpers;
using PELDAREN.Models;
using PELDAREN.ViewModels;
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Web;
using System.Web.Mvc;
using PELDAREN.Services;
using System.Configuration;
using System.IO;

namespace PELDAREN.Web.Controllers
{
    /// <summary>
    /// Approval POSTs redirect to Home on success, on an invalid model, or when the workflow call
    /// returns anything but "1". They redirect to Error/InternalError when the workflow call or
    /// SaveChanges throws. Only Register re-renders its own form on failure.
    /// </summary>
    public class RPTKAApplicantController : Controller
    {
        /// <summary>
        /// Read-only display of a license. The flags hide the upload status and note controls, no
        /// WFActions are set, and the model is tagged with the activity name "ACTV" before the
        /// Approval view renders it.
        /// </summary>
        [CustomAuthorizeAttribute]
        public ActionResult Views(string p_sn, string p_id_trx_license)
        {
            ViewBag.documentUploadStatus = false;
            ViewBag.UploadDocumentForm = true;
            ViewBag.documentUploadNote = false;
            ViewBag.CreateNote = false;
            ViewBag.ViewAcceptName = true;
            var model = GetLicenseRPTKABySnAndId(p_sn, p_id_trx_license);
            model.wf_activity_name = "ACTV";
            return View("Approval", model);
        }


        /// <summary>
        /// Prepares the registration form for one applicant and SOP type. The hierarchy row found
        /// for the SOP type supplies the license category and type, so GetDataBySopType must return
        /// a row or reading its fields throws. The required document list comes from the lookup for
        /// the same SOP type, and the POST indexes the posted copy of this list by file position.
        /// </summary>
        [CustomAuthorizeAttribute]
        public ActionResult Register(string id_applicant, string id_sop_type)
        {
            var TrxLisenceDParent = MstHierarchyLicenseDAL.GetDataBySopType(id_sop_type);

            RPTKARegisterFromViewModel model = new RPTKARegisterFromViewModel();
            // This key only goes to the view; the POST builds the license row under its own new
            // GUID.
            model.id_trx_license = Guid.NewGuid().ToString().ToUpper();
            model.id_applicant = id_applicant;
            model.id_license_category = TrxLisenceDParent.id_license_category;
            model.id_license_type = TrxLisenceDParent.id_license_type;
            model.id_sop_type = id_sop_type;
            model.id_sop_type_value = MstLookupDAL.GetLookupValueByIdLookup(id_sop_type);
            // The upload size limit is read from the parameter table on every render and handed to
            // the view through ViewBag.
            ViewBag.DocUploadFileSize = MstParameterDAL.GetDataById("MAX_FILE_UPLOAD_SIZE").param_value;
            model.Applicant = MstApplicantDAL.GetApplicantById(id_applicant);
            model.MstDocUploadViewModel = MstLookupDAL.GetDocListByLookupId(id_sop_type);

            // TempData keeps this model for the following request only.
            TempData["register_data"] = model;

            return View(model);
        }

        /// <summary>
        /// Creates the license as a new draft and stores each uploaded file as a document row,
        /// committing them all with a single SaveChanges. On an invalid model or a save error, the
        /// form is shown again with the posted model and the size limit.
        /// </summary>
        [CustomAuthorizeAttribute]
        [HttpPost]
        [ValidateAntiForgeryToken]
        [AcceptVerbsAttribute(HttpVerbs.Post)]
        public ActionResult Register(RPTKARegisterFromViewModel model)
        {
            if (ModelState.IsValid)
            {
                using (DbEntities db = new DbEntities())
                {
                    // A fresh GUID as 36 characters of uppercase hex with hyphens. Every document
                    // row below uses the same value, so those rows link to this license.
                    string idTrxLicense = Guid.NewGuid().ToString().ToUpper();

                    // Starts as an active draft with status NEW, no license number, and empty
                    // phone, hours and notes. Both the created and updated stamps are the current
                    // user and the local time.
                    db.t_trx_license.Add(new t_trx_license
                    {
                        id_trx_license = idTrxLicense,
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
                        updated_date = DateTime.Now,
                    });




                    // i is the position within Request.Files and also the index into the posted
                    // document list, so the nth file field fills the nth list entry. It advances
                    // even when the lookup gives null, which keeps positions aligned: with three
                    // fields where the second is null, entries 0 and 2 are filled.
                    int i = 0;
                    // Enumerating Request.Files yields form field names rather than files, so each
                    // name is looked up on the next line.
                    foreach (string fileName in Request.Files)
                    {
                        var file = Request.Files[fileName];
                        
                        if (file != null)
                        {
                            // Only the file name and the bytes come from the upload. The category,
                            // extension and size below are taken from the posted list entry as the
                            // form sent them.
                            model.MstDocUploadViewModel[i].doc_file_name = file.FileName;

                            using (var binaryReader = new BinaryReader(file.InputStream))
                            {
                                // ContentLength bytes are read in one call, so the whole file is
                                // held in memory before it goes into the row.
                                model.MstDocUploadViewModel[i].doc_file_data = binaryReader.ReadBytes(file.ContentLength);
                            }

                            db.t_trx_uploaded_document.Add(new t_trx_uploaded_document
                            {
                                id_trx_uploaded_doc = Guid.NewGuid().ToString().ToUpper(),
                                id_trx_license = idTrxLicense,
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
                                updated_date = DateTime.Now,
                            });
                        }
                        
                        i++;
                        
                    }


                    var message = "";
                    try
                    {

                        // One SaveChanges inserts the license and all its document rows together;
                        // if it throws, none of them are written.
                        db.SaveChanges();

                        return RedirectToAction("Index", "Home");

                    }
                    catch (Exception e)
                    {

                        // Adding the exception message makes ModelState invalid, so the check
                        // below shows the form again with this error.
                        message = e.Message.ToString();
                        ModelState.AddModelError("", message);
                    }
                }


            }
            if (!ModelState.IsValid)
            {
                // ViewBag does not carry over from the GET, so the size limit is loaded again
                // before re-rendering.
                ViewBag.DocUploadFileSize = MstParameterDAL.GetDataById("MAX_FILE_UPLOAD_SIZE").param_value;
                return View(model);
            }
            return RedirectToAction("Index", "Home");

        }



        #region "Action 01"
        /// <summary>
        /// First approval step. It shows the document checklist with uploads, a NotaDinas upload
        /// and an expiry date field. WFActions are requested with the approve and revise flags set
        /// and reject cleared.
        /// </summary>
        [CustomAuthorizeAttribute]
        public ActionResult ApprovalAct01(string p_sn, string p_id_trx_license)
        {
            ViewBag.UploadDocumentForm = true;
            ViewBag.UploadNotaDinas = true;
            ViewBag.ExpiredDate = true;
            ViewBag.WFActions = WorkflowAction.GetWFActions(true, false, true);

            var model = GetLicenseRPTKABySnAndId(p_sn, p_id_trx_license);

            model.wf_activity_name = "ACT01";

            return View("Approval", model);
        }


        /// <summary>
        /// Handles the first reviewer's decision. The workflow engine moves first. Only on "1" does
        /// this method record the expiry date, each document's satisfied flag and remark, an
        /// optional NotaDinas file and a notes row, then save. A revise also sets the license to
        /// REVISED and sends the revise email after the save.
        /// </summary>
        [ValidateAntiForgeryToken]
        [AcceptVerbsAttribute(HttpVerbs.Post)]
        [HttpPost]
        [CustomAuthorizeAttribute]
        public ActionResult ApprovalAct01(RPTKAApprovalFormViewModel model)
        {
            if (ModelState.IsValid)
            {

                // Only the name of the clicked submit button is posted, so normally one flag is
                // true; clicking the button named action_R gives false, false, true.
                var isApprove = Request.Form["action_Y"] != null ? true : false;
                var isReject = Request.Form["action_N"] != null ? true : false;
                var isRevise = Request.Form["action_R"] != null ? true : false;
                // The action handed to the workflow is the kode of the first entry GetWFActions
                // returns for these three flags; FirstOrDefault gives null if it returns none.
                var action = WorkflowAction.GetWFActions(isApprove, isReject, isRevise).Select(a => a.kode).FirstOrDefault();

                // status stays null unless revising, and the license status is written only inside
                // the isRevise branch below, so an approve leaves id_wf_status as it was.
                string status = null;
                if (isRevise)
                {
                    status = WorkflowStatus.REVISED;
                }


                var result = "0";
                try
                {
                    // The as-cast gives null instead of throwing when the session value is missing
                    // or is not a string. Any exception here sends the user to the error page
                    // before anything is written.
                    result = ServiceInterface.DoActionWorkflow(action, model.TrxWfViewModel.sn, Session["appCode"] as string);
                }
                catch (Exception e)
                {
                    return RedirectToAction("InternalError", "Error");
                }

                // Any answer other than "1" skips every database change and falls through to the
                // Home redirect.
                if (result == "1")
                {
                    using (DbEntities db = new DbEntities())
                    {
                        // FirstOrDefault returns null for an unknown id, and the license is used
                        // below without a check, so the posted id must exist.
                        var license = db.t_trx_license.Where(x => x.id_trx_license == model.TrxLicenseViewModel.id_trx_license).FirstOrDefault();


                        //USER YANG MENGOREKSI DOCUMENT 

                        if (isRevise)
                        {
                            license.id_wf_status = status;
                         license.updated_by = User.Identity.Name;
                        license.updated_date = DateTime.Now;
                        }
                         // The expiry date is overwritten on every decision in this step, revise
                         // included, with whatever the form posted.
                         license.lic_expired_date = model.TrxLicenseViewModel.lic_expired_date;
                        

                        var vaError = 0;
                        // The list comes from the DAL, not from this context, so each entry is
                        // fetched again from db below before it is changed; only that tracked copy
                        // is saved.
                        var listUploadedDocument = TrxUploadedDocumentDAL.GetListTrxUploadedDocumentByLicenseId(model.TrxLicenseViewModel.id_trx_license);
                        
                        
                        foreach (var doc in listUploadedDocument)
                        {

                            // Posted entries are matched by id_trx_uploaded_doc, so their order
                            // does not matter. A stored document with no posted entry gets the
                            // default value of is_satisfied and no remark.
                            var IsSatisfied = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).Select(a => a.is_satisfied).FirstOrDefault();
                            var RemarkDoc = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).Select(a => a.doc_remark).FirstOrDefault();
                            var UploadedDocumentResult = db.t_trx_uploaded_document.Where(x => x.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).FirstOrDefault();
                            UploadedDocumentResult.is_satisfied = IsSatisfied;
                            UploadedDocumentResult.updated_by = User.Identity.Name;
                            UploadedDocumentResult.updated_date = DateTime.Now;

                            // Null means no remark was posted, while an empty string still adds a
                            // row. Remarks are only appended, and earlier remark rows are left as
                            // they are.
                            if (RemarkDoc != null)
                            {
                                db.t_trx_uploaded_document_remarks.Add(new t_trx_uploaded_document_remarks
                                {
                                    id_trx_uploaded_doc_remarks = Guid.NewGuid().ToString().ToUpper(),
                                    id_trx_uploaded_doc = doc.id_trx_uploaded_doc,
                                    doc_remark = RemarkDoc,
                                    is_active = true,
                                    created_by = User.Identity.Name,
                                    created_date = DateTime.Now
                                });
                            }
                            vaError++;
                        }

                        // A new view model replaces whatever the binder filled in, so the
                        // NotaDinas entry is built only from the file posted under NotaDinas.File.
                        model.NotaDinasDocumentUpload = new MstDocUploadViewModel();
                        var file = Request.Files["NotaDinas.File"];
                        if (file != null)
                        {
                            model.NotaDinasDocumentUpload.doc_file_name = file.FileName;
                            using (var binaryReader = new BinaryReader(file.InputStream))
                            {
                                // Path.GetExtension keeps the leading dot, so "memo.pdf" gives
                                // ".pdf"; the extension is derived from the name here instead of
                                // being read from the form.
                                model.NotaDinasDocumentUpload.doc_file_extension = Path.GetExtension(model.NotaDinasDocumentUpload.doc_file_name);
                                model.NotaDinasDocumentUpload.doc_file_data = binaryReader.ReadBytes(file.ContentLength);
                            }

                            // Stored as another uploaded document of this license under the fixed
                            // category "UPL87", without setting is_satisfied.
                            db.t_trx_uploaded_document.Add(new t_trx_uploaded_document
                            {
                                id_trx_uploaded_doc = Guid.NewGuid().ToString().ToUpper(),
                                id_trx_license = license.id_trx_license,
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




                        // Every processed decision adds one notes row tied to the license and the
                        // workflow item's sn, even when Notes is empty.
                        db.t_trx_license_notes.Add(new t_trx_license_notes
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
                            updated_date = DateTime.Now,
                        });


                        try
                        {
                            // The revise email goes out only after the save succeeds. An exception
                            // from either the save or the email leads to the error page, and by
                            // then the workflow step has already been taken.
                            db.SaveChanges();
                            if (isRevise)
                            {
                                SendEmailRevise(model);
                            }

                        }
                        catch (Exception e)
                        {
                            return RedirectToAction("InternalError", "Error");
                        }

                    }
                }


            }
            return RedirectToAction("Index", "Home");
        }

        #endregion
        #region "Action 02"
        /// <summary>
        /// Second approval step. It shows the checklist, the NotaDinas uploaded earlier and the
        /// remark history, with WFActions requested for approve and revise.
        /// </summary>
        public ActionResult ApprovalAct02(string p_sn, string p_id_trx_license)
        {
            ViewBag.UploadDocumentForm = true;
            ViewBag.NotaDinasView = true;
            ViewBag.RemarkLog = true;
            ViewBag.WFActions = WorkflowAction.GetWFActions(true, false, true);

            var model = GetLicenseRPTKABySnAndId(p_sn, p_id_trx_license);
            model.wf_activity_name = "ACT02";

            return View("Approval", model);
        }
        /// <summary>
        /// Follows the first step's POST without the expiry date or the NotaDinas upload. The
        /// workflow moves first; on "1" the document flags, remarks and a notes row are saved, and
        /// a revise also sets REVISED and sends the revise email.
        /// </summary>
        [AcceptVerbsAttribute(HttpVerbs.Post)]
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult ApprovalAct02(RPTKAApprovalFormViewModel model)
        {
            if (ModelState.IsValid)
            {

                var isApprove = Request.Form["action_Y"] != null ? true : false;
                var isReject = Request.Form["action_N"] != null ? true : false;
                var isRevise = Request.Form["action_R"] != null ? true : false;
                var action = WorkflowAction.GetWFActions(isApprove, isReject, isRevise).Select(a => a.kode).FirstOrDefault();

                string status = null;
                if (isRevise)
                {
                    status = WorkflowStatus.REVISED;
                }


                var result = "0";
                try
                {
                    result = ServiceInterface.DoActionWorkflow(action, model.TrxWfViewModel.sn, Session["appCode"] as string);
                }
                catch (Exception e)
                {
                    return RedirectToAction("InternalError", "Error");
                }

                if (result == "1")
                {
                    using (DbEntities db = new DbEntities())
                    {
                        //USER YANG MENGOREKSI DOCUMENT 
                        if (isRevise)
                        {
                            // The license is loaded only when revising, so an approve changes no
                            // license fields in this step.
                            var license = db.t_trx_license.Where(x => x.id_trx_license == model.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                            license.id_wf_status = status;
                            license.updated_by = User.Identity.Name;
                            license.updated_date = DateTime.Now;

                        }
                        var vaError = 0;
                        var listUploadedDocument = TrxUploadedDocumentDAL.GetListTrxUploadedDocumentByLicenseId(model.TrxLicenseViewModel.id_trx_license);
                        
                        foreach (var doc in listUploadedDocument)
                        {

                            // Uses the same matching as the first step: by document id, falling
                            // back to defaults when the form sent no entry for a stored document.
                            var IsSatisfied = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).Select(a => a.is_satisfied).FirstOrDefault();
                            var RemarkDoc = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).Select(a => a.doc_remark).FirstOrDefault();
                            
                            
                            var UploadedDocumentResult = db.t_trx_uploaded_document.Where(x => x.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).FirstOrDefault();
                            UploadedDocumentResult.is_satisfied = IsSatisfied;
                            UploadedDocumentResult.updated_by = User.Identity.Name;
                            UploadedDocumentResult.updated_date = DateTime.Now;

                            if (RemarkDoc != null )
                            {
                                db.t_trx_uploaded_document_remarks.Add(new t_trx_uploaded_document_remarks
                                {
                                    id_trx_uploaded_doc_remarks = Guid.NewGuid().ToString().ToUpper(),
                                    id_trx_uploaded_doc = doc.id_trx_uploaded_doc,
                                    doc_remark = RemarkDoc,
                                    is_active = true,
                                    created_by = User.Identity.Name,
                                    created_date = DateTime.Now
                                });
                            }
                            vaError++;
                        }





                        db.t_trx_license_notes.Add(new t_trx_license_notes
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
                            updated_date = DateTime.Now,
                        });


                        try
                        {
                            db.SaveChanges();
                            if (isRevise)
                            {
                                SendEmailRevise(model);
                            }
                            
                        }
                        catch (Exception e)
                        {
                            return RedirectToAction("InternalError", "Error");
                        }

                    }
                }


            }
            return RedirectToAction("Index", "Home");
        }

        #endregion
        #region "Action 03"
        /// <summary>
        /// Third step offers approve and reject but not revise. The first returned action has its
        /// name changed to "Approved" before the list reaches the view.
        /// </summary>
        public ActionResult ApprovalAct03(string p_sn, string p_id_trx_license)
        {
            ViewBag.documentUploadStatus = false;
            ViewBag.UploadDocumentForm = true;
            ViewBag.NotaDinasView = true;
            ViewBag.documentUploadNote = false;
            ViewBag.RemarkLog = false;
            var WFActs = WorkflowAction.GetWFActions(true, true, false);
            WFActs[0].name = "Approved";
           
            ViewBag.WFActions = WFActs;
            var model = GetLicenseRPTKABySnAndId(p_sn, p_id_trx_license);
            model.wf_activity_name = "ACT03";

            return View("Approval", model);
        }


        /// <summary>
        /// Decision step with two outcomes. Reject sets REJECTED, while approve sets PRINT and
        /// stamps the issue date. Both also refresh the document flags, remarks and notes, and this
        /// step sends no email.
        /// </summary>
        [ValidateAntiForgeryToken]
        [AcceptVerbsAttribute(HttpVerbs.Post)]
        [HttpPost]
        public ActionResult ApprovalAct03(RPTKAApprovalFormViewModel model)
        {
            if (ModelState.IsValid)
            {
               

                var isApprove = Request.Form["action_Y"] != null ? true : false;
                var isReject = Request.Form["action_N"] != null ? true : false;
                var isRevise = Request.Form["action_R"] != null ? true : false;
                var action = WorkflowAction.GetWFActions(isApprove, isReject, isRevise).Select(a => a.kode).FirstOrDefault();

                // If neither reject nor approve was clicked, status stays null and is still
                // written to id_wf_status below.
                string status = null;
                if (isReject)
                {
                    status = WorkflowStatus.REJECTED;
                }
                else if (isApprove)
                {
                    status = WorkflowStatus.PRINT;
                }

                var result = "0";
                try
                {
                    result = ServiceInterface.DoActionWorkflow(action, model.TrxWfViewModel.sn, Session["appCode"] as string);
                }
                catch (Exception e)
                {
                    return RedirectToAction("InternalError", "Error");
                }

                if (result == "1")
                {
                    using (DbEntities db = new DbEntities())
                    {
                        var license = db.t_trx_license.Where(x => x.id_trx_license == model.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                        license.id_wf_status = status;
                        license.updated_by = User.Identity.Name;
                        license.updated_date = DateTime.Now;
                        // The issue date is the server's local time at approval; a rejection
                        // leaves it unchanged.
                        if (isApprove)
                        {
                            license.lic_issued_date = DateTime.Now;
                        }

                        var vaError = 0;
                        var listUploadedDocument = TrxUploadedDocumentDAL.GetListTrxUploadedDocumentByLicenseId(model.TrxLicenseViewModel.id_trx_license);
                        
                        foreach (var doc in listUploadedDocument)
                        {

                            var IsSatisfied = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).Select(a => a.is_satisfied).FirstOrDefault();
                            var RemarkDoc = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).Select(a => a.doc_remark).FirstOrDefault();

                            var UploadedDocumentResult = db.t_trx_uploaded_document.Where(x => x.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).FirstOrDefault();
                            UploadedDocumentResult.is_satisfied = IsSatisfied;
                            UploadedDocumentResult.updated_by = User.Identity.Name;
                            UploadedDocumentResult.updated_date = DateTime.Now;

                            if (RemarkDoc != null )
                            {
                                db.t_trx_uploaded_document_remarks.Add(new t_trx_uploaded_document_remarks
                                {
                                    id_trx_uploaded_doc_remarks = Guid.NewGuid().ToString().ToUpper(),
                                    id_trx_uploaded_doc = doc.id_trx_uploaded_doc,
                                    doc_remark = RemarkDoc,
                                    is_active = true,
                                    created_by = User.Identity.Name,
                                    created_date = DateTime.Now
                                });
                            }
                            vaError++;
                        }






                        db.t_trx_license_notes.Add(new t_trx_license_notes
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
                            updated_date = DateTime.Now,
                        });


                        try
                        {
                            db.SaveChanges();

                        }
                        catch (Exception e)
                        {
                            return RedirectToAction("InternalError", "Error");
                        }

                    }
                }


            }
            return RedirectToAction("Index", "Home");
        }

        #endregion
        #region "Action 04"

        /// <summary>
        /// Print step, showing the generate-license and expiry controls with only the print button
        /// from GetButtonPrint.
        /// </summary>
        public ActionResult ApprovalAct04(string p_sn, string p_id_trx_license)
        {
            ViewBag.documentUploadStatus = false;
            ViewBag.UploadDocumentForm = false;
            ViewBag.RemarkLog = true;
            ViewBag.GenerateLicense = true;
            ViewBag.ExpiredLicense = true;
            ViewBag.WFActions = WorkflowAction.GetButtonPrint();


            using (DbEntities db = new DbEntities())
            {
                // The stored procedure runs for this license with the flags true and false every
                // time this page is opened. It runs before the model is read, so the model sees
                // whatever it changes.
                db.sp_set_active_by_ishistory(p_id_trx_license, true, false);
            }

            var model = GetLicenseRPTKABySnAndId(p_sn, p_id_trx_license);
            model.wf_activity_name = "ACT04";

            return View("Approval", model);
        }


        /// <summary>
        /// Sends the fixed action "Y", so this step has no reject or revise. On success the license
        /// moves to SCAN, takes the posted expiry date, gets fresh update stamps and a notes row.
        /// </summary>
        [ValidateAntiForgeryToken]
        [AcceptVerbsAttribute(HttpVerbs.Post)]
        [HttpPost]
        public ActionResult ApprovalAct04(RPTKAApprovalFormViewModel model)
        {
            if (ModelState.IsValid)
            {

                var status = WorkflowStatus.SCAN;

                var result = "0";
                try
                {
                    result = ServiceInterface.DoActionWorkflow("Y", model.TrxWfViewModel.sn, Session["appCode"] as string);
                }
                catch (Exception e)
                {
                    return RedirectToAction("InternalError", "Error");
                }

                if (result == "1")
                {
                    using (DbEntities db = new DbEntities())
                    {
                        var license = db.t_trx_license.Where(x => x.id_trx_license == model.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                        license.id_wf_status = status;
                        license.lic_expired_date = model.TrxLicenseViewModel.lic_expired_date;

                        license.updated_by = User.Identity.Name;
                        license.updated_date = DateTime.Now;


                        db.t_trx_license_notes.Add(new t_trx_license_notes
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
                            updated_date = DateTime.Now,
                        });


                        try
                        {
                            db.SaveChanges();

                        }
                        catch (Exception e)
                        {
                            return RedirectToAction("InternalError", "Error");
                        }

                    }
                }


            }
            return RedirectToAction("Index", "Home");
        }

        #endregion
        #region "Action 05"
        /// <summary>
        /// Scan step, showing the upload field for the scanned license and only the finish button.
        /// </summary>
        public ActionResult ApprovalAct05(string p_sn, string p_id_trx_license)
        {
            ViewBag.UploadLicenseScan = true;
            ViewBag.documentUploadStatus = false;
            ViewBag.UploadDocumentForm = false;
            ViewBag.WFActions = WorkflowAction.GetButtonFinish();

            var model = GetLicenseRPTKABySnAndId(p_sn, p_id_trx_license);
            model.wf_activity_name = "ACT05";

            return View("Approval", model);
        }

        /// <summary>
        /// Completes the license. After the workflow accepts "Y", the status becomes FINISHED, a
        /// notes row and an optional scanned file are stored, and the completion email is sent.
        /// </summary>
        [ValidateAntiForgeryToken]
        [AcceptVerbsAttribute(HttpVerbs.Post)]
        [HttpPost]
        public ActionResult ApprovalAct05(RPTKAApprovalFormViewModel model)
        {
            if (ModelState.IsValid)
            {

                var status = WorkflowStatus.FINISHED;

                var result = "0";
                try
                {
                    result = ServiceInterface.DoActionWorkflow("Y", model.TrxWfViewModel.sn, Session["appCode"] as string);
                }
                catch (Exception e)
                {
                    return RedirectToAction("InternalError", "Error");
                }

                if (result == "1")
                {
                    using (DbEntities db = new DbEntities())
                    {
                        var license = db.t_trx_license.Where(x => x.id_trx_license == model.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                        license.id_wf_status = status;


                        db.t_trx_license_notes.Add(new t_trx_license_notes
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
                            updated_date = DateTime.Now,
                        });


                        // The scan is posted under the field TrxLicenseUploadViewModel.File. When
                        // that field is absent, no upload row is added and the step still
                        // finishes.
                        var file = Request.Files["TrxLicenseUploadViewModel.File"];
                        if (file != null)
                        {
                            model.TrxLicenseUploadViewModel.doc_file_name = file.FileName;

                            using (var binaryReader = new BinaryReader(file.InputStream))
                            {
                                model.TrxLicenseUploadViewModel.doc_file_data = binaryReader.ReadBytes(file.ContentLength);
                            }

                            // This table takes a Guid key rather than the uppercase string used
                            // elsewhere. Only the name and bytes come from the file; the extension
                            // and size come from the posted view model.
                            db.t_trx_license_upload.Add(new t_trx_license_upload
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
                            db.SaveChanges();
                            // Email is sent only after a successful save. If sending throws, the
                            // user lands on the error page even though the FINISHED status is
                            // already committed.
                            SendEmail(model);
                        }
                        catch (Exception e)
                        {
                            return RedirectToAction("InternalError", "Error");
                        }

                    }
                }


            }
            return RedirectToAction("Index", "Home");
        }
        #endregion
        #region "Action 06"
        /// <summary>
        /// Delivery step, showing the delivered button from GetButtonDelivered and enabling the
        /// CheckingRegNo flag.
        /// </summary>
        public ActionResult ApprovalAct06(string p_sn, string p_id_trx_license)
        {
            ViewBag.documentUploadStatus = false;
            ViewBag.UploadDocumentForm = false;
            ViewBag.WFActions = WorkflowAction.GetButtonDelivered();
            ViewBag.CheckingRegNo = true;

            var model = GetLicenseRPTKABySnAndId(p_sn, p_id_trx_license);
            model.wf_activity_name = "ACT06";

            return View("Approval", model);
        }

        /// <summary>
        /// Records the hand-over: status DELIVERED, the posted accepted_by and id_card_accepted
        /// values, new update stamps and a notes row.
        /// </summary>
        [ValidateAntiForgeryToken]
        [AcceptVerbsAttribute(HttpVerbs.Post)]
        [HttpPost]
        public ActionResult ApprovalAct06(RPTKAApprovalFormViewModel model)
        {
            if (ModelState.IsValid)
            {

                var status = WorkflowStatus.DELIVERED;

                var result = "0";
                try
                {
                    result = ServiceInterface.DoActionWorkflow("Y", model.TrxWfViewModel.sn, Session["appCode"] as string);
                }
                catch (Exception e)
                {
                    return RedirectToAction("InternalError", "Error");
                }

                if (result == "1")
                {
                    using (DbEntities db = new DbEntities())
                    {
                        var license = db.t_trx_license.Where(x => x.id_trx_license == model.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                        license.id_wf_status = status;

                        license.updated_by = User.Identity.Name;
                        license.updated_date = DateTime.Now;

                        license.accepted_by = model.TrxLicenseViewModel.accepted_by;
                        license.id_card_accepted = model.TrxLicenseViewModel.id_card_accepted;


                        db.t_trx_license_notes.Add(new t_trx_license_notes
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
                            updated_date = DateTime.Now,
                        });


                        try
                        {
                            db.SaveChanges();

                        }
                        catch (Exception e)
                        {
                            return RedirectToAction("InternalError", "Error");
                        }

                    }
                }


            }
            return RedirectToAction("Index", "Home");
        }
        #endregion
        /// <summary>
        /// Lets the user replace documents a reviewer marked unsatisfied. The loaded model is
        /// cached in TempData, so the POST reads the satisfied flags and the workflow sn from this
        /// data rather than from the form.
        /// </summary>
        [CustomAuthorizeAttribute]
        public ActionResult Revise(string p_sn, string p_id_trx_license)
        {
           
            var result = GetLicenseRPTKABySnAndId(p_sn, p_id_trx_license);
            result.wf_activity_name = "ACTR";
            ViewBag.DocUploadFileSize = MstParameterDAL.GetDataById("MAX_FILE_UPLOAD_SIZE").param_value;
            TempData["revise_data"] = result;
            return View("Revise", result);
        }

        /// <summary>
        /// Resubmits a revised application. It moves the workflow with "Y", sets INPROGRESS,
        /// replaces the stored file of each unsatisfied document that received a non-empty upload,
        /// and adds a notes row.
        /// </summary>
        [HttpPost]
        [CustomAuthorizeAttribute]
        [ValidateAntiForgeryToken]
        [AcceptVerbsAttribute(HttpVerbs.Post)]
        public ActionResult Revise(RPTKAApprovalFormViewModel model)
        {
            // TempData holds the GET's model for one following request. If it is gone, result is
            // null and its first use inside the try below throws, which leads to the error page.
            var result = TempData["revise_data"] as RPTKAApprovalFormViewModel;
            var status = WorkflowStatus.INPROGRESS;

            var wfresult = "0";
            try
            {
                // This step passes the user name as the third argument, whereas the approval steps
                // pass Session["appCode"].
                wfresult = ServiceInterface.DoActionWorkflow("Y", result.TrxWfViewModel.sn, User.Identity.Name);
            }
            catch (Exception e)
            {
                return RedirectToAction("InternalError", "Error");
            }

            if (wfresult == "1")
            {
               
                using (DbEntities db = new DbEntities())
                {
                    var license = db.t_trx_license.Where(x => x.id_trx_license == result.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                    license.id_wf_status = status;
                    license.updated_by = User.Identity.Name;
                    license.updated_date = DateTime.Now;

                    //Users Editing Document            
                    int i = 0;
                    // i runs alongside the foreach, so each posted entry is paired with the file
                    // field "[i].File"; the third entry reads "[2].File".
                    foreach (var doc in model.MstDocUploadViewModel)
                    {
                        // The satisfied flag comes from the cached GET data, matched by document
                        // id, so a changed flag in the form has no effect. Documents already
                        // satisfied are skipped entirely.
                        var OldUploadedDocument = result.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == model.MstDocUploadViewModel[i].id_trx_uploaded_doc).FirstOrDefault();
                        if (OldUploadedDocument.is_satisfied == false)
                        {
                            var file = Request.Files["[" + i + "].File"];
                            // An empty file input arrives with ContentLength 0 and is ignored, so
                            // the previously stored file stays in place.
                            if (file != null && file.ContentLength > 0)
                            {
                                model.MstDocUploadViewModel[i].file_name = file.FileName;
                                using (var binaryReader = new BinaryReader(file.InputStream))
                                {
                                    model.MstDocUploadViewModel[i].doc_file_data = binaryReader.ReadBytes(file.ContentLength);
                                    model.MstDocUploadViewModel[i].doc_file_size = file.ContentLength;
                                }
                                
                            }

                            // The stored row is read again in this context and stamped with the
                            // current user and time, even when no new file came.
                            var TrxsUploadedDocResult = db.t_trx_uploaded_document.Where(x => x.id_trx_uploaded_doc == OldUploadedDocument.id_trx_uploaded_doc).FirstOrDefault();
                            TrxsUploadedDocResult.updated_by = User.Identity.Name;
                            TrxsUploadedDocResult.updated_date = DateTime.Now;


                            // Name, extension, data and size are replaced together only when a new
                            // file arrived; the size is the byte count read above.
                            if (file != null && file.ContentLength > 0)
                            {
                                TrxsUploadedDocResult.doc_file_name = model.MstDocUploadViewModel[i].doc_file_name;
                                TrxsUploadedDocResult.doc_file_extension = model.MstDocUploadViewModel[i].doc_file_extension;
                                TrxsUploadedDocResult.doc_file_data = model.MstDocUploadViewModel[i].doc_file_data;
                                TrxsUploadedDocResult.doc_file_size = model.MstDocUploadViewModel[i].doc_file_size;
                            }
                        }
                        i++;
                    }

                    // The note is tied to the license id and sn from the cached data, while its
                    // text is the posted Notes.
                    db.t_trx_license_notes.Add(new t_trx_license_notes
                    {

                        id_trx_lic_notes = Guid.NewGuid().ToString().ToUpper(),
                        id_trx_license = result.TrxLicenseViewModel.id_trx_license,
                        wf_sn = result.TrxWfViewModel.sn,
                        notes = model.Notes,
                        is_draft = false,
                        is_active = true,
                        created_by = User.Identity.Name,
                        created_date = DateTime.Now,
                        updated_by = User.Identity.Name,
                        updated_date = DateTime.Now,
                    });

                    var message = "";
                    try
                    {
                        db.SaveChanges();                        
                    }
                    catch (Exception e)
                    {

                        // The message stays in this local variable; the user only sees the error
                        // page.
                        message = e.Message;
                        return RedirectToAction("InternalError", "Error");
                    }
                }
            }


            return RedirectToAction("Index", "Home");
        }

        /// <summary>
        /// Assembles the approval view model for one license and one workflow item from separate
        /// DAL queries. The license must exist, because its SOP type, applicant and license number
        /// are read right after it is loaded. A missing NotaDinas document is replaced by an empty
        /// entry that carries the license id, so the view always has one to bind.
        /// ViewBag.License_no is set as a side effect for the view rendered by the calling action.
        /// </summary>
        private RPTKAApprovalFormViewModel GetLicenseRPTKABySnAndId(string sn, string id_trx_license)
        {

            RPTKAApprovalFormViewModel result = new RPTKAApprovalFormViewModel();
            result.TrxLicenseViewModel = TrxLicenseDAL.GetTrxLicenseById(id_trx_license);
            result.id_sop_type_value = MstLookupDAL.GetLookupValueByIdLookup(result.TrxLicenseViewModel.id_sop_type);
            result.Applicant = MstApplicantDAL.GetApplicantById(result.TrxLicenseViewModel.id_applicant);
            result.TrxLicenseNotesViewModel = TrxLicenseNotesDAL.GetListTrxLicenseNotesByLicenseId(id_trx_license);
            result.TrxWfViewModel = TrxWfDAL.GetTrxWfBySn(sn);

            result.MstDocUploadViewModel = TrxUploadedDocumentDAL.GetListTrxUploadedDocumentByLicenseIdWithJoin(id_trx_license);
            result.NotaDinasDocumentUpload = TrxUploadedDocumentDAL.GetTrxUploadedDocumentByLicenseIdWithJoin(id_trx_license);
           
            if (result.NotaDinasDocumentUpload == null)
            {
                result.NotaDinasDocumentUpload = new MstDocUploadViewModel() { id_trx_license = id_trx_license };
            }

            result.TrxLicenseUploadViewModel = new TrxLicenseUploadViewModel() { id_trx_license = id_trx_license, license_no = result.TrxLicenseViewModel.license_no };


            ViewBag.License_no = result.TrxLicenseViewModel.license_no;

            return result;
        }

        /// <summary>
        /// Builds and sends the completion email. The recipient user is the one named in the
        /// license's created_by, the certificate name is the lookup abbreviation of the license
        /// type, and PdfPath is an absolute link to the PDF report because a scheme is passed to
        /// Url.Action. A missing SenderEmail or ImagePath app setting makes ToString throw into the
        /// caller's catch.
        /// </summary>
        private MstEmailViewModel SendEmail(RPTKAApprovalFormViewModel model)
        {
            MstEmailViewModel email = new MstEmailViewModel();
            email.TrxLicense = model.TrxLicenseViewModel;
            email.Applicant = model.Applicant;
            email.MstUser = MstUserDAL.GetMstUserByUsername(model.TrxLicenseViewModel.created_by);
            email.CertificateName = MstLookupDAL.GetLookupAbbrByIdLookup(model.TrxLicenseViewModel.id_license_type);

            email.SenderEmail = ConfigurationManager.AppSettings["SenderEmail"].ToString();
            email.ImagePath = ConfigurationManager.AppSettings["ImagePath"].ToString();
            email.PdfPath = Url.Action("GetPDFReport", "Reports", new { id_trx_license = model.TrxLicenseViewModel.id_trx_license }, Request.Url.Scheme).ToString();

            MstEmailDAL.DeliveredEmailToUser(email);

            return email;
        }

        /// <summary>
        /// Works like SendEmail, but also attaches the document list the DAL returns for the revise
        /// email and a login link, and sends through RevisedEmailToUser.
        /// </summary>
        private MstEmailViewModel SendEmailRevise(RPTKAApprovalFormViewModel model)
        {
            MstEmailViewModel email = new MstEmailViewModel();
            email.TrxLicense = model.TrxLicenseViewModel;
            email.Applicant = model.Applicant;
            email.MstDocUploadViewModel = TrxUploadedDocumentDAL.GetDocUploadForEmailRevaise(email.TrxLicense.id_trx_license);
            email.MstUser = MstUserDAL.GetMstUserByUsername(model.TrxLicenseViewModel.created_by);
            email.CertificateName = MstLookupDAL.GetLookupAbbrByIdLookup(model.TrxLicenseViewModel.id_license_type);

            email.SenderEmail = ConfigurationManager.AppSettings["SenderEmail"].ToString();
            email.ImagePath = ConfigurationManager.AppSettings["ImagePath"].ToString();
            email.PdfPath = Url.Action("GetPDFReport", "Reports", new { id_trx_license = model.TrxLicenseViewModel.id_trx_license }, Request.Url.Scheme).ToString();
            // Absolute URL of Account/Login in the current request's scheme, so a page served over
            // https links with https.
            email.UrlPath = Url.Action("Login", "Account", null , Request.Url.Scheme);
            MstEmailDAL.RevisedEmailToUser(email);

            return email;
        }
    }
}
