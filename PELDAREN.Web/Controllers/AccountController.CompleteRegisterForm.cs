/*
 * Builds the CompleteRegister form for one user by loading their record and filling ViewBag with
 * dropdown sources. Dependent location lists (state, district, subdistrict, village) and the
 * organization list are loaded only when the record already holds the parent value, so a returning
 * user sees their earlier choices.
 */
using PELDAREN.DAL;
using PELDAREN.Models;
using PELDAREN.Services;
using PELDAREN.ViewModels;
using Microsoft.Owin;
using Microsoft.Owin.Security;
using Newtonsoft.Json;
using System;
using System.Drawing.Imaging;
using System.Security.Claims;
using System.Threading.Tasks;
using System.Web;
using System.Web.Mvc;

namespace PELDAREN.Web.Controllers
{
    public partial class AccountController : Controller
    {

        /// <summary>
        /// Each ViewBag entry is keyed by the name the view binds its dropdown to.
        /// </summary>
        public async Task<ActionResult> CompleteRegister(string userId)
        {
            var userViewModel = await UserManagementDAL.GetUserByIdAsync(userId);
            // Every dependent list starts as an empty SelectList, so the view gets an empty
            // dropdown rather than a missing entry when no parent value is saved.
            ViewBag.IdOrg = new SelectList(string.Empty, "Value", "Text");
            ViewBag.IdNationality = new SelectList(string.Empty, "Value", "Text");
            ViewBag.IdState = new SelectList(string.Empty, "Value", "Text");
            ViewBag.IdDistrict = new SelectList(string.Empty, "Value", "Text");
            ViewBag.IdSubdisctrict = new SelectList(string.Empty, "Value", "Text");
            ViewBag.IdVillage = new SelectList(string.Empty, "Value", "Text");
            // The view reads the upload size limit from the MAX_FILE_UPLOAD_SIZE parameter row.
            ViewBag.DocUploadFileSize = MstParameterDAL.GetDataById("MAX_FILE_UPLOAD_SIZE").param_value;
            ViewBag.OrgType = new SelectList(
                await ApplicantManageDAL.GetLookupByGroupAsync("organization type"), "id_lookup", "lookup_value");
            // This replaces the empty nationality list set above with every country.
            ViewBag.IdNationality = new SelectList(
                await ApplicantManageDAL.GetAllCountryAsync(), "id_country", "country_name");
            // Gender is passed as the raw lookup collection, not a SelectList.
            ViewBag.IdGender = await ApplicantManageDAL.GetLookupByGroupAsync("gender");

            // Each check loads only the next level down from its saved parent. For example, with a
            // saved state but no district, only the district list is filled.
            if (userViewModel.org_type != null)
                ViewBag.IdOrg = new SelectList(
                    await MstOrganizationDAL.GetDataByType(userViewModel.org_type), "id_lookup", "lookup_value");
            if (userViewModel.id_nationality != null)
                ViewBag.IdState = new SelectList(
                    await ApplicantManageDAL.GetAllStateByCountryIdAsync(userViewModel.id_nationality), "id_state", "state_name");
            if (userViewModel.id_state != null)
                ViewBag.IdDistrict = new SelectList(
                    await ApplicantManageDAL.GetAllDistricByStateIdAsync(userViewModel.id_state), "id_district", "district_name");
            if (userViewModel.id_district != null)
                ViewBag.IdSubdisctrict = new SelectList(
                    await ApplicantManageDAL.GetAllSubDistricByDistricIdAsync(userViewModel.id_district), "id_subdist", "subdist_name");
            if (userViewModel.id_subdist != null)
                ViewBag.IdVillage = new SelectList(
                    await ApplicantManageDAL.GetAllVillageBySubdiscIdAsync(userViewModel.id_subdist), "id_village", "village_name");

            // The loaded record is the view's model.
            return View("CompleteRegister", userViewModel);
        }
    }
}
