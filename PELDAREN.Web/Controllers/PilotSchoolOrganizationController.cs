/*
 * Serves this controller's Index page by returning its default view, with no model and no ViewBag
 * data.
 */
using PELDAREN.DAL;
using PELDAREN.ViewModels;
using System;
using System.Web;
using System.Web.Mvc;


namespace PELDAREN.Web.Controllers
{
    public class PilotSchoolOrganizationController : Controller
    {
     

        #region ---------------- INDEX SOP PENERBITAN SPPU [SCHOOL] ------------------
        public ActionResult Index()
        {

            return View();
        }
        #endregion
    }
}
