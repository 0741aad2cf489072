/*
 * Wraps the workflow SOAP client for starting workflows, performing actions and sending mail, and
 * adds a second mail path that skips the service and talks to an SMTP server directly. Each method
 * creates its own client and disposes it before returning, so the methods share no state.
 * DoActionWorkflow records the acting user in the database only after the service reports success.
 * SendEmail2 builds its SMTP client from rows of t_mst_parameter plus the system.net/mailSettings
 * section.
 */
using PELDAREN.Models;
using System;
using System.Configuration;
using System.Linq;
using System.Net;
using System.Net.Configuration;
using System.Net.Mail;
using System.Web;

namespace PELDAREN.Services
{
    public class ServiceInterface
    {
        /// <summary>
        /// Returns the service's result string unchanged; the "0" start value is replaced whenever
        /// the call returns normally.
        /// </summary>
        public static string StartWorkflow(string workflow_name, string id_trx_license, string originator)
        {
            string returnval = "0";

            using (WorkflowService.PELDAREN_V2SoapClient dkuppusvc = new WorkflowService.PELDAREN_V2SoapClient())
            {
                returnval = dkuppusvc.StartWorkflow(workflow_name, id_trx_license, originator);
            }
            return returnval;
        }

        public static string DoActionWorkflow(string action_name, string sn, string id_approval_group)
        {
            string returnval = "0";
            // The client is disposed in the finally block, so it is released even when DoAction or
            // the database write throws.
            WorkflowService.PELDAREN_V2SoapClient dkupuppussvc = new WorkflowService.PELDAREN_V2SoapClient();
            try
            {
                returnval = dkupuppussvc.DoAction(action_name, sn, id_approval_group);

                // Only the result "1" leads to recording who acted; any other result is returned
                // without touching the database.
                if (returnval == "1")
                {
                    using (DbEntities db = new DbEntities())
                    {
                        // The user comes from HttpContext.Current, so this path must run inside an
                        // HTTP request.
                        string user = HttpContext.Current.User.Identity.Name;
                        db.sp_wf_action_by(sn, user);
                    }
                }
            }
            finally
            {
                if (dkupuppussvc != null)
                    ((IDisposable)dkupuppussvc).Dispose();
            }
            return returnval;
        }

        public static void SendEmail(string fromEmail, string toEmail, string ccEmail, string subject, string containt)
        {
            using (WorkflowService.PELDAREN_V2SoapClient dkupuppussvc = new WorkflowService.PELDAREN_V2SoapClient())
            {
                dkupuppussvc.SendEmail(fromEmail, toEmail, ccEmail, subject, containt);
            }
        }
        public static void SendEmail2(string fromEmail, string toEmail, string ccEmail, string subject, string content)
        {
            using (DbEntities db = new DbEntities())
            {
                // Each setting is a separate query by id_parameter, and FirstOrDefault gives null
                // when no row matches.
                var email_account = db.t_mst_parameter.Where(x => x.id_parameter == "SMTP_CREDENTIAL_USER_ACCOUNT").Select(x => x.param_value).FirstOrDefault();
                var email_password = db.t_mst_parameter.Where(x => x.id_parameter == "SMTP_CREDENTIAL_USER_PASSWORD").Select(x => x.param_value).FirstOrDefault();
                var email_signature_path = db.t_mst_parameter.Where(x => x.id_parameter == "SMTP_IS_SSL_ENABLED").Select(x => x.param_value).FirstOrDefault();
                var email_server = db.t_mst_parameter.Where(x => x.id_parameter == "SMTP_SERVER").Select(x => x.param_value).FirstOrDefault();
                var email_server_port = db.t_mst_parameter.Where(x => x.id_parameter == "SMTP_PORT").Select(x => x.param_value).FirstOrDefault();

                MailMessage mailMessage = new MailMessage();
                mailMessage.To.Add(new MailAddress(toEmail));
                // CC is added only when it is not blank; the string form of Add accepts a
                // comma-separated list, while To takes a single address.
                if (!string.IsNullOrWhiteSpace(ccEmail))
                    mailMessage.CC.Add(ccEmail);
                mailMessage.From = new MailAddress(fromEmail);
                mailMessage.Subject = subject;
                mailMessage.Body = content;
                mailMessage.IsBodyHtml = true;
                using (SmtpClient smtp = new SmtpClient())
                {
                    NetworkCredential NetworkCred = new NetworkCredential();
                    NetworkCred.UserName = email_account;
                    NetworkCred.Password = email_password;
                    smtp.UseDefaultCredentials = false;
                    smtp.Credentials = NetworkCred;
                    // SSL stays on unless the stored value is "false" in any letter case: for
                    // example, "False" turns it off and "no" leaves it on.
                    smtp.EnableSsl = email_signature_path.ToLower() == "false" ? false : true;
                    smtp.Host = email_server;
                    // The port is stored as text and converted here, so "25" becomes 25.
                    smtp.Port = Convert.ToInt32(email_server_port);
                    // Mono's SmtpClient doesn't take the delivery method and pickup folder from
                    // system.net/mailSettings; set them from there, so the message goes where Web.config says.
                    var smtpSettings = (SmtpSection)ConfigurationManager.GetSection("system.net/mailSettings/smtp");
                    smtp.DeliveryMethod = smtpSettings.DeliveryMethod;
                    smtp.PickupDirectoryLocation = smtpSettings.SpecifiedPickupDirectory.PickupDirectoryLocation;
                    smtp.Send(mailMessage);
                }
            }
        }
    }
}
