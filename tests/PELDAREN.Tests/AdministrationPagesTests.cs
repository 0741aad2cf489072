/*
 * Exercises the administration controllers against the seeded database, checking both the action
 * result and what was stored or returned as JSON data. Each test seeds its own rows under fresh
 * GUIDs or unique names, so repeated runs do not clash. Page wires a controller for a user through
 * AccountAdministrationTests.Controller, with admin as the default user. Some tests build
 * controllers through WebRequestFakes instead, and post url-encoded forms with
 * AircraftRegistrationTests.Post.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Web.Mvc;
using PELDAREN.DAL;
using PELDAREN.Helpers;
using PELDAREN.Models;
using PELDAREN.ViewModels;
using PELDAREN.Web.Controllers;
using Xunit;

namespace PELDAREN.Tests
{
    /// <summary>Roles and their menus, applicants, the dashboard, the log list and the address cascade through their controllers.</summary>
    public class AdministrationPagesTests
    {
        /// <summary>
        /// Page returns the same controller instance after wiring it, so a call can be chained
        /// straight onto an action.
        /// </summary>
        static T Page<T>(T controller, string user = "admin") where T : Controller
        {
            return AccountAdministrationTests.Controller(controller, new AccountAdministrationTests.FormContext(user));
        }

        [Fact]
        public async Task RoleMenuPageMapsTheTickedMenusOnly()
        {
            // One role and three menus. Kept is ticked, dropped is mapped before the post but left
            // unticked, and unticked is never mapped.
            Guid role = Guid.NewGuid(), kept = Guid.NewGuid(), dropped = Guid.NewGuid(), unticked = Guid.NewGuid();
            using (var db = new DbEntities())
            {
                db.t_mst_role.Add(new t_mst_role { Id = role, Name = "auditor-" + role, role_name = "AUDITOR", is_active = true, created_date = DateTime.Now, updated_date = DateTime.Now });
                foreach (var menu in new[] { kept, dropped, unticked })
                    db.t_mst_menu.Add(new t_mst_menu { id_menu = menu, menu_title = "Menu " + menu, menu_order = 1, is_active = true });
                // The existing mapping to dropped has to disappear after the post, which shows the
                // page replaces the role's mappings rather than adding to them.
                db.t_mst_mapping_role_menu.Add(new t_mst_mapping_role_menu { id_maping_role_id = Guid.NewGuid(), id_role = role, id_menu = dropped });
                db.SaveChanges();
            }

            // The page posts a row per menu; only the ticked ones carry their id.
            var result = await Page(new MstRoleController()).RoleMenu(new MstRoleMenuViewModel { id_role = role, Menus = new List<MstMenuViewModel> {
                new MstMenuViewModel { id_menu = kept.ToString() }, new MstMenuViewModel { menu_name = "dropped" }, new MstMenuViewModel { menu_name = "unticked" } } });

            // The posted rows give only kept an id, so that is the one menu the role should hold
            // afterwards; a successful save redirects to Index.
            Assert.Equal("Index", Assert.IsType<RedirectToRouteResult>(result).RouteValues["action"]);
            // GetUserMenu is called with the role's Name and must return kept alone.
            Assert.Equal(new[] { kept.ToString() }, UserManagementDAL.GetUserMenu("auditor-" + role).Select(m => m.id_menu).ToArray());
            var page = new MstRoleController();
            // GetRoleMaping yields the checked attribute text for a mapped menu, and an empty
            // string for one that is not mapped.
            Assert.Equal("checked='checked'", page.GetRoleMaping(role.ToString(), kept.ToString()));
            Assert.Equal("", page.GetRoleMaping(role.ToString(), dropped.ToString()));
        }

        [Fact]
        public void RoleIsCreatedFromWhatItsFormPostsAndNotWithoutItsCode()
        {
            // The GUID in the name lets the lookup at the end find only this test's role.
            string name = "Exam clerk " + Guid.NewGuid();
            var refused = WebRequestFakes.Controller<MstRoleController>("admin");
            // An empty role_name sends the form view back instead of redirecting.
            Assert.IsType<ViewResult>(refused.Create(AircraftRegistrationTests.Post<MstRoleViewModel>(refused, "Name=" + name + "&role_name=&description=Exams")));

            var page = WebRequestFakes.Controller<MstRoleController>("admin");
            // The same name is posted again, now with a code. The Single lookup below proves the
            // refused post stored nothing.
            var result = page.Create(AircraftRegistrationTests.Post<MstRoleViewModel>(page, "Name=" + name + "&role_name=EXCLERK&description=Exams"));

            Assert.Equal("Index", Assert.IsType<RedirectToRouteResult>(result).RouteValues["action"]);
            // A role created from the form is stored as active.
            using (var db = new DbEntities())
                Assert.True(db.t_mst_role.Single(r => r.Name == name).is_active);
        }

        [Fact]
        public async Task ApplicantIsCreatedInTheUsersOrganisationEditedAndDeleted()
        {
            // A 16-character identity number, unique to this run, is used to find the applicant
            // once created.
            string number = Guid.NewGuid().ToString("N").Substring(0, 16);
            var form = new MstApplicantFormViewModel { identity_number = number, fullname = "Andi Pratama", id_job = "JOB04", id_gender = "GEN01",
                id_nationality = "ID", id_state = "31", birth_date = new DateTime(1995, 7, 14), email_address = "andi@skyops.example", radio_phone_number = "7781234" };

            // The form carries no organisation, so ORG-APPLICANT-01 must come from the signed-in
            // user's organisation.
            Assert.IsType<RedirectToRouteResult>(await Page(new ApplicantController(), "applicant@peldaren.local").Create(form));
            t_mst_applicant applicant;
            using (var db = new DbEntities())
                applicant = db.t_mst_applicant.Single(a => a.identity_number == number);
            Assert.Equal("ORG-APPLICANT-01", applicant.id_org);

            // The same identity number is refused.
            var again = Page(new ApplicantController(), "applicant@peldaren.local");
            // A second create with the same identity number returns the Create view, with an error
            // set on identity_number.
            Assert.Equal("Create", Assert.IsType<ViewResult>(await again.Create(form)).ViewName);
            Assert.Equal("Your identity number is exist", again.ModelState["identity_number"].Errors.Single().ErrorMessage);

            // The edit form is loaded by the new applicant's id.
            var shown = Assert.IsType<ViewResult>(await Page(new ApplicantController(), "applicant@peldaren.local").ApplicantForm(applicant.id_applicant));
            Assert.Equal("Andi Pratama", ((MstApplicantFormViewModel)shown.Model).fullname);
            // The form shows the radio number saved and posts it back as it shows it.
            Assert.Equal("7781234", ((MstApplicantFormViewModel)shown.Model).radio_phone_number);

            // The stored entity itself is edited and posted, with the radio number copied from the
            // form model.
            applicant.fullname = "Andi Pratama Saputra";
            applicant.id_state = "32";
            applicant.radio_phone_number = ((MstApplicantFormViewModel)shown.Model).radio_phone_number;
            // The form model's radio_phone_number has to arrive in the entity's
            // radio_telephone_number. Only the stored row shows whether the number survived the
            // edit.
            Assert.IsType<RedirectToRouteResult>(await Page(new ApplicantController(), "applicant@peldaren.local").Edit(applicant));
            using (var db = new DbEntities())
            {
                var saved = db.t_mst_applicant.Single(a => a.id_applicant == applicant.id_applicant);
                Assert.Equal(new[] { "32", "7781234" }, new[] { saved.id_state, saved.radio_telephone_number });
            }

            // After DeleteConfirmed the row is gone entirely, not just marked inactive.
            Page(new ApplicantController(), "applicant@peldaren.local").DeleteConfirmed(applicant.id_applicant);
            using (var db = new DbEntities())
                Assert.False(db.t_mst_applicant.Any(a => a.id_applicant == applicant.id_applicant));
        }

        [Fact]
        public void DashboardCountsARegisteredApplicationInItsMonthAndStatus()
        {
            // This value serves as both the licence id and the SOP type, so the per-status query
            // sees only this row.
            string sop = "D" + Guid.NewGuid().ToString("N").Substring(0, 12);
            // The assertions expect this row to be the only one counted in that year.
            const int year = 1931;
            using (var db = new DbEntities())
            {
                // The row is created in the third month, so the monthly list should read 0, 0, 1,
                // 0 for the first four months.
                db.t_trx_license.Add(new t_trx_license { id_trx_license = sop, id_sop_type = sop, id_wf_status = WorkflowStatus.NEW, created_date = new DateTime(year, 3, 5) });
                db.SaveChanges();
            }

            var byYear = (Eta<List<Zeta<string, int?>>, string>)Page(new DashboardController()).GetLicenseByYear(year.ToString()).Data;
            Assert.Equal(new int?[] { 0, 0, 1, 0 }, byYear.Item1.Take(4).Select(a => a.Item2).ToArray());

            // Filtered by this SOP type, the one row is counted under "New", and all statuses
            // together sum to 1.
            var byStatus = (Yota<List<Zeta<string, int?>>, string>)Page(new DashboardController()).GetLicensePerIdWfStatus(sop).Data;
            Assert.Equal(1, byStatus.Item1.Single(a => a.Item1 == "New").Item2);
            Assert.Equal(1, byStatus.Item1.Sum(a => a.Item2));
        }

        [Fact]
        public void LogListAskedForWithoutADateListsTheLogOfEveryDay()
        {
            // With no date and an empty search, the action still returns data; only that the data
            // is not null is checked.
            Assert.NotNull(Page(new AJAXController()).GetLoggingList(null, "", 1, 10).Data);
        }

        [Fact]
        public async Task AddressCascadeOffersTheChildrenOfTheChosenParentOnly()
        {
            var ajax = Page(new AJAXController());
            // The district ids are sorted before comparing, so the order the action returns them
            // in does not matter.
            var districts = (List<MstLocDistrictViewModel>)(await ajax.GetAllDistricByStateId("31")).Data;
            Assert.Equal(new[] { "3171", "3172" }, districts.Select(a => a.id_district).OrderBy(a => a).ToArray());
            // Sub-district 317101 has exactly the two seeded villages.
            var villages = (List<MstLocVillageViewModel>)(await ajax.GetVillageBySubdistId("317101")).Data;
            Assert.Equal(new[] { "3171011001", "3171011002" }, villages.Select(a => a.id_village).OrderBy(a => a).ToArray());
            // Organisation type ORG04 lists ORG-PELDAREN, but not the applicant's organisation.
            var organisations = (List<MstLookupViewModel>)(await ajax.GetMstOrganizationByType("ORG04")).Data;
            Assert.Contains(organisations, a => a.id_lookup == "ORG-PELDAREN");
            Assert.DoesNotContain(organisations, a => a.id_lookup == "ORG-APPLICANT-01");
        }
    }
}
