/*
 * Handles an approval step for a TAC license application: posting an approver's decision, and
 * showing the shared "Approval" form for activity ACT02. ApprovalAct01 finds out which action
 * button was pressed from the raw form. It asks the workflow service to perform that action on the
 * item identified by sn. Only when the service returns "1" does it write document verdicts,
 * remarks, a note and license/TAC field changes through one DbEntities context, saved together. A
 * revise action also sets the license status to REVISED and sends a revise email after the save.
 * ApprovalAct02 sets ViewBag display flags and loads the model for the view.
 */
using PELDAREN.Helpers;
using PELDAREN.Models;
using PELDAREN.Services;
using PELDAREN.ViewModels;
using System;
using System.Data;
using System.Data.Entity;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using PELDAREN.DAL;

namespace PELDAREN.Web.Controllers
{
    public partial class TACApplicantController : Controller
    {
        [CustomAuthorize]
        [ValidateAntiForgeryToken]
        [AcceptVerbs(HttpVerbs.Post)]
        [HttpPost]
        public ActionResult ApprovalAct01(TACApprovalFormViewModel model)
        {
            if (ModelState.IsValid)
            {
                // The pressed submit button is detected only by its name being present in the
                // posted form; the posted value is ignored.
                bool action_Setuju = Request.Form["action_Y"] != null;
                bool action_TakSetuju = Request.Form["action_N"] != null;
                bool action_SetujuTapiUbah = Request.Form["action_R"] != null;

                // Only the first action code returned for these flags is used; if the list is
                // empty, wfAction is null and is passed to the service as it is.
                String wfAction = WorkflowAction.GetWFActions(action_Setuju, action_TakSetuju, action_SetujuTapiUbah).Select(a => a.kode).FirstOrDefault();

                String nextWfStatus = null;

                // Only the revise action gets a new status; for other actions nextWfStatus stays
                // null and is never written.
                if (action_SetujuTapiUbah)
                {
                    nextWfStatus = WorkflowStatus.REVISED;
                }

                // Any result other than "1" skips every database write and still redirects to
                // Home, so the records stay unchanged.
                String strResultDoAction = "0";

                try
                {
                    // The workflow action is performed before any database change and is not
                    // undone if the later save fails.
                    strResultDoAction = ServiceInterface.DoActionWorkflow(wfAction, model.TrxWfViewModel.sn, Session["appCode"] as string);
                }
                catch (Exception)
                {
                    return RedirectToAction("InternalError", "Error");
                }

                if (strResultDoAction == "1")
                {
                    // All changes below are tracked in this one context and written by the single
                    // SaveChanges, which Entity Framework runs in one transaction.
                    using (var ctx = new DbEntities())
                    {

                        #region Update Status Application

                        if (action_SetujuTapiUbah)
                        {
                            // Runs only for the revise action; this row is fetched again further
                            // down, and the same context returns this tracked instance, so the
                            // REVISED status is kept.
                            var trxLicense = ctx.t_trx_license.Where(x => x.id_trx_license == model.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                            trxLicense.id_wf_status = nextWfStatus;
                            trxLicense.aircraft_type_rating = model.TrxLicenseViewModel.aircraft_type_rating;

                            // updated by updated date
                            trxLicense.updated_by = User.Identity.Name;
                            trxLicense.updated_date = DateTime.Now;
                        }

                        #endregion

                        #region update aju pengesahaan dan dokumen
                        int appApprovedCounter = 0;

                        // Documents are listed through the DAL outside ctx, then each one is
                        // loaded again through ctx so that its changes are tracked and saved.
                        var listTrxUploadedDocument = TrxUploadedDocumentDAL.GetListTrxUploadedDocumentByLicenseId(model.TrxLicenseViewModel.id_trx_license);
                        foreach (var doc in listTrxUploadedDocument)
                        {
                            // If the posted model has no entry for a document, approveValue
                            // becomes the default value of is_satisfied's type and remarkValue
                            // becomes null.
                            var approveValue = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).Select(a => a.is_satisfied).FirstOrDefault();
                            var remarkValue = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).Select(a => a.doc_remark).FirstOrDefault();

                            var trxUploadedDocument = ctx.t_trx_uploaded_document.Where(x => x.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).FirstOrDefault();
                            trxUploadedDocument.is_satisfied = approveValue;
                            // updated by updated date
                            trxUploadedDocument.updated_by = User.Identity.Name;
                            trxUploadedDocument.updated_date = DateTime.Now;

                            #region save remarks
                            // is_satisfied is overwritten for every listed document, but a remark
                            // row is added only when a remark was posted for it.
                            if (remarkValue != null)
                            {
                                ctx.t_trx_uploaded_document_remarks.Add(new t_trx_uploaded_document_remarks
                                {
                                    id_trx_uploaded_doc_remarks = Guid.NewGuid().ToString().ToUpper(),
                                    id_trx_uploaded_doc = doc.id_trx_uploaded_doc,
                                    doc_remark = remarkValue,
                                    is_active = true,
                                    // created by created date
                                    created_by = User.Identity.Name,
                                    created_date = DateTime.Now
                                });

                            }
                            #endregion

                            appApprovedCounter++;
                        }

                        #endregion

                        #region update notes

                        // One note row is added per successful submission, tied to both the
                        // license and the workflow serial number.
                        ctx.t_trx_license_notes.Add(new t_trx_license_notes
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

                        #region update permohonan TAC
                        // Runs for every action, so aircraft_type_rating is saved even when the
                        // revise branch did not run.
                        var trxLicenseTac = ctx.t_trx_license.Where(x => x.id_trx_license == model.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                        trxLicenseTac.aircraft_type_rating = model.TrxLicenseViewModel.aircraft_type_rating;

                        // updated by updated date
                        trxLicenseTac.updated_by = User.Identity.Name;
                        trxLicenseTac.updated_date = DateTime.Now;

                        // The TAC row is looked up by its own id from the model, separately from
                        // the license id.
                        var trxLicenseTAC = ctx.t_trx_lic_tac.Where(x => x.id_trx_lic_tac == model.TrxLicTacViewModel.id_trx_lic_tac).FirstOrDefault();
                        trxLicenseTAC.exercise_previllege = model.TrxLicTacViewModel.exercise_previllege;
                        // reisuance sequal
                        trxLicenseTAC.reissuace_sequal = model.reissuance_sequal;
                        trxLicenseTAC.remarks = model.TrxLicTacViewModel.remarks;

                        // updated by updated date
                        trxLicenseTAC.updated_by = User.Identity.Name;
                        trxLicenseTAC.updated_date = DateTime.Now;

                        #endregion

                        try
                        {
                            // Saves the status, document, remark, note, license and TAC changes in
                            // one call.
                            ctx.SaveChanges();

                            if (action_SetujuTapiUbah)
                            {
                                // The email is sent only after a successful save; if sending
                                // throws, the user is sent to the error page although the data is
                                // already stored.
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

            // An invalid model state also ends here, with nothing performed.
            return RedirectToAction("Index", "Home");
        }


        public ActionResult ApprovalAct02(string p_sn, string p_id_trx_license)
        {
            ViewBag.Logs = true;
            ViewBag.UploadDocumentForm = true;
            ViewBag.RemarkLog = true;
            ViewBag.ExercisePrevillege = true;
            ViewBag.TypeRating = true;
            ViewBag.Remarks = true;
            // In the same flag order as the post, this requests the actions matching action_Y and
            // action_R, but not action_N.
            ViewBag.WFActions = WorkflowAction.GetWFActions(true, false, true);

            TACApprovalFormViewModel model = GetLicenseTACBySnAndId(p_sn, p_id_trx_license);
            // Set after loading, so it replaces any activity name the loader put on the model.
            model.wf_activity_name = "ACT02";
            return View("Approval", model);
        }
    }
}
