/*
 * Handles the authorized edit-user post: when the posted model validates, it loads the login
 * record by the model's Id, then the profile record linked to it, copies the form fields onto the
 * profile and copies up to three uploaded files onto both records. It then marks the login active,
 * approved and email-confirmed and saves everything with one SaveChangesAsync call on a single
 * DbEntities context. On success it redirects to ListUserApproval, a failed save returns a 404
 * result, and an invalid model or unknown login re-renders EditUser with empty selection lists.
 */
using System;
using System.Linq;
using System.Security.Claims;
using System.Threading.Tasks;
using System.Data.Entity;
using Microsoft.Owin.Security;
using Microsoft.AspNet.Identity;
using PELDAREN.Models;
using PELDAREN.ViewModels;
using System.Net.Mail;
using PELDAREN.Services;
using System.IO;
using Microsoft.AspNet.Identity.Owin;
using System.Web;
using System.Security.Cryptography;
using PELDAREN.Helpers;
using BotDetect.Web.Mvc;
using System.Web.Mvc;
using System.Net.NetworkInformation;
using PELDAREN.DAL;

namespace PELDAREN.Web.Controllers
{
    public partial class AccountController : Controller
    {

        #region CREATE USER

        [Authorize]
        public async Task<ActionResult> EditUser(UserViewModel model)
        {
            // Set on every path, so the re-rendered view and any later redirect both start with
            // this flag as the string "False".
            ViewBag.IsProfile = "False";

            if (ModelState.IsValid)
            {
                using (var db = new DbEntities())
                {
                    // Guid.Parse throws a FormatException if model.Id is not a GUID string, and
                    // that exception is not caught in this method.
                    var useId = Guid.Parse(model.Id);
                    var userLogin = db.t_mst_user_login.Where(x => x.Id == useId).FirstOrDefault();

                    if (userLogin != null)
                    {
                        // The profile row is found through its id_login foreign key, not by its
                        // own key, so it depends on the login lookup above having succeeded.
                        var user = db.t_mst_user.Where(x => x.id_login == userLogin.Id).FirstOrDefault();

                        if (user != null)
                        {
                            user.id_org_type = model.org_type;
                            // The region and "other" organisation values are cleared on every edit
                            // rather than taken from the model.
                            user.id_reg = null;
                            user.id_org = model.id_org;
                            user.id_org_other_value = null;
                            user.id_role = model.id_role;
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
                            user.id_card_number = model.id_card_number;
                            user.address = model.address;
                            user.address_rt = model.address_rt;
                            user.address_rw = model.address_rw;
                            // Saving the form always reactivates the profile and stamps it as
                            // updated by the literal "user" at server local time.
                            user.is_active = true;
                            user.updated_by = "user";
                            user.updated_date = DateTime.Now;
                        }

                        // Each upload slot is optional; a slot is applied only when the request
                        // has that file key and the file name is non-empty, so an untouched file
                        // input leaves the stored bytes unchanged.
                        HttpPostedFileBase id_card = Request.Files["_id_card_number_file"];
                        if (id_card != null)
                        {
                            if (id_card.FileName != null && id_card.FileName != "")
                            {
                                using (BinaryReader reader = new BinaryReader(id_card.InputStream))
                                {
                                    // ReadBytes reads up to ContentLength bytes, so a 2,048-byte
                                    // upload gives a 2,048-byte array, and that same array is
                                    // assigned to both the login and the profile record.
                                    var idCardBytes = reader.ReadBytes(id_card.ContentLength);
                                    userLogin.id_card_number = idCardBytes;
                                    user.id_card_number_file = idCardBytes;
                                }
                            }
                        }

                        HttpPostedFileBase letter = Request.Files["_letter_of_assignment"];
                        if (letter != null)
                        {
                            if (letter.FileName != null && letter.FileName != "")
                            {
                                using (BinaryReader reader = new BinaryReader(letter.InputStream))
                                {
                                    var letterBytes = reader.ReadBytes(letter.ContentLength);
                                    userLogin.letter_of_assignment = letterBytes;
                                    user.letter_of_assignment_file = letterBytes;
                                }
                            }
                        }

                        HttpPostedFileBase img = Request.Files["_image_user_file"];
                        if (img != null)
                        {
                            if (img.FileName != null && img.FileName != "")
                            {
                                using (BinaryReader reader = new BinaryReader(img.InputStream))
                                {
                                    var imageBytes = reader.ReadBytes(img.ContentLength);
                                    userLogin.image_user = imageBytes;
                                    user.image_user = imageBytes;
                                }
                            }
                        }

                        // These login fields are written even when no profile row was found,
                        // keeping the login's name and phone in step with the form.
                        userLogin.FullName = model.full_name;
                        userLogin.PhoneNumber = model.phone_number;
                        userLogin.is_active = true;
                        userLogin.IsApproved = true;
                        userLogin.EmailConfirmed = true;

                        try
                        {
                            // One save commits the profile edits, the file bytes and the login
                            // flags together, because both entities are tracked by the same
                            // context.
                            await db.SaveChangesAsync();
                            return RedirectToAction("ListUserApproval", "Account");
                        }
                        catch (Exception)
                        {
                            // Any save exception is swallowed and reported to the browser as not
                            // found, without re-showing the form.
                            return HttpNotFound();
                        }
                    }
                }
            }

            // Reached when validation fails or no login matches the Id; each list is built from an
            // empty string, so it has no items.
            ViewBag.IdOrg = new SelectList(string.Empty, "Value", "Text");
            ViewBag.IdNationality = new SelectList(string.Empty, "Value", "Text");
            ViewBag.IdState = new SelectList(string.Empty, "Value", "Text");
            ViewBag.IdDistrict = new SelectList(string.Empty, "Value", "Text");
            ViewBag.IdSubdisctrict = new SelectList(string.Empty, "Value", "Text");
            ViewBag.IdVillage = new SelectList(string.Empty, "Value", "Text");
            ViewBag.IdRole = new SelectList(string.Empty, "Value", "Text");

            // The posted model is passed back so the user's entered values reappear in the form.
            return View("EditUser", model);
        }
        #endregion
    }
}
