/*
 * Holds one sidebar lookup row with display text, an order value and a count. The numeric fields
 * are nullable, so sorting or summing them needs a rule for null.
 */
using System;

namespace PELDAREN.Models
{
    public class sp_get_lookup_sidebar_Result
    {
        public string id_wf_value { get; set; }
        public string lookup_value { get; set; }
        public Nullable<int> order_data { get; set; }
        public Nullable<int> count_data { get; set; }
        public string id_lookup { get; set; }
        public Nullable<bool> is_last_update { get; set; }
    }
}
