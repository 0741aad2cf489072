/*
 * Saves the profile edit form. The code loads the login record by the posted id and refuses the
 * request unless the caller is a SuperAdmin or owns that login. It then copies the form fields
 * onto the linked user row, stores any uploaded files as bytes on both records, saves, and
 * redirects according to a session flag. When the model is invalid or no login matches the id, it
 * rebuilds the dropdown lists in ViewBag and shows the form again, filling each location level
 * only when its parent id was posted.
 */
namespace PELDAREN.Web.Controllers
{
    using Microsoft.Owin.Security;
    using System;
    using System.Data.Entity;
    using System.IO;
    using System.Linq;
    using System.Security.Claims;
    using System.Threading.Tasks;
    using System.Web;
    using System.Web.Mvc;
    using PELDAREN.DAL;
    using PELDAREN.Models;
    using PELDAREN.ViewModels;
    using Newtonsoft.Json;
    public partial class AccountController : Controller
    {
        //
        // POST: /Account/EditUser
        [Authorize(Roles = "User,SuperAdmin")]
        [HttpPost]
        [ValidateInput(false)]
        [ValidateAntiForgeryToken]
        public async Task<ActionResult> EditUser(UserProfileViewModel model)
        {
            // Set before any branch so the flag reaches the view on every path that renders
            // EditUser again.
            ViewBag.IsProfile = "True";

            if (ModelState.IsValid)
            {
                using (var _db = new DbEntities())
                {
                    // Guid.Parse throws a FormatException when model.Id is not in GUID form;
                    // nothing here catches it.
                    var useId = Guid.Parse(model.Id);
                    var userLogin = _db.t_mst_user_login.Where(x => x.Id == useId).FirstOrDefault();
                    // Ownership is checked by comparing the stored UserName with the signed-in
                    // identity name, and a SuperAdmin passes for any account. When no login
                    // matches the id, this check and the update below are skipped, and the code
                    // falls through to render the form again.
                    if (userLogin != null && !User.IsInRole("SuperAdmin") && userLogin.UserName != User.Identity.Name)
                    {
                        return new HttpStatusCodeResult(System.Net.HttpStatusCode.Forbidden);
                    }
                    if (userLogin != null)
                    {
                        // The profile row is linked to the login through id_login, not through its
                        // own key.
                        var user = _db.t_mst_user.Where(x => x.id_login == userLogin.Id).FirstOrDefault();

                        if (user != null)
                        {
                            // Fields are copied only when a profile row exists. is_active is
                            // forced to true, and updated_by is the fixed text "user" whoever
                            // makes the edit.
                            user.fullname = model.full_name;
                            user.id_gender = model.id_gender;
                            user.place_of_birth = model.place_of_birth;
                            user.date_of_birth = model.date_of_birth;
                            user.employee_number = model.employee_number;
                            user.id_nationality = model.id_nationality;
                            user.id_state = model.id_state;
                            user.id_district = model.id_district;
                            user.id_subdist = model.id_subdist;
                            user.id_village = model.id_village;
                            user.npwp_number = model.npwp_number;
                            user.phone_number = model.phone_number;
                            user.mobile_number = model.mobile_number;
                            user.email_address = model.email;
                            user.fax_number = model.fax_number;
                            user.pos_code = model.pos_code;
                            user.extension_number = model.extension_number;
                            user.id_card_number = model.id_card_number;
                            user.address = model.address;
                            user.address_rt = model.address_rt;
                            user.address_rw = model.address_rw;
                            user.is_active = true;
                            user.updated_by = "user";
                            user.updated_date = DateTime.Now;
                        }

                        // Each upload is stored only when a part with that name has a non-empty
                        // file name, so an empty file input keeps the bytes already saved. The
                        // whole body, ContentLength bytes, is read into one array, which goes onto
                        // both the login and the profile.
                        var _id_card_number_file = Request.Files["_id_card_number_file"];
                        if (_id_card_number_file != null && _id_card_number_file.FileName != null && _id_card_number_file.FileName != "")
                        {
                            using (var reader = new BinaryReader(_id_card_number_file.InputStream))
                            {
                                var fileBytes = reader.ReadBytes(_id_card_number_file.ContentLength);
                                userLogin.id_card_number = fileBytes;
                                user.id_card_number_file = fileBytes;
                            }
                        }

                        // Same pattern as the ID card upload: the login and the profile receive
                        // the same byte array.
                        var _letter_of_assignment = Request.Files["_letter_of_assignment"];
                        if (_letter_of_assignment != null && _letter_of_assignment.FileName != null && _letter_of_assignment.FileName != "")
                        {
                            using (var reader = new BinaryReader(_letter_of_assignment.InputStream))
                            {
                                var fileBytes = reader.ReadBytes(_letter_of_assignment.ContentLength);
                                userLogin.letter_of_assignment = fileBytes;
                                user.letter_of_assignment_file = fileBytes;
                            }
                        }

                        // The user's picture follows the same pattern and goes onto both records.
                        var _image_user_file = Request.Files["_image_user_file"];
                        if (_image_user_file != null && _image_user_file.FileName != null && _image_user_file.FileName != "")
                        {
                            using (var reader = new BinaryReader(_image_user_file.InputStream))
                            {
                                var fileBytes = reader.ReadBytes(_image_user_file.ContentLength);
                                userLogin.image_user = fileBytes;
                                user.image_user = fileBytes;
                            }
                        }
                        // These flags are set to true on every save through this action, so
                        // editing a profile also activates, approves and email-confirms the login.
                        userLogin.FullName = model.full_name;
                        userLogin.PhoneNumber = model.phone_number;
                        userLogin.is_active = true;
                        userLogin.IsApproved = true;
                        userLogin.EmailConfirmed = true;
                        try
                        {
                            // Both records were loaded from the same context, so one
                            // SaveChangesAsync call writes the changes to both tables.
                            await _db.SaveChangesAsync();

                            // The session value is compared as the text "true". A match returns to
                            // the approval list, and any other value goes to the caller's own
                            // profile.
                            if (Session["isSA"].ToString() == "true")
                            {
                                return RedirectToAction("ListUserApproval", "Account");
                            }
                            return RedirectToAction("MyProfile", "Account");
                        }
                        catch (Exception)
                        {
                            // Any exception from the save or the redirect is answered with a 404
                            // result instead of the form.
                            return HttpNotFound();
                        }
                    }
                }
            }


            // Every dropdown starts as an empty list so the view still has something to bind when
            // model is null or a parent id is missing.
            ViewBag.IdOrg = new SelectList(string.Empty, "Value", "Text");
            ViewBag.IdNationality = new SelectList(string.Empty, "Value", "Text");
            ViewBag.IdState = new SelectList(string.Empty, "Value", "Text");
            ViewBag.IdDistrict = new SelectList(string.Empty, "Value", "Text");
            ViewBag.IdSubdisctrict = new SelectList(string.Empty, "Value", "Text");
            ViewBag.IdVillage = new SelectList(string.Empty, "Value", "Text");
            ViewBag.IdRole = new SelectList(string.Empty, "Value", "Text");
            if (model != null)
            {
                // The organisation list depends on the posted org_type, while the type, country
                // and role lists do not depend on any posted value.
                ViewBag.OrgType = new SelectList(await ApplicantManageDAL.GetLookupByGroupAsync("organization type"), "id_lookup", "lookup_value");
                ViewBag.IdOrg = new SelectList(await MstOrganizationDAL.GetDataByType(model.org_type), "id_lookup", "lookup_value");
                ViewBag.IdNationality = new SelectList(await ApplicantManageDAL.GetAllCountryAsync(), "id_country", "country_name");
                ViewBag.IdRole = new SelectList(await ApplicantManageDAL.GetAllRoleAsync(), "Id", "description");

                
                // The location lists cascade: states need a country, districts need a state,
                // subdistricts need a district, and villages need a subdistrict. Each level is
                // loaded only when its own parent id was posted.
                if(model.id_nationality != null)
                {
                    ViewBag.IdState = new SelectList(await ApplicantManageDAL.GetAllStateByCountryIdAsync(model.id_nationality), "id_state", "state_name");
                }

                if(model.id_state != null)
                {
                    ViewBag.IdDistrict = new SelectList(await ApplicantManageDAL.GetAllDistricByStateIdAsync(model.id_state), "id_district", "district_name");
                }

                if(model.id_district != null)
                {
                    ViewBag.IdSubdisctrict = new SelectList(await ApplicantManageDAL.GetAllSubDistricByDistricIdAsync(model.id_district), "id_subdist", "subdist_name");
                }

                if(model.id_subdist != null)
                {
                    ViewBag.IdVillage = new SelectList(await ApplicantManageDAL.GetAllVillageBySubdiscIdAsync(model.id_subdist), "id_village", "village_name");
                }

                // Gender is handed to the view as the raw lookup list, not as a SelectList like
                // the others.
                ViewBag.IdGender = await ApplicantManageDAL.GetLookupByGroupAsync("gender");
            }

            // The posted model is passed back so the user's input and any ModelState errors appear
            // on the form again.
            return View("EditUser", model);
        }
    }
}
