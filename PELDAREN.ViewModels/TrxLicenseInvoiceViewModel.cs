/*
 * Holds a license invoice header with number, total, billing code details, PIC name, expiry, paid
 * and code flags, and audit fields. Detail lines refer back to it through id_trx_lic_invoice. The
 * total and the expiry appear both typed and as text, and nothing here keeps each pair in step.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace PELDAREN.ViewModels
{
    public class TrxLicenseInvoiceViewModel
    {
        public string id_trx_lic_invoice { get; set; }
        [Display(Name = "Invoice No.")]
        public string invoice_no { get; set; }
        [Display(Name = "Total Price")]
        public decimal? total_price { get; set; }
        public string total_price_string { get; set; }
        [Display(Name = "Billing Code")]
        public string billing_code { get; set; }
        /// <summary>
        /// As a byte?, billing_code_count holds at most 255.
        /// </summary>
        public byte? billing_code_count { get; set; }
        public string billing_form_url { get; set; }
        [Display(Name = "PIC Name")]
        public string pic_name { get; set; }
        /// <summary>
        /// This format shows time as well as date. ApplyFormatInEditMode applies it in edit fields
        /// too.
        /// </summary>
        [Display(Name = "Expired Date")]
        [DisplayFormat(DataFormatString = "{0:dd/MM/yyyy hh:mm}", ApplyFormatInEditMode = true)]
        [DataType(DataType.DateTime)]
        public DateTime? expired_date { get; set; }
        public string expired_date_string { get; set; }
        public string Url { get; set; }
        [Display(Name = "Status Paid")]
        public bool? is_paid { get; set; }
        public bool? is_getcode { get; set; }
        public bool? is_active { get; set; }
        public string created_by { get; set; }
        public DateTime? created_date { get; set; }
        public string updated_by { get; set; }
        public DateTime? updated_date { get; set; }
    }
}
