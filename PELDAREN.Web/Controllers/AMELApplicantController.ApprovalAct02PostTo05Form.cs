/*
 * Runs the officer approval steps for a license application, each in the same pattern. A GET
 * action loads the workflow item, license, checklist documents and notes into an
 * AMELFormViewModel, stores it in TempData["approval_data"] and renders a view. The matching POST
 * reads that stored model back, sends the chosen action to the workflow service, and only when the
 * service returns "1" writes the license status, document checklist, remarks and a license note in
 * one DbEntities context. The GET must therefore run before its POST in the same user's flow, or
 * the POST finds no stored model and redirects to the error page.
 */
using PELDAREN.DAL;
using PELDAREN.Helpers;
using PELDAREN.Models;
using PELDAREN.Services;
using PELDAREN.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Web;
using System.Web.Mvc;

namespace PELDAREN.Web.Controllers
{
    public partial class AMELApplicantController : Controller
    {
        /// <summary>
        /// Handles the decision on the ApprovalAct02 form. The license row changes only on revise,
        /// or on approve or reject for sop type "WL39". The checklist and note are written for any
        /// successful workflow action.
        /// </summary>
        [CustomAuthorize]
        [AcceptVerbs(HttpVerbs.Post)]
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult ApprovalAct02(AMELFormViewModel model)
        {
            // Reading TempData marks the entry for removal at the end of this request, so a second
            // submit of the same page finds null and goes to the error page.
            AMELFormViewModel resData = TempData["approval_data"] as AMELFormViewModel;
            // Rejects a post whose license id differs from the one stored when the page was built,
            // so data from one license is never saved against another.
            if (resData == null || resData.TrxLicenseViewModel.id_trx_license != model.TrxLicenseViewModel.id_trx_license)
            {
                return RedirectToAction("InternalError", "Error");
            }

            // An invalid model skips all processing and falls through to the Home redirect with
            // nothing saved.
            if (ModelState.IsValid)
            {
                // Only the name of the submit button that was clicked is posted, so normally
                // exactly one of these three flags is true.
                bool actNext = Request.Form["action_Y"] != null ? true : false;
                bool actReject = Request.Form["action_N"] != null ? true : false;
                bool actRevise = Request.Form["action_R"] != null ? true : false;

                // The first action code matching the flags is sent to the workflow service; if
                // none matches, actCode is null.
                string actCode = WorkflowAction.GetWFActions(actNext, actReject, actRevise).Select(a => a.kode).FirstOrDefault();

                string idStatus = null;
                // Revise is tested first, so it wins over the other flags. Example: sop type
                // "WL39" with action_Y gives PRINT, and with action_N gives REJECTED. Any other
                // sop type with approve or reject leaves idStatus null, and the license row below
                // is then not touched.
                if (actRevise)
                {
                    idStatus = WorkflowStatus.REVISED;
                }
                else if (resData.TrxLicenseViewModel.id_sop_type == "WL39")
                {
                    if (actNext)
                       idStatus = WorkflowStatus.PRINT;
                    else if (actReject)
                        idStatus = WorkflowStatus.REJECTED;
                }

                //proses wf
                string wfSucceeded = "0";

                try
                {
                    // The workflow engine is advanced before any database write. A thrown
                    // exception ends the request at the error page with nothing saved locally.
                    wfSucceeded = ServiceInterface.DoActionWorkflow(actCode, resData.TrxWfViewModel.sn, Session["appCode"] as string);
                }
                catch (Exception)
                {
                    return RedirectToAction("InternalError", "Error");
                }

                //proses jika wf sukses
                if (wfSucceeded == "1")
                {
                    // All entity changes below stay pending until the single SaveChanges at the
                    // end of this block.
                    using (var ctx = new DbEntities())
                    {
                        //current user
                        var currentUser = User.Identity.Name;

                        //tanggal sekarang
                        var now = DateTime.Now;

                        //idString
                        var idStr = string.Empty;

                        //Update Trx_license
                        if (actRevise || resData.TrxLicenseViewModel.id_sop_type == "WL39")
                        {
                            // Looked up by the id from the stored model, not the posted one; the
                            // two are already known to match.
                            var entLicense = ctx.t_trx_license.Where(x => x.id_trx_license == resData.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                            //update wf status
                            entLicense.id_wf_status = idStatus;
                            entLicense.updated_by = currentUser;
                            entLicense.updated_date = now;
                        }

                        //proses checklist
                        var cntValidatedDocument = 0;
                        // Uploaded documents are matched to posted checklist rows by
                        // id_trx_uploaded_doc. A document with no posted row gets the default
                        // is_satisfied value and no remark.
                        var lstTrxUploadedDocument = TrxUploadedDocumentDAL.GetListTrxUploadedDocumentByLicenseId(resData.TrxLicenseViewModel.id_trx_license);

                        // Walks the documents stored for the license, not the posted rows, so
                        // posted rows with unknown ids are ignored.
                        foreach (var doc in lstTrxUploadedDocument)
                        {
                            // With no posted checklist, the loop exits on its first pass: no
                            // document is updated, but the license note below is still added.
                            if (model.MstDocUploadViewModel == null) break;

                            //update is_satisfied;
                            var isSatisfied = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).Select(a => a.is_satisfied).FirstOrDefault();
                            var txtRemark = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).Select(a => a.doc_remark).FirstOrDefault();

                            // The entity is tracked by ctx, so the assignments that follow are
                            // saved by SaveChanges without an explicit update call.
                            var entDoc = ctx.t_trx_uploaded_document.Where(x => x.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).FirstOrDefault();

                            //update is_satisfaction 
                            entDoc.is_satisfied = isSatisfied;
                            entDoc.updated_by = currentUser;
                            entDoc.updated_date = now;

                            //insert remarks
                            if (txtRemark != null)
                            {
                                // Each remark gets a fresh uppercase GUID string as its key, in
                                // the 8-4-4-4-12 hex-digit form.
                                idStr = Guid.NewGuid().ToString().ToUpper();
                                ctx.t_trx_uploaded_document_remarks.Add(new t_trx_uploaded_document_remarks
                                {
                                    id_trx_uploaded_doc_remarks = idStr,
                                    id_trx_uploaded_doc = doc.id_trx_uploaded_doc,
                                    doc_remark = txtRemark,
                                    is_active = true,
                                    created_by = currentUser,
                                    created_date = now
                                });
                            }

                            //perhitungan;
                            cntValidatedDocument++;
                        }

                        //insert record to trx_license_notes
                        idStr = Guid.NewGuid().ToString().ToUpper();
                        // One note row is added per successful action, even when model.Notes is
                        // empty or null. It is tied to the workflow serial number so notes can be
                        // told apart per step.
                        ctx.t_trx_license_notes.Add(new t_trx_license_notes
                        {
                            id_trx_lic_notes = idStr,
                            id_trx_license = resData.TrxLicenseViewModel.id_trx_license,
                            wf_sn = resData.TrxWfViewModel.sn,
                            notes = model.Notes,
                            is_draft = false,
                            is_active = true,
                            created_by = currentUser,
                            created_date = now,
                            updated_by = currentUser,
                            updated_date = now
                        });

                        try
                        {
                            // The workflow step taken above stays as it is if this save throws;
                            // the user is sent to the error page.
                            ctx.SaveChanges();
                        }
                        catch (Exception)
                        {
                            return RedirectToAction("InternalError", "Error");
                        }
                    }
                }
            }

