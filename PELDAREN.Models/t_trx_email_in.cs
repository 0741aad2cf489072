/*
 * Holds one email message with its sender, recipients, subject, body and audit stamps. Because
 * is_sent is nullable, a null value stays distinct from false when checking whether the message
 * was sent.
 */
namespace PELDAREN.Models
{
    using System;
    
    public partial class t_trx_email_in
    {
        public string id { get; set; }
        public string id_tx_email_rp { get; set; }
        public string email_from { get; set; }
        public string email_to { get; set; }
        public string email_cc { get; set; }
        public string email_subject { get; set; }
        public string email_body { get; set; }
        public Nullable<bool> is_sent { get; set; }
        public Nullable<System.DateTime> created_dt { get; set; }
        public string created_by { get; set; }
        public Nullable<System.DateTime> updated_dt { get; set; }
        public string updated_by { get; set; }
    }
}
