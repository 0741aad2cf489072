/*
 * Holds register form data for a license: the inherited license fields, the applicant, EPC records
 * and document entries.
 */
using PELDAREN.Models;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace PELDAREN.ViewModels
{
    public class EPLRegisterFormViewModel : TrxLicenseViewModel
    {
        [Key]
        public string Id { get; set; }
        /// <summary>
        /// Kept as separate text alongside the inherited license fields.
        /// </summary>
        public string CurrentLicenseNo { get; set; }
        public MstApplicantViewModel Applicant { get; set; }
        public List<TrxLicEpcViewModel> TrxLicEpcViewModel { get; set; }
        public List<MstDocUploadViewModel> MstDocUploadViewModel { get; set; }
    }
}
