/*
 * Runs a basic-certificate licence application from registration through staged approval, revision
 * and delivery. GET actions build a BCEFormViewModel with GetLicenseBCEDetailBySnAndId and place
 * it in TempData. Each matching POST reads that snapshot back and checks that the posted licence
 * id matches it. It then calls ServiceInterface.DoActionWorkflow with the workflow serial number,
 * and only when that returns "1" does it stage status, document, certificate and note changes in
 * one DbEntities context and write them with a single SaveChanges. A POST therefore works only
 * after its GET has run in the same session. Notification emails go out only after the save
 * succeeds.
 */
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Collections.Generic;
using System;
using System.Configuration;
using PELDAREN.DAL;
using PELDAREN.Models;
using PELDAREN.ViewModels;
using PELDAREN.Helpers;
using PELDAREN.Services;
using Newtonsoft.Json;

namespace PELDAREN.Web.Controllers
{
    /// <summary>
    /// Every action except the private helpers carries CustomAuthorize. The approval steps share
    /// the "Approval" view and tell their screens apart through ViewBag flags and wf_activity_name.
    /// </summary>
    public class BCEApplicantController : Controller
    {
        /// <summary>
        /// Read-only display of an application. It stores nothing in TempData, so no POST follows
        /// from this page. Upload status and note creation are switched off, and the accept-name
        /// section is switched on.
        /// </summary>
        [CustomAuthorize]
        public ActionResult Views(string p_sn, string p_id_trx_license)
        {
            ViewBag.documentUploadStatus = false;
            ViewBag.UploadDocumentForm = true;
            ViewBag.documentUploadNote = false;
            ViewBag.CreateNote = false;
            ViewBag.ViewAcceptName = true;
            // The helper sets ViewBag.IsDisabled to true, so the fields on this view render
            // read-only.
            BCEFormViewModel bCEVM = GetLicenseBCEDetailBySnAndId(p_sn, p_id_trx_license);
            // "ACTV" is the activity name the shared Approval view receives for this display mode.
            // No approval POST accepts it.
            bCEVM.wf_activity_name = "ACTV";
            return View("Approval", bCEVM);
        }

        /// <summary>
        /// Prepares a blank registration form for one applicant and one SOP type. It fills the
        /// licence category and type from the hierarchy entry for that SOP type, and it fills the
        /// document checklist and the certificate list from lookups keyed by the same SOP type.
        /// </summary>
        [CustomAuthorize]
        public ActionResult Register(string id_applicant, string id_sop_type)
        {
            MstHierarchyLicenseViewModel licenseVM = null;
            BCEFormViewModel bCEVM = new BCEFormViewModel();

            string local_id_sop_type = id_sop_type;
            bCEVM.Applicant = MstApplicantDAL.GetApplicantById(id_applicant);
            // The hierarchy entry is dereferenced straight away, so the SOP type must have a
            // hierarchy row.
            licenseVM = MstHierarchyLicenseDAL.GetDataBySopType(local_id_sop_type);
            bCEVM.TrxLicenseViewModel = new TrxLicenseViewModel();
            bCEVM.TrxLicenseViewModel.id_applicant = id_applicant;
            bCEVM.TrxLicenseViewModel.id_license_category = licenseVM.id_license_category;
            bCEVM.TrxLicenseViewModel.id_license_type = licenseVM.id_license_type;
            bCEVM.TrxLicenseViewModel.id_sop_type = local_id_sop_type;
            // The radio phone number is copied from the applicant for display. The POST action
            // writes an empty string to the stored licence instead.
            bCEVM.TrxLicenseViewModel.radio_phone_no = bCEVM.Applicant.radio_telephone_number;
            bCEVM.TrxLicenseViewModel.id_sop_type_value = MstLookupDAL.GetLookupValueByIdLookup(bCEVM.TrxLicenseViewModel.id_sop_type);
            // The required-document list depends on the SOP type. Its order sets the "[i].File"
            // upload keys that the POST reads.
            bCEVM.MstDocUploadViewModel = MstLookupDAL.GetDocListByLookupId(local_id_sop_type);
            // The MAX_FILE_UPLOAD_SIZE parameter goes to the view as text, and the view uses it
            // for its own limit. The POST does not check the size again.
            ViewBag.DocUploadFileSize = MstParameterDAL.GetDataById("MAX_FILE_UPLOAD_SIZE").param_value;
            bCEVM.TrxLicExamBasicCertificateViewModel = MstLookupDAL.GetLookupBasicCertificateToTrxBySopType(local_id_sop_type);
            // Pre-marks the certificate whose abbreviation id equals the SOP type id. The lookup
            // list must contain such an entry, because FirstOrDefault's result is dereferenced
            // without a null check.
            bCEVM.TrxLicExamBasicCertificateViewModel.Where(a => a.id_basic_certificate_abbr == local_id_sop_type).FirstOrDefault().is_selected = true;
            // Keeps the prepared form so that a failed validation on POST can store it again for
            // the next attempt.
            TempData["register_data"] = bCEVM;
            return View(bCEVM);
        }

