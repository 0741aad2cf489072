/*
 * Extends the license transaction view model with what a FOOL registration captures: a selected
 * rating id and name, the FOOL license number, the applicant, document uploads, and one list for
 * each training, rating and medical record type.
 */
using PELDAREN.Models;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace PELDAREN.ViewModels
{
    public class FOOLRegisterFormViewModel : TrxLicenseViewModel
    {
        public string id_rating { get; set; }
        public string rating_name { get; set; }
        /// <summary>
        /// DataAnnotations-aware helpers show this display name as the field's label instead of the
        /// property name.
        /// </summary>
        [Display(Name = "FOOL Lic. No")]
        public string fool_license_no { get; set; }
        public MstApplicantViewModel Applicant { get; set; }
        /// <summary>
        /// These lists start null until they are assigned, so readers must check them before
        /// iterating.
        /// </summary>
        public List<MstDocUploadViewModel> MstDocUploadViewModel { get; set; }
        public List<TrxLicAircraftTypeRatingViewModel> TrxLicAircraftTypeRatingViewModel { get; set; }
        public List<TrxLicCompetencyCheckViewModel> TrxLicCompetencyCheckViewModel { get; set; }
        public List<TrxLicRecurrentTypeOfAircraftViewModel> TrxLicRecurrentTypeOfAircraftViewModel { get; set; }
        public List<TrxLicCrewEmergencyTrainingViewModel> TrxLicCrewEmergencyTrainingViewModel { get; set; }
        public List<TrxLicAviationSecurityViewModel> TrxLicAviationSecurityViewModel { get; set; }
        public List<TrxLicDangerousGoodsViewModel> TrxLicDangerousGoodsViewModel { get; set; }
        public List<TrxLicCrewResourceManagementViewModel> TrxLicCrewResourceManagementViewModel { get; set; }
        public List<TrxLicMedicalCertificateViewModel> TrxLicMedicalCertificateViewModel { get; set; }
        public List<TrxLicFamiliarizationFlightViewModel> TrxLicFamiliarizationFlightViewModel { get; set; }
        public List<TrxLicDispatchResourceManagementViewModel> TrxLicDispatchResourceManagementViewModel { get; set; }
    }
}
