/*
 * Drives AccountController against the real database and the mail pickup folder, so each test uses
 * a fresh GUID-based name to avoid clashing with earlier runs. Account and SignedIn build a
 * controller with its own user manager and the site's routes. FormContext supplies just enough of
 * a request for the actions: a form, no files, a signed-in user and a response that leaves paths
 * unchanged. After each action the tests check the returned result, then read rows back through
 * new DbEntities contexts and mails from the pickup folder. Some tests rely on rows that already
 * exist, such as the user "admin" and approval group AG01.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net.Configuration;
using System.Security.Principal;
using System.Threading.Tasks;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;
using PELDAREN.Helpers;
using PELDAREN.Models;
using PELDAREN.ViewModels;
using PELDAREN.Web;
using PELDAREN.Web.Controllers;
using Xunit;

namespace PELDAREN.Tests
{
    /// <summary>
    /// The account jobs through AccountController as the program joins them: registration of an external user, his
    /// approval and sign-in, an administrator's internal user, a profile's edit, a revision. The requests carry a form,
    /// no files, a signed-in user and the site's routes (the mails' links).
    /// </summary>
    public class AccountAdministrationTests
    {
        /// <summary>
        /// Role id that approval grants to an external user; it is parsed with Guid.Parse for the
        /// approval model and compared as a Guid against t_mst_maping_user_role.
        /// </summary>
        internal const string ApplicantRole = "11111111-0000-0000-0000-000000000002";

        /// <summary>
        /// Returns null for any field name, so an action that looks up an uploaded file finds none.
        /// </summary>
        class EmptyFiles : HttpFileCollectionBase
        {
            public override HttpPostedFileBase this[string name] => null;
        }

        /// <summary>
        /// The form is a public field, so a test can set keys the action reads from the request
        /// itself, as the revision test does. Url and ApplicationPath are fixed so that absolute
        /// links in mails get a host and the root path.
        /// </summary>
        internal class FormRequest : HttpRequestBase
        {
            public readonly NameValueCollection form = new NameValueCollection();
            public override Uri Url => new Uri("http://peldaren.test/Account");
            public override string ApplicationPath => "/";
            public override NameValueCollection Form => form;
            public override HttpFileCollectionBase Files => new EmptyFiles();
            /// <summary>
            /// A new empty collection on each read, so anything written to it is lost.
            /// </summary>
            public override NameValueCollection ServerVariables => new NameValueCollection();
        }

        /// <summary>
        /// Returns the path unchanged, so links built through the UrlHelper keep the route's path
        /// as it is.
        /// </summary>
        class PathResponse : AccountSignInTests.FakeResponse
        {
            public override string ApplyAppPathModifier(string virtualPath) => virtualPath;
        }

        /// <summary>
        /// The request and response are created once per context, so every read of Request returns
        /// the same form.
        /// </summary>
        internal class FormContext : AccountSignInTests.FakeContext
        {
            public readonly FormRequest request = new FormRequest();
            readonly PathResponse response = new PathResponse();
            public override HttpRequestBase Request => request;
            public override HttpResponseBase Response => response;
            public override object GetService(Type serviceType) => null;
            /// <summary>
            /// The user has no roles; Authorize replaces User through an initializer, which runs
            /// after this constructor.
            /// </summary>
            public FormContext(string user) { User = new GenericPrincipal(new GenericIdentity(user), new string[0]); }
        }

        /// <summary>A controller of the request, with the site's routes for its links.</summary>
        internal static T Controller<T>(T controller, HttpContextBase http) where T : Controller
        {
            var routes = new RouteCollection();
            RouteConfig.RegisterRoutes(routes);
            controller.ControllerContext = new ControllerContext(http, new RouteData(), controller);
            controller.Url = new UrlHelper(new RequestContext(http, new RouteData()), routes);
            return controller;
        }

        static AccountController Account(FormContext http)
        {
            // A new UserContext per controller, so no tracked entities carry over between actions
            // in one test.
            var users = new AppUserManager(new AppUserStore(new UserContext()));
            // The fake authentication from the sign-in tests stands in for the real sign-in
            // manager's authentication.
            return Controller(new AccountController(users, new ApplicationSignInManager(users, new AccountSignInTests.FakeAuthentication())), http);
        }

        static UserViewModel Registration(string email)
        {
            // One complete form, used both for adding the account and for the applicant's
            // CompleteRegister call.
            return new UserViewModel { username = email, email = email, password = "Secret#123", full_name = "Rina Sari", phone_number = "0215550101",
                org_type = "ORG01", id_org = "ORG-APPLICANT-01", id_gender = "GEN02", place_of_birth = "Bandung", date_of_birth = new DateTime(1990, 5, 3),
                id_nationality = "ID", id_state = "31", id_district = "3171", id_subdist = "317101", id_village = "3171011001",
                mobile_number = "08125550101", address = "Jl. Merdeka 1", pos_code = "10110" };
        }

        static t_mst_user_login Login(string name)
        {
            // Reads through a new context each time, so the values are those the actions saved.
            // Single throws when the name matches no row or several rows.
            using (var db = new DbEntities())
                return db.t_mst_user_login.Single(a => a.UserName == name);
        }

        /// <summary>
        /// The same mail settings section that the mail code reads, so this is where sent mails are
        /// written as files.
        /// </summary>
        static readonly string Pickup = ((SmtpSection)ConfigurationManager.GetSection("system.net/mailSettings/smtp")).SpecifiedPickupDirectory.PickupDirectoryLocation;

        static string MailTo(string address)
        {
            // Reads every file in the folder and keeps the last one in listing order that has a
            // "To:" line for the address. Last throws InvalidOperationException when no mail
            // matches.
            return Directory.GetFiles(Pickup).Select(File.ReadAllText).Last(m => m.Contains("To: " + address));
        }

        [Fact]
        public async Task ExternalUserRegistersIsApprovedAndSignsIn()
        {
            // A unique address, so Login finds exactly one row for it.
            string email = "reg-" + Guid.NewGuid().ToString("N") + "@skyops.example";

            // A free mail address is refused with the form's own message.
            var refused = Account(new FormContext("admin"));
            // Only the domain changes to a free mail provider; the action returns its AddUser view
            // with an error on email that mentions "corporate".
            var form = Assert.IsType<ViewResult>(await refused.AddInternal(Registration(email.Replace("skyops.example", "gmail.com"))));
            Assert.Equal("AddUser", form.ViewName);
            Assert.Contains("corporate", refused.ModelState["email"].Errors.Single().ErrorMessage);

            // The corporate address is accepted. The account is external (USREX) and inactive, and
            // its mail links to FirstLogin with the new login id.
            Assert.Equal("ListUserApproval", Assert.IsType<RedirectToRouteResult>(await Account(new FormContext("admin")).AddInternal(Registration(email))).RouteValues["action"]);
            var login = Login(email);
            Assert.Equal("USREX", login.IdUserType);
            Assert.False(login.is_active.Value);
            Assert.Contains("/Account/FirstLogin?userId=" + login.Id, MailTo(email));

            // Completing the registration sends the account back for approval and ends on its success page.
            var completed = await Account(new FormContext(email)).CompleteRegister(Registration(email));
            // CompleteRegister is called as the applicant, not the administrator.
            Assert.Equal("CompleteRegisterSuccess", Assert.IsType<RedirectToRouteResult>(completed).RouteValues["action"]);
            Assert.IsType<ViewResult>(Account(new FormContext(email)).CompleteRegisterSuccess());
            // Completing the registration leaves the account unapproved until the approval below.
            Assert.False(Login(email).IsApproved);

            // The second argument carries the pressed button's value, "Approve".
            var approve = await Account(new FormContext("admin")).UserApprovalDetail(new UserApprovalViewModel { id_login = login.Id, id_role = Guid.Parse(ApplicantRole) }, "Approve", null, null);
            Assert.Equal("UserApproval", Assert.IsType<RedirectToRouteResult>(approve).RouteValues["action"]);
            login = Login(email);
            // Approval both approves and activates the account.
            Assert.True(login.IsApproved && login.is_active.Value);
            using (var db = new DbEntities())
                Assert.True(db.t_mst_maping_user_role.Any(a => a.UserId == login.Id && a.RoleId == new Guid(ApplicantRole)));

            // After approval the password from registration signs the user in and lands on
            // MyProfile.
            var signIn = await Account(new FormContext(email)).Login(new LoginViewModel { UserName = email, Password = "Secret#123" }, null);
            Assert.Equal("MyProfile", Assert.IsType<RedirectToRouteResult>(signIn).RouteValues["action"]);
        }

        [Fact]
        public async Task AdministratorAddsAnInternalUserToAnApprovalGroup()
        {
            string name = "officer-" + Guid.NewGuid().ToString("N");
            // The username starts as "admin", an existing account, so the first insert is refused.
            var model = new UserInternalViewModel { username = "admin", email = name + "@peldaren.local", password = "Officer#2024", full_name = "Budi",
                phone_number = "0215550200", org_type = "ORG04", id_org = "ORG-PELDAREN", id_gender = "GEN01", id_approval_group = "AG01" };

            var taken = Account(new FormContext("admin"));
            Assert.Equal("AddInternal", Assert.IsType<ViewResult>(await taken.InsertInternal(model)).ViewName);
            // The exact message text is asserted, so a change to it breaks this test.
            Assert.Equal("your username is exist", taken.ModelState["username"].Errors.Single().ErrorMessage);

            model.username = name;
            var invalid = Account(new FormContext("admin"));
            // A model error added before the call stands in for failed validation; a fresh
            // controller with clean ModelState then succeeds.
            invalid.ModelState.AddModelError("full_name", "The Full Name field is required.");
            Assert.Equal("AddInternal", Assert.IsType<ViewResult>(await invalid.InsertInternal(model)).ViewName);
            Assert.IsType<RedirectToRouteResult>(await Account(new FormContext("admin")).InsertInternal(model));
            var login = Login(name);
            // Internal users get USRIN, a profile row in the chosen organisation and membership of
            // the chosen approval group.
            Assert.Equal("USRIN", login.IdUserType);
            using (var db = new DbEntities())
            {
                var profile = db.t_mst_user.Single(a => a.id_login == login.Id);
                Assert.Equal("ORG-PELDAREN", profile.id_org);
                Assert.True(db.t_mst_approval_group_member.Any(a => a.id_user == profile.id_user && a.id_approval_group == "AG01"));
            }
        }

        /// <summary>Runs the action's authorization filters (sign-in and roles first, then the form's anti-forgery token) for a caller with these roles.</summary>
        static ActionResult Authorize(string action, Type model, params string[] roles)
        {
            // The roles come from this principal, not from the constructor's empty role list.
            var http = new FormContext("caller") { User = new GenericPrincipal(new GenericIdentity("caller"), roles) };
            // Looks up the overload whose single parameter has the model type, so the filters are
            // those of the POST form.
            var descriptor = new ReflectedActionDescriptor(typeof(AccountController).GetMethod(action, new[] { model }), action, new ReflectedControllerDescriptor(typeof(AccountController)));
            var context = new AuthorizationContext(new ControllerContext(http, new RouteData(), new AccountController()), descriptor);
            // Controller attributes come before action attributes, and the OrderBy moves
            // AuthorizeAttribute filters to the front. It is a stable sort, so filters of the same
            // kind keep that order. Once a filter sets Result, the later ones are skipped.
            foreach (var filter in descriptor.ControllerDescriptor.GetCustomAttributes(true).Concat(descriptor.GetCustomAttributes(true)).OfType<IAuthorizationFilter>().OrderBy(f => f is AuthorizeAttribute ? 0 : 1))
                if (context.Result == null)
                    filter.OnAuthorization(context);
            return context.Result;
        }

        [Fact]
        public void OnlyTheSystemAdministratorAddsAUserAndOnlyThroughTheForm()
        {
            // A caller with only the role "User" gets the unauthorized result before any token
            // check.
            Assert.IsType<HttpUnauthorizedResult>(Authorize("AddInternal", typeof(UserViewModel), "User"));
            using (WebRequestFakes.Current("admin"))
                Assert.Throws<HttpAntiForgeryException>(() => Authorize("AddInternal", typeof(UserViewModel), "administrator", "SuperAdmin", "System Administrator"));
        }

        [Fact]
        public void OnlyTheSystemAdministratorAddsAnInternalUserAndOnlyThroughTheForm()
        {
            Assert.IsType<HttpUnauthorizedResult>(Authorize("InsertInternal", typeof(UserInternalViewModel), "User"));
            using (WebRequestFakes.Current("admin"))
                Assert.Throws<HttpAntiForgeryException>(() => Authorize("InsertInternal", typeof(UserInternalViewModel), "administrator", "SuperAdmin", "System Administrator"));
        }

        [Fact]
        public async Task UserEditsHisProfileAndTheAccountIsActivated()
        {
            // The account starts inactive and unapproved; saving the profile is expected to
            // activate, approve and confirm it.
            var user = await AccountSignInTests.NewUser(false, false);
            var http = new FormContext(user.UserName);
            // The profile actions read the isSA flag from session; "false" marks the caller as no
            // system administrator.
            http.Session["isSA"] = "false";
            var model = new UserProfileViewModel { Id = user.Id.ToString(), email = user.Email, full_name = "Renamed", phone_number = "0215550999",
                id_state = "32", id_district = "3273", address = "Jl. Dago 5", pos_code = "40135" };

            var result = await Account(http).EditUser(model);

            Assert.Equal("MyProfile", Assert.IsType<RedirectToRouteResult>(result).RouteValues["action"]);
            var login = Login(user.UserName);
            Assert.Equal("Renamed", login.FullName);
            // A second controller shows the saved name through MyProfile, not only in the
            // database.
            Assert.Equal("Renamed", Assert.IsType<UserViewModel>(Assert.IsType<ViewResult>(await Account(http).MyProfile()).Model).full_name);
            Assert.True(login.is_active.Value && login.IsApproved && login.EmailConfirmed);
            using (var db = new DbEntities())
                Assert.Equal("3273", db.t_mst_user.Single(a => a.id_login == user.Id).id_district);
        }

        [Fact]
        public async Task ProfileEditKeepsWhoCreatedTheProfileAndWhen()
        {
            var user = await AccountSignInTests.NewUser(true, true);
            // Fixed creation values are written directly so the edit can be checked for leaving
            // them untouched.
            var created = new DateTime(2024, 1, 15, 9, 30, 0);
            using (var db = new DbEntities())
            {
                var profile = db.t_mst_user.Single(a => a.id_login == user.Id);
                profile.created_by = "admin";
                profile.created_date = created;
                db.SaveChanges();
            }
            var http = new FormContext(user.UserName);
            http.Session["isSA"] = "false";

            await Account(http).EditUser(new UserProfileViewModel { Id = user.Id.ToString(), email = user.Email, full_name = "Renamed", phone_number = "0215550999" });

            using (var db = new DbEntities())
            {
                var profile = db.t_mst_user.Single(a => a.id_login == user.Id);
                Assert.Equal("Renamed", profile.fullname);
                // Both fields are compared as one array, so a single assertion covers who created
                // the profile and when.
                Assert.Equal(new object[] { "admin", created }, new object[] { profile.created_by, profile.created_date });
            }
        }

        static AccountController SignedIn(string user)
        {
            var users = new AppUserManager(new AppUserStore(new UserContext()));
            // Uses the WebRequestFakes context rather than FormContext; the password tests build
            // their controllers here.
            return Controller(new AccountController(users, new ApplicationSignInManager(users, new AccountSignInTests.FakeAuthentication())),
                new WebRequestFakes.Context { User = new GenericPrincipal(new GenericIdentity(user), new string[0]) });
        }

        [Fact]
        public async Task ProfileFormShowsOnlyTheUsersOwnProfile()
        {
            // Two users, so that each action can be tried on the caller's own id and on another
            // user's id.
            MstUser user = await AccountSignInTests.NewUser(true, true), other = await AccountSignInTests.NewUser(true, true);
            var http = new FormContext(user.UserName);

            Assert.IsType<ViewResult>(await Account(http).EditProfile(user.Id.ToString()));
            // Another user's id gives 403 on both the GET and POST forms, and on EditUserFrm as
            // well.
            Assert.Equal(403, Assert.IsType<HttpStatusCodeResult>(await Account(http).EditProfile(other.Id.ToString())).StatusCode);
            Assert.Equal(403, Assert.IsType<HttpStatusCodeResult>(await Account(http).EditProfile(new UserViewModel { Id = other.Id.ToString(), full_name = "Changed" })).StatusCode);
            Assert.IsType<ViewResult>(await Account(http).EditUser(user.Id.ToString()));
            Assert.Equal(403, Assert.IsType<HttpStatusCodeResult>(await Account(http).EditUser(other.Id.ToString())).StatusCode);
            Assert.Equal(403, Assert.IsType<HttpStatusCodeResult>(await Account(http).EditUserFrm(other.Id)).StatusCode);
        }

        [Fact]
        public async Task AddedExternalUserChangesTheDefaultPasswordAtTheFirstSignIn()
        {
            // AddExternal gets no password, so the default password from Settings is expected to
            // work for the first sign-in.
            string email = "ext-" + Guid.NewGuid().ToString("N") + "@skyops.example", password = Settings.AppDefaultPasswordUser;
            await Account(new FormContext("admin")).AddExternal(new UserViewModel { username = email, email = email, full_name = "Dewi Lestari" });

            var first = await Account(new FormContext(email)).FirstLogin(new FirstLoginViewModel { Email = email, Password = password }, null);
            // Signing in with the default password sends the user to ChangePassword first.
            Assert.Equal("ChangePassword", Assert.IsType<RedirectToRouteResult>(first).RouteValues["action"]);

            var mismatch = SignedIn(email);
            Assert.IsType<ViewResult>(await mismatch.ChangePassword(AircraftRegistrationTests.Post<ChangePasswordViewModel>(mismatch,
                "OldPassword=" + password + "&NewPassword=Dewi#Sky2027&ConfirmPassword=Dewi#Sky2072")));
            Assert.Contains("do not match", mismatch.ModelState["ConfirmPassword"].Errors.Single().ErrorMessage);

            var wrong = SignedIn(email);
            Assert.IsType<ViewResult>(await wrong.ChangePassword(new ChangePasswordViewModel { OldPassword = "Wrong#2024", NewPassword = "Dewi#Sky2027", ConfirmPassword = "Dewi#Sky2027" }));
            // A wrong old password is reported under the empty key, not under OldPassword.
            Assert.Equal("Incorrect password.", wrong.ModelState[""].Errors.Single().ErrorMessage);

            var changed = await SignedIn(email).ChangePassword(new ChangePasswordViewModel { OldPassword = password, NewPassword = "Dewi#Sky2027", ConfirmPassword = "Dewi#Sky2027" });
            Assert.Equal("MyProfile", Assert.IsType<RedirectToRouteResult>(changed).RouteValues["action"]);
            // After the change, FirstLogin with the new password goes straight to MyProfile.
            var again = await Account(new FormContext(email)).FirstLogin(new FirstLoginViewModel { Email = email, Password = "Dewi#Sky2027" }, null);
            Assert.Equal("MyProfile", Assert.IsType<RedirectToRouteResult>(again).RouteValues["action"]);
        }

        [Fact]
        public async Task UsersListGivesTheNextPageAndTheFoundUsers()
        {
            var first = await AccountSignInTests.NewUser(true, true);
            await AccountSignInTests.NewUser(true, true);

            // Pages 1 and 2 with one row per page, searched by the text the new users are expected
            // to match; each page holds a single, different user.
            var page1 = new RouteValueDictionary((await Account(new FormContext("admin")).SearchAsync(null, "signin-", 1, 1)).Data);
            var page2 = new RouteValueDictionary((await Account(new FormContext("admin")).SearchAsync(null, "signin-", 2, 1)).Data);
            Assert.NotEqual(((List<UserApprovalViewModel>)page1["data"]).Single().username, ((List<UserApprovalViewModel>)page2["data"]).Single().username);
            // The second page's pagination HTML links back to page 1.
            Assert.Contains("data-page=\"1\"", (string)page2["pagination"]);

            var found = new RouteValueDictionary((await Account(new FormContext("admin")).SearchAsync(null, first.UserName)).Data);
            Assert.Equal(first.UserName, ((List<UserApprovalViewModel>)found["data"]).Single().username);
        }

        [Fact]
        public async Task UsersOfAnOrganisationAreThoseOfTheSignedInUsersOrganisation()
        {
            var http = new FormContext("admin");
            var controller = Account(http);
            // Called only so that Session["orgId"] holds the caller's organisation, which the next
            // call reads; its own result is not used.
            await controller.isValidUsername("admin");

            // RouteValueDictionary reads the anonymous Data object's properties by name, and again
            // for each row.
            var list = (IEnumerable<object>)new RouteValueDictionary((await controller.GetUserOrganizationJSON((string)http.Session["orgId"], null, 1, 100)).Data)["List"];
            var names = list.Select(r => (string)new RouteValueDictionary(r)["username"]).ToList();
            Assert.Contains("admin", names);
            // A user of another organisation must not appear in the list.
            Assert.DoesNotContain("applicant@peldaren.local", names);
        }

        [Fact]
        public async Task RevisionSendsTheAccountBackWithItsNote()
        {
            var user = await AccountSignInTests.NewUser(true, true);
            var http = new FormContext("admin");
            // UserApprovalAction takes the decision and the note from the request form, not from
            // the model, so they are set here.
            http.request.form["approved"] = "Revise";
            http.request.form["revise_note"] = "Add your licence number";

            await Account(http).UserApprovalAction(new UserApprovalViewModel { username = user.UserName });

            var login = Login(user.UserName);
            // A revision marks the account revised and unapproved, keeps the note, and mails a
            // ReviseLogin link.
            Assert.True(login.IsRevised);
            Assert.False(login.IsApproved);
            Assert.Equal("Add your licence number", login.ReviseNote);
            Assert.Contains("/Account/ReviseLogin", MailTo(user.Email));
        }
    }
}
