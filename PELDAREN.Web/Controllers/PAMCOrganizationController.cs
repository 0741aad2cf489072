/*
 * Shows the first registration phase by setting the page title in ViewBag and rendering the
 * RegisterPhase1 view, named explicitly because it differs from the action name.
 */
using PELDAREN.Helpers;
using System.Web;
using System.Web.Mvc;

namespace PELDAREN.Web.Controllers
{
    public class PAMCOrganizationController : Controller
    {
        [CustomAuthorize]
        public ActionResult Register1()
        {
            string id_sop = "OL02";
            string TITLE_REGIS = "Phase 1 - Initial Publishing Aircraft Maintenance Certificate";
            ViewBag.Title = TITLE_REGIS;
            return View("RegisterPhase1");
        }
    }
}
