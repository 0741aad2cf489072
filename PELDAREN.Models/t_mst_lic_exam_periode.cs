/*
 * Describes one exam period for an SOP type, with an exam date, place and quota, a nullable active
 * flag and audit fields.
 */
namespace PELDAREN.Models
{
    using System;
    
    public partial class t_mst_lic_exam_periode
    {
        public string id_exam_periode { get; set; }
        public string id_sop_type { get; set; }
        public Nullable<System.DateTime> exam_date { get; set; }
        public string place_exam { get; set; }
        /// <summary>
        /// A nullable int, so an unset quota (null) stays distinct from a quota of zero.
        /// </summary>
        public Nullable<int> quota { get; set; }
        public Nullable<bool> is_active { get; set; }
        public string created_by { get; set; }
        public Nullable<System.DateTime> created_date { get; set; }
        public string updated_by { get; set; }
        public Nullable<System.DateTime> updated_date { get; set; }
    }
}
