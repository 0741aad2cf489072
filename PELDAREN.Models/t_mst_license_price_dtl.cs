/*
 * Holds one named price line under a price id, with a per-license amount, a simponi_code string, a
 * nullable active flag and audit fields.
 */
namespace PELDAREN.Models
{
    using System;
    
    public partial class t_mst_license_price_dtl
    {
        public string id_mst_lic_price_dtl { get; set; }
        public string id_mst_lic_price { get; set; }
        public string price_name { get; set; }
        /// <summary>
        /// A nullable decimal, so null means no amount is set, which is different from zero.
        /// </summary>
        public Nullable<decimal> per_lic_price { get; set; }
        public string simponi_code { get; set; }
        public Nullable<bool> is_active { get; set; }
        public string created_by { get; set; }
        public Nullable<System.DateTime> created_date { get; set; }
        public string updated_by { get; set; }
        public Nullable<System.DateTime> updated_date { get; set; }
    }
}
