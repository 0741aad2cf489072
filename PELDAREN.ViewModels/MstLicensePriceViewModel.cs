/*
 * Holds one license price entry as plain properties, with two constructors for empty or partly
 * filled creation.
 */
using System;
using PELDAREN.Models;

namespace PELDAREN.ViewModels
{
    public class MstLicensePriceViewModel
    {
        public string id_mst_lic_price { get; set; }
        public string id_sop_type { get; set; }
        public string id_sub_license { get; set; }
        public string price_name { get; set; }
        public string description { get; set; }
        public Nullable<decimal> per_lic_price { get; set; }
        /// <summary>
        /// Unlike the nullable decimal per_lic_price, amount is a non-nullable double, so it reads
        /// 0 when unset rather than null.
        /// </summary>
        public double amount { get; set; }
        public Nullable<bool> is_active { get; set; }
        public string created_by { get; set; }
        public Nullable<System.DateTime> created_date { get; set; }
        public string updated_by { get; set; }
        public Nullable<System.DateTime> updated_date { get; set; }

        /// <summary>
        /// Declaring the four-argument constructor removes the implicit parameterless one, so this
        /// keeps new MstLicensePriceViewModel() and object initializers working.
        /// </summary>
        public MstLicensePriceViewModel()
        {

        }

        /// <summary>
        /// Fills only id, name, description and amount; per_lic_price, is_active and the audit
        /// fields keep their defaults, all null.
        /// </summary>
        public MstLicensePriceViewModel(string Id, string name, string desc, double nominal)
        {
            id_mst_lic_price = Id;
            price_name = name;
            description = desc;
            amount = nominal;
        }
    }
}
