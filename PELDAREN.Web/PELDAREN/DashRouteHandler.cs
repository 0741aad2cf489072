/*
 * Removes hyphens from the action and controller route values before the usual MVC handler lookup,
 * so "order-history" is matched as "orderhistory".
 */
namespace PELDAREN
{
    using System.Web;
    using System.Web.Mvc;
    using System.Web.Routing;

    public class DashRouteHandler : MvcRouteHandler
    {
        protected override IHttpHandler GetHttpHandler(RequestContext requestContext)
        {
            RouteValueDictionary routeValues = requestContext.RouteData.Values;
            // A missing or non-string route value becomes an empty string.
            routeValues["action"] = routeValues["action"].UnDash();
            routeValues["controller"] = routeValues["controller"].UnDash();

            return base.GetHttpHandler(requestContext);
        }
    }
}
