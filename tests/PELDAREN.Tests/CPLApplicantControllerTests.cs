/*
 * Exercises CPLApplicantController's approval and revision pages against workflows started through
 * ServiceInterface. Each test seeds a licence with one uploaded document through Licence and moves
 * its workflow to the wanted step with DoActionWorkflow inside a fake officer request. It then
 * opens that step's page to get the form model, posts the model, and checks the stored licence,
 * notes, documents or open step. Each workflow action opens a new step, so OpenStep rereads the
 * single active workflow row after every move. The constructor seeds a fresh applicant for each
 * test.
 */
using System;
using System.Linq;
using System.Web.Mvc;
using PELDAREN.Helpers;
using PELDAREN.Models;
using PELDAREN.Services;
using PELDAREN.ViewModels;
using PELDAREN.Web.Controllers;
using Xunit;

namespace PELDAREN.Tests
{
    // The CPL application (WL06) and renewal (WL09) through CPLApplicantController, over the seeded workflows and the
    // workflow service stand-in that test.sh starts.
    public class CPLApplicantControllerTests
    {
        /// <summary>
        /// These are random for each instance, so every test has its own applicant and its own
        /// creator for the licences it seeds.
        /// </summary>
        readonly string applicant = Guid.NewGuid().ToString().ToUpper(), user = Guid.NewGuid().ToString("N") + "@example.org";

        public CPLApplicantControllerTests()
        {
            using (var db = new DbEntities())
            {
                db.t_mst_applicant.Add(new t_mst_applicant { id_applicant = applicant, fullname = "Budi Hartono", radio_telephone_number = "PK-BH1", is_active = true });
                db.SaveChanges();
            }
        }

        [Fact]
        public void ARenewalRejectedAtTheExamResultStepGetsNoIssueDate()
        {
            string licence = Licence("WL09");
            // StartWorkflow returns the serial number of the first open step, which the first
            // action below uses.
            string sn = ServiceInterface.StartWorkflow("CPLApplicant-WL09", licence, user);
            // Each Y action that returns "1" moves the workflow on, and the next open step's
            // serial number is read; any other result sets sn to null. Three moves should end at
            // ACT07, as asserted next.
            using (WebRequestFakes.Current("officer"))
                for (int i = 0; i < 3; i++)
                    sn = ServiceInterface.DoActionWorkflow("Y", sn, "PEL") == "1" ? OpenStep(licence).sn : null;
            Assert.Equal("ACT07", OpenStep(licence).activity_name);
            var controller = WebRequestFakes.Controller<CPLApplicantController>("officer", appCode: "PEL");
            // The GET builds the model the officer sees at ACT07, and the same model is posted
            // back after N is chosen.
            var model = (CPLApprovalFormViewModel)Assert.IsType<ViewResult>(controller.ApprovalAct07(sn, licence)).Model;
            // The form field action_N selects the reject action for the post below.
            controller.Http().request.form["action_N"] = "N";

            // The post runs inside a fake current request for officer, as every post in this class
            // does.
            using (WebRequestFakes.Current("officer"))
                controller.ApprovalAct07(model);

            using (var db = new DbEntities())
            {
                var stored = db.t_trx_license.Find(licence);
                // A rejection at this step leaves the issue date empty.
                Assert.Equal(WorkflowStatus.REJECTED, stored.id_wf_status);
                Assert.Null(stored.lic_issued_date);
            }
        }

