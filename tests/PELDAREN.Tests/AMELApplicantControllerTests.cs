using System;
using System.Linq;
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
        [Fact]
        public async Task TheFirstStepShowsTheApplicationsApplicantAndItsDecisionMovesItOn()
        {
            string applicant = Guid.NewGuid().ToString().ToUpper(), licence = Guid.NewGuid().ToString().ToUpper(), user = Guid.NewGuid().ToString("N") + "@example.org";
            using (var db = new DbEntities())
            {
                db.t_mst_applicant.Add(new t_mst_applicant { id_applicant = applicant, fullname = "Hendra Gunawan", is_active = true });
                db.t_trx_license.Add(new t_trx_license { id_trx_license = licence, id_license_category = "LCAT01", id_license_type = "LC10", id_sop_type = "WL35",
                    id_applicant = applicant, id_wf_status = "WFS01", is_draft = true, is_active = true, created_by = user, created_date = DateTime.Now });
                db.SaveChanges();
            }
            string sn = ServiceInterface.StartWorkflow("AMELApplicant-WL35", licence, user);
            var controller = WebRequestFakes.Controller<AMELApplicantController>("officer", appCode: "PEL");

            // The officer is no applicant: the page shows the application's.
            var model = (AMELFormViewModel)((ViewResult)await controller.ApprovalAct01(sn, licence)).Model;
            Assert.Equal("Hendra Gunawan", model.Applicant.full_name);
            model.Notes = "Training records complete";
            controller.Http().request.form["action_Y"] = "Y";
            using (WebRequestFakes.Current("officer"))
                controller.ApprovalAct01(model);

            using (var db = new DbEntities())
            {
                Assert.Equal("ACT02", db.t_trx_wf.Single(a => a.id_tx == licence && a.is_active == true).activity_name);
                Assert.Equal("Training records complete", db.t_trx_license_notes.Single(a => a.id_trx_license == licence && a.wf_sn == sn).notes);
            }
        }
    }
}
