/*
 * Bundles one applicant's register form into a single object: the inherited license fields, the
 * applicant, document upload entries, and lists of type ratings, competency checks, recurrent
 * aircraft records and medical certificates.
 */
using PELDAREN.Models;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace PELDAREN.ViewModels
{
    public class CTRFELRegisterFormViewModel : TrxLicenseViewModel
    {
        [Key]
        public string Id { get; set; }
        public string type_rating_names { get; set; }
        public MstApplicantViewModel Applicant { get; set; }
        public List<MstDocUploadViewModel> MstDocUploadViewModel { get; set; }
        public List<TrxLicAircraftTypeRatingViewModel> TrxLicAircraftTypeRatingViewModel { get; set; }
        public List<TrxLicCompetencyCheckViewModel> TrxLicCompetencyCheckViewModel { get; set; }
        public List<TrxLicRecurrentTypeOfAircraftViewModel> TrxLicRecurrentTypeOfAircraftViewModel { get; set; }
        public List<TrxLicMedicalCertificateViewModel> TrxLicMedicalCertificateViewModel { get; set; }
        /// <summary>
        /// This nested license object exists alongside the inherited license properties, and
        /// nothing in the class keeps the two in step.
        /// </summary>
        public TrxLicenseViewModel TrxLicenseViewModel { get; set; }
    }
}
