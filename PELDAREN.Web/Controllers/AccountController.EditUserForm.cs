/*
 * Prepares the edit form for one user account. It fetches the user from UserManagementDAL and
 * checks the signed-in identity against that user. It then fills ViewBag dropdown sources from
 * ApplicantManageDAL and MstOrganizationDAL. The location lists cascade: each one is loaded from
 * the parent id stored on the user.
 */
using PELDAREN.DAL;
using PELDAREN.Models;
using PELDAREN.ViewModels;
using Microsoft.Owin.Security;
using System;
using System.Security.Claims;
using System.Threading.Tasks;
using System.Web;
using System.Web.Mvc;

namespace PELDAREN.Web.Controllers
{
    public partial class AccountController : Controller
    {
        /// <summary>
        /// Loads a user for the edit form. Returns not found for a null or empty id, or when no
        /// user matches, and Forbidden for another user's profile unless the caller is a
        /// SuperAdmin; otherwise it fills the dropdown sources and renders EditUser.
        /// </summary>
        public async Task<ActionResult> EditUser(string id)
        {
            if (!String.IsNullOrEmpty(id))
            {
                UserViewModel user = await UserManagementDAL.GetUserByIdAsync(id);
                // The null check lets a missing user skip this test and reach the not-found branch
                // below. The string comparison is exact and case-sensitive.
                if (user != null && !User.IsInRole("SuperAdmin") && user.username != User.Identity.Name)
                    return new HttpStatusCodeResult(System.Net.HttpStatusCode.Forbidden);

                // Every dropdown starts as an empty list, so the view always gets a non-null
                // source even when a branch below does not replace it. The key IdSubdisctrict must
                // match the view's spelling.
                ViewBag.IdOrg = new SelectList(String.Empty, "Value", "Text");
                ViewBag.IdNationality = new SelectList(String.Empty, "Value", "Text");
                ViewBag.IdState = new SelectList(String.Empty, "Value", "Text");
                ViewBag.IdDistrict = new SelectList(String.Empty, "Value", "Text");
                ViewBag.IdSubdisctrict = new SelectList(String.Empty, "Value", "Text");
                ViewBag.IdVillage = new SelectList(String.Empty, "Value", "Text");
                ViewBag.IdRole = new SelectList(String.Empty, "Value", "Text");
                // Stored as the string "False", not a boolean, so the view must compare it as
                // text.
                ViewBag.IsProfile = "False";
                if (user != null)
                {
                    ViewBag.OrgType = new SelectList(await ApplicantManageDAL.GetLookupByGroupAsync("organization type"), "id_lookup", "lookup_value");
                    // Organizations are filtered by the user's own org_type.
                    ViewBag.IdOrg = new SelectList(await DAL.MstOrganizationDAL.GetDataByType(user.org_type), "id_lookup", "lookup_value");
                    ViewBag.IdNationality = new SelectList(await ApplicantManageDAL.GetAllCountryAsync(), "id_country", "country_name");
                    // Any user type code other than USREX or USRIN leaves IdRole as the empty
                    // list.
                    if (user.id_user_type == "USREX")
                    {
                        ViewBag.IdRole = new SelectList(await ApplicantManageDAL.GetAllRoleExternalAsync(), "Id", "description");
                    }
                    else if (user.id_user_type == "USRIN")
                    {
                        ViewBag.IdRole = new SelectList(await ApplicantManageDAL.GetAllRoleInternalAsync(), "Id", "description");
                    }
                    // These checks are independent. With id_nationality set and id_state null,
                    // states load but districts stay empty. A set id_district still loads
                    // subdistricts even if id_state is null.
                    if (user.id_nationality != null)
                    {
                        ViewBag.IdState = new SelectList(await DAL.ApplicantManageDAL.GetAllStateByCountryIdAsync(user.id_nationality), "id_state", "state_name");
                    }
                    if (user.id_state != null)
                    {
                        ViewBag.IdDistrict = new SelectList(await DAL.ApplicantManageDAL.GetAllDistricByStateIdAsync(user.id_state), "id_district", "district_name");
                    }
                    if (user.id_district != null)
                    {
                        ViewBag.IdSubdisctrict = new SelectList(await DAL.ApplicantManageDAL.GetAllSubDistricByDistricIdAsync(user.id_district), "id_subdist", "subdist_name");
                    }
                    if (user.id_subdist != null)
                    {
                        ViewBag.IdVillage = new SelectList(await DAL.ApplicantManageDAL.GetAllVillageBySubdiscIdAsync(user.id_subdist), "id_village", "village_name");
                    }
                    // IdGender holds the raw lookup result, not a SelectList, and has no empty
                    // default set above.
                    ViewBag.IdGender = await ApplicantManageDAL.GetLookupByGroupAsync("gender");
                    return View("EditUser", user);
                }
                else
                {
                    // Reached when the id is non-empty but no user matches it.
                    return HttpNotFound();
                }
            }
            else
            {
                return HttpNotFound();
            }
        }
    }
}
