/*
 * Extends the license transaction view model with a FEL license number, the applicant, and lists
 * of type ratings, competency checks, recurrent aircraft, medical certificates, uploads and PPC
 * entries, plus an agreement flag.
 */
using PELDAREN.Models;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace PELDAREN.ViewModels
{
    public class FELRegisterFormViewModel : TrxLicenseViewModel
    {
        [Display(Name = "FEL Lic. No")]
        public string fel_license_no { get; set; }
        public MstApplicantViewModel Applicant { get; set; }
        public List<TrxLicAircraftTypeRatingViewModel> TrxLicAircraftTypeRatingViewModel { get; set; }
        public List<TrxLicCompetencyCheckViewModel> TrxLicCompetencyCheckViewModel { get; set; }
        public List<TrxLicRecurrentTypeOfAircraftViewModel> TrxLicRecurrentTypeOfAircraftViewModel { get; set; }
        public List<TrxLicMedicalCertificateViewModel> TrxLicMedicalCertificateViewModel { get; set; }
        public List<MstDocUploadViewModel> MstDocUploadViewModel { get; set; }
        /// <summary>
        /// A single plain string held next to the PPC list below; nothing here derives it from that
        /// list.
        /// </summary>
        public string ppc_type_ratting { get; set; }
        public List<TrxLicPpcViewModel> TrxLicPpcViewModel { get; set; }
        /// <summary>
        /// Defaults to false, so an agreement that is never set reads as not agreed.
        /// </summary>
        public bool isAgree { get; set; }
    }
}
