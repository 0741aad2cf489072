/*
 * Gathers everything an SPL approval screen shows or posts back into one object: the license and
 * its workflow record, the applicant, medical and TOEFL certificates, document upload lists, notes
 * and an email log. Only the email log starts filled in; every other reference stays null until
 * the caller assigns it.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace PELDAREN.ViewModels
{
    public class SPLApprovalViewModel
    {
        [Key]
        public string Id { get; set; }
        public string Notes { get; set; }
        public string wf_activity_name { get; set; }
        public TrxLicenseViewModel TrxLicenseViewModel { get; set; }
        public TrxWfViewModel TrxWfViewModel { get; set; }
        public MstApplicantViewModel Applicant { get; set; }
        public TrxLicMedicalCertificateViewModel TrxLicMedicalCertificateViewModel { get; set; }
        public TrxLicToeflCertificateViewModel TrxLicToeflCertificateViewModel { get; set; }
        public List<MstDocUploadViewModel> MstDocUploadViewModel { get; set; }
        public TrxLicenseUploadViewModel TrxLicenseUploadViewModel { get; set; }
        public List<TrxLicenseNotesViewModel> TrxLicenseNotesViewModel { get; set; }
        public List<TrxUploadedDocumentViewModel> TrxUploadedDocumentViewModel { get; set; }
        public TrxLogEmailViewModel TrxLogEmailViewModel { get; set; } = new TrxLogEmailViewModel();
    }
}
