/*
 * Collects one applicant's register form: the inherited license fields, the applicant, document
 * entries, and lists of type rating, competency, recurrent, aviation security, dangerous goods,
 * familiarization flight and dispatch resource management records. It also holds one medical
 * certificate and a nested license object.
 */
using PELDAREN.Models;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace PELDAREN.ViewModels
{
    public class CTRFOORegisterFormViewModel : TrxLicenseViewModel
    {
        [Key]
        public string Id { get; set; }
        /// <summary>
        /// Type ratings appear twice, as text here and as records in
        /// TrxLicAircraftTypeRatingViewModel, and the class does not keep them consistent.
        /// </summary>
        public string type_rating_names { get; set; }
        public MstApplicantViewModel Applicant { get; set; }
        public List<MstDocUploadViewModel> MstDocUploadViewModel { get; set; }
        public List<TrxLicAircraftTypeRatingViewModel> TrxLicAircraftTypeRatingViewModel { get; set; }
        public List<TrxLicCompetencyCheckViewModel> TrxLicCompetencyCheckViewModel { get; set; }
        public List<TrxLicRecurrentTypeOfAircraftViewModel> TrxLicRecurrentTypeOfAircraftViewModel { get; set; }
        public List<TrxLicAviationSecurityViewModel> TrxLicAviationSecurityViewModel { get; set; }
        public List<TrxLicDangerousGoodsViewModel> TrxLicDangerousGoodsViewModel { get; set; }
        public List<TrxLicFamiliarizationFlightViewModel> TrxLicFamiliarizationFlightViewModel { get; set; }
        public List<TrxLicDispatchResourceManagementViewModel> TrxLicDispatchResourceManagementViewModel { get; set; }
        public TrxLicMedicalCertificateViewModel TrxLicMedicalCertificateViewModel { get; set; }
        /// <summary>
        /// This nested license object sits alongside the inherited license properties, and nothing
        /// here keeps the two in step.
        /// </summary>
        public TrxLicenseViewModel TrxLicenseViewModel { get; set; }
    }
}
