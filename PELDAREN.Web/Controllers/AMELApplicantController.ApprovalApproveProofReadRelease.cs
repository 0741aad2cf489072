/*
 * Three POST actions each prepare the shared "Approval" view for one workflow step. Each sets
 * ViewBag flags that switch view sections on, picks that step's workflow buttons, loads the form
 * model through MapingRenewalInitial, tags it with an activity code, and keeps it in TempData.
 * Only ApprovalApprove first calls a stored procedure.
 */
using PELDAREN.Models;
using System;
using System.Web;
using System.Web.Mvc;
using PELDAREN.Helpers;
using PELDAREN.Services;
using PELDAREN.ViewModels;
using System.Threading.Tasks;
using System.Data.Entity.Validation;
using System.Dynamic;
using System.Data.Entity.Core;

using System.Drawing.Drawing2D;
namespace PELDAREN.Web.Controllers
{
    public partial class AMELApplicantController : Controller
    {
        [HttpPost]
        [ValidateAntiForgeryToken]
        public async Task<ActionResult> ApprovalApprove(string p_sn, string p_id_trx_license)
        {
            ViewBag.Logs = true;
            ViewBag.RemarkLog = true;
            ViewBag.GenerateLicense = true;
            ViewBag.WFActions = WorkflowAction.GetButtonPrint();

            // The context is disposed before MapingRenewalInitial is awaited, so this stored
            // procedure call is complete before the model loads.
            using (var db = new DbEntities())
            {
                db.sp_set_active_by_ishistory(p_id_trx_license, true, false);
            }

            AMELFormViewModel model = await MapingRenewalInitial(p_sn, p_id_trx_license);
            model.wf_activity_name = "ACT04";
            // TempData holds the model only until the next request reads it.
            TempData["approval_data"] = model;
            return View("Approval", model);
        }


        [HttpPost]
        [ValidateAntiForgeryToken]
        public async Task<ActionResult> ApprovalProofRead(string p_sn, string p_id_trx_license)
        {
            ViewBag.Logs = true;
            ViewBag.UploadLicenseScan = true;
            ViewBag.WFActions = WorkflowAction.GetButtonFinish();

            AMELFormViewModel model = await MapingRenewalInitial(p_sn, p_id_trx_license);
            // This follows the same flow as ApprovalApprove but without the stored procedure call.
            model.wf_activity_name = "ACT05";
            TempData["approval_data"] = model;
            return View("Approval", model);
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public async Task<ActionResult> ApprovalReleaselicense(string p_sn, string p_id_trx_license)
        {
            ViewBag.Logs = true;
            ViewBag.WFActions = WorkflowAction.GetButtonDelivered();
            ViewBag.CheckingRegNo = true;

            AMELFormViewModel model = await MapingRenewalInitial(p_sn, p_id_trx_license);
            // This is the same flow again; only the flags, buttons and activity code differ.
            model.wf_activity_name = "ACT06";
            TempData["approval_data"] = model;
            return View("Approval", model);
        }
    }
}
