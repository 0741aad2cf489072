/*
 * Gathers what an approval form needs for one license request: the license and applicant, its
 * notes, workflow state and uploaded documents, identified by Id. None of the reference or list
 * properties has an initializer, so each is null until filled.
 */
using System.Collections.Generic;
using System.Web;
using System.ComponentModel.DataAnnotations;

namespace PELDAREN.ViewModels
{
    public class RPTKAApprovalFormViewModel
    {
        /// <summary>
        /// The Key attribute marks Id as the identifying property for tools that read data
        /// annotations.
        /// </summary>
        [Key]
        public string Id { get; set; }

        public string Notes { get; set; }
        public string id_sop_type_value { get; set; }
        public string wf_activity_name { get; set; }
        public TrxLicenseViewModel TrxLicenseViewModel { get; set; }

        public MstApplicantViewModel Applicant { get; set; }

        public List<TrxLicenseNotesViewModel> TrxLicenseNotesViewModel { get; set; }
        public TrxWfViewModel TrxWfViewModel { get; set; }
        public List<MstDocUploadViewModel> MstDocUploadViewModel { get; set; }
        public TrxLicenseUploadViewModel TrxLicenseUploadViewModel { get; set; }

        public MstDocUploadViewModel NotaDinasDocumentUpload { get; set; }
    }
}
