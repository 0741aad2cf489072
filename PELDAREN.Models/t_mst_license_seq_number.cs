/*
 * Holds the parts of a license number for one license type: two prefixes, a running sequence
 * number and two suffixes, with a nullable active flag and audit fields.
 */
namespace PELDAREN.Models
{
    using System;
    
    public partial class t_mst_license_seq_number
    {
        public string id_mst_lic_seq_no { get; set; }
        public string id_lic_type { get; set; }
        public string lic_prefix_1 { get; set; }
        public string lic_prefix_2 { get; set; }
        /// <summary>
        /// A nullable long, so it may be null and can go up to 9,223,372,036,854,775,807.
        /// </summary>
        public Nullable<long> lic_sequence_no { get; set; }
        public string lic_suffix_1 { get; set; }
        public string lic_suffix_2 { get; set; }
        public Nullable<bool> is_active { get; set; }
        public string created_by { get; set; }
        public Nullable<System.DateTime> created_date { get; set; }
        public string updated_by { get; set; }
        public Nullable<System.DateTime> updated_date { get; set; }
    }
}
