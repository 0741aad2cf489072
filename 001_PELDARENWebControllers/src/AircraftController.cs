using Microsoft.Ajax.Utilities;
using Microsoft.Owin.Security;
using PELDAREN.DAL;
using PELDAREN.DAL.EntityFrameworkRepositories;
using PELDAREN.Helpers;
using PELDAREN.Models;
using PELDAREN.Reports;
using PELDAREN.ViewModels;
using System;
using System.Data.Entity.Spatial;
using System.Security.Cryptography;
using System.Web;
using System.Web.Mvc;
using System.Web.UI;
using Gma.QrCodeNet.Encoding;
using System.Drawing.Imaging;
using BotDetect.Web.Mvc;
using System.Data.Entity.SqlServer;
using Microsoft.AspNet.Identity;
using System.Linq.Expressions;
using PELDAREN.Services.Mvc;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Web.Http.Validation;
using System.Net.Http.Formatting;
using CaptchaMvc.HtmlHelpers;
using CaptchaMvc.Models;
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
            return View();
        }

        #endregion COMMON
    }
}
