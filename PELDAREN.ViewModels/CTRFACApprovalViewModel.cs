/*
 * Carries the data for approving a CTRFAC application. It holds the key, type rating text, notes
 * and workflow activity name, plus nested license, single medical certificate, applicant, workflow
 * and upload records. It also has lists of document definitions, uploaded documents, ratings,
 * competency checks, trainings and notes. Nested objects and lists stay null until a caller fills
 * them.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using PELDAREN.Models;

namespace PELDAREN.ViewModels
{
    public class CTRFACApprovalViewModel
    {
        /// <summary>
        /// Key marks Id as the identifying property for data-annotation consumers such as Entity
        /// Framework.
        /// </summary>
        [Key]
        public string Id { get; set; }
        public string Type_rating { get; set; }
        public string Notes { get; set; }
        public string wf_activity_name { get; set; }
        public TrxLicenseViewModel TrxLicenseViewModel { get; set; }
        /// <summary>
        /// Unlike the CTRFEL approval model, the medical certificate here is one object, not a
        /// list.
        /// </summary>
        public TrxLicMedicalCertificateViewModel TrxLicMedicalCertificateViewModel { get; set; }
        public MstApplicantViewModel Applicant { get; set; }
        public List<MstDocUploadViewModel> MstDocUploadViewModel { get; set; }
        public List<TrxUploadedDocumentViewModel> TrxUploadedDocumentViewModel { get; set; }
        public List<TrxLicAircraftTypeRatingViewModel> TrxLicAircraftTypeRatingViewModel { get; set; }
        public List<TrxLicCompetencyCheckViewModel> TrxLicCompetencyCheckViewModel { get; set; }
        public List<TrxLicRecurrentTypeOfAircraftViewModel> TrxLicRecurrentTypeOfAircraftViewModel { get; set; }
        public List<TrxLicCrewEmergencyTrainingViewModel> TrxLicCrewEmergencyTrainingViewModel { get; set; }
        public List<TrxLicAviationSecurityViewModel> TrxLicAviationSecurityViewModel { get; set; }
        public List<TrxLicDangerousGoodsViewModel> TrxLicDangerousGoodsViewModel { get; set; }
        public List<TrxLicCrewResourceManagementViewModel> TrxLicCrewResourceManagementViewModel { get; set; }
        public List<TrxLicenseNotesViewModel> TrxLicenseNotesViewModel { get; set; }
        public TrxWfViewModel TrxWfViewModel { get; set; }
        public TrxLicenseUploadViewModel TrxLicenseUploadViewModel { get; set; }
    }
}
