/*
 * Records one workflow step on a license: its status, the action taken, the approval group, a
 * revision flag and create/update audit fields, with references to the license, the group and two
 * lookup entries.
 */
using System;

namespace PELDAREN.Models
{
    public partial class t_log_wf_activity
    {
        public string id_log_wf_act { get; set; }
        public string id_trx_license { get; set; }
        public string wf_sn { get; set; }
        public string id_wf_status { get; set; }
        public string id_action { get; set; }
        public string id_approval_group { get; set; }
        public Nullable<bool> is_revised { get; set; }
        public Nullable<bool> is_active { get; set; }
        public string created_by { get; set; }
        public Nullable<System.DateTime> created_date { get; set; }
        public string updated_by { get; set; }
        public Nullable<System.DateTime> updated_date { get; set; }
    
        public virtual t_mst_approval_group t_mst_approval_group { get; set; }
        /// <summary>
        /// Both lookup references share one type, and their names alone do not say which one
        /// matches id_wf_status and which matches id_action.
        /// </summary>
        public virtual t_mst_lookup t_mst_lookup { get; set; }
        public virtual t_mst_lookup t_mst_lookup1 { get; set; }
        public virtual t_trx_license t_trx_license { get; set; }
    }
}
