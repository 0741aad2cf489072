/*
 * Extends TrxLicenseViewModel with the fields a TAC registration form collects. These cover
 * applicant identity text, license type, the SPL license and TAC numbers, a last license
 * transaction id, and the applicant, license and TAC sub-models. Its lists hold repeating rows for
 * medical certificates, aircraft category, type and instrument ratings, aircraft types, PPC
 * entries and uploaded documents, so a view can render each one as a table or as repeated editors.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace PELDAREN.ViewModels
{
    public class TACRegisterFormViewModel : TrxLicenseViewModel
    {
        [Key]
        public String Id { get; set; }

        [DisplayName("Nama")]
        public string nama { get; set; }

        [DisplayName("No.KTP/Password")]
        public string no_ktp_or_passsword { get; set; }

        [DisplayName("Address")]
        public string address { get; set; }

        [DisplayName("Company Name")]
        public string company_name { get; set; }

        [DisplayName("SEX")]
        public string sex { get; set; }

        [DisplayName("Lisence Type")]
        public string lisence_type { get; set; }
        public bool preview { get; set; }

        [Display(Name = "SPL Lic. No")]
        public string spl_license_no { get; set; }
        public string tac_no { get; set; }
        public string last_id_trx_license { get; set; }

        public MstApplicantViewModel Applicant { get; set; }
        public MstLicenseViewModel lic { get; set; }
        public TrxLicTacViewModel TrxLicTacViewModel { get; set; }
        /// <summary>
        /// These lists start as null, so a view, model binder or controller must create them before
        /// rows are added or enumerated.
        /// </summary>
        public List<TrxLicMedicalCertificateViewModel> TrxLicMedicalCertificateViewModel { get; set; }
        public List<TrxLicAircraftCategoryRatingViewModel> TrxLicAircraftCategoryRatingViewModel { get; set; }
        public List<TrxLicAircraftTypeRatingViewModel> TrxLicAircraftTypeRatingViewModel { get; set; }
        public List<TrxLicTypeOfAircraftViewModel> TrxLicTypeOfAircraftViewModel { get; set; }
        public List<TrxLicPpcViewModel> TrxLicPpcViewModel { get; set; }
        public List<TrxLicInstrumentRatingViewModel> TrxLicInstrumentRatingViewModel { get; set; }
        public List<MstDocUploadViewModel> MstDocUploadViewModel { get; set; }
    }
}
