/*
 * Runs a Letter of Authorization application through an external workflow, from the applicant's
 * submission to final delivery. Register and Renewal create a NEW draft t_trx_license row with a
 * history link to an earlier license and one uploaded-document row per posted file. Each
 * role-gated GET stage (ACTV, ACT01–ACT06, ACTR) builds the same view model through
 * GetLicenseLOABySnAndId and sets ViewBag flags for its view. Each stage POST first calls
 * ServiceInterface.DoActionWorkflow and changes the database only when that call returns "1".
 * Those changes are license status, document review flags, remarks and a note, all committed by
 * one SaveChanges. The status moves through REVISED, PRINT or REJECTED, SCAN, FINISHED, DELIVERED
 * and INPROGRESS, with emails sent after the ACT05 save and after revise saves at ACT01 and ACT02.
 */
using System;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using PELDAREN.DAL;
using PELDAREN.Helpers;
using PELDAREN.ViewModels;
using PELDAREN.Services;
using PELDAREN.Models;
using System.Configuration;
using System.Data.Entity;

namespace PELDAREN.Web.Controllers
{
    /// <summary>
    /// Letter of Authorization pilot controller
    /// </summary>
    public class LOAApplicantController : Controller
    {
        #region LOAApproval

        #region ACTV
        /// <summary>
        /// ACTV is done when WfSn value is null, wf_activity_id from wf table value is null, and wf_status value equal 'NEW'.
        /// The user that in ACTV can do action: submit to ACT01
        /// </summary>
        /// <param name="p_sn">parameter to get TrxWfViewModel data</param>
        /// <param name="p_id_trx_license">parameter to get Trx License Letter of Authorization</param>
        /// <returns>Trx License Letter of Authorization</returns>
        [CustomAuthorize(Roles = "ACTV")]
        public ActionResult Views(string p_sn, string p_id_trx_license)
        {
            // ViewBag about Documentation
            ViewBag.documentUploadStatus = false;
            // These ViewBag values reach the Approval view alongside the model; at ACTV the upload
            // form and accept name are switched on while upload status, note and note creation are
            // switched off.
            ViewBag.UploadDocumentForm = true;
            ViewBag.documentUploadNote = false;
            ViewBag.CreateNote = false;       
            ViewBag.ViewAcceptName = true;

            // The shared loader fills license, applicant, history, notes, workflow item and
            // documents from the serial number and license id, so every stage view gets the same
            // model shape.
            LOAApprovalViewModel result = GetLicenseLOABySnAndId(p_sn, p_id_trx_license);

            // The loader leaves wf_activity_name unset, so each stage action stamps its own
            // activity code after loading; the view gets the step only from this field.
            result.wf_activity_name = "ACTV";

            // Every approval stage renders the one "Approval" view instead of a view named after
            // the action; what differs between stages is only the ViewBag flags and
            // wf_activity_name.
            return View("Approval", result);
        }
        #endregion

        #region Register
        /// <summary>
        /// Form register for renew letter of authorization (LOA02 / LOA03 / LOA04)
        /// </summary>
        /// <param name="id_applicant">Applicant Id</param>
        /// <param name="id_sop_type">SOP Type Id</param>
        /// <returns>View register for renew letter of authorization</returns>
        [CustomAuthorize]
        public ActionResult Register(string id_applicant, string id_sop_type)
        {
            // Jika Authorized maka muncul halaman form Register
            var result = new LOARegisterFormViewModel();

            // The hierarchy row is looked up from the SOP type alone and supplies the license
            // category and type, which the form carries back so the POST can store them on the new
            // license row.
            var dataHierarchy = MstHierarchyLicenseDAL.GetDataBySopType(id_sop_type);

            // The applicant id comes straight from the query string and is echoed into the form,
            // where the POST reads it back as model.id_applicant.
            result.id_applicant = id_applicant;
            result.id_license_category = dataHierarchy.id_license_category;
            result.id_license_type = dataHierarchy.id_license_type;
            result.id_sop_type = id_sop_type;
            // id_sop_type_value is the display text of the SOP type lookup, shown on the form next
            // to the raw id.
            result.id_sop_type_value = MstLookupDAL.GetLookupValueByIdLookup(id_sop_type);
            result.Applicant = MstApplicantDAL.GetApplicantById(id_applicant);

            // The maximum upload size is read from the parameter table as its stored param_value
            // and passed to the view through ViewBag, not through the model.
            ViewBag.DocUploadFileSize = MstParameterDAL.GetDataById("MAX_FILE_UPLOAD_SIZE").param_value;
            // This document list sets which document categories the form asks for, and its order
            // matters: the POST pairs the n-th posted file with the n-th entry of this list.
            result.MstDocUploadViewModel = MstLookupDAL.GetDocListByLookupId(id_sop_type);
            // Finds the applicant's latest earlier license for this SOP type and license type; the
            // POST stores its id as id_trx_license_old in the history row.
            result.LastTrxLicenseViewModel = TrxLicenseDAL.GetTheLastMstLicenseToTrxByIdLicenseTypeAndIdApplicant(id_sop_type, result.id_license_type, id_applicant);

            // When no earlier license exists the form is never shown; the applicant is sent home
            // instead.
            if (result.LastTrxLicenseViewModel == null)
            {
                return RedirectToAction("Index", "Home");
            }
            else
            {
                return View(result);
            }
        }

        /// <summary>
        /// Form register to save data
        /// </summary>
        /// <param name="model">LOARegisterFormViewModel data for save</param>
        /// <returns>Redirect to page Home/Index if form register is saved</returns>
        [HttpPost]
        [AcceptVerbs(HttpVerbs.Post)]
        [ValidateAntiForgeryToken]
        [CustomAuthorize]
        public ActionResult Register(LOARegisterFormViewModel model)
        {
            // An invalid model skips every insert and falls through to the same Home/Index
            // redirect used on success, so the caller sees no difference.
            if (ModelState.IsValid)
            {
                // All rows added below are tracked by this one context and written by the single
                // SaveChanges further down, so license, history and documents are stored together
                // or not at all.
                using (DbEntities db = new DbEntities())
                {
                    // Process to create License for Renew LOA 
                    string trxLicenseId = Guid.NewGuid().ToString().ToUpper();

                    // The new license gets an upper-case GUID string key, status NEW and is_draft
                    // true, with license_no null, an empty radio phone number and zero flying
                    // hours; the next insert links it to model.LastTrxLicenseViewModel, which the
                    // form must post back.
                    db.t_trx_license.Add(new t_trx_license()
                    {
                        id_trx_license = trxLicenseId,
                        id_license_category = model.id_license_category,
                        id_license_type = model.id_license_type,
                        id_sop_type = model.id_sop_type,
                        id_applicant = model.id_applicant,
                        radio_phone_no = "",
                        total_flying_hours = 0,
                        license_no = null,
                        notes = "Letter Of Authorization",
                        id_wf_status = WorkflowStatus.NEW,
                        is_draft = true,
                        is_active = true,
                        created_by = User.Identity.Name,
                        created_date = DateTime.Now,
                        updated_by = User.Identity.Name,
                        updated_date = DateTime.Now
                    });

                    // Process to log TrxLicenseHistory
                    db.t_trx_license_his.Add(new t_trx_license_his()
                    {
                        id_trx_license_his = Guid.NewGuid(),
                        id_trx_license = trxLicenseId,
                        id_trx_license_old = model.LastTrxLicenseViewModel.id_trx_license,
                        is_active = true,
                        created_by = User.Identity.Name,
                        created_date = DateTime.Now,
                        updated_by = User.Identity.Name,
                        updated_date = DateTime.Now,
                    });

                    // Process to upload documents
                    var numDoc = 0;

                    // Enumerating Request.Files yields the posted field names in order, and numDoc
                    // walks model.MstDocUploadViewModel in step. With three file fields, they fill
                    // entries 0, 1 and 2, so the form needs exactly one file field per listed
                    // document, in list order.
                    foreach (string fileName in Request.Files)
                    {
                        // The file is fetched by the field name just enumerated, so it matches
                        // whatever the form named that field.
                        HttpPostedFileBase file = Request.Files[fileName];

                        // When the field resolves to null, the file-reading block is skipped, but
                        // a document row is still added below from whatever the model entry
                        // already holds.
                        if (file != null)
                        {
                            // The file name is stored as the browser sent it.
                            model.MstDocUploadViewModel[numDoc].doc_file_name = file.FileName;
                            using (var binaryReader = new BinaryReader(file.InputStream))
                            {
                                // The extension is taken from the client file name, dot included,
                                // so "scan.pdf" gives ".pdf".
                                model.MstDocUploadViewModel[numDoc].doc_file_extension = Path.GetExtension(model.MstDocUploadViewModel[numDoc].doc_file_name);
                                // ReadBytes with ContentLength loads the whole upload into memory;
                                // the bytes are stored in the database row, not on disk.
                                model.MstDocUploadViewModel[numDoc].doc_file_data = binaryReader.ReadBytes(file.ContentLength);
                            }
                        }

                        // Each document row points at the new license and copies its category and
                        // file data from the model entry. doc_file_size comes from the posted
                        // model rather than from file.ContentLength, and is_satisfied starts null
                        // so no review result is recorded yet.
                        db.t_trx_uploaded_document.Add(new t_trx_uploaded_document()
                        {
                            id_trx_uploaded_doc = Guid.NewGuid().ToString().ToUpper(),
                            id_trx_license = trxLicenseId,
                            id_doc_category = model.MstDocUploadViewModel[numDoc].id_doc_category,
                            doc_file_name = model.MstDocUploadViewModel[numDoc].doc_file_name,
                            doc_file_extension = model.MstDocUploadViewModel[numDoc].doc_file_extension,
                            doc_file_data = model.MstDocUploadViewModel[numDoc].doc_file_data,
                            doc_file_size = model.MstDocUploadViewModel[numDoc].doc_file_size,
                            is_satisfied = null,
                            is_active = true,
                            created_by = User.Identity.Name,
                            created_date = DateTime.Now,
                            updated_by = User.Identity.Name,
                            updated_date = DateTime.Now
                        });
                        // numDoc advances for every field, even a null one, which keeps the
                        // file-to-entry pairing positional.
                        numDoc++;
                    }

                    try
                    {
                        // This one call inserts the license, its history row and every document
                        // row together.
                        db.SaveChanges();
                        // Success redirects home; no workflow call is made here, so the workflow
                        // item that ACTV later loads by serial number is not started by this
                        // action.
                        return RedirectToAction("Index", "Home");
                    }
                    catch (Exception ex)
                    {
                        // Jika terjadi error maka akan generate Http Status Code 404 (Not Found)
                        return HttpNotFound();
                    }
                }
            }
            // Reached only when model validation failed.
            return RedirectToAction("Index", "Home");
        }
        #endregion

