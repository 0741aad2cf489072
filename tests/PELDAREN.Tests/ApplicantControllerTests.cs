/*
 * Checks that ApplicantController's detail, form, edit and delete pages refuse an applicant stored
 * under another organisation, and that editing an applicant of the caller's own organisation
 * carries the new email and name onto the matching user account. xUnit builds a fresh class
 * instance for each test, so the constructor seeds a new foreign applicant with a random id before
 * every test, and no test sees another's rows.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Web.Mvc;
using PELDAREN.Models;
using PELDAREN.ViewModels;
using PELDAREN.Web.Controllers;
using Xunit;

namespace PELDAREN.Tests
{
    // ApplicantController's pages of one applicant, as the example applicant's organisation (ORG-APPLICANT-01) opens
    // them for an applicant of another organisation: its list does not show that one, nor do they. An own applicant's
    // edit reaches his user account.
    public class ApplicantControllerTests
    {
        readonly string applicant = Guid.NewGuid().ToString().ToUpper();
        /// <summary>
        /// Built once per test instance, so every page call within a test comes from the same fake
        /// caller.
        /// </summary>
        readonly ApplicantController page = WebRequestFakes.Controller<ApplicantController>("applicant@peldaren.local");

        public ApplicantControllerTests()
        {
            using (var db = new DbEntities())
            {
                // Identity number 317 is the value the edit test later expects to find unchanged.
                db.t_mst_applicant.Add(new t_mst_applicant { id_applicant = applicant, fullname = "Other " + applicant, identity_number = "317", id_org = "ORG-PELDAREN", is_active = true });
                db.SaveChanges();
            }
        }

        [Fact]
        public async Task AnotherOrganisationsApplicantsDetailsAreNotFound()
        {
            Assert.IsType<HttpNotFoundResult>(await page.Detail(applicant));
            Assert.IsType<HttpNotFoundResult>(await page.Details(applicant));
        }

        [Fact]
        public async Task AnotherOrganisationsApplicantsFormIsNotFound()
        {
            Assert.IsType<HttpNotFoundResult>(await page.ApplicantForm(applicant));
            Assert.IsType<HttpNotFoundResult>(await page.Edit(applicant));
        }

        [Fact]
        public async Task AnotherOrganisationsApplicantIsNeitherChangedNorDeleted()
        {
            // The Edit result is not inspected; the test checks only the stored row afterwards, so
            // any outcome that leaves the row untouched passes.
            await page.Edit(new MstApplicantFormViewModel { id_applicant = applicant, identity_number = "999", fullname = "Changed" });
            Assert.IsType<HttpNotFoundResult>(page.Delete(applicant));
            Assert.IsType<HttpNotFoundResult>(page.DeleteConfirmed(applicant));
            // Single throws if the row is gone, so this line also proves that neither delete call
            // removed it.
            using (var db = new DbEntities())
                Assert.Equal("317", db.t_mst_applicant.Single(a => a.id_applicant == applicant).identity_number);
        }

        [Fact]
        public async Task AnOwnApplicantsNewEmailReachesHisUserAccount()
        {
            string own = Guid.NewGuid().ToString().ToUpper(), email = own + "@example.org";
            using (var db = new DbEntities())
            {
                db.t_mst_applicant.Add(new t_mst_applicant { id_applicant = own, email = email, name = "Own", id_org = "ORG-APPLICANT-01", is_active = true });
                // The user account uses the applicant's email as both its username and its email,
                // and its first name matches the applicant's name.
                db.t_mst_user.Add(new t_mst_user { id_user = "U-" + own, username = email, email = email, first_name = "Own", is_active = true });
                db.SaveChanges();
            }

            await page.Edit(new MstApplicantFormViewModel { id_applicant = own, email_address = "new-" + email, identity_number = "318", fullname = "Renamed" });

            using (var db = new DbEntities())
            {
                var user = db.t_mst_user.Single(a => a.id_user == "U-" + own);
                // Both fields must follow the posted values: the email becomes
                // new-<id>@example.org and the first name becomes Renamed.
                Assert.Equal(new[] { "new-" + email, "Renamed" }, new[] { user.email, user.first_name });
            }
        }
    }
}
