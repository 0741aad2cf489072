/*
 * Carries an internal user's account and bio-data between MVC views and controllers. During model
 * binding, MVC checks the DataAnnotations attributes and records any failures in ModelState before
 * the action reads the values. Each Display name is the field's label text and fills the {0}
 * placeholder in its error messages.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Web.Mvc;
using System.Web.Security;
using PELDAREN.Models;
namespace PELDAREN.ViewModels
{
    public class UserInternalViewModel
    {
        public string Id { get; set; }
        #region [USER ACCOUNT]
        [Display(Name = "User Type")]
        public string id_user_type { get; set; }
        [Required]
        [Display(Name = "Organization Type")]
        public string org_type { get; set; }
        public Guid id_login { get; set; }
        public string id_reg { get; set; }
        [Display(Name = "Role")]
        public Guid? id_role { get; set; }
        [Display(Name = "Approval Group")]
        [Required]
        public string id_approval_group { get; set; }
        [Required]
        [Display(Name = "Organization Name")]
        public string id_org { get; set; }
        [Required]
        [Display(Name = "Full Name")]
        public string full_name { get; set; }
        [Display(Name = "Username")]
        [Required]
        public string username { get; set; }
        /// <summary>
        /// Both attributes apply. MembershipPassword requires at least 8 characters and one
        /// non-alphanumeric character. StringLength caps the value at 100 characters and renders
        /// {2} as 8. For example, "Secret12" fails the symbol rule while "Secret#1" passes both.
        /// Because the field is also Required, every form that posts this model must send a
        /// password.
        /// </summary>
        [MembershipPassword(MinRequiredNonAlphanumericCharacters = 1, MinNonAlphanumericCharactersError = "Your password needs to contain at least one symbol (!, @, #, etc).", ErrorMessage = "Your password must be 8 characters long and contain at least one symbol (!, @, #, etc).", MinRequiredPasswordLength = 8)]
        [Display(Name = "Password")]
        [Required]
        [DataType(DataType.Password)]
        [StringLength(100, ErrorMessage = "The {0} must be at least {2} characters long.", MinimumLength = 8)]
        public string password { get; set; }
        [Required]
        [EmailAddress]
        public string email { get; set; }
        #endregion
        #region [USER BIO-DATA]       
        [Required]
        [Display(Name = "Employee Number")]
        public string employee_number { get; set; }
        /// <summary>
        /// RegularExpressionAttribute only accepts a match that spans the whole value, so digits
        /// with at most one dot pass, such as "08123" or "12.5", while "+62 812" fails. An empty
        /// value skips the pattern and is caught by Required instead.
        /// </summary>
        [RegularExpression(@"[0-9]*\.?[0-9]+", ErrorMessage = "Phone Number must be a Numbers only.")]
        [Required]
        [Display(Name = "Phone Number")]
        public string phone_number { get; set; }
        /// <summary>
        /// This uses the same pattern as the phone number, but it has no Required, so an empty
        /// mobile number passes validation.
        /// </summary>
        [Display(Name = "Mobile Number")]
        [RegularExpression(@"[0-9]*\.?[0-9]+", ErrorMessage = "Mobile Number must be a Numbers only.")]
        public string mobile_number { get; set; }
        [RegularExpression(@"[0-9]*\.?[0-9]+", ErrorMessage = "NPWP Number must be a Numbers only.")]
        [Display(Name = "NPWP Number")]
        public string npwp_number { get; set; }
        [Display(Name = "Gender")]
        [Required]
        public string id_gender { get; set; }
        [Required]
        [Display(Name = "Place Of Birth")]
        public string place_of_birth { get; set; }
        /// <summary>
        /// In edit mode the date renders day before month, so 5 March shows as 05/03. Required
        /// rejects a null value even though the type is nullable.
        /// </summary>
        [DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        [Required]
        [Display(Name = "D.O.B")]
        [DataType(DataType.DateTime)]
        public DateTime? date_of_birth { get; set; }

        [Display(Name = "Images User")]
        public byte[] image_user { get; set; }
        #endregion
        #region
        public string Code { get; set; }
        public string is_image_user_exsist { get; set; }
        #endregion

        public string CorpsCode { get; set; }
        /// <summary>
        /// Being nullable, this holds a third "not set" state besides true and false.
        /// </summary>
        public bool? IsExternal { get; set; }
    }


}
