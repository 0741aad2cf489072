/*
 * Links one organization record to one airline type lookup entry by string keys, with references
 * to both objects.
 */
namespace PELDAREN.Models
{
    using System;
    
    public class t_trx_organization_airline_type
    {
        public string id_trx_org_airline_type { get; set; }

        public string id_trx_org { get; set; }
        public string id_airline_type { get; set; }
        /// <summary>
        /// Both flags are plain bool, so a new instance starts with is_history and is_active false
        /// until set.
        /// </summary>
        public bool is_history { get; set; }
        public bool is_active { get; set; }
        public string created_by { get; set; }
        public Nullable<System.DateTime> created_date { get; set; }
        public string updated_by { get; set; }
        public Nullable<System.DateTime> updated_date { get; set; }
    
        public virtual t_mst_lookup t_mst_lookup { get; set; }
        public virtual t_trx_organization t_trx_organization { get; set; }
    }
}
