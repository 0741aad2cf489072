/*
 * Models a state that sits between one country and many districts, and also lists the applicants
 * and users that point at it. Its constructor creates empty HashSets for the three collections,
 * and the country reference stays null until it is set.
 */
using System;
using System.Collections.Generic;

namespace PELDAREN.Models
{
    public partial class t_mst_loc_state
    {
        public t_mst_loc_state()
        {
            this.t_mst_applicant = new HashSet<t_mst_applicant>();
            this.t_mst_loc_district = new HashSet<t_mst_loc_district>();
            this.t_mst_user = new HashSet<t_mst_user>();
        }
    
        public string id_state  { get; set; }
        public string id_country  { get; set; }
        public string state_name  { get; set; }
        public string state_code  { get; set; }
        public string description  { get; set; }
        public Nullable<bool> is_active  { get; set; }
        public string created_by  { get; set; }
        public Nullable<DateTime> created_date  { get; set; }
        public string updated_by  { get; set; }
        public Nullable<DateTime> updated_date  { get; set; }
        /// <summary>
        /// Plain int, so an unset state reports 0 rather than null, and code reading it cannot tell
        /// a missing government code from a real 0.
        /// </summary>
        public int gov_state_code  { get; set; }
    
        public virtual ICollection<t_mst_applicant> t_mst_applicant { get; set; }
        public virtual t_mst_loc_country t_mst_loc_country { get; set; }
        public virtual ICollection<t_mst_loc_district> t_mst_loc_district { get; set; }
        public virtual ICollection<t_mst_user> t_mst_user { get; set; }
    }
}
