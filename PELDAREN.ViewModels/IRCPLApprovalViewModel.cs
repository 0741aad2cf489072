/*
 * Carries an instrument rating on a CPL license through approval. It holds the notes, workflow
 * activity and serial number, the CPL license number, the license, applicant and workflow records,
 * lists of medical certificates, instrument ratings, uploads and notes, the license upload, and a
 * separately held older document.
 */
using PELDAREN.Models;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace PELDAREN.ViewModels
{
    public class IRCPLApprovalViewModel
    {
        [Key]
        public string Id { get; set; }
        public string Notes { get; set; }
        public string wf_activity_name { get; set; }
        public string SerialNumber { get; set; }
        [Display(Name = "CPL License No.")]
        public string LicenseNo { get; set; }
        public TrxLicenseViewModel TrxLicenseViewModel { get; set; }
        public MstApplicantViewModel Applicant { get; set; }
        public TrxWfViewModel TrxWfViewModel { get; set; }
        public List<TrxLicMedicalCertificateViewModel> TrxLicMedicalCertificateViewModel { get; set; }
        public List<TrxLicInstrumentRatingViewModel> TrxLicInstrumentRatingViewModel { get; set; }
        public List<MstDocUploadViewModel> MstDocUploadViewModel { get; set; }
        public List<TrxLicenseNotesViewModel> TrxLicenseNotesViewModel { get; set; }
        public TrxLicenseUploadViewModel TrxLicenseUploadViewModel { get; set; }

        /// <summary>
        /// A single document held outside the upload list above.
        /// </summary>
        public MstDocUploadViewModel OldUploadedDocument { get; set; }
    }
}
