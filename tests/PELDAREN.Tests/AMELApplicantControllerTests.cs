/*
 * Drives AMEL applications through the controller's steps against the database and the workflow
 * service, then checks the stored rows or the mailed report. Each test seeds its own applicant and
 * licence under fresh upper-case GUIDs, so no test finds another's rows. It starts the
 * AMELApplicant-WL35 workflow, then moves it on either with officer actions through
 * ServiceInterface.DoActionWorkflow or by posting a controller step. Each step action is called
 * twice: the GET gives a view model, and that model is posted back to the POST overload. AtStep
 * builds an application already past a given number of steps, and OpenStep supplies the serial
 * number that every step call needs.
 */
using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net.Configuration;
using System.Threading.Tasks;
using System.Web.Mvc;
using PELDAREN.Models;
using PELDAREN.Services;
using PELDAREN.ViewModels;
using PELDAREN.Web.Controllers;
using Xunit;

namespace PELDAREN.Tests
{
    // The AMEL application (WL35) through AMELApplicantController over the workflow service stand-in.
    public class AMELApplicantControllerTests
    {
        /// <summary>
        /// Checks that the first step's page shows the applicant named on the licence, and that
        /// approving it stores the officer's notes and opens ACT02.
        /// </summary>
        [Fact]
        public async Task TheFirstStepShowsTheApplicationsApplicantAndItsDecisionMovesItOn()
        {
            // The user is a random address, so the licence's created_by and the workflow starter
            // are unique to this run.
            string applicant = Guid.NewGuid().ToString().ToUpper(), licence = Guid.NewGuid().ToString().ToUpper(), user = Guid.NewGuid().ToString("N") + "@example.org";
            using (var db = new DbEntities())
            {
                db.t_mst_applicant.Add(new t_mst_applicant { id_applicant = applicant, fullname = "Hendra Gunawan", is_active = true });
                // The licence starts as a draft with status WFS01; its SOP type WL35 is the suffix
                // of the workflow name started below.
                db.t_trx_license.Add(new t_trx_license { id_trx_license = licence, id_license_category = "LCAT01", id_license_type = "LC10", id_sop_type = "WL35",
                    id_applicant = applicant, id_wf_status = "WFS01", is_draft = true, is_active = true, created_by = user, created_date = DateTime.Now });
                db.SaveChanges();
            }
            // StartWorkflow returns the serial number of the open first step, and both the GET and
            // the notes lookup key on it.
            string sn = ServiceInterface.StartWorkflow("AMELApplicant-WL35", licence, user);
            // The officer's controller carries the app code PEL, the same code the workflow
            // actions in these tests pass.
            var controller = WebRequestFakes.Controller<AMELApplicantController>("officer", appCode: "PEL");

            // The officer is no applicant: the page shows the application's.
            var model = (AMELFormViewModel)((ViewResult)await controller.ApprovalAct01(sn, licence)).Model;
            // The officer has no applicant record, so this name can only come from the licence's
            // id_applicant row.
            Assert.Equal("Hendra Gunawan", model.Applicant.full_name);
            // The notes typed here are expected later in t_trx_license_notes under this workflow
            // serial number.
            model.Notes = "Training records complete";
            // Putting action_Y in the fake request form is what makes the POST below take the
            // approve path.
            controller.Http().request.form["action_Y"] = "Y";
            // The POST runs while the officer is the current request user, and that scope covers
            // only this one statement.
            using (WebRequestFakes.Current("officer"))
                controller.ApprovalAct01(model);

            using (var db = new DbEntities())
            {
                // After the decision the licence has exactly one active workflow row, and its
                // activity is ACT02.
                Assert.Equal("ACT02", db.t_trx_wf.Single(a => a.id_tx == licence && a.is_active == true).activity_name);
                Assert.Equal("Training records complete", db.t_trx_license_notes.Single(a => a.id_trx_license == licence && a.wf_sn == sn).notes);
            }
        }

