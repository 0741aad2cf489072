/*
 * Partial AccountController that lets an administrator load and update another user's profile. The
 * GET action fetches the profile by id and fills ViewBag with dropdown lists for lookup values,
 * location levels, role, office and user status, each preselected from the profile's stored keys.
 * The POST action checks the captcha, then checks that the signed-in user resolves to an admin
 * through _account.UserAdmin, then validates the model and passes it to _account.UpdateAccount. On
 * the admin path the result comes back as a small script that raises a browser alert, not a view;
 * only a failed captcha re-renders the form.
 */
using BotDetect.Web;
using Microsoft.AspNet.Identity;
using Microsoft.AspNet.Identity.Owin;
using Microsoft.Owin.Security;
using PELDAREN.ViewModels;
using System.Security.Claims;
using System.Threading.Tasks;
using System.Web;
using System.Web.Mvc;
using System;
using System.Data.Entity.Validation;
using System.Data.Entity.Infrastructure;
using System.Data.Entity.Core;
using PELDAREN.Web.Utilities;
using BotDetect.Web.UI.Mvc;
using System.Web.Security;


namespace PELDAREN.Web.Controllers
{
    [Authorize]
    public partial class AccountController : Controller
    {
        /// <summary>
        /// The model returned for id both fills the view and supplies the selected value for every
        /// list built below.
        /// </summary>
        public async Task<ActionResult> AdminEdit(string id)
        {
            UserViewModel model = await _account.GetUserProfileById(id);

            // Each SelectList takes the first named property as the option value and the second as
            // its text; the lookup lists query GetLookupType by a category string, so these
            // strings must match the stored lookup types.
            ViewBag.IdLocCountry = new SelectList(await _mstlookup.GetLookupType("Nationality"), "MstLookupPK", "value", model.IdLocCountry);
            // The Title list is preselected from IdGenderFK, so its chosen option follows that
            // field of the model.
            ViewBag.TitleID = new SelectList(await _mstlookup.GetLookupType("Title"), "MstLookupPK", "value", model.IdGenderFK);
            ViewBag.Iddocument = new SelectList(await _mstlookup.GetLookupType("IdentityType"), "MstLookupPK", "value", model.IdIdentityType);
            // Location lists are loaded in full from _account, not filtered by the model's parent
            // province or district; each only marks the model's stored key as selected.
            ViewBag.Idprovince = new SelectList(await _account.State(), "IdLocStatePK", "provinceName", model.IdLocState);
            ViewBag.Iddistrict = new SelectList(await _account.District(), "IdLocDistrictPK", "districtName", model.IdLocDistrict);
            ViewBag.IdSubdistrict = new SelectList(await _account.Subdistrict(), "IdLocSubdistricPK", "subdistricName", model.IdLocSubdistrict);
            ViewBag.IdVillage = new SelectList(await _account.Village(), "IdLocVillagePK", "villageName", model.IdLocVillage);
            ViewBag.RoleID = new SelectList(await _mstlookup.GetRole(), "MstRolePK", "RoleName", model.IdRole);
            ViewBag.IdLocOffice = new SelectList(await _mstlookup.GetOffice(), "IdLocOfficePK", "OfficeName", model.IdLocOffice);
            ViewBag.UserStatus = new SelectList(await _mstlookup.GetLookupType("UserStatus"), "MstLookupPK", "value", model.IdUserStatus);
            // titleAdmn gives the shared view its heading for the update form.
            ViewBag.titleAdmn = "Admin Update";

            return View(model);

        }

