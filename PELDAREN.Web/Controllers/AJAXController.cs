/*
 * Lists aircraft and organization applications by workflow status for the AJAX tab views, and
 * serves stored aircraft document bytes for preview. Each listing action builds the site's base
 * URL from the request and the application virtual path, passes it with the user name, status,
 * paging, search and sort arguments to a stored-procedure DAL, and gets the page of rows plus a
 * total row count through an out argument. That count and the page settings go to
 * Pagination.CreateLink. The view actions put the links and filters in ViewBag for a shared
 * partial view, while the JSON actions return the same rows, count and links in one object.
 */
using PELDAREN.DAL;
using PELDAREN.Models;
using PELDAREN.ViewModels;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Data.Entity;
using System.Globalization;
using PELDAREN.Helpers;

namespace PELDAREN.Web.Controllers
{
    public partial class AJAXController : Controller
    {
        /// <summary>
        /// A new settings object is built on every read, using the current thread's culture at that
        /// moment, so a caller that changes it does not affect other callers.
        /// </summary>
        public static JsonSerializerSettings JSONSetting
        {
            get
            {
                JsonSerializerSettings jsonSetting = new JsonSerializerSettings { Culture = CultureInfo.CurrentCulture };
                return jsonSetting;
            }
        }

        #region Renew Pagination

        /// <summary>
        /// Sorted by created_date, newest first, unless the caller passes other sort arguments.
        /// </summary>
        [CustomAuthorize]
        public ActionResult GetAircraftByWfStatusExternal(string wfStatus, int page = 1, int pageSize = 10, string srcValue = "", string propertyOrder = "created_date", bool isDescending = true)
        {
            string orgId = Session["orgId"] as string;
            int totalRows = 0;
            var request = Request;
            var pathToAppVirtualPath = System.Web.HttpRuntime.AppDomainAppVirtualPath;

            // The root virtual path is already "/", while a sub-application path such as "/app"
            // becomes "/app/", so the base URL ends in one slash in both cases.
            if (pathToAppVirtualPath != "/")
            {
                pathToAppVirtualPath = pathToAppVirtualPath + "/";
            }

            var baseUrl = string.Format("{0}://{1}{2}", request.Url.Scheme, request.Url.Authority, pathToAppVirtualPath);


            // totalRows is set by the DAL through the out argument, and with page and pageSize it
            // drives the page links built below.
            List<SpWfSelectTrxAircraftViewModel> aircraftList = SpWfSelectTrxAircraftForUserExternalDAL.GetAllData(out totalRows, baseUrl, User.Identity.Name, wfStatus, page, pageSize, srcValue, propertyOrder, isDescending);

            // The partial view reads these ViewBag entries to render the pager and to keep the
            // current status and search text in its links.
            ViewBag.Pagination = Pagination.CreateLink(page, totalRows, pageSize);
            ViewBag.WfStatus = wfStatus;
            ViewBag.srcValue = srcValue;
            ViewBag.TotalRow = totalRows;
            return View("../AJAX/_AircraftByWfStatus", aircraftList);
        }

