/*
 * Defines an exam group with a name, a nullable finish flag, audit fields and a collection of
 * detail rows.
 */
namespace PELDAREN.Models
{
    using System;
    using System.Collections.Generic;
    
    public partial class t_trx_group_exam
    {
        public t_trx_group_exam()
        {
            // Starting with an empty set lets callers add detail rows to a new group without
            // checking for null first.
            this.t_trx_group_exam_dtl = new HashSet<t_trx_group_exam_dtl>();
        }
    
        public string id_group_exam { get; set; }
        public string group_name { get; set; }
        public Nullable<bool> is_finish { get; set; }
        public string created_by { get; set; }
        public Nullable<System.DateTime> created_date { get; set; }
        public string updated_by { get; set; }
        public Nullable<System.DateTime> updated_date { get; set;  }
    
        public virtual ICollection<t_trx_group_exam_dtl> t_trx_group_exam_dtl { get; set; }
    }
}
