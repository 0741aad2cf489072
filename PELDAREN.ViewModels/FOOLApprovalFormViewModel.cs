/*
 * Gathers what a FOOL license approval works with: the approval notes and workflow activity name,
 * the upload, license and workflow records, the applicant, and one list for each training, rating,
 * medical and notes category. Unlike the register forms, it holds the license view model as a
 * property instead of inheriting from it.
 */
using PELDAREN.Models;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace PELDAREN.ViewModels
{
    public class FOOLApprovalFormViewModel
    {
        [Key]
        public string Id { get; set; }
        public string Notes { get; set; }
        public string wf_activity_name { get; set; }
        public TrxLicenseUploadViewModel TrxLicenseUploadViewModel { get; set; }
        public TrxLicenseViewModel TrxLicenseViewModel { get; set; }
        public TrxWfViewModel TrxWfViewModel { get; set; }
        public MstApplicantViewModel Applicant { get; set; }
        /// <summary>
        /// None of the lists is initialised, so each one stays null until a caller assigns it, and
        /// views and mappers must check it before iterating.
        /// </summary>
        public List<MstDocUploadViewModel> MstDocUploadViewModel { get; set; }
        public List<TrxLicAircraftTypeRatingViewModel> TrxLicAircraftTypeRatingViewModel { get; set; }
        public List<TrxLicCompetencyCheckViewModel> TrxLicCompetencyCheckViewModel { get; set; }
        public List<TrxLicRecurrentTypeOfAircraftViewModel> TrxLicRecurrentTypeOfAircraftViewModel { get; set; }
        public List<TrxLicFamiliarizationFlightViewModel> TrxLicFamiliarizationFlightViewModel { get; set; }
        public List<TrxLicDispatchResourceManagementViewModel> TrxLicDispatchResourceManagementViewModel { get; set; }
        public List<TrxLicAviationSecurityViewModel> TrxLicAviationSecurityViewModel { get; set; }
        public List<TrxLicDangerousGoodsViewModel> TrxLicDangerousGoodsViewModel { get; set; }
        public List<TrxLicMedicalCertificateViewModel> TrxLicMedicalCertificateViewModel { get; set; }
        public List<TrxLicenseNotesViewModel> TrxLicenseNotesViewModel { get; set; }
        public MstDocUploadViewModel LicenseScan { get; set; }
    }
}
