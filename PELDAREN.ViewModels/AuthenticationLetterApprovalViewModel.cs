/*
 * Carries, in one object, a license record together with its applicant, workflow state, document
 * upload lists and notes history, plus a Notes string and the workflow activity name, all as plain
 * settable properties with Id marked as the key.
 */
using PELDAREN.Models;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Collections.Generic;

namespace PELDAREN.ViewModels
{
    public class AuthenticationLetterApprovalViewModel
    {
        [Key]
        public string Id { get; set; }

        public string Notes { get; set; }
        public string wf_activity_name { get; set; }
        public TrxLicenseViewModel TrxLicenseViewModel { get; set; }
        public MstApplicantViewModel Applicant { get; set; }
        public List<TrxLicenseNotesViewModel> TrxLicenseNotesViewModel { get; set; }
        public TrxWfViewModel TrxWfViewModel { get; set; }
        public List<MstDocUploadViewModel> MstDocUploadViewModel { get; set; }
        public TrxLicenseUploadViewModel TrxLicenseUploadViewModel { get; set; }
    }

}
