/*
 * Builds empty models for the aircraft registration form and for the first approval step, ACT01.
 * Each action stores its model in TempData before showing the view.
 */
using PELDAREN.DAL;
using PELDAREN.Models;
using PELDAREN.Services;
using PELDAREN.ViewModels;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using System.Linq.Expressions;

namespace PELDAREN.Web.Controllers
{
	public class PPPUAircraftController : Controller
	{
		public ActionResult Register(string id_aircraft, string id_sop_type)
		{
			PPPURegisterFormViewModel rfvm = new PPPURegisterFormViewModel();
			rfvm.Aircraft = new MstAircraftViewModel();
			// The upload document list comes from lookup WL03.
			rfvm.MstDocUploadViewModel = MstLookupDAL.GetDocListByLookupId("WL03");
		
			// The registration_number dropdown starts with no items.
			ViewBag.registration_number = new List<SelectListItem>();
			TempData["register_data"] = rfvm;
			return View(rfvm);
		}

		public ActionResult ApprovalAct01()
		{
			PPPUApprovalFormViewModel vm = new PPPUApprovalFormViewModel();
			vm.Aircraft = new MstAircraftViewModel();
			vm.MstDocUploadViewModel = new List<MstDocUploadViewModel>();

			vm.TrxLicenseNotesViewModel = new List<TrxLicenseNotesViewModel>();

			ViewBag.registration_number = new List<SelectListItem>();
			ViewBag.inspector_1 = new List<SelectListItem>();
			ViewBag.inspector_2 = new List<SelectListItem>();

			// ACT01 renders the shared Approval view, so the view name is passed explicitly and
			// the step is identified by wf_activity_name.
			vm.wf_activity_name = "ACT01";
			TempData["approval_data"] = vm;
			return View("Approval", vm);
		}
	}
}
