/*
 * Bundles a license record with its current license number, license type, the ppc_type_ratting
 * value and a Notes entry, together with the applicant, workflow state, PPC entries, aircraft
 * category ratings, document uploads, uploaded documents and notes history.
 */
using PELDAREN.Models;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace PELDAREN.ViewModels
{
    /// <summary>
    /// No property here carries a Key attribute, unlike the register form model, which marks its
    /// Id.
    /// </summary>
    public class CCRPApprovalViewModel
    {
        public TrxLicenseViewModel TrxLicenseViewModel { get; set; }

        [Display(Name = "License No.")]
        public string CurrentLicenseNo { get; set; }

        public string LicenseType { get; set; }
        public string Notes { get; set; }
        public MstApplicantViewModel Applicant { get; set; }
        [Display(Name = "PPC")]
        public string ppc_type_ratting { get; set; }
        public string wf_activity_name { get; set; }
        public TrxWfViewModel TrxWfViewModel { get; set; }
        public List<TrxLicPpcViewModel> TrxLicPpcViewModel { get; set; }
        public List<MstDocUploadViewModel> MstDocUploadViewModel { get; set; }
        public List<TrxLicAircraftCategoryRatingViewModel> TrxLicAircraftCategoryRatingViewModel { get; set; }
        public List<TrxLicenseNotesViewModel> TrxLicenseNotesViewModel { get; set; }
        public List<TrxUploadedDocumentViewModel> TrxUploadedDocumentViewModel { get; set; }
        public TrxLicenseUploadViewModel TrxLicenseUploadViewModel { get; set; }
    }
}
