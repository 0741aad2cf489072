/*
 * Form model for assigning a position, license category, license type and SOP type to an SOP. Each
 * choice arrives as a required id, paired with an optional display value under the same label that
 * holds the chosen name.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace PELDAREN.ViewModels
{
    public class SOPPositionViewModel
    {
        /// <summary>
        /// Not required, unlike the four selection ids.
        /// </summary>
        public string id_sop { get; set; }

        [Display(Name = "Position")]
        [Required]
        public string id_job { get; set; }

        [Display(Name = "Position")]
        public string job_name { get; set; }

        [Display(Name = "License Category")]
        [Required]
        public string id_license_category { get; set; }
        [Display(Name = "License Category")]
        public string license_category_value { get; set; }

        [Display(Name = "License Type")]
        [Required]
        public string id_license_type { get; set; }
        [Display(Name = "License Type")]
        public string license_type_value { get; set; }

        [Display(Name = "Sop Type")]
        [Required]
        public string id_sop_type { get; set; }
        [Display(Name = "Sop Type")]
        public string  sop_type_value { get; set; }
    }
}
