/*
 * Holds one row pairing a text label with a nullable integer total.
 */
namespace PELDAREN.Models
{
    using System;
    
    public class sp_dashboard_license_by_year_Result
    {
        public string bulan { get; set; }
        public Nullable<int> total { get; set; }
    }
}