            // Reached on success, on an invalid model, and when the workflow service returns
            // anything other than "1".
            return RedirectToAction("Index", "Home");
        }

        /// <summary>
        /// Builds the page for the ApprovalAct03 step and renders the "SPLApproval" view.
        /// </summary>
        [CustomAuthorize]
        public async Task<ActionResult> ApprovalAct03(string p_sn, string p_id_trx_license)
        {
            //init yg dibutuhkan
            var resData = new AMELFormViewModel();
            var lstMstDoc = new List<MstDocUploadViewModel>();

            //form section
            #region form section

            var lstSOPCategory = await CommonMasterDAL.GetListMstSOPCategory();
            // The category list serves only as a gate. If it is null, the document list stays
            // empty, so the form shows no master documents.
            if (lstSOPCategory != null)
            {
                lstMstDoc = await MstDocUploadDAL.GetListMstDocUpload("WL35", true);
            }
            #endregion form section

            // Loads the workflow item by serial number and the license by id. Both are kept in
            // TempData for the POST to reuse.
            resData.TrxWfViewModel = await TrxWorkflowDAL.GetTrxWorkflowBySn(p_sn);
            resData.TrxLicenseViewModel = TrxLicenseDAL.GetTrxLicenseById(p_id_trx_license);

            // Only the KABID and ADMIN roles are copied onto the license model; any other role
            // leaves user_role_id as it was loaded.
            if (currentUserRoleId() == Enumerations.Role.KABID)
            {
                resData.TrxLicenseViewModel.user_role_id = Enumerations.Role.KABID;
            }
            else if (currentUserRoleId() == Enumerations.Role.ADMIN)
            {
                resData.TrxLicenseViewModel.user_role_id = Enumerations.Role.ADMIN;
            }

            resData.MstDocUploadViewModel = lstMstDoc;
            resData.TrxUploadedDocumentViewModel = TrxUploadedDocumentDAL.GetListTrxUploadedDocumentByLicenseId(p_id_trx_license);
            resData.TrxLicenseNotesViewModel = await TrxLicenseNotesDAL.GetTrxLicenseNotesById(p_id_trx_license, null);

            // Saves the assembled model for the POST, which compares its license id against the
            // posted one.
            TempData["approval_data"] = resData;
            return View("SPLApproval", resData);
        }

