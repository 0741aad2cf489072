/*
 * Loads one applicant by id and renders the applicant form for it, only for applicants belonging
 * to the signed-in user's organisation. A missing id gives 400, a user who cannot be found is
 * logged out, and a record from another organisation gives not-found. Region dropdowns are then
 * filled level by level from the ids stored on the record, alongside job, lookup and upload-size
 * values for the view.
 */
using PELDAREN.DAL;
using PELDAREN.Services;
using PELDAREN.ViewModels;
using System;
using System.Net;
using System.Web.Mvc;
using System.Threading.Tasks;

namespace PELDAREN.Web.Controllers
{
    [Authorize]
    public partial class ApplicantController : Controller
    {
        // GET: ApplicantForm
        public async Task<ActionResult> ApplicantForm(string id)
        {
            if (id == null)
            {
                return new HttpStatusCodeResult(HttpStatusCode.BadRequest);
            }
            var currentUser = await UserManagementDAL.GetCurrentUserAsync(User.Identity.Name);
            if (currentUser == null)
            {
                return RedirectToAction("Logout", "Account");
            }
            var mstApplicantForm = await ApplicantManageDAL.GetApplicantByIdAsync(id);

            // A missing record and one owned by another organisation both give the same not-found
            // result.
            if (mstApplicantForm == null || mstApplicantForm.id_org != currentUser.id_org)
            {
                return HttpNotFound();
            }
            // Every region list starts empty so the view always finds a SelectList even when a
            // parent level was never stored; IdNationality is replaced below.
            ViewBag.IdNationality = new SelectList(string.Empty, "Value", "Text");
            ViewBag.IdState = new SelectList(string.Empty, "Value", "Text");
            ViewBag.IdDistrict = new SelectList(string.Empty, "Value", "Text");
            ViewBag.IdSubdisctrict = new SelectList(string.Empty, "Value", "Text");
            ViewBag.IdVillage = new SelectList(string.Empty, "Value", "Text");
            ViewBag.DocUploadFileSize = MstParameterDAL.GetDataById("MAX_FILE_UPLOAD_SIZE").param_value;

            ViewBag.IdNationality = new SelectList(await ApplicantManageDAL.GetAllCountryAsync(), "id_country", "country_name");
            if (mstApplicantForm != null)
            {
                // Each level depends only on its own parent id, so a record with id_state set but
                // no id_nationality gets a district list yet an empty state list.
                if (mstApplicantForm.id_nationality != null)
                {
                    ViewBag.IdState = new SelectList(await ApplicantManageDAL.GetAllStateByCountryIdAsync(mstApplicantForm.id_nationality), "id_state", "state_name");
                }
                if (mstApplicantForm.id_state != null)
                {
                    ViewBag.IdDistrict = new SelectList(await ApplicantManageDAL.GetAllDistricByStateIdAsync(mstApplicantForm.id_state), "id_district", "district_name");
                }
                if (mstApplicantForm.id_district != null)
                {
                    ViewBag.IdSubdisctrict = new SelectList(await ApplicantManageDAL.GetAllSubDistricByDistricIdAsync(mstApplicantForm.id_district), "id_subdist", "subdist_name");
                }
                if (mstApplicantForm.id_subdist != null)
                {
                    ViewBag.IdVillage = new SelectList(await ApplicantManageDAL.GetAllVillageBySubdiscIdAsync(mstApplicantForm.id_subdist), "id_village", "village_name");
                }
            }
            // Jobs are limited to the signed-in user's organisation type.
            ViewBag.IdJob = new SelectList(await MstJobDAL.GetAllJobByOrgTypeAsync(currentUser.id_org_type), "id_job", "job_name");
            // Identity type and gender go to the view as raw lookup results, not SelectLists.
            ViewBag.id_identity_type = await ApplicantManageDAL.GetLookupByGroupAsync("identity type");
            ViewBag.id_gender = await ApplicantManageDAL.GetLookupByGroupAsync("gender");
            ViewBag.IdHairColor = new SelectList(await ApplicantManageDAL.GetLookupByGroupAsync("hair color"), "id_lookup", "lookup_value");
            ViewBag.IdEyesColor = new SelectList(await ApplicantManageDAL.GetLookupByGroupAsync("eye color"), "id_lookup", "lookup_value");

            return View(mstApplicantForm);
        }
    }
}
