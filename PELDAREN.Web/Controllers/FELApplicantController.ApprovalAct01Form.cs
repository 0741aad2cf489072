/*
 * Builds the ACT01 approval page: loads the license detail model, fills ViewBag with flags,
 * workflow actions and dropdown lists, keeps the model in TempData for a later request, and
 * renders the shared Approval view.
 */
using PELDAREN.DAL;
using PELDAREN.Helpers;
using PELDAREN.Models;
using PELDAREN.ViewModels;
using Newtonsoft.Json;
using System;
using System.Web;
using System.Web.Mvc;
using PELDAREN.Services;

namespace PELDAREN.Web.Controllers
{
    public partial class FELApplicantController : Controller
    {
        //ACT01
        [CustomAuthorize]
        public ActionResult ApprovalAct01(String p_sn, String p_id_trx_license)
        {
            ViewBag.Logs = true;
            ViewBag.UploadDocumentForm = true;
            ViewBag.activity_id = "ACT01";
            ViewBag.WFActions = WorkflowAction.GetWFActions(true, false, true);
            ViewBag.AircraftOrSIM = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");

            FELApprovalViewModel vm = GetLicenseFELDetailBySnAndId(p_sn, p_id_trx_license);
            vm.wf_activity_name = "ACT01";
            // This list depends on the loaded model's SOP type, so it must come after the model is
            // fetched.
            ViewBag.MedicalClass = new SelectList(TrxLicMedicalCertificateDAL.GetListMedicalClassByIdSopType(vm.TrxLicenseViewModel.id_sop_type), "med_certi_no", "med_certi_name");

            //save view model to tempadata
            TempData["approval_data"] = vm;

            // The Approval view is shared across activities; ACT01 is identified by activity_id
            // and wf_activity_name.
            return View("Approval", vm);
        }
    }
}
