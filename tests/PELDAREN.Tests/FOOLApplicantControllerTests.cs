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
            string licence = Guid.NewGuid().ToString().ToUpper(), user = Guid.NewGuid().ToString("N") + "@example.org";
            using (var db = new DbEntities())
            {
                db.t_trx_license.Add(new t_trx_license { id_trx_license = licence, id_license_type = "LC08", id_sop_type = "WL17", id_applicant = Guid.NewGuid().ToString().ToUpper(),
                    id_wf_status = "WFS02", is_draft = true, is_active = true, created_by = user, created_date = DateTime.Now });
                db.SaveChanges();
            }
            // Three approvals take the renewal to ACT07.
            string sn = ServiceInterface.StartWorkflow("FOOLApplicant-WL17", licence, user);
            using (WebRequestFakes.Current("officer"))
            {
                ServiceInterface.DoActionWorkflow("Y", sn, "PEL");
                ServiceInterface.DoActionWorkflow("Y", OpenStep(licence), "PEL");
                ServiceInterface.DoActionWorkflow("Y", OpenStep(licence), "PEL");
                sn = OpenStep(licence);
                var controller = WebRequestFakes.Controller<FOOLApplicantController>("officer", appCode: "PEL");
                var model = (FOOLApprovalFormViewModel)Assert.IsType<ViewResult>(controller.ApprovalAct07(sn, licence)).Model;
                model.Notes = "Rejected";
                // action_N rejects at this step.
                controller.Http().request.form["action_N"] = "N";

                controller.ApprovalAct07(model);
            }

            using (var db = new DbEntities())
            {
                // The rejection sets WFS04, records N on the step and leaves no open step. The
                // workflow ends here and never reaches print.
                Assert.Equal("WFS04", db.t_trx_license.Find(licence).id_wf_status);
                Assert.Equal("N", db.t_trx_wf.Single(a => a.sn == sn).action_name);
                Assert.False(db.t_trx_wf.Any(a => a.id_tx == licence && a.is_active == true));
            }
        }

        /// <summary>
        /// Single fails unless exactly one step of the licence is open.
        /// </summary>
        static string OpenStep(string licence)
        {
            using (var db = new DbEntities())
                return db.t_trx_wf.Single(a => a.id_tx == licence && a.is_active == true).sn;
        }
    }
}
