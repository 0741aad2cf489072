using System;
using System.Collections.Generic;

namespace PELDAREN.ViewModels
{
    /// <summary>
    /// Collects the license, workflow, applicant, user, exam and upload data for one approval view.
    /// The list properties start null until assigned.
    /// </summary>
    public class WTIApprovalViewModel
    {
        public string Notes { get; set; }
        public string wf_activity_name { get; set; }
        public string id_sop_type_value { get; set; }
        public DateTime? date_exam { get; set; }
        public string place_exam { get; set; }
        public int? exam_number { get; set; }
        public TrxLicenseViewModel TrxLicenseViewModel { get; set; }
        public TrxWfViewModel TrxWfViewModel { get; set; }
        public MstApplicantViewModel Applicant { get; set; }
        public MstUserViewModel MstUserViewModel { get; set; }
        public TrxLicWrittenExamViewModel TrxLicWrittenExamViewModel { get; set; }
        public List<TrxLicWrittenExamResultViewModel> TrxLicWrittenExamResultViewModel { get; set; }
        public List<MstDocUploadViewModel> MstDocUploadViewModel { get; set; }
        public TrxLicenseUploadViewModel TrxLicenseUploadViewModel { get; set; }
        /// <summary>
        /// Has the same type as TrxLicenseUploadViewModel but is held as a second, separate upload.
        /// </summary>
        public TrxLicenseUploadViewModel TrxScoreResultUploadViewModel { get; set; }
        public List<TrxLicenseNotesViewModel> TrxLicenseNotesViewModel { get; set; }
    }
}
