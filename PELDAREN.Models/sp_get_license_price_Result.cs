/*
 * Holds one price entry with id_sop_type and id_sub_license, an amount, a unit and audit fields,
 * and only stores values.
 */
using System;

namespace PELDAREN.Models
{
    public class sp_get_license_price_Result
    {
        public string id_mst_lic_price { get; set; }
        public string id_sop_type { get; set; }
        public string id_sub_license { get; set; }
        /// <summary>
        /// This is a nullable decimal, so a missing price reads as null rather than 0.
        /// </summary>
        public Nullable<decimal> per_lic_price { get; set; }
        public Nullable<bool> is_active { get; set; }
        public string description { get; set; }
        public string lic_unit { get; set; }
        public string created_by { get; set; }
        public Nullable<System.DateTime> created_date { get; set; }
        public string updated_by { get; set; }
        public Nullable<System.DateTime> updated_date { get; set; }
    }
}
