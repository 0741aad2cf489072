/*
 * Has the same property names and types as sp_get_checkout_list_Result, but it is a separate type,
 * so rows must be copied field by field to move between them.
 */
namespace PELDAREN.Models
{
    using System;
    
    public class sp_get_checkout_list_wf_Result
    {
        public string id_trx_license { get; set; }
        public string fullname { get; set; }
        public string id_license_type { get; set; }
        public string description { get; set; }
        public Nullable<decimal> per_lic_price { get; set; }
        public string id_sop_type { get; set; }
        public string wf_name { get; set; }
        public string id_application { get; set; }
    }
}
