/*
 * Bundles the data for an approval step on one license: notes, the workflow activity name and
 * workflow data, a serial number, the license and applicant, EPC records, document entries,
 * license notes and a license upload. License fields are reached only through the nested
 * TrxLicenseViewModel property.
 */
using PELDAREN.Models;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Web;

namespace PELDAREN.ViewModels
{
    public class EPLApprovalViewModel
    {
        [Key]
        public string Id { get; set; }
        public string Notes { get; set; }
        public string wf_activity_name { get; set; }
        public string SerialNumber { get; set; }
        public TrxLicenseViewModel TrxLicenseViewModel { get; set; }
        public MstApplicantViewModel Applicant { get; set; }
        public TrxWfViewModel TrxWfViewModel { get; set; }
        public List<TrxLicEpcViewModel> TrxLicEpcViewModel { get; set; }
        public List<MstDocUploadViewModel> MstDocUploadViewModel { get; set; }
        public List<TrxLicenseNotesViewModel> TrxLicenseNotesViewModel { get; set; }
        public TrxLicenseUploadViewModel TrxLicenseUploadViewModel { get; set; }
    }
}