        #region ACT01
        /// <summary>
        /// Get data Letter Of Authorization by id trx license
        /// </summary>
        /// <param name="sn">Workflow serial number</param>
        /// <param name="id_trx_license">trx license LOA id</param>
        /// <returns>LOAApprovalViewModel data by id_trx_license LOA</returns>
        private LOAApprovalViewModel GetLicenseLOABySnAndId(string sn, string id_trx_license)
        {
            // Builds the model shared by every stage view; it is also the reason those views need
            // both a serial number and a license id.
            var result = new LOAApprovalViewModel();

            // The license must be loaded first, because the SOP type lookup and applicant lookup
            // below take their keys from it.
            result.TrxLicenseViewModel = TrxLicenseDAL.GetTrxLicenseById(id_trx_license);
            result.id_sop_type_value = MstLookupDAL.GetLookupValueByIdLookup(result.TrxLicenseViewModel.id_sop_type);
            // History rows for this license let the view reach the earlier license that Register
            // or Renewal linked it to.
            result.TrxLicenseHisViewModel = TrxLicenseHisDAL.GetDataByIdTrxLicense(id_trx_license);
            result.Applicant = MstApplicantDAL.GetApplicantById(result.TrxLicenseViewModel.id_applicant);
            // The notes list holds the t_trx_license_notes rows that each stage POST appends, one
            // per action taken.
            result.TrxLicenseNotesViewModel = TrxLicenseNotesDAL.GetListTrxLicenseNotesByLicenseId(id_trx_license);
            // The workflow item comes from the serial number; its sn is posted back and passed to
            // DoActionWorkflow by the stage POSTs.
            result.TrxWfViewModel = TrxWfDAL.GetTrxWfBySn(sn);
            // The license's uploaded documents fill MstDocUploadViewModel, the list that review
            // POSTs read is_satisfied and doc_remark from and that revise POSTs walk by position.
            result.MstDocUploadViewModel = TrxUploadedDocumentDAL.GetListTrxUploadedDocumentByLicenseIdWithJoin(id_trx_license);

            // The loader writes to this controller's ViewBag as a side effect, so it only works
            // when called from an action here before the view is returned.
            ViewBag.DocUploadFileSize = MstParameterDAL.GetDataById("MAX_FILE_UPLOAD_SIZE").param_value;
            // A license-upload model is prepared with the license id and number; ACT05 POST reads
            // its file from the field named "TrxLicenseUploadViewModel.File".
            result.TrxLicenseUploadViewModel = new TrxLicenseUploadViewModel { id_trx_license = id_trx_license, license_no = result.TrxLicenseViewModel.license_no };
            // The license number is exposed through ViewBag as well as through the model.
            ViewBag.License_no = result.TrxLicenseViewModel.license_no;
            
            // The caller still has to set wf_activity_name.
            return result;
        }
        
        /// <summary>
        /// ACT01 is done for previous activity = ACTV.
        /// The user that in ACT01 can do action: 
        ///     1.YES = ACT02, 
        ///     2.NO = WF close/reject.
        ///     3.REVISE = ACTR 
        /// </summary>        
        /// <param name="p_sn">parameter to get TrxWfViewModel data</param>
        /// <param name="p_id_trx_license">parameter to get Trx License Letter of Authorization</param>
        /// <returns>View from LOA Approval</returns>
        [CustomAuthorize(Roles = "ACT01")]
        public ActionResult ApprovalAct01(string p_sn, string p_id_trx_license)
        {
            // ViewBag about Documentation
            ViewBag.Logs = true;
            // ACT01 shows the activity log and the upload form.
            ViewBag.UploadDocumentForm = true;

            // ViewBag about WorkflowStatus
            ViewBag.WFActions = WorkflowAction.GetWFActions(true, false, true);

            // The action list above is built with flags in the order the POST uses (yes, no,
            // revise), so this page offers yes and revise but not no.
            var result = GetLicenseLOABySnAndId(p_sn, p_id_trx_license);

            // The activity code is set after loading because the loader leaves it empty.
            result.wf_activity_name = "ACT01";

            // Same shared view as every other stage.
            return View("Approval", result);
        }
        #endregion

