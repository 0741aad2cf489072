/*
 * Describes a role with a Guid key, name, description, flags and audit fields, and links it to its
 * user, menu and wf mappings and to users through navigation collections.
 */
using System;
using System.Collections.Generic;

namespace PELDAREN.Models
{
    public class t_mst_role
    {
        /// <summary>
        /// Every collection starts as an empty HashSet, so callers can add related items to a new
        /// role without a null check.
        /// </summary>
        public t_mst_role()
        {
            this.t_mst_maping_user_role = new HashSet<t_mst_maping_user_role>();
            this.t_mst_mapping_role_menu = new HashSet<t_mst_mapping_role_menu>();
            this.t_mst_mapping_role_wf = new HashSet<t_mst_mapping_role_wf>();
            this.t_mst_user = new HashSet<t_mst_user>();
        }

        public System.Guid Id { get; set; }
        public string role_name { get; set; }
        public string description { get; set; }
        public bool is_sa { get; set; }
        public bool is_active { get; set; }
        public string created_by { get; set; }
        public System.DateTime created_date { get; set; }
        public string updated_by { get; set; }
        /// <summary>
        /// Not nullable, so a role that was never updated still holds DateTime.MinValue here.
        /// </summary>
        public System.DateTime updated_date { get; set; }
        public string Name { get; set; }

        /// <summary>
        /// Virtual, so a derived type can override these collections.
        /// </summary>
        public virtual ICollection<t_mst_maping_user_role> t_mst_maping_user_role { get; set; }
        public virtual ICollection<t_mst_mapping_role_menu> t_mst_mapping_role_menu { get; set; }
        public virtual ICollection<t_mst_mapping_role_wf> t_mst_mapping_role_wf { get; set; }
        public virtual ICollection<t_mst_user> t_mst_user { get; set; }
    }
}
