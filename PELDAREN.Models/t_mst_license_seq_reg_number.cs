/*
 * Holds a registration number sequence for one registration type, with a prefix, a running number
 * and a year, plus a nullable active flag and audit fields.
 */
namespace PELDAREN.Models
{
    using System;
    
    public partial class t_mst_license_seq_reg_number
    {
        public string id_mst_lic_seq_reg_no { get; set; }
        public string id_reg_type { get; set; }
        public string reg_prefix { get; set; }
        public Nullable<long> reg_sequence_no { get; set; }
        /// <summary>
        /// A nullable int kept beside the sequence, so each row can pair its count with a year.
        /// </summary>
        public Nullable<int> reg_year { get; set; }
        public Nullable<bool> is_active { get; set; }
        public string created_by { get; set; }
        public Nullable<System.DateTime> created_date { get; set; }
        public string updated_by { get; set; }
        public Nullable<System.DateTime> updated_date { get; set; }
    }
}
