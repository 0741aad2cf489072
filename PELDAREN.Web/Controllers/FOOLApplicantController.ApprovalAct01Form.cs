/*
 * Renders the shared Approval view for workflow activity ACT01 of a license application. It loads
 * the license detail by serial number and transaction id, tags it with the activity, fills
 * dropdown lists for the form and keeps the model in TempData for a later request.
 */
using PELDAREN.Helpers;
using PELDAREN.Models;
using PELDAREN.ViewModels;
using System;
using System.Web;
using System.Web.Mvc;
using PELDAREN;
using System.Dynamic;

using System.Drawing.Imaging;
using PELDAREN.DAL;
using PELDAREN.Services;

namespace PELDAREN.Web.Controllers
{
    public partial class FOOLApplicantController : Controller
    {
        [CustomAuthorize]
        public ActionResult ApprovalAct01(String p_sn, String p_id_trx_license)
        {
            ViewBag.Logs = true;
            ViewBag.UploadDocumentForm = true;
            ViewBag.WFActions = WorkflowAction.GetWFActions(true, false, true);
            ViewBag.activity_id = "ACT01";
            FOOLApprovalFormViewModel myData = GetLicenseFOOLDetailBySnAndId(p_sn, p_id_trx_license);
            myData.wf_activity_name = "ACT01";
            ViewBag.AircraftOrSIM = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");
            ViewBag.ratingdrop = new SelectList(MstLicAircraftTypeRattingDAL.GetMasterAircraftRatingList(), "id_mst_aircraft_type", "aircraft_type");
            // The medical class list is filtered by the loaded license's SOP type, so it must come
            // after the detail is fetched.
            ViewBag.MedicalClass = new SelectList(TrxLicMedicalCertificateDAL.GetListMedicalClassByIdSopType(myData.TrxLicenseViewModel.id_sop_type), "med_certi_no", "med_certi_name");
            // TempData holds the model only until a later request reads it.
            TempData["approval_data"] = myData;
            return View("Approval", myData);
        }
    }
}
