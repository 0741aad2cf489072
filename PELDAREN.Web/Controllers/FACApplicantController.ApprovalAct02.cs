/*
 * Handles the ACT02 approval step for a license application. The GET action loads the license
 * detail, marks it as activity ACT02, renders the shared Approval view and keeps the loaded model
 * in TempData. The POST action reads that model back, checks that it matches the posted license
 * and sends the chosen action to the workflow service. Only when the service returns "1" does it
 * record document verdicts, remarks, a note and a log entry through one database context. Every
 * path through the POST ends in a redirect to the home page or the error page.
 */
using PELDAREN.DAL;
using PELDAREN.Helpers;
using PELDAREN.Models;
using PELDAREN.Services;
using PELDAREN.ViewModels;
using System;
using System.Data.Entity;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Data;
using System.Web.UI;

namespace PELDAREN.Web.Controllers
{
    public partial class FACApplicantController : Controller
    {
        /// <summary>
        /// Returns the approval page for the license identified by workflow serial number and
        /// license id; the ViewBag flags switch on the logs, upload form and remark log sections of
        /// the view.
        /// </summary>
        public ActionResult ApprovalAct02(string p_sn, string p_id_trx_license)
        {
            ViewBag.Logs = true;
            ViewBag.UploadDocumentForm = true;
            ViewBag.RemarkLog = true;
            // Passes the three flags in the same order the POST handler derives them from the
            // action_Y, action_N and action_R buttons, here true, false, true.
            ViewBag.WFActions = WorkflowAction.GetWFActions(true, false, true);
            ViewBag.AircraftOrSIM = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");
            ViewBag.ratingdrop = new SelectList(MstLicAircraftTypeRattingDAL.GetMasterAircraftRatingList(), "id_mst_aircraft_type", "aircraft_type");
            var result = GetLicenseFACLDetailBySnAndId(p_sn, p_id_trx_license);
            // Set before the model is stored, so both the rendered page and the model the POST
            // reads back carry the ACT02 activity name.
            result.wf_activity_name = "ACT02";
            // The POST action depends on this entry: without a prior GET it finds nothing to
            // compare against and goes to the error page.
            TempData["approval_data"] = result;
            return View("Approval", result);
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        [AcceptVerbs(HttpVerbs.Post)]
        public ActionResult ApprovalAct02(FACApprovalViewModel model)
        {
            // The view model comes from TempData written by the GET action, not from the posted
            // form, so the license id and workflow serial number are the ones loaded when the page
            // was rendered. TempData is read once, so a second post, or one whose TempData holds
            // another licence, goes to the error page.
            var result = TempData["approval_data"] as FACApprovalViewModel;
            if (result == null || result.TrxLicenseViewModel.id_trx_license != model.TrxLicenseViewModel.id_trx_license)
            {
                return RedirectToAction("InternalError", "Error");
            }

            if (ModelState.IsValid)
            {
                // A button's name is in the form data only when that button submitted it, so each
                // flag records which action was chosen.
                bool isActionAYes = Request.Form["action_Y"] != null ? true : false;
                bool isActionBNo = Request.Form["action_N"] != null ? true : false;
                bool isActionRevise = Request.Form["action_R"] != null ? true : false;

                // If more than one flag were set, only the first code returned is used.
                var workflowAction = WorkflowAction.GetWFActions(isActionAYes, isActionBNo, isActionRevise)
                                        .Select(a => a.kode).FirstOrDefault();
                // Stays null unless Revise was pressed, and only the revise branch below reads it.
                var workflowStatus = (string)null;

                if (isActionRevise)
                    workflowStatus = WorkflowStatus.REVISED;

                // Any value other than "1", including this starting value, skips all database
                // changes and ends in the home redirect.
                var result_ = "0";
                try
                {
                    result_ = ServiceInterface.DoActionWorkflow(workflowAction, result.TrxWfViewModel.sn,
                                                           Session["appCode"] as string);
                }
                catch (Exception)
                {
                    return RedirectToAction("InternalError", "Error");
                }

                if (result_ == "1")
                {
                    using (var context = new DbEntities())
                    {
                        if (isActionRevise)
                        {
                            var license = context.t_trx_license.Where(x => x.id_trx_license == result.TrxLicenseViewModel.id_trx_license)
                                                        .FirstOrDefault();
                            license.id_wf_status = workflowStatus;
                        }

                        var counter = 0;
                        // The document list comes from the database rather than the form, so every
                        // document of the license is updated even when the form has no entry for
                        // it.
                        var uploadedDocs = TrxUploadedDocumentDAL.GetListTrxUploadedDocumentByLicenseId(result.TrxLicenseViewModel.id_trx_license);
                        foreach (var doc in uploadedDocs)
                        {
                            // For a document with no posted entry, both lookups yield the default
                            // of their type, and that default is written as the verdict.
                            var is_satisfied = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc)
                                                                            .Select(a => a.is_satisfied).FirstOrDefault();
                            var doc_remark = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc)
                                                                            .Select(a => a.doc_remark).FirstOrDefault();

                            // Loaded through this context so the edits below are tracked and
                            // written by SaveChanges.
                            var newUploadedDoc = context.t_trx_uploaded_document.Where(x => x.id_trx_uploaded_doc == doc.id_trx_uploaded_doc)
                                                                        .FirstOrDefault();
                            newUploadedDoc.is_satisfied = is_satisfied;
                            newUploadedDoc.updated_by = User.Identity.Name;
                            newUploadedDoc.updated_date = DateTime.Now;

                            // A null remark adds no remark row, while an empty string still adds
                            // one.
                            if (doc_remark != null)
                            {
                                var remarkDoc = new t_trx_uploaded_document_remarks
                                {
                                    id_trx_uploaded_doc_remarks = Guid.NewGuid().ToString().ToUpper(),
                                    id_trx_uploaded_doc = doc.id_trx_uploaded_doc,
                                    doc_remark = doc_remark,
                                    is_active = true,
                                    created_by = User.Identity.Name,
                                    created_date = DateTime.Now
                                };
                                context.t_trx_uploaded_document_remarks.Add(remarkDoc);
                            }
                            counter++;
                        }

                        // Each successful post adds a new note row tied to the license and
                        // workflow serial number, holding the posted Notes.
                        var history = new t_trx_license_notes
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
                        context.t_trx_license_notes.Add(history);

                        var log = new t_trx_log
                        {
                            id = System.Guid.NewGuid().ToString().ToUpper(),
                            id_tx = model.TrxLicenseViewModel.id_trx_license,
                            origin_table = string.Empty,
                            log_type = LogStatus.LOGTYPE,
                            message = LogStatus.MessageFormat(LogStatus.UPDATED, isActionRevise ? LogStatus.REVISED : LogStatus.APPROVED),
                            status = LogStatus.SUCCESS,
                            created_by = User.Identity.Name,
                            created_dt = DateTime.Now
                        };
                        context.t_trx_log.Add(log);

                        // The license status, ratings, remarks, note and log are committed in one
                        // SaveChanges call. Any exception, including one from sending the e-mail,
                        // sends the user to the error page.
                        try
                        {
                            context.SaveChanges();

                            if (isActionRevise)
                            {
                                // The revise e-mail goes out only after the save has succeeded.
                                SendEmailRevise(model);
                            }
                        }
                        catch (Exception) { return RedirectToAction("InternalError", "Error"); }
                    }
                }
            }

            ViewBag.ratingdrop = new SelectList(MstLicAircraftTypeRattingDAL.GetMasterAircraftRatingList(), "id_mst_aircraft_type", "aircraft_type");

            // Reached after a successful save, after a workflow result other than "1", and when
            // ModelState is invalid.
            return RedirectToAction("Index", "Home");
        }
    }
}
