/*
 * Holds one checkout row: license and type ids, applicant name, description, workflow name,
 * application id and a nullable per-license price.
 */
namespace PELDAREN.Models
{
    using System;
    
    public class sp_get_checkout_list_Result
    {
        public string id_trx_license { get; set; }
        public string fullname { get; set; }
        public string id_license_type { get; set; }
        public string description { get; set; }
        /// <summary>
        /// A null price must be handled before summing, for example with GetValueOrDefault().
        /// </summary>
        public Nullable<decimal> per_lic_price { get; set; }
        public string id_sop_type { get; set; }
        public string wf_name { get; set; }
        public string id_application { get; set; }
    }
}
