/*
 * Prepares the form for a subsequent ATPL renewal. The action looks up the licence category and
 * type for the given SOP type. It fills a new registration model with a fresh licence id, the
 * applicant's details and their existing instrument and type ratings. It loads the dropdown lists,
 * the upload size limit and the skill dates into ViewBag. The finished model is also put in
 * TempData under "renewal_data", so the request that follows can read back what the form was built
 * from.
 */
using PELDAREN.DAL;
using PELDAREN.Helpers;
using PELDAREN.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Configuration;
using System.Web.Mvc;
namespace PELDAREN.Web.Controllers
{
    public partial class ATPLRenewalController : Controller
    {
        #region "Renewal Subsequent"
        [CustomAuthorize]
        public ActionResult Renewal(string id_applicant, string id_sop_type)
        {
            // The hierarchy row for this SOP type supplies the licence category and type, and its
            // type also filters the old licence numbers offered further down.
            MstHierarchyLicenseViewModel mstHierarchyLicenseViewModel = MstHierarchyLicenseDAL.GetDataBySopType(id_sop_type);
            ATPLRegisterViewModel atplRegisterViewModel = new ATPLRegisterViewModel();
            // The new licence id is a GUID in upper case, created before anything is saved, so the
            // form already carries this id.
            atplRegisterViewModel.id_trx_license = Guid.NewGuid().ToString().ToUpper();
            atplRegisterViewModel.id_applicant = id_applicant;
            atplRegisterViewModel.id_license_category = mstHierarchyLicenseViewModel.id_license_category;
            atplRegisterViewModel.id_license_type = mstHierarchyLicenseViewModel.id_license_type;
            atplRegisterViewModel.id_sop_type = id_sop_type;
            atplRegisterViewModel.Applicant = MstApplicantDAL.GetApplicantById(id_applicant);
            // The radio telephone number is copied from the applicant record into the form's own
            // field.
            atplRegisterViewModel.radio_phone_no = atplRegisterViewModel.Applicant.radio_telephone_number;
            atplRegisterViewModel.TrxLicAircraftCategoryRatingViewModel = new List<TrxLicAircraftCategoryRatingViewModel>();
            atplRegisterViewModel.TrxLicPpcViewModel = new List<TrxLicPpcViewModel>();
            atplRegisterViewModel.TrxLicMedicalCertificateViewModel = new List<TrxLicMedicalCertificateViewModel>();

            atplRegisterViewModel.MstDocUploadViewModel = MstLookupDAL.GetDocListByLookupId(id_sop_type);
            atplRegisterViewModel.TrxLicInstrumentRatingViewModel = TrxLicInstrumentRatingDAL.GetListTrxLicInstrumentRatingFromByIdApplicant(id_applicant);
            // When the applicant has no instrument ratings on record, a single empty row marked as
            // history is added so the form still has one row to show; the type ratings below
            // follow the same rule.
            if (atplRegisterViewModel.TrxLicInstrumentRatingViewModel == null || atplRegisterViewModel.TrxLicInstrumentRatingViewModel.Count() == 0)
            {
                atplRegisterViewModel.TrxLicInstrumentRatingViewModel = new List<TrxLicInstrumentRatingViewModel>();
                TrxLicInstrumentRatingViewModel trxLicInstrumentRatingViewModel = new TrxLicInstrumentRatingViewModel();
                trxLicInstrumentRatingViewModel.is_history = true;
                atplRegisterViewModel.TrxLicInstrumentRatingViewModel.Add(trxLicInstrumentRatingViewModel);
            }
            atplRegisterViewModel.TrxLicAircraftTypeRatingViewModel = TrxLicAircraftTypeRatingDAL.GetDataByLicenseIdToTrxTypeRatingByApplicantId(id_applicant);
            if (atplRegisterViewModel.TrxLicAircraftTypeRatingViewModel == null || atplRegisterViewModel.TrxLicAircraftTypeRatingViewModel.Count() == 0)
            {
                atplRegisterViewModel.TrxLicAircraftTypeRatingViewModel = new List<TrxLicAircraftTypeRatingViewModel>();
                TrxLicAircraftTypeRatingViewModel trxLicAircraftTypeRatingViewModel = new TrxLicAircraftTypeRatingViewModel();
                trxLicAircraftTypeRatingViewModel.is_history = true;
                atplRegisterViewModel.TrxLicAircraftTypeRatingViewModel.Add(trxLicAircraftTypeRatingViewModel);
            }
            ViewBag.aircraft_category_rating = MstLookupDAL.GetAircraftClassRattingList();
            ViewBag.airsimtypedrop = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");
            ViewBag.ratingdrop = new SelectList(MstLicAircraftTypeRattingDAL.GetMasterAircraftRatingList(), "id_mst_aircraft_type", "aircraft_type");
            ViewBag.atpl_license_no = new SelectList(MstLicenseDAL.GetOldLicenseRenewalByIdApplicanAndLicenseType(id_applicant, mstHierarchyLicenseViewModel.id_license_type), "id_lookup", "lookup_value");
            ViewBag.DocUploadFileSize = MstParameterDAL.GetDataById("MAX_FILE_UPLOAD_SIZE").param_value;
            // Each skill code gets its own minimum date for this SOP type, passed to the view
            // separately.
            ViewBag.SKILL01 = MstMappingSkillLessTimeDAL.GetMinDateBySopTypeAndSkill(id_sop_type, "SKILL01");
            ViewBag.SKILL04 = MstMappingSkillLessTimeDAL.GetMinDateBySopTypeAndSkill(id_sop_type, "SKILL04");
            ViewBag.SKILL03 = MstMappingSkillLessTimeDAL.GetMinDateBySopTypeAndSkill(id_sop_type, "SKILL03");


            ViewBag.sop_type = id_sop_type;
            ViewBag.HasLicenseMedicalCertificateHistory = true;
            // TempData keeps the model only until it is read on a following request.
            TempData["renewal_data"] = atplRegisterViewModel;
            return View(atplRegisterViewModel);
        }
        #endregion

    }
}
