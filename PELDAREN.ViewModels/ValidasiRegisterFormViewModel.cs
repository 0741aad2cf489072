/*
 * Form model for registering a license validation. Because it derives from TrxLicenseViewModel,
 * the license's own members bind at the top level of the form. It adds applicant data, validation
 * and crew-certification fields, and lists of category and type ratings, medical certificates and
 * uploads. There is no logic here: the controller populates it and reads it back after binding.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using PELDAREN.Models;

namespace PELDAREN.ViewModels
{
   public class ValidasiRegisterFormViewModel:TrxLicenseViewModel
    {
        public MstApplicantViewModel Applicant { get; set; }
        /// <summary>
        /// This property is a separate nested instance from the inherited members. It binds only
        /// from fields prefixed with its name, so values posted at the top level do not reach it.
        /// </summary>
        public TrxLicenseViewModel TrxLicenseViewModel { get; set; }
        //Terkait com_lic_type
        #region
        [Display(Name = " State of Issue Lic")]
        public string state_of_issue { get; set; }
        [Display(Name = "Type Ratting")]
        public string type_ratting { get; set; }
        [Display(Name = "Type of License")]
        public string LicenseType { get; set; }
        [Display(Name = "Validation of License")]
        public string validation_license_no { get; set; }
        [Display(Name = "Type")]
        public string type_validasi { get; set; }
        [Display(Name = "Position")]
        public string Position { get; set; }
        [Display(Name = "Validation Last Update")]
        public string ValidationLastUpdate { get; set; }
        #endregion

        #region
        //Type Validation
        public string id_lic_type_validation { get; set; }
        /// <summary>
        /// The validation type is kept as three separate strings, and none is derived from the
        /// others here.
        /// </summary>
        public string type_validation_val { get; set; }
        public string type_validation { get; set; }
        //terkait Crew Certification Validasion
        public string id_rating { get; set; }
        /// <summary>
        /// Rating, pic and first officer each pair an id string with a value string, and this class
        /// does not keep the pairs in step.
        /// </summary>
        public string rating_value { get; set; }
        public string id_pic { get; set; }
        public string pic_value { get; set; }
        public string id_firstofficer { get; set; }
        public string firstofficer_Value { get; set; }
        /// <summary>
        /// These dates render day before month in edit mode, so 5 March appears as 05/03. Neither
        /// is Required, so both may be null.
        /// </summary>
        [DataType(DataType.DateTime)]
        [DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        [Display(Name = "Last Prof. check ")]
        public DateTime? LastProfStart { get; set; }
        [DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        [Display(Name = "Until ")]
        [DataType(DataType.DateTime)]
        public DateTime? LastProfUntil { get; set; }
        #endregion


        /// <summary>
        /// No list is initialized, so each is null unless the controller assigns one. Code that
        /// enumerates them must check for null first.
        /// </summary>
        public List<TrxLicAircraftCategoryRatingViewModel> TrxLicAircraftCategoryRatingViewModel { get; set; }

        public List<TrxLicMedicalCertificateViewModel> TrxLicMedicalCertificateViewModel { get; set; }

        public List<MstDocUploadViewModel> MstDocUploadViewModel { get; set; }
        public List<TrxLicAircraftTypeRatingViewModel> TrxLicAircraftTypeRatingViewModel { get; set; }

        public TrxLicenseValidationViewModel TrxLicenseValidationViewModel { get; set; } 
    }
}
