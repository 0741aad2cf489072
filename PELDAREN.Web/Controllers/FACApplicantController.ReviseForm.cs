/*
 * Builds the revise page for one license record by loading its approval details, supplying
 * aircraft rating choices and the upload size limit, setting the workflow activity, and stashing
 * the model in TempData.
 */
using PELDAREN.DAL;
using PELDAREN.Helpers;
using PELDAREN.Models;
using PELDAREN.ViewModels;
using System.Web;
using System.Web.Mvc;

namespace PELDAREN.Web.Controllers
{
    [CustomAuthorize]
    public partial class FACApplicantController : Controller
    {
        public ActionResult Revise(string p_sn, string p_id_trx_license)
        {
            FACApprovalViewModel model = GetLicenseFACLDetailBySnAndId(p_sn, p_id_trx_license);
            ViewBag.ratingdrop = new SelectList(MstLicAircraftTypeRattingDAL.GetMasterAircraftRatingList(), "id_mst_aircraft_type", "aircraft_type");
            model.wf_activity_name = "ACTR";
            ViewBag.DocUploadFileSize = MstParameterDAL.GetDataById("MAX_FILE_UPLOAD_SIZE").param_value;
            // TempData keeps the model past this response until a later request reads it.
            TempData["revise_data"] = model;
            return View("Revise", model);
        }
    }
}
