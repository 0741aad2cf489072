/*
 * Bundles the records an approval screen for a CFI license works on: applicant, license and
 * workflow records, instructor details, medical certificates, uploads and earlier notes, plus the
 * reviewer's Notes. No property has an initializer, so every list and nested model stays null
 * until something assigns it.
 */
namespace PELDAREN.ViewModels
{
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;

    public class CFIApprovalViewModel
    {
        [Key]
        public string Id { get; set; }

        public string Notes { get; set; }

        public string LicenseType { get; set; }
        
        /// <summary>
        /// Apart from this field, the class has the same shape as the CFI renewal approval model.
        /// </summary>
        public string LicenseNoOld { get; set; }
        
        public string wf_activity_name { get; set; }
        
        public TrxLicenseViewModel TrxLicenseViewModel { get; set; }

        public TrxWfViewModel TrxWfViewModel { get; set; }

        public MstApplicantViewModel Applicant { get; set; }

        public TrxLicFlightInstructorViewModel TrxLicFlightInstructorViewModel { get; set; }

        public List<TrxLicMedicalCertificateViewModel> TrxLicMedicalCertificateViewModel { get; set; }

        public List<MstDocUploadViewModel> MstDocUploadViewModel { get; set; }

        public TrxLicenseUploadViewModel TrxLicenseUploadViewModel { get; set; }

        public List<TrxLicenseNotesViewModel> TrxLicenseNotesViewModel { get; set; }

    }
}
