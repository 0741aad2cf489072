/*
 * Holds the aircraft-type section of an applicant form: owned and controlled counts, free-text
 * demand, planning and financial fields, and the issue and audit fields. The constructor only
 * defaults is_history to false.
 */
using System;
using System.Web;
using System.ComponentModel.DataAnnotations;

namespace PELDAREN.ViewModels
{
    public class aircraft_type
    {
        /// <summary>
        /// The two counts are non-nullable int, so a new instance reads 0 for both, unlike the
        /// nullable date and flag fields below.
        /// </summary>
        [Display(Name = "The number and type of owned ")]
        public int no_type_owned { get; set; }
        [Display(Name = "The number and type of controlled ")]
        public int no_type_controlled { get; set; }
        /// <summary>
        /// demand_estimates_target and demand_estimates, like plan_pproval and plan_approval, are
        /// separate properties with near-identical labels, and each binds only to a field of its
        /// exact name.
        /// </summary>
        [Display(Name = "Demand estimates and target market")]
        public string demand_estimates_target { get; set; }
        [Display(Name = "Plan and approval of routes and air craft")]
        public string plan_pproval { get; set; }
        [Display(Name = "Financial Statment")]
        public string financial_statment { get; set; }
        [Display(Name = "Demand Estimates and target market")]
        public string demand_estimates { get; set; }
        [Display(Name = "Plan and the approval of aircraft opperations")]
        public string plan_approval { get; set; }
        [Display(Name = "Financial Report")]
        public string financial_report { get; set; }

        /// <summary>
        /// With ApplyFormatInEditMode, edit inputs show issued_date as day, month, four-digit year,
        /// matching read-only display.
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

        /// <summary>
        /// is_active is left null here, so only is_history has a defined starting value.
        /// </summary>
        public aircraft_type()
        {
            this.is_history = false;
        }
    }
}
