/*
 * Carries the data for an approval form. It holds the applicant, a few labelled license fields,
 * the workflow record and uploads, and lists of ratings, certificates and notes tied to the
 * license. It is a plain property bag with no logic of its own.
 */
using System.Collections.Generic;
using System.Web;

namespace PELDAREN.ViewModels
{
    public class SPPLApprovalFormViewModel
    {
        
        public MstApplicantViewModel Applicant { get; set; }

        /// <summary>
        /// Display names set the label text that MVC helpers such as LabelFor and DisplayNameFor
        /// show for these properties; the property names themselves stay as they are.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Display(Name = "PPL Lic. No")]
        public string ppl_license_no { get; set; }

        [System.ComponentModel.DataAnnotations.Display(Name = "Radio Phone No")]
        public string radio_phone_no { get; set; }

        [System.ComponentModel.DataAnnotations.Display(Name = "Total Flying Hours")]
        public string total_flying_hours { get; set; }

        [System.ComponentModel.DataAnnotations.Display(Name = "PPC")]
        public string ppc_type_ratting { get; set; }
        /// <summary>
        /// This label sits on a list of lookup entries rather than on a single value, so the
        /// property can hold several entries at once.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Display(Name = "Aricraft Cat Ratting")]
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
      
         

    }
}
