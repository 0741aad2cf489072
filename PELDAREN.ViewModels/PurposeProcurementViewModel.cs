/*
 * Captures the purposes chosen for an aircraft procurement as separate yes/no flags, plus the
 * number of aircraft requested, an issue date, history and active flags and audit fields.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace PELDAREN.ViewModels
{
    public class PurposeProcurementViewModel
    {
        public string id_procurement { get; set; }
        [Display(Name = "Initial Eligibility AOC or OC")]
        public bool IEAOCorOC { get; set; }
        [Display(Name = "Replacement aircraft operated")]
        public bool RAO { get; set; }
        [Display(Name = "To reserve Air Transport Activity")]
        public bool TrATA { get; set; }
        [Display(Name = "Additional capity public transport")]
        public bool AcPT { get; set; }
        [Display(Name = "Regional Develotment Operations")]
        public bool RDO { get; set; }
        [Display(Name = "Sport activities Aerospace")]
        public bool SaA { get; set; }
        [Display(Name = "Education/Education Aviators")]
        public bool EeA { get; set; }
        [Display(Name = "Special Operation")]
        public bool SO { get; set; }
        [Display(Name = "Private")]
        public bool Private { get; set; }
        [Display(Name = "Govemment mission")]
        public bool GM { get; set; }
        [Display(Name = "The number and type of aircraft requeted")]
        public int no_aircraft_requested { get; set; }
        /// <summary>
        /// Renders as dd/MM/yyyy in both edit and display; nullable, so an unset date stays null.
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
    }
}
