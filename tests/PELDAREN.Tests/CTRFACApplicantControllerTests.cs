/*
 * Covers three paths of a CTR FAC application: registering from an issued licence, revising after
 * a refused document, and finishing without a scan. Licence seeds an application whose single
 * medical upload is marked unsatisfied, and OpenStep returns the active serial number that every
 * step call needs. Officer actions run through DoActionWorkflow inside a Current scope for the
 * officer, and each test checks the stored rows afterwards.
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
    // A conversion type rating (CTR FAC, WL32) through CTRFACApplicantController: the register form of the licence the
    // applicant holds (as CTR FEL and CTR FOO).
    public class CTRFACApplicantControllerTests
    {
        [Fact]
        public void RegisterStartsFromTheHeldFacLicenceAndKeepsItAsTheOldOne()
        {
            string applicant = Guid.NewGuid().ToString().ToUpper(), issued = Guid.NewGuid().ToString().ToUpper(), user = Guid.NewGuid().ToString("N") + "@example.org";
            using (var db = new DbEntities())
            {
                db.t_mst_applicant.Add(new t_mst_applicant { id_applicant = applicant, fullname = "Maya Sari", is_active = true });
                // The issued licence is type LC09, SOP type WL15, and is numbered "FAC-" plus its
                // id.
                db.t_trx_license.Add(new t_trx_license { id_trx_license = issued, id_license_category = "LCAT01", id_license_type = "LC09", id_sop_type = "WL15",
                    id_applicant = applicant, license_no = "FAC-" + issued, is_active = true, created_date = DateTime.Now });
                // A type rating and an aviation security record hang on the issued licence;
                // registration must carry both through the master licence.
                db.t_trx_lic_aircraft_type_rating.Add(new t_trx_lic_aircraft_type_rating { id_trx_type_rating = Guid.NewGuid().ToString(), id_trx_license = issued,
                    type_rating_name = "A320", is_active = true });
                db.t_trx_lic_aviation_security.Add(new t_trx_lic_aviation_security { id_trx_aviation_security = Guid.NewGuid().ToString(), id_trx_license = issued,
                    expired_date = new DateTime(2027, 1, 1), is_active = true });
                db.SaveChanges();
                // The stored procedure creates the master licence from the issued one, and the
                // master is later found by its id_trx_license.
                db.sp_set_trx_to_mst_license(issued);
            }
            var controller = WebRequestFakes.Controller<CTRFACApplicantController>(user);

            // The GET fills the form from the held licence, and the model is posted back
            // unchanged.
            var model = (CTRFACRegisterFormViewModel)Assert.IsType<ViewResult>(controller.Register(applicant, "WL32")).Model;
            controller.Register(model);

            using (var db = new DbEntities())
            {
                // The form must point at the master licence's id.
                string master = db.t_mst_license.Single(a => a.id_trx_license == issued).id_mst_license;
                Assert.Equal(master, model.id_mst_license);
                // Issuing the licence carried its crew trainings to the master licence, where the form reads them.
                Assert.Equal(new DateTime(2027, 1, 1), model.TrxLicAviationSecurityViewModel.Single().expired_date);
                // The new WL32 licence takes its type and number from the held licence.
                var licence = db.t_trx_license.Single(a => a.id_applicant == applicant && a.id_sop_type == "WL32");
                Assert.Equal(new object[] { "LC09", "FAC-" + issued }, new object[] { licence.id_license_type, licence.license_no });
                // The history row links the new licence to the master id as its old licence.
                Assert.Equal(master, db.t_trx_license_his.Single(a => a.id_trx_license == licence.id_trx_license).id_trx_license_old);
                var rating = db.t_trx_lic_aircraft_type_rating.Single(a => a.id_trx_license == licence.id_trx_license);
                // The type rating is copied onto the new licence and marked as history.
                Assert.Equal(new object[] { "A320", true }, new object[] { rating.type_rating_name, rating.is_history });
            }
        }

        [Fact]
        public void ARevisionWithoutANewFileKeepsTheRefusedDocument()
        {
            string licence = Licence(), user = Guid.NewGuid().ToString("N") + "@example.org";
            // The officer's R action below sends the application back to the applicant.
            string sn = ServiceInterface.StartWorkflow("CTRFACApplicant-WL32", licence, user);
            using (WebRequestFakes.Current("officer"))
                ServiceInterface.DoActionWorkflow("R", sn, "PEL");

            var controller = WebRequestFakes.Controller<CTRFACApplicantController>(user);
            var shown = (CTRFACApprovalViewModel)Assert.IsType<ViewResult>(controller.Revise(OpenStep(licence), licence)).Model;
            // The form posts the rating lists and each document's id with its file input, left empty here.
            var model = new CTRFACApprovalViewModel
            {
                TrxLicAircraftTypeRatingViewModel = shown.TrxLicAircraftTypeRatingViewModel, TrxLicCompetencyCheckViewModel = shown.TrxLicCompetencyCheckViewModel,
                TrxLicRecurrentTypeOfAircraftViewModel = shown.TrxLicRecurrentTypeOfAircraftViewModel,
                MstDocUploadViewModel = shown.MstDocUploadViewModel.Select(a => new MstDocUploadViewModel { id_trx_uploaded_doc = a.id_trx_uploaded_doc }).ToList()
            };
            // An empty file with no name at index 0 is what a file input left blank posts.
            controller.Http().request.files["[0].File"] = new WebRequestFakes.FakeFile("", "");
            using (WebRequestFakes.Current(user))
                controller.Revise(model);

            using (var db = new DbEntities())
            {
                var doc = db.t_trx_uploaded_document.Single(a => a.id_trx_license == licence);
                // The refused file keeps its name and its 12 bytes, which is the UTF-8 length of
                // its seeded content.
                Assert.Equal(new object[] { "medical.pdf", 12 }, new object[] { doc.doc_file_name, doc.doc_file_data?.Length });
                // The revision returns the workflow to ACT01.
                Assert.Equal("ACT01", db.t_trx_wf.Single(a => a.id_tx == licence && a.is_active == true).activity_name);
            }
        }

        [Fact]
        public void FinishingWithoutALicenceScanStoresNoEmptyUpload()
        {
            string licence = Licence();
            ServiceInterface.StartWorkflow("CTRFACApplicant-WL32", licence, "pilot");
            using (WebRequestFakes.Current("officer"))
            {
                // Four approvals open ACT05, the step ApprovalAct05 is called on.
                for (int step = 1; step <= 4; step++)
                    ServiceInterface.DoActionWorkflow("Y", OpenStep(licence), "PEL");
                var controller = WebRequestFakes.Controller<CTRFACApplicantController>("officer", appCode: "PEL");
                var model = (CTRFACApprovalViewModel)Assert.IsType<ViewResult>(controller.ApprovalAct05(OpenStep(licence), licence)).Model;
                controller.Http().request.form["action_Y"] = "Y";
                // The licence scan field is posted empty, with no name and no content.
                controller.Http().request.files["TrxLicenseUploadViewModel.File"] = new WebRequestFakes.FakeFile("", "");

                controller.ApprovalAct05(model);
            }

            using (var db = new DbEntities())
            {
                // Finishing sets status WFS07, and the empty scan adds no t_trx_license_upload
                // row.
                Assert.Equal("WFS07", db.t_trx_license.Find(licence).id_wf_status);
                Assert.False(db.t_trx_license_upload.Any(a => a.id_trx_license == licence));
            }
        }

        // A CTR FAC application with its medical certificate refused by the officer.
        static string Licence()
        {
            // Fresh ids for every call, so each test's application stands alone.
            string licence = Guid.NewGuid().ToString().ToUpper(), applicant = Guid.NewGuid().ToString().ToUpper();
            using (var db = new DbEntities())
            {
                db.t_mst_applicant.Add(new t_mst_applicant { id_applicant = applicant, fullname = "Maya Sari", is_active = true });
                // The licence starts as a draft at WFS02, created by "pilot", the same user the
                // finishing test starts its workflow with.
                db.t_trx_license.Add(new t_trx_license { id_trx_license = licence, id_license_type = "LC09", id_sop_type = "WL32", id_applicant = applicant,
                    id_wf_status = "WFS02", is_draft = true, is_active = true, created_by = "pilot", created_date = DateTime.Now });
                // The medical file holds 12 bytes of UTF-8 text and is marked unsatisfied.
                db.t_trx_uploaded_document.Add(new t_trx_uploaded_document { id_trx_uploaded_doc = Guid.NewGuid().ToString().ToUpper(), id_trx_license = licence,
                    id_doc_category = "UPL02", doc_file_name = "medical.pdf", doc_file_data = System.Text.Encoding.UTF8.GetBytes("medical scan"), is_satisfied = false,
                    is_active = true, created_date = DateTime.Now });
                db.SaveChanges();
            }
            return licence;
        }

        static string OpenStep(string licence)
        {
            // Single throws unless exactly one active workflow row exists for the licence.
            using (var db = new DbEntities())
                return db.t_trx_wf.Single(a => a.id_tx == licence && a.is_active == true).sn;
        }
    }
}
