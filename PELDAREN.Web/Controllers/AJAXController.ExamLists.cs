/*
 * Serves AJAX list endpoints for the signed-in internal user, covering printable exams and
 * uploaded scans, with paging, search and sort, plus a few small license lookups. Each list action
 * first reads the user code from session. When that code is missing or empty, it redirects to
 * logout or returns null JSON. Otherwise it builds the site's base URL from the request and calls
 * a data-access method, which returns one page of rows and reports the total row count through an
 * out or ref argument. That count, with page and pageSize, feeds Pagination.CreateLink. View
 * variants put status, search text, total and an internal flag into ViewBag, while JSON variants
 * wrap rows, total and links in one object.
 */
using PELDAREN.Helpers;
using PELDAREN.Models;
using PELDAREN.ViewModels;
using PELDAREN.DAL;
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using System.Data.Entity.SqlServer;
using System.Data.Entity.Core.Objects;
using PELDAREN.Services;
using Newtonsoft.Json.Linq;

namespace PELDAREN.Web.Controllers
{
    public partial class AJAXController : Controller
    {
        /// <summary>
        /// Renders the printable-exam list partial for the session user, filtered by workflow
        /// status and search text and sorted by propertyOrder, newest first by default.
        /// </summary>
        [CustomAuthorize]
        public ActionResult GetPrintExamInternal(string wfStatus, int page = 1, int pageSize = 10, string srcValue = "", string propertyOrder = "CreateDate", bool isDescending = true)
        {
            // The session user code keys the whole query, so without it the user is sent to
            // Account/Logout before any data is read.
            if (Session["appCode"] == null || (string)Session["appCode"] == "")
                return RedirectToAction("Logout", "Account");

            int totalrow = 0;
            string id_user_applicant = Session["appCode"] as string;
            var virtualPath = System.Web.HttpRuntime.AppDomainAppVirtualPath;
            if (virtualPath != "/")
            {
                virtualPath += "/";
            }
            var baseUrl = string.Format("{0}://{1}{2}", Request.Url.Scheme, Request.Url.Authority, virtualPath);
            // totalrow is set by this call through its out parameter and must be read only
            // afterwards, since the pagination links and ViewBag.TotalRow both depend on it.
            var UserList = SpWfSelectExamByStatusForUserInternalDAL.GetDataPrintExamUsingSp(out totalrow, baseUrl, id_user_applicant, wfStatus, page, pageSize, srcValue, propertyOrder, isDescending);
            ViewBag.Pagination = Pagination.CreateLink(page, totalrow, pageSize);
            ViewBag.WfStatus = wfStatus;
            ViewBag.srcValue = srcValue;
            ViewBag.TotalRow = totalrow;
            ViewBag.IsInternal = true;
            // The path is relative to the controller's view folder, so it resolves to the shared
            // _PrintExam partial under the AJAX folder.
            return View("../AJAX/_PrintExam", UserList);


        }

        /// <summary>
        /// JSON counterpart of the print-exam list. A missing session gives null JSON rather than a
        /// redirect, because the caller receives data, not a page.
        /// </summary>
        [CustomAuthorize]
        public JsonResult GetPrintExamInternalReturnJson(string wfStatus, int page = 1, int pageSize = 10, string srcValue = "", string propertyOrder = "CreateDate", bool isDescending = true)
        {
            if (Session["appCode"] == null || (string)Session["appCode"] == "")
                return Json(null, JsonRequestBehavior.AllowGet);

            int totalrow = 0;
            string id_user_applicant = Session["appCode"] as string;

            var virtualPath = System.Web.HttpRuntime.AppDomainAppVirtualPath;
            if (virtualPath != "/")
            {
                virtualPath += "/";
            }
            var baseUrl = string.Format("{0}://{1}{2}", Request.Url.Scheme, Request.Url.Authority, virtualPath);
            var UserList = SpWfSelectExamByStatusForUserInternalDAL.GetDataPrintExamUsingSp(out totalrow, baseUrl, id_user_applicant, wfStatus, page, pageSize, srcValue, propertyOrder, isDescending);
            var pagering = Pagination.CreateLink(page, totalrow, pageSize);

            // The anonymous object's property names, data, totalrow and pagering, become the keys
            // of the JSON response.
            var jsonResult = new
            {
                data = UserList,
                totalrow = totalrow,
                pagering = pagering

            };

            return Json(jsonResult, JsonRequestBehavior.AllowGet);


        }