        [Fact]
        public void ARevisionOfALicenceWithoutRatingOrCheckRowsIsStored()
        {
            string licence = Licence("WL06");
            string sn = ServiceInterface.StartWorkflow("CPLApplicant-WL06", licence, user);
            // The officer's R action sends the licence back, which opens a new step whose serial
            // number is read next.
            using (WebRequestFakes.Current("officer"))
                ServiceInterface.DoActionWorkflow("R", sn, "PEL");
            sn = OpenStep(licence).sn;
            var controller = WebRequestFakes.Controller<CPLApplicantController>(user);
            // The revision page's model supplies the document ids that are posted below.
            var model = (CPLApprovalFormViewModel)Assert.IsType<ViewResult>(controller.Revise(sn, licence)).Model;
            // A form without category rating or check rows posts neither list.
            var posted = new CPLApprovalFormViewModel
            {
                TrxLicenseViewModel = new TrxLicenseViewModel { id_trx_license = licence },
                MstDocUploadViewModel = model.MstDocUploadViewModel.Select(a => new MstDocUploadViewModel { id_trx_uploaded_doc = a.id_trx_uploaded_doc }).ToList(),
                Notes = "Medical certificate renewed"
            };

            ActionResult result;
            using (WebRequestFakes.Current(user))
                result = controller.Revise(posted);

            // A successful revision redirects to Index.
            Assert.Equal("Index", Assert.IsType<RedirectToRouteResult>(result).RouteValues["action"]);
            using (var db = new DbEntities())
            {
                // The resubmitted licence moves to INPROGRESS, and its note is stored against the
                // serial number of the revision step that was posted.
                Assert.Equal(WorkflowStatus.INPROGRESS, db.t_trx_license.Find(licence).id_wf_status);
                Assert.Equal("Medical certificate renewed", db.t_trx_license_notes.Single(a => a.id_trx_license == licence && a.wf_sn == sn).notes);
            }
        }

        [Fact]
        public void ARevisedDocumentTakesTheExtensionAndSizeOfTheNewFile()
        {
            string licence = Licence("WL06");
            using (var db = new DbEntities())
            {
                var stored = db.t_trx_uploaded_document.Single(a => a.id_trx_license == licence);
                // The stored document starts as an unsatisfied .pdf of 3 bytes, so every asserted
                // value differs from what was stored before the revision.
                stored.is_satisfied = false;
                stored.doc_file_extension = ".pdf";
                stored.doc_file_size = 3;
                db.SaveChanges();
            }
            string sn = ServiceInterface.StartWorkflow("CPLApplicant-WL06", licence, user);
            using (WebRequestFakes.Current("officer"))
                ServiceInterface.DoActionWorkflow("R", sn, "PEL");
            var controller = WebRequestFakes.Controller<CPLApplicantController>(user);
            var model = (CPLApprovalFormViewModel)Assert.IsType<ViewResult>(controller.Revise(OpenStep(licence).sn, licence)).Model;
            // The key [0].File matches the first entry of the posted document list, which is the
            // licence's only document.
            controller.Http().request.files["[0].File"] = new WebRequestFakes.FakeFile("ktp.jpg", "scanned identity card");
            // The form posts the licence id and the document ids besides the file.
            using (WebRequestFakes.Current(user))
                controller.Revise(new CPLApprovalFormViewModel { TrxLicenseViewModel = new TrxLicenseViewModel { id_trx_license = licence }, MstDocUploadViewModel = model.MstDocUploadViewModel.Select(a => new MstDocUploadViewModel { id_trx_uploaded_doc = a.id_trx_uploaded_doc }).ToList() });

            using (var db = new DbEntities())
            {
                var doc = db.t_trx_uploaded_document.Single(a => a.id_trx_license == licence);
                // The fake file's content has 21 characters, which gives the asserted size and
                // data length of 21 alongside the new name and its .jpg extension.
                Assert.Equal(new object[] { "ktp.jpg", ".jpg", 21, 21 }, new object[] { doc.doc_file_name, doc.doc_file_extension, doc.doc_file_size, doc.doc_file_data.Length });
            }
        }