        /// <summary>
        /// Checks that opening the print step's scan screen leads to the print page, and that
        /// posting the print page stores the generated number and opens ACT05.
        /// </summary>
        [Fact]
        public async Task ThePrintStepsScanScreenLeadsToThePrintPageWhichIssuesTheLicenceNumber()
        {
            // The WL35 step order is 01 02 03 07 04, so four approvals pass 01, 02, 03 and 07 and
            // leave ACT04 open.
            string licence = AtStep(4);
            string sn = OpenStep(licence);
            var controller = WebRequestFakes.Controller<AMELApplicantController>("officer", appCode: "PEL");

            // The scan screen is opened first and its result is discarded, so the print page below
            // is reached the way the browser reaches it.
            await controller.ApprovalAct04(sn, licence);
            // ApprovalApprove returns the print page, and its model is the one posted back to
            // ApprovalAct04 further down.
            var page = Assert.IsType<ViewResult>(await controller.ApprovalApprove(sn, licence));
            // The page flags GenerateLicense in ViewData, which marks that it offers number
            // generation.
            Assert.Equal(true, controller.ViewData["GenerateLicense"]);
            // The number is generated through the AJAX action before the post, so the licence row
            // already holds it when the step is finished.
            string number = (string)WebRequestFakes.Controller<AJAXController>("officer").GenerateLicenseNumber(licence).Data;
            using (WebRequestFakes.Current("officer"))
                controller.ApprovalAct04((AMELFormViewModel)page.Model);

            using (var db = new DbEntities())
            {
                var row = db.t_trx_license.Find(licence);
                // Three things are expected: the licence number equals the generated one, the
                // status is WFS06, and a 10-character delivery code was stored.
                Assert.Equal(new object[] { number, "WFS06", 10 }, new object[] { row.license_no, row.id_wf_status, row.delivery_code.Length });
                Assert.Equal("ACT05", db.t_trx_wf.Single(a => a.id_tx == licence && a.is_active == true).activity_name);
            }
        }

        /// <summary>
        /// Checks that finishing the last step mails the applicant a link to the PDF report of the
        /// licence.
        /// </summary>
        [Fact]
        public async Task TheFinishStepMailsTheApplicantTheLinkOfTheDeliveryCodeReport()
        {
            // Five approvals pass 01, 02, 03, 07 and 04, so ACT05 is the open step.
            string licence = AtStep(5);
            // Here the controller is wired through AccountAdministrationTests.Controller, so the
            // session app code has to be set by hand on the next line.
            var controller = AccountAdministrationTests.Controller(new AMELApplicantController(), new AccountAdministrationTests.FormContext("officer"));
            controller.Session["appCode"] = "PEL";
            var model = (AMELFormViewModel)Assert.IsType<ViewResult>(await controller.ApprovalAct05(OpenStep(licence), licence)).Model;
            using (WebRequestFakes.Current("officer"))
                controller.ApprovalAct05(model);

            // The mails are read back from the SMTP pickup directory set under
            // system.net/mailSettings in the configuration.
            string pickup = ((SmtpSection)ConfigurationManager.GetSection("system.net/mailSettings/smtp")).SpecifiedPickupDirectory.PickupDirectoryLocation;
            // Quoted-printable soft breaks ("=\r\n") are removed so that long lines can be matched
            // whole. Exactly one file must contain this application's registration number, which
            // AtStep sets to "REG-" plus the licence id.
            string mail = Directory.GetFiles(pickup).Select(f => File.ReadAllText(f).Replace("=\r\n", "")).Single(m => m.Contains("REG-" + licence));
            Assert.Contains("<b>Agus Salim</b>", mail);
            Assert.Contains("http://peldaren.test/Reports/GetPDFReport/" + licence, mail);
        }

