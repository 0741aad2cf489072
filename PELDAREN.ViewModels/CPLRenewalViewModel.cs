/*
 * Extends the license view model with the extra fields and child collections a CPL renewal form
 * carries. The license's own properties therefore come from the base class rather than a nested
 * object. The applicant and every collection default to null and must be assigned before a view
 * iterates them.
 */
using PELDAREN.Models;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace PELDAREN.ViewModels
{
    public class CPLRenewalViewModel : TrxLicenseViewModel
    {

        [Display(Name = "PPL Lic. No.")]
        public string cpl_license_no { get; set; }
        [Display(Name = "PPL Lic. No")]
        public string ppl_license_no { get; set; }
        [Display(Name = "PPC")]
        public string ppc_type_ratting { get; set; }
        /// <summary>
        /// id_accept is a bool, so a missing form value binds as false rather than null.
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
    }
}
