/*
 * Feeds an approval screen for a CFI renewal, joining the license, workflow, applicant,
 * instructor, medical, upload and note records with the reviewer's Notes. It matches the CFI
 * approval model except that it has no LicenseNoOld.
 */
namespace PELDAREN.ViewModels
{
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;

    public class CFIRenewalApprovalViewModel
    {
        [Key]
        public string Id { get; set; }

        public string Notes { get; set; }

        public string LicenseType { get; set; }

        public string wf_activity_name { get; set; }

        public TrxLicenseViewModel TrxLicenseViewModel { get; set; }

        public TrxWfViewModel TrxWfViewModel { get; set; }

        public MstApplicantViewModel Applicant { get; set; }

        public TrxLicFlightInstructorViewModel TrxLicFlightInstructorViewModel { get; set; }

        /// <summary>
        /// Collections have no initializer and start null, so views must check them before
        /// enumerating.
        /// </summary>
        public List<TrxLicMedicalCertificateViewModel> TrxLicMedicalCertificateViewModel { get; set; }

        public List<MstDocUploadViewModel> MstDocUploadViewModel { get; set; }

        public TrxLicenseUploadViewModel TrxLicenseUploadViewModel { get; set; }

        public List<TrxLicenseNotesViewModel> TrxLicenseNotesViewModel { get; set; }
    }
}
