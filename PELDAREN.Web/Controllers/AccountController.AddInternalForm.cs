/*
 * Prepares the form for adding an internal user: it creates a view model with a fixed organization
 * type, fills ViewBag with organization, approval group, gender and role lists and the upload size
 * limit, then renders the AddInternal view with that model.
 */
using System;
using System.Data.Entity.Validation;
using System.Linq;
using System.Threading.Tasks;
using System.Web;
using System.Web.Mvc;
using Microsoft.Owin.Security;
using PELDAREN.Models;
using PELDAREN.ViewModels;
using PELDAREN.Services;
using PELDAREN.DAL;

namespace PELDAREN.Web.Controllers
{
    [Authorize]
    public partial class AccountController : Controller
    {
        // GET: /Account/AddInternal
        public async Task<ActionResult> AddInternal()
        {
            ViewBag.IdOrg = new SelectList(string.Empty, "Value", "Text");

            var model = new UserInternalViewModel();
            // The organization list below is filtered by this type, and the model carries the same
            // value into the view.
            model.org_type = "ORG04";

            ViewBag.IdOrg = new SelectList(await MstOrganizationDAL.GetDataByType(model.org_type), "id_lookup", "lookup_value");
            ViewBag.IdApprovalGroup = new SelectList(await UserManagementDAL.GetAllApprovalGroupAsync(), "id_lookup", "lookup_value");
            ViewBag.IdGender = await ApplicantManageDAL.GetLookupByGroupAsync("gender");
            ViewBag.IdRole = new SelectList(await ApplicantManageDAL.GetAllRoleInternalAsync(), "Id", "description");
            // The view receives the parameter's stored value as is, with no conversion here.
            ViewBag.DocUploadFileSize = MstParameterDAL.GetDataById("MAX_FILE_UPLOAD_SIZE").param_value;

            return View("AddInternal", model);
        }
    }
}
