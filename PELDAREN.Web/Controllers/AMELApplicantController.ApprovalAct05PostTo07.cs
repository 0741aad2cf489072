/*
 * Handles the final AMEL approval POST and the screens for steps 06 and 07, plus the helper that
 * builds the renewal view model those screens show. Each GET stores its model in TempData under
 * "approval_data". The matching POST reads it back, checks the posted license id against it and
 * calls the external workflow with the stored serial number. Only when that call returns "1" does
 * it update the license row and add a notes row through one DbEntities context, which is saved
 * once. Step 05 also stores an optional uploaded file and sends mail. Step 06 records who accepted
 * the license, and step 07 records the document checklist and, on approve, the issue date.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.IO;
using System.Web;
using System.Web.Mvc;

using PELDAREN.DAL;
using PELDAREN.Helpers;
using PELDAREN.Models;
using PELDAREN.ViewModels;
using PELDAREN.Services;

namespace PELDAREN.Web.Controllers
{
    public partial class AMELApplicantController : Controller
    {
        /// <summary>
        /// Finishes the application. After a successful workflow step the license gets status
        /// FINISHED, a note is added, an uploaded file is stored if one was posted, and a mail is
        /// sent once the rows are saved.
        /// </summary>
        [HttpPost]
        [CustomAuthorize]
        [AcceptVerbs(HttpVerbs.Post)]
        [ValidateAntiForgeryToken]
        public ActionResult ApprovalAct05(AMELFormViewModel model)
        {
            // Reading TempData marks the entry for removal. A repeated POST, or a POST with no GET
            // just before it, finds null and goes to the error page.
            AMELFormViewModel approvalData = TempData["approval_data"] as AMELFormViewModel;
            // This compares the license the GET loaded with the one the form posted back. A
            // mismatch, for example after another approval screen replaced the TempData entry,
            // ends the request before any workflow call.
            if (approvalData == null || approvalData.TrxLicenseViewModel.id_trx_license != model.TrxLicenseViewModel.id_trx_license)
            {
                return RedirectToAction("InternalError", "Error");
            }

            // An invalid model state skips everything below and falls through to the Home
            // redirect, with no workflow call and no database change.
            if (ModelState.IsValid)
            {
                // The status is fixed for this step, and no submit-button flags are read.
                string wfStatus = WorkflowStatus.FINISHED;

                string res = "0";
                try
                {
                    // The hard-coded action "Y" means this step can only advance the workflow. The
                    // serial number comes from the stored TempData model, not from the post, and
                    // the app code comes from Session.
                    res = ServiceInterface.DoActionWorkflow("Y", approvalData.TrxWfViewModel.sn, Session["appCode"] as string);
                }
                catch (Exception ex)
                {
                    // When the workflow service throws, res stays "0" and no local row is written.
                    return RedirectToAction("InternalError", "Error");
                }

                // Any return value other than "1" skips all writes and still redirects to Home.
                if (res == "1")
                {
                    // The context is disposed in the finally block below, which also runs when the
                    // inner catch returns.
                    DbEntities entity = new DbEntities();
                    try
                    {
                        string idTrxLicense = approvalData.TrxLicenseViewModel.id_trx_license;
                        // The row is looked up by the id stored in TempData rather than the posted
                        // one; the check above made the two equal.
                        t_trx_license tblTrxLicense = entity.t_trx_license.Where(x => x.id_trx_license == idTrxLicense).FirstOrDefault();
                        tblTrxLicense.id_wf_status = wfStatus;
                        tblTrxLicense.updated_by = User.Identity.Name;
                        tblTrxLicense.updated_date = DateTime.Now;

                        // A note row is added on every successful step, even when model.Notes is
                        // null. Its key is an upper-case GUID string.
                        t_trx_license_notes tblTrxLicenseNotes = new t_trx_license_notes
                        {
                            id_trx_lic_notes = Guid.NewGuid().ToString().ToUpper(),
                            id_trx_license = approvalData.TrxLicenseViewModel.id_trx_license,
                            wf_sn = approvalData.TrxWfViewModel.sn,
                            notes = model.Notes,
                            is_draft = false,
                            is_active = true,
                            created_by = User.Identity.Name,
                            created_date = DateTime.Now,
                            updated_by = User.Identity.Name,
                            updated_date = DateTime.Now
                        };
                        entity.t_trx_license_notes.Add(tblTrxLicenseNotes);

                        // The file comes from Request.Files under this form field name, not from
                        // model binding. Only its name and bytes are read from the file; extension
                        // and size are copied from the posted model as they arrive.
                        HttpPostedFileBase FileJamsostek = Request.Files["TrxLicenseUploadViewModel.File"];
                        // If no file field with that name was posted, no upload row is added and
                        // only the license and note are saved.
                        if (FileJamsostek != null)
                        {
                            model.TrxLicenseUploadViewModel.doc_file_name = FileJamsostek.FileName;
                            // Exactly ContentLength bytes are read. Disposing the reader also
                            // closes the request's input stream for the file.
                            using (BinaryReader br = new BinaryReader(FileJamsostek.InputStream))
                            {
                                model.TrxLicenseUploadViewModel.doc_file_data = br.ReadBytes(FileJamsostek.ContentLength);
                            }

                            // This row's key is a Guid value, unlike the upper-case string keys
                            // used for notes.
                            t_trx_license_upload ddlTrxLicenseUploadJamsostek = new t_trx_license_upload
                            {
                                id_trx_license_upload = Guid.NewGuid(),
                                id_trx_license = tblTrxLicense.id_trx_license,
                                doc_file_name = model.TrxLicenseUploadViewModel.doc_file_name,
                                doc_file_extension = model.TrxLicenseUploadViewModel.doc_file_extension,
                                doc_file_data = model.TrxLicenseUploadViewModel.doc_file_data,
                                doc_file_size = model.TrxLicenseUploadViewModel.doc_file_size,
                                is_active = true,
                                created_by = User.Identity.Name,
                                created_date = DateTime.Now,
                                updated_by = User.Identity.Name,
                                updated_date = DateTime.Now
                            };
                            entity.t_trx_license_upload.Add(ddlTrxLicenseUploadJamsostek);

                        }

                        // SaveChanges writes the license update, the note and any upload together,
                        // and the mail is sent only after it succeeds. If sending throws, the rows
                        // stay saved and the user still lands on the error page. A failed save
                        // comes after the workflow has already moved on.
                        try
                        {
                            entity.SaveChanges();

                            SendEmail(model);
                        }
                        catch (Exception ex)
                        {
                            return RedirectToAction("InternalError", "Error");
                        }
                    }
                    finally
                    {
                        if (entity != null) entity.Dispose();
                    }
                }
            }

            return RedirectToAction("Index", "Home");
        }

        /// <summary>
        /// Shows the delivery step. MapingRenewalInitial reads any earlier TempData entry before
        /// this action stores the new model over it.
        /// </summary>
        [CustomAuthorize]
        public async Task<ActionResult> ApprovalAct06(string p_sn, string p_id_trx_license)
        {
            // The step's POST reads the workflow step and the application from TempData.
            AMELFormViewModel model = await MapingRenewalInitial(p_sn, p_id_trx_license);
            TempData["approval_data"] = model;
            return View("~/Views/Home/Approval/Act06/Index.cshtml", model);
        }

        /// <summary>
        /// Marks the license DELIVERED and records the recipient and their id card. These two
        /// values come from the posted model, while the license id and serial number come from
        /// TempData.
        /// </summary>
        [HttpPost]
        [CustomAuthorize]
        [AcceptVerbs(HttpVerbs.Post)]
        [ValidateAntiForgeryToken]
        public ActionResult ApprovalAct06(AMELFormViewModel model)
        {
            AMELFormViewModel approvalData = TempData["approval_data"] as AMELFormViewModel;
            if (approvalData == null || approvalData.TrxLicenseViewModel.id_trx_license != model.TrxLicenseViewModel.id_trx_license)
            {
                return RedirectToAction("InternalError", "Error");
            }

            if (ModelState.IsValid)
            {
                // As in step 05, the status is fixed and the workflow is always advanced with "Y".
                string wfStatus = WorkflowStatus.DELIVERED;

                string res = "0";
                try
                {
                    res = ServiceInterface.DoActionWorkflow("Y", approvalData.TrxWfViewModel.sn, Session["appCode"] as string);
                }
                catch (Exception ex)
                {
                    return RedirectToAction("InternalError", "Error");
                }

                if (res == "1")
                {
                    DbEntities entity = new DbEntities();
                    try
                    {
                        string idTrxLicense = approvalData.TrxLicenseViewModel.id_trx_license;
                        t_trx_license tblLicenseApplication = entity.t_trx_license.Where(x => x.id_trx_license == idTrxLicense).FirstOrDefault();
                        tblLicenseApplication.id_wf_status = wfStatus;
                        tblLicenseApplication.updated_by = User.Identity.Name;
                        tblLicenseApplication.updated_date = DateTime.Now;
                        // Both fields are copied straight from the form, so whatever the view
                        // posts, null included, overwrites the stored values.
                        tblLicenseApplication.accepted_by = model.TrxLicenseViewModel.accepted_by;
                        tblLicenseApplication.id_card_accepted = model.TrxLicenseViewModel.id_card_accepted;

                        t_trx_license_notes tblTrxLicenseNotes = new t_trx_license_notes
                        {
                            id_trx_lic_notes = Guid.NewGuid().ToString().ToUpper(),
                            id_trx_license = approvalData.TrxLicenseViewModel.id_trx_license,
                            wf_sn = approvalData.TrxWfViewModel.sn,
                            notes = model.Notes,
                            is_draft = false,
                            is_active = true,
                            created_by = User.Identity.Name,
                            created_date = DateTime.Now,
                            updated_by = User.Identity.Name,
                            updated_date = DateTime.Now
                        };
                        entity.t_trx_license_notes.Add(tblTrxLicenseNotes);

                        try
                        {
                            // The status, recipient fields and note are committed together. A
                            // failure here leaves the workflow step already taken.
                            entity.SaveChanges();
                        }
                        catch (Exception ex)
                        {
                            return RedirectToAction("InternalError", "Error");
                        }
                    }
                    finally
                    {
                        if (entity != null) entity.Dispose();
                    }
                }
            }

            return RedirectToAction("Index", "Home");
        }

        /// <summary>
        /// Shows the CPL approval screen. The actions from GetWFActions(true, false, true), meaning
        /// next and revise without reject, are placed in ViewBag.WFActions for the view.
        /// </summary>
        [CustomAuthorize]
        public async Task<ActionResult> ApprovalAct07(string p_sn, string p_id_trx_license)
        {
            ViewBag.WFActions = WorkflowAction.GetWFActions(true, false, true);
            // The step's POST reads the workflow step and the application from TempData.
            AMELFormViewModel model = await MapingRenewalInitial(p_sn, p_id_trx_license);
            TempData["approval_data"] = model;
            return View("~/Views/Home/Approval/Act07/Index.cshtml", model);
        }

        /// <summary>
        /// Unlike steps 05 and 06, the action code here depends on which button was posted, and the
        /// document checklist is saved along with the status.
        /// </summary>
        [HttpPost]
        [CustomAuthorize]
        [AcceptVerbs(HttpVerbs.Post)]
        [ValidateAntiForgeryToken]
        public ActionResult ApprovalAct07(CPLApprovalFormViewModel model)
        {
            AMELFormViewModel approvalData = TempData["approval_data"] as AMELFormViewModel;
            if (approvalData == null || approvalData.TrxLicenseViewModel.id_trx_license != model.TrxLicenseViewModel.id_trx_license)
            {
                return RedirectToAction("InternalError", "Error");
            }

            if (ModelState.IsValid)
            {
                // Only the presence of each button name in the form counts; its value is ignored.
                bool fl_action_Y = Request.Form["action_Y"] != null ? true : false;
                bool fl_action_N = Request.Form["action_N"] != null ? true : false;
                bool fl_action_R = Request.Form["action_R"] != null ? true : false;
                // The first action returned for this combination of flags supplies the workflow
                // code.
                string codeAction =
                    WorkflowAction.GetWFActions(fl_action_Y, fl_action_N, fl_action_R)
                    .Select(a => a.kode)
                    .FirstOrDefault();

                // Approve sets PRINT and reject sets REJECTED, with approve checked first. Revise,
                // or a post with neither flag, leaves wfStatus null. The license row below always
                // receives wfStatus, so in that case its status is written as null.
                string wfStatus = null;
                if (fl_action_Y)
                {
                    wfStatus = WorkflowStatus.PRINT;
                }
                else if (fl_action_N)
                {
                    wfStatus = WorkflowStatus.REJECTED;
                }

                string res = "0";
                try
                {
                    res = ServiceInterface.DoActionWorkflow(codeAction, approvalData.TrxWfViewModel.sn, Session["appCode"] as string);
                }
                catch (Exception ex)
                {
                    return RedirectToAction("InternalError", "Error");
                }

                if (res == "1")
                {
                    DbEntities entity = new DbEntities();
                    try
                    {
                        string idTrxLicense = approvalData.TrxLicenseViewModel.id_trx_license;
                        t_trx_license tblTrxLicense = entity.t_trx_license.Where(x => x.id_trx_license == idTrxLicense).FirstOrDefault();
                        tblTrxLicense.id_wf_status = wfStatus;
                        tblTrxLicense.updated_by = User.Identity.Name;
                        tblTrxLicense.updated_date = DateTime.Now;
                        // The issue date is set only on approve. It uses its own DateTime.Now
                        // call, so it can differ slightly from updated_date.
                        if (fl_action_Y) tblTrxLicense.lic_issued_date = DateTime.Now;

                        #region Update Document Verification Result
                        int xloop = 0;

                        // The documents are listed through the DAL, outside this context, and each
                        // one is fetched again through the context so that the update is tracked.
                        List<TrxUploadedDocumentViewModel> arrTrxUploadedDocument = TrxUploadedDocumentDAL.GetListTrxUploadedDocumentByLicenseId(approvalData.TrxLicenseViewModel.id_trx_license);
                        foreach (TrxUploadedDocumentViewModel doc in arrTrxUploadedDocument)
                        {
                            // The first posted row with the same id_trx_uploaded_doc supplies the
                            // value. A document with no posted row gets null, which clears its
                            // is_satisfied.
                            bool? is_satisfied = (from a in model.MstDocUploadViewModel
                                                  where a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc
                                                  select a.is_satisfied).FirstOrDefault();
                            // The remark is matched the same way. A null remark adds no remark
                            // row.
                            string doc_remark = (from a in model.MstDocUploadViewModel
                                                 where a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc
                                                 select a.doc_remark).FirstOrDefault();
                            t_trx_uploaded_document tblTrxUploadedDocument = entity.t_trx_uploaded_document.Where(x => x.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).FirstOrDefault();
                            tblTrxUploadedDocument.is_satisfied = is_satisfied;
                            tblTrxUploadedDocument.updated_by = User.Identity.Name;
                            tblTrxUploadedDocument.updated_date = DateTime.Now;

                            // Insert document remarks
                            if (doc_remark != null)
                            {
                                // Each remark row gets its own upper-case GUID string key and is
                                // linked to the uploaded document, not to the license.
                                t_trx_uploaded_document_remarks tblTrxUpldDocRemarks = new t_trx_uploaded_document_remarks
                                {
                                    id_trx_uploaded_doc_remarks = Guid.NewGuid().ToString().ToUpper(),
                                    id_trx_uploaded_doc = doc.id_trx_uploaded_doc,
                                    doc_remark = doc_remark,
                                    is_active = true,
                                    created_by = User.Identity.Name,
                                    created_date = DateTime.Now
                                };
                                entity.t_trx_uploaded_document_remarks.Add(tblTrxUpldDocRemarks);
                            }

                            xloop++;
                        }
                        #endregion

                        // Insert notes
                        t_trx_license_notes tblTrxLicenseNotes = new t_trx_license_notes
                        {
                            id_trx_lic_notes = Guid.NewGuid().ToString().ToUpper(),
                            id_trx_license = approvalData.TrxLicenseViewModel.id_trx_license,
                            wf_sn = approvalData.TrxWfViewModel.sn,
                            notes = model.Notes,
                            is_draft = false,
                            is_active = true,
                            created_by = User.Identity.Name,
                            created_date = DateTime.Now,
                            updated_by = User.Identity.Name,
                            updated_date = DateTime.Now
                        };
                        // As in the other steps, a note row is added even when model.Notes is
                        // null.
                        entity.t_trx_license_notes.Add(tblTrxLicenseNotes);

                        try
                        {
                            // One SaveChanges commits the status, issue date, checklist flags,
                            // remarks and note together.
                            entity.SaveChanges();
                        }
                        catch (Exception ex)
                        {
                            return RedirectToAction("InternalError", "Error");
                        }
                    }
                    finally
                    {
                        if (entity != null) entity.Dispose();
                    }
                }
            }

            return RedirectToAction("Index", "Home");
        }

        #region Private Method
        /// <summary>
        /// Builds the view model for steps 06 and 07 from the renewal detail of the license, then
        /// picks the workflow rows used for navigation. First it copies the serial number and
        /// license id of any TempData entry left by an earlier screen into Session. Reading
        /// TempData here also marks that entry for removal, and the caller then stores a new one.
        /// </summary>
        private async Task<AMELFormViewModel> MapingRenewalInitial(string sn, string id_trx_license)
        {
            TrxWfViewModel cmodelWf = null;
            TrxWfViewModel modelWf = null;

            AMELFormViewModel approvalData = TempData["approval_data"] as AMELFormViewModel;

            // Both Session keys are reset to empty strings on every call, so they only ever hold
            // values from the entry present at this call.
            Session["new_sn"] = "";
            Session["new_id_trx_license"] = "";
            if (TempData["approval_data"] != null)
            {
                Session["new_sn"] = approvalData.TrxWfViewModel.sn;
                Session["new_id_trx_license"] = approvalData.TrxLicenseViewModel.id_trx_license;
            }

            // The returned model must already carry TrxWfViewModel, TrxLicenseViewModel and
            // NavigationViewModel, since all three are used without checks below.
            AMELFormViewModel model = await GetLicenseAMELRenewalDetailBySnAndId(sn, id_trx_license);
            // oss_ref_no is copied onto the workflow object loaded with the detail. When sn is
            // given, that object is replaced below by the row from TrxWfDAL, so this copy remains
            // only when sn is null.
            model.TrxWfViewModel.oss_ref_no = model.TrxLicenseViewModel.oss_ref_no;

            // The previous license is used differently by type. For NEW it only supplies the child
            // serial number; for every other type its issued data, report figures and detail lists
            // are also copied onto this model.
            switch (model.TrxLicenseViewModel.id_app_type)
            {
                case ApplicationType.NEW:
                    if (sn != null)
                    {
                        modelWf = TrxWfDAL.GetTableTrxWfBySn(sn);
                        model.TrxWfViewModel = modelWf;
                    }

                    // For NEW, the previous license's workflow row is looked up by its license id.
                    if (model.TrxLicenseViewModel.id_license_last != null)
                    {
                        cmodelWf = TrxWfDAL.GetTableTrxWfByIdTrxLicense(model.TrxLicenseViewModel.id_license_last);
                    }
                    // current_sn and child_sn fall back to empty strings when the matching rows
                    // were not found.
                    model.NavigationViewModel.current_sn = modelWf != null ? modelWf.sn : "";
                    model.NavigationViewModel.child_sn = cmodelWf != null ? cmodelWf.sn : "";
                    model.NavigationViewModel.id_trx_license = id_trx_license;
                    return model;
                default:
                    if (sn != null)
                    {
                        modelWf = TrxWfDAL.GetTableTrxWfBySn(sn);
                        model.TrxWfViewModel = modelWf;
                    }
                    if (model.TrxLicenseViewModel.id_license_last != null)
                    {
                        // The copy is skipped when id_license_last equals the requested license
                        // id.
                        if (model.TrxLicenseViewModel.id_license_last != id_trx_license)
                        {
                            // The previous license is loaded with the AMEL detail, not the renewal
                            // detail. Its workflow row is then fetched by the serial number that
                            // detail carries.
                            AMELFormViewModel cmodel = await GetLicenseAMELDetailBySnAndId(null, model.TrxLicenseViewModel.id_license_last);
                            cmodelWf = TrxWfDAL.GetTableTrxWfBySn(cmodel.TrxWfViewModel.sn);

                            // The previous license's number, issuer, position, issue and expiry
                            // dates and reference number replace this model's values.
                            model.TrxLicenseViewModel.license_no = cmodel.TrxLicenseViewModel.license_no;
                            model.TrxLicenseViewModel.issued_position = cmodel.TrxLicenseViewModel.issued_position;
                            model.TrxLicenseViewModel.issued_by = cmodel.TrxLicenseViewModel.issued_by;
                            model.TrxLicenseViewModel.lic_issued_date = cmodel.TrxLicenseViewModel.lic_issued_date;
                            model.TrxLicenseViewModel.lic_expired_date = cmodel.TrxLicenseViewModel.lic_expired_date;
                            model.TrxWfViewModel.oss_ref_no = cmodel.TrxWfViewModel.oss_ref_no;

                            // For each of the three report sections, the same six figures are
                            // copied one by one. This needs both models to have the section view
                            // models and their report objects already set.
                            model.TrxLicenseViewModel.PartnershipsViewModel.TrxLicensePartnershipsReportViewModel.total_ip4tka_approved = cmodel.TrxLicenseViewModel.PartnershipsViewModel.TrxLicensePartnershipsReportViewModel.total_ip4tka_approved;
                            model.TrxLicenseViewModel.PartnershipsViewModel.TrxLicensePartnershipsReportViewModel.total_ip4tka_realized = cmodel.TrxLicenseViewModel.PartnershipsViewModel.TrxLicensePartnershipsReportViewModel.total_ip4tka_realized;
                            model.TrxLicenseViewModel.PartnershipsViewModel.TrxLicensePartnershipsReportViewModel.actual_ip4tka = cmodel.TrxLicenseViewModel.PartnershipsViewModel.TrxLicensePartnershipsReportViewModel.actual_ip4tka;
                            model.TrxLicenseViewModel.PartnershipsViewModel.TrxLicensePartnershipsReportViewModel.actual_permanent_position = cmodel.TrxLicenseViewModel.PartnershipsViewModel.TrxLicensePartnershipsReportViewModel.actual_permanent_position;
                            model.TrxLicenseViewModel.PartnershipsViewModel.TrxLicensePartnershipsReportViewModel.plan_appt_worker = cmodel.TrxLicenseViewModel.PartnershipsViewModel.TrxLicensePartnershipsReportViewModel.plan_appt_worker;
                            model.TrxLicenseViewModel.PartnershipsViewModel.TrxLicensePartnershipsReportViewModel.actual_appt_worker = cmodel.TrxLicenseViewModel.PartnershipsViewModel.TrxLicensePartnershipsReportViewModel.actual_appt_worker;

                            model.TrxLicenseViewModel.HeritageViewModel.TrxLicenseHeritageReportViewModel.total_ip4tka_approved = cmodel.TrxLicenseViewModel.HeritageViewModel.TrxLicenseHeritageReportViewModel.total_ip4tka_approved;
                            model.TrxLicenseViewModel.HeritageViewModel.TrxLicenseHeritageReportViewModel.total_ip4tka_realized = cmodel.TrxLicenseViewModel.HeritageViewModel.TrxLicenseHeritageReportViewModel.total_ip4tka_realized;
                            model.TrxLicenseViewModel.HeritageViewModel.TrxLicenseHeritageReportViewModel.actual_ip4tka = cmodel.TrxLicenseViewModel.HeritageViewModel.TrxLicenseHeritageReportViewModel.actual_ip4tka;
                            model.TrxLicenseViewModel.HeritageViewModel.TrxLicenseHeritageReportViewModel.actual_permanent_position = cmodel.TrxLicenseViewModel.HeritageViewModel.TrxLicenseHeritageReportViewModel.actual_permanent_position;
                            model.TrxLicenseViewModel.HeritageViewModel.TrxLicenseHeritageReportViewModel.plan_appt_worker = cmodel.TrxLicenseViewModel.HeritageViewModel.TrxLicenseHeritageReportViewModel.plan_appt_worker;
                            model.TrxLicenseViewModel.HeritageViewModel.TrxLicenseHeritageReportViewModel.actual_appt_worker = cmodel.TrxLicenseViewModel.HeritageViewModel.TrxLicenseHeritageReportViewModel.actual_appt_worker;

                            model.TrxLicenseViewModel.LoanViewModel.TrxLicenseLoanReportViewModel.total_ip4tka_approved = cmodel.TrxLicenseViewModel.LoanViewModel.TrxLicenseLoanReportViewModel.total_ip4tka_approved;
                            model.TrxLicenseViewModel.LoanViewModel.TrxLicenseLoanReportViewModel.total_ip4tka_realized = cmodel.TrxLicenseViewModel.LoanViewModel.TrxLicenseLoanReportViewModel.total_ip4tka_realized;
                            model.TrxLicenseViewModel.LoanViewModel.TrxLicenseLoanReportViewModel.actual_ip4tka = cmodel.TrxLicenseViewModel.LoanViewModel.TrxLicenseLoanReportViewModel.actual_ip4tka;
                            model.TrxLicenseViewModel.LoanViewModel.TrxLicenseLoanReportViewModel.actual_permanent_position = cmodel.TrxLicenseViewModel.LoanViewModel.TrxLicenseLoanReportViewModel.actual_permanent_position;
                            model.TrxLicenseViewModel.LoanViewModel.TrxLicenseLoanReportViewModel.plan_appt_worker = cmodel.TrxLicenseViewModel.LoanViewModel.TrxLicenseLoanReportViewModel.plan_appt_worker;
                            model.TrxLicenseViewModel.LoanViewModel.TrxLicenseLoanReportViewModel.actual_appt_worker = cmodel.TrxLicenseViewModel.LoanViewModel.TrxLicenseLoanReportViewModel.actual_appt_worker;

                            // The detail lists are assigned as references rather than copied item
                            // by item, so this model and cmodel share the same list objects.
                            model.TrxLicenseViewModel.TrxLicenseVoucherViewModelList = cmodel.TrxLicenseViewModel.TrxLicenseVoucherViewModelList;
                            model.TrxLicenseViewModel.TrxLicenseReintegrationDtlViewModelList = cmodel.TrxLicenseViewModel.TrxLicenseReintegrationDtlViewModelList;
                            model.TrxLicenseViewModel.TrxLicensePartnershipsDtlViewModelList = cmodel.TrxLicenseViewModel.TrxLicensePartnershipsDtlViewModelList;
                            model.TrxLicenseViewModel.TrxLicenseHolidayDtlViewModelList = cmodel.TrxLicenseViewModel.TrxLicenseHolidayDtlViewModelList;
                            model.TrxLicenseViewModel.TrxLicenseHeritageReportDtlViewModelList = cmodel.TrxLicenseViewModel.TrxLicenseHeritageReportDtlViewModelList;
                            model.TrxLicenseViewModel.TrxLicenseInserviceTrainingDtlViewModelList = cmodel.TrxLicenseViewModel.TrxLicenseInserviceTrainingDtlViewModelList;
                            model.TrxLicenseViewModel.TrxLicenseWcDtlViewModelList = cmodel.TrxLicenseViewModel.TrxLicenseWcDtlViewModelList;
                            model.TrxLicenseViewModel.TrxLicenseMaternityDtlViewModelList = cmodel.TrxLicenseViewModel.TrxLicenseMaternityDtlViewModelList;
                            model.TrxLicenseViewModel.TrxLicenseLoanReportDtlViewModelList = cmodel.TrxLicenseViewModel.TrxLicenseLoanReportDtlViewModelList;
                            model.TrxLicenseViewModel.TrxLicenseOtherDtlViewModelList = cmodel.TrxLicenseViewModel.TrxLicenseOtherDtlViewModelList;
                            model.TrxLicenseViewModel.TrxLicensePostDtlViewModelList = cmodel.TrxLicenseViewModel.TrxLicensePostDtlViewModelList;
                        }
                    }

                    // This branch reads modelWf.sn with no fallback, so sn must be given here,
                    // unlike the NEW branch which falls back to an empty string.
                    model.NavigationViewModel.current_sn = modelWf.sn;
                    model.NavigationViewModel.child_sn = cmodelWf != null ? cmodelWf.sn : "";
                    model.NavigationViewModel.id_trx_license = id_trx_license;
                    return model;
            }
        }
        #endregion
    }
}
