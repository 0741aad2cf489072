/*
 * Models a district that holds one state reference plus the subdistricts, applicants and users
 * under it, with its name, code and audit fields. The constructor starts the three collections as
 * empty HashSets, while the single state reference stays null until it is assigned.
 */
using System;
using System.Collections.Generic;

namespace PELDAREN.Models
{
    public partial class t_mst_loc_district
    {
        public t_mst_loc_district()
        {
            this.t_mst_applicant = new HashSet<t_mst_applicant>();
            this.t_mst_loc_subdistrict = new HashSet<t_mst_loc_subdistrict>();
            this.t_mst_user = new HashSet<t_mst_user>();
        }
    
        public string id_district  { get; set; }
        public string id_state  { get; set; }
        public string district_name  { get; set; }
        public string district_code  { get; set; }
        public string description  { get; set; }
        public Nullable<bool> is_active  { get; set; }
        public string created_by  { get; set; }
        public Nullable<DateTime> created_date  { get; set; }
        public string updated_by  { get; set; }
        public Nullable<DateTime> updated_date  { get; set; }
        public Nullable<int> gov_district_code  { get; set; }
        /// <summary>
        /// Nullable here, whereas the state class declares gov_state_code as a plain int that
        /// defaults to 0, so only a district can leave this code unset.
        /// </summary>
        public Nullable<int> gov_state_code  { get; set; }
    
        public virtual ICollection<t_mst_applicant> t_mst_applicant { get; set; }
        public virtual t_mst_loc_state t_mst_loc_state { get; set; }
        public virtual ICollection<t_mst_loc_subdistrict> t_mst_loc_subdistrict { get; set; }
        public virtual ICollection<t_mst_user> t_mst_user { get; set; }
    }
}
