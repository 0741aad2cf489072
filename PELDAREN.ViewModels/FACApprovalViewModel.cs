/*
 * Gathers everything an approval screen shows for one license. It holds the license, its
 * applicant, its workflow record and its uploaded files, plus lists of rating, check, training and
 * medical certificate records. Notes, wf_activity_name and the license number are plain strings
 * the approver can read or post back, and every nested property is a separate object the
 * controller must fill.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace PELDAREN.ViewModels
{
    public class FACApprovalViewModel
    {
        /// <summary>
        /// The Key attribute marks Type_rating as the identifier for tools that read
        /// DataAnnotations. It adds no validation rule of its own.
        /// </summary>
        [Key]
        public string Type_rating { get; set; }
        public string Notes { get; set; }
        public string wf_activity_name { get; set; }
        [Display(Name = "FAC Lic. No.")]
        public string fac_license_no { get; set; }
        public TrxLicenseViewModel TrxLicenseViewModel { get; set; }
        public MstApplicantViewModel Applicant { get; set; }
        /// <summary>
        /// Two document collections travel side by side, MstDocUploadViewModel entries and
        /// TrxUploadedDocumentViewModel entries, so a view can read each kind separately.
        /// </summary>
        public List<MstDocUploadViewModel> MstDocUploadViewModel { get; set; }
        public List<TrxUploadedDocumentViewModel> TrxUploadedDocumentViewModel { get; set; }
        public List<TrxLicAircraftTypeRatingViewModel> TrxLicAircraftTypeRatingViewModel { get; set; }
        public List<TrxLicCompetencyCheckViewModel> TrxLicCompetencyCheckViewModel { get; set; }
        public List<TrxLicRecurrentTypeOfAircraftViewModel> TrxLicRecurrentTypeOfAircraftViewModel { get; set; }
        public List<TrxLicCrewEmergencyTrainingViewModel> TrxLicCrewEmergencyTrainingViewModel { get; set; }
        public List<TrxLicAviationSecurityViewModel> TrxLicAviationSecurityViewModel { get; set; }
        public List<TrxLicDangerousGoodsViewModel> TrxLicDangerousGoodsViewModel { get; set; }
        public List<TrxLicCrewResourceManagementViewModel> TrxLicCrewResourceManagementViewModel { get; set; }
        public TrxLicenseUploadViewModel TrxLicenseUploadViewModel { get; set; }
        public List<TrxLicenseNotesViewModel> TrxLicenseNotesViewModel { get; set; }
        public List<TrxLicMedicalCertificateViewModel> TrxLicMedicalCertificateViewModel { get; set; }
        public TrxWfViewModel TrxWfViewModel { get; set; }
        /// <summary>
        /// A single MstDocUploadViewModel kept apart from the list above, so the view can reach it
        /// without searching.
        /// </summary>
        public MstDocUploadViewModel LicenseScan { get; set; }
    }
}
