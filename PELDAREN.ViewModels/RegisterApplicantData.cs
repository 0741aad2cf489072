/*
 * Holds the applicant registration data shown on a form, and bundles it with aircraft type and
 * aircraft data objects in one wrapper model. The only behaviour is RegisterApplicantData's
 * constructor setting is_history to false.
 */
using System;
using System.ComponentModel.DataAnnotations;
namespace PELDAREN.ViewModels
{
    public class ApplicantDataViewModel
    {
        /// <summary>
        /// The wrapper has no constructor, so all three members start null until assigned.
        /// </summary>
        public RegisterApplicantData RegisterApplicantData { get; set; }
        public aircraft_type Aircraft_type { get; set; }
        public aircraft_data aircraft_data { get; set; }
    }
    public class RegisterApplicantData
    {
        [Display(Name = "NO")]
        public int siuaun_no { get; set; }

        [Display(Name = "Date Siuaun")]
        public Nullable<System.DateTime> date_siuaun { get; set; }

        [Display(Name = "NO")]
        public int aoc_no { get; set; }

        [Display(Name = "Date Aoc")]
        public Nullable<System.DateTime> date_aoc { get; set; }
        /// <summary>
        /// Because ApplyFormatInEditMode is true, edit fields show issued_date in the same day,
        /// month, four-digit year text as read-only display.
        /// </summary>
        [DataType(DataType.DateTime)]
        [DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public Nullable<System.DateTime> issued_date { get; set; }
        public Nullable<bool> is_history { get; set; }
        public Nullable<bool> is_active { get; set; }
        public string created_by { get; set; }
        public Nullable<System.DateTime> created_date { get; set; }
        public string updated_by { get; set; }
        public Nullable<System.DateTime> updated_date { get; set; }
        [Display(Name = "Description")]
        public string description { get; set; }

        /// <summary>
        /// A new record starts as not historical, while is_active is left null until a caller sets
        /// it.
        /// </summary>
        public RegisterApplicantData()
        {
            this.is_history = false;
        }
    }

}
