/*
 * Pairs a workflow status id with a nullable total, keyed by a Guid rather than a string as in the
 * other models, plus creation and update stamps.
 */
using System;

namespace PELDAREN.Models
{
    public class t_trx_menu_history
    {
        public System.Guid id_trx_menu_history { get; set; }
        public string id_wf_status { get; set; }
        public Nullable<int> total_data { get; set; }
        public string created_by { get; set; }
        public Nullable<System.DateTime> created_date { get; set; }
        public string updated_by { get; set; }
        public Nullable<System.DateTime> updated_date { get; set; }
    }
}
