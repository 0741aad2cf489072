/*
 * Holds the input of a CFI registration form on top of the inherited license fields, grouping
 * applicant, instructor, medical and upload data so one form post binds into one object.
 */
namespace PELDAREN.ViewModels
{
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;

    public class CFIRegisterFormViewModel : TrxLicenseViewModel
    {
        [Key]
        public string Id { get; set; }

        /// <summary>
        /// Sets the label that MVC helpers render for this field.
        /// </summary>
        [Display(Name = "Lic. Type")]
        public string LicenseType { get; set; }

        public string CurrentLicenseNo { get; set; }

        public MstApplicantViewModel Applicant { get; set; }

        public List<MstDocUploadViewModel> MstDocUploadViewModel { get; set; }

        public TrxLicFlightInstructorViewModel TrxLicFlightInstructorViewModel { get; set; }

        public List<TrxLicMedicalCertificateViewModel> TrxLicMedicalCertificateViewModel { get; set; }

        public string idtrxlicense { get; set; }
    }
}
