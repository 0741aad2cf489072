/*
 * Runs the licence workflow end to end. Each test seeds its own t_trx_license rows under fresh
 * GUID keys, starts a workflow through ServiceInterface and advances it with officer actions. It
 * then calls FOOLApplicantController's GET action and feeds that view model back into the POST,
 * with form fields and files set on the faked request in between. Results are read back through
 * new DbEntities contexts, and OpenStep supplies the serial number each workflow action needs.
 */
using System;
using System.Linq;
using System.Web.Mvc;
using PELDAREN.Models;
using PELDAREN.Services;
using PELDAREN.ViewModels;
using PELDAREN.Web.Controllers;
using Xunit;

namespace PELDAREN.Tests
{
    // The FOOL renewal (WL17) through FOOLApplicantController over the seeded workflow and the workflow service stand-in
    // that test.sh starts.
    public class FOOLApplicantControllerTests
    {
        [Fact]
        public void RejectingARenewalAtAct07EndsItsWorkflowInsteadOfSendingItToPrint()
        {
            // Fresh GUIDs keep this test's licence and user apart from other rows in the shared
            // database, so Find and Single below match only what this test wrote.
            string licence = Guid.NewGuid().ToString().ToUpper(), user = Guid.NewGuid().ToString("N") + "@example.org";
            using (var db = new DbEntities())
            {
                // Unlike the other tests' licences, this one is WL17 and is seeded as a draft.
                db.t_trx_license.Add(new t_trx_license { id_trx_license = licence, id_license_type = "LC08", id_sop_type = "WL17", id_applicant = Guid.NewGuid().ToString().ToUpper(),
                    id_wf_status = "WFS02", is_draft = true, is_active = true, created_by = user, created_date = DateTime.Now });
                db.SaveChanges();
            }
            // The serial number returned is the first open step's; each action opens another, so
            // later steps are read back with OpenStep.
            string sn = ServiceInterface.StartWorkflow("FOOLApplicant-WL17", licence, user);
            using (WebRequestFakes.Current("officer"))
            {
                // Three approvals (Y), run inside the officer's faked request, bring the workflow
                // to the step ApprovalAct07 serves.
                ServiceInterface.DoActionWorkflow("Y", sn, "PEL");
                ServiceInterface.DoActionWorkflow("Y", OpenStep(licence), "PEL");
                ServiceInterface.DoActionWorkflow("Y", OpenStep(licence), "PEL");
                // Kept so the assertions can check the action recorded on this exact step.
                sn = OpenStep(licence);
                var controller = WebRequestFakes.Controller<FOOLApplicantController>("officer", appCode: "PEL");
                // The GET must return a ViewResult; its model is posted back, as the rendered form
                // would be.
                var model = (FOOLApprovalFormViewModel)Assert.IsType<ViewResult>(controller.ApprovalAct07(sn, licence)).Model;
                model.Notes = "Rejected";
                // Rejection is chosen by an action_N field set on the request form, not by
                // anything on the model.
                controller.Http().request.form["action_N"] = "N";

                controller.ApprovalAct07(model);
            }

            using (var db = new DbEntities())
            {
                // WFS04, action N on the rejected step and no active step left; OpenStep would now
                // throw, so the last check uses Any.
                Assert.Equal("WFS04", db.t_trx_license.Find(licence).id_wf_status);
                Assert.Equal("N", db.t_trx_wf.Single(a => a.sn == sn).action_name);
                Assert.False(db.t_trx_wf.Any(a => a.id_tx == licence && a.is_active == true));
            }
        }

        [Fact]
        public void ARevisedDocumentTakesTheExtensionAndSizeOfTheNewFile()
        {
            string licence = Guid.NewGuid().ToString().ToUpper(), user = Guid.NewGuid().ToString("N") + "@example.org";
            using (var db = new DbEntities())
            {
                // One uploaded PDF of 3 bytes whose name, extension and size the revision must
                // replace.
                db.t_trx_license.Add(new t_trx_license { id_trx_license = licence, id_license_type = "LC08", id_sop_type = "WL18", id_applicant = Guid.NewGuid().ToString().ToUpper(),
                    id_wf_status = "WFS02", is_active = true, created_by = user, created_date = DateTime.Now });
                db.t_trx_uploaded_document.Add(new t_trx_uploaded_document { id_trx_uploaded_doc = Guid.NewGuid().ToString().ToUpper(), id_trx_license = licence, id_doc_category = "UPL01",
                    doc_file_name = "identity.pdf", doc_file_extension = ".pdf", doc_file_data = new byte[] { 1, 2, 3 }, doc_file_size = 3, is_satisfied = false, is_active = true, created_date = DateTime.Now });
                db.SaveChanges();
            }
            // The officer's R action opens the step that Revise works on.
            string sn = ServiceInterface.StartWorkflow("FOOLApplicant-WL18", licence, user);
            using (WebRequestFakes.Current("officer"))
                ServiceInterface.DoActionWorkflow("R", sn, "PEL");
            // The applicant (the licence's created_by) revises, not the officer.
            var controller = WebRequestFakes.Controller<FOOLApplicantController>(user);
            var model = (FOOLApprovalFormViewModel)Assert.IsType<ViewResult>(controller.Revise(OpenStep(licence), licence)).Model;
            // [0].File belongs to the first MstDocUploadViewModel entry; its content has 21
            // characters, the size expected below.
            controller.Http().request.files["[0].File"] = new WebRequestFakes.FakeFile("identity.jpg", "scanned identity card");
            // The form posts the licence id and the document ids besides the file.
            using (WebRequestFakes.Current(user))
                controller.Revise(new FOOLApprovalFormViewModel { TrxLicenseViewModel = new TrxLicenseViewModel { id_trx_license = licence }, MstDocUploadViewModel = model.MstDocUploadViewModel.Select(a => new MstDocUploadViewModel { id_trx_uploaded_doc = a.id_trx_uploaded_doc }).ToList() });

            using (var db = new DbEntities())
            {
                // Single also shows the existing row was updated, not a second one added.
                var doc = db.t_trx_uploaded_document.Single(a => a.id_trx_license == licence);
                Assert.Equal(new object[] { "identity.jpg", ".jpg", 21, 21 }, new object[] { doc.doc_file_name, doc.doc_file_extension, doc.doc_file_size, doc.doc_file_data.Length });
            }
        }

