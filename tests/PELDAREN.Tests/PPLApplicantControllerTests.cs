/*
 * Exercises PPLApplicantController end to end against the database and the workflow service,
 * checking stored rows rather than views. Each test seeds the rows it needs through DbEntities and
 * starts or advances workflows with ServiceInterface. It then drives the controller through
 * WebRequestFakes, either a GET that builds a view model followed by a POST of that model, or a
 * single POST. Afterwards it reopens the database and asserts on licence, document, workflow step,
 * note and log rows. The tests share only the applicant row that the constructor inserts for each
 * test instance.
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
    // The PPL application through PPLApplicantController, over the seeded PPL workflow (WL03) and the workflow service
    // stand-in that test.sh starts.
    public class PPLApplicantControllerTests
    {
        /// <summary>
        /// Fresh identifiers for every test instance, since xUnit builds a new instance per test,
        /// so the Single queries below only ever see rows this test created. The user id is 32 hex
        /// digits from the "N" format plus a mail domain.
        /// </summary>
        readonly string applicant = Guid.NewGuid().ToString().ToUpper(), user = Guid.NewGuid().ToString("N") + "@example.org";

        /// <summary>
        /// Seeds the applicant that every licence row in this class points at through id_applicant.
        /// </summary>
        public PPLApplicantControllerTests()
        {
            using (var db = new DbEntities())
            {
                db.t_mst_applicant.Add(new t_mst_applicant { id_applicant = applicant, fullname = "Rani Wijaya", radio_telephone_number = "PK-RW1", is_active = true });
                db.SaveChanges();
            }
        }

        [Fact]
        public void RegisterStoresTheDraftWithItsRowsAndDocuments()
        {
            var controller = WebRequestFakes.Controller<PPLApplicantController>(user);
            // Uploads are keyed by list position, so "[0].File" pairs with the first
            // MstDocUploadViewModel entry (UPL01) and "[1].File" with the second (UPL02).
            var files = controller.Http().request.files;
            files["[0].File"] = new WebRequestFakes.FakeFile("ktp.pdf", "identity card");
            files["[1].File"] = new WebRequestFakes.FakeFile("medical.pdf", "medical certificate");
            var model = new PPLRegisterFormViewModel
            {
                id_license_category = "LCAT01", id_license_type = "LC02", id_sop_type = "WL03", id_applicant = applicant, total_flying_hours = 42,
                MstDocUploadViewModel = new List<MstDocUploadViewModel> { new MstDocUploadViewModel { id_doc_category = "UPL01" }, new MstDocUploadViewModel { id_doc_category = "UPL02" } },
                TrxLicAircraftCategoryRatingViewModel = new List<TrxLicAircraftCategoryRatingViewModel> { new TrxLicAircraftCategoryRatingViewModel { id_class_rating = "ACR01" } },
                TrxLicMedicalCertificateViewModel = new List<TrxLicMedicalCertificateViewModel> { new TrxLicMedicalCertificateViewModel { med_certi_no = "MED-2" } }
            };

            // A successful Register redirects to Index, which the next assertion checks before
            // looking at the stored rows.
            var result = controller.Register(model);

            Assert.Equal("Index", Assert.IsType<RedirectToRouteResult>(result).RouteValues["action"]);
            using (var db = new DbEntities())
            {
                var licence = db.t_trx_license.Single(a => a.id_applicant == applicant);
                // The new licence must be a draft on WL03 with status WFS01, created by the
                // posting user.
                Assert.Equal(new object[] { "WL03", "WFS01", true, user }, new object[] { licence.id_sop_type, licence.id_wf_status, licence.is_draft, licence.created_by });
                // The expected lengths are the character counts of the fake contents: "identity
                // card" is 13 and "medical certificate" is 19. Ordering by category makes the
                // comparison independent of insert order. ToList runs the query before the strings
                // are built in memory.
                Assert.Equal(new[] { "UPL01:ktp.pdf:13", "UPL02:medical.pdf:19" }, db.t_trx_uploaded_document.Where(a => a.id_trx_license == licence.id_trx_license)
                    .OrderBy(a => a.id_doc_category).ToList().Select(a => a.id_doc_category + ":" + a.doc_file_name + ":" + a.doc_file_data.Length));
                Assert.Equal("ACR01", db.t_trx_lic_aircraft_category_rating.Single(a => a.id_trx_license == licence.id_trx_license).id_class_rating);
                // A freshly registered medical certificate must not be marked as history.
                Assert.False(db.t_trx_lic_medical_certificate.Single(a => a.id_trx_license == licence.id_trx_license).is_history);
            }
        }

        [Fact]
        public void ApprovalMovesTheApplicationToItsNextStepWithTheOfficersNotes()
        {
            // The licence is inserted directly as a draft, so the test starts at the approval step
            // without going through Register.
            string licence = Guid.NewGuid().ToString().ToUpper();
            using (var db = new DbEntities())
            {
                db.t_trx_license.Add(new t_trx_license { id_trx_license = licence, id_license_type = "LC02", id_sop_type = "WL03", id_applicant = applicant,
                    id_wf_status = "WFS01", is_draft = true, is_active = true, created_by = user, created_date = DateTime.Now });
                db.SaveChanges();
            }
            // StartWorkflow returns the serial number of the opened step, which the approval GET
            // needs.
            string sn = ServiceInterface.StartWorkflow("PPLApplicant-WL03", licence, user);
            // The officer acts under application code "PEL", which reappears below as the
            // destination of the next step.
            var controller = WebRequestFakes.Controller<PPLApplicantController>("officer", appCode: "PEL");
            // The GET fills the approval view model; the test edits it and posts the same object
            // back.
            var model = (PPLApprovalFormViewModel)Assert.IsType<ViewResult>(controller.ApprovalAct01(sn, licence)).Model;
            model.Notes = "Documents complete";
            model.TrxLicTechnicalNoteViewModel.is_satisfied = true;
            // The form field action_Y makes the post act with "Y", which shows up as the
            // action_name on the ACT01 step.
            controller.Http().request.form["action_Y"] = "Y";

            // The post runs inside a request scope for "officer", and the ACT01 row's action_by is
            // expected to be that user.
            using (WebRequestFakes.Current("officer"))
                controller.ApprovalAct01(model);

            using (var db = new DbEntities())
            {
                // Ordering by creation time puts the step just acted on first and the newly opened
                // ACT02 step, still without action or actor, second.
                var steps = db.t_trx_wf.Where(a => a.id_tx == licence).OrderBy(a => a.created_dt).ToList();
                Assert.Equal(new[] { "ACT01:Y:officer", "ACT02::" }, steps.Select(a => a.activity_name + ":" + a.action_name + ":" + a.action_by));
                Assert.Equal("PEL", steps[1].dest_user);
                Assert.Equal("Documents complete", db.t_trx_license_notes.Single(a => a.id_trx_license == licence && a.wf_sn == sn).notes);
                Assert.True(db.t_trx_lic_technical_note.Single(a => a.id_trx_license == licence).is_satisfied);
                // Exactly one log row must exist for the licence, with this literal message.
                Assert.Equal("Updated|||Approved", db.t_trx_log.Single(a => a.id_tx == licence).message);
            }
        }

        [Fact]
        public void AnApprovalPostedAfterAnotherApplicationWasOpenedMovesNeitherWorkflow()
        {
            // Two licences on the same workflow, so the controller can be made to open one
            // approval form after the other.
            string first = Guid.NewGuid().ToString().ToUpper(), second = Guid.NewGuid().ToString().ToUpper();
            using (var db = new DbEntities())
            {
                foreach (var id in new[] { first, second })
                    db.t_trx_license.Add(new t_trx_license { id_trx_license = id, id_license_type = "LC02", id_sop_type = "WL03", id_applicant = applicant,
                        id_wf_status = "WFS01", is_draft = true, is_active = true, created_by = user, created_date = DateTime.Now });
                db.SaveChanges();
            }
            string sn = ServiceInterface.StartWorkflow("PPLApplicant-WL03", first, user);
            string other = ServiceInterface.StartWorkflow("PPLApplicant-WL03", second, user);
            var controller = WebRequestFakes.Controller<PPLApplicantController>("officer", appCode: "PEL");
            var model = (PPLApprovalFormViewModel)Assert.IsType<ViewResult>(controller.ApprovalAct01(sn, first)).Model;
            // Opening the second application on the same controller instance comes after the first
            // form was built, and the first form is the one posted.
            controller.ApprovalAct01(other, second);
            controller.Http().request.form["action_Y"] = "Y";

            ActionResult result;
            using (WebRequestFakes.Current("officer"))
                result = controller.ApprovalAct01(model);

            // The stale post is refused with a redirect to InternalError.
            Assert.Equal("InternalError", Assert.IsType<RedirectToRouteResult>(result).RouteValues["action"]);
            using (var db = new DbEntities())
                Assert.Equal(new[] { "ACT01", "ACT01" }, new[] { first, second }.Select(id => db.t_trx_wf.Single(a => a.id_tx == id && a.is_active == true).activity_name));
        }

        [Fact]
        public void ARenewalRevisedWithoutANewFileKeepsTheStoredDocument()
        {
            // A renewal on WL07 with status WFS03, carrying one stored document whose bytes are
            // checked after the revision.
            string licence = Guid.NewGuid().ToString().ToUpper(), doc = Guid.NewGuid().ToString().ToUpper();
            using (var db = new DbEntities())
            {
                db.t_trx_license.Add(new t_trx_license { id_trx_license = licence, id_license_type = "LC02", id_sop_type = "WL07", id_applicant = applicant,
                    id_wf_status = "WFS03", is_active = true, created_by = user, created_date = DateTime.Now });
                db.t_trx_uploaded_document.Add(new t_trx_uploaded_document { id_trx_uploaded_doc = doc, id_trx_license = licence, id_doc_category = "UPL01",
                    doc_file_name = "ktp.pdf", doc_file_data = new byte[] { 1, 2, 3 }, doc_file_size = 3, is_satisfied = false, is_active = true, created_date = DateTime.Now });
                db.SaveChanges();
            }
            string sn = ServiceInterface.StartWorkflow("PPLApplicant-WL07", licence, user);
            using (WebRequestFakes.Current("officer"))
                ServiceInterface.DoActionWorkflow("R", sn, "PEL");
            using (var db = new DbEntities())
                sn = db.t_trx_wf.Single(a => a.id_tx == licence && a.is_active == true).sn;
            var controller = WebRequestFakes.Controller<PPLApplicantController>(user);
            // The GET has to run first so the controller has the revision open before the POST.
            Assert.IsType<ViewResult>(controller.RenewalRevise(sn, licence));
            // The form posts the document's id and its file field, left empty here.
            var posted = new PPLApprovalFormViewModel { MstDocUploadViewModel = new List<MstDocUploadViewModel> { new MstDocUploadViewModel { id_trx_uploaded_doc = doc } } };

            using (WebRequestFakes.Current(user))
                controller.RenewalRevise(posted);

            using (var db = new DbEntities())
            {
                // After the revision the active step is back at ACT01.
                Assert.Equal("ACT01", db.t_trx_wf.Single(a => a.id_tx == licence && a.is_active == true).activity_name);
                var stored = db.t_trx_uploaded_document.Find(doc);
                Assert.Equal("ktp.pdf", stored.doc_file_name);
                // The original name and the three stored bytes survive because no file came with
                // the post.
                Assert.Equal(new byte[] { 1, 2, 3 }, stored.doc_file_data);
            }
        }

        [Fact]
        public void PrintingARenewalRetiresTheLicenceItRenews()
        {
            // old is the licence being renewed, master its master record and renewal the new
            // application.
            string old = Guid.NewGuid().ToString().ToUpper(), master = Guid.NewGuid().ToString().ToUpper(), renewal = Guid.NewGuid().ToString().ToUpper();
            using (var db = new DbEntities())
            {
                foreach (var id in new[] { old, renewal })
                    db.t_trx_license.Add(new t_trx_license { id_trx_license = id, id_license_type = "LC02", id_sop_type = id == old ? "WL03" : "WL07", id_applicant = applicant,
                        license_no = "PPL-" + master, is_active = true, created_by = user, created_date = DateTime.Now });
                // The master row points back to the old licence through id_trx_license, and the
                // renewal must retire both.
                db.t_mst_license.Add(new t_mst_license { id_mst_license = master, id_trx_license = old, id_applicant = applicant, license_no = "PPL-" + master, is_active = true });
                // As PPLApplicantController.Renewal keeps the licence chosen on its form.
                db.t_trx_license_his.Add(new t_trx_license_his { id_trx_license_his = Guid.NewGuid(), id_trx_license = renewal, id_trx_license_old = master, is_active = true });
                db.SaveChanges();
            }

            // ApprovalAct04 is called with a null serial number, so no workflow step is involved,
            // only the renewal id.
            WebRequestFakes.Controller<PPLApplicantController>("officer", appCode: "PEL").ApprovalAct04(null, renewal);

            using (var db = new DbEntities())
            {
                Assert.False(db.t_mst_license.Find(master).is_active);
                Assert.False(db.t_trx_license.Find(old).is_active);
                // The renewal itself stays active while the licence it replaces and its master are
                // deactivated.
                Assert.True(db.t_trx_license.Find(renewal).is_active);
            }
        }
    }
}