        #region ACT01-POST
        /// <summary>
        /// To do WF Action YES / NO / REVISE
        /// - IF YES = go to ACT02 (Waiting Finance Approval)
        /// - IF NO = Rejected 
        /// - IF REVISE = revise to applicant
        /// </summary>
        /// <param name="model">LOAApprovalViewModel</param>
        /// <returns>view home</returns>
        [CustomAuthorize(Roles = "ACT01")]
        [HttpPost]
        [AcceptVerbs(HttpVerbs.Post)]
        [ValidateAntiForgeryToken]
        public ActionResult ApprovalAct01(LOAApprovalViewModel model)
        {
            // An invalid model skips both the workflow call and all saving, yet still redirects
            // home.
            if (ModelState.IsValid)
            {
                // A browser posts only the name of the submit button that was clicked, so the one
                // non-null action_Y, action_N or action_R key tells which action was chosen.
                bool formYes = Request.Form["action_Y"] != null ? true : false;
                bool formNo = Request.Form["action_N"] != null ? true : false;
                bool formRevise = Request.Form["action_R"] != null ? true : false;

                // DoActionWF
                var wfAction = WorkflowAction.GetWFActions(formYes, formNo, formRevise).Select(a => a.kode).FirstOrDefault();

                // Only revise sets a status here; yes and no leave it null, and the license row is
                // then not touched at all, because its update is also guarded by formRevise.
                var status = default(string);
                if(formRevise)
                {
                    status = WorkflowStatus.REVISED;
                }

                // Starts as "0" so that only an explicit "1" from the workflow service unlocks the
                // database updates; any other reply skips them and still redirects home.
                string result = "0";
                try
                {
                    // The workflow is advanced before any local change is made. appCode is read
                    // from session with "as", which yields null when the key is missing or holds a
                    // non-string.
                    result = ServiceInterface.DoActionWorkflow(wfAction, model.TrxWfViewModel.sn, Session["appCode"] as string);
                }
                catch (Exception)
                {
                    // Any exception from the workflow service ends the request at
                    // Error/InternalError with nothing saved locally.
                    return RedirectToAction("InternalError", "Error");
                }

                // Only after the workflow step succeeded are license, documents and notes changed.
                if (result == "1")
                {
                    // Jika saat DoActionWorkflow sukses, maka update WF status + Revise Document
                    using (DbEntities db = new DbEntities())
                    {
                        // Update Revise Status to License
                        if (formRevise)
                        {
                            // The license row is fetched into the context so that the status
                            // change below is saved by SaveChanges.
                            var trxLicense = db.t_trx_license.Where(x => x.id_trx_license == model.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                            // Marks the license REVISED so that the revise pages can later pick it
                            // up and set it back to INPROGRESS.
                            trxLicense.id_wf_status = status;
                            trxLicense.updated_by = User.Identity.Name;
                            trxLicense.updated_date = DateTime.Now;
                        }

                        // Update Revise Status to Document by id TrxLicense
                        var trxUploadedDocList = TrxUploadedDocumentDAL.GetListTrxUploadedDocumentByLicenseId(model.TrxLicenseViewModel.id_trx_license);

                        var idx = 0;
                        // The loop walks the documents stored for this license, not the posted
                        // list, and looks up each one's posted review values by id; documents
                        // missing from the post take the default of FirstOrDefault.
                        foreach (TrxUploadedDocumentViewModel doc in trxUploadedDocList)
                        {
                            // The reviewer's satisfied flag for this document is taken from the
                            // posted entry with the same id.
                            var isSatisfiedValue = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).Select(a => a.is_satisfied).FirstOrDefault();
                            // The remark goes through a separate lookup with the same id match.
                            var isDocRemark = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).Select(a => a.doc_remark).FirstOrDefault();

                            // Each document row is loaded as a tracked entity so the flag and
                            // audit fields set below are written on save.
                            var tud = db.t_trx_uploaded_document.Where(x => x.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).FirstOrDefault();
                            // The flag is overwritten on every review POST, so the latest
                            // reviewer's choice replaces any earlier one; revise actions later
                            // replace only documents whose flag is false.
                            tud.is_satisfied = isSatisfiedValue;
                            tud.updated_by = User.Identity.Name;
                            tud.updated_date = DateTime.Now;

                            // A remark row is added whenever the posted remark is not null, an
                            // empty string included. Remarks are appended, never updated, so they
                            // build up as a log per document.
                            if(isDocRemark != null)
                            {
                                db.t_trx_uploaded_document_remarks.Add(new t_trx_uploaded_document_remarks()
                                {
                                    id_trx_uploaded_doc_remarks = Guid.NewGuid().ToString().ToUpper(),
                                    id_trx_uploaded_doc = doc.id_trx_uploaded_doc,
                                    doc_remark = isDocRemark,
                                    is_active = true,
                                    created_by = User.Identity.Name,
                                    created_date = DateTime.Now,
                                });
                            }
                            
                            idx++;
                        }

                        // Save Notes
                        db.t_trx_license_notes.Add(new t_trx_license_notes()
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

                        // One SaveChanges commits the status, every document flag, the remarks and
                        // the note together.
                        try
                        {
                            // The email is sent only after the save succeeds, and only for revise.
                            db.SaveChanges();
                            // SendEmailRevise runs after the save so that its document query sees
                            // the flags just stored. Because it is inside the same try, an
                            // exception while sending also returns HttpNotFound even though the
                            // data is already committed.
                            if (formRevise)
                            {
                                // kirim email revaise
                                SendEmailRevise(model);
                            }
                        }
                        catch (Exception ex)
                        {
                            // Jika terjadi error maka akan generate Http Status Code 404 (Not Found)
                            return HttpNotFound();
                        }
                    }
                }
            }
            // Every path that does not return earlier ends here: invalid model, non-"1" workflow
            // reply, or successful save.
            return RedirectToAction("Index", "Home");
        }
        #endregion

        #region ACT02
        /// <summary>
        /// ACT02 is done for previous activity = ACT01.
        /// The user that in ACT02 can do action: 
        ///     1.YES = ACT03, 
        ///     2.NO = WF close/reject.
        ///     3.REVISE = ACTR 
        /// </summary>        
        /// <param name="p_sn">parameter to get TrxWfViewModel data</param>
        /// <param name="p_id_trx_license">parameter to get Trx License Letter of Authorization</param>
        /// <returns>View from LOA Approval</returns>
        [CustomAuthorize(Roles = "ACT02")]
        public ActionResult ApprovalAct02(string p_sn, string p_id_trx_license)
        {
            // ViewBag about Documentation
            ViewBag.Logs = true;
            // ACT02 shows the log and upload form like ACT01, and also turns on the remark log.
            ViewBag.UploadDocumentForm = true;
            // RemarkLog lets this stage see the document remarks that ACT01 appended.
            ViewBag.RemarkLog = true;

            // ViewBag about WorkflowStatus
            ViewBag.WFActions = WorkflowAction.GetWFActions(true, false, true);

            // Same yes and revise buttons as ACT01, loaded through the same shared helper.
            var result = GetLicenseLOABySnAndId(p_sn, p_id_trx_license);

            // The activity code tells the shared view that this is the second stage.
            result.wf_activity_name = "ACT02";

            return View("Approval", result);
        }
        #endregion

        #region ACT02-POST
        /// <summary>
        /// To do WF Action YES / NO / REVISE
        /// - IF YES = ACT03 (ATS waiting Approval)
        /// - IF NO = Rejected 
        /// - IF REVISE = revise to applicant
        /// </summary>
        /// <param name="model">LOAApprovalViewModel</param>
        /// <returns>view home</returns>
        [CustomAuthorize(Roles = "ACT02")]
        [HttpPost]
        [AcceptVerbs(HttpVerbs.Post)]
        [ValidateAntiForgeryToken]
        public ActionResult ApprovalAct02(LOAApprovalViewModel model)
        {
            // The ACT02 POST follows the same sequence as ACT01's: read the clicked button, call
            // the workflow service, then on "1" update status, documents, remarks and notes.
            if (ModelState.IsValid)
            {
                // The clicked button is detected by which form key is present, as at ACT01.
                bool formYes = Request.Form["action_Y"] != null ? true : false;
                bool formNo = Request.Form["action_N"] != null ? true : false;
                bool formRevise = Request.Form["action_R"] != null ? true : false;

                // DoActionWF
                var wfAction = WorkflowAction.GetWFActions(formYes, formNo, formRevise).Select(a => a.kode).FirstOrDefault();

                // As at ACT01, only revise sets a status; yes and no leave the license row
                // unchanged.
                var status = default(string);
                if (formRevise)
                {
                    status = WorkflowStatus.REVISED;
                }

                string result = "0";
                try
                {
                    // The workflow call runs before any local change and uses the session appCode.
                    result = ServiceInterface.DoActionWorkflow(wfAction, model.TrxWfViewModel.sn, Session["appCode"] as string);
                }
                catch (Exception)
                {
                    // A workflow exception ends the request without local changes.
                    return RedirectToAction("InternalError", "Error");
                }

                // Local updates run only for a "1" reply.
                if (result == "1")
                {
                    // Jika saat DoActionWorkflow sukses, maka update WF status + Revise Document
                    using (DbEntities db = new DbEntities())
                    {
                        // Update Revise Status to License
                        if (formRevise)
                        {
                            // Loaded only on revise, so the status update stays inside that
                            // branch.
                            var trxLicense = db.t_trx_license.Where(x => x.id_trx_license == model.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                            // REVISED is what sends the license back to the applicant's revise
                            // pages.
                            trxLicense.id_wf_status = status;
                            trxLicense.updated_by = User.Identity.Name;
                            trxLicense.updated_date = DateTime.Now;
                        }

                        // Update Revise Status to Document by id TrxLicense
                        var trxUploadedDocList = TrxUploadedDocumentDAL.GetListTrxUploadedDocumentByLicenseId(model.TrxLicenseViewModel.id_trx_license);

                        var idx = 0;
                        // This stage reviews the stored document list again, so an ACT02 reviewer
                        // can overturn ACT01's satisfied flags.
                        foreach (TrxUploadedDocumentViewModel doc in trxUploadedDocList)
                        {
                            // Same id-based match of posted review values as at ACT01.
                            var isSatisfiedValue = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).Select(a => a.is_satisfied).FirstOrDefault();
                            var isDocRemark = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).Select(a => a.doc_remark).FirstOrDefault();

                            var tud = db.t_trx_uploaded_document.Where(x => x.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).FirstOrDefault();
                            // The latest review replaces the previous one.
                            tud.is_satisfied = isSatisfiedValue;
                            tud.updated_by = User.Identity.Name;
                            tud.updated_date = DateTime.Now;

                            // Non-null remarks are appended as new rows, keeping ACT01's remarks
                            // alongside.
                            if (isDocRemark != null)
                            {
                                db.t_trx_uploaded_document_remarks.Add(new t_trx_uploaded_document_remarks()
                                {
                                    id_trx_uploaded_doc_remarks = Guid.NewGuid().ToString().ToUpper(),
                                    id_trx_uploaded_doc = doc.id_trx_uploaded_doc,
                                    doc_remark = isDocRemark,
                                    is_active = true,
                                    created_by = User.Identity.Name,
                                    created_date = DateTime.Now,
                                });
                            }

                            idx++;
                        }

                        // One note per action, tied to the workflow serial number so the log can
                        // show which step wrote it.
                        db.t_trx_license_notes.Add(new t_trx_license_notes()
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
                            // Commits status, flags, remarks and note as one unit.
                            db.SaveChanges();
                            // The revise email goes out only after a successful save, with the
                            // same catch covering it.
                            if (formRevise)
                            {
                                // kirim email revaise
                                SendEmailRevise(model);
                            }

                        }
                        catch (Exception ex)
                        {

                            // Jika terjadi error maka akan generate Http Status Code 404 (Not Found)
                            return HttpNotFound();
                        }
                    }
                }
            }
            // Shared exit for invalid model, non-"1" reply and success.
            return RedirectToAction("Index", "Home");
        }
        #endregion

