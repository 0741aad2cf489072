/*
 * Carries an applicant's personal, identity, address and contact details for a form, together with
 * the rules that data-annotation validation applies to them. Display names label the fields,
 * Required marks the values that must be non-empty, and patterns and lengths narrow the format of
 * several inputs. The nested Applicant and the active and audit fields at the end carry no
 * attributes of their own.
 */
using PELDAREN.Models;
using System;
using System.ComponentModel.DataAnnotations;

namespace PELDAREN.ViewModels
{
    public class MstApplicantFormViewModel
    {
        [Display(Name = "ID")]
        public string id_applicant { get; set; }

        [Display(Name = "Organization Type")]
        public string id_org_type { get; set; }

        [Display(Name = "Organization")]
        [Required]
        public string id_org { get; set; }

        [Display(Name = "Employee No.")]
        [Required]
        public string applicant_nik { get; set; }

        [Display(Name = "Emp No.")]
        public string emp_no { get; set; }

        [Required]
        [Display(Name = "Position")]
        public string id_job { get; set; }

        [Display(Name = "Full Name")]
        [Required]
        public string fullname { get; set; }

        [Display(Name = "Gender")]
        [Required]
        public string id_gender { get; set; }

        [Display(Name = "Place Of Birth")]
        [Required]
        public string place_of_birth { get; set; }

        /// <summary>
        /// Because ApplyFormatInEditMode is set, edit fields also show the date in day/month/year
        /// order, not only read-only displays.
        /// </summary>
        [Display(Name = "Birth Date")]
        [Required]
        [DataType(DataType.DateTime)]
        [DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime? birth_date { get; set; }

        [Required]
        [Display(Name = "Identity Type")]
        public string id_identity_type { get; set; }

        /// <summary>
        /// The pattern is anchored, so the whole value may hold only letters, digits and
        /// underscores, up to 16 characters: "AB12_34" passes and "AB-12" fails. An empty value
        /// passes the pattern but is stopped by Required.
        /// </summary>
        [Required]
        [Display(Name = "Identity Number")]
        [RegularExpression(@"^[a-zA-Z0-9_]*$", ErrorMessage = "Identity Number should comprise only of alpha and numbers.")]
        [StringLength(16, ErrorMessage = "Maximum 16 characters")]
        public string identity_number { get; set; }

        [Display(Name = "Nationality")]
        [Required]
        public string id_nationality { get; set; }

        /// <summary>
        /// The region fields from province down to village are optional, unlike the street address
        /// further below.
        /// </summary>
        [Display(Name = "Province")]
        public string id_state { get; set; }

        [Display(Name = "District")]
        public string id_district { get; set; }

        [Display(Name = "Sub District")]
        public string id_subdist { get; set; }

        [Display(Name = "Village")]
        public string id_village { get; set; }

        [Display(Name = "Hair Color")]
        [Required]
        public string id_hair_color { get; set; }

        [Display(Name = "Eye Color")]
        [Required]
        public string id_eyes_color { get; set; }

        /// <summary>
        /// The attribute must match the whole value: digits with at most one decimal point, so
        /// "170" and "1.5" match while "1,5" does not.
        /// </summary>
        [Required]
        [RegularExpression(@"[0-9]*\.?[0-9]+", ErrorMessage = "Height must be a Numbers only.")]
        [Display(Name = "Height")]
        public Nullable<int> height { get; set; }

        [Display(Name = "Weight")]
        [RegularExpression(@"[0-9]*\.?[0-9]+", ErrorMessage = "Weight must be a Numbers only.")]
        [Required] 
        public Nullable<int> weight { get; set; }

        [Required]
        [Display(Name = "Address")]
        public string address { get; set; }

        /// <summary>
        /// RT and RW are optional, so empty values skip the pattern check, while any other text
        /// must be digits with at most one decimal point.
        /// </summary>
        [Display(Name = "RT.")]
        [RegularExpression(@"[0-9]*\.?[0-9]+", ErrorMessage = "RT must be a Numbers only.")]
        public string address_rt { get; set; }

        [Display(Name = "RW.")]
        [RegularExpression(@"[0-9]*\.?[0-9]+", ErrorMessage = "RW must be a Numbers only.")]
        public string address_rw { get; set; }

        [Display(Name = "Phone Number")]
        [RegularExpression(@"[0-9]*\.?[0-9]+", ErrorMessage = "Phone Number must be a Numbers only.")]
        [Required]
        public string phone_number { get; set; }

        [Required]
        [Display(Name = "Email Address")]
        public string email_address { get; set; }

        [Display(Name = "Radio Telephone Number")]
        [RegularExpression(@"[0-9]*\.?[0-9]+", ErrorMessage = "Radio Telephone Number must be a Numbers only.")]
        public string radio_phone_number { get; set; }

        [Display(Name = "NPWP")]
        public string npwp_number { get; set; }

        /// <summary>
        /// MinLength 5 together with StringLength 5 demands exactly five characters, so "12345"
        /// passes while "1234" and "123456" fail.
        /// </summary>
        [MinLength(5, ErrorMessage = "Minimum 5 characters")]
        [Display(Name = "Pos Code")]
        [StringLength(5, ErrorMessage = "Maximum 5 characters")]
        [Required]
        [RegularExpression(@"[0-9]*\.?[0-9]+", ErrorMessage = "Pos Code must be a Numbers only.")]
        public string pos_code { get; set; }

        [Display(Name ="Photo")]
        public byte[] photo_file { get; set; }

        /// <summary>
        /// Applicant is a separate view model kept alongside the flat form fields, and nothing in
        /// this class copies values between them.
        /// </summary>
        public MstApplicantViewModel Applicant { get; set; }
        public bool? is_active { get; set; }
        public string created_by { get; set; }
        public DateTime? created_date { get; set; }
        public string updated_by { get; set; }
        public DateTime? updated_date { get; set; }
    }
}
