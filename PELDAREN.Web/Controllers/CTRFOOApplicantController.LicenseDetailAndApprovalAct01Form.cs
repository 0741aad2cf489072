/*
 * Gathers everything the approval screen needs for one license transaction and renders it.
 * ApprovalAct01 sets the screen flags and dropdowns, then calls GetLicenseCTRFOODetailBySnAndId.
 * That helper loads the license, applicant, medical certificate, ratings and checks, notes,
 * workflow and uploaded documents into one CTRFOOApprovalViewModel, and puts lookup lists and
 * dates into ViewBag and ViewData as it goes. The action then tags the model with activity ACT01
 * and renders the shared "Approval" view.
 */
using System.Web;
using System.Web.Mvc;

using PELDAREN.DAL;
using PELDAREN.Helpers;
using PELDAREN.Models;
using PELDAREN.ViewModels;
using PELDAREN.Services;

using System.Web.Hosting;

namespace PELDAREN.Web.Controllers
{
    public partial class CTRFOOApplicantController : Controller
    {
        /// <summary>
        /// Builds the model from the sn and license id, and also fills ViewBag and ViewData on this
        /// controller instance, so it has to run inside the action that renders the view.
        /// </summary>
        private CTRFOOApprovalViewModel GetLicenseCTRFOODetailBySnAndId(string sn, string id_trx_license)
        {
            CTRFOOApprovalViewModel model = new CTRFOOApprovalViewModel();

            /*Data Acquisition*/
            model.TrxLicenseViewModel = TrxLicenseDAL.GetTrxLicenseById(id_trx_license);
            // Has to follow the license lookup, because the applicant id is read from its result.
            model.Applicant = MstApplicantDAL.GetApplicantById(model.TrxLicenseViewModel.id_applicant);
            ViewBag.PositionOrPIC = new SelectList(MstLookupDAL.GetLookupListByGroup("Position / PIC"), "lookup_value", "lookup_value");

            model.TrxLicMedicalCertificateViewModel = TrxLicMedicalCertificateDAL.GetTrxLicMedicalCertificateByLicenseId(id_trx_license);
            model.TrxLicAircraftTypeRatingViewModel = TrxLicAircraftTypeRatingDAL.GetListTrxLicAircraftTypeRatingByLicenseId(id_trx_license);
            model.TrxLicCompetencyCheckViewModel = TrxLicCompetencyCheckDAL.GetListTrxLicCompetencyCheckByLicenseId(id_trx_license);
            model.TrxLicRecurrentTypeOfAircraftViewModel = TrxLicRecurrentTypeOfAircraftDAL.GetListTrxLicRecurrentTypeOfAircraftByLicenseId(id_trx_license);
            model.TrxLicDispatchResourceManagementViewModel = TrxLicDispatchResourceManagementDAL.GetListTrxLicDispatchResourceManagementByLicenseId(id_trx_license);
            model.TrxLicAviationSecurityViewModel = TrxLicAviationSecurityDAL.GetListTrxLicAviationSecurityByLicenseId(id_trx_license);
            model.TrxLicDangerousGoodsViewModel = TrxLicDangerousGoodsDAL.GetListTrxLicDangerousGoodsByLicenseId(id_trx_license);
            model.TrxLicFamiliarizationFlightViewModel = TrxLicFamiliarizationFlightDAL.GetListTrxLicFamiliarizationFlightByLicenseId(id_trx_license);
            model.TrxLicenseNotesViewModel = TrxLicenseNotesDAL.GetListTrxLicenseNotesByLicenseId(id_trx_license);
            // The workflow record is looked up by sn. Every other lookup here uses the license id.
            model.TrxWfViewModel = TrxWfDAL.GetTrxWfBySn(sn);
            model.MstDocUploadViewModel = TrxUploadedDocumentDAL.GetListTrxUploadedDocumentByLicenseIdWithJoin(id_trx_license);

            ViewBag.ratingdrop = new SelectList(MstLicAircraftTypeRattingDAL.GetMasterAircraftRatingList(), "id_mst_aircraft_type", "aircraft_type");

            // Seeds the upload sub-form with the license's id and number.
            model.TrxLicenseUploadViewModel = new TrxLicenseUploadViewModel { 
                id_trx_license = id_trx_license,
                license_no = model.TrxLicenseViewModel.license_no
            };

            ViewBag.license_no = model.TrxLicenseViewModel.license_no;

            // Looks up one minimum date per skill code for the license's SOP type. The view reads
            // each date under its skill code as the key.
            ViewData["SKILL01"] = MstMappingSkillLessTimeDAL.GetMinDateBySopTypeAndSkill(model.TrxLicenseViewModel.id_sop_type, "SKILL01");
            ViewData["SKILL06"] = MstMappingSkillLessTimeDAL.GetMinDateBySopTypeAndSkill(model.TrxLicenseViewModel.id_sop_type, "SKILL06");
            ViewData["SKILL07"] = MstMappingSkillLessTimeDAL.GetMinDateBySopTypeAndSkill(model.TrxLicenseViewModel.id_sop_type, "SKILL07");
            ViewData["SKILL08"] = MstMappingSkillLessTimeDAL.GetMinDateBySopTypeAndSkill(model.TrxLicenseViewModel.id_sop_type, "SKILL08");

            return model;
        }

        /// <summary>
        /// Access to this action is gated by CustomAuthorize.
        /// </summary>
        [CustomAuthorize]
        public ActionResult ApprovalAct01(string p_sn, string p_id_trx_license)
        {
            ViewBag.Logs = true;
            ViewBag.UploadDocumentForm = true;
            ViewBag.WFActions = WorkflowAction.GetWFActions(true, false, true);
            ViewBag.AircraftOrSIM = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");

            CTRFOOApprovalViewModel model;

            model = GetLicenseCTRFOODetailBySnAndId(p_sn, p_id_trx_license);
            // Set after the helper returns, because the helper creates a new model that does not
            // carry the activity name.
            model.wf_activity_name = "ACT01";

            ViewBag.ratingdrop = new SelectList(MstLicAircraftTypeRattingDAL.GetMasterAircraftRatingList(), "id_mst_aircraft_type", "aircraft_type");

            // Renders the shared "Approval" view by name, not a view named after this action.
            return View("Approval", model);
        }
    }
}
