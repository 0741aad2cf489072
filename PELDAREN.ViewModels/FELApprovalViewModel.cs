/*
 * Collects one license with its workflow record, applicant, documents, notes and rating, check and
 * medical certificate lists for an approval screen. Id, Notes and wf_activity_name are plain
 * strings.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace PELDAREN.ViewModels
{
    public class FELApprovalViewModel
    {
        /// <summary>
        /// Id has no Key or Display attribute, so tools that read DataAnnotations see it as an
        /// ordinary property.
        /// </summary>
        public string Id { get; set; }
        public string Notes { get; set; }
        public string wf_activity_name { get; set; }
        public TrxLicenseViewModel TrxLicenseViewModel { get; set; }
        public TrxWfViewModel TrxWfViewModel { get; set; }
        public MstApplicantViewModel Applicant { get; set; }
        public List<TrxLicAircraftTypeRatingViewModel> TrxLicAircraftTypeRatingViewModel { get; set; }
        public List<TrxLicCompetencyCheckViewModel> TrxLicCompetencyCheckViewModel { get; set; }
        public List<TrxLicRecurrentTypeOfAircraftViewModel> TrxLicRecurrentTypeOfAircraftViewModel { get; set; }
        public List<TrxLicenseNotesViewModel> TrxLicenseNotesViewModel { get; set; }
        public List<TrxLicMedicalCertificateViewModel> TrxLicMedicalCertificateViewModel { get; set; }
        public List<MstDocUploadViewModel> MstDocUploadViewModel { get; set; }
        public List<TrxUploadedDocumentViewModel> TrxUploadedDocumentViewModel { get; set; }
        /// <summary>
        /// Unlike the lists above, the license upload is a single object.
        /// </summary>
        public TrxLicenseUploadViewModel TrxLicenseUploadViewModel { get; set; }
    }
}
