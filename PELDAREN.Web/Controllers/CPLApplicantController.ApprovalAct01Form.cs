/*
 * Builds the approval screen for the ACT01 workflow step of a CPL licence. It loads the licence
 * detail by serial number and id, fills ViewBag with workflow actions and drop-down lists, and
 * renders the shared "Approval" view.
 */
using System;
using System.Web;
using System.Web.Mvc;
using Microsoft.Owin.Security;
using Newtonsoft.Json;
using PELDAREN.ViewModels;
using PELDAREN.Models;
using PELDAREN.DAL;
using PELDAREN.Helpers;
using System.Data.Entity.Infrastructure;
using PELDAREN.Services;

namespace PELDAREN.Web.Controllers
{
    public partial class CPLApplicantController : Controller
    {
        #region Approval

        [CustomAuthorize]
        public ActionResult ApprovalAct01(String p_sn, String p_id_trx_license)
        {
            ViewBag.Logs = true;
            ViewBag.UploadDocumentForm = true;
            ViewBag.activity_id = "ACT01";
            ViewBag.WFActions = WorkflowAction.GetWFActions(true, false, true);
            ViewBag.AircraftOrSIM = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");
            CPLApprovalFormViewModel cplApprovalFormVM = GetLicenseCPLDetailBySnAndId(p_sn, p_id_trx_license);
            // Set to the same "ACT01" as ViewBag.activity_id; keep the two in step.
            cplApprovalFormVM.wf_activity_name = "ACT01";

            ViewBag.sop_type = cplApprovalFormVM.TrxLicenseViewModel.id_sop_type;
            // The medical class list depends on the licence's SOP type, so it can only be built
            // after the detail is loaded.
            ViewBag.MedicalClass = new SelectList(TrxLicMedicalCertificateDAL.GetListMedicalClassByIdSopType(cplApprovalFormVM.TrxLicenseViewModel.id_sop_type), "med_certi_no", "med_certi_name");
            // TempData keeps this model for the next request as well as the current one.
            TempData["approval_data"] = cplApprovalFormVM;
            return View("Approval", cplApprovalFormVM);
        }
        #endregion
    }
}
