/*
 * Builds the approval screen for workflow activity ACT01 of a license record. ApprovalAct01 sets
 * view flags, calls GetLicenseCTRFELDetailBySnAndId to gather the license, its applicant, the
 * related lists and the workflow entry into one view model, then adds dropdown lists and renders
 * the shared "Approval" view. The helper also writes ViewBag and ViewData entries, so it only
 * works inside a request, before the view is returned.
 */
using System.Data.Entity.Validation;
using System.Data.SqlClient;
using System.Web;
using System.Web.Mvc;
using PELDAREN.DAL;
using PELDAREN.Models;
using PELDAREN.ViewModels;
using PELDAREN.Helpers;
using PELDAREN.Services;

namespace PELDAREN.Web.Controllers
{
    public partial class CTRFELApplicantController : Controller
    {
        /// <summary>
        /// Combines two keys: id_trx_license selects the license and its child lists, while sn
        /// selects the workflow record.
        /// </summary>
        private CTRFELApprovalViewModel GetLicenseCTRFELDetailBySnAndId(string sn, string id_trx_license)
        {
            CTRFELApprovalViewModel tempViewModel = new CTRFELApprovalViewModel();
            // The license loads first because later lines read its id_applicant, license_no and
            // id_sop_type.
            tempViewModel.TrxLicenseViewModel = TrxLicenseDAL.GetTrxLicenseById(id_trx_license);
            tempViewModel.Applicant = MstApplicantDAL.GetApplicantById(tempViewModel.TrxLicenseViewModel.id_applicant);
            tempViewModel.TrxLicMedicalCertificateViewModel = TrxLicMedicalCertificateDAL.GetListTrxLicMedicalCertificateByLicenseId(id_trx_license);
            ViewBag.PositionOrPIC = new SelectList(MstLookupDAL.GetLookupListByGroup("Position / PIC"), "lookup_value", "lookup_value");
            tempViewModel.TrxLicAircraftTypeRatingViewModel = TrxLicAircraftTypeRatingDAL.GetListTrxLicAircraftTypeRatingByLicenseId(id_trx_license);
            tempViewModel.TrxLicCompetencyCheckViewModel = TrxLicCompetencyCheckDAL.GetListTrxLicCompetencyCheckByLicenseIdJoinLookup(id_trx_license);
            tempViewModel.TrxLicRecurrentTypeOfAircraftViewModel = TrxLicRecurrentTypeOfAircraftDAL.GetListTrxLicRecurrentTypeOfAircraftByLicenseId(id_trx_license);
            tempViewModel.TrxLicenseNotesViewModel = TrxLicenseNotesDAL.GetListTrxLicenseNotesByLicenseId(id_trx_license);
            // The workflow record is found by the serial number, not by the license id.
            tempViewModel.TrxWfViewModel = TrxWfDAL.GetTrxWfBySn(sn);
            tempViewModel.MstDocUploadViewModel = TrxUploadedDocumentDAL.GetListTrxUploadedDocumentByLicenseIdWithJoin(id_trx_license);
            // Pre-fills the upload form with this license's id and number so uploaded files belong
            // to it.
            tempViewModel.TrxLicenseUploadViewModel = new TrxLicenseUploadViewModel { id_trx_license = id_trx_license, license_no = tempViewModel.TrxLicenseViewModel.license_no };
            ViewBag.license_no = tempViewModel.TrxLicenseViewModel.license_no;
            // Makes one lookup per skill code, each keyed by the license's SOP type, and the view
            // reads each result by its code.
            ViewData["SKILL01"] = MstMappingSkillLessTimeDAL.GetMinDateBySopTypeAndSkill(tempViewModel.TrxLicenseViewModel.id_sop_type, "SKILL01");
            ViewData["SKILL05"] = MstMappingSkillLessTimeDAL.GetMinDateBySopTypeAndSkill(tempViewModel.TrxLicenseViewModel.id_sop_type, "SKILL05");
            ViewData["SKILL06"] = MstMappingSkillLessTimeDAL.GetMinDateBySopTypeAndSkill(tempViewModel.TrxLicenseViewModel.id_sop_type, "SKILL06");
            ViewData["SKILL07"] = MstMappingSkillLessTimeDAL.GetMinDateBySopTypeAndSkill(tempViewModel.TrxLicenseViewModel.id_sop_type, "SKILL07");

            return tempViewModel;
        }

        [CustomAuthorize]
        public ActionResult ApprovalAct01(string p_sn, string p_id_trx_license)
        {
            this.ViewBag.Logs = true;
            this.ViewBag.UploadDocumentForm = true;
            this.ViewBag.activity_id = "ACT01";
            this.ViewBag.WFActions = WorkflowAction.GetWFActions(true, false, true);
            this.ViewBag.AircraftOrSIM = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");
            // The helper adds more ViewBag entries to the flags set above.
            CTRFELApprovalViewModel model = GetLicenseCTRFELDetailBySnAndId(p_sn, p_id_trx_license);
            // Matches the activity_id placed in ViewBag.
            model.wf_activity_name = "ACT01";
            this.ViewBag.ratingdrop = new SelectList(MstLicAircraftTypeRattingDAL.GetMasterAircraftRatingList(), "id_mst_aircraft_type", "aircraft_type");
            // Needs the loaded model, since the medical classes are filtered by the license's SOP
            // type.
            ViewBag.MedicalClass = new SelectList(TrxLicMedicalCertificateDAL.GetListMedicalClassByIdSopType(model.TrxLicenseViewModel.id_sop_type), "med_certi_no", "med_certi_name");
            // Uses the shared "Approval" view instead of one named after this action.
            return View("Approval", model);
        }
    }
}
