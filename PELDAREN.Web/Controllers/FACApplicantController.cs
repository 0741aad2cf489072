/*
 * Prepares two applicant pages: a detail view of an existing licence application, found by
 * workflow serial number and licence id, and a registration form for a new application of a given
 * SOP type. Views fills display flags and select lists in ViewBag, loads the application and tags
 * its workflow step. Register builds an empty form model, seeds every child section with one blank
 * row, adds lookup data and minimum dates, and keeps the model in TempData for the next request.
 * The CustomAuthorize attribute on this declaration applies to the whole partial class, so every
 * action of the class is covered.
 */
using PELDAREN.DAL;
using PELDAREN.Helpers;
using PELDAREN.Services;
using PELDAREN.ViewModels;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;

namespace PELDAREN.Web.Controllers
{
    [CustomAuthorize]
    public partial class FACApplicantController : Controller
    {

        #region Select FAC L View
        /// <summary>
        /// The flags hide the upload status and upload note, show the upload form and the accepted
        /// name, and the page is rendered through the shared "View" view.
        /// </summary>
        public ActionResult Views(string p_sn, string p_id_trx_license)
        {
            ViewBag.documentUploadStatus = false;
            ViewBag.UploadDocumentForm = true;
            ViewBag.documentUploadNote = false;
            ViewBag.ViewAcceptName = true;
            ViewBag.AircraftOrSIM = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");
            // Rating options use id_mst_aircraft_type as the value and aircraft_type as the
            // display text.
            ViewBag.ratingdrop = new SelectList(MstLicAircraftTypeRattingDAL.GetMasterAircraftRatingList(), "id_mst_aircraft_type", "aircraft_type");

            FACApprovalViewModel p_mdl = GetLicenseFACLDetailBySnAndId(p_sn, p_id_trx_license);

            #region [Workflow]
            // Tags the loaded model with the "ACTV" step name before it reaches the view.
            p_mdl.wf_activity_name = "ACTV";
            #endregion [Workflow]

            return View("View", p_mdl);
        }
        #endregion

        #region REGISTER
        public ActionResult Register(string id_applicant, string id_sop_type)
        {

            // The licence category and type are not passed in; they come from the hierarchy row
            // for the SOP type.
            MstHierarchyLicenseViewModel GetmstHierarchyLicenseViewModelValue = MstHierarchyLicenseDAL.GetDataBySopType(id_sop_type);

            FACRegisterFormViewModel newmodel = new FACRegisterFormViewModel();
            newmodel.id_applicant = id_applicant;
            newmodel.id_license_category = GetmstHierarchyLicenseViewModelValue.id_license_category;
            newmodel.id_license_type = GetmstHierarchyLicenseViewModelValue.id_license_type;
            newmodel.id_sop_type = id_sop_type;

            MstApplicantViewModel applicantdetail = new MstApplicantViewModel();
            applicantdetail = MstApplicantDAL.GetApplicantById(id_applicant);

            newmodel.Applicant = MstApplicantDAL.GetApplicantById(id_applicant);
            // The document list to upload is chosen by SOP type, so each type can ask for
            // different documents.
            newmodel.MstDocUploadViewModel = MstLookupDAL.GetDocListByLookupId(id_sop_type);
            // Each child list starts with one empty row so the form shows one input set per
            // section.
            newmodel.TrxLicAircraftTypeRatingViewModel = new List<TrxLicAircraftTypeRatingViewModel>();
            newmodel.TrxLicAircraftTypeRatingViewModel.Add(new TrxLicAircraftTypeRatingViewModel());

            newmodel.TrxLicCompetencyCheckViewModel = new List<TrxLicCompetencyCheckViewModel>();
            newmodel.TrxLicCompetencyCheckViewModel.Add(new TrxLicCompetencyCheckViewModel());

            newmodel.TrxLicRecurrentTypeOfAircraftViewModel = new List<TrxLicRecurrentTypeOfAircraftViewModel>();
            newmodel.TrxLicRecurrentTypeOfAircraftViewModel.Add(new TrxLicRecurrentTypeOfAircraftViewModel());

            newmodel.TrxLicCrewEmergencyTrainingViewModel = new List<TrxLicCrewEmergencyTrainingViewModel>();
            newmodel.TrxLicCrewEmergencyTrainingViewModel.Add(new TrxLicCrewEmergencyTrainingViewModel());

            newmodel.TrxLicAviationSecurityViewModel = new List<TrxLicAviationSecurityViewModel>();
            newmodel.TrxLicAviationSecurityViewModel.Add(new TrxLicAviationSecurityViewModel());

            newmodel.TrxLicDangerousGoodsViewModel = new List<TrxLicDangerousGoodsViewModel>();
            newmodel.TrxLicDangerousGoodsViewModel.Add(new TrxLicDangerousGoodsViewModel());

            newmodel.TrxLicCrewResourceManagementViewModel = new List<TrxLicCrewResourceManagementViewModel>();
            newmodel.TrxLicCrewResourceManagementViewModel.Add(new TrxLicCrewResourceManagementViewModel());

            newmodel.TrxLicMedicalCertificateViewModel = new List<TrxLicMedicalCertificateViewModel>();
            // Unlike the other sections, the medical certificate row is preset with med_certi_no
            // "SECOND".
            newmodel.TrxLicMedicalCertificateViewModel.Add(new TrxLicMedicalCertificateViewModel { med_certi_no = "SECOND"});
            // The view receives the maximum upload size read from the MAX_FILE_UPLOAD_SIZE
            // parameter.
            ViewBag.DocUploadFileSize = MstParameterDAL.GetDataById("MAX_FILE_UPLOAD_SIZE").param_value;


            //untuk menampilkan Tanggal lulus check
            ViewData["SKILL01"] = MstMappingSkillLessTimeDAL.GetMinDateBySopTypeAndSkill(id_sop_type, "SKILL01");
            // The same minimum-date lookup is repeated for each remaining skill code, keyed in
            // ViewData by that code.
            ViewData["SKILL05"] = MstMappingSkillLessTimeDAL.GetMinDateBySopTypeAndSkill(id_sop_type, "SKILL05");
            ViewData["SKILL06"] = MstMappingSkillLessTimeDAL.GetMinDateBySopTypeAndSkill(id_sop_type, "SKILL06");
            ViewData["SKILL07"] = MstMappingSkillLessTimeDAL.GetMinDateBySopTypeAndSkill(id_sop_type, "SKILL07");
            ViewBag.ratingdrop = new SelectList(MstLicAircraftTypeRattingDAL.GetMasterAircraftRatingList(), "id_mst_aircraft_type", "aircraft_type");
            ViewBag.sop_type = id_sop_type;

            // The model is kept in TempData so the following request can read it back as
            // "register_data".
            TempData["register_data"] = newmodel;
            return View(newmodel);
        }
        #endregion REGISTER
    }
}