        /// <summary>
        /// Runs only after the antiforgery token and the captcha entered in the CaptchaCode input
        /// pass the attribute checks.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        [ValidateBotDetectCaptcha(ErrorMessage = "The captcha code is invalid", InputElementID = "CaptchaCode")]
        public async Task<ActionResult> AdminEdit(UserViewModel model)
        {
            // This instance is used only to reset or test the "AccountCaptcha" solution; each path
            // that returns alert content resets it first, so the next submission needs a fresh
            // code.
            MvcCaptcha AccountCaptcha = new MvcCaptcha("AccountCaptcha");

            if (this.IsCaptchaValid("The captcha code is invalid"))
            {
                //Check Admin
                UserViewModel authAdmin = await _account.UserAdmin(User.Identity.Name);

                // authAdmin is null when the signed-in name does not resolve to an admin, and that
                // case ends in the failure alert.
                if (authAdmin != null)
                {
                    if (ModelState.IsValid)
                    {
                        // The signed-in user's name goes along with the edited model, and the
                        // IsSucceed flag of the result picks which alert is returned.
                        var result = await _account.UpdateAccount(model, User.Identity.Name.ToString());

                        if (result.IsSucceed)
                        {
                            AccountCaptcha.ResetCaptcha();
                            // Content sends the script as the whole response body, so the browser
                            // shows an alert with no page around it.
                            return Content("<script language='javascript' type='text/javascript'>alert('success');</script>");
                        }
                        else
                        {
                            AccountCaptcha.ResetCaptcha();
                            return Content("<script language='javascript' type='text/javascript'>alert('failed');</script>");
                        }
                    }

                    else
                    {
                        AccountCaptcha.ResetCaptcha();
                        return Content("<script language='javascript' type='text/javascript'>alert('failed');</script>");
                    }
                }
                else
                {
                    ViewBag.IdLocCountry = new SelectList(await _mstlookup.GetLookupType("Nationality"), "MstLookupPK", "value", model.IdLocCountry);
                    ViewBag.TitleID = new SelectList(await _mstlookup.GetLookupType("Title"), "MstLookupPK", "value", model.IdGenderFK);
                    ViewBag.Iddocument = new SelectList(await _mstlookup.GetLookupType("IdentityType"), "MstLookupPK", "value", model.IdIdentityType);
                    ViewBag.Idprovince = new SelectList(await _account.State(), "IdLocStatePK", "provinceName", model.IdLocState);
                    ViewBag.Iddistrict = new SelectList(await _account.District(), "IdLocDistrictPK", "districtName", model.IdLocDistrict);
                    ViewBag.IdSubdistrict = new SelectList(await _account.Subdistrict(), "IdLocSubdistricPK", "subdistricName", model.IdLocSubdistrict);
                    ViewBag.IdVillage = new SelectList(await _account.Village(), "IdLocVillagePK", "villageName", model.IdLocVillage);
                    ViewBag.RoleID = new SelectList(await _mstlookup.GetRole(), "MstRolePK", "RoleName", model.IdRole);
                    ViewBag.IdLocOffice = new SelectList(await _mstlookup.GetOffice(), "IdLocOfficePK", "OfficeName", model.IdLocOffice);
                    ViewBag.UserStatus = new SelectList(await _mstlookup.GetLookupType("UserStatus"), "MstLookupPK", "value", model.IdUserStatus);
                    ViewBag.titleAdmn = "Admin Add";

                    AccountCaptcha.ResetCaptcha();
                    // A non-admin caller gets the same response text as a failed update or an
                    // invalid model.
                    return Content("<script language='javascript' type='text/javascript'>alert('failed');</script>");
                }

            }
            else
            {
                // ViewBag does not carry over between requests, so the lists are rebuilt from the
                // posted model's keys before the form is shown again.
                ViewBag.IdLocCountry = new SelectList(await _mstlookup.GetLookupType("Nationality"), "MstLookupPK", "value", model.IdLocCountry);
                ViewBag.TitleID = new SelectList(await _mstlookup.GetLookupType("Title"), "MstLookupPK", "value", model.IdGenderFK);
                ViewBag.Iddocument = new SelectList(await _mstlookup.GetLookupType("IdentityType"), "MstLookupPK", "value", model.IdIdentityType);
                ViewBag.Idprovince = new SelectList(await _account.State(), "IdLocStatePK", "provinceName", model.IdLocState);
                ViewBag.Iddistrict = new SelectList(await _account.District(), "IdLocDistrictPK", "districtName", model.IdLocDistrict);
                ViewBag.IdSubdistrict = new SelectList(await _account.Subdistrict(), "IdLocSubdistricPK", "subdistricName", model.IdLocSubdistrict);
                ViewBag.IdVillage = new SelectList(await _account.Village(), "IdLocVillagePK", "villageName", model.IdLocVillage);
                ViewBag.RoleID = new SelectList(await _mstlookup.GetRole(), "MstRolePK", "RoleName", model.IdRole);
                ViewBag.IdLocOffice = new SelectList(await _mstlookup.GetOffice(), "IdLocOfficePK", "OfficeName", model.IdLocOffice);
                ViewBag.UserStatus = new SelectList(await _mstlookup.GetLookupType("UserStatus"), "MstLookupPK", "value", model.IdUserStatus);
                ViewBag.titleAdmn = "Admin Update";

                // The reset happens only when the instance still reports a valid solution;
                // otherwise the current code is left in place.
                if (AccountCaptcha.IsSolutionValid())
                {
                    AccountCaptcha.ResetCaptcha();
                }
                ViewBag.V = "Invalid Captcha Code";
                // The empty key ties the error to the model as a whole, so it appears in a
                // validation summary rather than beside a field; ViewBag.V carries the same text.
                ModelState.AddModelError("", "Invalid Captcha Code");
                return View(model);
            }

        }
    }
}
