/*
 * Handles the ACT02 approval step for a licence. The GET loads the licence detail by workflow sn
 * and licence id, fills the view bag with logs, uploaded documents, remarks, workflow actions and
 * an aircraft/simulator list, and renders the shared Approval view. It also stores the detail in
 * TempData, where the POST reads it back, so a GET must come before each POST. The POST turns the
 * pressed submit button into a workflow action code and calls the workflow service. Only when the
 * service returns "1" does it update the licence header on revise, the technical note and each
 * document's satisfaction flag, add remarks, a note and a log row, and commit them with one
 * SaveChanges.
 */
using BotDetect.Web.UI.Mvc;
using PELDAREN.DAL;
using PELDAREN.Helpers;
using PELDAREN.Models;
using PELDAREN.ViewModels;
using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PELDAREN.Services;
using Microsoft.AspNet.Identity;
using System.Data.Entity;
using Gma.QrCodeNet.Encoding;
using Gma.QrCodeNet.Encoding.Windows.Render;

namespace PELDAREN.Web.Controllers
{
    public partial class PPLApplicantController : Controller
    {
        
        /// <summary>
        /// The detail stored in TempData at the end is where the POST later gets the licence id,
        /// workflow sn and technical note id, rather than from the form.
        /// </summary>
        public ActionResult ApprovalAct02(string p_sn, string p_id_trx_license)
        {
            var detail = GetLicensePPLDetailBySnAndId(p_sn, p_id_trx_license);
            // Only the PPL_ACAT_AIRCRAFT SOP type sets radio_phone_no; for any other type the
            // ViewBag entry is left unset.
            if (detail.TrxLicenseViewModel.id_sop_type == SOPTypeStatus.PPL_ACAT_AIRCRAFT)
                ViewBag.radio_phone_no = true;
            ViewBag.Logs = TrxLogDAL.GetListTrxLogByTrxLicense(p_id_trx_license);
            ViewBag.UploadDocumentForm = TrxUploadedDocumentDAL.GetListTrxUploadedDocumentByLicenseId(p_id_trx_license);
            ViewBag.RemarkLog = TrxUploadedDocumentRemarksDAL.GetListTrxUploadedDocumentRemarks(p_id_trx_license);
            // The flags follow the same yes/no/revise order the POST passes, here with yes and
            // revise set and no cleared.
            ViewBag.WFActions = WorkflowAction.GetWFActions(true, false, true);
            ViewBag.AircraftOrSIM = new SelectList(MstLookupDAL.GetAirSimTypeList(), LookupConstants.ID_LOOKUP, LookupConstants.LOOKUP_VALUE);
            // Set before the detail goes into TempData and the view, so both carry the ACT02
            // activity name.
            detail.wf_activity_name = WorkflowActivityType.ACT02_WFAT02;
            TempData["approval_data"] = detail;
            return View("Approval", detail);


        }

