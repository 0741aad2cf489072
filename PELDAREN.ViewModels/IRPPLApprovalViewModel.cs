/*
 * Has the same members as the CPL instrument-rating approval model: notes, workflow, serial
 * number, license number, applicant, medical, rating, upload and notes. It has no older-document
 * field.
 */
using PELDAREN.Models;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace PELDAREN.ViewModels
{
    public class IRPPLApprovalViewModel
    {
        [Key]
        public string Id { get; set; }
        public string Notes { get; set; }
        public string wf_activity_name { get; set; }
        public string SerialNumber { get; set; }
        /// <summary>
        /// Only the label differs from the CPL model, and the value is still a plain string with no
        /// validation attribute.
        /// </summary>
        [Display(Name = "PPL License No.")]
        public string LicenseNo { get; set; }
        public TrxLicenseViewModel TrxLicenseViewModel { get; set; }
        public MstApplicantViewModel Applicant { get; set; }
        public TrxWfViewModel TrxWfViewModel { get; set; }
        public List<TrxLicMedicalCertificateViewModel> TrxLicMedicalCertificateViewModel { get; set; }
        public List<TrxLicInstrumentRatingViewModel> TrxLicInstrumentRatingViewModel { get; set; }
        public List<MstDocUploadViewModel> MstDocUploadViewModel { get; set; }
        public List<TrxLicenseNotesViewModel> TrxLicenseNotesViewModel { get; set; }
        public TrxLicenseUploadViewModel TrxLicenseUploadViewModel { get; set; }

    }
}
