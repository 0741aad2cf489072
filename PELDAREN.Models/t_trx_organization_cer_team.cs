/*
 * One user's place on an organisation's certification team, with a position id, speciality text
 * and an is_approval flag. It links to the organisation, the user row and a lookup row.
 */
namespace PELDAREN.Models
{
    using System;
    using System.Collections.Generic;
    
    public partial class t_trx_organization_cer_team
    {
        public string id_trx_organization_cer_team { get; set; }
        public string id_position_cer_team { get; set; }
        public string id_trx_org { get; set; }
        public string id_user_cer_team { get; set; }
        /// <summary>
        /// Nullable, so a filter on is_approval == true leaves out rows where it is null.
        /// </summary>
        public Nullable<bool> is_approval { get; set; }
        public string speciality { get; set; }
        public Nullable<bool> is_history { get; set; }
        public Nullable<bool> is_active { get; set; }
        public string created_by { get; set; }
        public Nullable<System.DateTime> created_date { get; set; }
        public string updated_by { get; set; }
        public Nullable<System.DateTime> updated_date { get; set; }
    
        public virtual t_mst_lookup t_mst_lookup { get; set; }
        public virtual t_mst_user t_mst_user { get; set; }
        public virtual t_trx_organization t_trx_organization { get; set; }
    }
}
