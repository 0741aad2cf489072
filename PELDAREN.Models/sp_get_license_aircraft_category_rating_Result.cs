/*
 * Holds one category rating row linked to a license and a class rating, with an issued date,
 * history and active flags, and created and updated stamps.
 */
namespace PELDAREN.Models
{
    using System;
    
    public class sp_get_license_aircraft_category_rating_Result
    {
        public string id_trx_category_rating { get; set; }
        public string id_trx_license { get; set; }
        public string id_class_rating { get; set; }
        public Nullable<System.DateTime> issued_date { get; set; }
        /// <summary>
        /// Both flags are nullable bools, so a filter like == true also skips rows where the value
        /// is null.
        /// </summary>
        public Nullable<bool> is_history { get; set; }
        public Nullable<bool> is_active { get; set; }
        public string created_by { get; set; }
        public Nullable<System.DateTime> created_date { get; set; }
        public string updated_by { get; set; }
        public Nullable<System.DateTime> updated_date { get; set; }
    }
}
