/*
 * Prepares the ACT01 approval screen for a PPL license transaction: it loads the license detail,
 * sets view flags and dropdown lists (some of which depend on its SOP type), keeps the model in
 * TempData, and renders the shared "Approval" view.
 */
using PELDAREN.DAL;
using PELDAREN.Helpers;
using PELDAREN.ViewModels;
using System.Web;
using System.Web.Mvc;

namespace PELDAREN.Web.Controllers
{
    [Authorize]
    public partial class PPLApplicantController : Controller
    {
        #region PPL Approval

        [CustomAuthorize]
        public ActionResult ApprovalAct01(string p_sn, string p_id_trx_license)
        {
            PPLApprovalFormViewModel viewModel = GetLicensePPLDetailBySnAndId(p_sn, p_id_trx_license);

            // The radio phone number flag is set only for SOP type WL03; for other types it stays
            // unset.
            if (viewModel.TrxLicenseViewModel.id_sop_type == "WL03")
            {
                ViewBag.radio_phone_no = true;
            }

            ViewBag.Logs = true;
            ViewBag.UploadDocumentForm = true;
            ViewBag.WFActions = WorkflowAction.GetWFActions(true, false, true);
            ViewBag.AircraftOrSIM = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");
            viewModel.wf_activity_name = "ACT01";
            ViewBag.activity_id = "ACT01";

            ViewBag.PositionOrPIC = new SelectList(MstLookupDAL.GetLookupListByGroup("Position / PIC"), "lookup_value", "lookup_value");
            // Medical class options are filtered by the loaded SOP type, so this must come after
            // the detail lookup.
            ViewBag.MedicalClass = new SelectList(TrxLicMedicalCertificateDAL.GetListMedicalClassByIdSopType(viewModel.TrxLicenseViewModel.id_sop_type), "med_certi_no", "med_certi_name");

            // TempData holds the model for the following request only.
            TempData["approval_data"] = viewModel;

            return View("Approval", viewModel);
        }

        #endregion
    }
}
