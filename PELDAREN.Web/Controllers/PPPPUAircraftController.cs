#pragma warning disable 1591

namespace PELDAREN.Web.Controllers
{
    /// <summary>
    /// Holds no fields, so actions share no state; each request passes data onward only through
    /// ViewBag, the returned model and TempData.
    /// </summary>
    public class PPPPUAircraftController : System.Web.Mvc.Controller
    {
        // GET: PPPPUAircraft/Register To Show Register Form
        public System.Web.Mvc.ActionResult Register(string id_aircraft, string id_sop_type)
        {
            // Aircraft is set to an empty object so the view can read its properties without a
            // null check.
            PELDAREN.ViewModels.PPPPURegisterFormViewModel vmPU = new PELDAREN.ViewModels.PPPPURegisterFormViewModel();
            vmPU.Aircraft = new PELDAREN.ViewModels.MstAircraftViewModel();
            // The upload document list is the only data fetched; it is looked up by the SOP type
            // id, so a different id_sop_type yields a different set of required documents.
            vmPU.MstDocUploadViewModel = PELDAREN.DAL.MstLookupDAL.GetDocListByLookupId(id_sop_type);

            // An empty list rather than nothing, because a missing ViewBag member reads as null
            // and the view would get no option source.
            ViewBag.registration_number = new System.Collections.Generic.List<System.Web.Mvc.SelectListItem>();

            // TempData keeps the model for the following request under "register_data", after the
            // view has already been rendered from it.
            TempData["register_data"] = vmPU;
            return View(vmPU);
        }

        /// <summary>
        /// ApprovalAct01 to ApprovalAct08 follow one template: an empty model, a step code, view
        /// flags, a workflow action list, option lists and a TempData copy. They differ only in the
        /// step code, the flags, the GetWFActions arguments, the first action's label and whether
        /// inspector lists are set.
        /// </summary>
        public System.Web.Mvc.ActionResult ApprovalAct01(string p_sn, string p_id_trx_license)
        {
            PELDAREN.ViewModels.PPPPUApprovalFormViewModel pivm = new PELDAREN.ViewModels.PPPPUApprovalFormViewModel();
            pivm.Aircraft = new PELDAREN.ViewModels.MstAircraftViewModel();
            // Both lists start empty, not null, so the view can loop over them on a fresh model.
            pivm.MstDocUploadViewModel = new System.Collections.Generic.List<PELDAREN.ViewModels.MstDocUploadViewModel>();
            pivm.TrxLicenseNotesViewModel = new System.Collections.Generic.List<PELDAREN.ViewModels.TrxLicenseNotesViewModel>();

            // The step code is the only value that tells the shared Approval view which step it is
            // showing, so each action must set its own distinct code.
            pivm.wf_activity_name = "ACT01";
            ViewBag.UploadDocumentForm = true;
            // ACT01 and ACT02 pass (true, false, true), ACT03 to ACT05 pass (true, true, true),
            // and ACT06 to ACT08 pass (true, false, false).
            ViewBag.WFActions = PELDAREN.Helpers.WorkflowAction.GetWFActions(true, false, true);

            ViewBag.registration_number = new System.Collections.Generic.List<System.Web.Mvc.SelectListItem>();

            // Both inspector option lists are set to empty lists here and in ACT02 to ACT05 and
            // ACT08.
            ViewBag.inspector_1 = new System.Collections.Generic.List<System.Web.Mvc.SelectListItem>();
            ViewBag.inspector_2 = new System.Collections.Generic.List<System.Web.Mvc.SelectListItem>();

            // Every approval action writes the same "approval_data" key, so a later approval
            // request replaces any copy an earlier one left.
            TempData["approval_data"] = pivm;
            // All eight approval actions render this one named view, not a view named after the
            // action.
            return View("Approval", pivm);
        }

        public System.Web.Mvc.ActionResult ApprovalAct02(string p_sn, string p_id_trx_license)
        {
            PELDAREN.ViewModels.PPPPUApprovalFormViewModel pivm = new PELDAREN.ViewModels.PPPPUApprovalFormViewModel();
            pivm.Aircraft = new PELDAREN.ViewModels.MstAircraftViewModel();
            pivm.MstDocUploadViewModel = new System.Collections.Generic.List<PELDAREN.ViewModels.MstDocUploadViewModel>();
            pivm.TrxLicenseNotesViewModel = new System.Collections.Generic.List<PELDAREN.ViewModels.TrxLicenseNotesViewModel>();

            pivm.wf_activity_name = "ACT02";
            ViewBag.UploadDocumentForm = true;
            // RemarkLog is set only in ACT02; in the other steps it reads as null in the view.
            ViewBag.RemarkLog = true;
            ViewBag.WFActions = PELDAREN.Helpers.WorkflowAction.GetWFActions(true, false, true);

            ViewBag.registration_number = new System.Collections.Generic.List<System.Web.Mvc.SelectListItem>();

            ViewBag.inspector_1 = new System.Collections.Generic.List<System.Web.Mvc.SelectListItem>();
            ViewBag.inspector_2 = new System.Collections.Generic.List<System.Web.Mvc.SelectListItem>();

            TempData["approval_data"] = pivm;
            return View("Approval", pivm);
        }

