/*
 * Approval model for a CTRFEL application, shaped like the CTRFAC approval model. It lacks the
 * emergency, security, dangerous goods and crew resource training lists, and it holds medical
 * certificates as a list. Nested objects and lists stay null until assigned.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using PELDAREN.Models;

namespace PELDAREN.ViewModels
{
    public class CTRFELApprovalViewModel
    {
        /// <summary>
        /// Key marks Id as the identifying property for data-annotation consumers.
        /// </summary>
        [Key]
        public string Id { get; set; }
        public string Type_rating { get; set; }
        public string Notes { get; set; }
        public string wf_activity_name { get; set; }
        public TrxLicenseViewModel TrxLicenseViewModel { get; set; }
        /// <summary>
        /// This is a list, so views must iterate it instead of reading one certificate.
        /// </summary>
        public List<TrxLicMedicalCertificateViewModel> TrxLicMedicalCertificateViewModel { get; set; }
        public MstApplicantViewModel Applicant { get; set; }
        public List<MstDocUploadViewModel> MstDocUploadViewModel { get; set; }
        public List<TrxUploadedDocumentViewModel> TrxUploadedDocumentViewModel { get; set; }
        public List<TrxLicAircraftTypeRatingViewModel> TrxLicAircraftTypeRatingViewModel { get; set; }
        public List<TrxLicCompetencyCheckViewModel> TrxLicCompetencyCheckViewModel { get; set; }
        public List<TrxLicRecurrentTypeOfAircraftViewModel> TrxLicRecurrentTypeOfAircraftViewModel { get; set; }
        public List<TrxLicenseNotesViewModel> TrxLicenseNotesViewModel { get; set; }
        public TrxWfViewModel TrxWfViewModel { get; set; }
        public TrxLicenseUploadViewModel TrxLicenseUploadViewModel { get; set; }
    }
}
