/*
 * Checks two TAC flows. In the first, the AJAX number generator runs for a licence seeded at
 * WFS05. The test checks the number's format, that a second call returns the same number, and that
 * the number, a delivery code and an issue date are written to the licence and its master licence
 * row. In the second, the WL23 workflow is started and refused, the applicant opens the revision
 * page and posts it with no file. The test then checks that the stored document keeps its name and
 * bytes and that the workflow is back at ACT01 with status WFS02.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web.Mvc;
using PELDAREN.Models;
using PELDAREN.Services;
using PELDAREN.ViewModels;
using PELDAREN.Web.Controllers;
using Xunit;

namespace PELDAREN.Tests
{
    // The temporary airman certificate (TAC, WL23): the print page's button issues its number; the applicant's revision
    // over the workflow service stand-in that test.sh starts.
    public class TACApplicantControllerTests
    {
        [Fact]
        public void ThePrintButtonIssuesTheTacNumberOnTheLicence()
        {
            // One id serves as the licence key in every table touched below.
            string tac = Guid.NewGuid().ToString().ToUpper();
            using (var db = new DbEntities())
            {
                db.t_trx_license.Add(new t_trx_license { id_trx_license = tac, id_license_type = "LC14", id_sop_type = "WL23", id_applicant = Guid.NewGuid().ToString().ToUpper(),
                    id_wf_status = "WFS05", is_active = true, created_by = "pilot", created_date = DateTime.Now });
                // Each licence gets a TAC detail row keyed by the licence id.
                db.t_trx_lic_tac.Add(new t_trx_lic_tac { id_trx_lic_tac = Guid.NewGuid().ToString().ToUpper(), id_trx_license = tac, id_license_type = "TAC02", is_active = true });
                db.SaveChanges();
            }
            // The AJAX controller acts as the officer.
            var ajax = WebRequestFakes.Controller<AJAXController>("officer");

            // JsonResult.Data holds the generated number as a string.
            var number = (string)ajax.GenerateTACLicenseNumber(tac).Data;

            // The expected form is "TAC-CPL-" followed by six digits.
            Assert.Matches("^TAC-CPL-[0-9]{6}$", number);
            // A second call returns the stored number rather than a new one.
            Assert.Equal(number, ajax.GenerateTACLicenseNumber(tac).Data);
            using (var db = new DbEntities())
            {
                var licence = db.t_trx_license.Find(tac);
                Assert.Equal(number, licence.license_no);
                Assert.NotNull(licence.delivery_code);
                Assert.NotNull(licence.lic_issued_date);
                // Issuing the number also creates a master licence row for the application that
                // carries the same number.
                Assert.Equal(number, db.t_mst_license.Single(a => a.id_trx_license == tac).license_no);
            }
        }

        [Fact]
        public void ARevisionWithoutANewFileMovesTheWorkflowOnAndKeepsTheRefusedDocument()
        {
            // A fresh random user name makes this applicant's workflow items unique to the run.
            string tac = Guid.NewGuid().ToString().ToUpper(), doc = Guid.NewGuid().ToString().ToUpper(), user = Guid.NewGuid().ToString("N") + "@example.org";
            using (var db = new DbEntities())
            {
                db.t_trx_license.Add(new t_trx_license { id_trx_license = tac, id_license_type = "LC14", id_sop_type = "WL23", id_applicant = Guid.NewGuid().ToString().ToUpper(),
                    id_wf_status = "WFS03", is_active = true, created_by = user, created_date = DateTime.Now });
                db.t_trx_lic_tac.Add(new t_trx_lic_tac { id_trx_lic_tac = Guid.NewGuid().ToString().ToUpper(), id_trx_license = tac, id_license_type = "TAC02", is_active = true });
                db.t_trx_uploaded_document.Add(new t_trx_uploaded_document { id_trx_uploaded_doc = doc, id_trx_license = tac, id_doc_category = "UPL01",
                    doc_file_name = "identity.pdf", doc_file_data = Encoding.UTF8.GetBytes("identity card"), is_satisfied = false, is_active = true, created_date = DateTime.Now });
                db.SaveChanges();
            }
            string sn = ServiceInterface.StartWorkflow("TACApplicant-WL23", tac, user);
            using (WebRequestFakes.Current("officer"))
                ServiceInterface.DoActionWorkflow("R", sn, "PEL");
            using (var db = new DbEntities())
                sn = db.t_trx_wf.Single(a => a.id_tx == tac && a.is_active == true).sn;
            // The controller acts as the user who created the licence.
            var controller = WebRequestFakes.Controller<TACApplicantController>(user, appCode: "-");
            // The GET must render the revision view for that step before the post is made.
            Assert.IsType<ViewResult>(controller.Revise(sn, tac));

            // What the revision form posts: the licence and the document rows, with no file chosen.
            using (WebRequestFakes.Current(user))
                controller.Revise(new TACApprovalFormViewModel { TrxLicenseViewModel = new TrxLicenseViewModel { id_trx_license = tac },
                    MstDocUploadViewModel = new List<MstDocUploadViewModel> { new MstDocUploadViewModel { id_trx_uploaded_doc = doc, is_satisfied = false } } });

            using (var db = new DbEntities())
            {
                var stored = db.t_trx_uploaded_document.Find(doc);
                // Name and bytes are compared in one assertion. A null data column reads as an
                // empty string, so a failure still shows both values.
                Assert.Equal(new object[] { "identity.pdf", "identity card" }, new object[] { stored.doc_file_name, Encoding.UTF8.GetString(stored.doc_file_data ?? new byte[0]) });
                // After the revision the licence status is WFS02 and the single active step is
                // ACT01.
                Assert.Equal("WFS02", db.t_trx_license.Find(tac).id_wf_status);
                Assert.Equal("ACT01", db.t_trx_wf.Single(a => a.id_tx == tac && a.is_active == true).activity_name);
            }
        }
    }
}
