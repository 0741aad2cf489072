/*
 * Builds the approval page for workflow step ACT01 by setting the panels and dropdowns the view
 * needs, loading the SPPL license detail, and keeping that model in TempData for a later request.
 */
using PELDAREN.DAL;
using PELDAREN.Helpers;
using PELDAREN.Models;
using PELDAREN.ViewModels;
using System.Web;
using System.Web.Mvc;

namespace PELDAREN.Web.Controllers
{
    public partial class SPPLApplicantController : Controller
    {
        [CustomAuthorize]
        public ActionResult ApprovalAct01(string p_sn, string p_id_trx_license)
        {
            ViewBag.Logs = true;
            ViewBag.Note = true;
            ViewBag.UploadDocumentForm = true;
            ViewBag.activity_id = "ACT01";
            ViewBag.WFActions = WorkflowAction.GetWFActions(true, false, true);
            ViewBag.AircraftOrSIM = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");

            SPPLApprovalFormViewModel data = GetLicenseSPPLDetailBySnAndId(p_sn, p_id_trx_license);

            // The medical class list depends on the license's SOP type, so it can only be built
            // after the detail is loaded.
            ViewBag.MedicalClass = new SelectList(TrxLicMedicalCertificateDAL.GetListMedicalClassByIdSopType(data.TrxLicenseViewModel.id_sop_type), "med_certi_no", "med_certi_name");

            data.wf_activity_name = "ACT01";
            // TempData keeps the model available to the next request that reads it.
            TempData["approval_data"] = data;

            return View("Approval", data);
        }
    }
}
