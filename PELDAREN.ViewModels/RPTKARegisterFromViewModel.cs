/*
 * Extends TrxLicenseViewModel with the applicant and its uploaded documents for a registration
 * form; both start null.
 */
using System.Collections.Generic;

namespace PELDAREN.ViewModels
{
    public class RPTKARegisterFromViewModel : TrxLicenseViewModel
    {
        public MstApplicantViewModel Applicant { get; set; }
        public List<MstDocUploadViewModel> MstDocUploadViewModel { get; set; }
    }
}
