/*
 * Gathers everything shown at one approval step into a single object: the license, one medical
 * certificate, the applicant, document entries, several lists of training and check records,
 * license notes, workflow data and a license upload. Unlike the register forms, it does not
 * inherit from TrxLicenseViewModel, so license fields are reached only through its
 * TrxLicenseViewModel property.
 */
using PELDAREN.Models;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Web;

namespace PELDAREN.ViewModels
{
    public class CTRFOOApprovalViewModel
    {
        [Key]
        public string Id { get; set; }
        public string Type_rating { get; set; }
        public string Notes { get; set; }
        /// <summary>
        /// The workflow activity is held here as plain text, separate from the fuller
        /// TrxWfViewModel below.
        /// </summary>
        public string wf_activity_name { get; set; }
        public TrxLicenseViewModel TrxLicenseViewModel { get; set; }
        /// <summary>
        /// The medical certificate is one object here, while CTRFELRegisterFormViewModel keeps
        /// medical certificates as a list.
        /// </summary>
        public TrxLicMedicalCertificateViewModel TrxLicMedicalCertificateViewModel { get; set; }
        public MstApplicantViewModel Applicant { get; set; }
        public List<MstDocUploadViewModel> MstDocUploadViewModel { get; set; }
        /// <summary>
        /// Uploaded documents are kept in their own list, apart from the MstDocUploadViewModel
        /// entries above.
        /// </summary>
        public List<TrxUploadedDocumentViewModel> TrxUploadedDocumentViewModel { get; set; }
        public List<TrxLicAircraftTypeRatingViewModel> TrxLicAircraftTypeRatingViewModel { get; set; }
        public List<TrxLicCompetencyCheckViewModel> TrxLicCompetencyCheckViewModel { get; set; }
        public List<TrxLicRecurrentTypeOfAircraftViewModel> TrxLicRecurrentTypeOfAircraftViewModel { get; set; }
        public List<TrxLicAviationSecurityViewModel> TrxLicAviationSecurityViewModel { get; set; }
        public List<TrxLicDangerousGoodsViewModel> TrxLicDangerousGoodsViewModel { get; set; }
        public List<TrxLicFamiliarizationFlightViewModel> TrxLicFamiliarizationFlightViewModel { get; set; }
        public List<TrxLicDispatchResourceManagementViewModel> TrxLicDispatchResourceManagementViewModel { get; set; }
        public List<TrxLicenseNotesViewModel> TrxLicenseNotesViewModel { get; set; }
        public TrxWfViewModel TrxWfViewModel { get; set; }
        public TrxLicenseUploadViewModel TrxLicenseUploadViewModel { get; set; }
    }
}
