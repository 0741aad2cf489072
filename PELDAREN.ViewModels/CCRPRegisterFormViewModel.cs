/*
 * Extends the license view model with license type and current number, the applicant, aircraft
 * category ratings, ppc_type_ratting and PPC entries, document uploads and the isAgree flag, with
 * Id redeclared using new and marked as the key.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Collections.Generic;

namespace PELDAREN.ViewModels
{
    public class CCRPRegisterFormViewModel : TrxLicenseViewModel
    {
        [Key]
        public new string Id { get; set; }

        [Display(Name = "Lic. Type")]
        public string LicenseType { get; set; }

        [Display(Name = "License No.")]
        public string CurrentLicenseNo { get; set; }
        public MstApplicantViewModel Applicant { get; set; }
        public List<TrxLicAircraftCategoryRatingViewModel> TrxLicAircraftCategoryRatingViewModel { get; set; }
        [Display(Name = "PPC")]
        public string ppc_type_ratting { get; set; }
        public List<TrxLicPpcViewModel> TrxLicPpcViewModel { get; set; }
        public List<MstDocUploadViewModel> MstDocUploadViewModel { get; set; }
        /// <summary>
        /// A plain bool, so it stays false unless a true value is bound.
        /// </summary>
        public bool isAgree { get; set; }
    }
}
