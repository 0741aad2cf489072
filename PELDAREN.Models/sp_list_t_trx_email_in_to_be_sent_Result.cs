/*
 * Describes one queued email with sender, recipients, subject, body and a sent flag. Only
 * auto-properties, no sending logic.
 */
using System;

namespace PELDAREN.Models
{
    public class sp_list_t_trx_email_in_to_be_sent_Result
    {
        public string id { get; set; }
        public string id_tx_email_rp { get; set; }
        public string email_from { get; set; }
        public string email_to { get; set; }
        public string email_cc { get; set; }
        public string email_subject { get; set; }
        public string email_body { get; set; }
        /// <summary>
        /// Nullable&lt;bool&gt; gives three states (true, false, null); callers testing for unsent
        /// mail must decide how null counts.
        /// </summary>
        public Nullable<bool> is_sent { get; set; }
        public Nullable<System.DateTime> created_dt { get; set; }
        public string created_by { get; set; }
        public Nullable<System.DateTime> updated_dt { get; set; }
        public string updated_by { get; set; }
    }
}