        /// <summary>
        /// Operations variant of the print-exam list that adds job position and exam type filters.
        /// Both are passed straight to the stored-procedure wrapper as strings, with empty meaning
        /// the default.
        /// </summary>
        [CustomAuthorize]
        public ActionResult GetPrintExamOperationsInternal(string wfStatus, int page = 1, int pageSize = 10,string job_position="", string exam_type = "", string srcValue = "", string propertyOrder = "CreateDate", bool isDescending = true)
        {
            // The dropdown sources are set before the session check. Job positions come from the
            // job master list, while the exam type list starts empty.
            ViewBag.job_position = new SelectList(MstJobDAL.GetAllJob(), "id_job", "job_name");
            ViewBag.exam_type = new SelectList(new List<MstLookupViewModel>(), "id_lookup", "lookup_value");

            if (Session["appCode"] == null || (string)Session["appCode"] == "")
                return RedirectToAction("Logout", "Account");

            int totalrow = 0;
            string id_user_applicant = Session["appCode"] as string;
            var virtualPath = System.Web.HttpRuntime.AppDomainAppVirtualPath;
            if (virtualPath != "/")
            {
                virtualPath += "/";
            }
            var baseUrl = string.Format("{0}://{1}{2}", Request.Url.Scheme, Request.Url.Authority, virtualPath);
            // Same pattern as the plain list, but job_position and exam_type sit between pageSize
            // and srcValue in the argument order.
            var UserList = SpWfSelectExamByStatusForUserInternalDAL.GetDataPrintExamOperationsUsingSp(out totalrow, baseUrl, id_user_applicant, wfStatus, page, pageSize,job_position,exam_type, srcValue, propertyOrder, isDescending);
            ViewBag.Pagination = Pagination.CreateLink(page, totalrow, pageSize);
            ViewBag.WfStatus = wfStatus;
            ViewBag.srcValue = srcValue;
            ViewBag.TotalRow = totalrow;
            ViewBag.IsInternal = true;
            return View("../AJAX/_PrintExamOperations", UserList);
        }

        /// <summary>
        /// JSON counterpart of the operations list. The ViewBag dropdowns set here do not appear in
        /// the returned JSON, which holds only rows, total and links.
        /// </summary>
        [CustomAuthorize]
        public JsonResult GetPrintExamInternalOperationsReturnJson(string wfStatus, int page = 1, int pageSize = 10, string job_position="", string exam_type = "", string srcValue = "", string propertyOrder = "CreateDate", bool isDescending = true)
        {
            ViewBag.job_position = new SelectList(MstJobDAL.GetAllJob(), "id_job", "job_name");
            ViewBag.exam_type = new SelectList(new List<MstLookupViewModel>(), "id_lookup", "lookup_value");
            if (Session["appCode"] == null || (string)Session["appCode"] == "")
                return Json(null, JsonRequestBehavior.AllowGet);

            int totalrow = 0;
            string id_user_applicant = Session["appCode"] as string;

            var virtualPath = System.Web.HttpRuntime.AppDomainAppVirtualPath;
            if (virtualPath != "/")
            {
                virtualPath += "/";
            }
            var baseUrl = string.Format("{0}://{1}{2}", Request.Url.Scheme, Request.Url.Authority, virtualPath);
            var UserList = SpWfSelectExamByStatusForUserInternalDAL.GetDataPrintExamOperationsUsingSp(out totalrow, baseUrl, id_user_applicant, wfStatus, page, pageSize,job_position,exam_type, srcValue, propertyOrder, isDescending);
            var pagering = Pagination.CreateLink(page, totalrow, pageSize);

            var jsonResult = new
            {
                data = UserList,
                totalrow = totalrow,
                pagering = pagering

            };

            return Json(jsonResult, JsonRequestBehavior.AllowGet);
        }


