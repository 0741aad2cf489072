/*
 * Runs CustomAuthorizeAttribute.OnAuthorization directly on a hand-built AuthorizationContext for
 * AccountController.MyProfile, then inspects the Result it leaves. Roles holds a workflow activity
 * code. An anonymous caller gets HttpUnauthorizedResult, and a null Roles lets a signed-in user
 * through. A signed-in user is otherwise redirected to Error/BadRequest, unless an approval group
 * mapping is seeded for that activity or the user's role is flagged is_sa.
 */
using System;
using System.Security.Claims;
using System.Threading.Tasks;
using System.Web.Mvc;
using System.Web.Routing;
using PELDAREN.Helpers;
using PELDAREN.Models;
using PELDAREN.Web.Controllers;
using Xunit;

namespace PELDAREN.Tests
{
    public class CustomAuthorizeTests
    {
        /// <summary>
        /// A null username builds an identity with no authentication type, which counts as not
        /// authenticated. A name gets the ApplicationCookie type and counts as signed in. A null
        /// Result returned here means the filter let the request through.
        /// </summary>
        static ActionResult Authorize(string username, string roles)
        {
            var http = new AccountSignInTests.FakeContext();
            http.User = username == null ? new ClaimsPrincipal(new ClaimsIdentity())
                : new ClaimsPrincipal(new ClaimsIdentity(new[] { new Claim(ClaimTypes.Name, username) }, "ApplicationCookie"));
            var controller = new AccountController();
            var context = new ControllerContext(http, new RouteData(), controller);
            var action = new ReflectedActionDescriptor(typeof(AccountController).GetMethod("MyProfile"), "MyProfile", new ReflectedControllerDescriptor(typeof(AccountController)));
            var filter = new AuthorizationContext(context, action);
            new CustomAuthorizeAttribute { Roles = roles }.OnAuthorization(filter);
            return filter.Result;
        }

        [Fact]
        public async Task ActivityNeedsAnApprovalGroupMappedToIt()
        {
            var user = await AccountSignInTests.NewUser(true, true);
            Assert.IsType<HttpUnauthorizedResult>(Authorize(null, "ACT01"));
            Assert.Null(Authorize(user.UserName, null));

            var refused = Assert.IsType<RedirectToRouteResult>(Authorize(user.UserName, "ACT01"));
            Assert.Equal("Error", refused.RouteValues["controller"]);
            Assert.Equal("BadRequest", refused.RouteValues["action"]);

            string group = "AG-" + user.UserName;
            using (var db = new DbEntities())
            {
                db.t_mst_approval_group.Add(new t_mst_approval_group { id_approval_group = group, group_code = group, is_active = true });
                db.t_mst_approval_group_member.Add(new t_mst_approval_group_member { id_member = "M-" + user.UserName, id_approval_group = group, id_user = "U-" + user.UserName, is_active = true });
                db.t_mst_mapping_sop_approval.Add(new t_mst_mapping_sop_approval { id_mapping_sop_approval = "SA-" + user.UserName, id_wf_activity = "ACT01", id_approval_group = group, is_active = true });
                db.SaveChanges();
            }
            Assert.Null(Authorize(user.UserName, "ACT01"));
            // The seeded mapping covers ACT01 only, so the same user is still refused for ACT02.
            Assert.IsType<RedirectToRouteResult>(Authorize(user.UserName, "ACT02"));
        }

        [Fact]
        public async Task SuperAdministratorMayDoEveryActivity()
        {
            var role = Guid.NewGuid();
            using (var db = new DbEntities())
            {
                // is_sa is set on this role, and the user given it passes for ACT06 with no
                // approval group mapped at all.
                db.t_mst_role.Add(new t_mst_role { Id = role, Name = "sa-" + role, role_name = "ADMIN", is_sa = true, is_active = true, created_date = DateTime.Now, updated_date = DateTime.Now });
                db.SaveChanges();
            }
            var user = await AccountSignInTests.NewUser(true, true, role);

            Assert.Null(Authorize(user.UserName, "ACT06"));
        }
    }
}
