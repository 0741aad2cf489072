/*
 * Combines a license record, inherited from TrxLicenseViewModel, with everything a PPL
 * registration form carries. That includes the applicant, SPL/PPL license numbers, a PPC field,
 * lists of category ratings, PPCs, medical certificates, uploads and instrument ratings, and an
 * agreement flag. The constructor initializes nothing, so every reference and list is null until a
 * caller or binder assigns it.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Web;

namespace PELDAREN.ViewModels
{
    /// <summary>
    /// Every inherited member from TrxLicenseViewModel is also part of this form model.
    /// </summary>
    public class PPLRegisterFormViewModel :TrxLicenseViewModel
    {
        /// <summary>
        /// Null until assigned; callers must set it before reading applicant fields through it.
        /// </summary>
        private MstApplicantViewModel _applicant;
        public MstApplicantViewModel Applicant
        {
            get { return _applicant; }
            set { _applicant = value; }
        }
        private string _splLicenseNo;
        /// <summary>
        /// Display supplies the label text, and the value is not validated.
        /// </summary>
        [Display(Name = "SPL Lic. No")]
        public string spl_license_no
        {
            get { return _splLicenseNo; }
            set { _splLicenseNo = value; }
        }
        private string _pplLicenseNo;
        [Display(Name = "PPL Lic. No")]
        public string ppl_license_no
        {
            get { return _pplLicenseNo; }
            set { _pplLicenseNo = value; }
        }
        private string _licenseNumber;
        /// <summary>
        /// Has no Display attribute, so its label falls back to the property name.
        /// </summary>
        public string license_number
        {
            get { return _licenseNumber; }
            set { _licenseNumber = value; }
        }
        /// <summary>
        /// The list is not created by the constructor. Calling Add or iterating before assignment
        /// throws NullReferenceException, so assign a list first.
        /// </summary>
        private List<TrxLicAircraftCategoryRatingViewModel> _aircraftCategoryRatings;
        /// <summary>
        /// The property name repeats its element type's name. Code must tell the property and the
        /// type apart by context, and the same pattern applies to the other list properties.
        /// </summary>
        public List<TrxLicAircraftCategoryRatingViewModel> TrxLicAircraftCategoryRatingViewModel
        {
            get { return _aircraftCategoryRatings; }
            set { _aircraftCategoryRatings = value; }
        }
        private string _ppcTypeRatting;
        /// <summary>
        /// A single string labelled PPC, kept apart from the TrxLicPpcViewModel list below.
        /// </summary>
        [Display(Name = "PPC")]
        public string ppc_type_ratting
        {
            get { return _ppcTypeRatting; }
            set { _ppcTypeRatting = value; }
        }
        /// <summary>
        /// Like the other lists, this stays null until assigned.
        /// </summary>
        private List<TrxLicPpcViewModel> _ppcs;
        public List<TrxLicPpcViewModel> TrxLicPpcViewModel
        {
            get { return _ppcs; }
            set { _ppcs = value; }
        }
        private List<TrxLicMedicalCertificateViewModel> _medicalCertificates;
        public List<TrxLicMedicalCertificateViewModel> TrxLicMedicalCertificateViewModel
        {
            get { return _medicalCertificates; }
            set { _medicalCertificates = value; }
        }
        private List<MstDocUploadViewModel> _docUploads;
        public List<MstDocUploadViewModel> MstDocUploadViewModel
        {
            get { return _docUploads; }
            set { _docUploads = value; }
        }
        private List<TrxLicInstrumentRatingViewModel> _instrumentRatings;
        public List<TrxLicInstrumentRatingViewModel> TrxLicInstrumentRatingViewModel
        {
            get { return _instrumentRatings; }
            set { _instrumentRatings = value; }
        }

        /// <summary>
        /// A non-nullable bool, so it defaults to false, and an absent value reads as not agreed
        /// rather than null.
        /// </summary>
        private bool _isAgree;
        public bool isAgree
        {
            get { return _isAgree; }
            set { _isAgree = value; }
        }

        /// <summary>
        /// Leaves Applicant and all five lists null, so fill them before use.
        /// </summary>
        public PPLRegisterFormViewModel()
        {
        }
    }

}
