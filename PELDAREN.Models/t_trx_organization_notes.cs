/*
 * Note text for an organisation, linked by id_trx_org and its t_trx_organization navigation.
 * Unlike t_trx_license_notes, it has no wf_sn, so a note here cannot be tied to a workflow step.
 */
namespace PELDAREN.Models
{
    using System;
    using System.Collections.Generic;
    
    public partial class t_trx_organization_notes
    {
        public string id_trx_org_notes { get; set; }
        public string id_trx_org { get; set; }
        public Nullable<bool> is_draft { get; set; }
        public string notes { get; set; }
        public Nullable<bool> is_active { get; set; }
        public string created_by { get; set; }
        public Nullable<System.DateTime> created_date { get; set; }
        public string updated_by { get; set; }
        public Nullable<System.DateTime> updated_date { get; set; }
    
        public virtual t_trx_organization t_trx_organization { get; set; }
    }
}
