using PELDAREN.Models;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace PELDAREN.ViewModels
{
    /// <summary>
    /// Approval view model for an ATPL renewal; like the first-issue approval, it holds the licence
    /// as a property and does not inherit it.
    /// </summary>
    public class ATPLRenewalApprovalViewModel
    {
        #region ATPL Register Form View Model

        /// <summary>
        /// Form ATPL
        /// Table: tLicAtpl
        /// </summary>
        // APTLInformation
        [Display(Name = "ATPL Lic. No")]
        public string atpl_license_no { get; set; }

        //1.Applicant
        public MstApplicantViewModel Applicant { get; set; }
        //2.phone
        [Display(Name = "Radio Phone No")]
        public string radio_phone_no { get; set; }        
        /// <summary>
        /// Kept as a string, as in ATPLApprovalViewModel, so both approval screens bind the same
        /// way; any arithmetic on it needs a conversion first.
        /// </summary>
        [Display(Name = "Total Flying Hours")]
        public string total_flying_hours { get; set; }
        // PPC
        [Display(Name = "PPC")]
        public string ppc_type_ratting { get; set; }
        // Aircraft Category Rating
        [Display(Name = "Aricraft Cat Ratting")]
        public List<MstLookupViewModel> aircraft_category_rating { get; set; }
        //6.Activity ( hasil dari screning )
        public string wf_activity_name { get; set; }
        //7.Asesor Note
        public string Notes { get; set; }
        

        //8.TrxLicense
        public TrxLicenseViewModel TrxLicenseViewModel { get; set; }
        //9.WorkFlow History
        public TrxWfViewModel TrxWfViewModel { get; set; }
        //10.TrxLicenseUploadDoc
        public TrxLicenseUploadViewModel TrxLicenseUploadViewModel { get; set; }

        //14.Certifying Staff DNF, DNT
        public List<MstDocUploadViewModel> MstDocUploadViewModel { get; set; }
        //15.TrxLicAircraftCategoryRating aircraft_category_rating index 1 - 4 -- filter approval
        public List<TrxLicAircraftCategoryRatingViewModel> TrxLicAircraftCategoryRatingViewModel { get; set; }
        //16.Section 4 Pemilihan Kelas Pesawat Terbang, Helicopter, or Gyroplane that applicant to operate
        public List<TrxLicTypeOfAircraftViewModel> TrxLicTypeOfAircraftViewModel { get; set; }
        //17.TrxLicPPC
        public List<TrxLicPpcViewModel> TrxLicPpcViewModel { get; set; }
        //18.TrxLicInstrumentRating
        public List<TrxLicInstrumentRatingViewModel> TrxLicInstrumentRatingViewModel { get; set; }
        //19.TrxLicMedicalCertificate
        public List<TrxLicMedicalCertificateViewModel> TrxLicMedicalCertificateViewModel { get; set; }
        //20.Asesor Catatan aplikasi bahwa pemohon tersebut dalam rangka Renewal, 
        public List<TrxLicenseNotesViewModel> TrxLicenseNotesViewModel { get; set; }
        //21.Section 7 Pemilihan Kelas Pesawat Terbang, Helicopter, or Gyroplane that applicant to operate Yang dikuasai in the past 3 years
        public List<TrxLicAircraftTypeRatingViewModel> TrxLicAircraftTypeRatingViewModel { get; set; }
        //TrxLicTechnicalNote
        // note  = panel technical note + catatan dari asesor
        // asesor = 1,2,3
        // disetujui / ditolak/ dikembalikan
        public TrxLicTechnicalNoteViewModel TrxLicTechnicalNoteViewModel { get; set; }

        #endregion ATPL Register Form View Model

    }
}
