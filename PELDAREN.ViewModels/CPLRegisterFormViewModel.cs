/*
 * Holds the input of a CPL registration form: license numbers, an acceptance flag, the applicant,
 * and lists of medical, rating, aircraft, PPC, instrument and upload records bound from one form
 * post. The class both inherits TrxLicenseViewModel and carries a separate TrxLicenseViewModel
 * property, so license data can sit in either place and callers must agree on which one they fill
 * and read.
 */
namespace PELDAREN.ViewModels
{
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using System.Web;
    using System.Web.Mvc;

    public class CPLRegisterFormViewModel : TrxLicenseViewModel
    {
        [Display(Name = "CPL Lic. No.")]
        public string cpl_license_no { get; set; }

        [Display(Name = "PPL Lic. No")]
        public string ppl_license_no { get; set; }

        [Display(Name = "PPC")]
        public string ppc_type_ratting { get; set; }

        /// <summary>
        /// Non-nullable, so it reads false unless something sets it.
        /// </summary>
        [Display(Name = "Aricraft Cat Ratting")]
        public bool id_accept { get; set; }

        public MstApplicantViewModel Applicant { get; set; }

        public List<TrxLicMedicalCertificateViewModel> TrxLicMedicalCertificateViewModel { get; set; }

        public List<TrxLicAircraftCategoryRatingViewModel> TrxLicAircraftCategoryRatingViewModel { get; set; }

        public List<TrxLicAircraftTypeRatingViewModel> TrxLicAircraftTypeRatingViewModel { get; set; }

        public List<TrxLicTypeOfAircraftViewModel> TrxLicTypeOfAircraftViewModel { get; set; }

        public List<TrxLicPpcViewModel> TrxLicPpcViewModel { get; set; }

        public List<TrxLicInstrumentRatingViewModel> TrxLicInstrumentRatingViewModel { get; set; }

        public List<MstDocUploadViewModel> MstDocUploadViewModel { get; set; }
        public TrxLicenseViewModel TrxLicenseViewModel { get; set; }
    }
}
