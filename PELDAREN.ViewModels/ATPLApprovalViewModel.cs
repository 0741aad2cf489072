/*
 * Carries an ATPL application for an approval screen. It holds the applicant, the CPL details with
 * their display labels, the license and workflow records, uploaded documents, the rating and
 * medical lists, and the decision field. Every member is a plain auto-property with no default, so
 * each reference and list is null until the code building the view fills it.
 */
using PELDAREN.Models;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace PELDAREN.ViewModels
{
    public class ATPLApprovalViewModel
    {
        #region ATPL Register Form View Model

        /// <summary>
        /// Form ATPL
        /// Table: tLicAtpl
        /// </summary>
        //1.Applicant
        public MstApplicantViewModel Applicant { get; set; }

        // CPLInformation
        [Display(Name = "CPL Lic. No")]
        public string cpl_license_no { get; set; }
        /// <summary>
        /// The Display attributes supply the labels that label helpers render. Changing Name
        /// changes the text on the form but leaves the property name used in binding unchanged.
        /// </summary>
        [Display(Name = "Radio Phone No")]
        public string radio_phone_no { get; set; }
        /// <summary>
        /// Stored as a string, so the value is kept as entered, with no numeric parsing or range
        /// check in this class.
        /// </summary>
        [Display(Name = "Total Flying Hours")]
        public string total_flying_hours { get; set; }
        // PPC
        [Display(Name = "PPC")]
        public string ppc_type_ratting { get; set; }
        // Aircraft Category Rating
        [Display(Name = "Aricraft Cat Ratting")]
        public List<MstLookupViewModel> aircraft_category_rating { get; set; }
        /// <summary>
        /// wf_activity_name and Notes are plain strings that bind from the posted form. Each stays
        /// null when its field is absent.
        /// </summary>
        public string wf_activity_name { get; set; }
        public string Notes { get; set; }

        //2.TrxLicense
        public TrxLicenseViewModel TrxLicenseViewModel { get; set; }
        //3.WfHistory 
        public TrxWfViewModel TrxWfViewModel { get; set; }
        //4.TrxLisenseUploadDoc
        public TrxLicenseUploadViewModel TrxLicenseUploadViewModel { get; set; }
        //5.Certifying Staff DNF, DNT
        public List<MstDocUploadViewModel> MstDocUploadViewModel { get; set; }
        //6.TrxLicAircraftCategoryRating
        public List<TrxLicAircraftCategoryRatingViewModel> TrxLicAircraftCategoryRatingViewModel { get; set; }
        //7.TrxLicPPC
        public List<TrxLicPpcViewModel> TrxLicPpcViewModel { get; set; }
        //8.TrxLicInstrumentRating
        public List<TrxLicInstrumentRatingViewModel> TrxLicInstrumentRatingViewModel { get; set; }
        //9.TrxLicMedicalCertificate
        public List<TrxLicMedicalCertificateViewModel> TrxLicMedicalCertificateViewModel { get; set; }
        //10.TrxLicenseNotes
        public List<TrxLicenseNotesViewModel> TrxLicenseNotesViewModel { get; set; }


        //11.Section 7 Pemilihan Kelas Pesawat Terbang, Helicopter, or Gyroplane that applicant to operate Yang dikuasai in the past 3 years
        public List<TrxLicAircraftTypeRatingViewModel> TrxLicAircraftTypeRatingViewModel { get; set; }
        #endregion ATPL Register Form View Model

        /// <summary>
        /// Holds the reviewer's choice as free text, and no attribute here limits which values are
        /// accepted.
        /// </summary>
        public string MakeDecission { get; set; }
    }
}