        /// <summary>
        /// Renders the uploaded-scan list for the session user, awaiting ExtAPIDAL for the rows.
        /// Its default sort key is "created_date", not "CreateDate".
        /// </summary>
        [CustomAuthorize]
        public async System.Threading.Tasks.Task<ActionResult> GetUpluadScanExamInternal(string wfStatus, int page = 1, int pageSize = 10, string srcValue = "", string propertyOrder = "created_date", bool isDescending = true)
        {
            if (Session["appCode"] == null || (string)Session["appCode"] == "")
                return RedirectToAction("Logout", "Account");

            int totalrow = 0;
            // The session user code is passed to the scan query as the email argument.
            string email = Session["appCode"] as string;
            var baseUrl = string.Format("{0}://{1}{2}", Request.Url.Scheme, Request.Url.Authority, System.Web.HttpRuntime.AppDomainAppVirtualPath);
            if (baseUrl != "/")
            {
                baseUrl += "/";
            }
            // totalrow starts at 0 and is passed by ref, so the value left after the awaited call
            // is what the pagination and ViewBag.TotalRow use.
            var UserList = await ExtAPIDAL.GetUploadedScanList(ref totalrow, email, wfStatus, page, pageSize, srcValue, propertyOrder, isDescending);
            ViewBag.Pagination = Pagination.CreateLink(page, totalrow, pageSize);
            ViewBag.WfStatus = wfStatus;
            ViewBag.srcValue = srcValue;
            ViewBag.TotalRow = totalrow;
            ViewBag.IsInternal = true;
            return View("../AJAX/_UploadScanTrxLicense", UserList);


        }



        /// <summary>
        /// JSON counterpart of the uploaded-scan list, with the same session fallback to null JSON
        /// and the same response shape as the other JSON actions.
        /// </summary>
        [CustomAuthorize]
        public async System.Threading.Tasks.Task<JsonResult> GeUpluadScanExamInternalReturnJson(string wfStatus, int page = 1, int pageSize = 10, string srcValue = "", string propertyOrder = "created_date", bool isDescending = true)
        {
            if (Session["appCode"] == null || (string)Session["appCode"] == "")
                return Json(null, JsonRequestBehavior.AllowGet);

            int totalrow = 0;
            string email = Session["appCode"] as string;
            var baseUrl = string.Format("{0}://{1}{2}", Request.Url.Scheme, Request.Url.Authority, System.Web.HttpRuntime.AppDomainAppVirtualPath);
            if (baseUrl != "/")
            {
                baseUrl += "/";
            }
            var UserList = await ExtAPIDAL.GetUploadedScanList(ref totalrow, email, wfStatus, page, pageSize, srcValue, propertyOrder, isDescending);
            var pagering = Pagination.CreateLink(page, totalrow, pageSize);

            var jsonResult = new
            {
                data = UserList,
                totalrow = totalrow,
                pagering = pagering

            };

            return Json(jsonResult, JsonRequestBehavior.AllowGet);


        }


        /// <summary>
        /// Accepts POST only. It deletes the license transaction with the given id through the
        /// cleanup data-access class and reports the outcome as JSON.
        /// </summary>
        [CustomAuthorize]
        [AcceptVerbs(HttpVerbs.Post)]
        public ActionResult DeleteTrxLicenseById(string p_id_trx_license)
        {   
            // The boolean result from the data-access call is the only signal of success returned
            // to the caller.
            bool isSuccess = SPCleanupTrxLicenseDAL.DeleteTrxLicenseById(p_id_trx_license);

            // The fixed message and the Home/Index URL are sent alongside isSuccess in every
            // response, whichever way it comes out.
            return Json(new { isSuccess = isSuccess, message = "Delete License Failed.", url = Url.Action("Index", "Home") }, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Looks up the license master record for the given id and returns it as JSON, with GET
        /// allowed.
        /// </summary>
        public JsonResult GetTrxLicenseByMstLicense(string id_mst_license)
        {
            var license = MstLicenseDAL.GetDataByLicenseId(id_mst_license);


            return Json(license, JsonRequestBehavior.AllowGet);
        }

       
        /// <summary>
        /// The id_applicant value is passed unchanged to the validation lookup, and the result is
        /// returned as JSON with GET allowed.
        /// </summary>
        public JsonResult GetTrxValidationByMstLicense(string id_applicant)
        {
            var validation = TrxLicValidationDAL.GetTrxLicValidationByLicenseMstId(id_applicant);


            return Json(validation, JsonRequestBehavior.AllowGet);
        }


        /// <summary>
        /// Returns the aircraft class rating form partial from the TrxHistoryForm folder, filled
        /// with the category ratings for the license id.
        /// </summary>
        public ActionResult GetAircraftClassRattingByMstLicense(string id_mst_license)
        {
            var data = MstLicAircraftCategoryRatingDAL.GetDataByLicenseIdToTrx(id_mst_license);
            // The class rating dropdown is built from lookup rows, using id_lookup as the value
            // and lookup_value as the displayed text.
            ViewBag.id_class_rating = new SelectList(MstLookupDAL.GetAircraftClassRattingList(), "id_lookup", "lookup_value");


            return View("../TrxHistoryForm/_AircraftClassRatingForm", data);
        }
    } 
}
