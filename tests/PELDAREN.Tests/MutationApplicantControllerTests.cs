/*
 * Follows one applicant's move through MutationApplicantController from request to approval, with
 * controllers faked as three different users. The requesting organisation's user registers the
 * move and reopens it, an ORG-PELDAREN admin is refused when resubmitting it, and an officer
 * approves it from the internal list. The move's id, read after registration, links these steps,
 * and each effect is checked in a fresh DbEntities context.
 */
using System;
using System.Collections.Generic;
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
            // The applicant name carries the GUID, so the move row can be found by name alone.
            string applicant = Guid.NewGuid().ToString().ToUpper(), name = "Rudi " + applicant, user = Guid.NewGuid().ToString("N") + "@example.org";
            using (var db = new DbEntities())
            {
                db.t_mst_applicant.Add(new t_mst_applicant { id_applicant = applicant, fullname = name, id_org = "ORG-PELDAREN", is_active = true });
                db.SaveChanges();
            }
            // The requester's orgId is what becomes the move's new organisation.
            var request = WebRequestFakes.Controller<MutationApplicantController>(user, orgId: "ORG-APPLICANT-01");
            // The letter's content has 10 characters, which the stored letter_recruitment length
            // must equal.
            request.Http().request.files["letter_recruitment_file"] = new WebRequestFakes.FakeFile("letter.pdf", "we recruit");
            await request.Register(new MutationApplicant { applicant_name = name, id_applicant = applicant, old_id_org = "ORG-PELDAREN", last_license_number = "FEL-1" });
            Guid move;
            using (var db = new DbEntities())
            {
                var row = db.t_trx_applicant_mutation.Single(a => a.applicant_name == name);
                Assert.Equal(new object[] { "ORG-APPLICANT-01", "WFS02", 10 }, new object[] { row.id_org_new, row.id_wf_status, row.letter_recruitment.Length });
                move = row.id_trx_mutation;
            }

            // The requester's resubmit form loads the move with its organisation and that organisation's type (the
            // organisation is read before the query); the request's page shows it.
            var view = (System.Web.Mvc.ViewResult)await request.Resubmit(move);
            var form = (MutationApplicant)view.Model;
            // ORG04 is the old organisation's type, so the form joins the move to its organisation
            // and that organisation's type.
            Assert.Equal(new[] { name, "ORG-PELDAREN", "ORG04" }, new[] { form.applicant_name, form.old_id_org, form.old_id_org_type });
            Assert.Equal("Licensing Directorate", ((System.Web.Mvc.SelectList)view.ViewBag.IdOrg).Single(a => a.Selected).Text);
            var shown = (MutationApplicant)((System.Web.Mvc.ViewResult)request.GetMutationByTrx(move, "letter_recruitment")).Model;
            Assert.Equal(new[] { name, "Licensing Directorate", "Example Air Operator" }, new[] { shown.applicant_name, shown.old_id_org_name, shown.new_id_org_name });

            // Another organisation's user cannot resubmit it as his own.
            var other = WebRequestFakes.Controller<MutationApplicantController>("admin", orgId: "ORG-PELDAREN");
            // A user of another organisation gets HttpNotFound, and the row keeps its name and new
            // organisation.
            Assert.IsType<System.Web.Mvc.HttpNotFoundResult>(await other.Resubmit(new MutationApplicant { id_trx_mutation = move, applicant_name = "Taken" }));
            using (var db = new DbEntities())
            {
                var kept = db.t_trx_applicant_mutation.Find(move);
                Assert.Equal(new[] { name, "ORG-APPLICANT-01" }, new[] { kept.applicant_name, kept.id_org_new });
            }

            // The officer approves it from the list's row, which posts the row's applicant.
            var officer = WebRequestFakes.Controller<MutationApplicantController>("officer");
            // The internal list filtered by the applicant's name must hold exactly this move.
            var listed = ((List<MutationApplicant>)((System.Web.Mvc.ViewResult)await officer.Internal(srcValue: name)).Model).Single();
            officer.Http().request.form["Approved"] = "true";
            // Only the row's id, applicant and name are posted, with Approved on the request form.
            await officer.Approval(new MutationApplicant { id_trx_mutation = listed.id_trx_mutation, id_applicant = listed.id_applicant, applicant_name = listed.applicant_name });

            using (var db = new DbEntities())
            {
                Assert.Equal("WFS07", db.t_trx_applicant_mutation.Find(move).id_wf_status);
                // Approval moves the applicant's id_org to the requesting organisation and records
                // the previous one in t_mst_applicant_mutation.
                Assert.Equal("ORG-APPLICANT-01", db.t_mst_applicant.Find(applicant).id_org);
                Assert.Equal("ORG-PELDAREN", db.t_mst_applicant_mutation.Single(a => a.id_mutation == move).id_org_old);
            }
        }
    }
}