        [CustomAuthorize]
        public JsonResult GetAircraftByWfStatusExternalReturnJson(string wfStatus, int page = 1, int pageSize = 10, string srcValue = "", string propertyOrder = "created_date", bool isDescending = true)
        {
            int totalRows = 0;
            string orgId = Session["orgId"] as string;
            var request = Request;
            var pathToAppVirtualPath = System.Web.HttpRuntime.AppDomainAppVirtualPath;

            if (pathToAppVirtualPath != "/")
            {
                pathToAppVirtualPath = pathToAppVirtualPath + "/";
            }

            var baseUrl = string.Format("{0}://{1}{2}", request.Url.Scheme, request.Url.Authority, pathToAppVirtualPath);

            List<SpWfSelectTrxAircraftViewModel> aircraftList = SpWfSelectTrxAircraftForUserExternalDAL.GetAllData(out totalRows, baseUrl, User.Identity.Name, wfStatus, page, pageSize, srcValue, propertyOrder, isDescending);

            string pagination = Pagination.CreateLink(page, totalRows, pageSize);
            // The anonymous object takes its property names from the variables, so renaming
            // aircraftList, totalRows or pagination changes the JSON keys the caller receives.
            var result = new { aircraftList, totalRows, pagination };

            return Json(result, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Has the same arguments, data call and view as GetAircraftByWfStatusExternal, and differs
        /// only in setting ViewBag.IsInternal.
        /// </summary>
        [CustomAuthorize]
        public ActionResult GetAircraftByWfStatusInternal(string wfStatus, int page = 1, int pageSize = 10, string srcValue = "", string propertyOrder = "created_date", bool isDescending = true)
        {
            string orgId = Session["orgId"] as string;
            int totalRows = 0;
            var request = Request;
            var pathToAppVirtualPath = System.Web.HttpRuntime.AppDomainAppVirtualPath;

            if (pathToAppVirtualPath != "/")
            {
                pathToAppVirtualPath = pathToAppVirtualPath + "/";
            }

            var baseUrl = string.Format("{0}://{1}{2}", request.Url.Scheme, request.Url.Authority, pathToAppVirtualPath);

            List<SpWfSelectTrxAircraftViewModel> aircraftList = SpWfSelectTrxAircraftForUserExternalDAL.GetAllData(out totalRows, baseUrl, User.Identity.Name, wfStatus, page, pageSize, srcValue, propertyOrder, isDescending);

            ViewBag.Pagination = Pagination.CreateLink(page, totalRows, pageSize);
            ViewBag.WfStatus = wfStatus;
            ViewBag.srcValue = srcValue;
            ViewBag.TotalRow = totalRows;
            ViewBag.IsInternal = true;
            return View("../AJAX/_AircraftByWfStatus", aircraftList);
        }

        /// <summary>
        /// Returns the same object, with the same keys, as GetAircraftByWfStatusExternalReturnJson.
        /// </summary>
        [CustomAuthorize]
        public JsonResult GetAircraftByWfStatusInternalReturnJson(string wfStatus, int page = 1, int pageSize = 10, string srcValue = "", string propertyOrder = "created_date", bool isDescending = true)
        {
            int totalRows = 0;
            string orgId = Session["orgId"] as string;
            var request = Request;
            var pathToAppVirtualPath = System.Web.HttpRuntime.AppDomainAppVirtualPath;

            if (pathToAppVirtualPath != "/")
            {
                pathToAppVirtualPath = pathToAppVirtualPath + "/";
            }

            var baseUrl = string.Format("{0}://{1}{2}", request.Url.Scheme, request.Url.Authority, pathToAppVirtualPath);

            List<SpWfSelectTrxAircraftViewModel> aircraftList = SpWfSelectTrxAircraftForUserExternalDAL.GetAllData(out totalRows, baseUrl, User.Identity.Name, wfStatus, page, pageSize, srcValue, propertyOrder, isDescending);

            string pagination = Pagination.CreateLink(page, totalRows, pageSize);
            var result = new { aircraftList, totalRows, pagination };

            return Json(result, JsonRequestBehavior.AllowGet);
        }

        [CustomAuthorize]
        public FileContentResult PreviewAircraftDoc(string id_trx_aircraft_doc)
        {
            byte[] bytes;
            // The context is disposed before the result is built, which is fine because the query
            // has already copied the bytes into the local array.
            using (var db = new DbEntities())
            {
                // Only the file column is selected, so the other columns of the document row are
                // not loaded, and an unknown id gives null.
                bytes = db.t_trx_aircraft_doc.Where(a => a.id_trx_aircraft_doc == id_trx_aircraft_doc).Select(a => a.doc_file_data).FirstOrDefault();
            }

            if (bytes != null)
            {
                // The bytes are labelled image/jpg whatever format they were stored in.
                return File(bytes, "image/jpg");
            }
            else
            {
                // MVC turns a null action result into an empty response, so an unknown id yields a
                // blank body instead of an error page.
                return null;
            }
        }

        /// <summary>
        /// Organization listings follow the aircraft pattern but default to sorting by main_base,
        /// descending.
        /// </summary>
        [CustomAuthorize]
        public ActionResult GetOrganizationByWfStatusExternal(string wfStatus, int page = 1, int pageSize = 10, string srcValue = "", string propertyOrder = "main_base", bool isDescending = true)
        {
            string orgId = Session["orgId"] as string;
            int totalRows = 0;
            var request = Request;
            var pathToAppVirtualPath = System.Web.HttpRuntime.AppDomainAppVirtualPath;
            
            if (pathToAppVirtualPath != "/")
            {
                pathToAppVirtualPath = pathToAppVirtualPath + "/";
            }

            var baseUrl = string.Format("{0}://{1}{2}", request.Url.Scheme, request.Url.Authority, pathToAppVirtualPath);

            // As with aircraft, totalRows comes back through the out argument and sets the number
            // of page links.
            List<SpWfSelectTrxOrganizationViewModel> organizationList = SpWfSelectTrxOrganizationForUserExternalDAL.GetAllData(out totalRows, baseUrl, User.Identity.Name, wfStatus, page, pageSize, srcValue, propertyOrder, isDescending);

            ViewBag.Pagination = Pagination.CreateLink(page, totalRows, pageSize);
            ViewBag.WfStatus = wfStatus;
            ViewBag.srcValue = srcValue;
            ViewBag.TotalRow = totalRows;
            return View("../AJAX/_OrganizationByWfStatus", organizationList);
        }

        [CustomAuthorize]
        public JsonResult GetOrganizationByWfStatusExternalReturnJson(string wfStatus, int page = 1, int pageSize = 10, string srcValue = "", string propertyOrder = "main_base", bool isDescending = true)
        {
            string orgId = Session["orgId"] as string;
            int totalRows = 0;
            var request = Request;
            var pathToAppVirtualPath = System.Web.HttpRuntime.AppDomainAppVirtualPath;

            if (pathToAppVirtualPath != "/")
            {
                pathToAppVirtualPath = pathToAppVirtualPath + "/";
            }

            var baseUrl = string.Format("{0}://{1}{2}", request.Url.Scheme, request.Url.Authority, pathToAppVirtualPath);

            List<SpWfSelectTrxOrganizationViewModel> organizationList = SpWfSelectTrxOrganizationForUserExternalDAL.GetAllData(out totalRows, baseUrl, User.Identity.Name, wfStatus, page, pageSize, srcValue, propertyOrder, isDescending);

            string pagination = Pagination.CreateLink(page, totalRows, pageSize);
            // The JSON keys here are organizationList, totalRows and pagination, taken from the
            // variable names.
            var result = new { organizationList, totalRows, pagination };

            return Json(result, JsonRequestBehavior.AllowGet);
        }

        #endregion

    }

}
