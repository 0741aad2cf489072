/*
 * Groups everything one PPL approval form needs into a single object: the license record, the
 * applicant, the workflow state, and lists of PPC, medical certificate, aircraft category rating,
 * instrument rating, note and document rows, plus a few free-text fields bound from the form. It
 * holds no logic, and every member is a plain auto-property, so reference and list members stay
 * null until a controller or mapper assigns them.
 */
using System.Collections.Generic;
using System.Web;
using System.ComponentModel.DataAnnotations;

namespace PELDAREN.ViewModels
{
    public class PPLApprovalFormViewModel
    {
        public TrxLicenseViewModel TrxLicenseViewModel { get; set; }

        /// <summary>
        /// The Display names supply the label text that MVC label and display helpers show, while
        /// the property names are what posted form fields bind to.
        /// </summary>
        [Display(Name = "SPL Lic. No")]
        public string spl_license_no { get; set; }
        
        [Display(Name = "Radio Phone No")]
        public string radio_phone_no { get; set; }

        [Display(Name = "total_flying_hours")]
        public string total_flying_hours { get; set; }

        public string Notes { get; set; }
        public MstApplicantViewModel Applicant { get; set; }

        [Display(Name = "PPC")]
        public string ppc_type_ratting { get; set; }

        public string wf_activity_name { get; set; }
        public TrxWfViewModel TrxWfViewModel { get; set; }
        /// <summary>
        /// None of these lists has an initializer, so a view that iterates them must cope with null
        /// when nothing was loaded.
        /// </summary>
        public List<TrxLicPpcViewModel> TrxLicPpcViewModel { get; set; }
        public List<TrxLicMedicalCertificateViewModel> TrxLicMedicalCertificateViewModel { get; set; }
        public List<MstDocUploadViewModel> MstDocUploadViewModel { get; set; }
        public List<TrxLicAircraftCategoryRatingViewModel> TrxLicAircraftCategoryRatingViewModel { get; set; }
        public List<TrxLicenseNotesViewModel> TrxLicenseNotesViewModel { get; set; }
        public List<TrxUploadedDocumentViewModel> TrxUploadedDocumentViewModel { get; set; }
        public List<TrxLicInstrumentRatingViewModel> TrxLicInstrumentRatingViewModel { get; set; }
        public TrxLicenseUploadViewModel TrxLicenseUploadViewModel { get; set; }
        public TrxLicTechnicalNoteViewModel  TrxLicTechnicalNoteViewModel { get; set; }


        public string id_code_process { get; set; }
        public string notesComment { get; set; }
    }
}
