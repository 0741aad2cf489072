/*
 * Runs the web side of a license application: an applicant registers, reviewers work the
 * application through a chain of workflow steps, and the application is finally delivered. Every
 * GET action builds a view model from the data-access classes and parks a copy in TempData; the
 * matching POST reads that copy back and checks that it names the same license and workflow serial
 * number as the posted form. Each approval POST first advances the external workflow through
 * ServiceInterface.DoActionWorkflow. It writes license, note and log rows in one DbEntities
 * context only when that call returns "1". All approval pages share the TempData key
 * "approval_data", so the most recent approval GET in a session decides which POST can pass the
 * work-item check.
 */
using System.Web;
using System.Web.Mvc;
using PELDAREN.DAL;
using PELDAREN.Models;
using PELDAREN.ViewModels;
using System;
using System.IO;
using PELDAREN.Helpers;
using System.Collections.Generic;
using System.Linq;
using PELDAREN.Services;
using System.Web.UI;

namespace PELDAREN.Web.Controllers
{
    /// <summary>
    /// MVC controller whose actions come in GET/POST pairs keyed by workflow activity (Register,
    /// Edit, ApprovalAct01 to ApprovalAct06, Revise), plus a read-only Views page and private
    /// helpers for loading details and sending mail. It holds no fields; all state between requests
    /// travels through TempData, Session and the database.
    /// </summary>
    public class SPLApplicantController : Controller
    {
        /// <summary>
        /// Builds the empty registration form for one applicant and SOP type. It resolves the
        /// license category and type from the SOP type, the required document list, a default
        /// medical certificate class and the applicant record, then stores the finished model in
        /// TempData for the POST.
        /// </summary>
        [CustomAuthorize]
        public ActionResult Register(string id_applicant, string id_sop_type)
        {
            // The SOP type must map to a hierarchy row. The category and type are read from the
            // result without a null check, so an unmapped SOP type throws on the next lines.
            MstHierarchyLicenseViewModel licenseMapping = MstHierarchyLicenseDAL.GetDataBySopType(id_sop_type);

            SPLRegisterFormViewModel model = new SPLRegisterFormViewModel();
            model.Id = id_applicant;
            model.id_applicant = id_applicant;
            model.id_license_category = licenseMapping.id_license_category;
            model.id_license_type = licenseMapping.id_license_type;
            model.id_sop_type = id_sop_type;

            // The document list is looked up by the SOP type id. Its order matters: the POST pairs
            // each entry with the uploaded file by position.
            model.MstDocUploadViewModel = MstLookupDAL.GetDocListByLookupId(id_sop_type);

            // Only the first medical class for the SOP type is used, and only its number and name
            // are copied into a fresh view model. If the lookup returns no rows, FirstOrDefault
            // yields null and the following property reads throw.
            TrxLicMedicalCertificateViewModel med = TrxLicMedicalCertificateDAL.GetListMedicalClassByIdSopType(id_sop_type).FirstOrDefault();
            model.TrxLicMedicalCertificateViewModel = new TrxLicMedicalCertificateViewModel();
            model.TrxLicMedicalCertificateViewModel.med_certi_no = med.med_certi_no;
            model.TrxLicMedicalCertificateViewModel.med_certi_name = med.med_certi_name;
            // The TOEFL section starts as an empty object so the view can bind its fields without
            // null checks.
            model.TrxLicToeflCertificateViewModel = new TrxLicToeflCertificateViewModel();
            model.Applicant = MstApplicantDAL.GetApplicantById(id_applicant);

            // The radio phone number is prefilled from the applicant record. The POST stores an
            // empty string in the license row regardless of what comes back.
            model.radio_phone_no = model.Applicant.radio_telephone_number;
            // The upload size limit comes from the parameter table under the key
            // "MAX_FILE_UPLOAD_SIZE" and is handed to the view. The server side of this controller
            // does not compare uploaded lengths against it.
            ViewBag.DocUploadFileSize = MstParameterDAL.GetDataById("MAX_FILE_UPLOAD_SIZE").param_value;
            // Passes the minimum date for skill "SKILL01" under this SOP type to the view through
            // ViewData, keyed by the same skill code.
            ViewData["SKILL01"] = MstMappingSkillLessTimeDAL.GetMinDateBySopTypeAndSkill(id_sop_type, "SKILL01");
            // The POST reads this copy back under "register_data". TempData lasts until it is
            // read, so the copy is used by the next request that reads the key.
            TempData["register_data"] = model;

            return View(model);
        }

