/*
 * Drives an AMEL license renewal through its screens. Each entry action builds the view model
 * through MapingRenewalInitial, sets ViewBag flags that control which panels the view shows, and
 * stores the model in TempData under "approval_data". The later POST actions (adding or removing
 * uploaded documents, adding a remark, submitting or resubmitting) read that entry back, change
 * it, and store it again. TempData drops an entry once it has been read, so every step after an
 * entry action depends on the previous request having stored "approval_data".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using PELDAREN.ViewModels;
using PELDAREN.Services;
using System.Data.Entity;
using System.Threading.Tasks;
using PELDAREN.DAL;
using PELDAREN.Helpers;

namespace PELDAREN.Web.Controllers
{
    public partial class AMELApplicantController : Controller
    {
        /// <summary>
        /// Shows the renewal form read-only. Logs, the remark log and the upload form are switched
        /// off, and an empty action list is given so the view has no workflow buttons.
        /// </summary>
        public async Task<ActionResult> ReNewForm(string p_sn, string p_id_trx_license)
        {
            AMELFormViewModel model = await MapingRenewalInitial(p_sn, p_id_trx_license);
            // Document upload status is off only when the SOP type is WL39 and on for every other
            // type.
            if (model.TrxLicenseViewModel.id_sop_type == "WL39")
            {
                ViewBag.documentUploadStatus = false;
            }
            else
            {
                ViewBag.documentUploadStatus = true;
            }
            ViewBag.Logs = false;
            ViewBag.UploadDocumentForm = false;
            ViewBag.RemarkLog = false;
            ViewBag.WFActions = new List<WorkflowAction>();
            return View("AMEL-Renewal", model);
        }

        /// <summary>
        /// Opens the applicant's approval screen for workflow activity ACT02. The model is stored
        /// in TempData so that the upload, remark and submit posts can continue from it.
        /// </summary>
        public async Task<ActionResult> ApplicantRenewAmelForm(string p_sn, string p_id_trx_license)
        {
            ViewBag.Logs = true;
            ViewBag.UploadDocumentForm = true;
            ViewBag.RemarkLog = true;
            AMELFormViewModel model = await MapingRenewalInitial(p_sn, p_id_trx_license);
            if (model.TrxLicenseViewModel.id_sop_type == "WL39")
            {
                ViewBag.documentUploadStatus = false;
                // GetWFActions must return at least one action, because the first entry is renamed
                // to "Approved" and an empty list would throw.
                List<WorkflowAction> wf_actions = WorkflowAction.GetWFActions(true, true, false);
                wf_actions[0].name = "Approved";
                ViewBag.WFActions = wf_actions;
            }
            else
            {
                ViewBag.WFActions = WorkflowAction.GetWFActions(true, false, true);
            }

            model.wf_activity_name = "ACT02";
            TempData["approval_data"] = model;
            return View("Approval", model);
        }


        /// <summary>
        /// Adds one document to the list held in TempData and returns only the refreshed
        /// uploaded-file partial. The upload form, action menu and remark log are hidden inside
        /// that partial.
        /// </summary>
        [HttpPost]
        public ActionResult DocumentUploadAdd(MstDocUploadViewModel model)
        {

            TrxUploadedDocumentViewModel doc = new TrxUploadedDocumentViewModel();
            doc.id_doc_category = model.id_doc_category;
            doc.url_file = model.url_file;
            doc.file_name_on_disk = model.file_name_on_disk;
            doc.doc_file_name = model.doc_file_name;
            SPLApprovalViewModel modelO = (SPLApprovalViewModel)TempData["approval_data"];
            if (modelO.TrxUploadedDocumentViewModel == null)
            {
                modelO.TrxUploadedDocumentViewModel = new List<TrxUploadedDocumentViewModel>();
            }
            // Before adding, removes any entry whose id matches the new document's id so the list
            // holds one entry per id. The id is not assigned here, so it keeps its default value.
            modelO.TrxUploadedDocumentViewModel.RemoveAll(a => a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc);
            modelO.TrxUploadedDocumentViewModel.Add(doc);
            ViewBag.UploadDocumentForm = false;
            ViewBag.ActionMenu = false;
            ViewBag.RemarkLog = false;
            // Stores the model again, because reading TempData marked the entry for removal and
            // the next post would otherwise find nothing.
            TempData["approval_data"] = modelO;
            return PartialView("_UploadedFile", modelO);
        }

        /// <summary>
        /// Same approval screen as ApplicantRenewAmelForm but for activity ACT03, with the remark
        /// log and upload status turned off regardless of SOP type.
        /// </summary>
        public async Task<ActionResult> ApprovalRenewAmelForm(string p_sn, string p_id_trx_license)
        {
            ViewBag.Logs = true;
            ViewBag.UploadDocumentForm = true;
            ViewBag.documentUploadNote = false;
            ViewBag.RemarkLog = false;
            ViewBag.documentUploadStatus = false;
            List<WorkflowAction> wf_actions = WorkflowAction.GetWFActions(true, true, false);
            wf_actions[0].name = "Approved";
            ViewBag.WFActions = wf_actions;

            AMELFormViewModel model = await MapingRenewalInitial(p_sn, p_id_trx_license);
            model.wf_activity_name = "ACT03";
            TempData["approval_data"] = model;
            return View("Approval", model);
        }

        [HttpPost]
        public ActionResult DocumentUploadRemove(TrxUploadedDocumentViewModel doc)
        {
            // Throws if TempData no longer holds the model or if its document list is null.
            // DocumentUploadAdd creates the list, but the entry actions do not.
            SPLApprovalViewModel model = (SPLApprovalViewModel)TempData["approval_data"];
            model.TrxUploadedDocumentViewModel.RemoveAll(a => a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc);
            ViewBag.UploadDocumentForm = false;
            ViewBag.ActionMenu = false;
            ViewBag.RemarkLog = false;
            TempData["approval_data"] = model;
            return PartialView("_UploadedFile", model);
        }

        [HttpPost]
        public ActionResult DocumentUpload(SPLApprovalViewModel model)
        {
            // Replaces the posted document list with the one held under the separate
            // "approval_data_upload" key, so files posted with the form are not used.
            List<TrxUploadedDocumentViewModel> uploads = (List<TrxUploadedDocumentViewModel>)TempData["approval_data_upload"];

            model.TrxUploadedDocumentViewModel = uploads;
            ViewBag.UploadDocumentForm = false;
            ViewBag.ActionMenu = false;
            ViewBag.RemarkLog = false;

            TempData["approval_data"] = model;

            return PartialView("_UploadedFile", model);
        }

        [HttpPost]
        public async Task<ActionResult> AMELApplicantRenewResubmit(AMELFormViewModel model)
        {
            try
            {
                // The TempData model goes to the service together with the posted form. Moving
                // from ACT02 to ACT04 is what sets a resubmission apart from a normal renewal.
                SPLApprovalViewModel viewModel = (SPLApprovalViewModel)TempData["approval_data"];


                bool status = await AMELApplicantService.ApplicantResubmitRenewAMEL("ACT02", "ACT04", model, viewModel);
                if (status)
                {
                    ViewBag.success = true;
                    return View("Success");
                }
                else
                {
                    ViewBag.success = false;
                    return View("Success");
                }
            }
            catch
            {
                ViewBag.UploadDocumentForm = true;
                return View();
            }
        }

        

        [HttpPost]
        public ActionResult RemarkAdd(string p_remark)
        {
            SPLApprovalViewModel model = (SPLApprovalViewModel)TempData["approval_data"];
            ViewBag.UploadDocumentForm = false;
            ViewBag.ActionMenu = false;
            // The remark log is shown only when the application status is STATUS05 or STATUS12.
            if (model.TrxLicenseViewModel.id_application_status == "STATUS05" || model.TrxLicenseViewModel.id_application_status == "STATUS12")
            {
                ViewBag.RemarkLog = true;
            }
            else
            {
                ViewBag.RemarkLog = false;
            }
            // An empty string leaves the stored remark as it was. A null value does not equal "",
            // so it overwrites the remark with null.
            if (p_remark != "")
            {
                model.TrxLogEmailViewModel.remark = p_remark;
            }

            TempData["approval_data"] = model;

            return PartialView("_ReComForm", model);
        }




        [HttpPost]
        public async Task<ActionResult> AMELApplicantRenew(AMELFormViewModel model)
        {
            try
            {
                SPLApprovalViewModel viewModel = (SPLApprovalViewModel)TempData["approval_data"];

                // Same flow as the resubmit action, but it moves the workflow from ACT02 to ACT03.
                // A false result still renders Success, with ViewBag.success set to false.
                bool status = await AMELApplicantService.AMELApplicantRenew("ACT02", "ACT03", model, viewModel);
                if (status)
                {
                    ViewBag.success = true;
                    return View("Success");
                }
                else
                {
                    ViewBag.success = false;
                    return View("Success");
                }
            }
            catch
            {
                ViewBag.UploadDocumentForm = true;
                return View();
            }
        }
    }
}