        [HttpPost]
        [CustomAuthorize]
        [ValidateAntiForgeryToken]
        public ActionResult Register(BCEFormViewModel model)
        {
            // Reading TempData marks the entry for removal at the end of this request. Because of
            // that, the invalid branch below puts it back.
            BCEFormViewModel bCEVM = TempData["register_data"] as BCEFormViewModel;
            if (!ModelState.IsValid)
            {
                // The view needs the upload size limit again when it is re-rendered with the
                // posted model and its validation errors.
                ViewBag.DocUploadFileSize = MstParameterDAL.GetDataById("MAX_FILE_UPLOAD_SIZE").param_value;
                TempData["register_data"] = bCEVM;
                return View(model);
            }
            if (ModelState.IsValid)
            {
                using (var db = new DbEntities())
                {
                    // One timestamp is shared by every row in this request, so the licence,
                    // certificates and documents all carry the same created and updated times.
                    var now = DateTime.Now;

                    // Insert trx_license
                    var id_trx_license = Guid.NewGuid().ToString().ToUpper();
                    // Creates the licence as a draft with status NEW. Its GUID key is generated
                    // here, in upper case, so the certificate and document rows below can
                    // reference it before anything is saved.
                    db.t_trx_license.Add(new t_trx_license
                    {
                        id_trx_license = id_trx_license,
                        id_license_category = model.TrxLicenseViewModel.id_license_category,
                        id_license_type = model.TrxLicenseViewModel.id_license_type,
                        id_sop_type = model.TrxLicenseViewModel.id_sop_type,
                        id_applicant = model.TrxLicenseViewModel.id_applicant,
                        radio_phone_no = "",
                        total_flying_hours = 0,
                        license_no = "",
                        notes = "",
                        id_wf_status = WorkflowStatus.NEW,
                        is_draft = true,
                        is_active = true,
                        created_by = User.Identity.Name,
                        created_date = now,
                        updated_by = User.Identity.Name,
                        updated_date = now
                    });

                    //Insert Basic Certificate
                    foreach (TrxLicExamBasicCertificateViewModel basicCertificateVM in model.TrxLicExamBasicCertificateViewModel) {
                        // One row is written per posted certificate entry, selected or not. The
                        // exam date and pass result stay null until ACT01 records them.
                        db.t_trx_lic_exam_basic_certificate.Add(new t_trx_lic_exam_basic_certificate
                        {
                            id_trx_lic_basic_certificate = Guid.NewGuid().ToString().ToUpper(),
                            id_trx_license = id_trx_license,
                            id_basic_certificate = basicCertificateVM.id_basic_certificate,
                            is_selected = basicCertificateVM.is_selected,
                            is_history = false,
                            is_active = true,
                            exam_date = null,
                            is_passed = null,
                            created_by = User.Identity.Name,
                            created_date = now,
                            updated_by = User.Identity.Name,
                            updated_date = now
                        });
                    }

                    //Insert Doc Requirement
                    int i = 0;
                    // The position i in the posted list must match the index in the file field
                    // names, because uploads are looked up by position and not by document id.
                    foreach (MstDocUploadViewModel docUploadVM in model.MstDocUploadViewModel)
                    {
                        // File inputs are keyed by list position. For example, the third
                        // document's upload is read from "[2].File".
                        HttpPostedFileBase file = Request.Files["[" + i + "].File"];
                        if (file != null)
                        {
                            // When no file was posted for an index, the name and data already on
                            // the posted model are stored as they are.
                            model.MstDocUploadViewModel[i].doc_file_name = file.FileName;
                            using (BinaryReader br = new BinaryReader(file.InputStream))
                            {
                                // Path.GetExtension keeps the dot and the original case. For
                                // example, "scan.PDF" gives ".PDF".
                                model.MstDocUploadViewModel[i].doc_file_extension = System.IO.Path.GetExtension(model.MstDocUploadViewModel[i].doc_file_name);
                                // Reads exactly ContentLength bytes. doc_file_size is not taken
                                // from the file; it comes from the posted model.
                                model.MstDocUploadViewModel[i].doc_file_data = br.ReadBytes(file.ContentLength);
                            }
                        }
                        // A document row is written for every checklist entry, with or without an
                        // uploaded file. Later approval steps update these rows instead of
                        // inserting new ones.
                        var doc = new t_trx_uploaded_document()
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
                            created_date = now,
                            updated_by = User.Identity.Name,
                            updated_date = now
                        };
                        db.t_trx_uploaded_document.Add(doc);
                        i++;
                    }

                    try
                    {
                        // All rows added above are written by this single SaveChanges call.
                        int rowAffected = db.SaveChanges();
                    }
                    catch (Exception ex)
                    {
                        // Any exception during the save produces a 404 result instead of the
                        // redirect.
                        return HttpNotFound();
                    }
                }
            }
            // Also reached after a successful save.
            return RedirectToAction("Index", "Home");
        }

        /// <summary>
        /// First review step (ACT01). The GET shows logs and the upload form and offers workflow
        /// actions built with flags in the same Y, N, R order that the POST uses when reading the
        /// form. The snapshot is stored under "approval_data", which every approval POST reads.
        /// </summary>
        [CustomAuthorize]
        public ActionResult ApprovalAct01(string p_sn, string p_id_trx_license)
        {
            ViewBag.Logs = true;
            ViewBag.UploadDocumentForm = true;
            ViewBag.WFActions = WorkflowAction.GetWFActions(true, false, true);
            BCEFormViewModel bCEVM = GetLicenseBCEDetailBySnAndId(p_sn, p_id_trx_license);
            bCEVM.wf_activity_name = "ACT01";
            TempData["approval_data"] = bCEVM;
            return View("Approval", bCEVM);
        }

