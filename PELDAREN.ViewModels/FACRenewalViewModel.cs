/*
 * Backs a renewal form. It inherits TrxLicenseViewModel and also nests a TrxLicenseViewModel, so
 * license data can arrive both as top-level fields and under the nested property's name prefix.
 */
using System.Collections.Generic;

namespace PELDAREN.ViewModels
{
    public class FACRenewalViewModel: TrxLicenseViewModel
    {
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
        /// Only a single medical certificate record is carried here, not a list.
        /// </summary>
        public TrxLicMedicalCertificateViewModel TrxLicMedicalCertificateViewModel { get; set; }
        /// <summary>
        /// Fields bound into this nested object post under the "TrxLicenseViewModel." prefix and
        /// stay separate from the inherited fields.
        /// </summary>
        public TrxLicenseViewModel TrxLicenseViewModel { get; set; }
    }
}
