/*
 * Carries a user's registration or profile data between MVC views and controllers, with
 * data-annotation attributes supplying both the labels and the model-validation rules. Validation
 * attributes sit only on fields above IsActive. Thirteen fields are Required, and the numeric
 * fields share one whole-value pattern. File contents are held in three byte arrays, and two of
 * them have FileContentResult companions for sending them back out. RoleMappingModels starts as an
 * empty list.
 */
namespace PELDAREN.ViewModels
{
    using PELDAREN.Models;

    using System;
    using System.Web;

    using System.ComponentModel.DataAnnotations;
    using System.Web.Mvc;

    /// <summary>
    /// Registration and profile form; org, contact, identity, birth and address fields are
    /// required.
    /// </summary>
    public class UserViewModel
    {
        public string Id { get; set; }

        [Display(Name = "User Type")]
        public string id_user_type { get; set; }

        [Display(Name = "Organization Type")]
        [Required]
        public string org_type { get; set; }

        public string org_type_value { get; set; }

        /// <summary>
        /// A non-nullable Guid. When the posted form has no value for it, it keeps Guid.Empty
        /// rather than null, so a null check cannot detect an unset login.
        /// </summary>
        public System.Guid id_login { get; set; }

        public string id_reg { get; set; }

        /// <summary>
        /// Nullable, unlike id_login, so a user without a role holds null; it has no Required, so
        /// that still validates.
        /// </summary>
        [Display(Name = "Role")]
        public Nullable<System.Guid> id_role { get; set; }

        [Display(Name = "Organization Name")]
        [Required]
        public string id_org { get; set; }

        public string id_org_value { get; set; }

        public string id_org_other_value { get; set; }

        [Display(Name = "Full Name")]
        [Required]
        public string full_name { get; set; }

        [Display(Name = "Username")]
        [Required]
        public string username { get; set; }

        /// <summary>
        /// No Required here, so a post that leaves the password blank still passes model
        /// validation.
        /// </summary>
        [Display(Name = "Password")]
        public string password { get; set; }

        /// <summary>
        /// EmailAddress lets a null value through, so Required is what rejects a missing email.
        /// </summary>
        [EmailAddress]
        [Required]
        public string email { get; set; }

        [Display(Name = "Employee Number")]
        public string employee_number { get; set; }

        /// <summary>
        /// The pattern must match the whole value: digits, then at most one dot, then at least one
        /// digit. So "0215551234" and "12.5" pass, while "12 34", "12-34" and "5." fail.
        /// RegularExpression skips null and empty values, so only Required rejects a blank.
        /// </summary>
        [Display(Name = "Phone Number")]
        [RegularExpression("[0-9]*\\.?[0-9]+", ErrorMessage = "Phone Number must be a Numbers only.")]
        [Required]
        public string phone_number { get; set; }

        /// <summary>
        /// Same rule as phone_number, so a value with one decimal point such as "12.5" is accepted
        /// here too.
        /// </summary>
        [RegularExpression("[0-9]*\\.?[0-9]+", ErrorMessage = "Mobile Number must be a Numbers only.")]
        [Required]
        [Display(Name = "Mobile Number")]
        public string mobile_number { get; set; }

        /// <summary>
        /// Optional: an empty fax value skips the pattern check and binds as null.
        /// </summary>
        [RegularExpression("[0-9]*\\.?[0-9]+", ErrorMessage = "Fax Number must be a Numbers only.")]
        [Display(Name = "Fax Number")]
        public string fax_number { get; set; }

        [Display(Name = "NPWP Number")]
        [RegularExpression("[0-9]*\\.?[0-9]+", ErrorMessage = "NPWP Number must be a Numbers only.")]
        public string npwp_number { get; set; }

        [Display(Name = "Extension Number")]
        [RegularExpression("[0-9]*\\.?[0-9]+", ErrorMessage = "Extension Number must be a Numbers only.")]
        public string extension_number { get; set; }

        [Required]
        [Display(Name = "Gender")]
        public string id_gender { get; set; }

        [Required]
        [Display(Name = "Place Of Birth")]
        public string place_of_birth { get; set; }

