/*
 * Stores an email subject template and a body template under a string code, with a free-text
 * description, a nullable active flag and creator and updater names and times.
 */
namespace PELDAREN.Models
{
    using System;
    
    public partial class t_mst_email_template
    {
        public string code { get; set; }
        public string mail_subject_template { get; set; }
        public string mail_body_template { get; set; }
        public string description { get; set; }
        public Nullable<bool> is_active { get; set; }
        public string created_by { get; set; }
        public Nullable<System.DateTime> created_date { get; set; }
        public string updated_by { get; set; }
        public Nullable<System.DateTime> updated_date { get; set; }
    }
}
