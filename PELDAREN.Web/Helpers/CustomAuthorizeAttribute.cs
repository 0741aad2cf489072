using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;
using PELDAREN.Models;

namespace PELDAREN.Helpers
{
    /// <summary>
    /// Lets a signed-in user through. Roles, when given, names workflow activities (ACT01, ACTR, ...): the user then
    /// needs a super-administrator role (t_mst_role.is_sa) or an active membership of an approval group that
    /// t_mst_mapping_sop_approval maps to one of them. A request without a signed-in user goes to the login page; a
    /// signed-in user without the right gets the 403 page (Error/BadRequest).
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method, Inherited = true, AllowMultiple = true)]
    public class CustomAuthorizeAttribute : AuthorizeAttribute
    {
        protected override bool AuthorizeCore(HttpContextBase httpContext)
        {
            var user = httpContext.User;
            if (user == null || !user.Identity.IsAuthenticated)
                return false;
            if (string.IsNullOrWhiteSpace(Roles))
                return true;
            return MayDo(user.Identity.Name, Roles.Split(',').Select(a => a.Trim()).ToArray());
        }

        protected override void HandleUnauthorizedRequest(AuthorizationContext filterContext)
        {
            if (filterContext.HttpContext.User != null && filterContext.HttpContext.User.Identity.IsAuthenticated)
                filterContext.Result = new RedirectToRouteResult(new RouteValueDictionary(new { controller = "Error", action = "BadRequest" }));
            else
                base.HandleUnauthorizedRequest(filterContext);
        }

        /// <summary>Whether the user may act on one of the workflow activities.</summary>
        public static bool MayDo(string username, string[] activities)
        {
            using (DbEntities db = new DbEntities())
            {
                var user = (from login in db.t_mst_user_login
                            join u in db.t_mst_user on login.Id equals u.id_login
                            where login.UserName == username
                            select new { u.id_user, u.id_role }).FirstOrDefault();
                if (user == null)
                    return false;
                if (db.t_mst_role.Any(r => r.Id == user.id_role && r.is_sa))
                    return true;
                return (from m in db.t_mst_approval_group_member
                        join s in db.t_mst_mapping_sop_approval on m.id_approval_group equals s.id_approval_group
                        where m.id_user == user.id_user && m.is_active == true && s.is_active == true
                            && activities.Contains(s.id_wf_activity)
                        select m.id_member).Any();
            }
        }
    }
}
