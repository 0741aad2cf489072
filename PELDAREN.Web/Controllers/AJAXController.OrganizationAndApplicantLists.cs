/*
 * Serves paged lists of organizations and license applicants to AJAX callers, either as a rendered
 * partial view or as JSON. Each action builds an absolute base URL from the request and the
 * application path. It passes that URL, the signed-in user's name and the paging, search and sort
 * arguments to a data-access call, which fills TotalRow through an out parameter. The view actions
 * hand the list and filter values to a shared partial through ViewBag. The JSON actions wrap the
 * list, the count and the pagination string in an anonymous object.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Threading.Tasks;
using System.Web.Mvc;
using PELDAREN.DAL;
using PELDAREN.Helpers;
using PELDAREN.Models;
using PELDAREN.Services;
using PELDAREN.ViewModels;
using Newtonsoft.Json;


namespace PELDAREN.Web.Controllers
{
    public partial class AJAXController : Controller
    {
        [CustomAuthorize]
        // GET: AJAX
        public ActionResult GetOrganizationByWfStatusInternal(string wfStatus, int page = 1, int pageSize = 10, string srcValue = "", string propertyOrder = "main_base", bool isDescending = true)
        {
            string orgId = Session["orgId"] as string;
            int TotalRow = 0;
            var Request = HttpContext.Request;
            string path = System.Web.HttpRuntime.AppDomainAppVirtualPath;

            if (path != "/")
            {
                path = path + "/";
            }
            var baseUrl = String.Format("{0}://{1}{2}", Request.Url.Scheme, Request.Url.Authority, path);

            // The data layer reports the row count through the out parameter. That count, not
            // list.Count, feeds the pagination links and ViewBag.TotalRow.
            List<SpWfSelectTrxOrganizationViewModel> list = SpWfSelectTrxOrganizationForUserExternalDAL.GetAllData(out TotalRow, baseUrl, User.Identity.Name, wfStatus, page, pageSize, srcValue, propertyOrder, isDescending);

            ViewBag.Pagination = Pagination.CreateLink(page, TotalRow, pageSize);
            ViewBag.WfStatus = wfStatus;
            ViewBag.srcValue = srcValue;
            ViewBag.TotalRow = TotalRow;
            // The organization partial receives this flag set to true. The applicant view action
            // below does not set it.
            ViewBag.IsInternal = true;

            return View("../AJAX/_OrganizationByWfStatus", list);
        }

        [CustomAuthorize]
        // GET: AJAX
        public JsonResult GetOrganizationByWfStatusInternalReturnJson(string wfStatus, int page = 1, int pageSize = 10, string srcValue = "", string propertyOrder = "main_base", bool isDescending = true)
        {
            string orgId = Session["orgId"] as string;
            int TotalRow = 0;
            var Request = HttpContext.Request;
            string path = System.Web.HttpRuntime.AppDomainAppVirtualPath;

            if (path != "/")
            {
                path = path + "/";
            }
            var baseUrl = String.Format("{0}://{1}{2}", Request.Url.Scheme, Request.Url.Authority, path);

            List<SpWfSelectTrxOrganizationViewModel> list = SpWfSelectTrxOrganizationForUserExternalDAL.GetAllData(out TotalRow, baseUrl, User.Identity.Name, wfStatus, page, pageSize, srcValue, propertyOrder, isDescending);
            String pagination = Pagination.CreateLink(page, TotalRow, pageSize);
            var returnObject = new
            {
                List = list,
                TotalRow = TotalRow,
                Pagination = pagination
            };
            // AllowGet is required because MVC's Json result throws InvalidOperationException on
            // GET requests unless this behavior is given.
            return Json(returnObject, JsonRequestBehavior.AllowGet);
        }

        [CustomAuthorize]
        public ActionResult GetApplicantByWfStatusExternal(string wfStatus, int page = 1, int pageSize = 10, string srcValue = "", string propertyOrder = "CreateDate", bool isDescending = true)
        {
            // Without a non-empty orgId in the session, the user is sent to Account/Logout instead
            // of getting the list. This is the only action here that checks the session value.
            if ((Session["orgId"] == null) || ((string)Session["orgId"] == "")) return RedirectToAction("Logout", "Account");

            int TotalRow = 0;
            string orgId = Session["orgId"] as string;
            var Request = HttpContext.Request;
            string path = System.Web.HttpRuntime.AppDomainAppVirtualPath;

            if (path != "/")
            {
                path = path + "/";
            }
            var baseUrl = String.Format("{0}://{1}{2}", Request.Url.Scheme, Request.Url.Authority, path);

            // It uses the same stored-procedure call as the "LicenseStatusIn" branch of the JSON
            // variant, so both return the same data for the same arguments.
            List<SpWfSelectTrxLicenseViewModel> list = SpWfSelectTrxLicenseForUserEksternalDAL.GetDataLicenseByIdWfStatusUsingSp(out TotalRow, baseUrl, User.Identity.Name, wfStatus, page, pageSize, srcValue, propertyOrder, isDescending);

            ViewBag.Pagination = Pagination.CreateLink(page, TotalRow, pageSize);
            ViewBag.WfStatus = wfStatus;
            ViewBag.srcValue = srcValue;

            ViewBag.TotalRow = TotalRow;
            // The menu parent is fixed for the partial. The JSON variant instead takes it as an
            // argument.
            ViewBag.MenuParent = "LicenseStatusExt";
            return View("../AJAX/_ApplicantByWfStatus", list);
        }

        [CustomAuthorize]
        public JsonResult GetApplicantByWfStatusExternalReturnJson(string menuParent, string wfStatus, int page = 1, int pageSize = 10, string srcValue = "", string propertyOrder = "CreateDate", bool isDescending = true)
        {
            int TotalRow = 0;
            string orgId = Session["orgId"] as string;

            var Request = HttpContext.Request;
            string path = System.Web.HttpRuntime.AppDomainAppVirtualPath;

            if (path != "/")
            {
                path = path + "/";
            }
            var baseUrl = String.Format("{0}://{1}{2}", Request.Url.Scheme, Request.Url.Authority, path);

            List<SpWfSelectTrxLicenseViewModel> list = null;

            // menuParent chooses the query: "LicenseStatusIn" selects by workflow status and
            // "TechnicalExternal" by technical status. Equals is called on menuParent, so it must
            // not be null. Any other value leaves list null and TotalRow 0.
            if (menuParent.Equals("LicenseStatusIn"))
                list = SpWfSelectTrxLicenseForUserEksternalDAL.GetDataLicenseByIdWfStatusUsingSp(out TotalRow, baseUrl, User.Identity.Name, wfStatus, page, pageSize, srcValue, propertyOrder, isDescending);
            else if (menuParent.Equals("TechnicalExternal"))
                list = SpWfSelectTrxLicenseForUserEksternalDAL.GetDataLicenseByIdTechnicalStatusUsingSp(out TotalRow, baseUrl, User.Identity.Name, wfStatus, page, pageSize, srcValue, propertyOrder, isDescending);
            
            // When no branch matched, the links are built from zero rows, and the JSON carries a
            // null List.
            String pagination = Pagination.CreateLink(page, TotalRow, pageSize);
            var returnObject = new
            {
                List = list,
                TotalRow = TotalRow,
                Pagination = pagination
            };
            
            return Json(returnObject, JsonRequestBehavior.AllowGet);
        }

    }
}
