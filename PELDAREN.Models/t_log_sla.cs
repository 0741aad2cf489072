/*
 * Timing record of one user's handling of a license, from open_datetime to do_action_datetime,
 * with references to that user and that license.
 */
using System;

namespace PELDAREN.Models
{
    public partial class t_log_sla
    {
        public string id_log_sla { get; set; }
        public string id_trx_license { get; set; }
        public string id_user { get; set; }
        public Nullable<System.DateTime> open_datetime { get; set; }
        public Nullable<System.DateTime> do_action_datetime { get; set; }
        /// <summary>
        /// Stored as its own value; nothing in this class derives it from the two timestamps above.
        /// </summary>
        public Nullable<int> total_time_in_seconds { get; set; }
        public Nullable<bool> is_active { get; set; }
        public string created_by { get; set; }
        public Nullable<System.DateTime> created_date { get; set; }
    
        public virtual t_mst_user t_mst_user { get; set; }
        public virtual t_trx_license t_trx_license { get; set; }
    }
}
