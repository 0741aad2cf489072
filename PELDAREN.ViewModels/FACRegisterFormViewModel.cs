/*
 * Backs a registration form by extending TrxLicenseViewModel. The license's own fields therefore
 * bind at the top level of the posted form, while the applicant, documents and each kind of
 * training, check and medical certificate record sit in nested properties or lists.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace PELDAREN.ViewModels
{
    public class FACRegisterFormViewModel: TrxLicenseViewModel
    {
        /// <summary>
        /// id_rating and rating_name are plain strings, with no label attribute, paired here for
        /// one selected rating.
        /// </summary>
        public string id_rating { get; set; }
        public string rating_name { get; set; }
        [Display(Name = "FAC Lic. No")]
        public string fac_license_no { get; set; }
        public MstApplicantViewModel Applicant { get; set; }
        public List<MstDocUploadViewModel> MstDocUploadViewModel { get; set; }
        public List<TrxLicAircraftTypeRatingViewModel> TrxLicAircraftTypeRatingViewModel { get; set; }
        public List<TrxLicCompetencyCheckViewModel> TrxLicCompetencyCheckViewModel { get; set; }
        public List<TrxLicRecurrentTypeOfAircraftViewModel> TrxLicRecurrentTypeOfAircraftViewModel { get; set; }
        public List<TrxLicCrewEmergencyTrainingViewModel> TrxLicCrewEmergencyTrainingViewModel { get; set; }
        public List<TrxLicAviationSecurityViewModel> TrxLicAviationSecurityViewModel { get; set; }
        public List<TrxLicDangerousGoodsViewModel> TrxLicDangerousGoodsViewModel { get; set; }
        public List<TrxLicCrewResourceManagementViewModel> TrxLicCrewResourceManagementViewModel { get; set; }
        /// <summary>
        /// Here the medical certificates form a list, whereas FACRenewalViewModel holds only one.
        /// </summary>
        public List<TrxLicMedicalCertificateViewModel> TrxLicMedicalCertificateViewModel { get; set; }
    }
}
