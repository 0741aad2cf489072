/*
 * Serves the registration form for an aircraft and three approval steps. Each step renders the
 * shared Approval view with a wf_activity_name of ACT01, ACT02 or ACT03 to tell the steps apart.
 * Every dropdown and both JSON endpoints draw on the lookup group "airlines type".
 */
using PELDAREN.DAL;
using PELDAREN.ViewModels;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace PELDAREN.Web.Controllers
{
    public class PSNAAircraftController : Controller
    {
        public ActionResult Register()
        {
            PSNAAircraftViewModel psnaAircraftViewModel = new PSNAAircraftViewModel();
            // Each option takes id_lookup as its value and lookup_value as its display text.
            psnaAircraftViewModel.ListOfAircraftTypeModel = new SelectList(MstLookupDAL.GetLookupListByGroup("airlines type"), "id_lookup", "lookup_value");
            return View(psnaAircraftViewModel);
        }

        public ActionResult ApprovalAct01()
        {
            PSNAAircraftViewModel viewModel = new PSNAAircraftViewModel();
            // ACT01 loads the list of inspector types from the organization DAL.
            viewModel.ListOfAircraftInspectorTypeViewModel = TrxOrganizationDAL.GetListPSNAAircraftInspectorType();
            viewModel.wf_activity_name = "ACT01";
            return View("Approval", viewModel);
        }

        public ActionResult ApprovalAct02()
        {
            PSNAAircraftViewModel viewModel = new PSNAAircraftViewModel();

            // ACT02 starts with one blank inspection report row, so the view has a first entry to
            // render.
            viewModel.ListOfAircraftInspectionReportViewModel = new List<PSNAAircraftInspectionReportViewModel> { new PSNAAircraftInspectionReportViewModel { id_inspector = string.Empty, file_name = string.Empty } };
            viewModel.ListOfNoiseCertificate = new SelectList(MstLookupDAL.GetLookupListByGroup("airlines type"), "id_lookup", "lookup_value");
            viewModel.wf_activity_name = "ACT02";
            return View("Approval", viewModel);
        }

        public ActionResult ApprovalAct03()
        {
            PSNAAircraftViewModel viewModel = new PSNAAircraftViewModel();
            viewModel.wf_activity_name = "ACT03";
            return View("Approval", viewModel);

        }

        /// <summary>
        /// Returns the whole "airlines type" lookup list as JSON. AllowGet is needed because MVC
        /// refuses JSON on GET requests by default.
        /// </summary>
        public JsonResult GetAircraftRegistration(string id_aircraft_type_model)
        {
            List<MstLookupViewModel> list = MstLookupDAL.GetLookupListByGroup("airlines type");

            return Json(list, JsonRequestBehavior.AllowGet);
        }

        public JsonResult GetAircraftProperties(string id_aircraft_registration)
        {
            // FirstOrDefault yields null for an empty group, which is serialized as JSON null.
            MstLookupViewModel lkup = MstLookupDAL.GetLookupListByGroup("airlines type").FirstOrDefault();

            return Json(lkup, JsonRequestBehavior.AllowGet);
        }
    }
}
