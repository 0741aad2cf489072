/*
 * Exercises FELApplicantController from the applicant's register form, through the officer's
 * approval steps, to the applicant's revision pages. Tests seed licences directly and start the
 * FELApplicant-<SOP> workflow with ServiceInterface. They move it step by step inside a fake
 * officer request, reading each new open step's serial number through OpenStep because every
 * action replaces it. Each page is first opened with a GET to get its model; posted form fields
 * such as action_Y, action_N or action_R choose the action, and fake files keyed by field name
 * supply uploads. Assertions then read the stored licence, documents, remarks and open workflow
 * step through a new database context.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using PELDAREN.Models;
using PELDAREN.Services;
using PELDAREN.ViewModels;
using PELDAREN.Web.Controllers;
using Xunit;

namespace PELDAREN.Tests
{
    // The FEL application (initial WL12) through FELApplicantController, the register form shape of the other licences
    // with rating lists (FAC, FOOL, their renewals), over the workflow service stand-in that test.sh starts.
    public class FELApplicantControllerTests
    {
        /// <summary>
        /// These are random for each instance, so every test has its own applicant and its own
        /// creator for the licences it seeds.
        /// </summary>
        readonly string applicant = Guid.NewGuid().ToString().ToUpper(), user = Guid.NewGuid().ToString("N") + "@example.org";

        public FELApplicantControllerTests()
        {
            using (var db = new DbEntities())
            {
                db.t_mst_applicant.Add(new t_mst_applicant { id_applicant = applicant, fullname = "Dewi Lestari", is_active = true });
                db.SaveChanges();
            }
        }

        [Fact]
        public void RegisterStoresTheDraftWithItsListsAndTheDocumentOfEachRow()
        {
            var controller = WebRequestFakes.Controller<FELApplicantController>(user);
            // The files keyed [0].File and [1].File belong to the first and second document rows
            // of the model, in list order.
            controller.Http().request.files["[0].File"] = new WebRequestFakes.FakeFile("id.pdf", "identity card");
            controller.Http().request.files["[1].File"] = new WebRequestFakes.FakeFile("medical.pdf", "medical");
            var model = new FELRegisterFormViewModel
            {
                id_license_category = "LCAT01", id_license_type = "LC07", id_sop_type = "WL12", id_applicant = applicant, total_flying_hours = 1500,
                MstDocUploadViewModel = new List<MstDocUploadViewModel> { new MstDocUploadViewModel { id_doc_category = "UPL01" }, new MstDocUploadViewModel { id_doc_category = "UPL02" } },
                TrxLicAircraftTypeRatingViewModel = new List<TrxLicAircraftTypeRatingViewModel> { new TrxLicAircraftTypeRatingViewModel { type_rating_name = "B737" } },
                TrxLicCompetencyCheckViewModel = new List<TrxLicCompetencyCheckViewModel> { new TrxLicCompetencyCheckViewModel { rating = "B737" } },
                TrxLicRecurrentTypeOfAircraftViewModel = new List<TrxLicRecurrentTypeOfAircraftViewModel> { new TrxLicRecurrentTypeOfAircraftViewModel { rating = "B737" } },
                TrxLicMedicalCertificateViewModel = new List<TrxLicMedicalCertificateViewModel> { new TrxLicMedicalCertificateViewModel { med_certi_no = "MED-1" } }
            };

            // The result of Register is not checked; only the rows stored for the applicant are.
            controller.Register(model);

            using (var db = new DbEntities())
            {
                // Single also checks that Register stored exactly one licence for this applicant.
                var licence = db.t_trx_license.Single(a => a.id_applicant == applicant);
                // The licence is stored as a draft at WFS01, with the posted SOP type and 1500
                // flying hours.
                Assert.Equal(new object[] { "WL12", "WFS01", true, 1500 }, new object[] { licence.id_sop_type, licence.id_wf_status, licence.is_draft, licence.total_flying_hours });
                Assert.Equal("B737", db.t_trx_lic_aircraft_type_rating.Single(a => a.id_trx_license == licence.id_trx_license).type_rating_name);
                Assert.Equal(1, db.t_trx_lic_competency_check.Count(a => a.id_trx_license == licence.id_trx_license));
                Assert.Equal(1, db.t_trx_lic_recurrent_type_of_aircraft.Count(a => a.id_trx_license == licence.id_trx_license));
                // Each document row is stored with its category and the name of the file at its
                // index: UPL01 gets id.pdf and UPL02 gets medical.pdf.
                Assert.Equal(new[] { "UPL01:id.pdf", "UPL02:medical.pdf" }, db.t_trx_uploaded_document.Where(a => a.id_trx_license == licence.id_trx_license)
                    .OrderBy(a => a.id_doc_category).ToList().Select(a => a.id_doc_category + ":" + a.doc_file_name));
            }
        }

        [Fact]
        public void TheApprovalOfAnInitialLicenceSendsItToPrintWithItsIssueDate()
        {
            string licence = Guid.NewGuid().ToString().ToUpper();
            using (var db = new DbEntities())
            {
                // The licence starts at WFS02 as a draft before its workflow is started.
                db.t_trx_license.Add(new t_trx_license { id_trx_license = licence, id_license_type = "LC07", id_sop_type = "WL12", id_applicant = applicant,
                    id_wf_status = "WFS02", is_draft = true, is_active = true, created_by = user, created_date = DateTime.Now });
                db.SaveChanges();
            }
            string sn = ServiceInterface.StartWorkflow("FELApplicant-WL12", licence, user);
            using (WebRequestFakes.Current("officer"))
            {
                // Two Y actions bring the workflow from its first step to ACT03, and the second
                // action uses the step that the first one opened.
                ServiceInterface.DoActionWorkflow("Y", sn, "PEL");
                ServiceInterface.DoActionWorkflow("Y", OpenStep(licence), "PEL");
                sn = OpenStep(licence);
                var controller = WebRequestFakes.Controller<FELApplicantController>("officer", appCode: "PEL");
                // The GET provides the model that is posted back with a note and action_Y.
                var model = (FELApprovalViewModel)Assert.IsType<ViewResult>(controller.ApprovalAct03(sn, licence)).Model;
                model.Notes = "Approved";
                controller.Http().request.form["action_Y"] = "Y";

                controller.ApprovalAct03(model);
            }

            using (var db = new DbEntities())
            {
                var row = db.t_trx_license.Find(licence);
                // Approval at ACT03 sets status WFS05, fills in the issue date and leaves the
                // workflow open at ACT04.
                Assert.Equal("WFS05", row.id_wf_status);
                Assert.NotNull(row.lic_issued_date);
                Assert.Equal("ACT04", db.t_trx_wf.Single(a => a.id_tx == licence && a.is_active == true).activity_name);
            }
        }

        [Fact]
        public void ARemarkOnOneDocumentAtAct03IsLoggedForThatDocumentOnly()
        {
            string licence = Guid.NewGuid().ToString().ToUpper(), identity = Guid.NewGuid().ToString().ToUpper(), medical = Guid.NewGuid().ToString().ToUpper();
            using (var db = new DbEntities())
            {
                db.t_trx_license.Add(new t_trx_license { id_trx_license = licence, id_license_type = "LC07", id_sop_type = "WL12", id_applicant = applicant,
                    id_wf_status = "WFS02", is_draft = true, is_active = true, created_by = user, created_date = DateTime.Now });
                // Two documents of different categories, with the identity card created a minute
                // before the medical certificate.
                db.t_trx_uploaded_document.Add(new t_trx_uploaded_document { id_trx_uploaded_doc = identity, id_trx_license = licence, id_doc_category = "UPL01",
                    doc_file_name = "id.pdf", is_active = true, created_date = DateTime.Now.AddMinutes(-1) });
                db.t_trx_uploaded_document.Add(new t_trx_uploaded_document { id_trx_uploaded_doc = medical, id_trx_license = licence, id_doc_category = "UPL02",
                    doc_file_name = "medical.pdf", is_active = true, created_date = DateTime.Now });
                db.SaveChanges();
            }
            string sn = ServiceInterface.StartWorkflow("FELApplicant-WL12", licence, user);
            using (WebRequestFakes.Current("officer"))
            {
                ServiceInterface.DoActionWorkflow("Y", sn, "PEL");
                ServiceInterface.DoActionWorkflow("Y", OpenStep(licence), "PEL");
                sn = OpenStep(licence);
                var controller = WebRequestFakes.Controller<FELApplicantController>("officer", appCode: "PEL");
                var model = (FELApprovalViewModel)Assert.IsType<ViewResult>(controller.ApprovalAct03(sn, licence)).Model;
                // One document is accepted and the other is refused with a remark, and action_N
                // posts the refusal.
                model.MstDocUploadViewModel.Single(a => a.id_trx_uploaded_doc == identity).is_satisfied = true;
                var refused = model.MstDocUploadViewModel.Single(a => a.id_trx_uploaded_doc == medical);
                refused.is_satisfied = false;
                refused.doc_remark = "The medical certificate has expired";
                controller.Http().request.form["action_N"] = "N";

                controller.ApprovalAct03(model);
            }

            using (var db = new DbEntities())
            {
                // Only the refused document gets a remark row; each row is mapped back to its
                // category so the comparison can be read.
                Assert.Equal(new[] { "UPL02:The medical certificate has expired" }, db.t_trx_uploaded_document_remarks.Where(r => r.id_trx_uploaded_doc == identity || r.id_trx_uploaded_doc == medical)
                    .ToList().Select(r => (r.id_trx_uploaded_doc == identity ? "UPL01" : "UPL02") + ":" + r.doc_remark));
                // Each document's satisfied flag follows the value that was posted for it.
                Assert.Equal(new bool?[] { true, false }, new[] { db.t_trx_uploaded_document.Find(identity).is_satisfied, db.t_trx_uploaded_document.Find(medical).is_satisfied });
            }
        }

        [Fact]
        public void ARevisionAtAct02WhoseNoticeToTheApplicantFailsGoesToTheErrorPage()
        {
            string licence = Guid.NewGuid().ToString().ToUpper();
            using (var db = new DbEntities())
            {
                // The licence's creator has no user account, so the revision notice has no addressee.
                db.t_trx_license.Add(new t_trx_license { id_trx_license = licence, id_license_type = "LC07", id_sop_type = "WL12", id_applicant = applicant,
                    id_wf_status = "WFS02", is_active = true, created_by = user, created_date = DateTime.Now });
                db.SaveChanges();
            }
            ActionResult result;
            var controller = WebRequestFakes.Controller<FELApplicantController>("officer", appCode: "PEL");
            AccountAdministrationTests.Controller(controller, controller.HttpContext);
            using (WebRequestFakes.Current("officer"))
            {
                // One Y action opens ACT02, and OpenStep reads that step's serial number for the
                // GET.
                ServiceInterface.DoActionWorkflow("Y", ServiceInterface.StartWorkflow("FELApplicant-WL12", licence, user), "PEL");
                var model = (FELApprovalViewModel)Assert.IsType<ViewResult>(controller.ApprovalAct02(OpenStep(licence), licence)).Model;
                model.Notes = "Logbook missing";
                // action_R selects the send-back, which notifies the licence's creator.
                controller.Http().request.form["action_R"] = "R";

                result = controller.ApprovalAct02(model);
            }

            // The failed notice ends in a redirect to InternalError.
            Assert.Equal("InternalError", Assert.IsType<RedirectToRouteResult>(result).RouteValues["action"]);
        }

        [Fact]
        public void FinishingWithoutALicenceScanStoresNoEmptyUpload()
        {
            string licence = Guid.NewGuid().ToString().ToUpper();
            using (var db = new DbEntities())
            {
                db.t_trx_license.Add(new t_trx_license { id_trx_license = licence, id_license_type = "LC07", id_sop_type = "WL12", id_applicant = applicant,
                    id_wf_status = "WFS02", is_active = true, created_by = user, created_date = DateTime.Now });
                db.SaveChanges();
            }
            ServiceInterface.StartWorkflow("FELApplicant-WL12", licence, user);
            using (WebRequestFakes.Current("officer"))
            {
                // Four Y actions move the workflow from its first step to the step that
                // ApprovalAct05 handles.
                for (int step = 1; step <= 4; step++)
                    ServiceInterface.DoActionWorkflow("Y", OpenStep(licence), "PEL");
                var controller = WebRequestFakes.Controller<FELApplicantController>("officer", appCode: "PEL");
                var model = (FELApprovalViewModel)Assert.IsType<ViewResult>(controller.ApprovalAct05(OpenStep(licence), licence)).Model;
                model.TrxLicenseUploadViewModel = new TrxLicenseUploadViewModel();
                controller.Http().request.form["action_Y"] = "Y";
                // An empty upload model, together with a file entry whose name and content are
                // both empty, makes up a post without a licence scan.
                controller.Http().request.files["TrxLicenseUploadViewModel.File"] = new WebRequestFakes.FakeFile("", "");

                controller.ApprovalAct05(model);
            }

            using (var db = new DbEntities())
            {
                // Finishing sets WFS07 and stores no upload row for the empty file.
                Assert.Equal("WFS07", db.t_trx_license.Find(licence).id_wf_status);
                Assert.False(db.t_trx_license_upload.Any(a => a.id_trx_license == licence));
            }
        }

        [Fact]
        public void AnApprovalPostedAfterAnotherApplicationWasOpenedMovesNeitherWorkflow()
        {
            string first = Guid.NewGuid().ToString().ToUpper(), second = Guid.NewGuid().ToString().ToUpper();
            using (var db = new DbEntities())
            {
                foreach (string licence in new[] { first, second })
                    db.t_trx_license.Add(new t_trx_license { id_trx_license = licence, id_license_type = "LC07", id_sop_type = "WL12", id_applicant = applicant,
                        id_wf_status = "WFS02", is_draft = true, is_active = true, created_by = user, created_date = DateTime.Now });
                db.SaveChanges();
            }
            ActionResult result;
            using (WebRequestFakes.Current("officer"))
            {
                // Both licences are moved twice, so each one waits at ACT03.
                foreach (string licence in new[] { first, second })
                {
                    ServiceInterface.DoActionWorkflow("Y", ServiceInterface.StartWorkflow("FELApplicant-WL12", licence, user), "PEL");
                    ServiceInterface.DoActionWorkflow("Y", OpenStep(licence), "PEL");
                }
                var controller = WebRequestFakes.Controller<FELApplicantController>("officer", appCode: "PEL");
                var model = (FELApprovalViewModel)Assert.IsType<ViewResult>(controller.ApprovalAct03(OpenStep(first), first)).Model;
                // Opening the second application on the same controller before posting the first
                // one is the case under test.
                controller.ApprovalAct03(OpenStep(second), second);
                controller.Http().request.form["action_Y"] = "Y";

                result = controller.ApprovalAct03(model);
            }

            // The stale post redirects to InternalError, and both workflows stay at ACT03.
            Assert.Equal("InternalError", Assert.IsType<RedirectToRouteResult>(result).RouteValues["action"]);
            using (var db = new DbEntities())
                Assert.Equal(new[] { "ACT03", "ACT03" }, new[] { first, second }.Select(l => db.t_trx_wf.Single(a => a.id_tx == l && a.is_active == true).activity_name));
        }

        [Fact]
        public void ARevisionPostedAfterAnotherRevisionWasOpenedMovesNeitherWorkflow()
        {
            var licences = new[] { Guid.NewGuid().ToString().ToUpper(), Guid.NewGuid().ToString().ToUpper() };
            using (var db = new DbEntities())
            {
                foreach (string licence in licences)
                    db.t_trx_license.Add(new t_trx_license { id_trx_license = licence, id_license_type = "LC07", id_sop_type = "WL12", id_applicant = applicant,
                        id_wf_status = "WFS02", is_active = true, created_by = user, created_date = DateTime.Now });
                db.SaveChanges();
            }
            // Each licence is sent back from its first step, which opens a revision step for the
            // applicant.
            using (WebRequestFakes.Current("officer"))
                foreach (string licence in licences)
                    ServiceInterface.DoActionWorkflow("R", ServiceInterface.StartWorkflow("FELApplicant-WL12", licence, user), "PEL");
            // The serial numbers of both revision steps before the post, which are compared again
            // at the end.
            var steps = licences.Select(OpenStep).ToArray();
            var controller = WebRequestFakes.Controller<FELApplicantController>(user);
            var first = (FELApprovalViewModel)Assert.IsType<ViewResult>(controller.Revise(steps[0], licences[0])).Model;
            // The second revision is opened on the same controller before the first page's model
            // is posted.
            controller.Revise(steps[1], licences[1]);

            ActionResult result;
            using (WebRequestFakes.Current(user))
                result = controller.Revise(first);

            Assert.Equal("InternalError", Assert.IsType<RedirectToRouteResult>(result).RouteValues["action"]);
            // Neither workflow moved, so the open steps keep their serial numbers.
            Assert.Equal(steps, licences.Select(OpenStep));
        }

        /// <summary>
        /// Runs once for the initial SOP WL12 through Revise and once for WL16 through
        /// RenewalRevise.
        /// </summary>
        [Theory]
        [InlineData("WL12")]
        [InlineData("WL16")]
        public void ARevisedDocumentTakesTheExtensionAndSizeOfTheNewFile(string sop)
        {
            string licence = Guid.NewGuid().ToString().ToUpper();
            using (var db = new DbEntities())
            {
                db.t_trx_license.Add(new t_trx_license { id_trx_license = licence, id_license_type = "LC07", id_sop_type = sop, id_applicant = applicant,
                    id_wf_status = "WFS02", is_active = true, created_by = user, created_date = DateTime.Now });
                // The stored file is identity.pdf, unsatisfied, with 3 bytes of data, so every
                // asserted value differs from what was stored.
                db.t_trx_uploaded_document.Add(new t_trx_uploaded_document { id_trx_uploaded_doc = Guid.NewGuid().ToString().ToUpper(), id_trx_license = licence, id_doc_category = "UPL01",
                    doc_file_name = "identity.pdf", doc_file_extension = ".pdf", doc_file_data = new byte[] { 1, 2, 3 }, doc_file_size = 3, is_satisfied = false, is_active = true, created_date = DateTime.Now });
                db.SaveChanges();
            }
            // The workflow name is built from the SOP type, giving FELApplicant-WL12 or
            // FELApplicant-WL16.
            string sn = ServiceInterface.StartWorkflow("FELApplicant-" + sop, licence, user);
            using (WebRequestFakes.Current("officer"))
                ServiceInterface.DoActionWorkflow("R", sn, "PEL");
            var controller = WebRequestFakes.Controller<FELApplicantController>(user);
            bool renewal = sop == "WL16";
            // Renewals open RenewalRevise and the initial licence opens Revise; both return a view
            // whose model lists the document ids.
            var shown = (ViewResult)(renewal ? controller.RenewalRevise(OpenStep(licence), licence) : controller.Revise(OpenStep(licence), licence));
            // The key [0].File matches the single entry of the posted document list.
            controller.Http().request.files["[0].File"] = new WebRequestFakes.FakeFile("identity.jpg", "scanned identity card");
            // The form posts the licence id and the document ids besides the file.
            var posted = new FELApprovalViewModel { TrxLicenseViewModel = new TrxLicenseViewModel { id_trx_license = licence }, MstDocUploadViewModel = ((FELApprovalViewModel)shown.Model).MstDocUploadViewModel
                .Select(a => new MstDocUploadViewModel { id_trx_uploaded_doc = a.id_trx_uploaded_doc }).ToList() };
            using (WebRequestFakes.Current(user))
                if (renewal) controller.RenewalRevise(posted); else controller.Revise(posted);

            using (var db = new DbEntities())
            {
                var doc = db.t_trx_uploaded_document.Single(a => a.id_trx_license == licence);
                // The 21 characters of the fake content give a size and data length of 21,
                // replacing the stored 3, together with the new name and its .jpg extension.
                Assert.Equal(new object[] { "identity.jpg", ".jpg", 21, 21 }, new object[] { doc.doc_file_name, doc.doc_file_extension, doc.doc_file_size, doc.doc_file_data.Length });
            }
        }

        /// <summary>
        /// Returns the serial number of the licence's single active workflow step; Single throws if
        /// no step or several steps are open.
        /// </summary>
        static string OpenStep(string licence)
        {
            using (var db = new DbEntities())
                return db.t_trx_wf.Single(a => a.id_tx == licence && a.is_active == true).sn;
        }
    }
}
