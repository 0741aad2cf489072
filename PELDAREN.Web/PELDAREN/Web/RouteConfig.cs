using System.Web.Mvc;
using System.Web.Routing;

namespace PELDAREN.Web
{
    public class RouteConfig
    {
        public static void RegisterRoutes(RouteCollection routes)
        {
            routes.IgnoreRoute("{resource}.axd/{*pathInfo}");

            // ErrorController declares its URLs with [Route].
            routes.MapMvcAttributeRoutes();

            // Most mails link the delivery-code report as Reports/GetPDFReport/{id}; the action names it id_trx_license.
            routes.MapRoute("ReportsPdf", "Reports/GetPDFReport/{id_trx_license}", new { controller = "Reports", action = "GetPDFReport" });

            // Dashed URLs ("user-list") reach the undashed controller and action through DashRouteHandler.
            routes.Add("Default", new Route("{controller}/{action}/{id}",
                new RouteValueDictionary(new { controller = "Home", action = "Index", id = UrlParameter.Optional }),
                new DashRouteHandler()));
        }
    }
}
