/*
 * One priced line of an invoice, linked to a licence through t_trx_license and to a price entry by
 * id_mst_lic_price. It carries the unit, applicant name, price, code and volume.
 */
namespace PELDAREN.Models
{
    using System;
    using System.Collections.Generic;
    
    public partial class t_trx_license_invoice_dtl
    {
        public string id_trx_lic_invoice_dtl { get; set; }
        public string id_mst_lic_price { get; set; }
        /// <summary>
        /// A plain string with no navigation property, so the invoice header is loaded by a
        /// separate query on this id.
        /// </summary>
        public string id_trx_lic_invoice { get; set; }
        public string id_trx_license { get; set; }
        public string lic_unit { get; set; }
        public string nm_applicant { get; set; }
        public Nullable<decimal> pnbp_price { get; set; }
        public string simponi_code { get; set; }
        public Nullable<int> volume { get; set; }
        public Nullable<bool> is_active { get; set; }
        public string created_by { get; set; }
        public Nullable<System.DateTime> created_date { get; set; }
        public string updated_by { get; set; }
        public Nullable<System.DateTime> updated_date { get; set; }
    
        public virtual t_trx_license t_trx_license { get; set; }
    }
}
