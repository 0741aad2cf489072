/*
 * Serves the applicant creation form: it looks up the signed-in user, fills ViewBag with dropdown
 * and lookup data, and returns a new view model preset with that user's organization. If no user
 * record matches the login name, it sends the browser to logout instead of rendering the form.
 */
using PELDAREN.DAL;
using PELDAREN.ViewModels;
using System;
using System.Threading.Tasks;
using System.Web;
using System.Web.Mvc;

namespace PELDAREN.Web.Controllers
{
    [Authorize]
    public partial class ApplicantController : Controller
    {     
        public async Task<ActionResult> Create()
        {
            // The location lists start empty; only IdNationality is replaced further down.
            ViewBag.IdNationality = new SelectList(string.Empty, "Value", "Text");
            ViewBag.IdState = new SelectList(string.Empty, "Value", "Text");
            ViewBag.IdDistrict = new SelectList(string.Empty, "Value", "Text");
            ViewBag.IdSubdisctrict = new SelectList(string.Empty, "Value", "Text");
            ViewBag.IdVillage = new SelectList(string.Empty, "Value", "Text");
           
            var x = await UserManagementDAL.GetCurrentUserAsync(User.Identity.Name);

            if (x == null)
            {
                // The lookups below need the user's organization type, so they cannot run without
                // a user record.
                return RedirectToAction("Logout", "Account");
            }

            // Only jobs for the user's organization type are offered.
            ViewBag.IdJob = new SelectList(await MstJobDAL.GetAllJobByOrgTypeAsync(x.id_org_type), "id_job", "job_name");
            ViewBag.IdNationality = new SelectList(await ApplicantManageDAL.GetAllCountryAsync(), "id_country", "country_name");
            // These two are passed as raw lookup lists, not wrapped in a SelectList.
            ViewBag.id_identity_type = await ApplicantManageDAL.GetLookupByGroupAsync("identity type");
            ViewBag.id_gender = await ApplicantManageDAL.GetLookupByGroupAsync("gender");
            ViewBag.IdHairColor = new SelectList(await ApplicantManageDAL.GetLookupByGroupAsync("hair color") , "id_lookup", "lookup_value");
            ViewBag.IdEyesColor = new SelectList(await ApplicantManageDAL.GetLookupByGroupAsync("eye color"), "id_lookup", "lookup_value");
            ViewBag.DocUploadFileSize = MstParameterDAL.GetDataById("MAX_FILE_UPLOAD_SIZE").param_value;

            var model = new MstApplicantFormViewModel();
            // The new applicant takes the organization of the user creating it.
            model.id_org = x.id_org;
            model.id_org_type = x.id_org_type;

            return View("Create", model);
        }
    }
}
