/*
 * Registration of a person for an organisation, with type, country, village and workflow-status
 * ids, a registration number, full name and email. It links to country, village, lookup and
 * organisation rows and owns collections of log entries and users.
 */
namespace PELDAREN.Models
{
    using System;
    using System.Collections.Generic;
    
    public partial class t_trx_registration
    {
        /// <summary>
        /// Fills both collections with empty HashSets, so a new registration can take log and user
        /// entries before it is saved without a null check.
        /// </summary>
        public t_trx_registration()
        {
            this.t_log_registration = new HashSet<t_log_registration>();
            this.t_mst_user = new HashSet<t_mst_user>();
        }
    
        public string id_reg { get; set; }
        public string id_reg_type { get; set; }
        public string id_org { get; set; }
        public string id_country { get; set; }
        public string id_village { get; set; }
        public string id_wf_status { get; set; }
        public string reg_no { get; set; }
        public string fullname { get; set; }
        public string email_address { get; set; }
        public Nullable<bool> is_active { get; set; }
        public string created_by { get; set; }
        public Nullable<System.DateTime> created_date { get; set; }
        public string updated_by { get; set; }
        public Nullable<System.DateTime> updated_date { get; set; }
    
        public virtual ICollection<t_log_registration> t_log_registration { get; set; }
        public virtual t_mst_loc_country t_mst_loc_country { get; set; }
        public virtual t_mst_loc_village t_mst_loc_village { get; set; }
        public virtual t_mst_lookup t_mst_lookup { get; set; }
        public virtual t_mst_organization t_mst_organization { get; set; }
        public virtual ICollection<t_mst_user> t_mst_user { get; set; }
    }
}