        #region ACT03
        /// <summary>
        /// ACT03 is done for previous activity = ACT02.
        /// The user that in ACT03 can do action: 
        ///     1.YES = ACT04, 
        ///     2.NO = WF close/reject.
        /// </summary>        
        /// <param name="p_sn">parameter to get TrxWfViewModel data</param>
        /// <param name="p_id_trx_license">parameter to get Trx License Letter of Authorization</param>
        /// <returns>View from LOA Approval</returns>
        [CustomAuthorize(Roles = "ACT03")]
        public ActionResult ApprovalAct03(string p_sn, string p_id_trx_license)
        {
            // ViewBag about Documentation
            ViewBag.Logs = true;
            // ACT03 shows the log and upload form but hides upload status, the upload note and the
            // remark log.
            ViewBag.documentUploadStatus = false;
            ViewBag.UploadDocumentForm = true;
            ViewBag.documentUploadNote = false;
            ViewBag.RemarkLog = false;

            // ViewBag about WorkflowStatus
            var WFActions = WorkflowAction.GetWFActions(true, true, false);
            // Renames the first entry of the returned action list for display at this stage; the
            // list is built with yes and no enabled and revise off.
            WFActions[0].name = "Approved";
            ViewBag.WFActions = WFActions;

            // Loaded the same way as the other stages, after the action list is ready.
            var result = GetLicenseLOABySnAndId(p_sn, p_id_trx_license);

            result.wf_activity_name = "ACT03";

            return View("Approval", result);
        }
        #endregion