        [Fact]
        public void ARevisionPostedAfterAnotherRevisionWasOpenedMovesNeitherWorkflow()
        {
            // Two licences of the same applicant are each sent back once, so each has an open
            // revision step.
            var licences = new[] { Licence("WL06"), Licence("WL06") };
            using (WebRequestFakes.Current("officer"))
                foreach (string licence in licences)
                    ServiceInterface.DoActionWorkflow("R", ServiceInterface.StartWorkflow("CPLApplicant-WL06", licence, user), "PEL");
            // The open steps' serial numbers before any post, which are compared again at the end.
            var steps = licences.Select(l => OpenStep(l).sn).ToArray();
            var controller = WebRequestFakes.Controller<CPLApplicantController>(user);
            var first = (CPLApprovalFormViewModel)Assert.IsType<ViewResult>(controller.Revise(steps[0], licences[0])).Model;
            // Opening the second revision on the same controller before posting the first one is
            // the case under test.
            controller.Revise(steps[1], licences[1]);

            ActionResult result;
            using (WebRequestFakes.Current(user))
                result = controller.Revise(first);

            // The stale post must redirect to InternalError and leave both open steps' serial
            // numbers unchanged.
            Assert.Equal("InternalError", Assert.IsType<RedirectToRouteResult>(result).RouteValues["action"]);
            Assert.Equal(steps, licences.Select(l => OpenStep(l).sn));
        }

        [Fact]
        public void FinishingWithoutALicenceScanStoresNoEmptyUpload()
        {
            string licence = Licence("WL06");
            ServiceInterface.StartWorkflow("CPLApplicant-WL06", licence, user);
            var controller = WebRequestFakes.Controller<CPLApplicantController>("officer", appCode: "PEL");
            using (WebRequestFakes.Current("officer"))
            {
                // Four Y actions bring the workflow from its first step to the step that
                // ApprovalAct05 handles.
                for (int step = 1; step <= 4; step++)
                    ServiceInterface.DoActionWorkflow("Y", OpenStep(licence).sn, "PEL");
                var model = (CPLApprovalFormViewModel)Assert.IsType<ViewResult>(controller.ApprovalAct05(OpenStep(licence).sn, licence)).Model;
                // An empty upload model, together with a file entry whose name and content are
                // both empty, makes up a form posted without a licence scan.
                model.TrxLicenseUploadViewModel = new TrxLicenseUploadViewModel();
                controller.Http().request.files["TrxLicenseUploadViewModel.File"] = new WebRequestFakes.FakeFile("", "");

                controller.ApprovalAct05(model);
            }

            using (var db = new DbEntities())
            {
                // Finishing still reaches FINISHED, and no licence upload row is created for the
                // empty file.
                Assert.Equal(WorkflowStatus.FINISHED, db.t_trx_license.Find(licence).id_wf_status);
                Assert.False(db.t_trx_license_upload.Any(a => a.id_trx_license == licence));
            }
        }

        [Fact]
        public void AnApprovalPostedAfterAnotherApplicationWasOpenedMovesNeitherWorkflow()
        {
            string first = Licence("WL06"), second = Licence("WL06");
            string sn = ServiceInterface.StartWorkflow("CPLApplicant-WL06", first, user);
            string other = ServiceInterface.StartWorkflow("CPLApplicant-WL06", second, user);
            var controller = WebRequestFakes.Controller<CPLApplicantController>("officer", appCode: "PEL");
            // The first application's model is taken before the second application is opened on
            // the same controller.
            var model = (CPLApprovalFormViewModel)Assert.IsType<ViewResult>(controller.ApprovalAct01(sn, first)).Model;
            controller.ApprovalAct01(other, second);
            controller.Http().request.form["action_Y"] = "Y";

            ActionResult result;
            using (WebRequestFakes.Current("officer"))
                result = controller.ApprovalAct01(model);

            Assert.Equal("InternalError", Assert.IsType<RedirectToRouteResult>(result).RouteValues["action"]);
            // Both workflows stay at ACT01 after the refused post.
            Assert.Equal(new[] { "ACT01", "ACT01" }, new[] { OpenStep(first).activity_name, OpenStep(second).activity_name });
        }

