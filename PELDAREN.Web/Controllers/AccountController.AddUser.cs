/*
 * Prepares the add-user form for system administrators by filling the view's dropdown lists and
 * upload size limit, then returning the view with a fresh empty model.
 */
#region [Namespace]
using System.Threading.Tasks;
using System.Web.Mvc;
using PELDAREN.ViewModels;
using PELDAREN.DAL;
#endregion

namespace PELDAREN.Web.Controllers
{
    public partial class AccountController : Controller
    {
        #region [Add user]
        [Authorize(Roles = "System Administrator")]
        public async Task<ActionResult> AddUser()
        {
            // Because string.Empty enumerates as zero characters, these lists start with no items.
            ViewBag.IdOrg = new SelectList(string.Empty, "Value", "Text");
            ViewBag.IdNationality = new SelectList(string.Empty, "Value", "Text");
            ViewBag.IdState = new SelectList(string.Empty, "Value", "Text");
            ViewBag.IdDistrict = new SelectList(string.Empty, "Value", "Text");
            ViewBag.IdSubdisctrict = new SelectList(string.Empty, "Value", "Text");
            ViewBag.IdVillage = new SelectList(string.Empty, "Value", "Text");
            // Passes the configured maximum upload size to the view.
            ViewBag.DocUploadFileSize = MstParameterDAL.GetDataById("MAX_FILE_UPLOAD_SIZE").param_value;
            var model = new UserViewModel();
            ViewBag.OrgType = new SelectList(await ApplicantManageDAL.GetLookupByGroupAsync("organization type"), "id_lookup", "lookup_value");
            // Replaces the empty IdNationality list set above, so the view gets every country.
            ViewBag.IdNationality = new SelectList(await ApplicantManageDAL.GetAllCountryAsync(), "id_country", "country_name");
            // Unlike the other lists, gender goes to the view as raw lookup rows rather than a
            // SelectList.
            ViewBag.IdGender = await ApplicantManageDAL.GetLookupByGroupAsync("gender");
            ViewBag.IdRole = new SelectList(await ApplicantManageDAL.GetAllRoleAsync(), "Id", "description");
            return View("AddUser", model);
        }
        #endregion
    }
}