        /// <summary>
        /// The officer's decision is not a model field; it arrives as the name of the submit button
        /// found in the form.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult ApprovalAct02(PPLApprovalFormViewModel model)
        {
            // The POST trusts the detail stored by the GET for the licence id, workflow sn and
            // technical note id; the posted model supplies the officer's judgements and notes, and
            // its licence id only has to match. TempData lasts one request, so a repost after this
            // read finds it null; a null or another licence's detail (an approval page opened later
            // in the same session) sends the post to the error page.
            var result = TempData["approval_data"] as PPLApprovalFormViewModel;
            if (result == null || result.TrxLicenseViewModel.id_trx_license != model.TrxLicenseViewModel.id_trx_license)
            {
                return RedirectToAction("InternalError", "Error");
            }
            if (ModelState.IsValid)
            {
                // Each flag is true when that button's field is present; a browser posts only the
                // clicked submit button, so in normal use one flag is set.
                var ACTION_YES = Request.Form["action_Y"] != null ? true : false;
                var ACTION_NO = Request.Form["action_N"] != null ? true : false;
                var ACTION_REVISE = Request.Form["action_R"] != null ? true : false;

                // FirstOrDefault takes the first code for this flag combination, or null if none
                // is returned.
                var actionWF = WorkflowAction.GetWFActions(ACTION_YES, ACTION_NO, ACTION_REVISE).Select(a => a.kode).FirstOrDefault();
                // Only a revise writes a new status to the licence header; for any other action
                // this stays null and is never used.
                string idWFStatus = ACTION_REVISE ? WorkflowStatus.REVISED : null;
                string idTrxLicense = result.TrxLicenseViewModel.id_trx_license;
                string wfSn = result.TrxWfViewModel.sn;
                // Any service result other than "1", this initial value included, skips every
                // database write below.
                string resultActWF = "0";
                try
                {
                    // The app code comes from session; the "as string" cast yields null when the
                    // key is missing.
                    resultActWF = ServiceInterface.DoActionWorkflow(actionWF, wfSn, Session["appCode"] as string);
                }
                catch (Exception)
                {
                    return RedirectToAction("InternalError", "Error");


                }
                // For any other result the code falls through to the Home index redirect without
                // writing anything.
                if (resultActWF == "1")
                {
                    // Each change below is only tracked on this context until the SaveChanges call
                    // further down, and the finally block disposes the context on every path.
                    DbEntities context = new DbEntities();
                    try
                    {
                        if (ACTION_REVISE)
                        {
                            // Loaded through this context so the status change is saved by the
                            // same SaveChanges as the other rows.
                            t_trx_license license_header = context.t_trx_license.Where(x => x.id_trx_license == idTrxLicense).FirstOrDefault();
                            license_header.id_wf_status = idWFStatus;
                            license_header.updated_by = User.Identity.Name;
                            license_header.updated_date = DateTime.Now;
                        }

                        // Found by the technical note id from the stored detail; when no row
                        // matches, the note update is skipped and the rest still runs.
                        t_trx_lic_technical_note lic_technical_note = context.t_trx_lic_technical_note.Where(a => a.id_trx_technical_note == result.TrxLicTechnicalNoteViewModel.id_trx_technical_note).FirstOrDefault();
                        if (lic_technical_note != null)
                        {
                            lic_technical_note.id_trx_license = idTrxLicense;
                            // A null is_satisfied from the form is stored as false.
                            lic_technical_note.is_satisfied = model.TrxLicTechnicalNoteViewModel.is_satisfied ?? false;
                            lic_technical_note.technical_notes = model.TrxLicTechnicalNoteViewModel.technical_notes;
                            lic_technical_note.updated_by = User.Identity.Name;
                            lic_technical_note.updated_date = DateTime.Now;
                        }

                        int i = 0;
                        // The list comes from a separate DAL call, so each document is fetched
                        // again by id from this context so its changes are tracked.
                        var documents = DAL.TrxUploadedDocumentDAL.GetListTrxUploadedDocumentByLicenseId(idTrxLicense);
                        foreach (var doc in documents)
                        {
                            // Form rows are matched by document id; a document with no matching
                            // form row gets the default value of is_satisfied and a null remark.
                            var isSatisfied = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).Select(a => a.is_satisfied).FirstOrDefault();
                            var remark = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).Select(a => a.doc_remark).FirstOrDefault();

                            t_trx_uploaded_document trx_upload_doc = context.t_trx_uploaded_document.Where(x => x.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).FirstOrDefault();
                            trx_upload_doc.is_satisfied = isSatisfied;
                            trx_upload_doc.updated_by = User.Identity.Name;
                            trx_upload_doc.updated_date = DateTime.Now;
                            // A remark row is added only when the form supplied a non-null remark
                            // for that document.
                            if (remark != null)
                            {
                                context.t_trx_uploaded_document_remarks.Add(new t_trx_uploaded_document_remarks()
                                {
                                    id_trx_uploaded_doc_remarks = Guid.NewGuid().ToString().ToUpper(),
                                    id_trx_uploaded_doc = doc.id_trx_uploaded_doc,
                                    doc_remark = remark,
                                    is_active = true,
                                    created_by = User.Identity.Name,
                                    created_date = DateTime.Now
                                });
                            }
                            i++;
                        }

                        // Each post adds one note row, tied to both the licence and the workflow
                        // sn.
                        context.t_trx_license_notes.Add(new t_trx_license_notes
                        {
                            id_trx_lic_notes = Guid.NewGuid().ToString().ToUpper(),
                            id_trx_license = idTrxLicense,
                            wf_sn = wfSn,
                            notes = model.Notes,
                            is_draft = false,
                            is_active = true,
                            created_by = User.Identity.Name,
                            created_date = DateTime.Now,
                            updated_by = User.Identity.Name,
                            updated_date = DateTime.Now
                        });

                        // The message uses REVISED for a revise and APPROVED for every other
                        // action.
                        context.t_trx_log.Add(new t_trx_log()
                        {
                            id = Guid.NewGuid().ToString().ToUpper(),
                            id_tx = idTrxLicense,
                            origin_table = string.Empty,
                            log_type = LogStatus.LOGTYPE,
                            message = LogStatus.MessageFormat(LogStatus.UPDATED, (ACTION_REVISE ? LogStatus.REVISED : LogStatus.APPROVED)),
                            status = LogStatus.SUCCESS,
                            created_by = User.Identity.Name,
                            created_dt = DateTime.Now,
                        });

                        // SaveChanges commits all pending rows together; the revision e-mail is
                        // sent only after that commit succeeds, and an error in either sends the
                        // user to the error page.
                        try
                        {
                            context.SaveChanges();

                            if (ACTION_REVISE)
                            {
                                // The e-mail is built from the posted model, not from the stored
                                // detail.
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
                        if (context != null)
                        {
                            context.Dispose();
                        }
                    }
                }
            }

            // Reached after a successful save, after a workflow result other than "1", or when the
            // model state is invalid; in the invalid case the form is not shown again.
            return RedirectToAction("Index", "Home");
        }
    }
}
