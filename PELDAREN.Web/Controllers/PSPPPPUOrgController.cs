/*
 * Renders an empty registration view model for the authorized user.
 */
using PELDAREN.Helpers;
using PELDAREN.Services;
using PELDAREN.ViewModels;
using System.Web;
using System.Web.Mvc;

namespace PELDAREN.Web.Controllers
{
    public class PSPPPPUOrgController : Controller
    {
        [CustomAuthorize]
        public ActionResult Register(string id_sop_type_aicraft)
        {
            PSPPPPUOrgRegisterViewModel model = new PSPPPPUOrgRegisterViewModel();
            // The as cast yields null when the session has no orgId entry or when that entry is
            // not a string.
            string orgId = Session["orgId"] as string;
            return View(model);
        }
    }
}
