/*
 * Holds an email template's code, subject text, body text and description as plain strings.
 */
namespace PELDAREN.ViewModels
{
    public class MstEmailTemplateViewModel
    {
        public string code { get; set; }
        public string mail_body_template { get; set; }
        public string mail_subject_template { get; set; }
        public string description { get; set; }
    }
}
