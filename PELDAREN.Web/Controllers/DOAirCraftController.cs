/*
 * Requires an authenticated user. Register prepares a blank aircraft registration form: a new id,
 * the session's organization, the SOP type it was called with, and dropdown sources for aircraft
 * types and manufacturers.
 */
using PELDAREN.DAL;
using PELDAREN.Helpers;
using PELDAREN.Services;
using PELDAREN.ViewModels;
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;

namespace PELDAREN.Web.Controllers
{
    [Authorize]
    public class DOAirCraftController : Controller
    {
        [CustomAuthorize]
        public ActionResult Register(string id_sop_type_aircraft)
        {
            MstHierarchyLicenseViewModel mstHierarchyLicense = MstHierarchyLicenseDAL.GetDataBySopType(id_sop_type_aircraft);
            DOAircraftRegisterViewModel model = new DOAircraftRegisterViewModel();
            // A new uppercase GUID is created each time the form is opened, so the id exists
            // before anything is saved.
            model.id_trx_aircraft = Guid.NewGuid().ToString().ToUpper();
            // The "as" cast gives null if the session has no orgId or it is not a string.
            model.MstOrganizationViewModel = MstOrganizationDAL.GetOrganizationById(Session["orgId"] as String);
            model.id_sop_type_aircraft = id_sop_type_aircraft;
            ViewBag.DropAircraft = new SelectList(MstLookupDAL.GetAircraftTypeList(), "id_lookup", "lookup_value");
            ViewBag.DropManufacturer = new SelectList(MstLookupDAL.GetAircraftManufacturer(), "id_lookup", "lookup_value");
            // Starts as an empty list, so the view shows this dropdown with no options.
            ViewBag.registration_number = new List<SelectListItem>();
            return View(model);
        }
    }
}
