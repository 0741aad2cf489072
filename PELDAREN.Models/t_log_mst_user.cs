/*
 * Records one action on a user, with audit fields; only the lookup entry is exposed as a
 * reference, and the user stays a bare id_user string.
 */
using System;

namespace PELDAREN.Models
{
    public partial class t_log_mst_user
    {
        public string id_log_user { get; set; }
        public string id_user { get; set; }
        public string id_action { get; set; }
        public Nullable<int> notes { get; set; }
        public Nullable<bool> is_active { get; set; }
        public string created_by { get; set; }
        public Nullable<System.DateTime> created_date { get; set; }
    
        public virtual t_mst_lookup t_mst_lookup { get; set; }
    }
}
