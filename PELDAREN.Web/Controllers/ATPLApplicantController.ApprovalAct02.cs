/*
 * Handles the ACT02 approval step of an ATPL licence workflow. The GET action loads the licence,
 * tags it as ACT02, keeps the loaded model in TempData and renders the shared Approval view. The
 * POST action reads that TempData copy back and checks that it is for the posted licence. It then
 * advances the workflow through ServiceInterface. Only when the service returns "1" does it write
 * document checks, remarks, an optional revised status and a licence note in one SaveChanges call.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Security.Claims;
using System.Security.Cryptography;
using System.Web;
using System.Web.Mvc;
using System.Net.Mail;
using System.Drawing.Imaging;
using Microsoft.Owin.Security;
using PELDAREN.ViewModels;
using PELDAREN.Services;
using PELDAREN.DAL;
using PELDAREN.Helpers;
using PELDAREN.Models;
using Newtonsoft.Json;

namespace PELDAREN.Web.Controllers
{
    public partial class ATPLApplicantController : Controller
    {
        
        #region ApprovalAct02
        /// <summary>
        /// Loads the licence by workflow serial number and licence id, then turns on the upload,
        /// document form and remark log panels of the shared Approval view.
        /// </summary>
        public ActionResult ApprovalAct02(string p_sn, string p_id_trx_license)
        {
            ViewBag.UploadDocument = true;
            ViewBag.UploadDocumentForm = true;
            ViewBag.RemarkLog = true;
            // The arguments follow the same approve, reject, revise order as in the POST, so this
            // step offers approve and revise but not reject.
            ViewBag.WFActions = WorkflowAction.GetWFActions(true, false, true);
            ViewBag.ratingdrop = new SelectList(MstLookupDAL.GetAircraftRattingList(), "id_lookup", "lookup_value");
            ViewBag.airsimtypedrop = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");

            ATPLApprovalViewModel result = GetLicenseATPLDetailBySnAndId(p_sn, p_id_trx_license);
            result.wf_activity_name = "ACT02";
            // The POST takes the workflow serial number and licence id from this stored copy, not
            // from the posted form.
            TempData["approval_data"] = result;

            return View("Approval", result);
        }

        /// <summary>
        /// Applies the button the reviewer pressed to the workflow and records the review in the
        /// database.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        [AcceptVerbs(HttpVerbs.Post)]
        public ActionResult ApprovalAct02(ATPLApprovalViewModel model)
        {
            // TempData is consumed on this read; a second post without a fresh GET, or one whose
            // TempData holds another licence, goes to the error page.
            var result = TempData["approval_data"] as ATPLApprovalViewModel;
            if (result == null || result.TrxLicenseViewModel.id_trx_license != model.TrxLicenseViewModel.id_trx_license)
            {
                return RedirectToAction("InternalError", "Error");
            }

            // An invalid model skips all work and falls through to the redirect to Home.
            if (ModelState.IsValid)
            {
                // A submit button's name is only posted when that button is clicked, so at most
                // the pressed action's key is present.
                bool isApprove = (Request.Form["action_Y"] != null) ? true : false;
                bool isReject = (Request.Form["action_N"] != null) ? true : false;
                bool isRevise = (Request.Form["action_R"] != null) ? true : false;

                // The workflow action code is the first kode returned for the pressed flags;
                // FirstOrDefault gives null if that list is empty.
                string action = WorkflowAction.GetWFActions(isApprove, isReject, isRevise)
                    .Select(a => a.kode)
                    .FirstOrDefault();

                string wf_status = null;
                // wf_status stays null unless revising, and it is only written to the licence in
                // the revise branch below.
                if (isRevise) { wf_status = WorkflowStatus.REVISED; }

                // Any reply other than "1" skips every database write, and the request still ends
                // at Home.
                string status = "0";
                try
                {
                    // The "as string" cast yields null when the session has no appCode.
                    status = ServiceInterface.DoActionWorkflow(action, result.TrxWfViewModel.sn, Session["appCode"] as string);
                }
                catch (Exception ex)
                {
                    return RedirectToAction("InternalError", "Error");
                }
                    
                if (status == "1")
                {
                    using (var db = new DbEntities())
                    {
                        // update status wf license
                        if (isRevise)
                        {
                            // The loaded entity is tracked by this context, so these edits are
                            // written by the single SaveChanges below.
                            t_trx_license license = db.t_trx_license.Where(x => x.id_trx_license == result.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                            license.id_wf_status = wf_status;
                            license.updated_by = User.Identity.Name;
                            license.updated_date = DateTime.Now;
                        }

                        // update doc satisfy status, insert remark
                        int count = 0;
                        // Each document from the DAL list is loaded again through db so that its
                        // changes are tracked here.
                        List<TrxUploadedDocumentViewModel> docs = TrxUploadedDocumentDAL.GetListTrxUploadedDocumentByLicenseId(result.TrxLicenseViewModel.id_trx_license);
                        foreach (var doc in docs)
                        {
                            // With no posted document list, the loop exits on its first pass and
                            // no document is touched.
                            if (model.MstDocUploadViewModel == null) break;

                            // A document absent from the posted list gets null here, because
                            // FirstOrDefault over bool? returns null, and that null is stored as
                            // its is_satisfied.
                            bool? is_satisfied = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).Select(a => a.is_satisfied).FirstOrDefault();
                            string doc_remark = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).Select(a => a.doc_remark).FirstOrDefault();

                            t_trx_uploaded_document trx_doc = db.t_trx_uploaded_document.Where(x => x.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).FirstOrDefault();
                            trx_doc.is_satisfied = is_satisfied;
                            trx_doc.updated_by = User.Identity.Name;
                            trx_doc.updated_date = DateTime.Now;

                            // A remark row is added only when a remark was posted for this
                            // document.
                            if (doc_remark != null)
                            {
                                t_trx_uploaded_document_remarks trx_doc_remarks = new t_trx_uploaded_document_remarks()
                                {
                                    id_trx_uploaded_doc_remarks = Guid.NewGuid().ToString().ToUpper(),
                                    id_trx_uploaded_doc = doc.id_trx_uploaded_doc,
                                    doc_remark = doc_remark,
                                    is_active = true,
                                    created_by = User.Identity.Name,
                                    created_date = DateTime.Now,
                                };
                                db.t_trx_uploaded_document_remarks.Add(trx_doc_remarks);
                            }
                            count++;
                        }

                        // insert log remarks
                        t_trx_license_notes trx_notes = new t_trx_license_notes()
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
                        };
                        // A note is added after every workflow call that returns "1", whatever
                        // action was taken.
                        db.t_trx_license_notes.Add(trx_notes);

                        try
                        {
                            // This commits the licence status, the document flags, the remarks and
                            // the note together, after the workflow call has already run.
                            db.SaveChanges();

                            // The revise email is sent only after the save succeeds. If the email
                            // throws, the data stays saved but the user is sent to the error page.
                            if (isRevise) { SendEmailRevise(model); }
                        }
                        catch (Exception ex)
                        {
                            return RedirectToAction("InternalError", "Error");
                        }
                    }
                }
            }
            ViewBag.ratingdrop = new SelectList(MstLookupDAL.GetAircraftRattingList(), "id_lookup", "lookup_value");
            ViewBag.airsimtypedrop = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");

            // Every path that gets here ends at Home, including an invalid model and a workflow
            // reply other than "1".
            return RedirectToAction("Index", "Home");
        }
        #endregion
    }
}
