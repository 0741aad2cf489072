/*
 * Describes an organization certificate with its name, number and type key, an active flag and
 * audit stamps. It links back to a lookup and to the organizations that reference it.
 */
namespace PELDAREN.Models
{
    using System;
    using System.Collections.Generic;
    
    public class t_mst_organization_certificate
    {
        /// <summary>
        /// The collection starts empty, so organizations can be added without a null check, while
        /// the t_mst_lookup reference stays null.
        /// </summary>
        public t_mst_organization_certificate()
        {
            this.t_mst_organization = new HashSet<t_mst_organization>();
        }
    
        public string id_org_certificate { get; set; }
        public string id_org_type { get; set; }
        public string org_certificate_name { get; set; }
        public string org_certificate_no { get; set; }
        public Nullable<bool> is_active { get; set; }
        public string created_by { get; set; }
        public Nullable<System.DateTime> created_date { get; set; }
        public string updated_by { get; set; }
        public Nullable<System.DateTime> updated_date { get; set; }
    
        public virtual t_mst_lookup t_mst_lookup { get; set; }
        public virtual ICollection<t_mst_organization> t_mst_organization { get; set; }
    }
}
