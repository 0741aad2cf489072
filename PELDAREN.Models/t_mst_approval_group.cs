/*
 * Describes an approval group by id, code and name, with a nullable active flag and creator and
 * updater names and times. It also holds collections of related workflow activity log rows and
 * organization approval rows.
 */
namespace PELDAREN.Models
{
    using System;
    using System.Collections.Generic;
    
    public partial class t_mst_approval_group
    {
        /// <summary>
        /// Starts both collections as empty HashSets, so a new group never begins with null
        /// collections, and adding the same object twice keeps only one copy.
        /// </summary>
        public t_mst_approval_group()
        {
            this.t_log_wf_activity = new HashSet<t_log_wf_activity>();
            this.t_trx_organization_approval = new HashSet<t_trx_organization_approval>();
        }
    
        public string id_approval_group { get; set; }
        public string group_code { get; set; }
        public string group_name { get; set; }
        public Nullable<bool> is_active { get; set; }
        public string created_by { get; set; }
        public Nullable<System.DateTime> created_date { get; set; }
        public string updated_by { get; set; }
        public Nullable<System.DateTime> updated_date { get; set; }
    
        public virtual ICollection<t_log_wf_activity> t_log_wf_activity { get; set; }
        public virtual ICollection<t_trx_organization_approval> t_trx_organization_approval { get; set; }
    }
}
