/*
 * Composite model for a license approval screen. It carries the record Id, the reviewer's notes,
 * the license type and the current workflow activity name. It also holds the nested license,
 * workflow, applicant, medical, document, rating, PPC, upload and notes models that the page
 * displays.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace PELDAREN.ViewModels
{
    public class CTRPApprovalViewModel
    {
        /// <summary>
        /// Key marks Id as the identifier for data-annotation-aware consumers.
        /// </summary>
        [Key]
        public string Id { get; set; }

        public string Notes { get; set; }
        public string LicenseType { get; set; }
        public string wf_activity_name { get; set; }

        //========== untuk view =================
        public TrxLicenseViewModel TrxLicenseViewModel { get; set; }
        public TrxWfViewModel TrxWfViewModel { get; set; }
        public MstApplicantViewModel Applicant { get; set; }
        public TrxLicMedicalCertificateViewModel TrxLicMedicalCertificateViewModel { get; set; }
        public List<MstDocUploadViewModel> MstDocUploadViewModel { get; set; }
        
        /// <summary>
        /// This single string is labelled separately from the list of type-rating rows below it.
        /// </summary>
        [Display(Name = "Aircraft Type Rating")]
        public string aircraft_type_rating { get; set; }

        public List<TrxLicAircraftTypeRatingViewModel> TrxLicAircraftTypeRatingViewModel { get; set; }
        
        [Display(Name = "PPC")]
        public string ppc_type_ratting { get; set; }

        public List<TrxLicPpcViewModel> TrxLicPpcViewModel { get; set; }

        public TrxLicenseUploadViewModel TrxLicenseUploadViewModel { get; set; }
        public List<TrxLicenseNotesViewModel> TrxLicenseNotesViewModel{ get; set; }
    }
}