        [Fact]
        public void ARevisionPostedAfterAnotherRevisionWasOpenedMovesNeitherWorkflow()
        {
            string user = Guid.NewGuid().ToString("N") + "@example.org";
            var licences = new[] { Guid.NewGuid().ToString().ToUpper(), Guid.NewGuid().ToString().ToUpper() };
            using (var db = new DbEntities())
            {
                foreach (string licence in licences)
                    db.t_trx_license.Add(new t_trx_license { id_trx_license = licence, id_license_type = "LC08", id_sop_type = "WL18", id_applicant = Guid.NewGuid().ToString().ToUpper(),
                        id_wf_status = "WFS02", is_active = true, created_by = user, created_date = DateTime.Now });
                db.SaveChanges();
            }
            using (WebRequestFakes.Current("officer"))
                foreach (string licence in licences)
                    ServiceInterface.DoActionWorkflow("R", ServiceInterface.StartWorkflow("FOOLApplicant-WL18", licence, user), "PEL");
            // Open steps are recorded before any revision so the end can check that neither moved.
            var steps = licences.Select(OpenStep).ToArray();
            var controller = WebRequestFakes.Controller<FOOLApplicantController>(user);
            var first = (FOOLApprovalFormViewModel)Assert.IsType<ViewResult>(controller.Revise(steps[0], licences[0])).Model;
            // The same controller opens the second revision, so the first form is posted after
            // another revision was opened.
            controller.Revise(steps[1], licences[1]);

            ActionResult result;
            using (WebRequestFakes.Current(user))
                result = controller.Revise(first);

            // The post redirects to InternalError and both licences keep the steps read before, so
            // neither workflow advanced.
            Assert.Equal("InternalError", Assert.IsType<RedirectToRouteResult>(result).RouteValues["action"]);
            Assert.Equal(steps, licences.Select(OpenStep));
        }

        [Fact]
        public void FinishingWithoutALicenceScanStoresNoEmptyUpload()
        {
            string licence = Guid.NewGuid().ToString().ToUpper(), user = Guid.NewGuid().ToString("N") + "@example.org";
            using (var db = new DbEntities())
            {
                db.t_trx_license.Add(new t_trx_license { id_trx_license = licence, id_license_type = "LC08", id_sop_type = "WL18", id_applicant = Guid.NewGuid().ToString().ToUpper(),
                    id_wf_status = "WFS02", is_active = true, created_by = user, created_date = DateTime.Now });
                db.SaveChanges();
            }
            ServiceInterface.StartWorkflow("FOOLApplicant-WL18", licence, user);
            using (WebRequestFakes.Current("officer"))
            {
                // Four approvals reach the step that ApprovalAct05 serves.
                for (int step = 1; step <= 4; step++)
                    ServiceInterface.DoActionWorkflow("Y", OpenStep(licence), "PEL");
                var controller = WebRequestFakes.Controller<FOOLApplicantController>("officer", appCode: "PEL");
                var model = (FOOLApprovalFormViewModel)Assert.IsType<ViewResult>(controller.ApprovalAct05(OpenStep(licence), licence)).Model;
                // An empty upload model and a file with no name and no content, as when no scan is
                // chosen.
                model.TrxLicenseUploadViewModel = new TrxLicenseUploadViewModel();
                controller.Http().request.files["TrxLicenseUploadViewModel.File"] = new WebRequestFakes.FakeFile("", "");

                controller.ApprovalAct05(model);
            }

            using (var db = new DbEntities())
            {
                // The step still completes (WFS07) while no upload row is written.
                Assert.Equal("WFS07", db.t_trx_license.Find(licence).id_wf_status);
                Assert.False(db.t_trx_license_upload.Any(a => a.id_trx_license == licence));
            }
        }

        /// <summary>
        /// Single throws on zero or several active steps, so every caller depends on exactly one
        /// open step per licence.
        /// </summary>
        static string OpenStep(string licence)
        {
            using (var db = new DbEntities())
                return db.t_trx_wf.Single(a => a.id_tx == licence && a.is_active == true).sn;
        }
    }
}
