/*
 * Builds the view models for an aircraft registration page and two approval steps, filling
 * dropdown sources from lookup groups read through MstLookupDAL. Each action creates a new
 * ERSAircraftViewModel, gives it an empty list and an empty TrxAircraftViewModel, and renders it.
 * Nothing is posted or saved here. Both approval actions render the shared "Approval" view. They
 * differ in the wf_activity_name they set, and ApprovalAct02 also fills ListOfInspectionFileType.
 * Each list calls the lookup again, even when two lists use the same group.
 */
using PELDAREN.DAL;
using PELDAREN.ViewModels;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;

namespace PELDAREN.Web.Controllers
{
    public class ERSAircraftController : Controller
    {
        public ActionResult Register()
        {
            var model = new ERSAircraftViewModel();
            // The list starts empty rather than null, so the model always carries a collection
            // here.
            model.ReasonForCancellationViewModel = new List<TrxOrganizationAirlineTypeViewModel>();
            model.ListOfAircraftCategory = MstLookupDAL.GetLookupListByGroup("operation type");
            model.ListOfReasonForCancellation = MstLookupDAL.GetLookupListByGroup("operation type");
            // SelectList uses id_lookup as each option's value and lookup_value as its displayed
            // text.
            model.ListOfRegistrationNumber = new SelectList(MstLookupDAL.GetLookupListByGroup("airlines type"), "id_lookup", "lookup_value");
            model.TrxAircraftViewModel = new TrxAircraftViewModel();
            return View(model);
        }
        public ActionResult ApprovalAct01()
        {
            var model = new ERSAircraftViewModel();
            model.ReasonForCancellationViewModel = new List<TrxOrganizationAirlineTypeViewModel>();
            model.ListOfAircraftCategory = MstLookupDAL.GetLookupListByGroup("operation type");
            model.ListOfReasonForCancellation = MstLookupDAL.GetLookupListByGroup("operation type");
            model.ListOfInspector = new SelectList(MstLookupDAL.GetLookupListByGroup("airlines type"), "id_lookup", "lookup_value");
            model.ListOfRegistrationNumber = new SelectList(MstLookupDAL.GetLookupListByGroup("airlines type"), "id_lookup", "lookup_value");
            model.TrxAircraftViewModel = new TrxAircraftViewModel();
            // The view name is shared, so this value and the extra list in ApprovalAct02 are what
            // set the two steps apart.
            model.wf_activity_name = "ACT01";
            return View("Approval", model);
        }
        public ActionResult ApprovalAct02()
        {
            var model = new ERSAircraftViewModel();
            model.ReasonForCancellationViewModel = new List<TrxOrganizationAirlineTypeViewModel>();
            model.ListOfAircraftCategory = MstLookupDAL.GetLookupListByGroup("operation type");
            // Only this step fills ListOfInspectionFileType. In ApprovalAct01 it keeps whatever
            // default the view model gives it.
            model.ListOfInspectionFileType = MstLookupDAL.GetLookupListByGroup("operation type");
            model.ListOfReasonForCancellation = MstLookupDAL.GetLookupListByGroup("operation type");
            model.ListOfInspector = new SelectList(MstLookupDAL.GetLookupListByGroup("airlines type"), "id_lookup", "lookup_value");
            model.ListOfRegistrationNumber = new SelectList(MstLookupDAL.GetLookupListByGroup("airlines type"), "id_lookup", "lookup_value");
            model.TrxAircraftViewModel = new TrxAircraftViewModel();
            model.wf_activity_name = "ACT02";
            return View("Approval", model);
        }
    }
}
