/*
 * Shows the recording loans aircraft page using its default view and no model.
 */
using System;
using System.Web;
using System.Web.Mvc;

namespace PELDAREN.Web.Controllers
{
    public class RecordingLoansAircraftController : Controller
    {
        // GET: RecordingLoansAircraft
        public ActionResult Index()
        {
            return View();
        }
    }
}
