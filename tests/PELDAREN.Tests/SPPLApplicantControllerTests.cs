/*
 * Drives one licence through the WL08 workflow with six approvals until the open step is ACT08. It
 * then opens and posts that step's approval form through SPPLApplicantController. It checks that
 * the workflow moves on to ACT06 and that a sent mail naming the licence's registration number
 * holds the report link built from the licence id. Mails are read as files from the SMTP pickup
 * directory set in configuration. OpenStep reads the single active workflow row after each move.
 */
using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net.Configuration;
using System.Web.Mvc;
using PELDAREN.Models;
using PELDAREN.Services;
using PELDAREN.ViewModels;
using PELDAREN.Web.Controllers;
using Xunit;

namespace PELDAREN.Tests
{
    // The SPPL application (WL08) through SPPLApplicantController over the seeded workflow and the workflow service
    // stand-in that test.sh starts.
    public class SPPLApplicantControllerTests
    {
        [Fact]
        public void AfterTheScanItsFinishStepMailsTheLinkOfTheDeliveryCodeReport()
        {
            // Upper-case GUIDs are used as ids. The REG- number built from the licence id later
            // picks this run's mail out of the pickup folder.
            string applicant = Guid.NewGuid().ToString().ToUpper(), licence = Guid.NewGuid().ToString().ToUpper();
            using (var db = new DbEntities())
            {
                db.t_mst_applicant.Add(new t_mst_applicant { id_applicant = applicant, fullname = "Sari Dewi", is_active = true });
                db.t_trx_license.Add(new t_trx_license { id_trx_license = licence, id_license_type = "LC03", id_sop_type = "WL08", id_applicant = applicant,
                    reg_no = "REG-" + licence, id_wf_status = "WFS06", is_active = true, created_by = "applicant@peldaren.local", created_date = DateTime.Now });
                db.SaveChanges();
            }
            // The returned serial number names the first open step, and each approval below needs
            // it.
            string sn = ServiceInterface.StartWorkflow("SPPLApplicant-WL08", licence, "applicant@peldaren.local");
            using (WebRequestFakes.Current("officer"))
                for (int i = 0; i < 6; i++)
                    sn = ServiceInterface.DoActionWorkflow("Y", sn, "PEL") == "1" ? OpenStep(licence).sn : null;
            Assert.Equal("ACT08", OpenStep(licence).activity_name);

            var controller = AccountAdministrationTests.Controller(new SPPLApplicantController(), new AccountAdministrationTests.FormContext("officer"));
            controller.Session["appCode"] = "PEL";
            // The GET action builds the form model for the step, and the test posts that model
            // back unchanged.
            var model = (SPPLApprovalFormViewModel)Assert.IsType<ViewResult>(controller.ApprovalAct08(sn, licence)).Model;
            // The POST runs under the officer's fake request context, like the workflow calls
            // above.
            using (WebRequestFakes.Current("officer"))
                controller.ApprovalAct08(model);

            Assert.Equal("ACT06", OpenStep(licence).activity_name);
            // The pickup directory configured for SMTP, where each sent mail is written as a file.
            string pickup = ((SmtpSection)ConfigurationManager.GetSection("system.net/mailSettings/smtp")).SpecifiedPickupDirectory.PickupDirectoryLocation;
            // Soft line breaks ("=" then CRLF) are removed first so that a link split across lines
            // matches whole. Single fails unless exactly one mail names this registration number.
            string mail = Directory.GetFiles(pickup).Select(f => File.ReadAllText(f).Replace("=\r\n", "")).Single(m => m.Contains("REG-" + licence));
            Assert.Contains("http://peldaren.test/Reports/GetPDFReport/" + licence, mail);
        }

        /// <summary>
        /// Single throws unless exactly one row of the transaction is active, so it also checks
        /// that each move closed the previous step.
        /// </summary>
        static t_trx_wf OpenStep(string licence)
        {
            using (var db = new DbEntities())
                return db.t_trx_wf.Single(a => a.id_tx == licence && a.is_active == true);
        }
    }
}
