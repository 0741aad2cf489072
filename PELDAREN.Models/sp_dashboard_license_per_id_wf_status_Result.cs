/*
 * Holds one row of a lookup value and its nullable integer total.
 */
namespace PELDAREN.Models
{
    using System;
    
    public class sp_dashboard_license_per_id_wf_status_Result
    {
        public string lookup_value { get; set; }
        public Nullable<int> total { get; set; }
    }
}
