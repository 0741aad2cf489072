/*
 * Represents a country at the top of the location chain. It holds its own name, code and audit
 * fields, plus collections of the states, applicants, organizations, users, registrations and
 * manufacturers that refer to it. The constructor gives every collection an empty HashSet, so a
 * freshly built country can be iterated or added to without a null check.
 */
using System;
using System.Collections.Generic;

namespace PELDAREN.Models
{
    public partial class t_mst_loc_country
    {
        /// <summary>
        /// Each collection setter is public, so any collection can still be replaced or set to null
        /// after construction; the empty sets only cover new instances.
        /// </summary>
        public t_mst_loc_country()
        {
            this.t_mst_applicant = new HashSet<t_mst_applicant>();
            this.t_mst_loc_state = new HashSet<t_mst_loc_state>();
            this.t_mst_organization = new HashSet<t_mst_organization>();
            this.t_mst_user = new HashSet<t_mst_user>();
            this.t_trx_registration = new HashSet<t_trx_registration>();
            this.t_trx_organization = new HashSet<t_trx_organization>();
            this.t_mst_manufacturer = new HashSet<t_mst_manufacturer>();
        }
    
        public string id_country  { get; set; }
        public string country_name  { get; set; }
        public string country_code  { get; set; }
        public string description  { get; set; }
        public Nullable<bool> is_active  { get; set; }
        public string created_by  { get; set; }
        public Nullable<DateTime> created_date  { get; set; }
        public string updated_by  { get; set; }
        public Nullable<DateTime> updated_date  { get; set; }
    
        public virtual ICollection<t_mst_applicant> t_mst_applicant { get; set; }
        public virtual ICollection<t_mst_loc_state> t_mst_loc_state { get; set; }
        public virtual ICollection<t_mst_organization> t_mst_organization { get; set; }
        public virtual ICollection<t_mst_user> t_mst_user { get; set; }
        public virtual ICollection<t_trx_registration> t_trx_registration { get; set; }
        public virtual ICollection<t_trx_organization> t_trx_organization { get; set; }
        public virtual ICollection<t_mst_manufacturer> t_mst_manufacturer { get; set; }
    }
}
