/*
 * Holds one instrument rating entry linked to a license by id_mst_license. It carries nullable
 * check and expiry dates and audit fields, and has no behaviour, so any rule between the two dates
 * is applied elsewhere.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace PELDAREN.ViewModels
{
    public class MstLicInstrumentRatingViewModel
    {
        [Key]
        public string id_mst_lic_instrument_rating { get; set; }
        public string id_mst_license { get; set; }
        [Display(Name = "AirCraft or SIM")]
        public string id_air_sim_type { get; set; }
        public string air_sim_type { get; set; }
        /// <summary>
        /// Both Display and DisplayFormat apply to checked_date despite the blank line between
        /// them. ApplyFormatInEditMode makes edit fields use dd/MM/yyyy as well, so 5 March 2024
        /// shows as 05/03/2024.
        /// </summary>
        [Display(Name = "Check Date")]

        [DisplayFormat(DataFormatString = "{0:dd/MM/yyyy}", ApplyFormatInEditMode = true)]
        public DateTime? checked_date { get; set; }
        [Display(Name = "Valid Until")]

        [DisplayFormat(DataFormatString = "{0:dd/MM/yyyy}", ApplyFormatInEditMode = true)]
        public DateTime? expired_date { get; set; }
        public bool? is_active { get; set; }
        public string created_by { get; set; }
        [DataType(DataType.DateTime)]
        [DisplayFormat(DataFormatString = "{0:dd/MM/yyyy}", ApplyFormatInEditMode = true)]
        public DateTime? created_date { get; set; }
        public string updated_by { get; set; }
        [DisplayFormat(DataFormatString = "{0:dd/MM/yyyy}", ApplyFormatInEditMode = true)]
        [DataType(DataType.DateTime)]
        public DateTime? updated_date { get; set; }
    }
}
