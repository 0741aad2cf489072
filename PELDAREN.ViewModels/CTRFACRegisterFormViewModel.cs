/*
 * Register form model for a CTRFAC application. It inherits the license fields and adds the
 * applicant, document definitions, a single medical certificate, and lists of ratings, competency
 * checks and trainings.
 */
using PELDAREN.Models;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace PELDAREN.ViewModels
{
    public class CTRFACRegisterFormViewModel : TrxLicenseViewModel
    {
        [Key]
        public string Id { get; set; }
        /// <summary>
        /// type_rating_names is a single string, separate from the type rating list.
        /// </summary>
        public string type_rating_names { get; set; }
        public MstApplicantViewModel Applicant { get; set; }
        public List<MstDocUploadViewModel> MstDocUploadViewModel { get; set; }
        public List<TrxLicAircraftTypeRatingViewModel> TrxLicAircraftTypeRatingViewModel { get; set; }
        public List<TrxLicCompetencyCheckViewModel> TrxLicCompetencyCheckViewModel { get; set; }
        public List<TrxLicRecurrentTypeOfAircraftViewModel> TrxLicRecurrentTypeOfAircraftViewModel { get; set; }
        public List<TrxLicCrewEmergencyTrainingViewModel> TrxLicCrewEmergencyTrainingViewModel { get; set; }
        public List<TrxLicAviationSecurityViewModel> TrxLicAviationSecurityViewModel { get; set; }
        public List<TrxLicDangerousGoodsViewModel> TrxLicDangerousGoodsViewModel { get; set; }
        public List<TrxLicCrewResourceManagementViewModel> TrxLicCrewResourceManagementViewModel { get; set; }
        public TrxLicMedicalCertificateViewModel TrxLicMedicalCertificateViewModel { get; set; }
        /// <summary>
        /// The form both inherits from TrxLicenseViewModel and nests another instance, so the
        /// inherited fields and this property can hold different values.
        /// </summary>
        public TrxLicenseViewModel TrxLicenseViewModel { get; set; }
    }
}
