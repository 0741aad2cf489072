/*
 * Runs the ACT02 review step of a CPL licence application. The GET action loads the application,
 * tags it with the activity name, keeps a copy in TempData and renders the shared Approval view.
 * The POST action reads that copy back and works out which button was pressed. It then advances
 * the external workflow, and only when the workflow returns "1" does it write reviewer input to
 * the database in one SaveChanges. A GET must therefore come before each POST.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Security.Claims;
using System.Transactions;

using PELDAREN.DAL;
using PELDAREN.ViewModels;
using PELDAREN.Models;
using PELDAREN.Helpers;
using PELDAREN.Services;

namespace PELDAREN.Web.Controllers
{
    public partial class CPLApplicantController : Controller
    {
        #region Approval

        [CustomAuthorize]
        public ActionResult ApprovalAct02(string p_sn, string p_id_trx_license)
        {
            // These three entries are set to null, so the shared Approval view receives no logs,
            // upload form or remark log for this step.
            ViewBag.Logs = null;
            ViewBag.UploadDocumentForm = null;
            ViewBag.RemarkLog = null;
            // The flags follow the approve, reject, revise order used in the POST, so this list is
            // built with the reject flag off.
            ViewBag.WFActions = WorkflowAction.GetWFActions(true, false, true);
            ViewBag.AircraftOrSIM = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");

            // The loaded model is the copy the POST trusts for IDs and the workflow serial number,
            // so it is both rendered and kept in TempData.
            CPLApprovalFormViewModel result = GetLicenseCPLDetailBySnAndId(p_sn, p_id_trx_license);
            // The activity name is set before the model is stored, so the TempData copy carries
            // ACT02 as well.
            result.wf_activity_name = "ACT02";

            TempData["approval_data"] = result;

            return View("Approval", result);
        }

        [HttpPost]
        [AcceptVerbs(HttpVerbs.Post)]
        [CustomAuthorize]
        [ValidateAntiForgeryToken]
        public ActionResult ApprovalAct02(CPLApprovalFormViewModel model)
        {
            // The GET action stores the loaded application in TempData; the posted form only
            // supplies reviewer input, so IDs and serial number come from here. TempData survives
            // one request, so a repeated or direct POST, or one whose TempData holds another
            // licence, goes to the error page.
            CPLApprovalFormViewModel result = TempData["approval_data"] as CPLApprovalFormViewModel;
            if (result == null || result.TrxLicenseViewModel.id_trx_license != model.TrxLicenseViewModel.id_trx_license)
            {
                return RedirectToAction("InternalError", "Error");
            }
            // When validation fails, no workflow call or database write happens, and the user is
            // still sent to Home with no message.
            if (ModelState.IsValid)
            {
                #region determine action

                // Only the pressed submit button posts its own name, so at most one key is
                // normally present; if none is, all three flags are false.
                bool is_approve_action = Request.Form["action_Y"] != null ? true : false;
                bool is_reject_action = Request.Form["action_N"] != null ? true : false;
                bool is_revise_action = Request.Form["action_R"] != null ? true : false;

                // The action code is the kode of the first action the helper returns for these
                // flags; an empty list yields null, which is passed to the workflow as is.
                string a_kode = WorkflowAction.GetWFActions(is_approve_action, is_reject_action, is_revise_action)
                    .Select(a => a.kode).FirstOrDefault();

                // This stays null unless the user chose revise, and it is only read inside the
                // revise branch below.
                string s_revise = null;
                if (is_revise_action)
                {
                    s_revise = WorkflowStatus.REVISED;
                }

                #endregion

				// Lakukan Workflow
				string wfRes = "0";
                try
                {
                    // The workflow item is addressed by the serial number from the TempData copy,
                    // not from the form. Any exception here goes to the error page before any
                    // local data changes.
                    wfRes = ServiceInterface.DoActionWorkflow(a_kode, result.TrxWfViewModel.sn, Session["appCode"] as string);
                }
                catch (Exception)
                {
                    return RedirectToAction("InternalError", "Error");
                }

                // Any result other than "1" skips every database update and falls through to the
                // Home redirect.
                if (wfRes == "1")
                {
                    using (DbEntities ctx = new DbEntities())
                    {
                        // On approval the licence row is left untouched, and its status changes
                        // only when the reviewer asks for revision.
                        if (is_revise_action) // only update status on revision
                        {
                            // Lisensi
                            t_trx_license trxLic = ctx.t_trx_license.Where(x =>
                                    x.id_trx_license == result.TrxLicenseViewModel.id_trx_license
                                ).FirstOrDefault();
                            trxLic.id_wf_status = s_revise;
                            trxLic.updated_by = User.Identity.Name;
                            trxLic.updated_date = DateTime.Now;
                        }

                        // Technical Note
                        t_trx_lic_technical_note trxLicTechNote = ctx.t_trx_lic_technical_note.Where(a =>
                                a.id_trx_technical_note == result.TrxLicTechnicalNoteViewModel.id_trx_technical_note
                            ).FirstOrDefault();
                        // The technical note is updated only when a row with the stored ID exists.
                        // A null is_satisfied from the form is saved as false.
                        if (trxLicTechNote != null)
                        {
                            trxLicTechNote.id_trx_license = result.TrxLicenseViewModel.id_trx_license;
                            trxLicTechNote.is_satisfied = model.TrxLicTechnicalNoteViewModel.is_satisfied ?? false;
                            trxLicTechNote.technical_notes = model.TrxLicTechnicalNoteViewModel.technical_notes;
                            trxLicTechNote.updated_by = User.Identity.Name;
                            trxLicTechNote.updated_date = DateTime.Now;
                        }

                        // Edit Uploaded Document
                        int arrayDocRemarks = 0;
                        // The loop runs over the documents stored for the licence, not over the
                        // posted list. For a document with no matching posted entry, both lookups
                        // return null, so is_satisfied is cleared and no remark is added.
                        List<TrxUploadedDocumentViewModel> uploaded_docs = TrxUploadedDocumentDAL.GetListTrxUploadedDocumentByLicenseId(result.TrxLicenseViewModel.id_trx_license);
                        foreach (TrxUploadedDocumentViewModel doc in uploaded_docs)
                        {
                            bool? c_is_satisfied = model.MstDocUploadViewModel
                                .Where(a => a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc)
                                .Select(a => a.is_satisfied).FirstOrDefault();

                            string taNotes = model.MstDocUploadViewModel
                                .Where(a => a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc)
                                .Select(a => a.doc_remark).FirstOrDefault();

                            t_trx_uploaded_document trxUploadedDoc = ctx.t_trx_uploaded_document.Where(x =>
                                    x.id_trx_uploaded_doc == doc.id_trx_uploaded_doc
                                ).FirstOrDefault();
                            // The value is nullable, so a document the reviewer left unmarked is
                            // stored as null rather than false.
                            trxUploadedDoc.is_satisfied = c_is_satisfied;
                            trxUploadedDoc.updated_by = User.Identity.Name;
                            trxUploadedDoc.updated_date = DateTime.Now;

                            // uploaded document remark
                            if (taNotes != null)
                            {
                                // Every non-null remark adds a new active row, so repeated reviews
                                // build a remark history per document rather than overwriting
                                // earlier text.
                                ctx.t_trx_uploaded_document_remarks.Add(new t_trx_uploaded_document_remarks
                                {
                                    id_trx_uploaded_doc_remarks = Guid.NewGuid().ToString().ToUpper(),
                                    id_trx_uploaded_doc = doc.id_trx_uploaded_doc,
                                    doc_remark = taNotes,
                                    is_active = true,
                                    created_by = User.Identity.Name,
                                    created_date = DateTime.Now
                                });
                            }
                            arrayDocRemarks++;
                        }

                        // Notes
                        ctx.t_trx_license_notes.Add(new t_trx_license_notes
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
                            updated_date = DateTime.Now
                        });
                        try
                        {
                            // All licence, note, document and remark changes commit together here.
                            // A failure in saving or emailing sends the user to the error page;
                            // the workflow may already have advanced while local data is unchanged.
                            ctx.SaveChanges();
                            #region send email if revision
                            if (is_revise_action)
                            {
                                // The email is built from the posted model, and it runs only after
                                // SaveChanges succeeds, so the revision is already committed when
                                // it is sent.
                                SendEmailRevise(model);
                            }
                            #endregion
                        }
                        catch (Exception)
                        {
                            return RedirectToAction("InternalError", "Error");
                        }
                    }
                }
            }

            ViewBag.ratingdrop = new SelectList(MstLookupDAL.GetAircraftRattingList(), "id_lookup", "lookup_value");
            ViewBag.airsimtypedrop = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");

            // This is the end of every path that does not end on the error page, including invalid
            // input and a workflow result other than "1".
            return RedirectToAction("Index", "Home");
        }
        #endregion
    }
}