        /// <summary>
        /// Handles the ApprovalAct03 decision. The form binds to SPLApprovalViewModel, while the
        /// stored model read back from TempData is an AMELFormViewModel.
        /// </summary>
        [CustomAuthorize]
        [AcceptVerbs(HttpVerbs.Post)]
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult ApprovalAct03(SPLApprovalViewModel model)
        {
            AMELFormViewModel resData = TempData["approval_data"] as AMELFormViewModel;
            // Same guard as ApprovalAct02: a missing stored model or a license id mismatch ends at
            // the error page.
            if (resData == null || resData.TrxLicenseViewModel.id_trx_license != model.TrxLicenseViewModel.id_trx_license)
            {
                return RedirectToAction("InternalError", "Error");
            }

            if (ModelState.IsValid)
            {
                bool actNext = Request.Form["action_Y"] != null ? true : false;
                bool actReject = Request.Form["action_N"] != null ? true : false;
                bool actRevise = Request.Form["action_R"] != null ? true : false;

                string actCode = WorkflowAction.GetWFActions(actNext, actReject, actRevise).Select(a => a.kode).FirstOrDefault();

                string idStatus = null;
                // Only reject sets a status here. Approve and revise move the workflow but leave
                // id_wf_status on the license row unchanged.
                if (actReject)
                {
                    idStatus = WorkflowStatus.REJECTED;
                }

                //proses wf
                string wfSucceeded = "0";

                try
                {
                    // Any exception from the workflow service stops the request before the
                    // database is opened.
                    wfSucceeded = ServiceInterface.DoActionWorkflow(actCode, resData.TrxWfViewModel.sn, Session["appCode"] as string);
                }
                catch (Exception)
                {
                    return RedirectToAction("InternalError", "Error");
                }

                //proses jika wf sukses
                if (wfSucceeded == "1")
                {
                    using (var ctx = new DbEntities())
                    {
                        //current user
                        var currentUser = User.Identity.Name;

                        //tanggal sekarang
                        var now = DateTime.Now;

                        //idString
                        var idStr = string.Empty;

                        //Update Trx_license
                        if (actReject)
                        {
                            // Reached only on reject, setting the license to REJECTED with the
                            // current user and time.
                            var entLicense = ctx.t_trx_license.Where(x => x.id_trx_license == resData.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                            //update wf status
                            entLicense.id_wf_status = idStatus;
                            entLicense.updated_by = currentUser;
                            entLicense.updated_date = now;
                        }

                        //proses checklist
                        var cntValidatedDocument = 0;
                        // Fetched outside ctx, and each document is then reloaded through ctx so
                        // that its changes are tracked.
                        var lstTrxUploadedDocument = TrxUploadedDocumentDAL.GetListTrxUploadedDocumentByLicenseId(resData.TrxLicenseViewModel.id_trx_license);

                        foreach (var doc in lstTrxUploadedDocument)
                        {
                            // A null posted checklist skips every document update, but the note is
                            // still added.
                            if (model.MstDocUploadViewModel == null) break;

                            //update is_satisfied;
                            var isSatisfied = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).Select(a => a.is_satisfied).FirstOrDefault();
                            var txtRemark = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).Select(a => a.doc_remark).FirstOrDefault();

                            var entDoc = ctx.t_trx_uploaded_document.Where(x => x.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).FirstOrDefault();

                            //update is_satisfaction 
                            entDoc.is_satisfied = isSatisfied;
                            entDoc.updated_by = currentUser;
                            entDoc.updated_date = now;

                            //insert remarks
                            if (txtRemark != null)
                            {
                                idStr = Guid.NewGuid().ToString().ToUpper();
                                ctx.t_trx_uploaded_document_remarks.Add(new t_trx_uploaded_document_remarks
                                {
                                    id_trx_uploaded_doc_remarks = idStr,
                                    id_trx_uploaded_doc = doc.id_trx_uploaded_doc,
                                    doc_remark = txtRemark,
                                    is_active = true,
                                    created_by = currentUser,
                                    created_date = now
                                });
                            }

                            //perhitungan;
                            cntValidatedDocument++;
                        }

                        //insert record to trx_license_notes
                        idStr = Guid.NewGuid().ToString().ToUpper();
                        // Added on every successful workflow action, whichever button was pressed.
                        ctx.t_trx_license_notes.Add(new t_trx_license_notes
                        {
                            id_trx_lic_notes = idStr,
                            id_trx_license = resData.TrxLicenseViewModel.id_trx_license,
                            wf_sn = resData.TrxWfViewModel.sn,
                            notes = model.Notes,
                            is_draft = false,
                            is_active = true,
                            created_by = currentUser,
                            created_date = now,
                            updated_by = currentUser,
                            updated_date = now
                        });

                        try
                        {
                            // Commits license, document, remark and note changes together; a
                            // failure goes to the error page.
                            ctx.SaveChanges();
                        }
                        catch (Exception)
                        {
                            return RedirectToAction("InternalError", "Error");
                        }
                    }
                }
            }

