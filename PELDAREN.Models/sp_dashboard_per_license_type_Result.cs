/*
 * Holds one grouped row: a lookup id, its display value, and a nullable integer total.
 */
namespace PELDAREN.Models
{
    using System;
    
    public class sp_dashboard_per_license_type_Result
    {
        public string id_lookup { get; set; }
        public string lookup_value { get; set; }
        public Nullable<int> total { get; set; }
    }
}
