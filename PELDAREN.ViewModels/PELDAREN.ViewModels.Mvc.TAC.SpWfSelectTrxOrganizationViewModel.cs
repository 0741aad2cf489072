/*
 * Holds one organization transaction row for a workflow selection list: registration, operation
 * and base details, payment and invoice data, a workflow status id and a form URL, with Display
 * labels for its columns.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace PELDAREN.ViewModels
{
    public class SpWfSelectTrxOrganizationViewModel
    {
        public string id_trx_org { get; set; }
        [Display(Name ="Registration Number")]
        public string reg_no { get; set; }
        [Display(Name = "Start Date")]
        public DateTime start_date { get; set; }
        [Display(Name = "Type of Operation")]
        public string type_of_operation { get; set; }
        [Display(Name="Aircraft Type Model")]
        public string aircraft_type_model { get; set; }
        [Display(Name="Main Base")]
        public string main_base { get; set; }
        [Display(Name="Payment Status")]
        public string payment_status { get; set; }
        [Display(Name = "Invoice Number")]
        public string invoice_number { get; set; }
        [Display(Name = "Expire Date")]
        public string expire_date { get; set; }

        public string id_wf_status { get; set; }
        public string url_form { get; set; }
    }
}
