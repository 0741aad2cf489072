/*
 * Checks that ServiceInterface.SendEmail2 writes its message as a file into the SMTP pickup
 * directory named in the configuration. The test first adds any missing SMTP parameter rows to
 * t_mst_parameter, then empties the pickup folder, sends one mail and reads back the single file
 * found there.
 */
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net.Configuration;
using PELDAREN.Models;
using PELDAREN.Services;
using Xunit;

namespace PELDAREN.Tests
{
    public class MailTests
    {
        [Fact]
        public void SendEmail2PutsTheMessageInThePickupFolder()
        {
            // The SMTP rows SendEmail2 reads; a pickup folder takes no SSL.
            using (var db = new DbEntities())
            {
                foreach (var row in new[] { new[] { "SMTP_CREDENTIAL_USER_ACCOUNT", "noreply" }, new[] { "SMTP_CREDENTIAL_USER_PASSWORD", "" },
                    new[] { "SMTP_IS_SSL_ENABLED", "false" }, new[] { "SMTP_SERVER", "127.0.0.1" }, new[] { "SMTP_PORT", "25" } })
                {
                    string id = row[0];
                    // A row that already exists is left with its stored value, so a second run
                    // against the same database doesn't add duplicate parameter ids.
                    if (!db.t_mst_parameter.Any(a => a.id_parameter == id))
                        db.t_mst_parameter.Add(new t_mst_parameter { id_parameter = id, param_value = row[1], is_active = true });
                }
                db.SaveChanges();
            }
            var smtp = (SmtpSection)ConfigurationManager.GetSection("system.net/mailSettings/smtp");
            string pickup = smtp.SpecifiedPickupDirectory.PickupDirectoryLocation;
            // Deleting and recreating the folder leaves it empty, so Single() below sees only this
            // test's message; any leftover file would make Single() throw.
            if (Directory.Exists(pickup)) Directory.Delete(pickup, true);
            Directory.CreateDirectory(pickup);

            ServiceInterface.SendEmail2("noreply@peldaren.local", "applicant@example.org", null, "Exam Announcement", "<p>The exam is on 5 March.</p>");

            string message = File.ReadAllText(Directory.GetFiles(pickup).Single());
            Assert.Contains("applicant@example.org", message);
            Assert.Contains("Subject: Exam Announcement", message);
        }
    }
}
