/*
 * Shows a license for approval at workflow step ACT02, then records the reviewer's decision. The
 * GET action loads the license detail and the lookup lists for the dropdowns into the shared
 * "Approval" view. The POST action works out which action button was pressed and sends that action
 * to the workflow service. Only when the service returns "1" does it write the per-document
 * satisfaction flags, any new document remarks and a license note through one context, all
 * committed by a single SaveChanges. A revise also sets the license status to REVISED and sends a
 * revise email after the save.
 */
using PELDAREN.DAL;
using PELDAREN.Helpers;
using PELDAREN.Models;
using PELDAREN.Services;
using PELDAREN.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace PELDAREN.Web.Controllers
{
    public partial class CTRFOOApplicantController : Controller
    {
        #region Approval
        public ActionResult ApprovalAct02(string p_sn, string p_id_trx_license)
        {
            #region Set DropDown
            ViewBag.Logs = true;
            ViewBag.UploadDocumentForm = true;
            ViewBag.RemarkLog = true;
            // The flags follow the same order the POST uses (approve, reject, revise), so this
            // screen offers approve and revise but not reject.
            ViewBag.WFActions = WorkflowAction.GetWFActions(true, false, true);
            ViewBag.AircraftOrSIM = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");
            ViewBag.ratingdrop = new SelectList(MstLicAircraftTypeRattingDAL.GetMasterAircraftRatingList(), "id_mst_aircraft_type", "aircraft_type");
            #endregion
            CTRFOOApprovalViewModel model = GetLicenseCTRFOODetailBySnAndId(p_sn, p_id_trx_license);
            model.wf_activity_name = "ACT02";
            return View("Approval", model);
        }

        [HttpPost]
        [AcceptVerbs(HttpVerbs.Post)]
        [ValidateAntiForgeryToken]
        public ActionResult ApprovalAct02(CTRFOOApprovalViewModel model)
        {
            if (ModelState.IsValid)
            {
                #region Update Workflow Status
                // A form carries only the name of the submit button that was pressed, so normally
                // one flag is true. The action code is the first one in the list GetWFActions
                // returns for these flags.
                bool isApproveAllowed = Request.Form["action_Y"] == null ? false : true;
                bool isRejectAllowed = Request.Form["action_N"] == null ? false : true;
                bool isReviseAllowed = Request.Form["action_R"] == null ? false : true;
                string workflowAction = WorkflowAction.GetWFActions(isApproveAllowed, isRejectAllowed, isReviseAllowed)
                    .Select(a => a.kode).FirstOrDefault();

                // This stays null unless the action is a revise, and it is only read on the revise
                // path.
                string wf_status_id = null;
                if (isReviseAllowed)
                {
                    wf_status_id = WorkflowStatus.REVISED;
                }

                // The default "0" means any result other than "1" skips every database write and
                // falls through to the home redirect.
                string status = "0";
                try
                {
                    status = ServiceInterface.DoActionWorkflow(workflowAction, model.TrxWfViewModel.sn, Session["appCode"] as string);
                }
                catch (Exception)
                {
                    // A workflow service failure ends here before anything is saved to the
                    // database.
                    return RedirectToAction("InternalError", "Error");
                }
                #endregion

                if (status == "1")//sukses
                {
                    // This context is disposed in the finally block below. Every change made
                    // through it is only tracked until the SaveChanges call.
                    DbEntities dbEnt = new DbEntities();
                    try
                    {
                        #region Update License
                        if (isReviseAllowed)
                        {
                            // The status change is tracked here and written together with the
                            // document and note changes.
                            t_trx_license trxLicense = dbEnt.t_trx_license
                                .Where(x => x.id_trx_license == model.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                            trxLicense.id_wf_status = wf_status_id;
                        }
                        #endregion

                        int seq = 0;
                        #region Update Uploaded Doc
                        List<TrxUploadedDocumentViewModel> listUploaded = TrxUploadedDocumentDAL.GetListTrxUploadedDocumentByLicenseId(model.TrxLicenseViewModel.id_trx_license);
                        foreach (var doc in listUploaded)
                        {
                            // The stored document is matched to its posted row by id. If no row
                            // was posted for it, both is_satisfied and doc_remark come back null.
                            // Its flag is then cleared and no remark is added.
                            Nullable<bool> is_satisfied = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc)
                                .Select(a => a.is_satisfied).FirstOrDefault();
                            string doc_remark = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc)
                                .Select(a => a.doc_remark).FirstOrDefault();

                            t_trx_uploaded_document uploaded_doc = dbEnt.t_trx_uploaded_document.Where(x => x.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).FirstOrDefault();
                            uploaded_doc.is_satisfied = is_satisfied;
                            uploaded_doc.updated_by = User.Identity.Name;
                            uploaded_doc.updated_date = DateTime.Now;

                            // Remarks are appended as new active rows, not replacing earlier ones.
                            // Only null is skipped, so an empty remark still adds a row.
                            if (doc_remark != null)
                            {
                                dbEnt.t_trx_uploaded_document_remarks.Add(new t_trx_uploaded_document_remarks
                                {
                                    id_trx_uploaded_doc_remarks = Guid.NewGuid().ToString().ToUpper(),
                                    id_trx_uploaded_doc = doc.id_trx_uploaded_doc,
                                    doc_remark = doc_remark,
                                    is_active = true,
                                    created_by = User.Identity.Name,
                                    created_date = DateTime.Now
                                });
                            }
                            seq++;
                        }
                        #endregion

                        #region Save Notes (model.Notes)
                        // A note row is written for every successful action, even when model.Notes
                        // is empty.
                        dbEnt.t_trx_license_notes.Add(new t_trx_license_notes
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
                        });
                        #endregion

                        try
                        {
                            // The email is sent only after the save succeeds. If sending throws,
                            // the user is sent to InternalError even though the data is already
                            // saved.
                            dbEnt.SaveChanges();
                            if (isReviseAllowed)
                            {
                                SendEmailRevise(model);
                            }
                        }
                        catch (Exception)
                        {
                            return RedirectToAction("InternalError", "Error");
                        }
                    }
                    finally
                    {
                        if (dbEnt != null) dbEnt.Dispose();
                    }
                }
            }

            ViewBag.ratingdrop = new SelectList(MstLicAircraftTypeRattingDAL.GetMasterAircraftRatingList(), "id_mst_aircraft_type", "aircraft_type");

            // Every outcome but a workflow or save failure ends on the home page, including when the
            // model state is invalid.
            return RedirectToAction("Index", "Home");
        }
        #endregion
    }
}
