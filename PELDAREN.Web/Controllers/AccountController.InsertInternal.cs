/*
 * Creates an internal user from the admin form in two stores: first an identity login through
 * UserManager, then a profile row and an approval group membership written through the entity
 * context. Dropdown sources are filled first so that any early return can show AddInternal again.
 * Duplicate and email-domain checks run before model validation. Only a successful identity
 * create, followed by finding the login row by email, reaches the database save and the redirect
 * to ListUserApproval.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Web;
using System.Web.Mvc;
using Microsoft.Owin.Security;
using Microsoft.AspNet.Identity;
using Microsoft.AspNet.Identity.Owin;
using PELDAREN.ViewModels;
using System.Data.Entity;
using System.Data.SqlClient;
using PELDAREN.Models;
using PELDAREN.Reports;
using Newtonsoft.Json;
using PELDAREN.DAL;
using PELDAREN.Helpers;
using PELDAREN.Services;
using Microsoft.Owin;
using Microsoft.Owin.Builder;

namespace PELDAREN.Web.Controllers
{
    public partial class AccountController : Controller
    {
        #region Manage Users Internal
        #region Add New User Internal
        /// <summary>
        /// Accepts only posts from members of the System Administrator role that carry a valid
        /// anti-forgery token.
        /// </summary>
        [HttpPost]
        [Authorize(Roles = "System Administrator")]
        [ValidateAntiForgeryToken]
        public async Task<ActionResult> InsertInternal(UserInternalViewModel model)
        {
            string hasil = string.Empty;


            // org_type is fixed before the organisation list is loaded. Both the dropdown and the
            // saved id_org_type therefore use ORG04, whatever the form sent.
            model.org_type = "ORG04";            
            ViewBag.IdOrg = new SelectList(await MstOrganizationDAL.GetDataByType(model.org_type), "id_lookup", "lookup_value");
            ViewBag.IdApprovalGroup = new SelectList(await UserManagementDAL.GetAllApprovalGroupAsync(), "id_lookup", "lookup_value");
            ViewBag.IdGender = await ApplicantManageDAL.GetLookupByGroupAsync("gender");
            ViewBag.IdRole = new SelectList(await ApplicantManageDAL.GetAllRoleInternalAsync(), "Id", "description");

            
            // The checks run in this order and stop at the first failure: username already taken,
            // then email already taken, then an email that is not corporate. Each check adds its
            // error under the matching field.
            if (await UserValidation.UsernameIsExist(model.username))
            {
                ModelState.AddModelError("username", "your username is exist");
                return View("AddInternal", model);
            }

            if (await UserValidation.EmailIsExist(model.email))
            {
                ModelState.AddModelError("email", "your email is exist");
                return View("AddInternal", model);
            }

            if (!await UserValidation.IsMailCorporate(model.email))
            {
                ModelState.AddModelError("email", "your email is not valid, please use corporate email");
                return View("AddInternal", model);
            }


            // Field validation is checked only after the three lookups, so a duplicate username is
            // reported even when other fields are invalid.
            if (ModelState.IsValid)
            {
                // Internal accounts are created already approved and with the email confirmed,
                // with user type USRIN and the caller recorded as creator.
                var user = new MstUser
                {
                    Id = Guid.NewGuid(),
                    IdUserType = "USRIN",
                    FullName = model.full_name,
                    UserName = model.username,
                    Email = model.email,
                    PhoneNumber = model.phone_number,
                    IsApproved = true,
                    EmailConfirmed = true,
					created_by = this.User.Identity.Name,
					created_date = DateTime.Now
                };



				// The form's password goes to the identity manager, which applies its own password
				// rules and reports failures in result.Errors.
				var result = await UserManager.CreateAsync(user, model.password);

				if (result.Succeeded)
				{
					if (result.Succeeded)
					{
                        using (var dbContext = new Models.DbEntities())
                        {
                            // The login row is found again by email to get its Id for the profile
                            // and to attach the image. If no row matches, nothing more is saved
                            // and the form is shown again, but the identity account made by
                            // CreateAsync remains.
                            var oldUserLogin = dbContext.t_mst_user_login.FirstOrDefault(x => x.Email.Equals(model.email));

                            if (oldUserLogin != null)
                            {
                                // An upper-case Guid string serves as the profile key and as the
                                // membership's id_user, which ties the two new rows together.
                                var userGuid = Guid.NewGuid().ToString().ToUpper();

                                var userInternal = new PELDAREN.Models.t_mst_user
                                {
                                    id_user = userGuid,
                                    id_login = oldUserLogin.Id,
                                    id_org_type = model.org_type,
                                    id_org = model.id_org,
                                    id_role = model.id_role,
                                    fullname = model.full_name,
                                    phone_number = model.phone_number,

                                    id_gender = model.id_gender,
                                    date_of_birth = model.date_of_birth,
                                    place_of_birth = model.place_of_birth,
                                    mobile_number = model.mobile_number,
                                    employee_number = model.employee_number,
                                    email_address = model.email,
                                    is_active = true,
                                    created_by = this.User.Identity.Name,
                                    created_date = DateTime.Now,
                                    updated_by = this.User.Identity.Name,
                                    updated_date = DateTime.Now
                                };
                                

                                // The optional photo is read whole into memory. The same bytes are
                                // stored on both the login row and the new profile row.
                                var _image = Request.Files["_image_user_file"];
                                if (_image != null) {
                                    using (var imageUser = new BinaryReader(_image.InputStream))
                                    {
                                        var imageBytes = imageUser.ReadBytes(_image.ContentLength);
                                        oldUserLogin.image_user = imageBytes;
                                        userInternal.image_user = imageBytes;
                                    }
                                }



                                dbContext.t_mst_user.Add(userInternal);
                                
                                // The user joins the approval group chosen in the form as an
                                // active member.
                                dbContext.t_mst_approval_group_member.Add(new PELDAREN.Models.t_mst_approval_group_member
                                {
                                    id_member = Guid.NewGuid().ToString().ToUpper(),
                                    id_approval_group = model.id_approval_group,
                                    id_user = userGuid,
                                    is_active = true,
                                    created_by = this.User.Identity.Name,
                                    created_date = DateTime.Now,
                                    updated_by = this.User.Identity.Name,
                                    updated_date = DateTime.Now
                                });
                                // One save commits the image on the login row, the new profile and
                                // the membership together.
                                await dbContext.SaveChangesAsync();

                                return RedirectToAction("ListUserApproval", "Account");

                            }
                        }
					}
				}
				else
				{
					// Identity errors are joined into one message under the password field. For
					// errors "A" and "B" the text is " - A - B".
					ModelState.AddModelError("password", result.Errors.Aggregate("", (current, error) => current + " - " + error));
                    return View("AddInternal", model);
                }
            }

            // Reached when ModelState is invalid or when no login row matched the email.
            return View("AddInternal", model);
        }
        #endregion
        #endregion
    }
}
