/*
 * Serves an authorized dashboard: three actions return partial form views with their dropdown
 * data, and four JSON actions run dashboard stored procedures and reshape each result row into a
 * label/total pair for the client. Every data action opens its own DbEntities context and disposes
 * it before building the response, so the results are materialized with ToList inside the using
 * block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Globalization;
using PELDAREN.Models;
using PELDAREN.ViewModels;
using PELDAREN.DAL;
using PELDAREN.Helpers;

namespace PELDAREN.Web.Controllers
{
    public class DashboardController : Controller
    {        
        [CustomAuthorize]
        public ActionResult Index()
        {
            
            return View();
        }

        [CustomAuthorize]
        public ActionResult LicensePerIdWfStatusFrom()
        {
            ViewBag.LicenseType = new SelectList(MstLookupDAL.GetLicenseTypeList(), "id_lookup", "lookup_value");
            // The SOP dropdown starts with no options, using the same value and text field names
            // as the license type list.
            ViewBag.SOPType = new SelectList(new List<MstLookupViewModel>(), "id_lookup", "lookup_value");
            return View("_LicensePerIdWfStatusFrom");
        }

        [CustomAuthorize]
        public ActionResult PerLicenseTypeForm()
        {
            return View("_PerLicenseTypeForm");
        }

        [CustomAuthorize]
        public ActionResult LicenseByYearForm()
        {
            List<int?> yearList = new List<int?>();
            using (var entities = new DbEntities())
            {
                yearList = entities.sp_dashboard_get_year_active().ToList();                
            }
            // With no value or text field names given, each year serves as both the option value
            // and its text.
            ViewBag.YearList = new SelectList(yearList);
            return View("_LicenseByYearForm");
        }

        [CustomAuthorize]
        public JsonResult GetLicensePerIdWfStatus(string id_sop_type)
        {
            var data = new List<sp_dashboard_license_per_id_wf_status_Result>();
            var sopType = "";
            using (var entities = new DbEntities())
            {
                data = entities.sp_dashboard_license_per_id_wf_status(id_sop_type).ToList();                
                // FirstOrDefault yields null when no lookup row matches the id, and null is then
                // sent as the second value.
                sopType = entities.t_mst_lookup.Where(a => a.id_lookup == id_sop_type).Select(a => a.lookup_value).FirstOrDefault();
            }
            var labels = data.Select(a => new Zeta<string, int?>(a.lookup_value, a.total)).ToList();
            var finalR = new Yota<List<Zeta<string, int?>>, string>(labels, sopType );
            // AllowGet is required because MVC otherwise rejects JSON results for GET requests.
            return Json(finalR, JsonRequestBehavior.AllowGet);
        }

        [CustomAuthorize]
        public JsonResult GetLicensePerLicenseType(string startDate, string endDate)
        {
            var data = new List<sp_dashboard_per_license_type_Result>();
            // ParseExact with the invariant culture accepts only day/month/year with two-digit day
            // and month, so a value such as 5/3 or a missing parameter throws before any query
            // runs.
            var sd = DateTime.ParseExact(startDate, "dd/MM/yyyy", CultureInfo.InvariantCulture);
            var ed = DateTime.ParseExact(endDate, "dd/MM/yyyy", CultureInfo.InvariantCulture);
            string lt = "";
            using (var entities = new DbEntities())
            {
                data = entities.sp_dashboard_per_license_type(sd, ed).ToList();                                
            }
            var labels = data.Select(a => new Zeta<string, int?>(a.lookup_value, a.total)).ToList();
            // The range text uses the current culture's abbreviated month names, joined with " to
            // ".
            var finalR = new Kappa<List<Zeta<string, int?>>, string, string>(labels, lt, string.Format("{0:dd-MMM-yyyy}", sd) + " to " + string.Format("{0:dd-MMM-yyyy}", ed) );
            return Json(finalR, JsonRequestBehavior.AllowGet);
        }        

        [CustomAuthorize]
        public JsonResult GetLicensePerLicenseTypeFiveTop(string startDate, string endDate)
        {
            var data = new List<sp_dashboard_per_license_type_Result>();
            var sd = DateTime.ParseExact(startDate, "dd/MM/yyyy", CultureInfo.InvariantCulture);
            var ed = DateTime.ParseExact(endDate, "dd/MM/yyyy", CultureInfo.InvariantCulture);
            string lt = "";
            using (var entities = new DbEntities())
            {
                // Sorting and Take run in memory on the procedure's rows: with 8 rows only the 5
                // largest totals are kept, null totals sort last, and ties keep the procedure's
                // order.
                data = entities.sp_dashboard_per_license_type(sd, ed).OrderByDescending(a=>a.total).Take(5).ToList();
            }
            var labels = data.Select(a => new Zeta<string, int?>(a.lookup_value, a.total)).ToList();
            // Unlike the full list above, this range text uses slashes and a bare hyphen between
            // the dates.
            var finalR = new Kappa<List<Zeta<string, int?>>, string, string>(labels, lt, string.Format("{0:dd/MMM/yyyy}", sd) + "-" + string.Format("{0:dd/MMM/yyyy}", ed) );
            return Json(finalR, JsonRequestBehavior.AllowGet);
        }

        [CustomAuthorize]
        public JsonResult GetLicenseByYear(string year)
        {
            var data = new List<sp_dashboard_license_by_year_Result>();
            using (var entities = new DbEntities())
            {
                // The year string is passed through unparsed, so any value the form posts reaches
                // the procedure as is.
                data = entities.sp_dashboard_license_by_year(year).ToList();
            }
            var labels = data.Select(a => new Zeta<string, int?>(a.bulan, a.total)).ToList();
            var finalR = new Eta<List<Zeta<string, int?>>, string>(labels, year);
            return Json(finalR, JsonRequestBehavior.AllowGet);
        }
        
    }
}
