/*
 * Records one approval entry for an organization: the phase, approval group and user it concerns
 * and whether it was approved, with references to the matching group, lookup, user and
 * organization objects.
 */
namespace PELDAREN.Models
{
    using System;
    
    public class t_trx_organization_approval
    {
        public string id_trx_organization_approval { get; set; }

        public string id_trx_org { get; set; }
        public string id_phase { get; set; }
        public string id_approval_group { get; set; }
        public string id_user_approval { get; set; }
        /// <summary>
        /// is_approved and is_active are plain bool, so a new entry starts not approved and
        /// inactive until they are set.
        /// </summary>
        public bool is_approved { get; set; }
        public bool is_active { get; set; }
        public string created_by { get; set; }
        public Nullable<System.DateTime> created_date { get; set; }
        public string updated_by { get; set; }
        public Nullable<System.DateTime> updated_date { get; set; }
    
        public virtual t_mst_approval_group t_mst_approval_group { get; set; }
        public virtual t_mst_lookup t_mst_lookup { get; set; }
        public virtual t_mst_user t_mst_user { get; set; }
        public virtual t_trx_organization t_trx_organization { get; set; }
    }
}
