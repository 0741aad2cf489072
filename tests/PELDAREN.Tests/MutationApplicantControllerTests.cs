using System;
using System.Linq;
using System.Threading.Tasks;
using PELDAREN.Models;
using PELDAREN.ViewModels;
using PELDAREN.Web.Controllers;
using Xunit;

namespace PELDAREN.Tests
{
    // An applicant's move to the requesting organisation through MutationApplicantController: requested by the new
    // organisation, approved by an officer.
    public class MutationApplicantControllerTests
    {
        [Fact]
        public async Task AnApprovedMoveTakesTheApplicantToTheRequestingOrganisation()
        {
            string applicant = Guid.NewGuid().ToString().ToUpper(), name = "Rudi " + applicant, user = Guid.NewGuid().ToString("N") + "@example.org";
            using (var db = new DbEntities())
            {
                db.t_mst_applicant.Add(new t_mst_applicant { id_applicant = applicant, fullname = name, id_org = "ORG-PELDAREN", is_active = true });
                db.SaveChanges();
            }
            var request = WebRequestFakes.Controller<MutationApplicantController>(user, orgId: "ORG-APPLICANT-01");
            request.Http().request.files["letter_recruitment_file"] = new WebRequestFakes.FakeFile("letter.pdf", "we recruit");
            await request.Register(new MutationApplicant { applicant_name = name, old_id_org = "ORG-PELDAREN", last_license_number = "FEL-1" });
            Guid move;
            using (var db = new DbEntities())
            {
                var row = db.t_trx_applicant_mutation.Single(a => a.applicant_name == name);
                Assert.Equal(new object[] { "ORG-APPLICANT-01", "WFS02", 10 }, new object[] { row.id_org_new, row.id_wf_status, row.letter_recruitment.Length });
                move = row.id_trx_mutation;
            }

            // The requester's resubmit form loads the move (the organisation is read before the query).
            var form = (MutationApplicant)((System.Web.Mvc.ViewResult)await request.Resubmit(move)).Model;
            Assert.Equal(new[] { name, "ORG-PELDAREN" }, new[] { form.applicant_name, form.old_id_org });

            var officer = WebRequestFakes.Controller<MutationApplicantController>("officer");
            officer.Http().request.form["Approved"] = "true";
            await officer.Approval(new MutationApplicant { id_trx_mutation = move, id_applicant = applicant, applicant_name = name });

            using (var db = new DbEntities())
            {
                Assert.Equal("WFS07", db.t_trx_applicant_mutation.Find(move).id_wf_status);
                Assert.Equal("ORG-APPLICANT-01", db.t_mst_applicant.Find(applicant).id_org);
                Assert.Equal("ORG-PELDAREN", db.t_mst_applicant_mutation.Single(a => a.id_mutation == move).id_org_old);
            }
        }
    }
}
