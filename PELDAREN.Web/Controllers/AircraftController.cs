/*
 * Serves the aircraft landing page. The class requires a signed-in user, and its only action adds
 * the CustomAuthorize check before returning its view.
 */
using Microsoft.Owin.Security;
using PELDAREN.DAL;
using PELDAREN.Helpers;
using PELDAREN.Models;
using PELDAREN.ViewModels;
using System;
using System.Data.Entity.Spatial;
using System.Security.Cryptography;
using System.Web;
using System.Web.Mvc;
using System.Web.UI;
using System.Drawing.Imaging;
using System.Data.Entity.SqlServer;
using System.Linq.Expressions;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Dynamic;

namespace PELDAREN.Web.Controllers
{
    [Authorize]
    public class AircraftController : Controller
    {
        #region COMMON

        // GET: Aircraft
        [CustomAuthorize]
        public ActionResult Index()
        {
            // Returns the view named after the action, with no model passed to it.
            return View();
        }

        #endregion COMMON
    }
}