        public System.Web.Mvc.ActionResult ApprovalAct03(string p_sn, string p_id_trx_license)
        {
            PELDAREN.ViewModels.PPPPUApprovalFormViewModel pivm = new PELDAREN.ViewModels.PPPPUApprovalFormViewModel();
            pivm.Aircraft = new PELDAREN.ViewModels.MstAircraftViewModel();
            pivm.MstDocUploadViewModel = new System.Collections.Generic.List<PELDAREN.ViewModels.MstDocUploadViewModel>();
            pivm.TrxLicenseNotesViewModel = new System.Collections.Generic.List<PELDAREN.ViewModels.TrxLicenseNotesViewModel>();

            pivm.wf_activity_name = "ACT03";

            ViewBag.UploadDocumentForm = true;

            // From ACT03 onward the list is kept in a local so that its first entry can be
            // relabelled before it goes to the view.
            System.Collections.Generic.List<PELDAREN.Helpers.WorkflowAction> WFActions = PELDAREN.Helpers.WorkflowAction.GetWFActions(true, true, true);
            // Assumes GetWFActions returns at least one action; with an empty list this index
            // throws ArgumentOutOfRangeException. The relabel changes only this request's list
            // object.
            WFActions[0].name = "Approved";
            ViewBag.WFActions = WFActions;

            ViewBag.registration_number = new System.Collections.Generic.List<System.Web.Mvc.SelectListItem>();

            ViewBag.inspector_1 = new System.Collections.Generic.List<System.Web.Mvc.SelectListItem>();
            ViewBag.inspector_2 = new System.Collections.Generic.List<System.Web.Mvc.SelectListItem>();

            TempData["approval_data"] = pivm;
            return View("Approval", pivm);
        }
        public System.Web.Mvc.ActionResult ApprovalAct04(string p_sn, string p_id_trx_license)
        {
            PELDAREN.ViewModels.PPPPUApprovalFormViewModel pivm = new PELDAREN.ViewModels.PPPPUApprovalFormViewModel();
            pivm.Aircraft = new PELDAREN.ViewModels.MstAircraftViewModel();
            pivm.MstDocUploadViewModel = new System.Collections.Generic.List<PELDAREN.ViewModels.MstDocUploadViewModel>();
            pivm.TrxLicenseNotesViewModel = new System.Collections.Generic.List<PELDAREN.ViewModels.TrxLicenseNotesViewModel>();

            pivm.wf_activity_name = "ACT04";

            ViewBag.UploadDocumentForm = true;

            // Same arguments and relabel as ACT03, so ACT03, ACT04 and ACT05 show identical action
            // sets and differ only by step code.
            System.Collections.Generic.List<PELDAREN.Helpers.WorkflowAction> WFActions = PELDAREN.Helpers.WorkflowAction.GetWFActions(true, true, true);
            WFActions[0].name = "Approved";
            ViewBag.WFActions = WFActions;

            ViewBag.registration_number = new System.Collections.Generic.List<System.Web.Mvc.SelectListItem>();

            ViewBag.inspector_1 = new System.Collections.Generic.List<System.Web.Mvc.SelectListItem>();
            ViewBag.inspector_2 = new System.Collections.Generic.List<System.Web.Mvc.SelectListItem>();

            TempData["approval_data"] = pivm;
            return View("Approval", pivm);
        }

        public System.Web.Mvc.ActionResult ApprovalAct05(string p_sn, string p_id_trx_license)
        {
            PELDAREN.ViewModels.PPPPUApprovalFormViewModel pivm = new PELDAREN.ViewModels.PPPPUApprovalFormViewModel();
            pivm.Aircraft = new PELDAREN.ViewModels.MstAircraftViewModel();
            pivm.MstDocUploadViewModel = new System.Collections.Generic.List<PELDAREN.ViewModels.MstDocUploadViewModel>();
            pivm.TrxLicenseNotesViewModel = new System.Collections.Generic.List<PELDAREN.ViewModels.TrxLicenseNotesViewModel>();

            pivm.wf_activity_name = "ACT05";

            ViewBag.UploadDocumentForm = true;

            System.Collections.Generic.List<PELDAREN.Helpers.WorkflowAction> WFActions = PELDAREN.Helpers.WorkflowAction.GetWFActions(true, true, true);
            WFActions[0].name = "Approved";
            ViewBag.WFActions = WFActions;

            ViewBag.registration_number = new System.Collections.Generic.List<System.Web.Mvc.SelectListItem>();

            ViewBag.inspector_1 = new System.Collections.Generic.List<System.Web.Mvc.SelectListItem>();
            ViewBag.inspector_2 = new System.Collections.Generic.List<System.Web.Mvc.SelectListItem>();

            TempData["approval_data"] = pivm;
            return View("Approval", pivm);
        }

