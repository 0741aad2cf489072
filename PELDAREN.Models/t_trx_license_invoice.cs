/*
 * An invoice header with billing code, invoice number, paid flag and total. It has no navigation
 * properties, and detail rows in t_trx_license_invoice_dtl refer to it only by the string
 * id_trx_lic_invoice.
 */
namespace PELDAREN.Models
{
    using System;
    
    public partial class t_trx_license_invoice
    {
        public string id_trx_lic_invoice { get; set; }
        public string billing_code { get; set; }
        /// <summary>
        /// A byte holds 0 to 255, so (byte)(255 + 1) wraps to 0 in an unchecked context.
        /// </summary>
        public Nullable<byte> billing_code_count { get; set; }
        public string billing_form_url { get; set; }
        public string invoice_no { get; set; }
        public Nullable<bool> is_paid { get; set; }
        public string pic_name { get; set; }
        public Nullable<decimal> total_price { get; set; }
        public Nullable<bool> is_active { get; set; }
        public string created_by { get; set; }
        public Nullable<System.DateTime> created_date { get; set; }
        public string updated_by { get; set; }
        public Nullable<System.DateTime> updated_date { get; set; }
    }
}
