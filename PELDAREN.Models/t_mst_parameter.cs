/*
 * Holds one parameter as a string key, a string value and a description, with an active flag and
 * audit stamps, so callers must parse any typed meaning themselves.
 */
namespace PELDAREN.Models
{
    using System;
    
    public class t_mst_parameter
    {
        public string id_parameter { get; set; }
        public string param_value { get; set; }
        public string param_description { get; set; }
        public Nullable<bool> is_active { get; set; }
        public string created_by { get; set; }
        public Nullable<System.DateTime> created_date { get; set; }
        public string updated_by { get; set; }
        public Nullable<System.DateTime> updated_date { get; set; }
    }
}
