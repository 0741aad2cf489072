/*
 * Runs an ATPL application through its controllers against the database and the started workflow.
 * xUnit builds a new instance for each Fact, so the constructor gives every test its own
 * applicant, WL13 licence and two uploaded documents, with the workflow already at its first step.
 * OpenStep returns the whole active workflow row, giving the tests the serial number, the activity
 * name and the form link. One test stores per-document verdicts at the first step. The other
 * approves up to ACT04, finishes it through the renewal controller, and checks the licence number
 * and the mailed report link.
 */
using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net.Configuration;
using System.Web.Mvc;
using PELDAREN.DAL;
using PELDAREN.Models;
using PELDAREN.Services;
using PELDAREN.ViewModels;
using PELDAREN.Web.Controllers;
using Xunit;

namespace PELDAREN.Tests
{
    // The ATPL application (WL13: steps 01 02 03 07 04 05 06) through its controllers over the seeded workflow and the
    // workflow service stand-in that test.sh starts.
    public class ATPLApplicantControllerTests
    {
        /// <summary>
        /// This id is a fresh GUID for each test instance and keys every query in the class.
        /// </summary>
        readonly string licence = Guid.NewGuid().ToString().ToUpper();

        public ATPLApplicantControllerTests()
        {
            string applicant = Guid.NewGuid().ToString().ToUpper();
            using (var db = new DbEntities())
            {
                db.t_mst_applicant.Add(new t_mst_applicant { id_applicant = applicant, fullname = "Hendra Wijaya", is_active = true });
                db.t_trx_license.Add(new t_trx_license { id_trx_license = licence, id_license_type = "LC06", id_sop_type = "WL13", id_applicant = applicant,
                    reg_no = "REG-" + licence, id_wf_status = "WFS01", is_active = true, created_by = "applicant@peldaren.local", created_date = DateTime.Now });
                // UPL01 is given a creation time one minute earlier than UPL02. The verdict check
                // relies on order_doc 1 falling on UPL01.
                foreach (var doc in new[] { "UPL01", "UPL02" })
                    db.t_trx_uploaded_document.Add(new t_trx_uploaded_document { id_trx_uploaded_doc = Guid.NewGuid().ToString().ToUpper(), id_trx_license = licence,
                        id_doc_category = doc, doc_file_name = doc + ".pdf", is_active = true, created_date = DateTime.Now.AddMinutes(doc == "UPL01" ? -1 : 0) });
                db.SaveChanges();
            }
            // The workflow is started as the applicant's address, which is also the licence's
            // created_by and the user the list query below filters on.
            ServiceInterface.StartWorkflow("ATPLApplicant-WL13", licence, "applicant@peldaren.local");
        }

        [Fact]
        public void TheVerificationStoresTheVerdictOfEachDocument()
        {
            var controller = WebRequestFakes.Controller<ATPLApplicantController>("officer", appCode: "PEL");
            // Unlike the AMEL controller, this ApprovalAct01 is synchronous, so the result is used
            // without await.
            var model = (ATPLApprovalViewModel)Assert.IsType<ViewResult>(controller.ApprovalAct01(OpenStep().sn, licence)).Model;
            model.MstDocUploadViewModel.Single(a => a.order_doc == 1).is_satisfied = true;
            model.MstDocUploadViewModel.Single(a => a.order_doc == 2).is_satisfied = false;
            controller.Http().request.form["action_Y"] = "Y";
            using (WebRequestFakes.Current("officer"))
                controller.ApprovalAct01(model);

            // The verdicts are read back by category, so the expected order is UPL01 true, then
            // UPL02 false.
            using (var db = new DbEntities())
                Assert.Equal(new bool?[] { true, false }, db.t_trx_uploaded_document.Where(a => a.id_trx_license == licence).OrderBy(a => a.id_doc_category)
                    .Select(a => a.is_satisfied).ToList());
        }

        [Fact]
        public void ThePrintStepOpensThePrintingPageWhichIssuesTheLicenceNumberAndMailsTheReportLink()
        {
            // Four approvals pass steps 01, 02, 03 and 07, leaving ACT04 open.
            using (WebRequestFakes.Current("officer"))
                for (int i = 0; i < 4; i++)
                    ServiceInterface.DoActionWorkflow("Y", OpenStep().sn, "PEL");
            var step = OpenStep();
            Assert.Equal("ACT04", step.activity_name);
            // The ACT04 step's form link points at the ATPLRenewal controller rather than at
            // ATPLApplicant.
            Assert.Contains("/ATPLRenewal/RenewalApprovalAct04?", step.form_link);
            // The applicant's list still opens ATPL's own view page, the controller of the workflow's first step.
            int total;
            // The row is found by its registration number. Its FormUrl is expected to be the given
            // base address plus ATPLApplicant/Views, carrying the step's serial number and the
            // licence id.
            Assert.Equal("http://localhost/ATPLApplicant/Views?p_sn=" + step.sn + "&p_id_trx_license=" + licence, SpWfSelectTrxLicenseForUserEksternalDAL
                .GetDataLicenseByIdWfStatusUsingSp(out total, "http://localhost/", "applicant@peldaren.local", "", 1, 10, "REG-" + licence).Single().FormUrl);

            var controller = AccountAdministrationTests.Controller(new ATPLRenewalController(), new AccountAdministrationTests.FormContext("officer"));
            controller.Session["appCode"] = "PEL";
            // The step's GET is given the active serial number read from the database, and the
            // model it returns is posted back below.
            var model = (ATPLRenewalApprovalViewModel)Assert.IsType<ViewResult>(controller.RenewalApprovalAct04(step.sn, licence)).Model;
            Assert.Equal(true, controller.ViewData["GenerateLicense"]);
            // The number must exist before the post, so that license_no can be checked against it
            // afterwards.
            string number = (string)WebRequestFakes.Controller<AJAXController>("officer").GenerateLicenseNumber(licence).Data;
            using (WebRequestFakes.Current("officer"))
                controller.RenewalApprovalAct04(model);

            // Posting ACT04 moves the workflow to ACT05.
            Assert.Equal("ACT05", OpenStep().activity_name);
            using (var db = new DbEntities())
                Assert.Equal(number, db.t_trx_license.Find(licence).license_no);
            string pickup = ((SmtpSection)ConfigurationManager.GetSection("system.net/mailSettings/smtp")).SpecifiedPickupDirectory.PickupDirectoryLocation;
            // As in the AMEL test, soft line breaks are removed and exactly one mail may name this
            // registration number.
            string mail = Directory.GetFiles(pickup).Select(f => File.ReadAllText(f).Replace("=\r\n", "")).Single(m => m.Contains("REG-" + licence));
            Assert.Contains("http://peldaren.test/Reports/GetPDFReport/" + licence, mail);
        }

        /// <summary>
        /// Reads the active workflow row in a short-lived context, and throws unless exactly one
        /// such row exists.
        /// </summary>
        t_trx_wf OpenStep()
        {
            using (var db = new DbEntities())
                return db.t_trx_wf.Single(a => a.id_tx == licence && a.is_active == true);
        }
    }
}
