using System.Collections.Generic;

namespace PELDAREN.ViewModels
{
    /// <summary>
    /// Extends TrxLicenseViewModel with exam data. is_have_exam is non-nullable, so it defaults to
    /// false.
    /// </summary>
    public class WTIRegisterFormViewModel : TrxLicenseViewModel
    {
        public bool is_have_exam { get; set; }
        public MstApplicantViewModel Applicant { get; set; }
        public TrxLicWrittenExamViewModel TrxLicWrittenExamViewModel { get; set; }
        public List<TrxLicWrittenExamResultViewModel> TrxLicWrittenExamResultViewModel { get; set; }
        public List<MstDocUploadViewModel> MstDocUploadViewModel { get; set; }
    }
}
