/*
 * An initial certification entry for an organisation, with an airline type id, main base, proposed
 * start date and type of operation, linked to the organisation and to one lookup row. It has no
 * is_history column, unlike t_trx_organization_management.
 */
namespace PELDAREN.Models
{
    using System;
    using System.Collections.Generic;
    
    public partial class t_trx_organization_initial_cer
    {
        public string id_trx_org_initial_cer { get; set; }
        public string id_airline_type { get; set; }
        public string id_trx_org { get; set; }
        public string main_base { get; set; }
        public Nullable<System.DateTime> porpose_startup_date { get; set; }
        public string porpose_type_operation { get; set; }
        public Nullable<bool> is_active { get; set; }
        public string created_by { get; set; }
        public Nullable<System.DateTime> created_date { get; set; }
        public string updated_by { get; set; }
        public Nullable<System.DateTime> updated_date { get; set; }
    
        public virtual t_mst_lookup t_mst_lookup { get; set; }
        public virtual t_trx_organization t_trx_organization { get; set; }
    }
}
