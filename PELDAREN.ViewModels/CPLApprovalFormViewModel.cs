/*
 * Gathers what an approval screen for a CPL license shows and collects: the applicant, license
 * numbers, hours and ratings, the license and workflow records, uploads, medical certificates,
 * notes and a technical note, plus the reviewer's Notes. Unlike the CPL register form, it does not
 * inherit the license model but holds it in TrxLicenseViewModel. Lists have no initializers and
 * stay null until filled.
 */
namespace PELDAREN.ViewModels
{
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;

    public class CPLApprovalFormViewModel
    {
        [Display(Name = "CPL Lic. No.")]
        public string cpl_license_no { get; set; }
        
        public MstApplicantViewModel Applicant { get; set; }

        [Display(Name = "PPL Lic. No")]
        public string ppl_license_no { get; set; }

        [Display(Name = "Radio Phone No")]
        public string radio_phone_no { get; set; }

        /// <summary>
        /// Kept as text, so binding takes any string and no numeric range is enforced at this
        /// level.
        /// </summary>
        [Display(Name = "Total Flying Hours")]
        public string total_flying_hours { get; set; }

        [Display(Name = "PPC")]
        public string ppc_type_ratting { get; set; }

        /// <summary>
        /// Holds lookup entries and is separate from the TrxLicAircraftCategoryRatingViewModel list
        /// below, so filling one leaves the other untouched.
        /// </summary>
        [Display(Name = "Aricraft Cat Ratting")]
        public List<MstLookupViewModel> aircraft_category_rating { get; set; }

        public string wf_activity_name { get; set; }

        public string Notes { get; set; }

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
