/*
 * Holds a registered user's profile while it is reviewed for approval: contact and address
 * details, an optional role, uploaded identity and assignment documents, and approval flags.
 * Documents arrive as byte arrays, and matching FileContentResult properties can carry content
 * ready to return from an MVC action. Display attributes label fields in views, while the postal
 * code pattern and date format shape validation and editing during binding.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Web.Mvc;
using System.ComponentModel.DataAnnotations.Schema;

namespace PELDAREN.ViewModels
{
    public class UserApprovalViewModel
    {
        public string Id { get; set; }

        [Display(Name = "Organization Type")]
        public string org_type { get; set; }

        /// <summary>
        /// A value type, so it is never null, whereas id_role may be left null.
        /// </summary>
        public Guid id_login { get; set; }

        public string id_reg { get; set; }

        [Display(Name = "Role")]
        public Guid? id_role { get; set; }

        [Display(Name = "Organization Name")]
        public string id_org { get; set; }
        public string id_org_other_value { get; set; }

        [Display(Name = "Full Name")]
        public string full_name { get; set; }

        [Display(Name = "Username")]
        public string username { get; set; }

        [Display(Name = "Email")]
        public string email { get; set; }

        [Display(Name = "Employee Number")]
        public string employee_number { get; set; }

        [Display(Name = "Phone Number")]
        public string phone_number { get; set; }

        [Display(Name = "Extension Number")]
        public string extension_number { get; set; }

        [Display(Name = "Mobile Number")]
        public string mobile_number { get; set; }

        [Display(Name = "Fax Number")]
        public string fax_number { get; set; }

        [Display(Name = "NPWP Number")]
        public string npwp_number { get; set; }

        [Display(Name = "Gender")]
        public string id_gender { get; set; }

        [Display(Name = "Place Of Birth")]
        public string place_of_birth { get; set; }

        [DataType(DataType.DateTime)]
        [Display(Name = "D.O.B")]
        [DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public System.DateTime? date_of_birth { get; set; }

        /// <summary>
        /// Free text kept apart from date_of_birth, with no conversion between the two here.
        /// </summary>
        public string date_of_birth_text { get; set; }

        [Display(Name = "Nationality")]
        public string id_nationality { get; set; }

        [Display(Name = "Province")]
        public string id_state { get; set; }

        [Display(Name = "District")]
        public string id_district { get; set; }

        [Display(Name = "Sub District")]
        public string id_subdist { get; set; }

        [Display(Name = "Village")]
        public string id_village { get; set; }

        [Display(Name = "Address")]
        public string address { get; set; }

        [Display(Name = "RT")]
        public string address_rt { get; set; }

        [Display(Name = "RW")]
        public string address_rw { get; set; }

        /// <summary>
        /// Accepts exactly five digits, optionally followed by a hyphen and four more: "12345" and
        /// "12345-6789" pass, while "1234" fails. Null or empty values pass, since the pattern
        /// check skips them and no Required attribute is set.
        /// </summary>
        [Display(Name = "Pos Code")]
        [DataType(DataType.PostalCode)]
        [RegularExpression(@"^\d{5}(-\d{4})?$", ErrorMessage = "Postal Code Invalid.")]
        public string pos_code { get; set; }

        [Display(Name = "Images User")]
        public byte[] image_user { get; set; }

        [Display(Name = "ID Card Number")]
        public string id_card_number { get; set; }
        public byte[] id_card_number_file { get; set; }

        [Display(Name = "Leter Of Assignment")]
        public string letter_of_assignment { get; set; }
        public byte[] letter_of_assignment_file { get; set; }

        /// <summary>
        /// These carry content plus content type and are filled independently of the byte array
        /// fields above.
        /// </summary>
        public FileContentResult id_card_number_fileresult { get; set; }
        public FileContentResult letter_of_assignment_fileresult { get; set; }

        /// <summary>
        /// Plain bools default to false, so an unbound flag reads as not set.
        /// </summary>
        public bool is_approved { get; set; }
        public bool EmailConfirmed { get; set; }

        public bool is_revised { get; set; }

        public string Code { get; set; }

        public DateTime? created_date { get; set; }
        public string Password { get; set; }
    }
}