        /// <summary>
        /// Creates a new draft license from the registration form. In one SaveChanges it adds the
        /// license row, one medical certificate, one TOEFL certificate, one uploaded-document row
        /// per listed document and a creation log entry. It then always redirects home, including
        /// when the model state is invalid.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        [CustomAuthorize]
        public ActionResult Register(SPLRegisterFormViewModel model)
        {
            // Reading TempData consumes the stored copy. The duplicate-certificate branch below
            // renders this copy instead of the posted model.
            var result = TempData["register_data"] as SPLRegisterFormViewModel;
            // When validation fails nothing is written, and the action falls through to the
            // redirect at the end.
            if (ModelState.IsValid)
            {
                
                // TOEFL certificate numbers must be unique across all license applications. One
                // existing row with the same number blocks the registration before any entity is
                // created.
                if (IsExistToeflCertificateNo(model.TrxLicToeflCertificateViewModel.toefl_certi_no))
                {
                    // The key is the property path the view binds, so the message appears next to
                    // the TOEFL number field. Re-rendering keeps the posted value through
                    // ModelState.
                    ModelState.AddModelError("TrxLicToeflCertificateViewModel.toefl_certi_no", "Certificate Number is exist");
                    model.Applicant = MstApplicantDAL.GetApplicantById(model.id_applicant);
                    return View(result);
                }

                using (var context = new Models.DbEntities())
                {
                    try
                    {
                        // The license id is a new GUID in upper-case string form, for example
                        // "3F2504E0-4F89-11D3-9A0C-0305E82C3301". The certificate, document and
                        // log rows below all reference this same value.
                        string id_trx_license = System.Guid.NewGuid().ToString().ToUpper();
                        // New applications start as a draft, active and in the NEW workflow
                        // status. Flying hours start at 0, and the license number and notes start
                        // empty. Created and updated fields both take the current user and time.
                        context.t_trx_license.Add(new Models.t_trx_license()
                        {
                            id_trx_license = id_trx_license,
                            id_license_category = model.id_license_category,
                            id_license_type = model.id_license_type,
                            id_sop_type = model.id_sop_type,
                            id_applicant = model.id_applicant,
                            radio_phone_no = "",
                            total_flying_hours = 0,
                            license_no = "",
                            notes = "",
                            id_wf_status = WorkflowStatus.NEW,
                            is_draft = true,
                            is_active = true,
                            created_by = User.Identity.Name,
                            created_date = DateTime.Now,
                            updated_by = User.Identity.Name,
                            updated_date = DateTime.Now
                        });


                        // Only the number and validity dates of the medical certificate are
                        // stored. The class name shown on the form is not persisted.
                        context.t_trx_lic_medical_certificate.Add(new Models.t_trx_lic_medical_certificate()
                        {
                            id_trx_lic_med_certi = System.Guid.NewGuid().ToString().ToUpper(),
                            id_trx_license = id_trx_license,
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

                        // Stores the TOEFL certificate number and score as posted. The uniqueness
                        // check above is the only guard against reusing a number.
                        context.t_trx_lic_toefl_certificate.Add(new Models.t_trx_lic_toefl_certificate()
                        {
                           id_trx_lic_toefl = System.Guid.NewGuid().ToString().ToUpper(),
                           id_trx_license = id_trx_license,
                           toefl_certi_no = model.TrxLicToeflCertificateViewModel.toefl_certi_no,
                           toefl_test_score = model.TrxLicToeflCertificateViewModel.toefl_test_score,
                           is_history = false,
                           is_active = true,
                           created_by = User.Identity.Name,
                           created_date = DateTime.Now,
                           updated_by = User.Identity.Name,
                           updated_date = DateTime.Now
                        });

                        // i walks the posted document list in step with the request files. The
                        // form must post the files under keys indexed the same way as the list.
                        int i = 0;
                        foreach (var item in model.MstDocUploadViewModel)
                        {
                            // The file key is built from the list position, so the third document
                            // (i = 2) is read from "[2].File". A missing file gives null, and the
                            // document row is still created without file data.
                            HttpPostedFileBase file = Request.Files["[" + i + "].File"];
                            if(file != null){
                                // Name, extension and bytes are written back into the posted list
                                // entry, and the entity below copies them from there.
                                model.MstDocUploadViewModel[i].doc_file_name = file.FileName;
                                using (BinaryReader reader = new BinaryReader(file.InputStream))
                                {
                                    // The extension comes from the client file name, for example
                                    // "scan.PDF" gives ".PDF". Case is kept as uploaded.
                                    model.MstDocUploadViewModel[i].doc_file_extension = Path.GetExtension(model.MstDocUploadViewModel[i].doc_file_name);
                                    // ContentLength is the declared upload size, so the whole
                                    // stream is read into memory as one byte array.
                                    model.MstDocUploadViewModel[i].doc_file_data = reader.ReadBytes(file.ContentLength);
                                }
                            }
                            // Each listed document gets a row whether or not a file arrived.
                            // doc_file_size and is_satisfied are copied from the posted model, not
                            // measured from the file.
                            t_trx_uploaded_document doc = new t_trx_uploaded_document()
                            {
                                id_trx_uploaded_doc = System.Guid.NewGuid().ToString().ToUpper(),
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

                            context.t_trx_uploaded_document.Add(doc);
                            i++;
                        }

                        // One log entry marks the creation. origin_table is left empty, and the
                        // message is built from the CREATED status passed for both of its
                        // arguments.
                        context.t_trx_log.Add(new t_trx_log {
                         id = System.Guid.NewGuid().ToString().ToUpper(),
                         id_tx = id_trx_license,
                         origin_table = string.Empty,
                         log_type = LogStatus.LOGTYPE,
                         message = LogStatus.MessageFormat(LogStatus.CREATED, LogStatus.CREATED),
                         status = LogStatus.SUCCESS,
                         created_by = User.Identity.Name,
                         created_dt = DateTime.Now 
                        });
                        try
                        {
                            // All rows added above are committed together, so a failure leaves no
                            // partial license behind. The exception is rethrown unchanged.
                            context.SaveChanges();
                        }
                        catch (Exception ex)
                        {
                            throw;
                        }
                    }
                    finally
                    {
                    }
                }
            }
            
            // Reached after a successful save and also when validation fails, so an invalid form
            // returns home rather than to the form.
            return RedirectToAction("Index", "Home");
        }

        /// <summary>
        /// Returns true when at least one TOEFL certificate row, active or not, already carries the
        /// given number. It opens its own short-lived context, separate from the one in Register.
        /// </summary>
        public bool IsExistToeflCertificateNo(string toefl_certi_no)
        {
            using (var context = new DbEntities())
            {
                // Counts matches in the database instead of loading rows. Any count above zero,
                // for example 2 duplicate rows, returns true.
                var count = context.t_trx_lic_toefl_certificate.Where(x => x.toefl_certi_no.Equals(toefl_certi_no)).Count();
                if (count > 0)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Shows an existing license in edit mode with the upload status, upload note and
        /// create-note panels off and the upload form on. The loaded model is kept in TempData for
        /// the POST.
        /// </summary>
        [CustomAuthorize]
        public ActionResult Edit(string p_sn, string p_id_trx_license)
        {
            ViewBag.documentUploadStatus = false;
            ViewBag.UploadDocumentForm = true;
            ViewBag.documentUploadNote = false;
            ViewBag.CreateNote = false;
            ViewBag.DocUploadFileSize = MstParameterDAL.GetDataById("MAX_FILE_UPLOAD_SIZE").param_value;
            SPLApprovalViewModel result = GetLicenseSPLDetailBySnAndId(p_sn, p_id_trx_license);
            // The activity label set on the model tells the shared view which mode it is
            // rendering. Each action sets its own label.
            result.wf_activity_name = "ACTE";
            TempData["edit_data"] = result;
            return View(result);
        }

        /// <summary>
        /// Saves corrections to the medical and TOEFL certificates of a license. It does not call
        /// the workflow service or change the workflow status; it only stamps the license as
        /// updated.
        /// </summary>
        [HttpPost]
        [CustomAuthorize]
        [ValidateAntiForgeryToken]
        public ActionResult Edit(SPLApprovalViewModel model)
        {
            // Record ids come from this TempData copy and field values from the posted model. If
            // the copy is missing, result is null and the lookups below throw.
            var result = TempData["edit_data"] as SPLApprovalViewModel;
            if (ModelState.IsValid)
            {
                using (var context = new Models.DbEntities())
                {
                    try
                    {
                        // The license row is reloaded only to stamp who changed it and when. A
                        // missing row gives null and the next assignment throws.
                        t_trx_license lic = context.t_trx_license.Where(x => x.id_trx_license == result.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                        lic.updated_by = User.Identity.Name;
                        lic.updated_date = DateTime.Now;

                        // The medical certificate is found by the id loaded in the GET, and its
                        // number and dates are overwritten with the posted values.
                        t_trx_lic_medical_certificate med = context.t_trx_lic_medical_certificate.Where(x => x.id_trx_lic_med_certi == result.TrxLicMedicalCertificateViewModel.id_trx_lic_med_certi).FirstOrDefault();
                        med.med_certi_no = model.TrxLicMedicalCertificateViewModel.med_certi_no;
                        med.from_date = model.TrxLicMedicalCertificateViewModel.from_date;
                        med.until_date = model.TrxLicMedicalCertificateViewModel.until_date;
                        med.updated_date = DateTime.Now;
                        med.updated_by = User.Identity.Name;

                        // The TOEFL row is found the same way. Its number is overwritten without
                        // the uniqueness check that Register applies.
                        t_trx_lic_toefl_certificate toefl = context.t_trx_lic_toefl_certificate.Where(x => x.id_trx_lic_toefl == result.TrxLicToeflCertificateViewModel.id_trx_lic_toefl).FirstOrDefault();
                        toefl.toefl_certi_no = model.TrxLicToeflCertificateViewModel.toefl_certi_no;
                        toefl.toefl_test_score = model.TrxLicToeflCertificateViewModel.toefl_test_score;
                        toefl.updated_by = User.Identity.Name;
                        toefl.updated_date = DateTime.Now;
                       
                       
                        try
                        {
                            // The license, medical and TOEFL changes are saved in one call.
                            context.SaveChanges();
                        }
                        catch (Exception ex)
                        {
                            throw;
                        }
                    }
                    finally
                    {
                    }
                }
            }

            return RedirectToAction("Index", "Home");
        }

        /// <summary>
        /// First review step. It shows the approval view with logs and the upload form, lets the
        /// reviewer edit the TOEFL data and offers the Y and R actions. The loaded model goes to
        /// the shared "approval_data" TempData key.
        /// </summary>
        [CustomAuthorize]
        public ActionResult ApprovalAct01(string p_sn, string p_id_trx_license)
        {
            ViewBag.Logs = true;
            ViewBag.UploadDocumentForm = true;
            // The three flags select the Y, N and R buttons. Here Y and R are on, so the reviewer
            // can approve or send the application back for revision.
            ViewBag.WFActions = WorkflowAction.GetWFActions(true, false, true);
            ViewBag.IsToeflEditable = true;
            // The serial number identifies the workflow item, and the id identifies the license.
            // Both are echoed back by the POST and checked by IsSameWorkItem.
            SPLApprovalViewModel result = GetLicenseSPLDetailBySnAndId(p_sn, p_id_trx_license);
            result.wf_activity_name = "ACT01";
            TempData["approval_data"] = result;
            return View("Approval", result);
        }

        /// <summary>
        /// Handles the first review decision. It advances the workflow, then updates document
        /// verdicts, adds document remarks, updates the medical dates, adds a note and a log entry,
        /// and on revise sets the REVISED status and mails the applicant.
        /// </summary>
        [ValidateAntiForgeryToken]
        [HttpPost]
        [CustomAuthorize]
        public ActionResult ApprovalAct01(SPLApprovalViewModel model)
        {
            // Consumes the copy stored by the GET. A later approval GET in the same session
            // overwrites this key.
            var result = TempData["approval_data"] as SPLApprovalViewModel;
            // Rejects posts whose license id or serial number differs from what the GET loaded, or
            // whose TempData copy is gone. Such posts go home without calling the workflow or
            // writing anything.
            if (!IsSameWorkItem(model, result))
            {
                return RedirectToAction("Index", "Home");
            }
            if (ModelState.IsValid)
            {
                // The pressed submit button is recognised by its name being present in the form,
                // so only the clicked button's name arrives.
                bool isYAction = Request.Form["action_Y"] != null;
                bool isNAction = Request.Form["action_N"] != null;
                bool isRAction = Request.Form["action_R"] != null;

                // The workflow action code is the first code in the list built for the pressed
                // flags.
                string actionCode = WorkflowAction.GetWFActions(isYAction, isNAction, isRAction).Select(a => a.kode).FirstOrDefault();
                // The status stays null unless R was pressed. On approval the license status
                // column is left untouched, and only the workflow service moves on.
                string id_wf_status = null;
                if (isRAction)
                {
                    id_wf_status = WorkflowStatus.REVISED;
                }
                // Any reply other than "1" skips all database work and still redirects home.
                string responseCode = "0";
                try
                {
                    // KONEKSI DO ACTION
                    responseCode = ServiceInterface.DoActionWorkflow(actionCode, model.TrxWfViewModel.sn, Session["appCode"] as string);
                }
                catch (Exception ex)
                {
                    // A failing workflow call is treated as a server error. Nothing has been
                    // written locally at that point.
                    return RedirectToAction("InternalError", "Error");
                }
                // Local rows are written only after the workflow has accepted the action, so the
                // database never records a step the workflow rejected.
                if (responseCode == "1")
                {
                    using (var context = new Models.DbEntities())
                    {
                        try
                        {
                            // Only the revise path changes the stored workflow status.
                            if(isRAction)
                            {
                                t_trx_license lic = context.t_trx_license.Where(x => x.id_trx_license == model.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                                lic.id_wf_status = id_wf_status;
                                lic.updated_by = User.Identity.Name;
                                lic.updated_date = DateTime.Now;
                            }
                           
                            // The documents to update come from the database, not from the form. A
                            // posted entry whose id is not stored for this license is ignored.
                            List<TrxUploadedDocumentViewModel> listUploadedDoc = TrxUploadedDocumentDAL.GetListTrxUploadedDocumentByLicenseId(model.TrxLicenseViewModel.id_trx_license);
                            foreach (var doc in listUploadedDoc)
                            {
                                // FirstOrDefault on a bool? projection yields null when the form
                                // has no entry for the document. A missing entry therefore clears
                                // the verdict instead of keeping it.
                                bool? isSatisfied = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).Select(a => a.is_satisfied).FirstOrDefault();
                                // A remark is read the same way. A missing entry or a null remark
                                // adds no remark row, but an empty string still does.
                                string note = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).Select(a => a.doc_remark).FirstOrDefault();

                                // The tracked entity is loaded in this context so the verdict
                                // change is saved below.
                                t_trx_uploaded_document uploadDoc = context.t_trx_uploaded_document.Where(x => x.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).FirstOrDefault();
                                uploadDoc.is_satisfied = isSatisfied;
                                uploadDoc.updated_by = User.Identity.Name;
                                uploadDoc.updated_date = DateTime.Now;

                                // Remarks are appended as new rows, so earlier remarks for the
                                // same document stay in place.
                                if(note != null){
                                    context.t_trx_uploaded_document_remarks.Add(new t_trx_uploaded_document_remarks(){
                                        id_trx_uploaded_doc_remarks = System.Guid.NewGuid().ToString().ToUpper(),
                                        id_trx_uploaded_doc = doc.id_trx_uploaded_doc,
                                        doc_remark = note,
                                        is_active = true,
                                        created_by = User.Identity.Name,
                                        created_date = DateTime.Now
                                    });
                                }
                            }

                            // Update Exam Date Medical Cert
                            t_trx_lic_medical_certificate medical = context.t_trx_lic_medical_certificate.Where(x => x.id_trx_lic_med_certi == model.TrxLicMedicalCertificateViewModel.id_trx_lic_med_certi).FirstOrDefault();
                            // Only the validity dates of the medical certificate are changed in
                            // this step; its number stays as stored.
                            medical.from_date = model.TrxLicMedicalCertificateViewModel.from_date;
                            medical.until_date = model.TrxLicMedicalCertificateViewModel.until_date;
                            medical.updated_date = DateTime.Now;
                            medical.updated_by = User.Identity.Name;

                            // Every decision adds a non-draft note tied to both the license and
                            // the workflow serial number, so notes can be grouped by step.
                            context.t_trx_license_notes.Add(new t_trx_license_notes(){
                                id_trx_lic_notes = System.Guid.NewGuid().ToString().ToUpper(),
                                id_trx_license = model.TrxLicenseViewModel.id_trx_license,
                                wf_sn = model.TrxWfViewModel.sn,
                                notes = model.Notes,
                                is_draft = false,
                                is_active = true,
                                created_by = User.Identity.Name,
                                created_date = DateTime.Now,
                                updated_by = User.Identity.Name,
                                updated_date = DateTime.Now
                            });

                            // The log message records UPDATED together with REVISED when R was
                            // pressed and APPROVED otherwise.
                            context.t_trx_log.Add(new t_trx_log
                            {
                                id = System.Guid.NewGuid().ToString().ToUpper(),
                                id_tx = model.TrxLicenseViewModel.id_trx_license,
                                origin_table = string.Empty,
                                log_type = LogStatus.LOGTYPE,
                                message = LogStatus.MessageFormat(LogStatus.UPDATED,  (isRAction == true ? LogStatus.REVISED : LogStatus.APPROVED)),
                                status = LogStatus.SUCCESS,
                                created_by = User.Identity.Name,
                                created_dt = DateTime.Now
                            });
                            try
                            {
                                // The revision mail is sent only after the save succeeds. A mail
                                // failure is rethrown even though the data is already committed.
                                context.SaveChanges();
                                if (isRAction)
                                {
                                    SendEmailRevise(model);
                                }

                            }
                            catch (Exception ex)
                            {
                                throw;
                            }
                        }
                        finally
                        {
                        }
                    }
                }
            }
            return RedirectToAction("Index", "Home");
        }

        /// <summary>
        /// Second review step. It matches the first, except that the remark log is shown and the
        /// TOEFL fields are read-only. The Y and R actions are offered.
        /// </summary>
        [CustomAuthorize]
        public ActionResult ApprovalAct02(string p_sn, string p_id_trx_license)
        {
            ViewBag.Logs = true;
            ViewBag.UploadDocumentForm = true;
            ViewBag.RemarkLog = true;
            ViewBag.WFActions = WorkflowAction.GetWFActions(true, false, true);
            // The view locks the TOEFL fields. The POST also never writes TOEFL data.
            ViewBag.IsToeflEditable = false;
            SPLApprovalViewModel result = GetLicenseSPLDetailBySnAndId(p_sn, p_id_trx_license);
            result.wf_activity_name = "ACT02";
            TempData["approval_data"] = result;
            return View("Approval", result);
        }

        /// <summary>
        /// Handles the second review decision in the same way as ApprovalAct01: workflow call,
        /// document verdicts and remarks, a note, a log entry, and a status change plus mail on
        /// revise. Unlike ApprovalAct01 it leaves the medical certificate untouched.
        /// </summary>
        [ValidateAntiForgeryToken]
        [HttpPost]
        [CustomAuthorize]
        public ActionResult ApprovalAct02(SPLApprovalViewModel model)
        {
            var result = TempData["approval_data"] as SPLApprovalViewModel;
            if (!IsSameWorkItem(model, result))
            {
                return RedirectToAction("Index", "Home");
            }
            if (ModelState.IsValid)
            {
                bool isYAction = Request.Form["action_Y"] != null;
                bool isNAction = Request.Form["action_N"] != null;
                bool isRAction = Request.Form["action_R"] != null;

                string actionCode = WorkflowAction.GetWFActions(isYAction, isNAction, isRAction).Select(a => a.kode).FirstOrDefault();
                string id_wf_status = null;
                if (isRAction)
                {
                    id_wf_status = WorkflowStatus.REVISED;
                }
                string responseCode = "0";
                try
                {
                    // KONEKSI DO ACTION
                    responseCode = ServiceInterface.DoActionWorkflow(actionCode, model.TrxWfViewModel.sn, Session["appCode"] as string);
                }
                catch (Exception ex)
                {
                    return RedirectToAction("InternalError", "Error");
                }
                // Database work happens only when the workflow accepted the action. Any other
                // reply falls through to the redirect.
                if (responseCode == "1")
                {
                    using (var context = new Models.DbEntities())
                    {
                        try
                        {

                            // As in the first step, the status changes only on revise. Approval
                            // leaves the stored status to earlier or later steps.
                            if(isRAction){
                               t_trx_license lic = context.t_trx_license.Where(x => x.id_trx_license == model.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                               lic.id_wf_status = id_wf_status;
                               lic.updated_by = User.Identity.Name;
                               lic.updated_date = DateTime.Now;
                            }

                            // Document verdicts are again driven by the stored document list and
                            // matched by id against the posted entries.
                            List<TrxUploadedDocumentViewModel> listUploadedDoc = TrxUploadedDocumentDAL.GetListTrxUploadedDocumentByLicenseId(model.TrxLicenseViewModel.id_trx_license);
                            foreach (var doc in listUploadedDoc)
                            {
                                bool? isSatisfied = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).Select(a => a.is_satisfied).FirstOrDefault();
                                string note = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).Select(a => a.doc_remark).FirstOrDefault();

                                t_trx_uploaded_document uploadDoc = context.t_trx_uploaded_document.Where(x => x.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).FirstOrDefault();
                                uploadDoc.is_satisfied = isSatisfied;
                                uploadDoc.updated_by = User.Identity.Name;
                                uploadDoc.updated_date = DateTime.Now;

                                if(note != null){
                                    context.t_trx_uploaded_document_remarks.Add(new t_trx_uploaded_document_remarks(){
                                        id_trx_uploaded_doc_remarks = System.Guid.NewGuid().ToString().ToUpper(),
                                        id_trx_uploaded_doc = doc.id_trx_uploaded_doc,
                                        doc_remark = note,
                                        is_active = true,
                                        created_by = User.Identity.Name,
                                        created_date = DateTime.Now
                                    });
                                }
                            }
                            
                            context.t_trx_license_notes.Add(new t_trx_license_notes()
                            {
                                id_trx_lic_notes = System.Guid.NewGuid().ToString().ToUpper(),
                                id_trx_license = model.TrxLicenseViewModel.id_trx_license,
                                wf_sn = model.TrxWfViewModel.sn,
                                notes = model.Notes,
                                is_draft = false,
                                is_active = true,
                                created_by = User.Identity.Name,
                                created_date = DateTime.Now,
                                updated_by = User.Identity.Name,
                                updated_date = DateTime.Now
                            });

                            // The message pairs UPDATED with REVISED or APPROVED depending on
                            // whether R was pressed.
                            context.t_trx_log.Add(new t_trx_log
                            {
                                id = System.Guid.NewGuid().ToString().ToUpper(),
                                id_tx = model.TrxLicenseViewModel.id_trx_license,
                                origin_table = string.Empty,
                                log_type = LogStatus.LOGTYPE,
                                message = LogStatus.MessageFormat(LogStatus.UPDATED, (isRAction == true ? LogStatus.REVISED : LogStatus.APPROVED)),
                                status = LogStatus.SUCCESS,
                                created_by = User.Identity.Name,
                                created_dt = DateTime.Now
                            });
                            try
                            {
                                context.SaveChanges();
                                // Only revise sends mail at this step, and only after the commit.
                                if (isRAction)
                                {
                                    SendEmailRevise(model);
                                }
                               
                            }
                            catch (Exception ex)
                            {
                                throw;
                            }
                        }
                        finally
                        {
                        }
                    }
                }
            }
            return RedirectToAction("Index", "Home");
        }

        /// <summary>
        /// Final decision step. Upload status, notes and the remark log are hidden, and the
        /// reviewer chooses between approve and reject.
        /// </summary>
        [CustomAuthorize]
        public ActionResult ApprovalAct03(string p_sn, string p_id_trx_license)
        {
            ViewBag.Logs = true;
            ViewBag.UploadDocumentForm = true;
            ViewBag.documentUploadStatus = false;
            ViewBag.IsToeflEditable = false;
            ViewBag.documentUploadNote = false;
            ViewBag.RemarkLog = false;
            // Flags Y and N give approve and reject buttons, with no revise option at this step.
            List<WorkflowAction> listAction = WorkflowAction.GetWFActions(true, true, false);
            // The first button's caption is replaced with "Approved". This assumes the Y action is
            // first in the returned list.
            listAction[0].name = "Approved";
            ViewBag.WFActions = listAction;
            SPLApprovalViewModel result = GetLicenseSPLDetailBySnAndId(p_sn, p_id_trx_license);
            result.wf_activity_name = "ACT03";
            TempData["approval_data"] = result;
            return View("Approval", result);
        }

        /// <summary>
        /// Handles the final approve or reject decision. After the workflow accepts it, the license
        /// status becomes PRINT on approval and REJECTED on rejection. Approval also stamps the
        /// issue date, and document verdicts, remarks, a note and a log entry are written as in the
        /// earlier steps.
        /// </summary>
        [ValidateAntiForgeryToken]
        [HttpPost]
        [CustomAuthorize]
        public ActionResult ApprovalAct03(SPLApprovalViewModel model)
        {
            var result = TempData["approval_data"] as SPLApprovalViewModel;
            if (!IsSameWorkItem(model, result))
            {
                return RedirectToAction("Index", "Home");
            }
            if (ModelState.IsValid)
            {
                bool isYAction = Request.Form["action_Y"] != null;
                bool isNAction = Request.Form["action_N"] != null;
                bool isRAction = Request.Form["action_R"] != null;

                // The action code is derived from the pressed button in the same way as in the
                // earlier steps.
                string actionCode = WorkflowAction.GetWFActions(isYAction, isNAction, isRAction).Select(a => a.kode).FirstOrDefault();

                // Starts as an empty string, not null. If neither Y nor N arrives, the license
                // status is overwritten with "" below.
                string id_wf_status = "";
                if (isYAction)
                {
                    // Approval moves the license to PRINT, the status that ApprovalAct04 then
                    // changes to SCAN.
                    id_wf_status = WorkflowStatus.PRINT;
                }
                else if (isNAction)
                {
                    id_wf_status = WorkflowStatus.REJECTED;
                }
                 
                string responseCode = "0";
                try
                {
                    // KONEKSI DO ACTION
                    responseCode = ServiceInterface.DoActionWorkflow(actionCode, model.TrxWfViewModel.sn, Session["appCode"] as string);
                }
                catch (Exception ex)
                {
                    return RedirectToAction("InternalError", "Error");
                }
                if (responseCode == "1")
                {
                    using (var context = new Models.DbEntities())
                    {
                        try
                        {
                            // Unlike the earlier steps, the status is written on every path, so
                            // the outcome of this step always lands in the license row.
                            t_trx_license lic = context.t_trx_license.Where(x => x.id_trx_license == model.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                            lic.id_wf_status = id_wf_status;
                            lic.updated_by = User.Identity.Name;
                            lic.updated_date = DateTime.Now;
                            // The issue date is set once, at approval time. Rejection leaves it
                            // unchanged.
                            if (isYAction)
                            {
                                lic.lic_issued_date = DateTime.Now;
                            }

                            // Document verdicts and remarks are saved here too, even though this
                            // step's view hides the upload status and notes.
                            List<TrxUploadedDocumentViewModel> listUploadedDoc = TrxUploadedDocumentDAL.GetListTrxUploadedDocumentByLicenseId(model.TrxLicenseViewModel.id_trx_license);
                            foreach (var doc in listUploadedDoc)
                            {
                                bool? isSatisfied = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).Select(a => a.is_satisfied).FirstOrDefault();
                                string note = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).Select(a => a.doc_remark).FirstOrDefault();

                                t_trx_uploaded_document uploadDoc = context.t_trx_uploaded_document.Where(x => x.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).FirstOrDefault();
                                uploadDoc.is_satisfied = isSatisfied;
                                uploadDoc.updated_by = User.Identity.Name;
                                uploadDoc.updated_date = DateTime.Now;

                                if (note != null)
                                {
                                    context.t_trx_uploaded_document_remarks.Add(new t_trx_uploaded_document_remarks()
                                    {
                                        id_trx_uploaded_doc_remarks = System.Guid.NewGuid().ToString().ToUpper(),
                                        id_trx_uploaded_doc = doc.id_trx_uploaded_doc,
                                        doc_remark = note,
                                        is_active = true,
                                        created_by = User.Identity.Name,
                                        created_date = DateTime.Now
                                    });
                                }
                            }

                            context.t_trx_license_notes.Add(new t_trx_license_notes()
                            {
                                id_trx_lic_notes = System.Guid.NewGuid().ToString().ToUpper(),
                                id_trx_license = model.TrxLicenseViewModel.id_trx_license,
                                wf_sn = model.TrxWfViewModel.sn,
                                notes = model.Notes,
                                is_draft = false,
                                is_active = true,
                                created_by = User.Identity.Name,
                                created_date = DateTime.Now,
                                updated_by = User.Identity.Name,
                                updated_date = DateTime.Now
                            });

                            // The message pairs UPDATED with REJECTED when N was pressed and with
                            // PRINT in every other case.
                            context.t_trx_log.Add(new t_trx_log
                            {
                                id = System.Guid.NewGuid().ToString().ToUpper(),
                                id_tx = model.TrxLicenseViewModel.id_trx_license,
                                origin_table = string.Empty,
                                log_type = LogStatus.LOGTYPE,
                                message = LogStatus.MessageFormat(LogStatus.UPDATED, (isNAction == true ? LogStatus.REJECTED : LogStatus.PRINT)),
                                status = LogStatus.SUCCESS,
                                created_by = User.Identity.Name,
                                created_dt = DateTime.Now
                            });
                            try
                            {
                                context.SaveChanges();
                            }
                            catch (Exception ex)
                            {
                                throw;
                            }
                        }
                        finally
                        {
                        }
                    }
                }
            }
            return RedirectToAction("Index", "Home");
        }

        /// <summary>
        /// Print step. It shows the license generation panel and a single print button, and it runs
        /// a stored procedure on the license before loading the details.
        /// </summary>
        [CustomAuthorize]
        public ActionResult ApprovalAct04(string p_sn, string p_id_trx_license)
        {
            ViewBag.Logs = true;
            ViewBag.RemarkLog = true;
            ViewBag.GenerateLicense = true;
            // The print button replaces the Y/N/R set, and the POST always sends action "Y".
            ViewBag.WFActions = WorkflowAction.GetButtonPrint();
            ViewBag.IsToeflEditable = false;
            using (var context = new Models.DbEntities())
            {
                // The procedure runs on every visit to this page, before the details are loaded,
                // so its changes show up in the model read below.
                context.sp_set_active_by_ishistory(p_id_trx_license, true, false);
            }
          
            SPLApprovalViewModel result = GetLicenseSPLDetailBySnAndId(p_sn, p_id_trx_license);
            result.wf_activity_name = "ACT04";
            TempData["approval_data"] = result;
            return View("Approval", result);
        }

        /// <summary>
        /// Records that the license was printed. After the workflow accepts "Y", the license status
        /// becomes SCAN and a note and a log entry are added. No documents are touched.
        /// </summary>
        [ValidateAntiForgeryToken]
        [HttpPost]
        [CustomAuthorize]
        public ActionResult ApprovalAct04(SPLApprovalViewModel model)
        {
            var result = TempData["approval_data"] as SPLApprovalViewModel;
            if (!IsSameWorkItem(model, result))
            {
                return RedirectToAction("Index", "Home");
            }
            if (ModelState.IsValid)
            {
                // The status is fixed for this step, because only one action is possible.
                string id_wf_status = WorkflowStatus.SCAN;
                // The action code is hard-coded, so no form button flags are read here.
                string actionCode = "Y";
                string responseCode = "0";
                try
                {
                    // KONEKSI DO ACTION
                    responseCode = ServiceInterface.DoActionWorkflow(actionCode, model.TrxWfViewModel.sn, Session["appCode"] as string);
                }
                catch (Exception ex)
                {
                    return RedirectToAction("InternalError", "Error");
                }
                if (responseCode == "1")
                {
                    using (var context = new Models.DbEntities())
                    {
                        try
                        {
                            // Only the status and update stamp change on the license row.
                            t_trx_license lic = context.t_trx_license.Where(x => x.id_trx_license == model.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                            lic.id_wf_status = id_wf_status;
                            lic.updated_by = User.Identity.Name;
                            lic.updated_date = DateTime.Now;

                            context.t_trx_license_notes.Add(new t_trx_license_notes()
                            {
                                id_trx_lic_notes = System.Guid.NewGuid().ToString().ToUpper(),
                                id_trx_license = model.TrxLicenseViewModel.id_trx_license,
                                wf_sn = model.TrxWfViewModel.sn,
                                notes = model.Notes,
                                is_draft = false,
                                is_active = true,
                                created_by = User.Identity.Name,
                                created_date = DateTime.Now,
                                updated_by = User.Identity.Name,
                                updated_date = DateTime.Now
                            });

                            context.t_trx_log.Add(new t_trx_log
                            {
                                id = System.Guid.NewGuid().ToString().ToUpper(),
                                id_tx = model.TrxLicenseViewModel.id_trx_license,
                                origin_table = string.Empty,
                                log_type = LogStatus.LOGTYPE,
                                message = LogStatus.MessageFormat(LogStatus.UPDATED,  LogStatus.SCAN),
                                status = LogStatus.SUCCESS,
                                created_by = User.Identity.Name,
                                created_dt = DateTime.Now
                            });
                            try
                            {
                                context.SaveChanges();
                            }
                            catch (Exception ex)
                            {
                                throw;
                            }
                        }
                        finally
                        {
                        }
                    }
                }
            }
            return RedirectToAction("Index", "Home");
        }

        /// <summary>
        /// Scan step. It shows the upload for the scanned license and a finish button.
        /// </summary>
        [CustomAuthorize]
        public ActionResult ApprovalAct05(string p_sn, string p_id_trx_license)
        {
            ViewBag.Logs = true;
            ViewBag.UploadLicenseScan = true;
            ViewBag.WFActions = WorkflowAction.GetButtonFinish();
            ViewBag.IsToeflEditable = false;
            SPLApprovalViewModel result = GetLicenseSPLDetailBySnAndId(p_sn, p_id_trx_license);
            result.wf_activity_name = "ACT05";
            TempData["approval_data"] = result;
            return View("Approval", result);
        }

        /// <summary>
        /// Completes the license. After the workflow accepts "Y", it sets FINISHED, adds a note,
        /// stores the scanned license file if one was sent, logs the step, commits, and then mails
        /// the applicant.
        /// </summary>
        [ValidateAntiForgeryToken]
        [HttpPost]
        [CustomAuthorize]
        public ActionResult ApprovalAct05(SPLApprovalViewModel model)
        {
            var result = TempData["approval_data"] as SPLApprovalViewModel;
            if (!IsSameWorkItem(model, result))
            {
                return RedirectToAction("Index", "Home");
            }
            if (ModelState.IsValid)
            {
                 // The status is fixed, because only the finish action exists at this step.
                 string id_wf_status = WorkflowStatus.FINISHED;
                string actionCode = "Y";
                string responseCode = "0";
                try
                {
                    // KONEKSI DO ACTION
                    responseCode = ServiceInterface.DoActionWorkflow(actionCode, model.TrxWfViewModel.sn, Session["appCode"] as string);
                }
                catch (Exception ex)
                {
                    return RedirectToAction("InternalError", "Error");
                }

                if (responseCode == "1")
                {
                    using (var context = new Models.DbEntities())
                    {
                        try
                        { 
                            t_trx_license lic = context.t_trx_license.Where(x => x.id_trx_license == model.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                            lic.id_wf_status = id_wf_status;
                            lic.updated_by = User.Identity.Name;
                            lic.updated_date = DateTime.Now;
                            context.t_trx_license_notes.Add(new t_trx_license_notes()
                            {
                                id_trx_lic_notes = System.Guid.NewGuid().ToString().ToUpper(),
                                id_trx_license = model.TrxLicenseViewModel.id_trx_license,
                                wf_sn = model.TrxWfViewModel.sn,
                                notes = model.Notes,
                                is_draft = false,
                                is_active = true,
                                created_by = User.Identity.Name,
                                created_date = DateTime.Now,
                                updated_by = User.Identity.Name,
                                updated_date = DateTime.Now
                            });
                            // The scan file is posted under the property-path key of the upload
                            // view model, not under an index.
                            HttpPostedFileBase file = Request.Files["TrxLicenseUploadViewModel.File"];
                            if(file != null){
                                // When no file arrives, no upload row is created, and the license
                                // still finishes.
                                model.TrxLicenseUploadViewModel.doc_file_name = file.FileName;
                                using (BinaryReader reader = new BinaryReader(file.InputStream))
                                {
                                    model.TrxLicenseUploadViewModel.doc_file_data = reader.ReadBytes(file.ContentLength);
                                }

                                // The upload id is a Guid value rather than a string. Extension
                                // and size are copied from the posted model, not derived from the
                                // file.
                                context.t_trx_license_upload.Add(new t_trx_license_upload()
                                {
                                    id_trx_license_upload = Guid.NewGuid(),
                                    id_trx_license = lic.id_trx_license,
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

                            context.t_trx_log.Add(new t_trx_log
                            {
                                id = System.Guid.NewGuid().ToString().ToUpper(),
                                id_tx = model.TrxLicenseViewModel.id_trx_license,
                                origin_table = string.Empty,
                                log_type = LogStatus.LOGTYPE,
                                message = LogStatus.MessageFormat(LogStatus.UPDATED, LogStatus.FINISHED),
                                status = LogStatus.SUCCESS,
                                created_by = User.Identity.Name,
                                created_dt = DateTime.Now
                            });
                            try
                            {
                                context.SaveChanges();
                                // The completion mail goes out only after the commit. If it
                                // throws, the status is already saved and the exception is
                                // rethrown.
                                SendEmail(model);
                            }
                            catch (Exception ex)
                            {
                                throw;
                            }
                        }
                        finally
                        {
                        }
                    }
                }
            }
            return RedirectToAction("Index", "Home");
        }

        /// <summary>
        /// Delivery step. It shows the delivered button and the registration-number check, with
        /// TOEFL read-only.
        /// </summary>
        [CustomAuthorize]
        public ActionResult ApprovalAct06(string p_sn, string p_id_trx_license)
        {
            ViewBag.Logs = true;
            ViewBag.WFActions = WorkflowAction.GetButtonDelivered();
            // Turns on the registration-number check panel in the shared view.
            ViewBag.CheckingRegNo = true;
            ViewBag.IsToeflEditable = false;
            SPLApprovalViewModel result = GetLicenseSPLDetailBySnAndId(p_sn, p_id_trx_license);
            result.wf_activity_name = "ACT06";
            TempData["approval_data"] = result;
            return View("Approval", result);
        }

        /// <summary>
        /// Records handover of the license. After the workflow accepts "Y", the status becomes
        /// DELIVERED, the recipient's name and ID card are stored, and a note and a log entry are
        /// added.
        /// </summary>
        [ValidateAntiForgeryToken]
        [HttpPost]
        [CustomAuthorize]
        public ActionResult ApprovalAct06(SPLApprovalViewModel model)
        {
            var result = TempData["approval_data"] as SPLApprovalViewModel;
            if (!IsSameWorkItem(model, result))
            {
                return RedirectToAction("Index", "Home");
            }
            if (ModelState.IsValid)
            {
                string id_wf_status = WorkflowStatus.DELIVERED;
                string actionCode = "Y";
                string responseCode = "0";
                try
                {
                    // KONEKSI DO ACTION
                    responseCode = ServiceInterface.DoActionWorkflow(actionCode, model.TrxWfViewModel.sn, Session["appCode"] as string);
                }
                catch (Exception ex)
                {
                    return RedirectToAction("InternalError", "Error");
                }

                if (responseCode == "1")
                {
                    using (var context = new Models.DbEntities())
                    {
                        try
                        {
                            t_trx_license lic = context.t_trx_license.Where(x => x.id_trx_license == model.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                            lic.id_wf_status = id_wf_status;
                            lic.updated_by = User.Identity.Name;
                            lic.updated_date = DateTime.Now;
                            // The recipient name and ID card come straight from the posted form.
                            lic.accepted_by = model.TrxLicenseViewModel.accepted_by;
                            lic.id_card_accepted = model.TrxLicenseViewModel.id_card_accepted;
                            
                            context.t_trx_license_notes.Add(new t_trx_license_notes()
                            {
                                id_trx_lic_notes = System.Guid.NewGuid().ToString().ToUpper(),
                                id_trx_license = model.TrxLicenseViewModel.id_trx_license,
                                wf_sn = model.TrxWfViewModel.sn,
                                notes = model.Notes,
                                is_draft = false,
                                is_active = true,
                                created_by = User.Identity.Name,
                                created_date = DateTime.Now,
                                updated_by = User.Identity.Name,
                                updated_date = DateTime.Now
                            });

                            context.t_trx_log.Add(new t_trx_log
                            {
                                id = System.Guid.NewGuid().ToString().ToUpper(),
                                id_tx = model.TrxLicenseViewModel.id_trx_license,
                                origin_table = string.Empty,
                                log_type = LogStatus.LOGTYPE,
                                message = LogStatus.MessageFormat(LogStatus.UPDATED, LogStatus.DELIVERED),
                                status = LogStatus.SUCCESS,
                                created_by = User.Identity.Name,
                                created_dt = DateTime.Now
                            });
                            try
                            {
                                context.SaveChanges();
                            }
                            catch (Exception ex)
                            {
                                throw;
                            }
                        }
                        finally
                        {
                        }
                    }
                }
            }
            return RedirectToAction("Index", "Home");
        }

        /// <summary>
        /// Read-only display of a license in the shared approval view with the accepted-by name
        /// shown. It stores nothing in TempData, so no POST can pass the work-item check on the
        /// strength of this page.
        /// </summary>
        [CustomAuthorize]
        public ActionResult Views(string p_sn, string p_id_trx_license)
        {
            ViewBag.documentUploadStatus = false;
            ViewBag.UploadDocumentForm = true;
            ViewBag.documentUploadNote = false;
            ViewBag.CreateNote = false;
            ViewBag.ViewAcceptName = true;
            ViewBag.IsToeflEditable = false;
            SPLApprovalViewModel result = GetLicenseSPLDetailBySnAndId(p_sn, p_id_trx_license);
            result.wf_activity_name = "ACTV";

            return View("Approval", result);
        }

        /// <summary>
        /// Builds the full view model for one license and workflow item, used by every page except
        /// Register. Each part comes from its own data-access call.
        /// </summary>
        private SPLApprovalViewModel GetLicenseSPLDetailBySnAndId(string sn, string id_trx_license)
        {
            SPLApprovalViewModel result = new SPLApprovalViewModel();
            result.TrxLicenseViewModel = TrxLicenseDAL.GetTrxLicenseById(id_trx_license);
            // The license must exist. A null result makes this line throw, since the applicant is
            // looked up through its id.
            result.Applicant = MstApplicantDAL.GetApplicantById(result.TrxLicenseViewModel.id_applicant);
            // Only the medical certificate falls back to an empty object. The TOEFL section below
            // can be null when no row exists.
            result.TrxLicMedicalCertificateViewModel = TrxLicMedicalCertificateDAL.GetTrxLicMedicalCertificateByLicenseId(id_trx_license) ?? new TrxLicMedicalCertificateViewModel();
            result.TrxLicToeflCertificateViewModel = TrxLicToeflCertificateDAL.GetTrxLicToeflCertificateByLicenseId(id_trx_license);
            result.TrxLicenseNotesViewModel = TrxLicenseNotesDAL.GetListTrxLicenseNotesByLicenseId(id_trx_license);
            // The workflow item is loaded by serial number. IsSameWorkItem later compares this
            // serial number with the posted one.
            result.TrxWfViewModel = TrxWfDAL.GetTrxWfBySn(sn);
            // Documents come from the join query so the view gets the document details along with
            // the stored verdicts.
            result.MstDocUploadViewModel = TrxUploadedDocumentDAL.GetListTrxUploadedDocumentByLicenseIdWithJoin(id_trx_license);
            // A fresh upload model gives the scan upload field something to bind to.
            result.TrxLicenseUploadViewModel = new TrxLicenseUploadViewModel();
            return result;
        }

        /// <summary>
        /// True only when both models and both of their license and workflow parts are present and
        /// the license id and serial number match. The static object.Equals treats two nulls as
        /// equal, so a pair with null ids on both sides passes. For example, a post naming license
        /// "A" against a loaded "B" fails and sends the user home.
        /// </summary>
        private static bool IsSameWorkItem(SPLApprovalViewModel posted, SPLApprovalViewModel loaded)
        {
            return posted != null && loaded != null
                && posted.TrxLicenseViewModel != null && loaded.TrxLicenseViewModel != null
                && posted.TrxWfViewModel != null && loaded.TrxWfViewModel != null
                && Equals(posted.TrxLicenseViewModel.id_trx_license, loaded.TrxLicenseViewModel.id_trx_license)
                && Equals(posted.TrxWfViewModel.sn, loaded.TrxWfViewModel.sn);
        }

        /// <summary>
        /// Revision form for an application sent back by a reviewer. It loads the details, the
        /// upload size limit and the SKILL01 minimum date, and keeps the model in TempData under
        /// "revise_data".
        /// </summary>
        [CustomAuthorize]
        public ActionResult Revise(string p_sn, string p_id_trx_license)
        {
            SPLApprovalViewModel result = GetLicenseSPLDetailBySnAndId(p_sn, p_id_trx_license);
            ViewBag.DocUploadFileSize = MstParameterDAL.GetDataById("MAX_FILE_UPLOAD_SIZE").param_value;
            result.wf_activity_name = "ACTR";
            TempData["revise_data"] = result;
            // The SOP type is taken from the loaded license, so the license must have been found.
            ViewData["SKILL01"] = MstMappingSkillLessTimeDAL.GetMinDateBySopTypeAndSkill(result.TrxLicenseViewModel.id_sop_type, "SKILL01");
            return View("Revise", result);
        }

        /// <summary>
        /// Resubmits a revised application. It advances the workflow, moves the license to
        /// INPROGRESS, overwrites the certificates, and replaces only those documents whose stored
        /// verdict is false. Then it adds a note. No log entry is written at this step.
        /// </summary>
        [ValidateAntiForgeryToken]
        [HttpPost]
        [CustomAuthorize]
        public ActionResult Revise(SPLApprovalViewModel model)
        {
            // Ids, the serial number and the previous document verdicts come from this TempData
            // copy. The posted model supplies only the new values, and there is no work-item check
            // against it.
            var result = TempData["revise_data"] as SPLApprovalViewModel;
            // An invalid form returns home without calling the workflow.
            if (!ModelState.IsValid)
            {
                return RedirectToAction("Index", "Home");
            }
            string id_wf_status = WorkflowStatus.INPROGRESS;
            string actionCode = "Y";
            string responseCode = "0";
            // The serial number comes from the stored copy, and the third argument is the user
            // name rather than the Session application code the approval steps pass.
            try
            {
                // KONEKSI DO ACTION
                responseCode = ServiceInterface.DoActionWorkflow(actionCode, result.TrxWfViewModel.sn, User.Identity.Name);
            }
            catch (Exception ex)
            {
                return RedirectToAction("InternalError", "Error");
            }

            // Any reply other than "1" skips all database work and also redirects home.
            if (responseCode == "1")
            {
                // This repeats the validity check made above, so it is always true here.
                if (ModelState.IsValid)
                {
                    using (var context = new Models.DbEntities())
                    {
                        // The license is found through the stored id and set to INPROGRESS, the
                        // same value as id_wf_status above.
                        try
                        {
                            //Model Entities Updated
                            t_trx_license lic = context.t_trx_license.Where(x => x.id_trx_license == result.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                            lic.id_wf_status = WorkflowStatus.INPROGRESS;
                            lic.updated_by = User.Identity.Name;
                            lic.updated_date = DateTime.Now;

                            //Update Medical ExamDate and certificate num
                            t_trx_lic_medical_certificate med = context.t_trx_lic_medical_certificate.Where(x => x.id_trx_lic_med_certi == result.TrxLicMedicalCertificateViewModel.id_trx_lic_med_certi).FirstOrDefault();
                            med.med_certi_no = model.TrxLicMedicalCertificateViewModel.med_certi_no;
                            med.from_date = model.TrxLicMedicalCertificateViewModel.from_date;
                            med.until_date = model.TrxLicMedicalCertificateViewModel.until_date;
                            med.updated_date = DateTime.Now;
                            med.updated_by = User.Identity.Name;

                            //Update Toefl Certificate
                            t_trx_lic_toefl_certificate toefl = context.t_trx_lic_toefl_certificate.Where(x => x.id_trx_lic_toefl == result.TrxLicToeflCertificateViewModel.id_trx_lic_toefl).FirstOrDefault();
                            toefl.toefl_certi_no = model.TrxLicToeflCertificateViewModel.toefl_certi_no;
                            toefl.toefl_test_score = model.TrxLicToeflCertificateViewModel.toefl_test_score;
                            toefl.updated_by = User.Identity.Name;
                            toefl.updated_date = DateTime.Now;

                            //Update Uploaded Document
                            int i = 0;
                            // Documents are walked by position. The posted list and the form file
                            // keys must follow the same order, and entry i reads file "[i].File".
                            foreach (var doc in model.MstDocUploadViewModel)
                            {
                                // Finds the stored state of the same document by id. A posted id
                                // that the GET did not load gives null, and the check below
                                // throws.
                                MstDocUploadViewModel OldUploadedDocument = result.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == model.MstDocUploadViewModel[i].id_trx_uploaded_doc).FirstOrDefault();
                                //Kalo document cuman yg statusnya satisfied = false aja
                                if (OldUploadedDocument.is_satisfied == false && OldUploadedDocument.is_satisfied != null)
                                {
                                    // The file is read only for rejected documents. Files posted
                                    // for other entries are ignored.
                                    HttpPostedFileBase file = Request.Files["[" + i + "].File"];
                                    if (file != null)
                                    {
                                        model.MstDocUploadViewModel[i].doc_file_name = file.FileName;
                                        using (BinaryReader reader = new BinaryReader(file.InputStream))
                                        {
                                            model.MstDocUploadViewModel[i].doc_file_data = reader.ReadBytes(file.ContentLength);
                                        }
                                    }

                                    t_trx_uploaded_document uploadDoc = context.t_trx_uploaded_document.Where(x => x.id_trx_uploaded_doc == OldUploadedDocument.id_trx_uploaded_doc).FirstOrDefault();
                                    uploadDoc.updated_by = User.Identity.Name;
                                    uploadDoc.updated_date = DateTime.Now;
                                    // A zero-length upload keeps the old file. Extension and size
                                    // are taken from the posted model, not computed from the file.
                                    if (file != null && file.ContentLength > 0)
                                    {
                                        uploadDoc.doc_file_name = model.MstDocUploadViewModel[i].doc_file_name;
                                        uploadDoc.doc_file_extension = model.MstDocUploadViewModel[i].doc_file_extension;
                                        uploadDoc.doc_file_data = model.MstDocUploadViewModel[i].doc_file_data;
                                        uploadDoc.doc_file_size = model.MstDocUploadViewModel[i].doc_file_size;
                                    }
                                }
                                i++;

                            }

                            // The note is tied to the stored license and serial number, so a
                            // tampered form cannot attach it elsewhere.
                            context.t_trx_license_notes.Add(new t_trx_license_notes()
                            {
                                id_trx_lic_notes = System.Guid.NewGuid().ToString().ToUpper(),
                                id_trx_license = result.TrxLicenseViewModel.id_trx_license,
                                wf_sn = result.TrxWfViewModel.sn,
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
                                context.SaveChanges();
                            }
                            catch (Exception ex)
                            {
                                throw;
                            }
                        }
                        finally
                        {
                        }
                    }
                }
                return RedirectToAction("Index", "Home");
            }
            else
            {
                return RedirectToAction("Index", "Home");
            }
        }

        // Send Email
        private MstEmailViewModel SendEmail(SPLApprovalViewModel model)
        {
            // Sends the completion mail. It gathers the license, the applicant, the user who
            // created the license, the certificate abbreviation, two app settings and a link to
            // the PDF report, then hands them to MstEmailDAL. It returns the filled model.
            MstEmailViewModel email = new MstEmailViewModel();
            email.TrxLicense = model.TrxLicenseViewModel;
            email.Applicant = model.Applicant;
            // The recipient account is the user who created the license record, looked up by that
            // stored user name.
            email.MstUser = MstUserDAL.GetMstUserByUsername(model.TrxLicenseViewModel.created_by);
            email.CertificateName = MstLookupDAL.GetLookupAbbrByIdLookup(model.TrxLicenseViewModel.id_license_type);
            // Both settings must exist. A missing key yields null, and ToString then throws after
            // the database commit.
            email.SenderEmail = System.Configuration.ConfigurationManager.AppSettings["SenderEmail"].ToString();
            email.ImagePath = System.Configuration.ConfigurationManager.AppSettings["ImagePath"].ToString();
            string PdfPathUrl = Url.Action("GetPDFReport", "Reports", new { id_trx_license = model.TrxLicenseViewModel.id_trx_license }, Request.Url.Scheme).ToString();
            email.PdfPath = PdfPathUrl;
            MstEmailDAL.DeliveredEmailToUser(email);
            return email;
        }

        private MstEmailViewModel SendEmailRevise(SPLApprovalViewModel model)
        {
            // Sends the revision mail. It is built like SendEmail, but it also lists the documents
            // to redo and includes a link to the login page.
            MstEmailViewModel email = new MstEmailViewModel();
            email.TrxLicense = model.TrxLicenseViewModel;
            email.Applicant = model.Applicant;
            // The document list for the mail is loaded by license id after the save, so it
            // reflects the verdicts just committed.
            email.MstDocUploadViewModel = TrxUploadedDocumentDAL.GetDocUploadForEmailRevaise(email.TrxLicense.id_trx_license);
            email.MstUser = MstUserDAL.GetMstUserByUsername(model.TrxLicenseViewModel.created_by);
            email.CertificateName = MstLookupDAL.GetLookupAbbrByIdLookup(model.TrxLicenseViewModel.id_license_type);
            email.SenderEmail = System.Configuration.ConfigurationManager.AppSettings["SenderEmail"].ToString();
            email.ImagePath = System.Configuration.ConfigurationManager.AppSettings["ImagePath"].ToString();
            string PdfPathUrl = Url.Action("GetPDFReport", "Reports", new { id_trx_license = model.TrxLicenseViewModel.id_trx_license }, Request.Url.Scheme).ToString();
            email.PdfPath = PdfPathUrl;
            // An absolute login link built the same way as the PDF link, so the applicant can sign
            // in and revise.
            string UrlPath = Url.Action("Login", "Account", null, Request.Url.Scheme);
            email.UrlPath = UrlPath;
            MstEmailDAL.RevisedEmailToUser(email);
            return email;
        }
    }
}
