/*
 * Gathers what one e-mail build needs into a single object: the applicant, a license transaction,
 * a license record, a user, a list of uploaded documents and several path and name strings. Each
 * property only stores what it is given. All of them start null, including the document list, so
 * callers must assign the list before adding items.
 */
namespace PELDAREN.ViewModels
{
    public class MstEmailViewModel
    {
        private MstApplicantViewModel _applicant;
        /// <summary>
        /// The field _Licenses backs the TrxLicense property and holds a single
        /// TrxLicenseViewModel.
        /// </summary>
        private TrxLicenseViewModel _Licenses;
        private MstLicenseViewModel _MstLicense;
        private MstUserViewModel _MstUser;
        private System.Collections.Generic.List<MstDocUploadViewModel> _MstDocUploadViewModel;
        private string _CertificateName;
        private string _SenderEmail;
        private string _ImagePath;
        private string _PdfPath;
        private string _UrlPath;

        public MstApplicantViewModel Applicant { get => _applicant; set => _applicant = value; }
        public TrxLicenseViewModel TrxLicense { get => _Licenses; set => _Licenses = value; }
        public MstLicenseViewModel MstLicense { get => _MstLicense; set => _MstLicense = value; }
        public MstUserViewModel MstUser { get => _MstUser; set => _MstUser = value; }
        public System.Collections.Generic.List<MstDocUploadViewModel> MstDocUploadViewModel { get => _MstDocUploadViewModel; set => _MstDocUploadViewModel = value; }
        public string CertificateName { get => _CertificateName; set => _CertificateName = value; }
        public string SenderEmail { get => _SenderEmail; set => _SenderEmail = value; }
        public string ImagePath { get => _ImagePath; set => _ImagePath = value; }
        public string PdfPath { get => _PdfPath; set => _PdfPath = value; }
        public string UrlPath { get => _UrlPath; set => _UrlPath = value; }
    }

}
