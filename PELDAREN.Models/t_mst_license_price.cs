/*
 * Keeps a per-license price beside an old price, and a sub-license id beside an old one, with an
 * active flag, a unit and audit stamps. It is properties only, with no logic.
 */
using System;

namespace PELDAREN.Models
{
    public class t_mst_license_price
    {
        public string id_mst_lic_price { get; set; }
        public string id_sop_type { get; set; }
        public string id_sub_license { get; set; }
        public string id_sub_license_old { get; set; }
        /// <summary>
        /// Each current/old pair is independent, so setting a new price never copies the previous
        /// one into per_lic_price_old.
        /// </summary>
        public Nullable<decimal> per_lic_price { get; set; }
        public Nullable<decimal> per_lic_price_old { get; set; }
        public Nullable<bool> is_active { get; set; }
        public string description { get; set; }
        public string lic_unit { get; set; }
        public string created_by { get; set; }
        public Nullable<System.DateTime> created_date { get; set; }
        public string updated_by { get; set; }
        public Nullable<System.DateTime> updated_date { get; set; }
    }
}
