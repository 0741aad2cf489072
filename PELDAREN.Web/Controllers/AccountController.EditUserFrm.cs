/*
 * Loads one user by a Guid id into the shared EditUser view in profile mode. A caller who is not a
 * SuperAdmin may only open their own record. It then fills every dropdown source the view reads.
 * It follows the same steps as EditUser, but sets IsProfile to "True" and offers the full role
 * list instead of one picked by user type.
 */
using PELDAREN.DAL;
using PELDAREN.Services;
using Microsoft.Owin.Security;
using System;
using System.Security.Claims;
using System.Threading.Tasks;
using System.Web;
using System.Web.Mvc;
using PELDAREN.ViewModels;

using System.Web.UI;
using Microsoft.CSharp.RuntimeBinder;
using Newtonsoft.Json;

namespace PELDAREN.Web.Controllers
{
    public partial class AccountController : Controller
    {
        /// <summary>
        /// A null id, or an id that matches no user, ends in not found. The Guid is turned into its
        /// string form before the lookup.
        /// </summary>
        public async Task<ActionResult> EditUserFrm(Guid? id)
        {
            if (id != null)
            {
                var data = await UserManagementDAL.GetUserByIdAsync(id.ToString());
                // Forbidden is only returned for a user that exists, so a missing user still falls
                // through to the not found branch below.
                if (data != null && !User.IsInRole("SuperAdmin") && data.username != User.Identity.Name)
                    return new HttpStatusCodeResult(System.Net.HttpStatusCode.Forbidden);
                if (data != null)
                {
                    // Every list starts empty so the view always finds each ViewBag entry, even
                    // for location levels where the user has no stored value.
                    ViewBag.IdOrg = new SelectList(string.Empty, "Value", "Text");
                    ViewBag.IdNationality = new SelectList(string.Empty, "Value", "Text");
                    ViewBag.IdState = new SelectList(string.Empty, "Value", "Text");
                    ViewBag.IdDistrict = new SelectList(string.Empty, "Value", "Text");
                    ViewBag.IdSubdisctrict = new SelectList(string.Empty, "Value", "Text");
                    ViewBag.IdVillage = new SelectList(string.Empty, "Value", "Text");
                    ViewBag.IdRole = new SelectList(string.Empty, "Value", "Text");
                    // Tells the shared view it was reached through this profile action; EditUser
                    // sets the same key to "False".
                    ViewBag.IsProfile = "True";

                    //untuk edit
                    if (data != null)
                    {
                        ViewBag.OrgType = new SelectList(await ApplicantManageDAL.GetLookupByGroupAsync("organization type"), "id_lookup", "lookup_value");
                        ViewBag.IdOrg = new SelectList(await MstOrganizationDAL.GetDataByType(data.org_type), "id_lookup", "lookup_value");
                        ViewBag.IdNationality = new SelectList(await ApplicantManageDAL.GetAllCountryAsync(), "id_country", "country_name");
                        // Unlike EditUser, the role list does not depend on id_user_type: every
                        // role from GetAllRoleAsync is offered.
                        ViewBag.IdRole = new SelectList(await ApplicantManageDAL.GetAllRoleAsync(), "Id", "description");
                        // Each location level is loaded from the parent id stored on the user. A
                        // null parent leaves that level's empty list in place, while deeper levels
                        // still load from their own stored ids.
                        if (data.id_nationality != null) { ViewBag.IdState = new SelectList(await ApplicantManageDAL.GetAllStateByCountryIdAsync(data.id_nationality), "id_state", "state_name"); }
                        if (data.id_state != null) { ViewBag.IdDistrict = new SelectList(await ApplicantManageDAL.GetAllDistricByStateIdAsync(data.id_state), "id_district", "district_name"); }
                        if (data.id_district != null) { ViewBag.IdSubdisctrict = new SelectList(await ApplicantManageDAL.GetAllSubDistricByDistricIdAsync(data.id_district), "id_subdist", "subdist_name"); }
                        if (data.id_subdist != null) { ViewBag.IdVillage = new SelectList(await ApplicantManageDAL.GetAllVillageBySubdiscIdAsync(data.id_subdist), "id_village", "village_name"); }
                        ViewBag.IdGender = await ApplicantManageDAL.GetLookupByGroupAsync("gender");
                    }
                    // Renders the same view as EditUser, so both actions must keep their ViewBag
                    // keys in step.
                    return View("EditUser", data);
                }
                else
                    return HttpNotFound();
            }
            return HttpNotFound();
        }
    }
}