        /// <summary>
        /// Nullable so a missing date reaches Required as null instead of failing binding silently.
        /// </summary>
        [DataType(DataType.DateTime)]
        [DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        [Required]
        [Display(Name = "D.O.B")]
        public DateTime? date_of_birth { get; set; }
         
        [Display(Name = "Nationality")]
        [Required]
        public string id_nationality { get; set; }

        /// <summary>
        /// The four region ids are optional even though address is Required, so an address
        /// validates with no province, district, sub-district or village chosen.
        /// </summary>
        [Display(Name = "Province")]
        public string id_state { get; set; }

        [Display(Name = "District")]
        public string id_district { get; set; }

        [Display(Name = "Sub Disctrict")]
        public string id_subdist { get; set; }

        [Display(Name = "Village")]
        public string id_village { get; set; }

        [Display(Name = "Address")]
        [Required]
        public string address { get; set; }

        /// <summary>
        /// RT and RW use the numeric pattern but have no length limit, unlike pos_code below.
        /// </summary>
        [Display(Name = "RT")]
        [RegularExpression("[0-9]*\\.?[0-9]+", ErrorMessage = "RT must be a Numbers only.")]
        public string address_rt { get; set; }

        [Display(Name = "RW")]
        [RegularExpression("[0-9]*\\.?[0-9]+", ErrorMessage = "RW must be a Numbers only.")]
        public string address_rw { get; set; }

        /// <summary>
        /// MinLength and StringLength together force exactly five characters, so "1234" and
        /// "123456" both fail.
        /// </summary>
        [RegularExpression("[0-9]*\\.?[0-9]+", ErrorMessage = "Pos Code must be a Numbers only.")]
        [MinLength(5, ErrorMessage = "Minimum 5 characters")]
        [StringLength(5, ErrorMessage = "Maximum 5 characters")]
        [Display(Name = "Pos Code")]
        [Required]
        public string pos_code { get; set; }

        /// <summary>
        /// Unlike the two document files below, the picture bytes have no FileContentResult
        /// companion.
        /// </summary>
        [Display(Name = "Images User")]
        public byte[] image_user { get; set; }

        [Display(Name = "ID Card Number")]
        public string id_card_number { get; set; }

        /// <summary>
        /// Raw uploaded bytes; the matching FileContentResult below carries them back to a view.
        /// </summary>
        public byte[] id_card_number_file { get; set; }

        [Display(Name = "Leter Of Assignment")]
        public string letter_of_assignment { get; set; }

        public byte[] letter_of_assignment_file { get; set; }

        /// <summary>
        /// Ready-made MVC results that hold file bytes with a content type, so a view or action can
        /// hand the stored documents back out.
        /// </summary>
        public FileContentResult id_card_number_fileresult { get; set; }

        public FileContentResult letter_of_assignment_fileresult { get; set; }

        /// <summary>
        /// is_approved, EmailConfirmed and is_revised are plain bools, so a post that omits them
        /// leaves them false.
        /// </summary>
        public bool is_approved { get; set; }

        public bool EmailConfirmed { get; set; }

        public bool is_revised { get; set; }

        public string Code { get; set; }

        /// <summary>
        /// Existence flags are strings, not bools.
        /// </summary>
        public string is_image_user_exsist { get; set; }
        public string is_id_card_file_exsist { get; set; }
        public string is_letter_file_exsist { get; set; }
        /// <summary>
        /// From here on no property has a validation or Display attribute, so these properties show
        /// under their own names and never make ModelState invalid.
        /// </summary>
        public bool IsActive { get; set; }
        public bool isSA { get; set; }
        /// <summary>
        /// A nullable bool, so it has three states and null is distinct from false; IsDophiodho,
        /// istaspens and stapen below work the same way.
        /// </summary>
        public bool? isExternal { get; set; }
        public string Nrp { get; set; }
        public string Rank { get; set; }
        public string CorpsCode { get; set; }
        public string Position { get; set; }
        public string Status { get; set; }
        public string StatusCurrent { get; set; }
        public string StatusName { get; set; }
        public string Agency { get; set; }
        public string AgencyCode { get; set; }
        public string OrganizationName { get; set; }
        public string titleDepan { get; set; }
        public string titleBelakang { get; set; }
        public string BirthPlace { get; set; }
        /// <summary>
        /// BirthDate has no DisplayFormat, unlike date_of_birth above, and BirthDateVw holds a date
        /// as a string.
        /// </summary>
        public DateTime? BirthDate { get; set; }
        public string BirthDateVw { get; set; }
        public string Gender { get; set; }
        public string Education { get; set; }
        public string Religion { get; set; }
        public string ReligionName { get; set; }
        public string MaritalStatus { get; set; }
        public string MaritalStatusName { get; set; }
        public bool? IsDophiodho { get; set; }
        public bool? istaspens { get; set; }
        public bool? stapen { get; set; }
        public string ProvidersCode { get; set; }
        public string ProvidersName { get; set; }
        public string SatkerCode { get; set; }
        public string SatkerName { get; set; }
        public string SatkerParentCode { get; set; }
        public string SatkerParentName { get; set; }
        public string HomeAddress { get; set; }
        public string HomeTelp { get; set; }
        public string HomeCity { get; set; }
        public string HomeProvince { get; set; }
        public string HomeCounty { get; set; }
        public string HomeDorp { get; set; }
        public string HomeVillage { get; set; }
        public string HomeZipCode { get; set; }
        public string OfficeAddress { get; set; }
        public string OfficeTelp { get; set; }
        public string OfficeProvince { get; set; }
        public string OfficeCounty { get; set; }
        public string OfficeDorp { get; set; }
        public string OfficeVillage { get; set; }
        public string OfficeZipCode { get; set; }
        public string Npwp { get; set; }
        public string NamaBank { get; set; }
        public string NoRekBank { get; set; }
        /// <summary>
        /// Both dates are nullable, so a missing value stays null instead of becoming
        /// DateTime.MinValue.
        /// </summary>
        public DateTime? TglPengangkatan { get; set; }
        public DateTime? TglPensiun { get; set; }
        /// <summary>
        /// Initialised to an empty list, so code can add to or enumerate it on a new instance
        /// without a null check; assigning null later removes that guarantee.
        /// </summary>
        public System.Collections.Generic.List<RoleMappingModel> RoleMappingModels { get; set; } = new System.Collections.Generic.List<RoleMappingModel>();
    }
}
