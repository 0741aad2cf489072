/*
 * Creates an internal user account for a system administrator. It first checks that the username
 * and email are free and that the email passes the corporate check. It then creates the identity
 * user and adds a matching row to the user table, linked to the login row found by email, storing
 * any uploaded ID card, assignment letter and photo. Once that is saved, it sends an HTML email
 * with the credentials and a confirmation link, then redirects to the approval list. Any failed
 * check or failed identity creation shows the AddUser form again with the posted model.
 */
using System;
using System.Configuration;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using Microsoft.AspNet.Identity;
using Microsoft.AspNet.Identity.Owin;
using Microsoft.Owin.Security;
using System.Threading.Tasks;
using PELDAREN.ViewModels;
using PELDAREN.Models;
using PELDAREN.Reports;
using PELDAREN.Helpers;
using System.Web.Routing;
using PELDAREN.DAL;
using PELDAREN.Services;
using System.IO;

namespace PELDAREN.Web.Controllers
{
    public partial class AccountController : Controller
    {
        
        [HttpPost]
        [Authorize(Roles = "System Administrator")]
        [ValidateAntiForgeryToken]
        public async Task<ActionResult> AddInternal(UserViewModel model)
        {
            // All dropdown lists are filled before validation, because every early return below
            // renders the AddUser view and that view needs them; the location lists start empty,
            // and the nationality list is then replaced by the country list.
            ViewBag.IdOrg = new SelectList(string.Empty, "Value", "Text");
            ViewBag.IdNationality = new SelectList(string.Empty, "Value", "Text");
            ViewBag.IdState = new SelectList(string.Empty, "Value", "Text");
            ViewBag.IdDistrict = new SelectList(string.Empty, "Value", "Text");
            ViewBag.IdSubdisctrict = new SelectList(string.Empty, "Value", "Text");
            ViewBag.IdVillage = new SelectList(string.Empty, "Value", "Text");
            ViewBag.OrgType = new SelectList(await ApplicantManageDAL.GetLookupByGroupAsync("organization type"), "id_lookup", "lookup_value");
            ViewBag.IdNationality = new SelectList(await ApplicantManageDAL.GetAllCountryAsync(), "id_country", "country_name");
            ViewBag.IdGender = await ApplicantManageDAL.GetLookupByGroupAsync("gender");
            ViewBag.IdRole = new SelectList(await ApplicantManageDAL.GetAllRoleAsync(), "Id", "description");

            // The checks run in order and stop at the first failure, so only one model error is
            // shown at a time: username taken, then email taken, then email not corporate.
            if (await UserValidation.UsernameIsExist(model.username) == true)
            {
                ModelState.AddModelError("username", "your username is exist");
                return View("AddUser", model);
            }
            if (await UserValidation.EmailIsExist(model.email) == true)
            {
                ModelState.AddModelError("email", "your email is exist");
                return View("AddUser", model);
            }
            if (await UserValidation.IsMailCorporate(model.email) == false)
            {
                ModelState.AddModelError("email", "your email is not valid, please use corporate email");
                return View("AddUser", model);
            }

            // The new login is created already approved and with its email marked as confirmed,
            // under a fresh GUID id.
            var user = new MstUser
            {
                Id = Guid.NewGuid(),
                IdUserType = "USREX",
                FullName = model.full_name,
                UserName = model.username,
                Email = model.email,
                PhoneNumber = model.phone_number,
                IsApproved = true,
                EmailConfirmed = true
            };

            // UserManager stores the login and password; nothing in the user table is written
            // unless this succeeds.
            var result = await UserManager.CreateAsync(user, model.password);

            if (result.Succeeded)
            {
                using (DbEntities db = new DbEntities())
                {
                    t_mst_user_login ur = new t_mst_user_login();
                    // The login row just created is found again by email; if none is found, no
                    // user table row is added and the uploaded files are not stored, but the email
                    // below is still sent.
                    ur = db.t_mst_user_login.Where(x => x.Email.Equals(model.email)).FirstOrDefault();
                    if (ur != null)
                    {

                        var idu = Guid.NewGuid();
                        // The user table key is the GUID as an upper-case string, while id_login
                        // links back to the login row.
                        string idu1 = idu.ToString().ToUpper();

                        t_mst_user uu = new t_mst_user
                        {
                            id_user = idu1,
                            id_login = ur.Id,
                            id_org = model.id_org,
                            fullname = model.full_name,
                            phone_number = model.phone_number,
                            id_org_type = model.org_type,
                            id_reg = null,
                            id_org_other_value = null,
                            id_role = model.id_role,
                            id_gender = model.id_gender,
                            place_of_birth = model.place_of_birth,
                            date_of_birth = model.date_of_birth,
                            employee_number = model.employee_number,
                            id_nationality = model.id_nationality,
                            id_state = model.id_state,
                            id_district = model.id_district,
                            id_subdist = model.id_subdist,
                            npwp_number = model.npwp_number,
                            mobile_number = model.mobile_number,
                            fax_number = model.fax_number,
                            extension_number = model.extension_number,
                            pos_code = model.pos_code,
                            email_address = model.email,
                            id_card_number = model.id_card_number,
                            address = model.address,
                            address_rt = model.address_rt,
                            address_rw = model.address_rw,
                            is_active = true,
                            created_by = User.Identity.Name,
                            created_date = DateTime.Now,
                            updated_by = User.Identity.Name,
                            updated_date = DateTime.Now,
                        };


                        // Each upload is optional and read whole, using ContentLength as the byte
                        // count; the ID card and assignment letter go only on the login row, which
                        // is tracked by the same context, so the save below writes them too.
                        var documentNoCardID = Request.Files["_id_card_number"];
                        if (documentNoCardID != null)
                        {
                            using (var reader = new System.IO.BinaryReader(documentNoCardID.InputStream))
                            {
                                ur.id_card_number = reader.ReadBytes(documentNoCardID.ContentLength);
                            }
                        }

                        var documentSK = Request.Files["_letter_of_assignment"];
                        if (documentSK != null)
                        {
                            using (var reader = new System.IO.BinaryReader(documentSK.InputStream))
                            {
                                ur.letter_of_assignment = reader.ReadBytes(documentSK.ContentLength);
                            }
                        }

                        var FileImage = Request.Files["_image_user_file"];
                        if (FileImage != null)
                        {
                            using (var reader = new System.IO.BinaryReader(FileImage.InputStream))
                            {
                                // The photo bytes are given to both the login row and the new user
                                // row.
                                var imageBytes = reader.ReadBytes(FileImage.ContentLength);
                                ur.image_user = imageBytes;
                                uu.image_user = imageBytes;
                            }
                        }

                        db.t_mst_user.Add(uu);

                        try
                        {
                            // One save writes the new user row and the file fields changed on the
                            // login row; a failure is rethrown, so no email is sent.
                            await db.SaveChangesAsync();
                        }
                        catch (Exception)
                        {
                            throw;
                        }
                    }
                }

                #region send email to the new user

                // The confirmation token is made for the id of the new login, and the link is
                // built as an absolute URL with the current request's scheme so it works when
                // opened from a mail client.
                var codee = await UserManager.GenerateEmailConfirmationTokenAsync(user.Id);

                var get = codee;
                var linkForConfirmEmail = Url.Action("FirstLogin", "Account",
                    new { userId = user.Id, code = get }, Request.Url.Scheme);

                // The sender address and the base path for the logo image both come from the
                // application settings.
                string senderMail = ConfigurationManager.AppSettings["SenderEmail"].ToString();

                string imgPath = ConfigurationManager.AppSettings["ImagePath"].ToString();

                string subj = "";
                string content = "";
                // The body is built as a nested HTML table; every value taken from the form is
                // HTML-encoded before it is placed in the markup.
                content = "<table width='100%' cellpadding='0' cellspacing='0'>" +
                        "<tr style='background-color:#3366FF'>" +
                    	    "<td rowspan='2' width='20%' align='center'><img src='" + imgPath + "/Images/logo2.png' class='display-image' style='width:100px; padding: 10px;'></td>" +
	                    "</tr>" +
                        "<tr style='background-color:#3366FF; color:#FFFFFF;'>" +
                    	    "<td style='text-align:center; text-transform:uppercase; font-weight:bolder; word-spacing:5px;'>" +
        	                    "KEMENTERIAN PERHUBUNGAN<br/><br>DIREKTORAT JENDERAL PERHUBUNGAN UDARA<br/><br>DIREKTORAT KELAIKUDARAAN DAN PENGOPERASIAN PESAWAT UDARA<br/><br>PERIZINAN LISENSI ONLINE" +
		                    "</td>" +
	                    "</tr>" +
                        "<tr>" +
                    	    "<td>&nbsp;</td>" +
                    	    "<td>&nbsp;</td>" +
	                    "</tr>" +
                        "<tr>" +
                    	    "<td colspan='2'><b>Halo " + HttpUtility.HtmlEncode(model.full_name) + ",</b><br/><br/>Anda telah berhasil melakukan registrasi Perijinan Online sebagai perwakilan organisasi dengan data berikut : <br/></td>" +
	                    "</tr>" +
                        "<tr>" +
                    	    "<td colspan='2'>" +
                                "<table cellpadding='0' cellspacing='0'>" +
                                    "<tr>" +
                		                "<td><b>Username</b></td>" +
                                        "<td style='width:25px; text-align:center'><b>:</b></td>" +
                                        "<td><b>" + HttpUtility.HtmlEncode(model.username) + "</b></td>" +
                                     "</tr>" +
                                     "<tr>" +
                		                "<td><b>Password</b></td>" +
                                        "<td style='width:25px; text-align:center'><b>:</b></td>" +
                                        "<td><b>" + HttpUtility.HtmlEncode(model.password) + "</b></td>" +
                                     "</tr>" +
                                     "<tr>" +
            		                    "<td colspan='3'>&nbsp;</td>" +
                                     "</tr>" +
                                "</table>" +
	                        "</td>" +
	                    "</tr>" +
                        "<tr>" +
                    	    "<td colspan='2'>" +
        	                    "<p>Selanjutnya Anda diwajibkan melakukan aktivasi dengan cara mengklik  <a href='" + linkForConfirmEmail + "'>link ini</a></p>" +
                            "</td>" +
	                    "</tr></table>";

                // The shared contact footer is appended before the mail is sent to the address
                // entered for the new user.
                content = content + MstEmailDAL.FooterContact();
                ServiceInterface.SendEmail2(senderMail, model.email, "", "Confirm Code", content);

                #endregion

                // After a successful creation the administrator is sent back to the user approval
                // list.
                return RedirectToAction("ListUserApproval", "Account");
            }
            // This is reached only when identity creation fails; the errors are passed to
            // AddErrors and the form is shown again.
            AddErrors(result);
            return View("AddUser", model);
        }
    }
}
