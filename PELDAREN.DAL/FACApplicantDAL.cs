/*
 * Builds the starting FAC registration form model from one SOP mapping entry, without saving
 * anything. It loads the upload document list keyed by the mapping's sop_type and the applicant
 * record by id_applicant. It then seeds seven training and check sections, each as a list holding
 * one new blank view model. Last, it copies the applicant, license type and SOP type ids, and
 * resolves the license category through the lookup table from the license type.
 */
using PELDAREN.Models;
using PELDAREN.Services;
using PELDAREN.ViewModels;
using System.Collections.Generic;

namespace PELDAREN.DAL
{
    public class FACApplicantDAL
    {
        /// <summary>
        /// Reads only id_applicant, license_type and sop_type from the mapping entry;
        /// license_category on the entry is not used here, unlike in the IRPPL builder.
        /// </summary>
        public static FACRegisterFormViewModel CreateObject(MstMappingSopViewModel CurrentSopRegister)
        {
            FACRegisterFormViewModel FACRegister = new FACRegisterFormViewModel();
            FACRegister.MstDocUploadViewModel = new List<MstDocUploadViewModel>();
            // The document list is chosen by sop_type, so two SOP types under the same license
            // type can require different uploads.
            FACRegister.MstDocUploadViewModel = MstLookupDAL.GetDocListByLookupId(CurrentSopRegister.sop_type);

            MstApplicantViewModel Applicant = new MstApplicantViewModel();

            // The applicant is fetched by id here, and the same id is copied again onto the form
            // further down.
            Applicant = MstApplicantDAL.GetApplicantById(CurrentSopRegister.id_applicant);
            FACRegister.Applicant = Applicant;

            #region TrxLicAircraftTypeRating
            // Each section starts with exactly one empty entry rather than an empty list, so the
            // form has one row to fill per section; the six regions below repeat this pattern.
            List<TrxLicAircraftTypeRatingViewModel> listTrxLicAircraftTypeRatingViewModel = new List<TrxLicAircraftTypeRatingViewModel>();
            listTrxLicAircraftTypeRatingViewModel.Add(new TrxLicAircraftTypeRatingViewModel());
            FACRegister.TrxLicAircraftTypeRatingViewModel = listTrxLicAircraftTypeRatingViewModel;
            #endregion

            #region TrxLicCompetencyCheck
            List<TrxLicCompetencyCheckViewModel> listTrxLicCompetencyCheckViewModel = new List<TrxLicCompetencyCheckViewModel>();
            listTrxLicCompetencyCheckViewModel.Add(new TrxLicCompetencyCheckViewModel());
            FACRegister.TrxLicCompetencyCheckViewModel = listTrxLicCompetencyCheckViewModel;
            #endregion

            #region TrxLicRecurrentTypeOfAircraft
            List<TrxLicRecurrentTypeOfAircraftViewModel> listTrxLicRecurrentTypeOfAircraftViewModel = new List<TrxLicRecurrentTypeOfAircraftViewModel>();
            listTrxLicRecurrentTypeOfAircraftViewModel.Add(new TrxLicRecurrentTypeOfAircraftViewModel());
            FACRegister.TrxLicRecurrentTypeOfAircraftViewModel = listTrxLicRecurrentTypeOfAircraftViewModel;
            #endregion

            #region TrxLicCrewEmergencyTraining
            List<TrxLicCrewEmergencyTrainingViewModel> listTrxLicCrewEmergencyTrainingViewModel = new List<TrxLicCrewEmergencyTrainingViewModel>();
            listTrxLicCrewEmergencyTrainingViewModel.Add(new TrxLicCrewEmergencyTrainingViewModel());
            FACRegister.TrxLicCrewEmergencyTrainingViewModel = listTrxLicCrewEmergencyTrainingViewModel;
            #endregion

            #region TrxLicAviationSecurity
            List<TrxLicAviationSecurityViewModel> listTrxLicAviationSecurityViewModel = new List<TrxLicAviationSecurityViewModel>();
            listTrxLicAviationSecurityViewModel.Add(new TrxLicAviationSecurityViewModel());
            FACRegister.TrxLicAviationSecurityViewModel = listTrxLicAviationSecurityViewModel;
            #endregion

            #region TrxLicDangerousGoods
            List<TrxLicDangerousGoodsViewModel> listTrxLicDangerousGoodsViewModel = new List<TrxLicDangerousGoodsViewModel>();
            listTrxLicDangerousGoodsViewModel.Add(new TrxLicDangerousGoodsViewModel());
            FACRegister.TrxLicDangerousGoodsViewModel = listTrxLicDangerousGoodsViewModel;
            #endregion

            #region TrxLicCrewResourceManagement
            List<TrxLicCrewResourceManagementViewModel> listTrxLicCrewResourceManagementViewModel = new List<TrxLicCrewResourceManagementViewModel>();
            listTrxLicCrewResourceManagementViewModel.Add(new TrxLicCrewResourceManagementViewModel());
            FACRegister.TrxLicCrewResourceManagementViewModel = listTrxLicCrewResourceManagementViewModel;
            #endregion

            #region TrxLicense
            FACRegister.id_applicant = CurrentSopRegister.id_applicant;
            // Unlike the other ids, the category is derived from license_type through the lookup
            // rather than copied from the mapping, and id_lookup is read directly from that call's
            // result, so a null result would throw here.
            FACRegister.id_license_category = MstLookupDAL.GetLicenseCategoryByLicenseType(CurrentSopRegister.license_type).id_lookup;
            FACRegister.id_license_type = CurrentSopRegister.license_type;
            FACRegister.id_sop_type = CurrentSopRegister.sop_type;
            #endregion

            return FACRegister;
        }
    }
}
