/*
 * Holds one workflow activity record: identifiers, a form address, descriptive text, a process
 * name and an optional decimal value.
 */
namespace PELDAREN.Models
{
    using System;
    
    public class t_mst_wf_activity
    {
        public string id_wf_activity { get; set; }
        public string id_sop_type { get; set; }
        public string form_url { get; set; }
        public string description { get; set; }
        public string wf_process_name { get; set; }
        public Nullable<decimal> sla_in_hour { get; set; }
    }
}
