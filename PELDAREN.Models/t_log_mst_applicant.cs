/*
 * Records one action taken on an applicant, with audit fields and references to the applicant and
 * to a lookup entry.
 */
using System;

namespace PELDAREN.Models
{
    public partial class t_log_mst_applicant
    {
        public string id_log_applicant { get; set; }
        public string id_applicant { get; set; }
        public string id_action { get; set; }
        /// <summary>
        /// Here notes is a nullable int, not text.
        /// </summary>
        public Nullable<int> notes { get; set; }
        public Nullable<bool> is_active { get; set; }
        public string created_by { get; set; }
        public Nullable<System.DateTime> created_date { get; set; }
    
        public virtual t_mst_applicant t_mst_applicant { get; set; }
        public virtual t_mst_lookup t_mst_lookup { get; set; }
    }
}
