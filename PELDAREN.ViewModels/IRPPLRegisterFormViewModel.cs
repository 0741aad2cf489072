/*
 * Extends the license transaction view model for an instrument rating on a PPL. It adds a key id,
 * the current license number, the applicant, and lists of instrument ratings, medical certificates
 * and uploads.
 */
using PELDAREN.Models;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace PELDAREN.ViewModels
{
    public class IRPPLRegisterFormViewModel : TrxLicenseViewModel
    {
        [Key]
        public string Id { get; set; }
        public string CurrentLicenseNo { get; set; }
        public MstApplicantViewModel Applicant { get; set; }
        public List<TrxLicInstrumentRatingViewModel> TrxLicInstrumentRatingViewModel { get; set; }
        public List<TrxLicMedicalCertificateViewModel> TrxLicMedicalCertificateViewModel { get; set; }
        public List<MstDocUploadViewModel> MstDocUploadViewModel { get; set; }

    }
}
