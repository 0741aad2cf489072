/*
 * Serves AJAX requests for cascading location lookups and for a paged, sortable search of exams by
 * workflow status on the upload-scan screen. The two search actions share the same steps: check
 * the session's appCode, build the application's base URL, then call one stored-procedure wrapper
 * that fills the total row count through an out parameter. One action renders the rows as a
 * partial view with paging data in ViewBag; the other returns the same rows, count and links as
 * JSON.
 */
using System;
using System.Web;
using System.Web.Mvc;
using PELDAREN.Helpers;
using PELDAREN.ViewModels;
using PELDAREN.DAL;
using PELDAREN.Models;
using PELDAREN.Services;
using Newtonsoft.Json.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System.Data.Entity;

namespace PELDAREN.Web.Controllers
{
    public partial class AJAXController : Controller
    {
        /// <summary>
        /// Feeds a cascading dropdown: returns the sub-districts of the given district as JSON,
        /// with GET requests allowed.
        /// </summary>
        public async Task<JsonResult> GetSubDistricByDistrictId(string id_district)
        {
            var getData = await ApplicantManageDAL.GetAllSubDistricByDistricIdAsync(id_district);

            return Json(getData, JsonRequestBehavior.AllowGet);
        }

        public async Task<JsonResult> GetVillageBySubdistId(string id_subdist)
        {
            var getData = await ApplicantManageDAL.GetAllVillageBySubdiscIdAsync(id_subdist);

            return Json(getData, JsonRequestBehavior.AllowGet);
        }

        public async Task<ActionResult> SearchUploadScanExamAjax(string wfStatus, int page = 1, int pageSize = 10, string srcValue = "", string propertyOrder = "group_name", bool isDescending = false)
        {
            // A missing or empty appCode ends the request with a redirect to logout before any
            // data is read.
            if (Session["appCode"] == null || (string)Session["appCode"] == "") return this.RedirectToAction("Logout", "Account");

            int total_row = 0;
            var appCode = Session["appCode"] as string;
            var req = Request;
            var appUrl = System.Web.HttpRuntime.AppDomainAppVirtualPath;
            if (appUrl != "/") appUrl += "/";
            var baseUrl = string.Format("{0}://{1}{2}", req.Url.Scheme, req.Url.Authority, appUrl);

            // total_row is filled by this call and drives the pagination links below.
            var getArrData = await SpWfSelectExamByStatusForUserInternalDAL.GetDataUploadScanUsingSp(out total_row, baseUrl, appCode,
                                                                                        wfStatus, page, pageSize, srcValue,
                                                                                        propertyOrder, isDescending);

            ViewBag.Pagination = Pagination.CreateLink(page, total_row, pageSize);
            ViewBag.WfStatus = wfStatus;
            ViewBag.srcValue = srcValue;
            ViewBag.TotalRow = total_row;
            ViewBag.IsInternal = true;

            return View("../AJAX/_UploadScanExam", getArrData);
        }

        public async Task<JsonResult> GetDropUploadScanExamAjax(string wfStatus, int page = 1, int pageSize = 10, string srcValue = "", string propertyOrder = "group_name", bool isDescending = false)
        {
            // Returns JSON null instead of redirecting, so a script caller gets a JSON body rather
            // than a redirect.
            if (Session["appCode"] == null || (string)Session["appCode"] == "") return Json(null, JsonRequestBehavior.AllowGet);

            int total_row = 0;
            var appCode = Session["appCode"] as string;
            var req = Request;
            var appUrl = System.Web.HttpRuntime.AppDomainAppVirtualPath;
            if (appUrl != "/") appUrl += "/";
            var baseUrl = string.Format("{0}://{1}{2}", req.Url.Scheme, req.Url.Authority, appUrl);

            var getArrData = await SpWfSelectExamByStatusForUserInternalDAL.GetDataUploadScanUsingSp(out total_row, baseUrl, appCode,
                                                                                        wfStatus, page, pageSize, srcValue,
                                                                                        propertyOrder, isDescending);
            var linkPage = Pagination.CreateLink(page, total_row, pageSize);
            // Bundles the rows, the total count and the pagination links into one object for the
            // script.
            var data = new { data = getArrData, total_row = total_row, linkPage = linkPage };

            return Json(data, JsonRequestBehavior.AllowGet);
        }
    }
}
