/*
 * Extends TrxLicenseViewModel, so a registration form binds both the base license fields and the
 * ATPL-specific ones from one object. It adds license numbers, a PPC string, an acceptance flag,
 * lists for PPC, ratings, medical certificates and documents, and a technical note. None of these
 * has an initializer, so all of them are null until filled.
 */
using PELDAREN.Models;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace PELDAREN.ViewModels
{
    /// <summary>
    /// Inheriting instead of wrapping means the base members bind under their own names at the top
    /// level, with no TrxLicenseViewModel prefix in field names.
    /// </summary>
    public class ATPLRegisterViewModel : TrxLicenseViewModel
    {
        #region ATPL Register Form View Model

        /// <summary>
        /// Form ATPL
        /// Table: tLicAtpl
        /// </summary>

        // CPLInformation
        [Display(Name = "CPL Lic. No")]
        public string cpl_license_no { get; set; }        
        /// <summary>
        /// A string with only a display label, so nothing in this class requires, validates or
        /// formats the number.
        /// </summary>
        [Display(Name = "ATPL No.")]
        public string atpl_license_no { get; set; }      
        // PPC
        [Display(Name = "PPC")]
        public string ppc_type_ratting { get; set; }
        // Aircraft Category Rating
        [Display(Name = "Aricraft Cat Ratting")]
        public bool id_accept { get; set; }

        //1.Applicant
        public MstApplicantViewModel Applicant { get; set; }
        //2.TrxLicPPC
        public List<TrxLicPpcViewModel> TrxLicPpcViewModel { get; set; }
        //3.TrxLicenseAircaraftCategoryRating
        public List<TrxLicAircraftCategoryRatingViewModel> TrxLicAircraftCategoryRatingViewModel { get; set; }
        //4.TrxLicInstrumentRating
        public List<TrxLicInstrumentRatingViewModel> TrxLicInstrumentRatingViewModel { get; set; }
        //5.TrxLicenseAircraftTypeRating
        public List<TrxLicAircraftTypeRatingViewModel> TrxLicAircraftTypeRatingViewModel { get; set; }
        //6.TrxLicenseMedicalCertificate
        public List<TrxLicMedicalCertificateViewModel> TrxLicMedicalCertificateViewModel { get; set; }
        //7.Certifying Staff DNF, DNT
        public List<MstDocUploadViewModel> MstDocUploadViewModel { get; set; }
        // TrxLicTechnicalNote
        // note  = panel technical note + catatan dari asesor
        // asesor = 1,2,3
        // disetujui / ditolak/ dikembalikan
        public TrxLicTechnicalNoteViewModel TrxLicTechnicalNoteViewModel { get; set; }
        #endregion ATPL Register Form View Model
    }
}
