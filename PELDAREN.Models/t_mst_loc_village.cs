/*
 * Holds one village record with its keys, names, codes, active flag and audit fields, and links it
 * to a parent subdistrict and to sets of applicants, organizations, users and registrations.
 */
namespace PELDAREN.Models {
    using System;
    using System.Collections.Generic;
    
    public class t_mst_loc_village {
        /// <summary>
        /// Each collection starts as an empty HashSet, so items can be added to a new village at
        /// once without a null check; the setters can still replace them later.
        /// </summary>
        public t_mst_loc_village() {
            this.t_mst_applicant = new HashSet<t_mst_applicant>();
            this.t_mst_organization = new HashSet<t_mst_organization>();
            this.t_mst_user = new HashSet<t_mst_user>();
            this.t_trx_registration = new HashSet<t_trx_registration>();
            this.t_trx_organization = new HashSet<t_trx_organization>();
        }
    
        public string id_village { get; set; }
        public string id_subdist { get; set; }
        public string village_name { get; set; }
        public string village_code { get; set; }
        public string postal_code { get; set; }
        public string description { get; set; }
        /// <summary>
        /// Null here is distinct from false, so checks must handle it separately.
        /// </summary>
        public Nullable<bool> is_active { get; set; }
        public string created_by { get; set; }
        public Nullable<System.DateTime> created_date { get; set; }
        public string updated_by { get; set; }
        public Nullable<System.DateTime> updated_date { get; set; }
        public Nullable<decimal> gov_village_code { get; set; }
        public Nullable<decimal> gov_subdist_code { get; set; }
    
        public virtual ICollection<t_mst_applicant> t_mst_applicant { get; set; }
        /// <summary>
        /// Nothing in this class keeps id_subdist in step with this reference.
        /// </summary>
        public virtual t_mst_loc_subdistrict t_mst_loc_subdistrict { get; set; }
        public virtual ICollection<t_mst_organization> t_mst_organization { get; set; }
        public virtual ICollection<t_mst_user> t_mst_user { get; set; }
        public virtual ICollection<t_trx_registration> t_trx_registration { get; set; }
        public virtual ICollection<t_trx_organization> t_trx_organization { get; set; }
    }
}
