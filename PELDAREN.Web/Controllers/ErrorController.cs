/*
 * Serves error pages. Each action stores the current user's identity in ViewBag and renders a
 * view: BadRequest shows Page403, PageNotFound shows Page404, and ServerInternalError and
 * InternalError both show Page500. InternalError has no route attribute.
 */
using System;
using System.Web;
using System.Web.Mvc;

namespace PELDAREN.Web.Controllers
{
    public class ErrorController : Controller
    {
        [Route("Error")]
        public ActionResult Index()
        {
            ViewBag.User = User.Identity;
            return View();
        }

        [Route("BadRequest")]
        public ActionResult BadRequest()
        {
            ViewBag.User = User.Identity;
            // The BadRequest route renders the Page403 view.
            return View("Page403");
        }

        [Route("PageNotFound")]
        public ActionResult PageNotFound()
        {
            ViewBag.User = User.Identity;
            return View("Page404");
        }

        [Route("ServerInternalError")]
        public ActionResult ServerInternalError()
        {
            ViewBag.User = User.Identity;
            return View("Page500");
        }

        public ActionResult InternalError()
        {
            ViewBag.User = User.Identity;
            // This marker message is the only thing that sets InternalError apart from
            // ServerInternalError.
            ViewBag.Message = "WFERROR";
            return View("Page500");
        }
    }
}