            // Also the result when the model is invalid or the workflow service does not return
            // "1".
            return RedirectToAction("Index", "Home");
        }

        /// <summary>
        /// Builds the page for the ApprovalAct04 step. The data loading matches ApprovalAct03; only
        /// the rendered view differs.
        /// </summary>
        [CustomAuthorize]
        public async Task<ActionResult> ApprovalAct04(string p_sn, string p_id_trx_license)
        {
            //init yg dibutuhkan
            var resData = new AMELFormViewModel();
            var lstMstDoc = new List<MstDocUploadViewModel>();

            //form section
            #region form section

            var lstSOPCategory = await CommonMasterDAL.GetListMstSOPCategory();
            // When the category list is null, no master documents are loaded and the list stays
            // empty.
            if (lstSOPCategory != null)
            {
                lstMstDoc = await MstDocUploadDAL.GetListMstDocUpload("WL35", true);
            }
            #endregion form section

            resData.TrxWfViewModel = await TrxWorkflowDAL.GetTrxWorkflowBySn(p_sn);
            resData.TrxLicenseViewModel = TrxLicenseDAL.GetTrxLicenseById(p_id_trx_license);

            // Marks the license model with the viewer's role, but only for KABID or ADMIN.
            if (currentUserRoleId() == Enumerations.Role.KABID)
            {
                resData.TrxLicenseViewModel.user_role_id = Enumerations.Role.KABID;
            }
            else if (currentUserRoleId() == Enumerations.Role.ADMIN)
            {
                resData.TrxLicenseViewModel.user_role_id = Enumerations.Role.ADMIN;
            }

            resData.MstDocUploadViewModel = lstMstDoc;
            resData.TrxUploadedDocumentViewModel = TrxUploadedDocumentDAL.GetListTrxUploadedDocumentByLicenseId(p_id_trx_license);
            resData.TrxLicenseNotesViewModel = await TrxLicenseNotesDAL.GetTrxLicenseNotesById(p_id_trx_license, null);

            TempData["approval_data"] = resData;
            // Renders the "Scan" view with the model that was just stored in TempData.
            return View("Scan", resData);
        }

        /// <summary>
        /// Completes the ApprovalAct04 step. It takes no button choice, always moves the workflow
        /// forward and sets the license to SCAN, and writes no document checklist.
        /// </summary>
        [CustomAuthorize]
        [AcceptVerbs(HttpVerbs.Post)]
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult ApprovalAct04(AMELFormViewModel model)
        {
            // The stored model supplies the workflow serial number and license id used below.
            AMELFormViewModel resData = TempData["approval_data"] as AMELFormViewModel;

            if (ModelState.IsValid)
            {
                // The target status is fixed, so every successful post sets the license to SCAN.
                string idStatus = idStatus = WorkflowStatus.SCAN;

                //proses wf
                string wfSucceeded = "0";

                try
                {
                    // The action code "Y" is passed directly, without going through
                    // WorkflowAction.GetWFActions as the other posts do.
                    wfSucceeded = ServiceInterface.DoActionWorkflow("Y", resData.TrxWfViewModel.sn, Session["appCode"] as string);
                }
                catch (Exception)
                {
                    return RedirectToAction("InternalError", "Error");
                }

                //proses jika wf sukses
                if (wfSucceeded == "1")
                {
                    // Only the license status and one note are written in this step.
                    using (var ctx = new DbEntities())
                    {
                        //Update Trx_license
                        var entLicense = ctx.t_trx_license.Where(x => x.id_trx_license == resData.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                        //update wf status
                        entLicense.id_wf_status = idStatus;
                        // Each DateTime.Now call reads the clock again, so updated_date here and
                        // the note timestamps can differ by a few ticks.
                        entLicense.updated_by = User.Identity.Name;
                        entLicense.updated_date = DateTime.Now;

                        //insert record to trx_license_notes
                        var idStr = Guid.NewGuid().ToString().ToUpper();
                        // The note is keyed by a new uppercase GUID and linked to the workflow
                        // serial number, as in the other steps.
                        ctx.t_trx_license_notes.Add(new t_trx_license_notes
                        {
                            id_trx_lic_notes = idStr,
                            id_trx_license = resData.TrxLicenseViewModel.id_trx_license,
                            wf_sn = resData.TrxWfViewModel.sn,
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
                            // The workflow step already taken is kept as it is if this save
                            // throws.
                            ctx.SaveChanges();
                        }
                        catch (Exception)
                        {
                            return RedirectToAction("InternalError", "Error");
                        }
                    }
                }
            }

            // Returned after success, an invalid model, or a workflow result other than "1".
            return RedirectToAction("Index", "Home");
        }

        /// <summary>
        /// Builds the page for the ApprovalAct05 step and renders the "AMELApproval" view. Unlike
        /// the other GET actions here, it also loads the applicant record.
        /// </summary>
        [CustomAuthorize]
        public async Task<ActionResult> ApprovalAct05(string p_sn, string p_id_trx_license)
        {
            //init yg dibutuhkan
            var resData = new AMELFormViewModel();
            var lstMstDoc = new List<MstDocUploadViewModel>();

            //form section
            #region form section

            var lstSOPCategory = await CommonMasterDAL.GetListMstSOPCategory();
            if (lstSOPCategory != null)
            {
                lstMstDoc = await MstDocUploadDAL.GetListMstDocUpload("WL35", true);
            }
            #endregion form section

            resData.TrxWfViewModel = await TrxWorkflowDAL.GetTrxWorkflowBySn(p_sn);
            // The applicant lookup below uses id_applicant from this license, so the license must
            // be loaded first.
            resData.TrxLicenseViewModel = TrxLicenseDAL.GetTrxLicenseById(p_id_trx_license);
            // The finishing mail names the applicant its form posts back.
            resData.Applicant = MstApplicantDAL.GetApplicantById(resData.TrxLicenseViewModel.id_applicant);

            // Sets user_role_id from the current role, but only for KABID or ADMIN.
            if (currentUserRoleId() == Enumerations.Role.KABID)
            {
                resData.TrxLicenseViewModel.user_role_id = Enumerations.Role.KABID;
            }
            else if (currentUserRoleId() == Enumerations.Role.ADMIN)
            {
                resData.TrxLicenseViewModel.user_role_id = Enumerations.Role.ADMIN;
            }

            // Fills the master document list, which the gate above may have left empty, along with
            // the uploaded documents and existing notes for the license.
            resData.MstDocUploadViewModel = lstMstDoc;
            resData.TrxUploadedDocumentViewModel = TrxUploadedDocumentDAL.GetListTrxUploadedDocumentByLicenseId(p_id_trx_license);
            resData.TrxLicenseNotesViewModel = await TrxLicenseNotesDAL.GetTrxLicenseNotesById(p_id_trx_license, null);

            // Stores the full model, applicant included, for the POST that handles this form.
            TempData["approval_data"] = resData;
            return View("AMELApproval", resData);
        }
    }
}
