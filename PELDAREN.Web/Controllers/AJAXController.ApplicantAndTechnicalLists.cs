/*
 * Serves paged lists of license transactions filtered by a workflow or technical status, for
 * internal users checked by the session's appCode and external users checked by its orgId. Each
 * action verifies that session value, builds a base URL from the request and the application's
 * virtual path, and passes it with the paging, search and sort arguments to a data-access class.
 * That class returns the rows and reports the total row count through an out parameter, which then
 * drives the pagination links. Three actions render the shared _ApplicantByWfStatus view with
 * ViewBag values that include a MenuParent marker. The JSON action instead returns the rows, total
 * and pagination together, choosing its query by comparing menuParent with those same marker
 * strings.
 */
using PELDAREN.DAL;
using PELDAREN.Helpers;
using PELDAREN.Models;
using PELDAREN.Services;
using PELDAREN.ViewModels;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;

namespace PELDAREN.Web.Controllers
{
    public partial class AJAXController : Controller
    {
        /// <summary>
        /// Internal workflow-status list rendered as a view; totalData and the signed-in user's
        /// name go to the query, and rows sort by InvoiceDate ascending unless told otherwise.
        /// </summary>
        [CustomAuthorize]
        public ActionResult GetApplicantByWfStatusInternal(string wfStatus, int totalData, int page = 1, int pageSize = 10, string srcValue = "",
            string propertyOrder = nameof(DataLicenseViewModel.InvoiceDate),bool isDescending = false)
        {
            // Check if user has not logged in
            if ((Session["appCode"] == null) || ((string)Session["appCode"] == ""))
                return RedirectToAction(nameof(AccountController.LogOut), "Account");

            // Stays 0 until the data-access call fills it through its out parameter.
            int totalRow = 0;
            string appCode = Session["appCode"] as string;
            var request = Request;
            string appUrl = HttpRuntime.AppDomainAppVirtualPath;
            if (appUrl != "/")
                appUrl += "/";

            string baseUrl = string.Format("{0}://{1}{2}", request.Url.Scheme, request.Url.Authority, appUrl);

            List<SpWfSelectTrxLicenseViewModel> resultDetail = SpWfSelectTrxLicenseForUserInternalDAL
                .GetDataLicenseByIdWfStatusUsingSp(out totalRow, totalData, baseUrl, appCode, User.Identity.Name, wfStatus, page, pageSize, srcValue, propertyOrder, isDescending);
            // Links are built from the current page, the total reported by the query and the page
            // size.
            ViewBag.Pagination = Pagination.CreateLink(page, totalRow, pageSize);
            ViewBag.WfStatus = wfStatus;
            ViewBag.srcValue = srcValue;
            ViewBag.TotalRow = totalRow;
            ViewBag.IsInternal = true;

            // The shared view gets this marker, the same string the JSON action compares
            // menuParent against.
            ViewBag.MenuParent = "LicenseStatusIn";

            return View("../AJAX/_ApplicantByWfStatus", resultDetail);
        }

