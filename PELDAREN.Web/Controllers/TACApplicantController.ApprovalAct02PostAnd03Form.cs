/*
 * Handles a reviewer's decision posted from the ACT02 approval step, and builds the form for the
 * ACT03 step. On post, the clicked button is turned into a workflow action code and sent to the
 * workflow service. Only when the service returns "1" are document verdicts, remarks, a note and,
 * for a revise, the new license status written and committed together; a revise also sends an
 * email. The ACT03 action sets view flags and the offered actions, loads the license by workflow
 * serial number and id, and renders the shared Approval view.
 */
using PELDAREN.DAL;
using PELDAREN.Helpers;
using PELDAREN.Models;
using PELDAREN.ViewModels;
using Microsoft.Owin.Security;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Security.Claims;
using System.Web;
using System.Web.Mvc;

namespace PELDAREN.Web.Controllers
{
    public partial class TACApplicantController : Controller
    {

        /// <summary>
        /// Accepts only POST requests that carry a valid anti-forgery token.
        /// </summary>
        [AcceptVerbs(HttpVerbs.Post)]
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult ApprovalAct02(TACApprovalFormViewModel model)
        {

            // With an invalid model nothing is called or saved, and the user is still redirected
            // home.
            if (ModelState.IsValid)
            {
                bool _actionY, _actionN, _actionR;
                // The pressed button is found by whether its name is in the form, since a browser
                // posts only the clicked submit button's name.
                _actionY = (Request.Form["action_Y"] != null) ? true : false;
                _actionN = (Request.Form["action_N"] != null) ? true : false;
                _actionR = (Request.Form["action_R"] != null) ? true : false;
                // The code of the first action returned for these flags is used; FirstOrDefault
                // gives null if the list is empty.
                var action = WorkflowAction.GetWFActions(_actionY, _actionN, _actionR).Select(a => a.kode).FirstOrDefault();
                string nextStatus = null;
                // Only a revise sets a new status; for the other two actions nextStatus stays null
                // and the license row is left unchanged below.
                if (_actionR)
                {
                    nextStatus = WorkflowStatus.REVISED;
                }

                // Stays "0" unless the service answers, and any value other than "1" skips every
                // database write.
                string _result = "0";
                try
                {
                    _result = PELDAREN.Services.ServiceInterface.DoActionWorkflow(action, model.TrxWfViewModel.sn, Session["appCode"] as string);
                }
               
                catch (Exception)
                {
                    return RedirectToAction("InternalError", "Error");
                }

                if (_result == "1")
                {

                    // All changes are staged in this one context and committed by a single
                    // SaveChanges, so they persist together or not at all.
                    using (DbEntities dbs = new DbEntities())
                    {


                        #region SAVE TRX_LICENSE
                        if (_actionR)
                        {
                            t_trx_license trx_license = dbs.t_trx_license.Where(x => x.id_trx_license == model.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                            trx_license.id_wf_status = nextStatus;
                            trx_license.updated_by = User.Identity.Name;
                            trx_license.updated_date = System.DateTime.Now;
                        }
                        #endregion

                        #region SAVE TRX_UPLOADED_DOC
                        int row = 0;
                        // The loop runs over the documents stored for the license, not over the
                        // posted list. A stored document with no matching posted entry gets
                        // is_satisfied null and no remark.
                        List<TrxUploadedDocumentViewModel> trxUploadedDocumentViewModel = TrxUploadedDocumentDAL.GetListTrxUploadedDocumentByLicenseId(model.TrxLicenseViewModel.id_trx_license);
                        foreach (var doc in trxUploadedDocumentViewModel)
                        {
                            bool? is_satisfied = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).
                                                        Select(a => a.is_satisfied).
                                                        FirstOrDefault();

                            string doc_remark = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).
                                                        Select(a => a.doc_remark).
                                                        FirstOrDefault();

                            t_trx_uploaded_document tUD;
                            tUD = dbs.t_trx_uploaded_document.Where(x => x.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).FirstOrDefault();
                            tUD.is_satisfied = is_satisfied;
                            tUD.updated_by = User.Identity.Name;
                            tUD.updated_date = System.DateTime.Now;

                            // A remark row is added only when a non-null remark was posted. Each
                            // submission adds a new row and does not replace earlier remarks.
                            if (doc_remark != null)
                            {
                                dbs.t_trx_uploaded_document_remarks.Add(new t_trx_uploaded_document_remarks
                                {
                                    id_trx_uploaded_doc_remarks = Guid.NewGuid().ToString().ToUpper(),
                                    id_trx_uploaded_doc = doc.id_trx_uploaded_doc,
                                    doc_remark = doc_remark,
                                    is_active = true,
                                    created_by = User.Identity.Name,
                                    created_date = System.DateTime.Now
                                });
                            }

                            row++;
                        }
                        #endregion

                        #region SAVE NOTE
                        // A note is added on every successful workflow step, linked to the
                        // workflow serial number and saved as final (not a draft).
                        dbs.t_trx_license_notes.Add(new t_trx_license_notes
                        {
                            id_trx_lic_notes = Guid.NewGuid().ToString().ToUpper(),
                            id_trx_license = model.TrxLicenseViewModel.id_trx_license,
                            wf_sn = model.TrxWfViewModel.sn,
                            notes = model.Notes,
                            is_draft = false,
                            is_active = true,
                            created_by = User.Identity.Name,
                            created_date = System.DateTime.Now,
                            updated_by = User.Identity.Name,
                            updated_date = System.DateTime.Now
                        });
                        #endregion

                        try
                        {
                            // The revise email is sent only after the commit succeeds. An
                            // exception from sending it also leads to the error page, although the
                            // data is already saved.
                            dbs.SaveChanges();
                            if (_actionR) { 
                                SendEmailRevise(model); 
                            }
                        }
                        catch (Exception)
                        {
                            return RedirectToAction("InternalError", "Error");
                        }
                    }

                }

            }
            return RedirectToAction("Index", "Home");
            
        }

        public ActionResult ApprovalAct03(string p_sn, string p_id_trx_license)
        {
            // These ViewBag flags go to the shared Approval view: logs, upload form, exercise
            // privilege, type rating and remarks are on, and the rest are off.
            ViewBag.Logs = true;
            ViewBag.documentUploadStatus = false;
            ViewBag.UploadDocumentForm = true;
            ViewBag.ExercisePrevillege = true;
            ViewBag.TypeRating = true;
            ViewBag.Remarks = true;
            ViewBag.documentUploadNote = false;
            ViewBag.RemarkLog = false;

            // Offers the first two actions without revise. The first entry is renamed "Approved"
            // for display in this step.
            List<WorkflowAction> wfActions = WorkflowAction.GetWFActions(true, true, false);
            wfActions[0].name = "Approved";
            ViewBag.WFActions = wfActions;

            TACApprovalFormViewModel model = GetLicenseTACBySnAndId(p_sn, p_id_trx_license);
            // Stamps the model with ACT03 so the shared Approval view carries this step's name.
            model.wf_activity_name = "ACT03";

            return View("Approval", model);
        }


    }
}