        [Fact]
        public void TheTechnicalNoteIsStoredAtTheFirstStepAndChangedAtTheSecond()
        {
            string licence = Licence("WL06");
            string sn = ServiceInterface.StartWorkflow("CPLApplicant-WL06", licence, user);
            var controller = WebRequestFakes.Controller<CPLApplicantController>("officer", appCode: "PEL");
            var model = (CPLApprovalFormViewModel)Assert.IsType<ViewResult>(controller.ApprovalAct01(sn, licence)).Model;
            // The post copies the type and instrument rating lists from the page and marks the
            // note unsatisfied.
            controller.Http().request.form["action_Y"] = "Y";
            // The form of a licence without category rating or check rows posts neither list.
            using (WebRequestFakes.Current("officer"))
                controller.ApprovalAct01(Posted(model, false, "Logbook missing"));
            // After the first step, the note holds the flag and text that were posted there.
            Assert.Equal(new object[] { false, "Logbook missing" }, Note(licence));

            // A new controller opens the second step, so nothing from the first controller's state
            // carries over.
            controller = WebRequestFakes.Controller<CPLApplicantController>("officer", appCode: "PEL");
            model = (CPLApprovalFormViewModel)Assert.IsType<ViewResult>(controller.ApprovalAct02(OpenStep(licence).sn, licence)).Model;
            controller.Http().request.form["action_Y"] = "Y";
            using (WebRequestFakes.Current("officer"))
                controller.ApprovalAct02(Posted(model, true, "Logbook seen"));
            // Note uses Single, so this check passing also shows that the second step changed the
            // existing note rather than adding a second one.
            Assert.Equal(new object[] { true, "Logbook seen" }, Note(licence));
        }

        /// <summary>
        /// Rebuilds a post from a shown page, reusing the licence, documents and both rating lists
        /// as shown. It adds a new technical note that keeps the shown note's id but has the given
        /// flag and text.
        /// </summary>
        static CPLApprovalFormViewModel Posted(CPLApprovalFormViewModel page, bool satisfied, string note)
        {
            return new CPLApprovalFormViewModel { TrxLicenseViewModel = page.TrxLicenseViewModel, MstDocUploadViewModel = page.MstDocUploadViewModel,
                TrxLicAircraftTypeRatingViewModel = page.TrxLicAircraftTypeRatingViewModel, TrxLicInstrumentRatingViewModel = page.TrxLicInstrumentRatingViewModel,
                TrxLicTechnicalNoteViewModel = new TrxLicTechnicalNoteViewModel { id_trx_technical_note = page.TrxLicTechnicalNoteViewModel.id_trx_technical_note, is_satisfied = satisfied, technical_notes = note } };
        }

        /// <summary>
        /// Reads the licence's technical note as { flag, text }; Single throws if the licence has
        /// no note or more than one.
        /// </summary>
        static object[] Note(string licence)
        {
            using (var db = new DbEntities())
            {
                var note = db.t_trx_lic_technical_note.Single(a => a.id_trx_license == licence);
                return new object[] { note.is_satisfied, note.technical_notes };
            }
        }

        /// <summary>
        /// Seeds a licence of type LC04 for the test's applicant with the given SOP type, status
        /// WFS01 and the test user as creator, plus one satisfied UPL01 document named ktp.pdf, and
        /// returns the new licence id.
        /// </summary>
        string Licence(string sop)
        {
            string licence = Guid.NewGuid().ToString().ToUpper();
            using (var db = new DbEntities())
            {
                db.t_trx_license.Add(new t_trx_license { id_trx_license = licence, id_license_type = "LC04", id_sop_type = sop, id_applicant = applicant,
                    id_wf_status = "WFS01", is_active = true, created_by = user, created_date = DateTime.Now });
                db.t_trx_uploaded_document.Add(new t_trx_uploaded_document { id_trx_uploaded_doc = Guid.NewGuid().ToString().ToUpper(), id_trx_license = licence,
                    id_doc_category = "UPL01", doc_file_name = "ktp.pdf", is_satisfied = true, is_active = true, created_date = DateTime.Now });
                db.SaveChanges();
            }
            return licence;
        }

        /// <summary>
        /// Returns the licence's single active workflow row; Single throws unless exactly one step
        /// is open, so tests call this only after a move has finished.
        /// </summary>
        static t_trx_wf OpenStep(string licence)
        {
            using (var db = new DbEntities())
                return db.t_trx_wf.Single(a => a.id_tx == licence && a.is_active == true);
        }
    }
}