        /// <summary>
        /// Checks that a revision replaces only the refused document that was sent again and leaves
        /// the other file as it was.
        /// </summary>
        [Fact]
        public async Task TheRevisionReplacesEachRefusedDocumentWithItsOwnUploadAndKeepsTheFileNotSentAgain()
        {
            string applicant = Guid.NewGuid().ToString().ToUpper(), licence = Guid.NewGuid().ToString().ToUpper(), user = Guid.NewGuid().ToString("N") + "@example.org";
            using (var db = new DbEntities())
            {
                db.t_mst_applicant.Add(new t_mst_applicant { id_applicant = applicant, fullname = "Rina Kusuma", is_active = true });
                // The licence is not a draft and starts at status WFS03.
                db.t_trx_license.Add(new t_trx_license { id_trx_license = licence, id_license_category = "LCAT01", id_license_type = "LC10", id_sop_type = "WL35",
                    id_applicant = applicant, id_wf_status = "WFS03", is_active = true, created_by = user, created_date = DateTime.Now });
                // Two documents are seeded, each with three bytes of data and marked as not
                // satisfied.
                foreach (var doc in new[] { "UPL01", "UPL02" })
                    db.t_trx_uploaded_document.Add(new t_trx_uploaded_document { id_trx_uploaded_doc = Guid.NewGuid().ToString().ToUpper(), id_trx_license = licence,
                        id_doc_category = doc, doc_file_name = doc + ".pdf", doc_file_data = new byte[] { 1, 2, 3 }, is_satisfied = false, is_active = true, created_date = DateTime.Now });
                db.SaveChanges();
            }
            string sn = ServiceInterface.StartWorkflow("AMELApplicant-WL35", licence, user);
            // The officer's R action sends the application back to the applicant for revision.
            using (WebRequestFakes.Current("officer"))
                ServiceInterface.DoActionWorkflow("R", sn, "PEL");

            // Both documents were refused; the applicant sends a new medical certificate only. The form posts each
            // document's id and its file field.
            var controller = WebRequestFakes.Controller<AMELApplicantController>(user);
            // The revision page is opened as the applicant, using the serial number of whichever
            // step is now active.
            var model = (AMELFormViewModel)Assert.IsType<ViewResult>(await controller.Revise(OpenStep(licence), licence)).Model;
            // The position of the medical document in the shown list decides the file key. For
            // example, index 1 gives "[1].File".
            int medical = model.MstDocUploadViewModel.FindIndex(a => a.id_doc_category == "UPL02");
            // The posted model carries only each document's id, as the page's form does. No file
            // names or data are posted back.
            var posted = new AMELFormViewModel { TrxLicenseViewModel = new TrxLicenseViewModel(),
                MstDocUploadViewModel = model.MstDocUploadViewModel.Select(a => new MstDocUploadViewModel { id_trx_uploaded_doc = a.id_trx_uploaded_doc }).ToList() };
            // The new file's content is 11 characters, which is the byte length expected for UPL02
            // below.
            controller.Http().request.files["[" + medical + "].File"] = new WebRequestFakes.FakeFile("medical-new.pdf", "new medical");
            using (WebRequestFakes.Current(user))
                controller.Revise(posted);

            // The rows are ordered by category, and ToList runs before the Select so the string
            // formatting happens in memory. The expected result is that UPL01 keeps its name and
            // its 3 bytes, while UPL02 holds the new upload of 11 bytes.
            using (var db = new DbEntities())
                Assert.Equal(new[] { "UPL01:UPL01.pdf:3", "UPL02:medical-new.pdf:11" }, db.t_trx_uploaded_document.Where(a => a.id_trx_license == licence)
                    .OrderBy(a => a.id_doc_category).ToList().Select(a => a.id_doc_category + ":" + a.doc_file_name + ":" + (a.doc_file_data == null ? 0 : a.doc_file_data.Length)));
        }

        // An AMEL application (WL35: steps 01 02 03 07 04 05 06) whose workflow has passed the given number of steps.
        static string AtStep(int passed)
        {
            // Every call makes a new applicant and a new licence, so two applications built by
            // AtStep never share rows.
            string applicant = Guid.NewGuid().ToString().ToUpper(), licence = Guid.NewGuid().ToString().ToUpper();
            using (var db = new DbEntities())
            {
                db.t_mst_applicant.Add(new t_mst_applicant { id_applicant = applicant, fullname = "Agus Salim", is_active = true });
                // The registration number "REG-" plus the licence id is what the mail tests search
                // the pickup directory for. The status starts at WFS05.
                db.t_trx_license.Add(new t_trx_license { id_trx_license = licence, id_license_category = "LCAT01", id_license_type = "LC10", id_sop_type = "WL35",
                    id_applicant = applicant, reg_no = "REG-" + licence, id_wf_status = "WFS05", is_active = true, created_by = "applicant@peldaren.local", created_date = DateTime.Now });
                db.SaveChanges();
            }
            // The returned serial number is ignored, because each approval below looks up the step
            // that is open at that moment.
            ServiceInterface.StartWorkflow("AMELApplicant-WL35", licence, "applicant@peldaren.local");
            // The serial number changes with every step, so each loop pass reads the active one
            // again before approving it.
            using (WebRequestFakes.Current("officer"))
                for (int i = 0; i < passed; i++)
                    ServiceInterface.DoActionWorkflow("Y", OpenStep(licence), "PEL");
            return licence;
        }

        /// <summary>
        /// Single throws unless the licence has exactly one active workflow row, so a call here
        /// also checks that no two steps are open at once.
        /// </summary>
        static string OpenStep(string licence)
        {
            using (var db = new DbEntities())
                return db.t_trx_wf.Single(a => a.id_tx == licence && a.is_active == true).sn;
        }
    }
}
