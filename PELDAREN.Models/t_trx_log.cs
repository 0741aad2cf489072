/*
 * Plain log entry naming a source table and transaction id, with a type, message, status and
 * creation stamp, and no links to other models.
 */
using System;

namespace PELDAREN.Models
{
    public class t_trx_log
    {
        public string id { get; set; }
        public string id_tx { get; set; }
        public string origin_table { get; set; }
        public string log_type { get; set; }
        public string message { get; set; }
        public string status { get; set; }
        public Nullable<System.DateTime> created_dt { get; set; }
        public string created_by { get; set; }
    }
}
