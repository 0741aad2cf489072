/*
 * Prepares two screens for this controller. Views loads an application by workflow serial number
 * and licence id and shows it in the Approval view. Register builds a registration form for an
 * applicant and SOP type, prefilled from the applicant's earlier licence of that type when one
 * exists. Register reads the hierarchy entry first, because the licence category and type on the
 * form come from it.
 */
using PELDAREN.DAL;
using PELDAREN.Helpers;
using PELDAREN.ViewModels;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace PELDAREN.Web.Controllers
{
    public partial class CTRFACApplicantController : Controller
    {
        [CustomAuthorize]
        public ActionResult Views(string p_sn, string p_id_trx_license)
        {
            // These ViewBag flags decide which parts of the shared Approval view appear for this
            // screen.
            ViewBag.documentUploadStatus = false;
            ViewBag.UploadDocumentForm = true;
            ViewBag.documentUploadNote = false;
            ViewBag.CreateNote = false;
            ViewBag.ViewAcceptName = true;
            ViewBag.AircraftOrSIM = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");
            ViewBag.ratingdrop = new SelectList(MstLicAircraftTypeRattingDAL.GetMasterAircraftRatingList(), "id_mst_aircraft_type", "aircraft_type");
            CTRFACApprovalViewModel viewModel = GetLicenseCTRFACDetailBySnAndId(p_sn, p_id_trx_license);
            // The activity name is set after loading, so the view always receives ACTV whatever
            // the lookup filled in.
            viewModel.wf_activity_name = "ACTV";
            return View("Approval", viewModel);
        }

        [CustomAuthorize]
        public ActionResult Register(string id_applicant, string id_sop_type)
        {
            CTRFACRegisterFormViewModel viewModel = new CTRFACRegisterFormViewModel();
            // license is used with no null check, so the SOP type must map to a hierarchy entry.
            MstHierarchyLicenseViewModel license = MstHierarchyLicenseDAL.GetDataBySopType(id_sop_type);

            ((TrxLicenseViewModel)viewModel).id_applicant = id_applicant;
            ((TrxLicenseViewModel)viewModel).id_license_category = license.id_license_category;
            ((TrxLicenseViewModel)viewModel).id_license_type = license.id_license_type;
            ((TrxLicenseViewModel)viewModel).id_sop_type = id_sop_type;

            // Both ids stay empty when the applicant has no earlier licence of this type, and
            // every lookup below is then called with an empty id.
            var id_trx_license = string.Empty;
            var id_mst_license = string.Empty;
            var licenses = MstLicenseDAL.GetOldLicenseByIdApplicanAndLicenseType(id_applicant, license.id_license_type, id_sop_type);

            if (licenses.Any())
            {
                // Only the first earlier licence is used. Its id_lookup becomes the master licence
                // id, and the transaction id is read from that master record.
                id_mst_license = licenses.FirstOrDefault().id_lookup;
                id_trx_license = MstLicenseDAL.GetDataByLicenseId(id_mst_license).id_trx_license;
                ((TrxLicenseViewModel)viewModel).id_mst_license = id_mst_license;
            }

            viewModel.TrxLicenseViewModel = TrxLicenseDAL.GetTrxLicenseById(id_trx_license);
            viewModel.Applicant = MstApplicantDAL.GetApplicantById(id_applicant);

            TrxLicMedicalCertificateViewModel TrxLicMedicalCertificateViewModel = TrxLicMedicalCertificateDAL.GetTrxLicMedicalCertificateByLicenseId(id_trx_license);

            // When the earlier licence has no medical certificate, the first medical class for the
            // SOP type is used instead, which can still be null.
            if (TrxLicMedicalCertificateViewModel == null)
            {
                TrxLicMedicalCertificateViewModel = TrxLicMedicalCertificateDAL.GetListMedicalClassByIdSopType(id_sop_type).FirstOrDefault();
            }
            viewModel.TrxLicMedicalCertificateViewModel = TrxLicMedicalCertificateViewModel;
            // The rating and training lists are keyed by the master licence id, while the licence
            // and medical certificate above use the transaction id.
            viewModel.TrxLicAircraftTypeRatingViewModel = TrxLicAircraftTypeRatingDAL.GetDataByLicenseIdToTrxTypeRating(id_mst_license);
            viewModel.TrxLicCompetencyCheckViewModel = TrxLicCompetencyCheckDAL.GetDataByLicenseIdToTrxCompetencyCheck(id_mst_license);
            viewModel.TrxLicRecurrentTypeOfAircraftViewModel = TrxLicRecurrentTypeOfAircraftDAL.GetDataByLicenseIdToTrxRecurrentTypeOfAircraft(id_mst_license);
            viewModel.TrxLicCrewEmergencyTrainingViewModel = TrxLicCrewEmergencyTrainingDAL.GetDataByLicenseIdToTrxCrewEmergencyTraining(id_mst_license);
            viewModel.TrxLicAviationSecurityViewModel = TrxLicAviationSecurityDAL.GetDataByLicenseIdToTrxAviationSecurity(id_mst_license);
            viewModel.TrxLicDangerousGoodsViewModel = TrxLicDangerousGoodsDAL.GetDataByLicenseIdToTrxDangerousGoods(id_mst_license);
            viewModel.TrxLicCrewResourceManagementViewModel = TrxLicCrewResourceManagementDAL.GetDataByLicenseIdToTrxCrewResourceManagement(id_mst_license);
            viewModel.MstDocUploadViewModel = MstLookupDAL.GetDocListByLookupId(id_sop_type);
            // Unlike Views, this list is built for the given applicant.
            ViewBag.ratingdrop = new SelectList(MstLicAircraftTypeRattingDAL.GetMasterAircraftRatingList(id_applicant), "id_mst_aircraft_type", "aircraft_type");
            // The upload size limit comes from the parameter table, so the view can check file
            // sizes.
            ViewBag.DocUploadFileSize = MstParameterDAL.GetDataById("MAX_FILE_UPLOAD_SIZE").param_value;

            // Mapping SL in ViewData 
            ViewData["SKILL01"] = MstMappingSkillLessTimeDAL.GetMinDateBySopTypeAndSkill(id_sop_type, "SKILL01");
            ViewData["SKILL05"] = MstMappingSkillLessTimeDAL.GetMinDateBySopTypeAndSkill(id_sop_type, "SKILL05");
            ViewData["SKILL06"] = MstMappingSkillLessTimeDAL.GetMinDateBySopTypeAndSkill(id_sop_type, "SKILL06");
            ViewData["SKILL07"] = MstMappingSkillLessTimeDAL.GetMinDateBySopTypeAndSkill(id_sop_type, "SKILL07");

            return View(viewModel);
        }
    }
}
