/*
 * Drives two WTI applications to the print step through ServiceInterface. It then posts a form to
 * ReportsController.SendEmail that ticks only one of them, and checks the exam group and status
 * change this produces. The group id from the redirect is posted with a scan file to UploadScan on
 * a separate thread set up as the application sets up a request. The test then checks that the
 * group is finished, the licence has moved on, ACT05 records the acting user and the upload row is
 * stored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;
using PELDAREN.Models;
using PELDAREN.Services;
using PELDAREN.ViewModels;
using PELDAREN.Web;
using PELDAREN.Web.Controllers;
using Xunit;
using static PELDAREN.Tests.AircraftRegistrationTests;
using static PELDAREN.Tests.WebRequestFakes;

namespace PELDAREN.Tests
{
    /// <summary>
    /// An exam group through ReportsController as the print-exam list and the scan list post it, over the seeded WTI
    /// workflow (WL31) and the workflow service stand-in.
    /// </summary>
    public class ExamGroupTests
    {
        /// <summary>A WTI application with a passed written exam, at the print step (ACT04); returns its id and sn.</summary>
        static string[] AtPrintStep()
        {
            string licence = NewId(), applicant = NewId();
            using (var db = new DbEntities())
            {
                db.t_mst_applicant.Add(new t_mst_applicant { id_applicant = applicant, fullname = "Dewi Lestari", email_address = "dewi@example.org", is_active = true });
                db.t_trx_license.Add(new t_trx_license { id_trx_license = licence, id_license_type = "LC19", id_sop_type = "WL31", id_applicant = applicant,
                    id_wf_status = "WFS05", is_active = true, created_by = "applicant@peldaren.local", created_date = DateTime.Now });
                db.t_trx_lic_written_exam.Add(new t_trx_lic_written_exam { id_trx_lic_written_exam = NewId(), id_trx_license = licence, is_pass = true,
                    date_exam = new DateTime(2027, 2, 15), place_exam = "Jakarta", is_active = true, created_date = DateTime.Now });
                db.SaveChanges();
            }
            string sn = ServiceInterface.StartWorkflow("WTIApplicant-WL31", licence, "applicant@peldaren.local");
            using (Current("admin"))
                for (int step = 1; step <= 3; step++)
                {
                    // Each "Y" approval retires the current step and creates the next one, so the
                    // active step's sn is read again from t_trx_wf before the next action uses it.
                    ServiceInterface.DoActionWorkflow("Y", sn, "PEL");
                    using (var db = new DbEntities())
                        sn = db.t_trx_wf.Single(a => a.id_tx == licence && a.is_active == true).sn;
                }
            return new[] { licence, sn };
        }

        [Fact]
        public void TheTickedRowsArePrintedAsAGroupWhoseScanUploadFinishesIt()
        {
            // Two applications are prepared so the test can show that an unticked row in the same
            // post stays at WFS05.
            string[] ticked = AtPrintStep(), left = AtPrintStep();
            string licence = ticked[0];
            var print = Controller<ReportsController>("admin", appCode: "PEL");
            var routes = new RouteCollection();
            RouteConfig.RegisterRoutes(routes);
            // The controller gets a UrlHelper over the routes RouteConfig registers, as it would
            // have on the site.
            print.Url = new UrlHelper(new RequestContext(new AccountAdministrationTests.FormContext("admin"), new RouteData()), routes);
            // Only row 0 carries is_selected=true. Row 1 sends its sn and licence id without a
            // tick.
            var rows = Post<List<SpWfSelectTrxLicenseViewModel>>(print, "group_name_for_print=WTI February&[0].is_selected=true&[0].sn=" + ticked[1]
                + "&[0].id_trx_license=" + ticked[0] + "&[1].sn=" + left[1] + "&[1].id_trx_license=" + left[0]);
            ActionResult printed;
            using (Current("admin"))
                printed = print.SendEmail(rows).GetAwaiter().GetResult();

            string group;
            using (var db = new DbEntities())
            {
                group = db.t_trx_group_exam_dtl.Single(a => a.id_trx_license == licence).id_group_exam;
                Assert.Equal("WTI February", db.t_trx_group_exam.Find(group).group_name);
                // The ticked licence moves from WFS05 to WFS06, while the unticked one stays at
                // WFS05.
                Assert.Equal(new[] { "WFS06", "WFS05" }, new[] { db.t_trx_license.Find(licence).id_wf_status, db.t_trx_license.Find(left[0]).id_wf_status });
            }
            // SendEmail redirects with the new group's id as a route value, and that id is what
            // the upload below posts.
            Assert.Equal(group, Assert.IsType<RedirectToRouteResult>(printed).RouteValues["id_group_exam"]);

            // The upload, in a request as MvcApplication starts it, the signed-in user in its ExecutionContext as on the
            // site: DoActionWorkflow reads HttpContext.Current after the action's first await.
            var upload = Controller<ReportsController>("admin", appCode: "PEL");
            upload.Url = print.Url;
            upload.Http().request.files["upload_scan_file"] = new FakeFile("scan.pdf", "scanned sheet");
            var model = Post<TrxGroupExamViewModel>(upload, "id_group_exam=" + group + "&SpSelectExamReportsViewModel[0].created_by=applicant@peldaren.local"
                + "&SpSelectExamReportsViewModel[0].Email=dewi@example.org");
            ActionResult result = null;
            // The upload runs on its own thread, so its ExecutionContext starts from what is set
            // inside it. Join makes the test wait for that thread before any assertion reads
            // result or the database.
            var request = new Thread(() =>
            {
                using (Current("admin"))
                {
                    Thread.CurrentPrincipal = HttpContext.Current.User;
                    // Application_PreRequestHandlerExecute is non-public, so it is reached through
                    // reflection and invoked on a new MvcApplication before the action runs.
                    typeof(MvcApplication).GetMethod("Application_PreRequestHandlerExecute", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(new MvcApplication(), null);
                    result = upload.UploadScan(model).GetAwaiter().GetResult();
                }
            });
            request.Start();
            request.Join();

            Assert.Equal("Home", Assert.IsType<RedirectToRouteResult>(result).RouteValues["controller"]);
            using (var db = new DbEntities())
            {
                // Finishing the group also moves its ticked licence past ACT05 to WFS08, with
                // admin recorded as the one who acted.
                Assert.True(db.t_trx_group_exam.Find(group).is_finish);
                Assert.Equal("WFS08", db.t_trx_license.Find(licence).id_wf_status);
                Assert.Equal("admin", db.t_trx_wf.Single(a => a.id_tx == licence && a.activity_name == "ACT05").action_by);
                Assert.Equal("scan.pdf", db.t_trx_license_upload.Single(a => a.id_trx_license == licence).doc_file_name);
            }
        }
    }
}