        /// <summary>
        /// A JSON counterpart of the two internal view actions; when no appCode is in the session
        /// it returns a JSON null rather than a redirect.
        /// </summary>
        [CustomAuthorize]
        public JsonResult GetApplicantByWfStatusInternalReturnJson(string menuParent,string wfStatus, int page = 1, int pageSize = 10, string srcValue = "",
         string propertyOrder = nameof(DataLicenseViewModel.InvoiceDate), bool isDescending = false)
        {
            // Check if user has not logged in
            if ((Session["appCode"] == null) || ((string)Session["appCode"] == ""))
                return Json(null, JsonRequestBehavior.AllowGet);

            int totalRow = 0;
            string appCode = Session["appCode"] as string;
            var request = Request;
            string appUrl = HttpRuntime.AppDomainAppVirtualPath;
            if (appUrl != "/")
                appUrl += "/";

            string baseUrl = string.Format("{0}://{1}{2}", request.Url.Scheme, request.Url.Authority, appUrl);

            // If menuParent matches neither marker, the list stays null and totalRow stays 0, so
            // the pagination is built for zero rows.
            List<SpWfSelectTrxLicenseViewModel> resultDetail = null;
            // string.Equals here is ordinal and case-sensitive, so "licensestatusin" would match
            // nothing.
            if (menuParent.Equals("LicenseStatusIn"))
                resultDetail = SpWfSelectTrxLicenseForUserInternalDAL
                    .GetDataLicenseByIdWfStatusUsingSp(out totalRow, baseUrl, appCode, wfStatus, page, pageSize, srcValue, propertyOrder, isDescending);
            else if(menuParent.Equals("TechnicalInternal"))
                resultDetail = SpWfSelectTrxLicenseForUserInternalDAL
                    .GetDataLicenseByIdTechnicalStatusUsingSp(out totalRow, baseUrl, appCode, wfStatus, page, pageSize, srcValue, propertyOrder, isDescending);

            string pagination = Pagination.CreateLink(page, totalRow, pageSize);

            // Json serializes the tuple as an object whose Item1, Item2 and Item3 properties hold
            // the rows, total and pagination.
            Tuple<List<SpWfSelectTrxLicenseViewModel>, int, string> result = new Tuple<List<SpWfSelectTrxLicenseViewModel>, int, string>(resultDetail, totalRow, pagination);

            return Json(result, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Matches the workflow-status action but queries by technical status and marks the menu as
        /// TechnicalInternal.
        /// </summary>
        [CustomAuthorize]
        public ActionResult GetApplicantByTechnicalStatusInternal(string wfStatus, int totalData, int page = 1,
            int pageSize = 10, string srcValue = "", string propertyOrder
            = nameof(DataLicenseViewModel.InvoiceDate),bool isDescending = false)
        {
            // Check if user has not logged in
            if ((Session["appCode"] == null) || ((string)Session["appCode"] == ""))
                return RedirectToAction(nameof(AccountController.LogOut), "Account");

            int totalRow = 0;
            string appCode = Session["appCode"] as string;
            var request = Request;
            string appUrl = HttpRuntime.AppDomainAppVirtualPath;
            if (appUrl != "/")
                appUrl += "/";

            string baseUrl = string.Format("{0}://{1}{2}", request.Url.Scheme, request.Url.Authority, appUrl);

            List<SpWfSelectTrxLicenseViewModel> resultDetail = SpWfSelectTrxLicenseForUserInternalDAL.GetDataLicenseByIdTechnicalStatusUsingSp(out totalRow, totalData,
                baseUrl, appCode, User.Identity.Name, wfStatus, page, pageSize, srcValue, propertyOrder, isDescending);
            ViewBag.Pagination = Pagination.CreateLink(page, totalRow, pageSize);
            ViewBag.WfStatus = wfStatus;
            ViewBag.srcValue = srcValue;
            ViewBag.TotalRow = totalRow;
            ViewBag.IsInternal = true;

            ViewBag.MenuParent = "TechnicalInternal";

            return View("../AJAX/_ApplicantByWfStatus", resultDetail);
        }

        /// <summary>
        /// External technical-status list: the login check uses orgId instead of appCode, the query
        /// takes the user name, and sorting defaults to CreateDate descending.
        /// </summary>
        [CustomAuthorize]
        public ActionResult GetApplicantByTechnicalStatusExternal(string wfStatus, int page = 1,
            int pageSize = 10, string srcValue = "", string propertyOrder
            = nameof(DataLicenseViewModel.CreateDate), bool isDescending = true)
        {
            // Check if user has not logged in
            if ((Session["orgId"] == null) || ((string)Session["orgId"] == ""))
                return RedirectToAction(nameof(AccountController.LogOut), "Account");

            int totalRow = 0;
            string orgId = Session["orgId"] as string;
            var request = Request;
            string appUrl = HttpRuntime.AppDomainAppVirtualPath;
            if (appUrl != "/")
                appUrl += "/";

            string baseUrl = string.Format("{0}://{1}{2}", request.Url.Scheme, request.Url.Authority, appUrl);

            List<SpWfSelectTrxLicenseViewModel> resultDetail = SpWfSelectTrxLicenseForUserEksternalDAL.GetDataLicenseByIdTechnicalStatusUsingSp(out totalRow,
                baseUrl, User.Identity.Name, wfStatus, page, pageSize, srcValue, propertyOrder, isDescending);
            ViewBag.Pagination = Pagination.CreateLink(page, totalRow, pageSize);
            ViewBag.WfStatus = wfStatus;
            ViewBag.srcValue = srcValue;
            ViewBag.TotalRow = totalRow;
            // IsInternal is not set here, so the shared view receives no value for it.
            ViewBag.MenuParent = "TechnicalExternal";
            return View("../AJAX/_ApplicantByWfStatus", resultDetail);
        }
    }
}
