/*
 * Gathers what an approver works with for a CPL renewal and holds no logic. It has a few scalar
 * license fields and the nested applicant, license, workflow and upload records. It also has lists
 * of ratings, medical certificates, notes and document definitions. Unlike the flat approval
 * model, it nests other view models, so every list and object here stays null until a caller
 * assigns it.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace PELDAREN.ViewModels
{
    public class CPLRenewalApprovalViewModel
    {
        [Display(Name = "PPL Lic. No.")]
        public string cpl_license_no { get; set; }
        /// <summary>
        /// Applicant details arrive as a nested view model instead of copied fields.
        /// </summary>
        public MstApplicantViewModel Applicant { get; set; }
        [Display(Name = "PPL Lic. No")]
        public string ppl_license_no { get; set; }
        [Display(Name = "Radio Phone No")]
        public string radio_phone_no { get; set; }
        [Display(Name = "Total Flying Hours")]
        public string total_flying_hours { get; set; }
        [Display(Name = "PPC")]
        public string ppc_type_ratting { get; set; }
        /// <summary>
        /// This rating holds several lookup entries rather than a single string.
        /// </summary>
        [Display(Name = "Aricraft Cat Ratting")]
        public List<MstLookupViewModel> aircraft_category_rating { get; set; }
        /// <summary>
        /// wf_activity_name and Notes carry no Display label, so forms show the raw property names.
        /// </summary>
        public string wf_activity_name { get; set; }
        public string Notes { get; set; }
        /// <summary>
        /// The single license, workflow and upload records sit beside the one-to-many collections
        /// that follow.
        /// </summary>
        public TrxLicenseViewModel TrxLicenseViewModel { get; set; }
        public TrxWfViewModel TrxWfViewModel { get; set; }
        public TrxLicenseUploadViewModel TrxLicenseUploadViewModel { get; set; }
        public List<MstDocUploadViewModel> MstDocUploadViewModel { get; set; }
        public List<TrxLicAircraftCategoryRatingViewModel> TrxLicAircraftCategoryRatingViewModel { get; set; }
        public List<TrxLicTypeOfAircraftViewModel> TrxLicTypeOfAircraftViewModel { get; set; }
        public List<TrxLicPpcViewModel> TrxLicPpcViewModel { get; set; }
        public List<TrxLicInstrumentRatingViewModel> TrxLicInstrumentRatingViewModel { get; set; }
        public List<TrxLicMedicalCertificateViewModel> TrxLicMedicalCertificateViewModel { get; set; }
        public List<TrxLicenseNotesViewModel> TrxLicenseNotesViewModel { get; set; }
        public List<TrxLicAircraftTypeRatingViewModel> TrxLicAircraftTypeRatingViewModel { get; set; }
        public TrxLicTechnicalNoteViewModel TrxLicTechnicalNoteViewModel { get; set; }
    }
}
