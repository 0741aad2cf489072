/*
 * Records one email entry keyed by a string id, with a non-nullable flag that defaults to false
 * and an optional creation time.
 */
namespace PELDAREN.Models
{
    using System;
    
    public partial class t_trx_email_repo
    {
        public string id { get; set; }
        public string wf_sn { get; set; }
        public string mail_type_code { get; set; }
        public bool flag { get; set; }
        public Nullable<System.DateTime> created_dt { get; set; }
        public string origin_db { get; set; }
    }
}
