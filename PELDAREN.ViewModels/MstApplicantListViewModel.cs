/*
 * Flat row model for an applicant listing, carrying identity, birth details, contact data, photo
 * bytes and job progress, with display labels for each column.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace PELDAREN.ViewModels
{
    public class MstApplicantListViewModel
    {
        [Display(Name = "ID")]
        public string id_applicant { get; set; }
        [Display(Name = "NIK")]
        public string applicant_nik { get; set; }
        [Display(Name = "Full Name")]
        public string fullname { get; set; }

        [Display(Name = "Type Rating Name")]
        public string type_rating_name { get; set; }

        /// <summary>
        /// The birth date appears three times: this annotated string, a text field and a nullable
        /// DateTime. Nothing here keeps them in step, so whoever fills the model must set each one
        /// it uses.
        /// </summary>
        [DataType(DataType.DateTime)]
        [Display(Name = "Birth Of Date")]
        [DisplayFormat(DataFormatString = "{0:dd/MM/yyyy}", ApplyFormatInEditMode = true)]
        public string date_of_birth { get; set; }
        public string date_of_birth_text { get; set; }
        public DateTime? date_of_birth_datetime { get; set; }
        [Display(Name = "Place Of Birth")]
        public string place_of_birth { get; set; }
        [Display(Name = "Email")]
        public string email { get; set; }
        /// <summary>
        /// The blank line does not detach IsNumeric; it still applies to phone_number.
        /// </summary>
        [IsNumeric("Data must be numeric")]

        [Display(Name = "Phone Number")]
        public string phone_number { get; set; }
        [Display(Name = "Photo")]
        public byte[] photo_file { get; set; }

        public string id_job { get; set; }
        public int total_unfinish_technical_data { get; set; }
        public bool? is_active { get; set; }
    }
}
