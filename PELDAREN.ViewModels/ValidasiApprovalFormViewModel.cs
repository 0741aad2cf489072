/*
 * Gathers everything an approval screen for a license validation displays. That includes the
 * validation's own fields, crew-certification ids and values, and nested view models for the
 * license, applicant, uploads, type ratings, notes, medical certificates, workflow and license
 * scan. The class holds no logic: a controller fills it and a view reads it. On post, MVC binds
 * the nested models from field names prefixed with the property name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using PELDAREN.Models;

namespace PELDAREN.ViewModels
{
    public class ValidasiApprovalFormViewModel
    {
        //Terkait com_lic_type
        #region
        [Display(Name = " State of Issue Lic")]
        public string state_of_issue { get; set; }
        [Display(Name = "Type Ratting")]
        public string type_ratting { get; set; }
        [Display(Name = "Type of License")]
        public string LicenseType { get; set; }
        [Display(Name ="Type")]
        public string type_validasi  { get; set; }
        [Display(Name = "Validation License No")]
        public string validation_license_no { get; set; }
        [Display(Name = "Position")]
        public string Position { get; set; }
        [Display(Name = "Validation Last Update")]
        public string ValidationLastUpdate { get; set; }
        #endregion

        #region
        //terkait Crew Certification Validasion
        public string id_rating { get; set; }
        /// <summary>
        /// Rating, pic and first officer are each held as an id string paired with a value string,
        /// and nothing in this class keeps a pair consistent.
        /// </summary>
        public string rating_value { get; set; }
        public string id_pic { get; set; }
        public string pic_value { get; set; }
        public string id_firstofficer { get; set; }
        public string firstofficer_Value { get; set; }
        /// <summary>
        /// Both proficiency dates render day before month in edit mode, so 5 March shows as 05/03.
        /// They carry no Required, so either may stay null.
        /// </summary>
        [DataType(DataType.DateTime)]
        [DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        [Display(Name = "Last Prof. check ")]
        public DateTime? LastProfStart { get; set; }
        [Display(Name ="Until ")]
        [DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        [DataType(DataType.DateTime)]
        public DateTime? LastProfUntil { get; set; }
        #endregion

        /// <summary>
        /// Notes carries no validation attributes, so any text, including an empty value, binds.
        /// </summary>
        public string Notes { get; set; }
        public string wf_activity_name { get; set; }
        public TrxLicenseViewModel TrxLicenseViewModel { get; set; }
        public MstApplicantViewModel Applicant { get; set; }
        /// <summary>
        /// These collections have no initializer, so each stays null until a controller assigns it.
        /// Any view that loops over one must allow for null.
        /// </summary>
        public List<MstDocUploadViewModel> MstDocUploadViewModel { get; set; }
        public int MyProperty { get; set; }
        public List<TrxLicAircraftTypeRatingViewModel> TrxLicAircraftTypeRatingViewModel { get; set; }
        public TrxLicenseUploadViewModel TrxLicenseUploadViewModel { get; set; }
        public List<TrxLicenseNotesViewModel> TrxLicenseNotesViewModel { get; set; }
        public List<TrxLicMedicalCertificateViewModel> TrxLicMedicalCertificateViewModel { get; set; }
        public TrxWfViewModel TrxWfViewModel { get; set; }
        public MstDocUploadViewModel LicenseScan { get; set; }
        public TrxLicenseValidationViewModel TrxLicenseValidationViewModel { get; set; }
    }
}
