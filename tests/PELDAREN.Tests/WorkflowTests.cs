/*
 * xUnit creates a new instance for each test, so the constructor runs once per test with a new
 * key. It seeds an SOP-to-workflow mapping, two activities each linked to its own approval group,
 * an applicant and a NEW licence. Each test starts the workflow through ServiceInterface. It then
 * reads a group's worklist or the applicant's list through the stored-procedure DALs, and acts on
 * a step with DoActionWorkflow under a given user. The asserts follow the step's serial and form
 * URL as it moves between the lists.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Principal;
using System.Web;
using PELDAREN.DAL;
using PELDAREN.Helpers;
using PELDAREN.Models;
using PELDAREN.Services;
using PELDAREN.ViewModels;
using Xunit;

namespace PELDAREN.Tests
{
    // Through ServiceInterface and the worklist DALs, against the workflow service stand-in that test.sh starts. Each
    // test defines its own two-step workflow: verification by one approval group, evaluation by another.
    public class WorkflowTests
    {
        const string Host = "http://localhost/";
        /// <summary>
        /// The first ten hex characters of a new GUID. Every id and name below is built from it, so
        /// each test's rows are kept apart.
        /// </summary>
        readonly string key = Guid.NewGuid().ToString("N").Substring(0, 10);
        string Sop { get { return "S" + key; } }
        string Verifiers { get { return "V" + key; } }
        string Evaluators { get { return "E" + key; } }
        string Workflow { get { return "PPLApplicant-" + Sop; } }
        string Licence { get { return "L" + key; } }
        string Applicant { get { return "applicant" + key; } }

        public WorkflowTests()
        {
            using (var db = new DbEntities())
            {
                // {1} and {2} become p_sn and p_id_trx_license, as the revise URLs asserted below
                // show.
                db.t_mst_mapping_sop_wf.Add(new t_mst_mapping_sop_wf { id_mapping_sop_wf = Sop, id_sop_type = Sop, wf_name = Workflow, is_active = true,
                    form_url = "http://{0}/PPLApplicant/Revise?p_sn={1}&p_id_trx_license={2}" });
                foreach (var step in new[] { new[] { "01", Verifiers }, new[] { "02", Evaluators } })
                {
                    // ACT01 and ACT02 are the two steps. The approval mapping below ties each step
                    // to its group, which is what places a waiting step on that group's worklist.
                    db.t_mst_wf_activity.Add(new t_mst_wf_activity { id_wf_activity = Sop + "-" + step[0], id_sop_type = Sop, wf_process_name = "ACT" + step[0],
                        form_url = "http://{0}/PPLApplicant/ApprovalAct" + step[0] + "?p_sn={1}&p_id_trx_license={2}" });
                    db.t_mst_approval_group.Add(new t_mst_approval_group { id_approval_group = step[1], group_code = step[1], is_active = true });
                    db.t_mst_mapping_sop_approval.Add(new t_mst_mapping_sop_approval { id_mapping_sop_approval = Sop + step[0], id_sop_type = Sop,
                        id_wf_activity = "ACT" + step[0], id_approval_group = step[1], is_active = true });
                }
                db.t_mst_applicant.Add(new t_mst_applicant { id_applicant = Licence, fullname = "Applicant " + key });
                // created_by is the applicant, which is what the applicant's list filters on. The
                // reg_no lets the internal worklist search find only this licence.
                db.t_trx_license.Add(new t_trx_license { id_trx_license = Licence, id_applicant = Licence, id_sop_type = Sop, reg_no = "REG" + key,
                    id_wf_status = WorkflowStatus.NEW, is_active = true, created_by = Applicant, created_date = DateTime.Now });
                db.SaveChanges();
            }
        }

        // What the program's pages do: the internal worklist of a group, the applicant's list, an approval page's POST.
        SpWfSelectTrxLicenseViewModel InternalRow(string group)
        {
            int total;
            // The registration number narrows the worklist to this licence. SingleOrDefault
            // returns null when the group has nothing waiting and throws if more than one row
            // matches.
            return SpWfSelectTrxLicenseForUserInternalDAL.GetDataLicenseByIdWfStatusUsingSp(out total, Host, group, WorkflowStatus.NEW, 1, 10, "REG" + key).SingleOrDefault();
        }

        SpWfSelectTrxLicenseViewModel ApplicantRow()
        {
            int total;
            return SpWfSelectTrxLicenseForUserEksternalDAL.GetDataLicenseByIdWfStatusUsingSp(out total, Host, Applicant, WorkflowStatus.NEW, 1, 10).SingleOrDefault();
        }

        static string Sn(SpWfSelectTrxLicenseViewModel row)
        {
            // The serial is read from the form URL's query:
            // ".../ApprovalAct02?p_sn=abc&p_id_trx_license=L1" gives "abc".
            return HttpUtility.ParseQueryString(new Uri(row.FormUrl).Query)["p_sn"];
        }

        static string Act(string action, string sn, string group, string user)
        {
            // The action runs as the given user, read from HttpContext.Current, as the
            // WebRequestFakes comment on ServiceInterface notes.
            HttpContext.Current = new HttpContext(new HttpRequest("", Host, ""), new HttpResponse(TextWriter.Null))
            {
                User = new GenericPrincipal(new GenericIdentity(user), new string[0])
            };
            // finally clears HttpContext.Current even if the action throws, so the next test
            // starts with no signed-in user.
            try { return ServiceInterface.DoActionWorkflow(action, sn, group); }
            finally { HttpContext.Current = null; }
        }

        [Fact]
        public void CheckedOutLicenceMovesThroughTheGroupsWorklists()
        {
            // StartWorkflow returns the serial of the first step, and the form URLs below embed
            // that serial.
            string first = ServiceInterface.StartWorkflow(Workflow, Licence, Applicant);

            var row = InternalRow(Verifiers);
            Assert.Equal(Host + "PPLApplicant/ApprovalAct01?p_sn=" + first + "&p_id_trx_license=" + Licence, row.FormUrl);
            Assert.Null(InternalRow(Evaluators));
            // The applicant's list opens the view page while the step waits for the group; both lists name the status.
            Assert.Equal(Host + "PPLApplicant/Views?p_sn=" + first + "&p_id_trx_license=" + Licence, ApplicantRow().FormUrl);
            Assert.Equal(new[] { "New", "New" }, new[] { row.WorkflowStatus, ApplicantRow().WorkflowStatus });

            // "1" reports that the approval was accepted.
            Assert.Equal("1", Act("Y", first, Verifiers, "verifier" + key));

            // After approval the step leaves the verifiers' list and a new step waits for the
            // evaluators.
            Assert.Null(InternalRow(Verifiers));
            row = InternalRow(Evaluators);
            Assert.StartsWith(Host + "PPLApplicant/ApprovalAct02?p_sn=", row.FormUrl);
            using (var db = new DbEntities())
            {
                var done = db.t_trx_wf.Single(a => a.sn == first);
                // The finished step is inactive and records the action taken and who took it.
                Assert.Equal(new object[] { false, "Y", "verifier" + key }, new object[] { done.is_active, done.action_name, done.action_by });
                Assert.Equal("Y", db.t_log_wf_activity.Single(a => a.wf_sn == first).id_action);
            }
        }

        [Fact]
        public void ReviseGoesToTheApplicantAndBackToTheStepThatAskedForIt()
        {
            ServiceInterface.StartWorkflow(Workflow, Licence, Applicant);
            Act("Y", Sn(InternalRow(Verifiers)), Verifiers, "verifier" + key);

            // The evaluators ask for a revision; "1" reports that it was accepted.
            Assert.Equal("1", Act("R", Sn(InternalRow(Evaluators)), Evaluators, "evaluator" + key));

            Assert.Null(InternalRow(Evaluators));
            var row = ApplicantRow();
            // The applicant's row now opens the revise page built from the mapping's form_url.
            Assert.StartsWith(Host + "PPLApplicant/Revise?p_sn=", row.FormUrl);

            // The applicant resubmits (PPLApplicantController.Revise): back to evaluation, not to the first step.
            Assert.Equal("1", Act(WorkflowAction.OK, Sn(row), Applicant, Applicant));
            Assert.StartsWith(Host + "PPLApplicant/Views?p_sn=", ApplicantRow().FormUrl);
            Assert.Null(InternalRow(Verifiers));
            Assert.StartsWith(Host + "PPLApplicant/ApprovalAct02?", InternalRow(Evaluators).FormUrl);
        }

        [Fact]
        public void LastApprovalOrRejectionEndsTheWorkflowAndAClosedStepTakesNoAction()
        {
            string first = ServiceInterface.StartWorkflow(Workflow, Licence, Applicant);
            Assert.Equal("1", Act("N", first, Verifiers, "verifier" + key));
            Assert.Null(InternalRow(Verifiers));
            // Acting again on a closed step returns "0".
            Assert.Equal("0", Act("Y", first, Verifiers, "verifier" + key));

            // The licence is started again in the same test; the first run ended with N.
            ServiceInterface.StartWorkflow(Workflow, Licence, Applicant);
            Act("Y", Sn(InternalRow(Verifiers)), Verifiers, "verifier" + key);
            Assert.Equal("1", Act("Y", Sn(InternalRow(Evaluators)), Evaluators, "evaluator" + key));
            Assert.Null(InternalRow(Evaluators));
            // Once the last step is approved, the applicant's row remains but has no form URL,
            // since nothing is waiting.
            Assert.Null(ApplicantRow().FormUrl);
            using (var db = new DbEntities())
                Assert.Equal(1, db.sp_wf_completed_init(Licence).Single());
        }
    }
}
