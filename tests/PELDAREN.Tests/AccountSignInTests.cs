/*
 * Runs AccountController.Login against the real databases. NewUser creates an identity account
 * through AppUserManager and a matching t_mst_user profile row. Controller wires a fresh user
 * manager and ApplicationSignInManager around a FakeAuthentication, and FakeContext supplies the
 * Session, Response and Items the action touches. Each test makes its own uniquely named user, so
 * the tests share tables but not rows. The assertions then read what the sign-in left behind: the
 * identities FakeAuthentication recorded, Session values, ModelState and t_trx_login rows.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Security.Claims;
using System.Security.Principal;
using System.Threading.Tasks;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;
using Microsoft.Owin.Security;
using PELDAREN.Helpers;
using PELDAREN.Models;
using PELDAREN.ViewModels;
using PELDAREN.Web;
using PELDAREN.Web.Controllers;
using Xunit;

namespace PELDAREN.Tests
{
    /// <summary>
    /// The sign-in job through AccountController as the program joins it: the managers over UserContext, the cookie
    /// through an authentication manager (outside the web host a fake one records the sign-ins), the Session.
    /// </summary>
    public class AccountSignInTests
    {
        /// <summary>
        /// Session backed by a dictionary: reading a key that was never set returns null instead of
        /// throwing, and setting a key replaces any earlier value.
        /// </summary>
        internal class FakeSession : HttpSessionStateBase
        {
            readonly Dictionary<string, object> values = new Dictionary<string, object>();
            public override object this[string name]
            {
                get { object v; return values.TryGetValue(name, out v) ? v : null; }
                set { values[name] = value; }
            }
            /// <summary>
            /// Clear empties the dictionary, so keys set before it read back as null.
            /// </summary>
            public override void Clear() { values.Clear(); }
        }

        /// <summary>
        /// Only these two cache members are overridden, as no-ops, so calls to them from the action
        /// succeed without a real response pipeline; every other member is left to the base class.
        /// </summary>
        internal class FakeCache : HttpCachePolicyBase
        {
            public override void SetProxyMaxAge(TimeSpan delta) { }
            public override void AddValidationCallback(HttpCacheValidateHandler handler, object data) { }
        }

        /// <summary>
        /// The response exposes one FakeCache instance for its whole lifetime.
        /// </summary>
        internal class FakeResponse : HttpResponseBase
        {
            readonly FakeCache cache = new FakeCache();
            public override HttpCachePolicyBase Cache => cache;
        }

        /// <summary>
        /// One instance holds a single session, response and Items table, so a test can hand it to
        /// the controller and afterwards read the Session the action wrote; User stays null until
        /// something assigns it.
        /// </summary>
        internal class FakeContext : HttpContextBase
        {
            readonly FakeSession session = new FakeSession();
            readonly FakeResponse response = new FakeResponse();
            readonly Hashtable items = new Hashtable();
            public override HttpSessionStateBase Session => session;
            public override HttpResponseBase Response => response;
            public override IDictionary Items => items;
            public override IPrincipal User { get; set; }
        }

        /// <summary>
        /// SignIn appends the given identities to SignedIn in call order, whichever overload is
        /// used; SignOut only counts calls and ignores the types passed; User is always null.
        /// </summary>
        internal class FakeAuthentication : IAuthenticationManager
        {
            public readonly List<ClaimsIdentity> SignedIn = new List<ClaimsIdentity>();
            public int SignOuts;
            public ClaimsPrincipal User => null;
            public void SignIn(params ClaimsIdentity[] identities) { SignedIn.AddRange(identities); }
            public void SignIn(AuthenticationProperties properties, params ClaimsIdentity[] identities) { SignedIn.AddRange(identities); }
            public void SignOut(params string[] authenticationTypes) { SignOuts++; }
        }

        /// <summary>An account (through the program's user manager) with its profile (t_mst_user).</summary>
        internal static async Task<MstUser> NewUser(bool active, bool emailConfirmed, Guid? id_role = null)
        {
            // The Guid in "N" form (32 hex digits, no hyphens) keeps each user name unique, so
            // repeated runs against a shared database don't collide and the tests can find their
            // rows by name.
            string name = "signin-" + Guid.NewGuid().ToString("N");
            var user = new MstUser { UserName = name, Email = name + "@example.org", EmailConfirmed = emailConfirmed, is_active = active, IdUserType = "USREX" };
            // The assertion fails the test at once if the manager rejects the account; the
            // password set here is the one the tests sign in with.
            using (var manager = new AppUserManager(new AppUserStore(new UserContext())))
                Assert.True((await manager.CreateAsync(user, "Secret#123")).Succeeded);
            using (var db = new DbEntities())
            {
                // The profile links to the account through id_login = user.Id, and id_org is
                // "ORG-" plus the user name, the value later expected in Session["orgId"]; the
                // profile is always active, and only the account's is_active varies.
                db.t_mst_user.Add(new t_mst_user { id_user = "U-" + name, id_login = user.Id, id_org = "ORG-" + name, id_role = id_role, fullname = name, email_address = user.Email, is_active = true });
                db.SaveChanges();
            }
            return user;
        }

        /// <summary>
        /// A new user manager over a new UserContext is shared by the controller and the sign-in
        /// manager so both see the same account state; the ControllerContext gives the action the
        /// fake HttpContext with empty RouteData.
        /// </summary>
        static AccountController Controller(FakeAuthentication authentication, FakeContext http)
        {
            var users = new AppUserManager(new AppUserStore(new UserContext()));
            var controller = new AccountController(users, new ApplicationSignInManager(users, authentication));
            controller.ControllerContext = new ControllerContext(http, new RouteData(), controller);
            return controller;
        }

        [Fact]
        public async Task SignInReachesMyProfileWithTheSessionSet()
        {
            var user = await NewUser(true, true);
            var authentication = new FakeAuthentication();
            var http = new FakeContext();

            var result = await Controller(authentication, http).Login(new LoginViewModel { UserName = user.UserName, Password = "Secret#123" }, null);

            var redirect = Assert.IsType<RedirectToRouteResult>(result);
            Assert.Equal("MyProfile", redirect.RouteValues["action"]);
            // Single() also asserts that exactly one identity was signed in.
            Assert.Equal(user.UserName, authentication.SignedIn.Single().Name);
            Assert.Equal("ORG-" + user.UserName, http.Session["orgId"]);
            // isSA is stored as the text "false", not a bool, for this user with no profile role.
            Assert.Equal("false", http.Session["isSA"]);
            // The working period defaults to the current calendar year, stored as text.
            Assert.Equal(DateTime.Now.Year.ToString(), http.Session[SessionKey.WorkingPeriod]);
            using (var db = new DbEntities())
                Assert.True(db.t_trx_login.Any(a => a.created_by == user.UserName && a.signout_date == null));
        }

        [Fact]
        public async Task TheProfilesRoleIsSignedInBesideTheMappedOne()
        {
            // The profile's role, as "Add internal user" sets it, and a mapped one, as the approval adds it.
            var user = await NewUser(true, true, new Guid("11111111-0000-0000-0000-000000000001"));
            using (var db = new DbEntities())
            {
                db.t_mst_maping_user_role.Add(new t_mst_maping_user_role { UserId = user.Id, RoleId = new Guid(AccountAdministrationTests.ApplicantRole), is_active = true,
                    created_date = DateTime.Now, updated_date = DateTime.Now });
                db.SaveChanges();
            }
            var authentication = new FakeAuthentication();

            await Controller(authentication, new FakeContext()).Login(new LoginViewModel { UserName = user.UserName, Password = "Secret#123" }, null);

            // Role claims are sorted ordinally, so uppercase "User" comes before lowercase
            // "administrator" whatever order the claims were added in.
            var roles = authentication.SignedIn.Single().FindAll(RoleClaimType.MenuSetting).Select(c => c.Value).OrderBy(r => r, StringComparer.Ordinal);
            Assert.Equal(new[] { "User", "administrator" }, roles);
        }

        [Fact]
        public async Task WrongPasswordIsRefusedWithTheFormAgain()
        {
            var user = await NewUser(true, true);
            var authentication = new FakeAuthentication();
            var controller = Controller(authentication, new FakeContext());

            // A wrong password gives back the login view rather than a redirect.
            Assert.IsType<ViewResult>(await controller.Login(new LoginViewModel { UserName = user.UserName, Password = "Wrong#123" }, null));
            Assert.Empty(authentication.SignedIn);
            Assert.False(controller.ModelState.IsValid);
        }

        [Fact]
        public async Task InactiveUserIsSignedOutAgainAndRefused()
        {
            var user = await NewUser(false, true);
            var authentication = new FakeAuthentication();
            var controller = Controller(authentication, new FakeContext());

            var result = await controller.Login(new LoginViewModel { UserName = user.UserName, Password = "Secret#123" }, null);

            Assert.IsType<ViewResult>(result);
            // SignOuts counts calls, so exactly one sign-out happened while the login was refused.
            Assert.Equal(1, authentication.SignOuts);
            // The error sits under the empty key, so it is model-level rather than tied to a
            // field; only a fragment of its text is matched.
            Assert.Contains("tidak aktif", controller.ModelState[""].Errors.Single().ErrorMessage);
        }

        [Fact]
        public async Task UnconfirmedEmailLeadsToFirstLogin()
        {
            var user = await NewUser(true, false);

            var result = await Controller(new FakeAuthentication(), new FakeContext()).Login(new LoginViewModel { UserName = user.UserName, Password = "Secret#123" }, null);

            // The password is accepted, but an unconfirmed email sends the user to FirstLogin
            // instead of MyProfile.
            Assert.Equal("FirstLogin", Assert.IsType<RedirectToRouteResult>(result).RouteValues["action"]);
        }
    }
}
