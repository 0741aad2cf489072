/*
 * Exercises ValidasiApplicantController for foreign licence validation (WL42, and WL43 through
 * RenewalRevise) against the database and the workflow service. Each test seeds a licence with its
 * validation row and any uploaded documents. Most tests then start the workflow and send it back
 * with "R" as the officer, and re-read the new active step's serial number. Next they open the
 * revise form with a GET and post the returned model, with fake files keyed by list position. The
 * assertions check which document name, extension, size and data end up stored, and where the
 * active workflow step sits afterwards.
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
    // The licence validation (WL42) through ValidasiApplicantController over the seeded workflow and the workflow
    // service stand-in that test.sh starts.
    public class ValidasiApplicantControllerTests
    {
        /// <summary>
        /// Per-instance identifiers, fresh for every test, keep the Single queries limited to this
        /// test's own rows.
        /// </summary>
        readonly string applicant = Guid.NewGuid().ToString().ToUpper(), user = Guid.NewGuid().ToString("N") + "@example.org";

        public ValidasiApplicantControllerTests()
        {
            using (var db = new DbEntities())
            {
                db.t_mst_applicant.Add(new t_mst_applicant { id_applicant = applicant, fullname = "Maria Gonzales", is_active = true });
                db.SaveChanges();
            }
        }

        [Fact]
        public void RegisterStoresEachDocumentUnderTheNameOfItsFile()
        {
            // Register is posted directly with no preceding GET, so the id_trx_license is chosen
            // by the test and used to find the stored document.
            var controller = WebRequestFakes.Controller<ValidasiApplicantController>(user);
            // The key "[0].File" ties this file to the first and only entry in
            // MstDocUploadViewModel.
            controller.Http().request.files["[0].File"] = new WebRequestFakes.FakeFile("licence-es.pdf", "foreign licence");
            string licence = Guid.NewGuid().ToString().ToUpper();
            controller.Register(new ValidasiRegisterFormViewModel
            {
                id_trx_license = licence, id_license_category = "LCAT01", id_license_type = "LC25", id_sop_type = "WL42", id_applicant = applicant,
                TrxLicMedicalCertificateViewModel = new List<TrxLicMedicalCertificateViewModel>(),
                MstDocUploadViewModel = new List<MstDocUploadViewModel> { new MstDocUploadViewModel { id_doc_category = "UPL01", label_name = "Identity Card" } }
            });

            using (var db = new DbEntities())
            {
                var doc = db.t_trx_uploaded_document.Single(a => a.id_trx_license == licence);
                // The stored name comes from the uploaded file, not from the label "Identity
                // Card", and ".pdf" is the extension taken from that name. The length 15 is the
                // character count of "foreign licence".
                Assert.Equal(new object[] { "licence-es.pdf", ".pdf", 15 }, new object[] { doc.doc_file_name, doc.doc_file_extension, doc.doc_file_data.Length });
            }
        }

        [Fact]
        public void ARevisionReplacesTheDocumentTheOfficerRefusedAndKeepsTheOthers()
        {
            string licence = Guid.NewGuid().ToString().ToUpper();
            using (var db = new DbEntities())
            {
                // Status WFS03 together with an active validation row is the state the revise form
                // is loaded from.
                db.t_trx_license.Add(new t_trx_license { id_trx_license = licence, id_license_type = "LC25", id_sop_type = "WL42", id_applicant = applicant,
                    id_wf_status = "WFS03", is_active = true, created_by = user, created_date = DateTime.Now });
                db.t_trx_lic_validation.Add(new t_trx_lic_validation { id_trx_lic_validation = Guid.NewGuid().ToString().ToUpper(), id_trx_license = licence,
                    state_of_issue = "Spain", is_history = false, is_active = true });
                // UPL02 is marked satisfied and UPL01 is not, so only UPL01 is the refused
                // document.
                foreach (var doc in new[] { "UPL01", "UPL02" })
                    db.t_trx_uploaded_document.Add(new t_trx_uploaded_document { id_trx_uploaded_doc = Guid.NewGuid().ToString().ToUpper(), id_trx_license = licence,
                        id_doc_category = doc, doc_file_name = doc + ".pdf", is_satisfied = doc == "UPL02", is_active = true, created_date = DateTime.Now });
                db.SaveChanges();
            }
            string sn = ServiceInterface.StartWorkflow("ValidasiApplicant-WL42", licence, user);
            using (WebRequestFakes.Current("officer"))
                ServiceInterface.DoActionWorkflow("R", sn, "PEL");
            using (var db = new DbEntities())
                sn = db.t_trx_wf.Single(a => a.id_tx == licence && a.is_active == true).sn;

            var controller = WebRequestFakes.Controller<ValidasiApplicantController>(user);
            var model = (ValidasiApprovalFormViewModel)Assert.IsType<ViewResult>(controller.Revise(sn, licence)).Model;
            // The file key must match the refused document's position in the list the GET
            // returned, so the index is looked up rather than assumed to be 0.
            int refused = model.MstDocUploadViewModel.FindIndex(a => a.id_doc_category == "UPL01");
            controller.Http().request.files["[" + refused + "].File"] = new WebRequestFakes.FakeFile("identity-new.pdf", "readable identity card");
            // An edit to a licence field on the same post must be saved alongside the document.
            model.TrxLicenseViewModel.total_flying_hours = 2300;
            using (WebRequestFakes.Current(user))
                controller.Revise(model);

            using (var db = new DbEntities())
            {
                // Only UPL01 takes the new file name, and UPL02 keeps its seeded "UPL02.pdf".
                Assert.Equal(new[] { "UPL01:identity-new.pdf", "UPL02:UPL02.pdf" }, db.t_trx_uploaded_document.Where(a => a.id_trx_license == licence)
                    .OrderBy(a => a.id_doc_category).ToList().Select(a => a.id_doc_category + ":" + a.doc_file_name));
                Assert.Equal(2300, db.t_trx_license.Find(licence).total_flying_hours);
                // A completed revision returns the workflow to ACT01.
                Assert.Equal("ACT01", db.t_trx_wf.Single(a => a.id_tx == licence && a.is_active == true).activity_name);
            }
        }

        [Fact]
        public void ARevisionWithoutANewFileKeepsTheStoredDocument()
        {
            string licence = Guid.NewGuid().ToString().ToUpper();
            using (var db = new DbEntities())
            {
                db.t_trx_license.Add(new t_trx_license { id_trx_license = licence, id_license_type = "LC25", id_sop_type = "WL42", id_applicant = applicant,
                    id_wf_status = "WFS03", is_active = true, created_by = user, created_date = DateTime.Now });
                db.t_trx_lic_validation.Add(new t_trx_lic_validation { id_trx_lic_validation = Guid.NewGuid().ToString().ToUpper(), id_trx_license = licence,
                    state_of_issue = "Spain", is_history = false, is_active = true });
                db.t_trx_uploaded_document.Add(new t_trx_uploaded_document { id_trx_uploaded_doc = Guid.NewGuid().ToString().ToUpper(), id_trx_license = licence,
                    id_doc_category = "UPL01", doc_file_name = "identity.pdf", doc_file_data = new byte[] { 1, 2, 3 }, is_satisfied = false, is_active = true, created_date = DateTime.Now });
                db.SaveChanges();
            }
            string sn = ServiceInterface.StartWorkflow("ValidasiApplicant-WL42", licence, user);
            using (WebRequestFakes.Current("officer"))
                ServiceInterface.DoActionWorkflow("R", sn, "PEL");
            using (var db = new DbEntities())
                sn = db.t_trx_wf.Single(a => a.id_tx == licence && a.is_active == true).sn;

            var controller = WebRequestFakes.Controller<ValidasiApplicantController>(user);
            var model = (ValidasiApprovalFormViewModel)Assert.IsType<ViewResult>(controller.Revise(sn, licence)).Model;
            // The form posts only the document ids, no file fields.
            model.MstDocUploadViewModel.ForEach(a => { a.doc_file_name = null; a.doc_file_data = null; });
            using (WebRequestFakes.Current(user))
                controller.Revise(model);

            using (var db = new DbEntities())
            {
                var doc = db.t_trx_uploaded_document.Single(a => a.id_trx_license == licence);
                // The null-conditional Length makes lost data show up as an assertion mismatch
                // (null instead of 3) rather than an exception.
                Assert.Equal(new object[] { "identity.pdf", 3 }, new object[] { doc.doc_file_name, doc.doc_file_data?.Length });
            }
        }

        /// <summary>
        /// The same expectations are checked for the validation (WL42) and its renewal (WL43),
        /// which go through different controller actions.
        /// </summary>
        [Theory]
        [InlineData("WL42")]
        [InlineData("WL43")]
        public void ARevisedDocumentTakesTheExtensionAndSizeOfTheNewFile(string sop)
        {
            string licence = Guid.NewGuid().ToString().ToUpper();
            using (var db = new DbEntities())
            {
                db.t_trx_license.Add(new t_trx_license { id_trx_license = licence, id_license_type = "LC25", id_sop_type = sop, id_applicant = applicant,
                    id_wf_status = "WFS03", is_active = true, created_by = user, created_date = DateTime.Now });
                db.t_trx_lic_validation.Add(new t_trx_lic_validation { id_trx_lic_validation = Guid.NewGuid().ToString().ToUpper(), id_trx_license = licence,
                    state_of_issue = "Spain", is_history = false, is_active = true });
                // The seeded document records ".pdf" and size 3, so a pass shows both values were
                // overwritten by the new file.
                db.t_trx_uploaded_document.Add(new t_trx_uploaded_document { id_trx_uploaded_doc = Guid.NewGuid().ToString().ToUpper(), id_trx_license = licence, id_doc_category = "UPL01",
                    doc_file_name = "identity.pdf", doc_file_extension = ".pdf", doc_file_data = new byte[] { 1, 2, 3 }, doc_file_size = 3, is_satisfied = false, is_active = true, created_date = DateTime.Now });
                db.SaveChanges();
            }
            // The workflow name is built from the SOP code, giving one workflow per theory case.
            string sn = ServiceInterface.StartWorkflow("ValidasiApplicant-" + sop, licence, user);
            using (WebRequestFakes.Current("officer"))
                ServiceInterface.DoActionWorkflow("R", sn, "PEL");
            using (var db = new DbEntities())
                sn = db.t_trx_wf.Single(a => a.id_tx == licence && a.is_active == true).sn;

            var controller = WebRequestFakes.Controller<ValidasiApplicantController>(user);
            bool renewal = sop == "WL43";
            // WL43 is loaded through RenewalRevise and WL42 through Revise, and the matching POST
            // below is chosen by the same flag.
            var model = (ValidasiApprovalFormViewModel)((ViewResult)(renewal ? controller.RenewalRevise(sn, licence) : controller.Revise(sn, licence))).Model;
            // Index 0 is the only document, so this file replaces it.
            controller.Http().request.files["[0].File"] = new WebRequestFakes.FakeFile("identity.jpg", "scanned identity card");
            using (WebRequestFakes.Current(user))
                if (renewal) controller.RenewalRevise(model); else controller.Revise(model);

            using (var db = new DbEntities())
            {
                var doc = db.t_trx_uploaded_document.Single(a => a.id_trx_license == licence);
                // 21 is the character count of "scanned identity card", and it must appear both as
                // the stored size and as the data length, with the extension taken from
                // "identity.jpg".
                Assert.Equal(new object[] { "identity.jpg", ".jpg", 21, 21 }, new object[] { doc.doc_file_name, doc.doc_file_extension, doc.doc_file_size, doc.doc_file_data.Length });
            }
        }

        [Fact]
        public void ARevisionPostedAfterAnotherRevisionWasOpenedChangesNeitherApplication()
        {
            var licences = new[] { Guid.NewGuid().ToString().ToUpper(), Guid.NewGuid().ToString().ToUpper() };
            using (var db = new DbEntities())
                foreach (string licence in licences)
                {
                    db.t_trx_license.Add(new t_trx_license { id_trx_license = licence, id_license_type = "LC25", id_sop_type = "WL42", id_applicant = applicant,
                        id_wf_status = "WFS03", license_no = "ES-" + licence.Substring(0, 4), is_active = true, created_by = user, created_date = DateTime.Now });
                    db.t_trx_lic_validation.Add(new t_trx_lic_validation { id_trx_lic_validation = Guid.NewGuid().ToString().ToUpper(), id_trx_license = licence,
                        state_of_issue = "Spain", is_history = false, is_active = true });
                    // SaveChanges runs once per licence inside the loop.
                    db.SaveChanges();
                }
            using (WebRequestFakes.Current("officer"))
                foreach (string licence in licences)
                    ServiceInterface.DoActionWorkflow("R", ServiceInterface.StartWorkflow("ValidasiApplicant-WL42", licence, user), "PEL");
            string[] steps;
            using (var db = new DbEntities())
                steps = licences.Select(l => db.t_trx_wf.Single(a => a.id_tx == l && a.is_active == true).sn).ToArray();
            var controller = WebRequestFakes.Controller<ValidasiApplicantController>(user);
            var first = (ValidasiApprovalFormViewModel)((ViewResult)controller.Revise(steps[0], licences[0])).Model;
            // Opening the second revision on the same controller after the first form was built
            // makes the first form's post stale.
            controller.Revise(steps[1], licences[1]);

            ActionResult result;
            using (WebRequestFakes.Current(user))
                result = controller.Revise(first);

            // The stale post is refused with a redirect to InternalError.
            Assert.Equal("InternalError", Assert.IsType<RedirectToRouteResult>(result).RouteValues["action"]);
            using (var db = new DbEntities())
            {
                // The active step of each application is still the same row as before the post.
                Assert.Equal(steps, licences.Select(l => db.t_trx_wf.Single(a => a.id_tx == l && a.is_active == true).sn));
                // Neither licence number was changed by the refused post.
                Assert.Equal(licences.Select(l => "ES-" + l.Substring(0, 4)), licences.Select(l => db.t_trx_license.Find(l).license_no));
            }
        }

        [Fact]
        public void FinishingWithoutALicenceScanStoresNoEmptyUpload()
        {
            string licence = Guid.NewGuid().ToString().ToUpper();
            using (var db = new DbEntities())
            {
                db.t_trx_license.Add(new t_trx_license { id_trx_license = licence, id_license_type = "LC25", id_sop_type = "WL42", id_applicant = applicant,
                    id_wf_status = "WFS02", is_active = true, created_by = user, created_date = DateTime.Now });
                db.t_trx_lic_validation.Add(new t_trx_lic_validation { id_trx_lic_validation = Guid.NewGuid().ToString().ToUpper(), id_trx_license = licence,
                    state_of_issue = "Spain", is_history = false, is_active = true });
                db.SaveChanges();
            }
            // The returned serial number is not kept, since OpenStep re-reads the active step
            // before every action.
            ServiceInterface.StartWorkflow("ValidasiApplicant-WL42", licence, user);
            using (WebRequestFakes.Current("officer"))
            {
                // Four "Y" actions, each on the step active at that moment, advance the workflow
                // so that ApprovalAct05 has an open step to load.
                for (int step = 1; step <= 4; step++)
                    ServiceInterface.DoActionWorkflow("Y", OpenStep(licence), "PEL");
                var controller = WebRequestFakes.Controller<ValidasiApplicantController>("officer", appCode: "PEL");
                var model = (ValidasiApprovalFormViewModel)Assert.IsType<ViewResult>(controller.ApprovalAct05(OpenStep(licence), licence)).Model;
                // A fresh upload view model is attached so the post carries the licence-scan
                // section with nothing in it.
                model.TrxLicenseUploadViewModel = new TrxLicenseUploadViewModel();
                // A file part with an empty name and empty content is what a form sends when no
                // scan is chosen, and no t_trx_license_upload row may come from it.
                controller.Http().request.files["TrxLicenseUploadViewModel.File"] = new WebRequestFakes.FakeFile("", "");

                controller.ApprovalAct05(model);
            }

            using (var db = new DbEntities())
                Assert.False(db.t_trx_license_upload.Any(a => a.id_trx_license == licence));
        }

        /// <summary>
        /// Returns the serial number of the licence's one active workflow step. Single throws if
        /// there is none or more than one, so a broken step chain fails the test at this point.
        /// </summary>
        static string OpenStep(string licence)
        {
            using (var db = new DbEntities())
                return db.t_trx_wf.Single(a => a.id_tx == licence && a.is_active == true).sn;
        }
    }
}