        #region ACT03-POST
        /// <summary>
        /// To do WF Action YES / NO / REVISE
        /// - IF YES = ACT04 (ATS tolak terima)
        /// - IF NO = Rejected 
        /// - IF REVISE = revise to applicant
        /// </summary>
        /// <param name="model">LOAApprovalViewModel</param>
        /// <returns>view home</returns>
        [CustomAuthorize(Roles = "ACT03")]
        [HttpPost]
        [AcceptVerbs(HttpVerbs.Post)]
        [ValidateAntiForgeryToken]
        public ActionResult ApprovalAct03(LOAApprovalViewModel model)
        {
            // The ACT03 POST differs from the earlier reviews: it writes a status for both
            // outcomes and stamps an issue date on approval.
            if (ModelState.IsValid)
            {
                // The clicked button is read the same way as at earlier stages.
                bool formYes = Request.Form["action_Y"] != null ? true : false;
                bool formNo = Request.Form["action_N"] != null ? true : false;
                bool formRevise = Request.Form["action_R"] != null ? true : false;

                // DoActionWF
                var wfAction = WorkflowAction.GetWFActions(formYes, formNo, formRevise).Select(a => a.kode).FirstOrDefault();

                var status = default(string);
                // No gives REJECTED and yes gives PRINT; the page offers only those two buttons,
                // so one of them is expected here.
                if (formNo)
                {
                    status = WorkflowStatus.REJECTED;
                }
                else if(formYes)
                {
                    status = WorkflowStatus.PRINT;
                }

                // Only a "1" reply from the workflow service unlocks the updates below.
                string result = "0";
                try
                {
                    // The workflow moves first, with the session appCode.
                    result = ServiceInterface.DoActionWorkflow(wfAction, model.TrxWfViewModel.sn, Session["appCode"] as string);
                }
                catch (Exception)
                {
                    // A workflow exception ends the request with nothing saved.
                    return RedirectToAction("InternalError", "Error");
                }

                if (result == "1")
                {
                    // Jika saat DoActionWorkflow sukses, maka update WF status + Revise Document
                    using (DbEntities db = new DbEntities())
                    {
                        // Update Revise Status to License
                        var trxLicense = db.t_trx_license.Where(x => x.id_trx_license == model.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                        // Unlike ACT01 and ACT02, the status is written on every outcome here, so
                        // both approval and rejection are recorded on the license row.
                        trxLicense.id_wf_status = status;
                        trxLicense.updated_by = User.Identity.Name;
                        trxLicense.updated_date = DateTime.Now;

                        if (formYes)
                        {
                            // lic_issued_date is stamped only on approval, at the moment of this
                            // request.
                            trxLicense.lic_issued_date = DateTime.Now;
                        }

                        // Update Revise Status to Document by id TrxLicense
                        var trxUploadedDocList = TrxUploadedDocumentDAL.GetListTrxUploadedDocumentByLicenseId(model.TrxLicenseViewModel.id_trx_license);

                        var idx = 0;
                        // Document flags and remarks are still updated on this final review, using
                        // the same id matching.
                        foreach (TrxUploadedDocumentViewModel doc in trxUploadedDocList)
                        {
                            var isSatisfiedValue = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).Select(a => a.is_satisfied).FirstOrDefault();
                            var isDocRemark = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).Select(a => a.doc_remark).FirstOrDefault();

                            var tud = db.t_trx_uploaded_document.Where(x => x.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).FirstOrDefault();
                            // The ACT03 reviewer's flag replaces the earlier ones.
                            tud.is_satisfied = isSatisfiedValue;
                            tud.updated_by = User.Identity.Name;
                            tud.updated_date = DateTime.Now;

                            // Remarks here are appended the same way as at ACT01 and ACT02.
                            if(isDocRemark != null)
                            {
                                db.t_trx_uploaded_document_remarks.Add(new t_trx_uploaded_document_remarks()
                                {
                                    id_trx_uploaded_doc_remarks = Guid.NewGuid().ToString().ToUpper(),
                                    id_trx_uploaded_doc = doc.id_trx_uploaded_doc,
                                    doc_remark = isDocRemark,
                                    is_active = true,
                                    created_by = User.Identity.Name,
                                    created_date = DateTime.Now,
                                });
                            }
                            
                            idx++;
                        }

                        // The note records the ACT03 decision text against this workflow serial
                        // number.
                        db.t_trx_license_notes.Add(new t_trx_license_notes()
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
                            // No email is sent at this stage.
                            db.SaveChanges();
                        }
                        catch (Exception ex)
                        {
                            // Jika terjadi error maka akan generate Http Status Code 404 (Not Found)
                            return HttpNotFound();
                        }
                    }
                }
            }
            // Shared exit of the ACT03 POST.
            return RedirectToAction("Index", "Home");
        }
        #endregion

        #region ACT04
        /// <summary>
        /// ACT04 is done for previous activity = ACT03.
        /// The user that in ACT04 can do action: 
        ///     1.YES = ACT05, 
        /// </summary>        
        /// <param name="p_sn">parameter to get TrxWfViewModel data</param>
        /// <param name="p_id_trx_license">parameter to get Trx License Letter of Authorization</param>
        /// <returns>View from LOA Approval</returns>
        [CustomAuthorize(Roles = "ACT04")]
        public ActionResult ApprovalAct04(string p_sn, string p_id_trx_license)
        {

            // ViewBag about Documentation
            ViewBag.Logs = true;
            // ACT04 shows the log and remark log, and GenerateLicense switches on license
            // generation in the view.
            ViewBag.RemarkLog = true;

            // ViewBag about License
            ViewBag.GenerateLicense = true;

            // ViewBag about WorkflowStatus
            
            ViewBag.WFActions = WorkflowAction.GetButtonPrint();

            // Set Active Only Last Trx_License
            using (DbEntities db = new DbEntities())
            {
                // The stored procedure runs on every visit to this page, in its own context and
                // before the model is loaded, so the view reads the data as the procedure leaves
                // it.
                db.sp_set_active_by_ishistory(p_id_trx_license, true, false);
            }

            // Loaded after the procedure so the model reflects its changes.
            var result = GetLicenseLOABySnAndId(p_sn, p_id_trx_license);

            // The activity code marks the print stage for the shared view.
            result.wf_activity_name = "ACT04";

            return View("Approval", result);
        }
        #endregion

        #region ACT04-POST
        /// <summary>
        /// To do WF Action YES
        /// - IF YES = ACT05
        /// </summary>
        /// <param name="model">LOAApprovalViewModel</param>
        /// <returns>view home</returns>
        [CustomAuthorize(Roles = "ACT04")]
        [HttpPost]
        [AcceptVerbs(HttpVerbs.Post)]
        [ValidateAntiForgeryToken]
        public ActionResult ApprovalAct04(LOAApprovalViewModel model)
        {
            // Print, scan and delivery stages have one action only, so they read no button flags.
            if (ModelState.IsValid)
            {
                var status = default(string);
                // Reaching this step always sets the status to SCAN.
                status = WorkflowStatus.SCAN;

                string result = "0";
                try
                {
                    // "Y" is passed directly because this stage offers only the print button.
                    result = ServiceInterface.DoActionWorkflow("Y", model.TrxWfViewModel.sn, Session["appCode"] as string);
                }
                catch (Exception)
                {
                    // A workflow exception ends the request with no local change.
                    return RedirectToAction("InternalError", "Error");
                }

                // Only a "1" reply applies the status and expiry date.
                if (result == "1")
                {
                    // Jika saat DoActionWorkflow sukses, maka update WF status + Revise Document
                    using (DbEntities db = new DbEntities())
                    {
                        // Update Revise Status to License
                        var trxLicense = db.t_trx_license.Where(x => x.id_trx_license == model.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                        // SCAN marks the printed license as awaiting its scanned copy, which ACT05
                        // uploads.
                        trxLicense.id_wf_status = status;
                        // The expiry date is taken from the posted form; this is the only action
                        // in the controller that sets lic_expired_date.
                        trxLicense.lic_expired_date = model.TrxLicenseViewModel.lic_expired_date;
                        trxLicense.updated_by = User.Identity.Name;
                        trxLicense.updated_date = DateTime.Now;

                        db.t_trx_license_notes.Add(new t_trx_license_notes()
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
                            // Commits the status, expiry date and note together.
                            db.SaveChanges();
                        }
                        catch (Exception ex)
                        {
                            // Jika terjadi error maka akan generate Http Status Code 404 (Not Found)
                            return HttpNotFound();
                        }
                    }
                }
            }
            // Shared exit of the ACT04 POST.
            return RedirectToAction("Index", "Home");
        }
        #endregion

        #region ACT05
        /// <summary>
        /// ACT05 is done for previous activity = ACT04.
        /// The user that in ACT05 can do action: 
        ///     1.YES = ACT06, 
        /// </summary>        
        /// <param name="p_sn">parameter to get TrxWfViewModel data</param>
        /// <param name="p_id_trx_license">parameter to get Trx License Letter of Authorization</param>
        /// <returns>View from LOA Approval</returns>
        [CustomAuthorize(Roles = "ACT05")]
        public ActionResult ApprovalAct05(string p_sn, string p_id_trx_license)
        {
            // ViewBag about Documentation
            ViewBag.UploadLicenseScan = true;

            // ViewBag about WorkflowStatus
            ViewBag.WFActions = WorkflowAction.GetButtonFinish();

            // ACT05 only turns on the license-scan upload and a finish button; the loader has
            // already prepared TrxLicenseUploadViewModel.
            var result = GetLicenseLOABySnAndId(p_sn, p_id_trx_license);

            // The activity code tells the shared view this is the scan-upload stage.
            result.wf_activity_name = "ACT05";

            return View("Approval", result);
        }
        #endregion

        #region ACT05-POST
        /// <summary>
        /// To do WF Action YES (upload document # license)
        /// - IF YES = ACT006
        /// </summary>
        /// <param name="model">LOAApprovalViewModel</param>
        /// <returns>view home</returns>
        [CustomAuthorize(Roles = "ACT05")]
        [AcceptVerbs(HttpVerbs.Post)]
        [ValidateAntiForgeryToken]
        [HttpPost]
        public ActionResult ApprovalAct05(LOAApprovalViewModel model)
        {
            // This is the stage that uploads the scanned license and sends the completion email.
            if (ModelState.IsValid)
            {
                var status = default(string);
                // Completing this stage always sets FINISHED, whether or not a scan file arrives.
                status = WorkflowStatus.FINISHED;

                string result = "0";
                try
                {
                    // The single action "Y" is sent with the session appCode.
                    result = ServiceInterface.DoActionWorkflow("Y", model.TrxWfViewModel.sn, Session["appCode"] as string);
                }
                catch (Exception)
                {
                    // A workflow exception ends the request with nothing saved.
                    return RedirectToAction("InternalError", "Error");
                }

                // Only a "1" reply leads to the update, upload and email below.
                if (result == "1")
                {
                    // Jika saat DoActionWorkflow sukses, maka update WF status + Revise Document
                    using (DbEntities db = new DbEntities())
                    {
                        // Update Revise Status to License
                        var trxLicense = db.t_trx_license.Where(x => x.id_trx_license == model.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                        // Only the status changes on the license here; its updated_by and
                        // updated_date are left as they were.
                        trxLicense.id_wf_status = status;

                        db.t_trx_license_notes.Add(new t_trx_license_notes()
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

                        // Process to upload license scan
                        HttpPostedFileBase file = Request.Files["TrxLicenseUploadViewModel.File"];

                        // The field name "TrxLicenseUploadViewModel.File" matches the upload model
                        // prepared by the loader; with no file, no upload row is added and the
                        // license still becomes FINISHED.
                        if (file != null)
                        {
                            // The scan's file name is kept as the browser sent it.
                            model.TrxLicenseUploadViewModel.doc_file_name = file.FileName;
                            using (var binaryReader = new BinaryReader(file.InputStream))
                            {
                                // The whole scan is read into memory and stored as bytes in the
                                // upload row.
                                model.TrxLicenseUploadViewModel.doc_file_data = binaryReader.ReadBytes(file.ContentLength);
                            }

                            // Extension and size come from the posted model, not from the file;
                            // the row is keyed by a Guid value rather than the upper-case strings
                            // used for other tables.
                            db.t_trx_license_upload.Add(new t_trx_license_upload()
                            {
                                id_trx_license_upload = Guid.NewGuid(),
                                id_trx_license = trxLicense.id_trx_license,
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
                            // The status, note and optional scan are saved before the email, so
                            // SendEmail runs only once those rows are committed.
                            db.SaveChanges();
                            // kirim EMAIL ketika Selesai di ACT05_Post 
                            SendEmail(model);
                        }
                        catch (Exception ex)
                        {
                            // Failures in the save or in SendEmail both end here.
                            return HttpNotFound();
                        }
                    }
                }
            }
            // Shared exit of the ACT05 POST.
            return RedirectToAction("Index", "Home");
        }
        #endregion

        #region ACT06
        /// <summary>
        /// ACT06 is done for previous activity = ACT05.
        /// The user that in ACT06 can do action: 
        ///     1.YES = ACT06 #finis, 
        /// </summary>        
        /// <param name="p_sn">parameter to get TrxWfViewModel data</param>
        /// <param name="p_id_trx_license">parameter to get Trx License Letter of Authorization</param>
        /// <returns>View from LOA Approval</returns>
        [CustomAuthorize(Roles = "ACT06")]
        public ActionResult ApprovalAct06(string p_sn, string p_id_trx_license)
        {
            // ViewBag about Documentation
            ViewBag.Logs = true;

            // ViewBag about WorkflowStatus
            ViewBag.WFActions = WorkflowAction.GetButtonDelivered();

            // CheckingRegNo switches on registration-number checking in the delivery view, next to
            // the log and the delivered button.
            ViewBag.CheckingRegNo = true;

            // Same loader as all other stages.
            var result = GetLicenseLOABySnAndId(p_sn, p_id_trx_license);

            // The activity code marks the delivery stage.
            result.wf_activity_name = "ACT06";

            return View("Approval", result);
        }
        #endregion

        #region ACT06-POST
        /// <summary>
        /// To do WF Action YES 
        /// - IF YES = finish/closed
        /// </summary>
        /// <param name="model">LOAApprovalViewModel</param>
        /// <returns>view home</returns>
        [HttpPost]
        [AcceptVerbs(HttpVerbs.Post)]
        [ValidateAntiForgeryToken]
        [CustomAuthorize(Roles = "ACT06")]
        public ActionResult ApprovalAct06(LOAApprovalViewModel model)
        {
            // The final stage records who received the license.
            if (ModelState.IsValid)
            {
                var status = default(string);
                // Delivery always ends with status DELIVERED.
                status = WorkflowStatus.DELIVERED;

                string result = "0";
                try
                {
                    // The single action "Y" closes the workflow item, with the session appCode.
                    result = ServiceInterface.DoActionWorkflow("Y", model.TrxWfViewModel.sn, Session["appCode"] as string);
                }
                catch (Exception)
                {
                    // A workflow exception ends the request with nothing saved.
                    return RedirectToAction("InternalError", "Error");
                }

                // Only a "1" reply leads to the delivery data being stored.
                if (result == "1")
                {
                    // Jika saat DoActionWorkflow sukses, maka update WF status + Revise Document
                    using (DbEntities db = new DbEntities())
                    {
                        // Update Revise Status to License
                        var trxLicense = db.t_trx_license.Where(x => x.id_trx_license == model.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                        trxLicense.id_wf_status = status;
                        trxLicense.updated_by = User.Identity.Name;
                        trxLicense.updated_date = DateTime.Now;
                        // The receiver's name and id card come from the posted license model and
                        // are stored only at this stage.
                        trxLicense.accepted_by = model.TrxLicenseViewModel.accepted_by;
                        trxLicense.id_card_accepted = model.TrxLicenseViewModel.id_card_accepted;

                        db.t_trx_license_notes.Add(new t_trx_license_notes()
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
                            // Commits status, receiver data and note together.
                            db.SaveChanges();
                        }
                        catch (Exception ex)
                        {
                            // A save failure returns HttpNotFound, as at the other stages.
                            return HttpNotFound();
                        }
                    }
                }
            }
            // Shared exit of the ACT06 POST.
            return RedirectToAction("Index", "Home");
        }
        #endregion

        #endregion
        #region ACTR
        /// <summary>
        /// Make a revisement :
        /// If errors or rejected --> back to applicant --> revise submission
        /// </summary>
        /// <param name="p_sn">Workflow serial number</param>
        /// <param name="p_id_trx_license">trx license id to be revised</param>
        /// <returns>view action revise</returns>
        [CustomAuthorize(Roles = "ACTR")]
        public ActionResult Revise(string p_sn, string p_id_trx_license)
        {

            // The applicant's revise page uses the same loader, so it shows the reviewers' flags
            // and remarks.
            var result = GetLicenseLOABySnAndId(p_sn, p_id_trx_license);
            result.wf_activity_name = "ACTR";
            // Renders the "Revise" view, not the shared Approval view.
            return View("Revise", result);
        }
        #endregion

        #region ACTR-POST

        /// <summary>
        /// Post Action to revisement process :
        /// If errors or rejected --> back to applicant --> revise submission
        /// </summary>
        /// <param name="model">model Form</param>
        /// <returns>back to action WF</returns>
        [CustomAuthorize(Roles = "ACTR")]
        [HttpPost]
        [AcceptVerbs(HttpVerbs.Post)]
        [ValidateAntiForgeryToken]
        public ActionResult Revise(LOAApprovalViewModel model)
        {
            // Pemrosesan revisement tidak memakai Workflow Process.. Hidden Revisement Process ke Applicant

            var status = default(string);
            // The target status after revision is INPROGRESS.
            status = WorkflowStatus.INPROGRESS;

            string result = "0";
            try
            {
                // The action code passed is the value of WorkflowStatus.INPROGRESS, and the third
                // argument is the user name, not the session appCode used by the approval POSTs.
                result = ServiceInterface.DoActionWorkflow(WorkflowStatus.INPROGRESS, model.TrxWfViewModel.sn, User.Identity.Name);
            }
            catch (Exception)
            {
                // A workflow exception ends the request before any document is replaced.
                return RedirectToAction("InternalError", "Error");
            }

            // Apakah PROSES REVISE WORKFLOW BERHASIL ?.. 
            if (result == "1")
            {

                // Upload Documentasi di Revisi Oleh Applicant To t_trx_uploaded_document
                using (DbEntities db = new DbEntities())
                {
                    // Revisi Status license To t_trx_license
                    var trxLicense = db.t_trx_license.Where(x => x.id_trx_license == model.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                    // Moves the license out of REVISED so reviewers see it again.
                    trxLicense.id_wf_status = WorkflowStatus.INPROGRESS;
                    trxLicense.updated_by = User.Identity.Name;
                    trxLicense.updated_date = DateTime.Now;

                    // idx is the position in the posted list; it addresses both the model entry
                    // and the file field "[idx].File".
                    var idx = 0;

                    // Walks the posted document list. The second entry, for example, reads its
                    // file from "[1].File".
                    foreach (var doc in model.MstDocUploadViewModel)
                    {
                        /** 
                         * Deteksi doc yg is_satisfied = 'false'
                         * Yg height priority adalah Memperbaiki Upload Document Applicant
                         */
                        var OldUploadedDocument = db.t_trx_uploaded_document.Where(x => x.id_trx_uploaded_doc == model.MstDocUploadViewModel[idx].id_trx_uploaded_doc).FirstOrDefault();

                        // Only documents a reviewer flagged false are replaced. On a nullable
                        // flag, null == false is false, so unreviewed and satisfied documents are
                        // left alone.
                        if (OldUploadedDocument.is_satisfied == false)
                        {
                            // The file field name is built from the position, so the form must
                            // name its inputs "[0].File", "[1].File" and so on, in list order.
                            HttpPostedFileBase file = Request.Files["[" + idx + "].File"];

                            // A missing field skips reading, and the stored content is kept.
                            if (file != null)
                            {
                                model.MstDocUploadViewModel[idx].doc_file_name = file.FileName;
                                using (var binaryReader = new BinaryReader(file.InputStream))
                                {
                                    // Reads the full replacement into memory; the extension is not
                                    // recomputed from the new file name.
                                    model.MstDocUploadViewModel[idx].doc_file_data = binaryReader.ReadBytes(file.ContentLength);
                                }
                            }

                            // Querying the same key again in this context returns the same tracked
                            // entity as OldUploadedDocument.
                            var doc_tostore = db.t_trx_uploaded_document.Where(x => x.id_trx_uploaded_doc == model.MstDocUploadViewModel[idx].id_trx_uploaded_doc).FirstOrDefault();
                            // The audit fields are stamped for every flagged document, even when
                            // no new file arrived.
                            doc_tostore.updated_by = User.Identity.Name;
                            doc_tostore.updated_date = DateTime.Now;
                            // Content is replaced only for a non-empty file, so an empty file
                            // field keeps the old bytes.
                            if (file != null && file.ContentLength > 0)
                            {
                                doc_tostore.doc_file_name = model.MstDocUploadViewModel[idx].doc_file_name;
                                doc_tostore.doc_file_extension = model.MstDocUploadViewModel[idx].doc_file_extension;
                                doc_tostore.doc_file_data = model.MstDocUploadViewModel[idx].doc_file_data;
                                // Extension and size are copied from the posted model entry, not
                                // measured from the file.
                                doc_tostore.doc_file_size = model.MstDocUploadViewModel[idx].doc_file_size;
                            }
                        }
                        idx++;
                    }

                    // The applicant's note is saved against the workflow serial number like the
                    // reviewers' notes.
                    db.t_trx_license_notes.Add(new t_trx_license_notes()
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
                        // Commits the status change, replaced documents and note together; no
                        // email is sent after a revision.
                        db.SaveChanges();
                    }
                    catch (Exception ex)
                    {
                        // Jika terjadi error maka akan generate Http Status Code 404 (Not Found)
                        return HttpNotFound();
                    }
                }
            }
            // Shared exit of the Revise POST.
            return RedirectToAction("Index", "Home");
        }
        #endregion

        #region Send Email
        /// <summary>
        /// Collects the completion email data and passes it to MstEmailDAL.DeliveredEmailToUser;
        /// ACT05 POST ignores the returned model.
        /// </summary>
        private MstEmailViewModel SendEmail(LOAApprovalViewModel model)
        {
            // The email model is built only from the posted approval model and a few lookups.
            var result = new MstEmailViewModel();
            result.TrxLicense    = model.TrxLicenseViewModel;
            result.Applicant     = model.Applicant;
            // The recipient is the user whose name is in the license's created_by, the account
            // that submitted the application.
            result.MstUser       = MstUserDAL.GetMstUserByUsername(model.TrxLicenseViewModel.created_by);
            // The certificate name is the abbreviation of the license type lookup.
            result.CertificateName = MstLookupDAL.GetLookupAbbrByIdLookup(model.TrxLicenseViewModel.id_license_type);
            // Both sender address and image path come from appSettings, so these keys must be
            // present in configuration.
            result.SenderEmail   = System.Configuration.ConfigurationManager.AppSettings["SenderEmail"].ToString();
            result.ImagePath     = System.Configuration.ConfigurationManager.AppSettings["ImagePath"].ToString();
            // Passing the request scheme makes Url.Action return an absolute URL, so the PDF link
            // works from inside an email.
            result.PdfPath       = Url.Action("GetPDFReport", "Reports", new { id_trx_license = model.TrxLicenseViewModel.id_trx_license }, Request.Url.Scheme).ToString();

            // Sending is done by the data layer.
            MstEmailDAL.DeliveredEmailToUser(result);
            return result;
        }

        /// <summary>
        /// Builds the revision email, which also lists documents. It runs after SaveChanges so the
        /// listed documents reflect the flags just stored.
        /// </summary>
        private MstEmailViewModel SendEmailRevise(LOAApprovalViewModel model)
        {
            var result = new MstEmailViewModel();
            result.TrxLicense    = model.TrxLicenseViewModel;
            result.Applicant     = model.Applicant;
            // The document list for the email is queried fresh by license id rather than taken
            // from the posted model.
            result.MstDocUploadViewModel = TrxUploadedDocumentDAL.GetDocUploadForEmailRevaise(result.TrxLicense.id_trx_license);
            // The revision email goes to the same account as the completion email, resolved from
            // created_by.
            result.MstUser       = MstUserDAL.GetMstUserByUsername(model.TrxLicenseViewModel.created_by);
            result.CertificateName = MstLookupDAL.GetLookupAbbrByIdLookup(model.TrxLicenseViewModel.id_license_type);
            result.SenderEmail   = System.Configuration.ConfigurationManager.AppSettings["SenderEmail"].ToString();
            result.ImagePath     = System.Configuration.ConfigurationManager.AppSettings["ImagePath"].ToString();
            // The PDF link is built as an absolute URL, as in SendEmail.
            result.PdfPath       = Url.Action("GetPDFReport", "Reports", new { id_trx_license = model.TrxLicenseViewModel.id_trx_license }, Request.Url.Scheme).ToString();
            // An absolute login link is included so the applicant can sign in and open the revise
            // page.
            result.UrlPath       = Url.Action("Login", "Account", null, Request.Url.Scheme);
  
            // The data layer sends the revise template.
            MstEmailDAL.RevisedEmailToUser(result);
            return result;
        }
        #endregion


        #region Renewal
        /// <summary>
        /// Form renewal to renew license (rating sub category / sim / jam terbang)
        /// </summary>
        /// <param name="id_applicant">Applicant Id</param>
        /// <param name="id_sop_type">SOP Type Id</param>
        /// <returns>View renewal applications</returns>
        [CustomAuthorize]
        public ActionResult Renewal(string id_applicant, string id_sop_type)
        {            
            // Renewal derives category and type from the SOP type, as Register does.
            var dataHierarchy = MstHierarchyLicenseDAL.GetDataBySopType(id_sop_type);

            var result = new LOARenewalViewModel();

            // This GET generates an id for the form, but the POST creates its own new GUID for the
            // license it inserts.
            result.id_trx_license = Guid.NewGuid().ToString().ToUpper();
            result.id_applicant = id_applicant;
            result.id_license_category = dataHierarchy.id_license_category;
            result.id_license_type = dataHierarchy.id_license_type;
            result.id_sop_type = id_sop_type;
            result.id_sop_type_value = MstLookupDAL.GetLookupValueByIdLookup(id_sop_type);
            result.Applicant = MstApplicantDAL.GetApplicantById(id_applicant);
            // The radio telephone number is prefilled from the applicant record and can be edited
            // before posting.
            result.radio_phone_no = result.Applicant.radio_telephone_number;

            // The upload size limit reaches the view through ViewBag.
            ViewBag.DocUploadFileSize = MstParameterDAL.GetDataById("MAX_FILE_UPLOAD_SIZE").param_value;
            // The document list fixes the order in which the POST expects file fields "[0].File",
            // "[1].File" and so on.
            result.MstDocUploadViewModel = MstLookupDAL.GetDocListByLookupId(id_sop_type);

            // The form model is kept in TempData under "renewal_data" for the following request.
            TempData["renewal_data"] = result;

            // Unlike Register, the form is shown without checking for an earlier license; the POST
            // looks that license up itself.
            return View(result);
        }
        /// <summary>
        /// Form renewal to save data
        /// </summary>
        /// <param name="model">LOARenewalViewModel data for save</param>
        /// <returns>Redirect to page Home/Index if form renewal is saved</returns>
        [HttpPost]
        [AcceptVerbs(HttpVerbs.Post)]
        [ValidateAntiForgeryToken]
        [CustomAuthorize]
        public ActionResult Renewal(LOARenewalViewModel model)
        {
            // Reading TempData marks the entry for removal, so it is available for this single
            // following request only.
            var originalData = TempData["renewal_data"] as LOARenewalViewModel;

            // An invalid model skips all saving and redirects home.
            if (ModelState.IsValid)
            {
                // All inserts below go through one context and commit in a single SaveChanges.
                using (DbEntities db = new DbEntities())
                {         
                    // A fresh upper-case GUID keys the new license; the id generated in the GET
                    // form is not used.
                    string trxLicenseId = Guid.NewGuid().ToString().ToUpper();

                    // Picks the applicant's most recent license of the same type, excluding SOP
                    // type "WL25": OrderByDescending on created_date plus FirstOrDefault returns
                    // the newest match. Its license_no is carried to the new row, and its id goes
                    // into the history link below.
                    var license = db.t_trx_license
                        .Where(a => a.id_applicant == model.id_applicant && a.id_license_type == model.id_license_type
                            && a.id_sop_type != "WL25").OrderByDescending(a => a.created_date).FirstOrDefault();

                    // Process to create License for Renew LOA 
                    db.t_trx_license.Add(new t_trx_license()
                    {
                        id_trx_license = trxLicenseId,
                        id_license_category = model.id_license_category,
                        id_license_type = model.id_license_type,
                        id_sop_type = model.id_sop_type,
                        id_applicant = model.id_applicant,
                        aircraft_category_rating = model.aircraft_category_rating,                        
                        radio_phone_no = model.radio_phone_no,
                        total_flying_hours = model.total_flying_hours,
                        license_no = license.license_no,
                        notes = "",
                        id_wf_status = WorkflowStatus.NEW,
                        is_draft = true,
                        is_active = true,
                        created_by = User.Identity.Name,
                        created_date = DateTime.Now,
                        updated_by = User.Identity.Name,
                        updated_date = DateTime.Now
                    });

                    // Process to log TrxLicenseHistory
                    db.t_trx_license_his.Add(new t_trx_license_his()
                    {
                        id_trx_license_his = Guid.NewGuid(),
                        id_trx_license = trxLicenseId,
                        id_trx_license_old = license.id_trx_license,
                        is_active = true,
                        created_by = User.Identity.Name,
                        created_date = DateTime.Now,
                        updated_by = User.Identity.Name,
                        updated_date = DateTime.Now,
                    });

                    // Process to upload documents
                    var numDoc = 0;

                    // The enumeration only sets how many passes run. With three posted file
                    // fields, the loop reads "[0].File", "[1].File" and "[2].File", whatever the
                    // fields were called.
                    foreach (string fileName in Request.Files)
                    {
                        // Files are fetched by position-based name, unlike Register, which uses
                        // the enumerated key.
                        HttpPostedFileBase file = Request.Files["[" + numDoc + "].File"];

                        if (file != null)
                        {
                            // The client file name is kept as sent.
                            model.MstDocUploadViewModel[numDoc].doc_file_name = file.FileName;
                            using (var binaryReader = new BinaryReader(file.InputStream))
                            {
                                // Path.GetExtension keeps the dot, so "id.jpg" gives ".jpg".
                                model.MstDocUploadViewModel[numDoc].doc_file_extension = Path.GetExtension(model.MstDocUploadViewModel[numDoc].doc_file_name);
                                // The whole file is buffered into the model entry before the row
                                // is built.
                                model.MstDocUploadViewModel[numDoc].doc_file_data = binaryReader.ReadBytes(file.ContentLength);
                            }
                        }

                        // A document row is added on every pass, even when the file lookup was
                        // null, filled from the model entry at that position.
                        db.t_trx_uploaded_document.Add(new t_trx_uploaded_document()
                        {
                            id_trx_uploaded_doc = Guid.NewGuid().ToString().ToUpper(),
                            id_trx_license = trxLicenseId,
                            id_doc_category = model.MstDocUploadViewModel[numDoc].id_doc_category,
                            doc_file_name = model.MstDocUploadViewModel[numDoc].doc_file_name,
                            doc_file_extension = model.MstDocUploadViewModel[numDoc].doc_file_extension,
                            doc_file_data = model.MstDocUploadViewModel[numDoc].doc_file_data,
                            doc_file_size = model.MstDocUploadViewModel[numDoc].doc_file_size,
                            is_satisfied = null,
                            is_active = true,
                            created_by = User.Identity.Name,
                            created_date = DateTime.Now,
                            updated_by = User.Identity.Name,
                            updated_date = DateTime.Now
                        });
                        // The index advances in step with the enumerated fields.
                        numDoc++;
                    }

                    // License, history and document rows are committed together.
                    try
                    {
                        // No workflow call or email is made when a renewal is submitted.
                        db.SaveChanges();
                    }
                    catch (Exception ex)
                    {
                        // Jika terjadi error maka akan generate Http Status Code 404 (Not Found)
                        return HttpNotFound();
                    }
                }
            }
            // Reached on success and on an invalid model alike.
            return RedirectToAction("Index", "Home");
        }

        /// <summary>
        /// Make a revisement for renewal page :
        /// If errors or rejected --> back to applicant --> revise submission
        /// </summary>
        /// <param name="p_sn">Workflow serial number</param>
        /// <param name="p_id_trx_license">trx license id to be revised</param>
        /// <returns>view action renewal revise</returns>
        [CustomAuthorize(Roles = "ACTR")]
        public ActionResult RenewalRevise(string p_sn, string p_id_trx_license)
        {            
            // The aircraft/SIM dropdown uses id_lookup as the value and lookup_value as the text.
            ViewBag.AircraftOrSIM = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");

            // Loads the same model as the other stages, with reviewer flags and remarks.
            var result = GetLicenseLOABySnAndId(p_sn, p_id_trx_license);
            result.wf_activity_name = "ACTR";

            // The whole model goes into TempData under "revise_data"; the POST takes serial
            // number, license id and review flags from this copy, not from the form.
            TempData["revise_data"] = result;

            // Renders the dedicated RenewalRevise view.
            return View("RenewalRevise", result);
        }

        /// <summary>
        /// Post Action to revise loa owner process :
        /// If errors or rejected --> back to applicant --> revise submission
        /// </summary>
        /// <param name="model">model Form</param>
        /// <returns>back to action WF</returns>        
        [HttpPost]
        [AcceptVerbs(HttpVerbs.Post)]
        [ValidateAntiForgeryToken]
        [CustomAuthorize]
        public ActionResult RenewalRevise(LOAApprovalViewModel model)
        {  
            // Pemrosesan revisement tidak memakai Workflow Process.. Hidden Revisement Process ke Applicant
            var originalData = TempData["revise_data"] as LOAApprovalViewModel;

            // This POST depends on the GET having just run, since everything it keys on comes from
            // TempData.
            var status = default(string);
            // The target status after the renewal revision is INPROGRESS.
            status = WorkflowStatus.INPROGRESS;

            string result = "0";
            try
            {
                // The serial number comes from the TempData copy. The action code is the
                // INPROGRESS value and the user name is passed, as in Revise.
                result = ServiceInterface.DoActionWorkflow(WorkflowStatus.INPROGRESS, originalData.TrxWfViewModel.sn, User.Identity.Name);
            }
            catch (Exception)
            {
                // A workflow exception ends the request with no document changes.
                return RedirectToAction("InternalError", "Error");
            }

            // Apakah PROSES REVISE WORKFLOW BERHASIL ?.. 
            if (result == "1")
            {
                // Upload Documentasi di Revisi Oleh Applicant To t_trx_uploaded_document
                using (DbEntities db = new DbEntities())
                {
                    // Revisi Status license To t_trx_license
                    var trxLicense = db.t_trx_license.Where(x => x.id_trx_license == originalData.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                    // The license is found through the TempData id and set back to INPROGRESS.
                    trxLicense.id_wf_status = WorkflowStatus.INPROGRESS;                    
                    trxLicense.updated_by = User.Identity.Name;
                    trxLicense.updated_date = DateTime.Now;

                    var idx = 0;                    

                    // Walks the posted documents by position, so posted order must match the file
                    // field names.
                    foreach (var doc in model.MstDocUploadViewModel)
                    {
                        /** 
                         * Deteksi doc yg is_satisfied = 'false'
                         * Yg height priority adalah Memperbaiki Upload Document Applicant
                         */
                        var OldUploadedDocument = originalData.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == model.MstDocUploadViewModel[idx].id_trx_uploaded_doc).FirstOrDefault();

                        // The review flag comes from the TempData copy taken when the page was
                        // loaded, not from the database as in Revise; only entries flagged false
                        // are processed.
                        if (OldUploadedDocument.is_satisfied == false)
                        {
                            // Same position-based field naming as Revise: "[idx].File".
                            HttpPostedFileBase file = Request.Files["[" + idx + "].File"];

                            // A missing field skips reading, and the stored document is kept.
                            if (file != null)
                            {
                                model.MstDocUploadViewModel[idx].doc_file_name = file.FileName;
                                using (var binaryReader = new BinaryReader(file.InputStream))
                                {
                                    // Reads the replacement fully into memory.
                                    model.MstDocUploadViewModel[idx].doc_file_data = binaryReader.ReadBytes(file.ContentLength);
                                }
                            }

                            // The row to update is located by the posted document id at this
                            // position.
                            var doc_tostore =
                                db.t_trx_uploaded_document
                                    .Where(x => x.id_trx_uploaded_doc == model.MstDocUploadViewModel[idx].id_trx_uploaded_doc)
                                    .FirstOrDefault();

                            // Audit fields are stamped for each flagged document even without a
                            // new file.
                            doc_tostore.updated_by = User.Identity.Name;
                            doc_tostore.updated_date = DateTime.Now;
                            // Only a non-empty upload replaces name, extension, bytes and size;
                            // the latter two come from the posted model.
                            if (file != null && file.ContentLength > 0)
                            {
                                doc_tostore.doc_file_name = model.MstDocUploadViewModel[idx].doc_file_name;
                                doc_tostore.doc_file_extension = model.MstDocUploadViewModel[idx].doc_file_extension;
                                doc_tostore.doc_file_data = model.MstDocUploadViewModel[idx].doc_file_data;
                                doc_tostore.doc_file_size = model.MstDocUploadViewModel[idx].doc_file_size;
                            }
                        }
                        idx++;
                    }

                    // The note is tied to the license and serial number from TempData, while the
                    // text comes from the form.
                    db.t_trx_license_notes.Add(new t_trx_license_notes()
                    {
                        id_trx_lic_notes = Guid.NewGuid().ToString().ToUpper(),
                        id_trx_license = originalData.TrxLicenseViewModel.id_trx_license,
                        wf_sn = originalData.TrxWfViewModel.sn,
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
                        // Commits status, replaced documents and note in one call.
                        db.SaveChanges();
                    }
                    catch (Exception ex)
                    {
                        // Jika terjadi error maka akan generate Http Status Code 404 (Not Found)
                        return HttpNotFound();
                    }
                }
            }
            // Shared exit; no email is sent after a renewal revision.
            return RedirectToAction("Index", "Home");
        }
        #endregion
    }
}
