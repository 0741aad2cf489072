/*
 * Models a subdistrict under one district, holding the villages, applicants and users beneath it
 * along with its name, code and audit fields. The constructor seeds the three collections with
 * empty HashSets, so new objects never start with null collections, while the district reference
 * starts null.
 */
using System;
using System.Collections.Generic;

namespace PELDAREN.Models
{
    public partial class t_mst_loc_subdistrict
    {
        public t_mst_loc_subdistrict()
        {
            this.t_mst_applicant = new HashSet<t_mst_applicant>();
            this.t_mst_loc_village = new HashSet<t_mst_loc_village>();
            this.t_mst_user = new HashSet<t_mst_user>();
        }
    
        public string id_subdist  { get; set; }
        public string id_district  { get; set; }
        public string subdist_name  { get; set; }
        public string subdist_code  { get; set; }
        public string description  { get; set; }
        public Nullable<bool> is_active  { get; set; }
        public string created_by  { get; set; }
        public Nullable<DateTime> created_date  { get; set; }
        public string updated_by  { get; set; }
        public Nullable<DateTime> updated_date  { get; set; }
        /// <summary>
        /// Both government codes are nullable ints. The district code here is a separate value that
        /// nothing in this class keeps equal to the linked district's gov_district_code.
        /// </summary>
        public Nullable<int> gov_subdist_code  { get; set; }
        public Nullable<int> gov_district_code  { get; set; }
    
        public virtual ICollection<t_mst_applicant> t_mst_applicant { get; set; }
        public virtual t_mst_loc_district t_mst_loc_district { get; set; }
        public virtual ICollection<t_mst_loc_village> t_mst_loc_village { get; set; }
        public virtual ICollection<t_mst_user> t_mst_user { get; set; }
    }
}
