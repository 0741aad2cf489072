namespace PELDAREN.Web.Controllers {
  using PELDAREN.DAL;
  using PELDAREN.Helpers;
  using PELDAREN.Services;
  using PELDAREN.ViewModels;
  using System.Linq;
  using System.Web;
  using System.Web.Mvc;

  public partial class ValidasiApplicantController : Controller {
    [CustomAuthorize]
    public ActionResult ApprovalAct01(string p_sn, string p_id_trx_license) {
      ViewBag.Logs = true;
      ViewBag.ExpiredDate = true;
      ViewBag.TypeValidation = MstLookupDAL.GetTypeValidation();
      // Only the lookups LC02, LC04 and LC06 are offered as license types, with id_lookup as each
      // option's value and lookup_value as its text.
      ViewBag.LicenseType = new SelectList(MstLookupDAL.GetLicenseTypeList().Where(a => (a.id_lookup == "LC02" || a.id_lookup == "LC04" || a.id_lookup == "LC06")), "id_lookup", "lookup_value");
      ViewBag.Position = new SelectList(MstLookupDAL.GetLookupListByGroup("position"), "id_lookup", "lookup_value");
      ViewBag.type_ratting = new SelectList(MstLicAircraftTypeRattingDAL.GetMasterAircraftRatingList(), "id_mst_aircraft_type", "aircraft_type");
      ViewBag.activity_id = "ACT01";
      ViewBag.UploadDocumentForm = true;
      ViewBag.WFActions = WorkflowAction.GetWFActions(true, false, true);
      ViewBag.AircraftOrSIM = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");
      var model = GetLicenseValidasiDetailBySnAndId(p_sn, p_id_trx_license);
      // This must run after the model is loaded, because the medical class list is filtered by the
      // license's id_sop_type taken from that model.
      ViewBag.MedicalClass = new SelectList(TrxLicMedicalCertificateDAL.GetListMedicalClassByIdSopType(model.TrxLicenseViewModel.id_sop_type), "med_certi_no", "med_certi_name");
      // Matches ViewBag.activity_id, so the view and the model name the same activity.
      model.wf_activity_name = "ACT01";
      ViewBag.ratingdrop = new SelectList(MstLicAircraftTypeRattingDAL.GetMasterAircraftRatingList(), "id_mst_aircraft_type", "aircraft_type");
      // TempData keeps the model beyond this request, so the next request can read it back.
      TempData["approval_data"] = model;
      // The Approval view is named explicitly because it differs from this action's name.
      return View("Approval", model);
    }
  }
}
