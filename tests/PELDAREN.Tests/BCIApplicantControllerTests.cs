/*
 * Seeds an applicant who holds a WL27 master licence, then registers a WL28 application through
 * the controller's Register action, GET then POST. It starts the BCIApplicant-WL28 workflow and
 * approves three steps as the officer. It then opens and posts the ACT04 print step, and checks
 * that ACT05 is open and that the licence holds the generated number and status WFS06.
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
    // The basic certificate (BCI, WL28) on a held BCE certificate through BCIApplicantController, over the workflow
    // service stand-in.
    public class BCIApplicantControllerTests
    {
        [Fact]
        public void ThePrintStepMovesOnAfterItsOpeningRetiredTheHeldCertificate()
        {
            string applicant = Guid.NewGuid().ToString().ToUpper(), user = Guid.NewGuid().ToString("N") + "@example.org";
            using (var db = new DbEntities())
            {
                db.t_mst_applicant.Add(new t_mst_applicant { id_applicant = applicant, fullname = "Rina Kartika", is_active = true });
                // The held master licence is numbered "BCE-" plus the applicant id and is active,
                // which is the certificate that opening the print step retires.
                db.t_mst_license.Add(new t_mst_license { id_mst_license = Guid.NewGuid().ToString().ToUpper(), id_applicant = applicant, id_license_type = "LC10",
                    id_sop_type = "WL27", license_no = "BCE-" + applicant, is_active = true, created_date = DateTime.Now });
                db.SaveChanges();
            }
            var register = WebRequestFakes.Controller<BCIApplicantController>(user);
            // Posting the GET's model back unchanged creates the WL28 licence for this applicant.
            register.Register((BCIFormViewModel)((ViewResult)register.Register(applicant, "WL28")).Model);
            string licence;
            using (var db = new DbEntities())
                licence = db.t_trx_license.Single(a => a.id_applicant == applicant).id_trx_license;
            ServiceInterface.StartWorkflow("BCIApplicant-WL28", licence, user);
            // After three approvals ACT04 is open, which is the step ApprovalAct04 is called on
            // below.
            using (WebRequestFakes.Current("officer"))
                for (int i = 0; i < 3; i++)
                    ServiceInterface.DoActionWorkflow("Y", OpenStep(licence).sn, "PEL");

            // Opening the print step retires the held BCE certificate (sp_set_active_by_ishistory); the page still
            // keeps its step for the Print that follows the generated number.
            var controller = WebRequestFakes.Controller<BCIApplicantController>("officer", appCode: "PEL");
            var model = (BCIFormViewModel)((ViewResult)controller.ApprovalAct04(OpenStep(licence).sn, licence)).Model;
            // The number is generated between opening the page and posting it, so the post
            // finishes a step whose licence already has its number.
            string number = (string)WebRequestFakes.Controller<AJAXController>("officer").GenerateLicenseNumber(licence).Data;
            using (WebRequestFakes.Current("officer"))
                controller.ApprovalAct04(model);

            Assert.Equal("ACT05", OpenStep(licence).activity_name);
            // Both the number and status WFS06 are expected on the licence after the post.
            using (var db = new DbEntities())
                Assert.Equal(new[] { number, "WFS06" }, new[] { db.t_trx_license.Find(licence).license_no, db.t_trx_license.Find(licence).id_wf_status });
        }

        static t_trx_wf OpenStep(string licence)
        {
            using (var db = new DbEntities())
                return db.t_trx_wf.Single(a => a.id_tx == licence && a.is_active == true);
        }
    }
}
