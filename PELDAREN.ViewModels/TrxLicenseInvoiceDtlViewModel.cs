/*
 * Holds one line of a license invoice. It links to its invoice by id_trx_lic_invoice and to a
 * price entry by id_mst_lic_price, and gives labels for the applicant, codes, price, volume and
 * unit.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace PELDAREN.ViewModels
{
    public class TrxLicenseInvoiceDtlViewModel
    {
        public string id_trx_lic_invoice_dtl { get; set; }
        public string id_trx_lic_invoice { get; set; }
        public string id_mst_lic_price { get; set; }
        [Display(Name = "Applicant Name")]
        public string nm_applicant { get; set; }
        [Display(Name = "Simponi Code")]
        public string simponi_code { get; set; }
        [Display(Name = "PNBP Price")]
        public decimal? pnbp_price { get; set; }
        public string pnbp_price_string { get; set; }
        [Display(Name = "Volume")]
        public byte? volume { get; set; }
        [Display(Name = "License Unit")]
        public string lic_unit { get; set; }
        public bool? is_active { get; set; }
        public string created_by { get; set; }
        public DateTime? created_date { get; set; }
        public string updated_by { get; set; }
        public DateTime? updated_date { get; set; }
    }
}