        [HttpPost]
        [CustomAuthorize]
        [ValidateAntiForgeryToken]
        public ActionResult ApprovalAct01(BCEFormViewModel model)
        {
            // The snapshot supplies the workflow serial number and the licence id. The posted
            // model supplies only the reviewer's inputs.
            BCEFormViewModel bCEVM = TempData["approval_data"] as BCEFormViewModel;
            // This guard rejects a missing snapshot, for example after TempData has expired or
            // been consumed, and a post whose licence id differs from the one shown.
            if (bCEVM == null || bCEVM.TrxLicenseViewModel.id_trx_license != model.TrxLicenseViewModel.id_trx_license)
            {
                return RedirectToAction("InternalError", "Error");
            }
            if (ModelState.IsValid)
            {
                // A form key counts as chosen whenever it is present, whatever its value.
                bool act_Y = Request.Form["action_Y"] == null ? false : true;
                bool act_N = Request.Form["action_N"] == null ? false : true;
                bool act_R = Request.Form["action_R"] == null ? false : true;
                // "tellToUser" is a separate mode. It records the exam schedule and emails the
                // applicant without moving the workflow.
                bool tellToUser = Request.Form["tellToUser"] == null ? false : true;
                // The workflow call receives the code of the first action that GetWFActions
                // returns for these flags.
                string action = WorkflowAction.GetWFActions(act_Y, act_N, act_R).Select(a => a.kode).FirstOrDefault();

                // Only the revise choice changes the stored status here. Approve and reject leave
                // the licence status as it was.
                string status = null;
                if (act_R == true)
                {
                    status = WorkflowStatus.REVISED;
                }
                string result = "0";
                // In tell-user mode the workflow service is not called, so result stays "0". The
                // condition below still lets the database update run.
                if (!tellToUser)
                {
                    try
                    {
                        // ACT01, ACT02, ACT04, ACT05 and ACT06 pass the session's "appCode" as the
                        // third argument. Revise passes the user name instead.
                        result = ServiceInterface.DoActionWorkflow(action, bCEVM.TrxWfViewModel.sn, Session["appCode"] as string);
                    }
                    catch (Exception ex)
                    {
                        return RedirectToAction("InternalError", "Error");
                    }
                }
                if (result == "1" || tellToUser == true)
                {
                    using (var db = new DbEntities())
                    {
                        var now = DateTime.Now;
                        // Captured in a local so that the LINQ queries below compare against a
                        // plain string.
                        string id_trx_license = bCEVM.TrxLicenseViewModel.id_trx_license;
                        if (act_R == true)
                        {
                            // The licence row must exist. It is dereferenced without a null check.
                            t_trx_license liContext = db.t_trx_license.Where(x => x.id_trx_license == id_trx_license).FirstOrDefault();
                            liContext.id_wf_status = status;
                            liContext.updated_by = User.Identity.Name;
                            liContext.updated_date = now;
                        }

                        if (model.TrxLicExamBasicCertificateViewModel != null)
                        {
                            // Only certificates posted as selected are touched. Each must belong
                            // to this licence, and posted ids from another licence match nothing.
                            foreach (TrxLicExamBasicCertificateViewModel basic in model.TrxLicExamBasicCertificateViewModel)
                            {
                                if (basic.is_selected == true)
                                {
                                    t_trx_lic_exam_basic_certificate basicContext = db.t_trx_lic_exam_basic_certificate.Where(a => a.id_trx_lic_basic_certificate == basic.id_trx_lic_basic_certificate && a.id_trx_license == id_trx_license).FirstOrDefault();
                                    if (basicContext != null)
                                    {
                                        // Tell-user mode records the exam schedule (date, place,
                                        // number). Otherwise the result (passed flag and score) is
                                        // recorded. Both use the single form-level values from the
                                        // model.
                                        if (tellToUser)
                                        {
                                            basicContext.exam_date = model.exam_date;
                                            basicContext.exam_place = model.exam_place;
                                            basicContext.exam_number = model.exam_number;
                                        }
                                        else
                                        {
                                            basicContext.is_passed = model.is_passed;
                                            basicContext.total_score = model.total_score;
                                        }
                                        basicContext.updated_by = User.Identity.Name;
                                        basicContext.updated_date = now;
                                    }
                                }

                            }
                        }

                        int i = 0;
                        // Iterates the documents stored for this licence, not the posted list, so
                        // posted entries with unknown ids are ignored.
                        var licDocUploadVM = TrxUploadedDocumentDAL.GetListTrxUploadedDocumentByLicenseId(bCEVM.TrxLicenseViewModel.id_trx_license);
                        foreach (TrxUploadedDocumentViewModel doc in licDocUploadVM)
                        {
                            // Matching is by document id. If the post has no entry for a stored
                            // document, FirstOrDefault returns null and is_satisfied is cleared.
                            var is_satisfied = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).Select(a => a.is_satisfied).FirstOrDefault();
                            string doc_remark = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).Select(a => a.doc_remark).FirstOrDefault();
                            t_trx_uploaded_document docContext = db.t_trx_uploaded_document.Where(x => x.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).FirstOrDefault();
                            docContext.is_satisfied = is_satisfied;
                            docContext.updated_by = User.Identity.Name;
                            docContext.updated_date = now;
                            // A remark row is added only when a remark was posted. An empty string
                            // still counts and creates a row.
                            if (doc_remark != null) {
                                db.t_trx_uploaded_document_remarks.Add(new t_trx_uploaded_document_remarks
                                {
                                    id_trx_uploaded_doc_remarks = Guid.NewGuid().ToString().ToUpper(),
                                    id_trx_uploaded_doc = doc.id_trx_uploaded_doc,
                                    doc_remark = doc_remark,
                                    is_active = true,
                                    created_by = User.Identity.Name,
                                    created_date = now
                                });
                            }
                            i++;
                        }
                        // A workflow note is recorded only for real workflow actions, not for
                        // tell-user mode.
                        if (!tellToUser)
                        {
                            db.t_trx_license_notes.Add(new t_trx_license_notes
                            {
                                id_trx_lic_notes = Guid.NewGuid().ToString().ToUpper(),
                                id_trx_license = bCEVM.TrxLicenseViewModel.id_trx_license,
                                wf_sn = bCEVM.TrxWfViewModel.sn,
                                notes = model.Notes,
                                is_draft = false,
                                is_active = true,
                                created_by = User.Identity.Name,
                                created_date = now,
                                updated_by = User.Identity.Name,
                                updated_date = now
                            });
                        }

                        try
                        {
                            // The emails run inside the try after the save. If sending throws, the
                            // 404 result is returned even though the data is already saved.
                            int rowAffected = db.SaveChanges();
                            if (act_R) SendEmailRevise(model);
                            if (tellToUser) SendEmailTellUser(model);
                        }
                        catch (Exception ex)
                        {
                            return HttpNotFound();
                        }
                    }
                }
            }
            return RedirectToAction("Index", "Home");
        }

        /// <summary>
        /// Second review step (ACT02). The GET shows logs, remark history and the upload form with
        /// upload status hidden, and it offers the actions built with the Y and N flags.
        /// </summary>
        [CustomAuthorize]
        public ActionResult ApprovalAct02(string p_sn, string p_id_trx_license)
        {
            ViewBag.Logs = true;
            ViewBag.UploadDocumentForm = true;
            ViewBag.RemarkLog = true;
            ViewBag.documentUploadStatus = false;

            List<WorkflowAction> actions = WorkflowAction.GetWFActions(true, true, false);
            // Relabels the first returned action as "Approved" for display only. The code sent to
            // the workflow comes from the POST's own lookup.
            actions[0].name = "Approved";
            ViewBag.WFActions = actions;
            BCEFormViewModel bCEVM = GetLicenseBCEDetailBySnAndId(p_sn, p_id_trx_license);
            bCEVM.wf_activity_name = "ACT02";
            TempData["approval_data"] = bCEVM;

            return View("Approval", bCEVM);
        }

        [HttpPost]
        [CustomAuthorize]
        [ValidateAntiForgeryToken]
        public ActionResult ApprovalAct02(BCEFormViewModel model)
        {
            BCEFormViewModel bCEVM = TempData["approval_data"] as BCEFormViewModel;
            if (bCEVM == null || bCEVM.TrxLicenseViewModel.id_trx_license != model.TrxLicenseViewModel.id_trx_license)
            {
                return RedirectToAction("InternalError", "Error");
            }
            if (ModelState.IsValid)
            {
                bool act_Y = Request.Form["action_Y"] == null ? false : true;
                bool act_N = Request.Form["action_N"] == null ? false : true;
                bool act_R = Request.Form["action_R"] == null ? false : true;
                string action = WorkflowAction.GetWFActions(act_Y, act_N, act_R).Select(a => a.kode).FirstOrDefault();

                string status = null;
                // Reject takes precedence. For example, if both action_N and action_Y are posted,
                // the status becomes REJECTED. If neither is posted, status stays null.
                if (act_N == true)
                {
                    status = WorkflowStatus.REJECTED;
                }
                else if (act_Y == true)
                {
                    status = WorkflowStatus.PRINT;
                }


                string result = "0";
                try
                {
                    // Unlike ACT01, the workflow call is always made. A thrown exception leaves
                    // the database untouched.
                    result = ServiceInterface.DoActionWorkflow(action, bCEVM.TrxWfViewModel.sn, Session["appCode"] as string);
                }
                catch (Exception ex)
                {
                    return RedirectToAction("InternalError", "Error");
                }

                if (result == "1")
                {
                    using (var db = new DbEntities())
                    {
                        var now = DateTime.Now;
                        // The licence row must exist. It is dereferenced without a null check.
                        t_trx_license liContext = db.t_trx_license.Where(x => x.id_trx_license == bCEVM.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                        liContext.id_wf_status = status;
                        liContext.updated_by = User.Identity.Name;
                        liContext.updated_date = now;
                        if (act_Y == true)
                        {
                            // Approval stamps the issue date with the same timestamp as the status
                            // change.
                            liContext.lic_issued_date = now;
                        }

                        int i = 0;
                        // Same document review update as in ACT01: satisfied flags are overwritten
                        // from the post and non-null remarks are appended.
                        var licDocUploadVM = TrxUploadedDocumentDAL.GetListTrxUploadedDocumentByLicenseId(bCEVM.TrxLicenseViewModel.id_trx_license);
                        foreach (TrxUploadedDocumentViewModel doc in licDocUploadVM)
                        {
                            var is_satisfied = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).Select(a => a.is_satisfied).FirstOrDefault();
                            string doc_remark = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).Select(a => a.doc_remark).FirstOrDefault();
                            t_trx_uploaded_document docContext = db.t_trx_uploaded_document.Where(x => x.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).FirstOrDefault();
                            docContext.is_satisfied = is_satisfied;
                            docContext.updated_by = User.Identity.Name;
                            docContext.updated_date = now;
                            if (doc_remark != null)
                            {
                                db.t_trx_uploaded_document_remarks.Add(new t_trx_uploaded_document_remarks
                                {
                                    id_trx_uploaded_doc_remarks = Guid.NewGuid().ToString().ToUpper(),
                                    id_trx_uploaded_doc = doc.id_trx_uploaded_doc,
                                    doc_remark = doc_remark,
                                    is_active = true,
                                    created_by = User.Identity.Name,
                                    created_date = now
                                });
                            }
                            i++;
                        }

                        // Every successful ACT02 action records a note tied to this workflow
                        // serial number.
                        db.t_trx_license_notes.Add(new t_trx_license_notes
                        {
                            id_trx_lic_notes = Guid.NewGuid().ToString().ToUpper(),
                            id_trx_license = bCEVM.TrxLicenseViewModel.id_trx_license,
                            wf_sn = bCEVM.TrxWfViewModel.sn,
                            notes = model.Notes,
                            is_draft = false,
                            is_active = true,
                            created_by = User.Identity.Name,
                            created_date = now,
                            updated_by = User.Identity.Name,
                            updated_date = now
                        });
                        try
                        {
                            int rowAffected = db.SaveChanges();
                            // The revise email depends only on whether action_R was posted. It
                            // runs after the save, inside the same try.
                            if (act_R == true)
                            {
                                SendEmailRevise(model);
                            }
                        }
                        catch (Exception ex)
                        {
                            return HttpNotFound();
                        }
                    }
                }
            }
            return RedirectToAction("Index", "Home");
        }

        /// <summary>
        /// ACT04 step, for licence generation. The stored procedure runs on every GET of this page,
        /// before the details are loaded, so the view reads data after the procedure has run.
        /// </summary>
        [CustomAuthorize]
        public ActionResult ApprovalAct04(string p_sn, string p_id_trx_license)
        {
            ViewBag.Logs = true;
            ViewBag.RemarkLog = true;
            ViewBag.GenerateLicense = true;
            using (DbEntities db = new DbEntities())
            {
                // The procedure's own context is disposed before the helper opens its DAL reads.
                db.sp_set_active_by_ishistory(p_id_trx_license, true, false);
            }
            BCEFormViewModel bCEVM = GetLicenseBCEDetailBySnAndId(p_sn, p_id_trx_license);

            bCEVM.wf_activity_name = "ACT04";
            TempData["approval_data"] = bCEVM;
            return View("Approval", bCEVM);
        }

        [HttpPost]
        [CustomAuthorize]
        [ValidateAntiForgeryToken]
        public ActionResult ApprovalAct04(BCEFormViewModel model)
        {
            BCEFormViewModel bCEVM = TempData["approval_data"] as BCEFormViewModel;
            if (bCEVM == null || bCEVM.TrxLicenseViewModel.id_trx_license != model.TrxLicenseViewModel.id_trx_license)
            {
                return RedirectToAction("InternalError", "Error");
            }
            if (ModelState.IsValid)
            {
                // This step has one outcome. It always sends "Y" and moves the licence to SCAN.
                string action = "Y";
                string status = status = PELDAREN.Helpers.WorkflowStatus.SCAN;

                string result = "0";
                try
                {
                    result = ServiceInterface.DoActionWorkflow(action, bCEVM.TrxWfViewModel.sn, Session["appCode"] as string);
                }
                catch (Exception ex)
                {
                    return RedirectToAction("InternalError", "Error");
                }
                // The licence and note are written only when the workflow service returns "1". Any
                // other value falls through to the redirect without saving.
                if (result == "1")
                {
                    using (var db = new DbEntities())
                    {
                        var now = DateTime.Now;
                        t_trx_license liContext = db.t_trx_license.Where(x => x.id_trx_license == bCEVM.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                        liContext.id_wf_status = status;
                        liContext.updated_by = User.Identity.Name;
                        liContext.updated_date = now;
                        db.t_trx_license_notes.Add(new t_trx_license_notes
                        {
                            id_trx_lic_notes = Guid.NewGuid().ToString().ToUpper(),
                            id_trx_license = bCEVM.TrxLicenseViewModel.id_trx_license,
                            wf_sn = bCEVM.TrxWfViewModel.sn,
                            notes = model.Notes,
                            is_draft = false,
                            is_active = true,
                            created_by = User.Identity.Name,
                            created_date = now,
                            updated_by = User.Identity.Name,
                            updated_date = now
                        });
                        try
                        {
                            int rowAffected = db.SaveChanges();
                        }
                        catch (Exception ex)
                        {
                            return HttpNotFound();
                        }
                    }
                }
            }
            return RedirectToAction("Index", "Home");
        }

        /// <summary>
        /// ACT05 step. The page offers an upload for the scanned licence.
        /// </summary>
        [CustomAuthorize]
        public ActionResult ApprovalAct05(string p_sn, string p_id_trx_license)
        {
            ViewBag.Logs = true;
            ViewBag.UploadLicenseScan = true;
            BCEFormViewModel bCEVM = GetLicenseBCEDetailBySnAndId(p_sn, p_id_trx_license);
            bCEVM.wf_activity_name = "ACT05";
            TempData["approval_data"] = bCEVM;
            return View("Approval", bCEVM);
        }

        [HttpPost]
        [CustomAuthorize]
        [ValidateAntiForgeryToken]
        public ActionResult ApprovalAct05(BCEFormViewModel model)
        {
            BCEFormViewModel bCEVM = TempData["approval_data"] as BCEFormViewModel;
            if (bCEVM == null || bCEVM.TrxLicenseViewModel.id_trx_license != model.TrxLicenseViewModel.id_trx_license)
            {
                return RedirectToAction("InternalError", "Error");
            }
            if (ModelState.IsValid)
            {
                string action = "Y";
                // A successful ACT05 sets the licence status to DELIVERED.
                string status = status = PELDAREN.Helpers.WorkflowStatus.DELIVERED;

                string result = "0";
                try
                {
                    result = ServiceInterface.DoActionWorkflow(action, bCEVM.TrxWfViewModel.sn, Session["appCode"] as string);
                }
                catch (Exception ex)
                {
                    return RedirectToAction("InternalError", "Error");
                }
                if (result == "1")
                {
                    using (var db = new DbEntities())
                    {
                        var now = DateTime.Now;
                        t_trx_license liContext = db.t_trx_license.Where(x => x.id_trx_license == bCEVM.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                        liContext.id_wf_status = status;
                        liContext.updated_by = User.Identity.Name;
                        liContext.updated_date = now;
                        db.t_trx_license_notes.Add(new t_trx_license_notes
                        {
                            id_trx_lic_notes = Guid.NewGuid().ToString().ToUpper(),
                            id_trx_license = bCEVM.TrxLicenseViewModel.id_trx_license,
                            wf_sn = bCEVM.TrxWfViewModel.sn,
                            notes = model.Notes,
                            is_draft = false,
                            is_active = true,
                            created_by = User.Identity.Name,
                            created_date = now,
                            updated_by = User.Identity.Name,
                            updated_date = now
                        });
                        // Reads the scan from the field named after the model property. When the
                        // form has no such field, no upload row is added and the status change is
                        // still saved.
                        HttpPostedFileBase file = Request.Files["TrxLicenseUploadViewModel.File"];
                        if (file != null)
                        {
                            model.TrxLicenseUploadViewModel.doc_file_name = file.FileName;
                            using (BinaryReader br = new BinaryReader(file.InputStream))
                            {
                                // Only the file name and bytes come from the upload. The extension
                                // and size are stored as posted on the model.
                                model.TrxLicenseUploadViewModel.doc_file_data = br.ReadBytes(file.ContentLength);
                            }
                            // The upload row uses a Guid value as its key, not the upper-case
                            // string form used by the other tables.
                            db.t_trx_license_upload.Add(new t_trx_license_upload
                            {
                                id_trx_license_upload = Guid.NewGuid(),
                                id_trx_license = liContext.id_trx_license,
                                doc_file_name = model.TrxLicenseUploadViewModel.doc_file_name,
                                doc_file_extension = model.TrxLicenseUploadViewModel.doc_file_extension,
                                doc_file_data = model.TrxLicenseUploadViewModel.doc_file_data,
                                doc_file_size = model.TrxLicenseUploadViewModel.doc_file_size,
                                is_active = true,
                                created_by = User.Identity.Name,
                                created_date = now,
                                updated_by = User.Identity.Name,
                                updated_date = now
                            });
                        }
                        try
                        {
                            int rowAffected = db.SaveChanges();
                            // The delivery email is sent after the save. An exception from it also
                            // produces the 404 result, even though the save has already committed.
                            SendEmail(model);
                        }
                        catch (Exception ex)
                        {
                            return HttpNotFound();
                        }
                    }
                }
            }
            return RedirectToAction("Index", "Home");
        }

        /// <summary>
        /// ACT06 step. The page checks the registration number and records who accepted the
        /// licence.
        /// </summary>
        [CustomAuthorize]
        public ActionResult ApprovalAct06(string p_sn, string p_id_trx_license)
        {
            ViewBag.Logs = true;
            ViewBag.CheckingRegNo = true;
            BCEFormViewModel bCEVM = GetLicenseBCEDetailBySnAndId(p_sn, p_id_trx_license);
            bCEVM.wf_activity_name = "ACT06";
            TempData["approval_data"] = bCEVM;
            return View("Approval", bCEVM);
        }

        [HttpPost]
        [CustomAuthorize]
        [ValidateAntiForgeryToken]
        public ActionResult ApprovalAct06(BCEFormViewModel model)
        {
            BCEFormViewModel bCEVM = TempData["approval_data"] as BCEFormViewModel;
            if (bCEVM == null || bCEVM.TrxLicenseViewModel.id_trx_license != model.TrxLicenseViewModel.id_trx_license)
            {
                return RedirectToAction("InternalError", "Error");
            }
            if (ModelState.IsValid)
            {
                string action = "Y";
                // ACT06 sets the status to DELIVERED, the same status that ACT05 sets.
                string status = status = PELDAREN.Helpers.WorkflowStatus.DELIVERED;

                string result = "0";
                try
                {
                    result = ServiceInterface.DoActionWorkflow(action, bCEVM.TrxWfViewModel.sn, Session["appCode"] as string);
                }
                catch (Exception ex)
                {
                    return RedirectToAction("InternalError", "Error");
                }
                if (result == "1")
                {
                    using (var db = new DbEntities())
                    {
                        var now = DateTime.Now;
                        t_trx_license liContext = db.t_trx_license.Where(x => x.id_trx_license == bCEVM.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                        liContext.id_wf_status = status;
                        liContext.updated_by = User.Identity.Name;
                        liContext.updated_date = now;
                        // The accepting person's name and ID card number come from the posted form
                        // and overwrite any earlier values.
                        liContext.accepted_by = model.TrxLicenseViewModel.accepted_by;
                        liContext.id_card_accepted = model.TrxLicenseViewModel.id_card_accepted;
                        db.t_trx_license_notes.Add(new t_trx_license_notes
                        {
                            id_trx_lic_notes = Guid.NewGuid().ToString().ToUpper(),
                            id_trx_license = bCEVM.TrxLicenseViewModel.id_trx_license,
                            wf_sn = bCEVM.TrxWfViewModel.sn,
                            notes = model.Notes,
                            is_draft = false,
                            is_active = true,
                            created_by = User.Identity.Name,
                            created_date = now,
                            updated_by = User.Identity.Name,
                            updated_date = now
                        });
                        try
                        {
                            int rowAffected = db.SaveChanges();
                        }
                        catch (Exception ex)
                        {
                            return HttpNotFound();
                        }
                    }
                }
            }
            return RedirectToAction("Index", "Home");
        }

        /// <summary>
        /// Builds the full detail model for one licence and one workflow serial number. It loads
        /// the licence first because the applicant lookup needs the licence's applicant id.
        /// Documents and certificates are loaded joined with their lookup data.
        /// </summary>
        private BCEFormViewModel GetLicenseBCEDetailBySnAndId(string sn, string id_trx_license)
        {

            BCEFormViewModel bCEVM = new BCEFormViewModel();
            bCEVM.TrxLicenseViewModel = TrxLicenseDAL.GetTrxLicenseById(id_trx_license); // id_trx_license
            bCEVM.Applicant = MstApplicantDAL.GetApplicantById(bCEVM.TrxLicenseViewModel.id_applicant); //id_applicant
            bCEVM.TrxLicenseNotesViewModel = TrxLicenseNotesDAL.GetListTrxLicenseNotesByLicenseId(id_trx_license); //id_trx_license
            bCEVM.TrxWfViewModel = TrxWfDAL.GetTrxWfBySn(sn);
            bCEVM.MstDocUploadViewModel = TrxUploadedDocumentDAL.GetListTrxUploadedDocumentByLicenseIdWithJoin(id_trx_license); //id_trx_license
            // A fresh upload model gives the ACT05 form a non-null object to bind to.
            bCEVM.TrxLicenseUploadViewModel = new TrxLicenseUploadViewModel();
            bCEVM.TrxLicExamBasicCertificateViewModel = TrxLicBasicCertificateDAL.GetListTrxLicExamBasicCertificateByJoinLookupLicenseId(id_trx_license);

            // Exam fields are taken from the first selected certificate. If none is selected, each
            // value is its type's default, for example null for the date.
            bCEVM.exam_date = bCEVM.TrxLicExamBasicCertificateViewModel.Where(a => a.is_selected == true).Select(a => a.exam_date).FirstOrDefault();
            bCEVM.exam_place = bCEVM.TrxLicExamBasicCertificateViewModel.Where(a => a.is_selected == true).Select(a => a.exam_place).FirstOrDefault();
            bCEVM.is_passed = bCEVM.TrxLicExamBasicCertificateViewModel.Where(a => a.is_selected == true).Select(a => a.is_passed).FirstOrDefault();
            bCEVM.total_score = bCEVM.TrxLicExamBasicCertificateViewModel.Where(a => a.is_selected == true).Select(a => a.total_score).FirstOrDefault();
            bCEVM.exam_attandance_number = bCEVM.TrxLicExamBasicCertificateViewModel.Where(a => a.is_selected == true).Select(a => a.exam_attandance_number).FirstOrDefault();
            bCEVM.exam_number = bCEVM.TrxLicExamBasicCertificateViewModel.Where(a => a.is_selected == true).Select(a => a.exam_number).FirstOrDefault();

            // This sets the read-only flag on the ViewBag. Callers that need editable fields, such
            // as Revise, must reset it after calling.
            ViewBag.IsDisabled = true;
            return bCEVM;
        }


        /// <summary>
        /// Lets the applicant correct a returned application. It reuses the detail loader, then
        /// makes the fields editable and supplies the upload size limit.
        /// </summary>
        [CustomAuthorize]
        public ActionResult Revise(string p_sn, string p_id_trx_license)
        {
            BCEFormViewModel bCEVM = GetLicenseBCEDetailBySnAndId(p_sn, p_id_trx_license);
            ViewBag.IsDisabled = false;
            ViewBag.DocUploadFileSize = MstParameterDAL.GetDataById("MAX_FILE_UPLOAD_SIZE").param_value;
            // The POST uses this snapshot as the baseline of each document's earlier review state.
            TempData["revise_data"] = bCEVM;
            return View(bCEVM);
        }

        [HttpPost]
        [CustomAuthorize]
        [ValidateAntiForgeryToken]
        public ActionResult Revise(BCEFormViewModel model)
        {
            // An invalid post stores the snapshot again and re-renders with the posted values.
            BCEFormViewModel bCEVM = TempData["revise_data"] as BCEFormViewModel;
            if (!ModelState.IsValid)
            {
                ViewBag.IsDisabled = false;
                ViewBag.DocUploadFileSize = MstParameterDAL.GetDataById("MAX_FILE_UPLOAD_SIZE").param_value;
                TempData["revise_data"] = bCEVM;
                return View(model);
            }

            string action = "Y";

            string result = "0";
            try {
                // The workflow is always advanced with "Y". The third argument is the signed-in
                // user name, not the session's app code.
                result = ServiceInterface.DoActionWorkflow(action, bCEVM.TrxWfViewModel.sn, (string)User.Identity.Name);
            } catch (Exception ex)
            {
                return RedirectToAction("InternalError", "Error");
            }
            if (result == "1")
            {
                if (ModelState.IsValid)
                {
                    using (var db = new DbEntities())
                    {
                        var now = DateTime.Now;
                        t_trx_license liContext = db.t_trx_license.Where(x => x.id_trx_license == bCEVM.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                        // A successful revision puts the licence back to INPROGRESS.
                        liContext.id_wf_status = WorkflowStatus.INPROGRESS;
                        liContext.updated_by = User.Identity.Name;
                        liContext.updated_date = now;
                        string id_trx_license = liContext.id_trx_license;

                        //Edit Basic Certificate
                        if (model.TrxLicExamBasicCertificateViewModel != null)
                        {
                            // Overwrites the selected flag of every posted certificate that
                            // belongs to this licence, so the applicant can change the chosen
                            // certificate.
                            foreach (TrxLicExamBasicCertificateViewModel basic in model.TrxLicExamBasicCertificateViewModel)
                            {
                                t_trx_lic_exam_basic_certificate basicContext = db.t_trx_lic_exam_basic_certificate.Where(a => a.id_trx_lic_basic_certificate == basic.id_trx_lic_basic_certificate && a.id_trx_license == id_trx_license).FirstOrDefault();
                                if (basicContext != null)
                                {
                                    basicContext.is_selected = basic.is_selected;
                                    basicContext.updated_by = User.Identity.Name;
                                    basicContext.updated_date = now;
                                }

                            }
                        }

                        int i = 0;
                        foreach (MstDocUploadViewModel doc in model.MstDocUploadViewModel)
                        {
                            // Finds the snapshot's record for the posted document at the same
                            // position. The id must be present in the snapshot, because the result
                            // is dereferenced.
                            var OldUploadedDocument = bCEVM.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == model.MstDocUploadViewModel[i].id_trx_uploaded_doc).FirstOrDefault();

                            // Only documents previously marked not satisfied (false) can be
                            // replaced. For example, a document marked true or never reviewed
                            // (null) is left untouched, even if a file was posted for it.
                            if (OldUploadedDocument.is_satisfied != true && OldUploadedDocument.is_satisfied != null)
                            {
                                // Uses the same positional key scheme as Register. For example,
                                // the second posted document reads "[1].File".
                                HttpPostedFileBase file = Request.Files["[" + i + "].File"];
                                if (file != null)
                                {
                                    model.MstDocUploadViewModel[i].doc_file_name = file.FileName;
                                    using (BinaryReader br = new BinaryReader(file.InputStream))
                                    {
                                        model.MstDocUploadViewModel[i].doc_file_data = br.ReadBytes(file.ContentLength);
                                    }
                                }

                                t_trx_uploaded_document docContext = db.t_trx_uploaded_document.Where(x => x.id_trx_uploaded_doc == OldUploadedDocument.id_trx_uploaded_doc).FirstOrDefault();
                                docContext.updated_by = User.Identity.Name;
                                docContext.updated_date = now;

                                // An empty or missing upload only refreshes the audit fields. The
                                // stored file is replaced only when bytes were actually posted.
                                if (file != null && file.ContentLength > 0)
                                {
                                    docContext.doc_file_name = model.MstDocUploadViewModel[i].doc_file_name;
                                    // The extension and size are stored as posted. They are not
                                    // derived from the new file.
                                    docContext.doc_file_extension = model.MstDocUploadViewModel[i].doc_file_extension;
                                    docContext.doc_file_data = model.MstDocUploadViewModel[i].doc_file_data;
                                    docContext.doc_file_size = model.MstDocUploadViewModel[i].doc_file_size;
                                }
                            }
                            i++;
                        }
                        // Each successful revision records the applicant's note against the
                        // current workflow serial number.
                        db.t_trx_license_notes.Add(new t_trx_license_notes
                        {
                            id_trx_lic_notes = Guid.NewGuid().ToString().ToUpper(),
                            id_trx_license = bCEVM.TrxLicenseViewModel.id_trx_license,
                            wf_sn = bCEVM.TrxWfViewModel.sn,
                            notes = model.Notes,
                            is_draft = false,
                            is_active = true,
                            created_by = User.Identity.Name,
                            created_date = now,
                            updated_by = User.Identity.Name,
                            updated_date = now
                        });



                        try
                        {
                            int rowAffected = db.SaveChanges();
                        }
                        catch (Exception ex)
                        {
                            return HttpNotFound();
                        }
                    }
                }
            }

            return RedirectToAction("Index", "Home");
        }

        /// <summary>
        /// Builds the delivery notification from the posted model plus user and lookup data, then
        /// hands it to MstEmailDAL. The recipient account is found from the licence's created_by
        /// user name.
        /// </summary>
        private MstEmailViewModel SendEmail(BCEFormViewModel model)
        {
            MstEmailViewModel m = new MstEmailViewModel();
            m.TrxLicense = model.TrxLicenseViewModel;
            m.Applicant = model.Applicant;
            m.MstUser = MstUserDAL.GetMstUserByUsername(model.TrxLicenseViewModel.created_by);
            m.CertificateName = MstLookupDAL.GetLookupAbbrByIdLookup(model.TrxLicenseViewModel.id_license_type);
            // Both app settings must exist. Indexing a missing key gives null, and ToString on it
            // throws.
            m.SenderEmail = ConfigurationManager.AppSettings["SenderEmail"].ToString();
            m.ImagePath = ConfigurationManager.AppSettings["ImagePath"].ToString();

            // An absolute link to the licence PDF report, using the current request's scheme.
            m.PdfPath = Url.Action("GetPDFReport", "Reports", new { id_trx_license = model.TrxLicenseViewModel.id_trx_license }, Request.Url.Scheme).ToString();
            MstEmailDAL.DeliveredEmailToUser(m);
            return m;
        }

        /// <summary>
        /// Builds the revision notice. It adds the documents listed for the revision email and a
        /// login link so the applicant can sign in and correct them.
        /// </summary>
        private MstEmailViewModel SendEmailRevise(BCEFormViewModel model)
        {
            MstEmailViewModel m = new MstEmailViewModel();
            m.TrxLicense = model.TrxLicenseViewModel;
            m.Applicant = model.Applicant;
            m.MstDocUploadViewModel = TrxUploadedDocumentDAL.GetDocUploadForEmailRevaise(m.TrxLicense.id_trx_license);
            m.MstUser = MstUserDAL.GetMstUserByUsername(model.TrxLicenseViewModel.created_by);
            m.CertificateName = MstLookupDAL.GetLookupAbbrByIdLookup(model.TrxLicenseViewModel.id_license_type);
            m.SenderEmail = ConfigurationManager.AppSettings["SenderEmail"].ToString();
            m.ImagePath = ConfigurationManager.AppSettings["ImagePath"].ToString();
            m.PdfPath = Url.Action("GetPDFReport", "Reports", new { id_trx_license = model.TrxLicenseViewModel.id_trx_license }, Request.Url.Scheme).ToString();

            // The login URL uses the current request's scheme so the emailed link is absolute.
            m.UrlPath = Url.Action("Login", "Account", null, Request.Url.Scheme);
            MstEmailDAL.RevisedEmailToUser(m);
            return m;
        }

        /// <summary>
        /// Builds the exam-schedule notice. It includes the signed-in reviewer's account details
        /// and the exam data loaded fresh from the database, not the posted values.
        /// </summary>
        private MstEmailViewModel SendEmailTellUser(BCEFormViewModel model)
        {
            MstEmailViewModel m = new MstEmailViewModel();
            m.TrxLicense = model.TrxLicenseViewModel;
            m.Applicant = model.Applicant;
            m.MstUser = MstUserDAL.GetMstUserByUsername(model.TrxLicenseViewModel.created_by);
            m.CertificateName = MstLookupDAL.GetLookupAbbrByIdLookup(model.TrxLicenseViewModel.id_license_type);
            m.SenderEmail = ConfigurationManager.AppSettings["SenderEmail"].ToString();
            m.ImagePath = ConfigurationManager.AppSettings["ImagePath"].ToString();

            MstUserViewModel adminDetail = MstUserDAL.GetMstUserByUsername(User.Identity.Name);

            TrxLicExamBasicCertificateViewModel lictBCEData = TrxLicBasicCertificateDAL.GetTrxLicExamBasicCertificateByJoinLookupLicenseId(model.TrxLicenseViewModel.id_trx_license);
            // Missing values become empty strings. The date is formatted with DateTime's default
            // ToString, so its format follows the server culture.
            var exam_date = (!lictBCEData.exam_date.HasValue) ? String.Empty : lictBCEData.exam_date.ToString();
            var exam_number = (lictBCEData.exam_number == null) ? String.Empty : lictBCEData.exam_number.ToString();
            var exam_attandance_number = (lictBCEData.exam_attandance_number == null) ? String.Empty : lictBCEData.exam_attandance_number.ToString();

            // The exam place argument is a fixed literal, not the exam_place stored on the
            // certificate row.
            MstEmailDAL.TellToUserBCE(m, adminDetail, exam_date, "Example Exam Hall, Room 1", exam_number, exam_attandance_number);
            return m;
        }
    }
}
