/*
 * Holds the input of a CFI renewal form. It extends the inherited license fields with the current
 * license and CFI numbers, and with the applicant, instructor, medical and upload data bound from
 * the post.
 */
namespace PELDAREN.ViewModels
{
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;

    public class CFIRenewalFormViewModel : TrxLicenseViewModel
    {
        [Key]
        public string Id { get; set; }

        [Display(Name = "Lic. Type")]
        public string LicenseType { get; set; }

        public string CurrentLicenseNo { get; set; }

        /// <summary>
        /// The Display name is the label MVC helpers render for this number.
        /// </summary>
        [Display(Name = "Current CFI Number")]
        public string CFILicenseNo { get; set; }

        public MstApplicantViewModel Applicant { get; set; }

        public List<MstDocUploadViewModel> MstDocUploadViewModel { get; set; }

        public TrxLicFlightInstructorViewModel TrxLicFlightInstructorViewModel { get; set; }

        public List<TrxLicMedicalCertificateViewModel> TrxLicMedicalCertificateViewModel { get; set; }

        public string idtrxlicense { get; set; }
    }
}
