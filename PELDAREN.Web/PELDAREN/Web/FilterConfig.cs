/*
 * Registers HandleErrorAttribute globally so unhandled action exceptions can render the Error
 * view.
 */
using System.Web;
using System.Web.Mvc;

namespace PELDAREN.Web
{
    public class FilterConfig
    {
        public static void RegisterGlobalFilters(GlobalFilterCollection filters)
        {
            filters.Add(new HandleErrorAttribute());
        }
    }
}