        public System.Web.Mvc.ActionResult ApprovalAct06(string p_sn, string p_id_trx_license)
        {
            PELDAREN.ViewModels.PPPPUApprovalFormViewModel pivm = new PELDAREN.ViewModels.PPPPUApprovalFormViewModel();
            pivm.Aircraft = new PELDAREN.ViewModels.MstAircraftViewModel();
            pivm.MstDocUploadViewModel = new System.Collections.Generic.List<PELDAREN.ViewModels.MstDocUploadViewModel>();
            pivm.TrxLicenseNotesViewModel = new System.Collections.Generic.List<PELDAREN.ViewModels.TrxLicenseNotesViewModel>();

            pivm.wf_activity_name = "ACT06";

            ViewBag.UploadDocumentForm = true;

            // Fewer flags are passed than in ACT03 to ACT05, and the first entry is still renamed
            // "Approved".
            System.Collections.Generic.List<PELDAREN.Helpers.WorkflowAction> WFActions = PELDAREN.Helpers.WorkflowAction.GetWFActions(true, false, false);
            WFActions[0].name = "Approved";
            ViewBag.WFActions = WFActions;

            // Unlike ACT01 to ACT05, this step sets no inspector lists, so ViewBag.inspector_1 and
            // inspector_2 are null in the view.
            ViewBag.registration_number = new System.Collections.Generic.List<System.Web.Mvc.SelectListItem>();

            TempData["approval_data"] = pivm;
            return View("Approval", pivm);
        }
        public System.Web.Mvc.ActionResult ApprovalAct07(string p_sn, string p_id_trx_license)
        {
            PELDAREN.ViewModels.PPPPUApprovalFormViewModel pivm = new PELDAREN.ViewModels.PPPPUApprovalFormViewModel();
            pivm.Aircraft = new PELDAREN.ViewModels.MstAircraftViewModel();
            pivm.MstDocUploadViewModel = new System.Collections.Generic.List<PELDAREN.ViewModels.MstDocUploadViewModel>();
            pivm.TrxLicenseNotesViewModel = new System.Collections.Generic.List<PELDAREN.ViewModels.TrxLicenseNotesViewModel>();

            pivm.wf_activity_name = "ACT07";

            ViewBag.UploadDocumentForm = true;

            // ACT07 repeats ACT06 exactly, apart from the step code, and also leaves both
            // inspector lists unset.
            System.Collections.Generic.List<PELDAREN.Helpers.WorkflowAction> WFActions = PELDAREN.Helpers.WorkflowAction.GetWFActions(true, false, false);
            WFActions[0].name = "Approved";
            ViewBag.WFActions = WFActions;

            ViewBag.registration_number = new System.Collections.Generic.List<System.Web.Mvc.SelectListItem>();
            TempData["approval_data"] = pivm;
            return View("Approval", pivm);
        }

        public System.Web.Mvc.ActionResult ApprovalAct08(string p_sn, string p_id_trx_license)
        {
            PELDAREN.ViewModels.PPPPUApprovalFormViewModel pivm = new PELDAREN.ViewModels.PPPPUApprovalFormViewModel();
            pivm.Aircraft = new PELDAREN.ViewModels.MstAircraftViewModel();
            pivm.MstDocUploadViewModel = new System.Collections.Generic.List<PELDAREN.ViewModels.MstDocUploadViewModel>();
            pivm.TrxLicenseNotesViewModel = new System.Collections.Generic.List<PELDAREN.ViewModels.TrxLicenseNotesViewModel>();

            pivm.wf_activity_name = "ACT08";

            ViewBag.UploadDocumentForm = true;

            // Same action set as ACT06 and ACT07.
            System.Collections.Generic.List<PELDAREN.Helpers.WorkflowAction> WFActions = PELDAREN.Helpers.WorkflowAction.GetWFActions(true, false, false);
            WFActions[0].name = "Approved";
            ViewBag.WFActions = WFActions;

            ViewBag.registration_number = new System.Collections.Generic.List<System.Web.Mvc.SelectListItem>();

            // ACT08 sets the inspector lists again, so among ACT06 to ACT08 only this step gives
            // the view non-null inspector option sources.
            ViewBag.inspector_1 = new System.Collections.Generic.List<System.Web.Mvc.SelectListItem>();
            ViewBag.inspector_2 = new System.Collections.Generic.List<System.Web.Mvc.SelectListItem>();

            TempData["approval_data"] = pivm;
            return View("Approval", pivm);
        }
    }
}
#pragma warning restore 1591
