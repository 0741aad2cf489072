/*
 * Handles the posted form that completes a registration. When the model validates, it finds the
 * login row by the posted email and requires that it belongs to the signed-in user. It then
 * creates or updates the matching profile row, copies any uploaded files onto both rows, marks the
 * login as unapproved and saves. Next it emails every active administrator whose role has is_sa
 * set, and redirects to the success page. When validation fails, it rebuilds the dropdown lists
 * from the posted selections and shows the form again.
 */
using PELDAREN.DAL;
using PELDAREN.Models;
using PELDAREN.Services;
using PELDAREN.ViewModels;
using Microsoft.Owin.Security;
using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Web;
using System.Web.Mvc;
using System.Web.Security;

namespace PELDAREN.Web.Controllers
{
    public partial class AccountController : Controller
    {
        [HttpPost]
        [AllowAnonymous]
        public async Task<ActionResult> CompleteRegister(UserViewModel model)
        {
            // Each cascading dropdown starts with an empty list so the view never gets a null one.
            // On the failure path below, only the levels whose parent value was posted are
            // replaced.
            ViewBag.IdOrg = new SelectList(string.Empty, "Value", "Text");
            ViewBag.IdNationality = new SelectList(string.Empty, "Value", "Text");
            ViewBag.IdState = new SelectList(string.Empty, "Value", "Text");
            ViewBag.IdDistrict = new SelectList(string.Empty, "Value", "Text");
            ViewBag.IdSubdisctrict = new SelectList(string.Empty, "Value", "Text");
            ViewBag.IdVillage = new SelectList(string.Empty, "Value", "Text");

            if (ModelState.IsValid)
            {
                using (var dbContext = new DbEntities())
                {
                    bool isNewUser = false;
                    // The login row is chosen by the posted email, not by the signed-in name.
                    // FirstOrDefault takes the first match, and a null result skips the whole save
                    // block.
                    var userLogin = dbContext.t_mst_user_login.Where(x => x.Email.Equals(model.email)).FirstOrDefault();
                    if (userLogin != null)
                    {
                        var user = dbContext.t_mst_user.Where(x => x.id_login == userLogin.Id).FirstOrDefault();
                        // The row found by email must belong to the current user. A request for
                        // another account's email gets 403 before any change is made.
                        if (userLogin.UserName != User.Identity.Name)
                            return new HttpStatusCodeResult(System.Net.HttpStatusCode.Forbidden);
                        if (user == null)
                        {
                            // The flag records that the new entity must be added to the set,
                            // because the context does not track a newly built object until Add is
                            // called.
                            isNewUser = true;
                            // The key is a new GUID string in upper case, such as
                            // 3F2504E0-4F89-11D3-9A0C-0305E82C3301. The creation fields are set
                            // only here, so a later resubmission leaves them as they are.
                            user = new t_mst_user
                            {
                                id_user = Guid.NewGuid().ToString().ToUpper(),
                                id_login = userLogin.Id,
                                is_active = true,
                                created_by = "user",
                                created_date = DateTime.Now
                            };
                        }

						// Every profile field is overwritten from the form on each submission,
						// whether the row is new or existing. id_reg, id_org_other_value and
						// id_role are set to null, so a user who submits again loses any role
						// already assigned.
						user.id_org_type	= model.org_type;
						user.id_reg			= null;
						user.id_org			= model.id_org;
						user.id_org_other_value	= null;
						user.id_role		= null;
						user.fullname			= model.full_name;
						user.id_gender			= model.id_gender;
						user.place_of_birth			= model.place_of_birth;
						user.date_of_birth			= model.date_of_birth;
						user.employee_number 	= model.employee_number;
						user.id_nationality		= model.id_nationality;
						user.id_state			= model.id_state;
						user.id_district		= model.id_district;
						user.id_subdist			= model.id_subdist;
						user.id_village			= model.id_village;
						user.npwp_number		= model.npwp_number;
						user.phone_number		= model.phone_number;
						user.mobile_number		= model.mobile_number;
						user.fax_number			= model.fax_number;
						user.extension_number	= model.extension_number;
						user.pos_code			= model.pos_code;
						user.email_address		= model.email;
						user.id_card_number		= model.id_card_number;
						user.address 			= model.address;
						user.address_rt 		= model.address_rt;
						user.address_rw 		= model.address_rw;
						user.updated_by			= "user";
						user.updated_date		= DateTime.Now;

                        //add updated file for user table
                        HttpPostedFileBase file_id_card_number = Request.Files["_id_card_number_file"];
                        // Each upload is optional. A missing part, or one with an empty file name,
                        // leaves the stored bytes as they were. The same byte array is written to
                        // the login row and to the profile row.
                        if (file_id_card_number != null)
                        {
                            if (file_id_card_number.FileName != null && file_id_card_number.FileName != "")
                            {
                                using (BinaryReader reader = new BinaryReader(file_id_card_number.InputStream))
                                {
                                    // ContentLength bytes are read from the upload stream. The
                                    // reader disposes the stream when the using block ends.
                                    var fileBytes = reader.ReadBytes(file_id_card_number.ContentLength);
                                    userLogin.id_card_number = fileBytes;
                                    user.id_card_number_file = fileBytes;
                                }
                            }
                        }

                        // The letter upload follows the same pattern and fills the letter columns
                        // on both rows.
                        HttpPostedFileBase file_letter_of_assignment = Request.Files["_letter_of_assignment"];
                        if (file_letter_of_assignment != null)
                        {
                            if (file_letter_of_assignment.FileName != null && file_letter_of_assignment.FileName != "")
                            {
                                using (BinaryReader reader = new BinaryReader(file_letter_of_assignment.InputStream))
                                {
                                    var fileBytes = reader.ReadBytes(file_letter_of_assignment.ContentLength);
                                    userLogin.letter_of_assignment = fileBytes;
                                    user.letter_of_assignment_file = fileBytes;
                                }
                            }
                        }

                        // The image upload follows the same pattern and fills image_user on both
                        // rows.
                        HttpPostedFileBase file_image_user = Request.Files["_image_user_file"];
                        if (file_image_user != null)
                        {
                            if (file_image_user.FileName != null && file_image_user.FileName != "")
                            {
                                using (BinaryReader reader = new BinaryReader(file_image_user.InputStream))
                                {
                                    var fileBytes = reader.ReadBytes(file_image_user.ContentLength);
                                    userLogin.image_user = fileBytes;
                                    user.image_user = fileBytes;
                                }
                            }
                        }

                        userLogin.PhoneNumber = model.phone_number;
                        // Clearing IsApproved puts the account back into the pending state on
                        // every completion, including a repeat one.
                        userLogin.IsApproved = false;

                        if (isNewUser)
                            dbContext.t_mst_user.Add(user);

                        // A single save stores the login changes and the profile insert or update
                        // together.
                        await dbContext.SaveChangesAsync();
                    }
                }

                // A separate context is used for the administrator lookup. This block runs
                // whenever the model is valid, even if no login matched above.
                using (var db = new DbEntities())
                {
                    // The inner join drops users whose id_role is null. Only active users whose
                    // role has is_sa set to true are selected. If an address appears on several
                    // such users, it receives one email per user.
                    var userAdmin = (from a in db.t_mst_user
                                     join b in db.t_mst_role on a.id_role equals b.Id
                                     where b.is_sa == true && a.is_active == true
                                     select a.email_address).ToList();

                    // Passing the request's scheme makes Url.Action return an absolute link, which
                    // works when opened from a mail client.
                    var callbackUrl = Url.Action("Login", "Account", null, Request.Url.Scheme);
                    var senderEmail = ConfigurationManager.AppSettings["SenderEmail"].ToString();
                    var imagePath = ConfigurationManager.AppSettings["ImagePath"].ToString();
                    // The HTML body is built once and reused for every recipient. The new user's
                    // full name and the login link are inserted into it, and the shared contact
                    // footer is appended at the end.
                    var message = @"<table width='100%' cellpadding='0' cellspacing='0'>
                        <tr style='background-color:#3366FF'>
    	                    <td rowspan='2' width='20%' align='center'><img src='" + imagePath + @"/Images/logo2.png' class='display-image' style='width:100px; padding: 10px;'></td>
	                    </tr>
                        <tr style='background-color:#3366FF; color:#FFFFFF;'>
    	                    <td style='text-align:center; text-transform:uppercase; font-weight:bolder; word-spacing:5px;'>
        	                    FABRIKAM MINISTRY<br/><br>FABRIKAM AUTHORITY<br/><br>FABRIKAM OFFICE<br/><br>PERIZINAN LISENSI ONLINE
		                    </td>
	                    </tr>
                        <tr>
    	                    <td>&nbsp;</td>
    	                    <td>&nbsp;</td>
	                    </tr>
                        <tr>
                            <td colspan='2'><b>Dear administrator,</b><br/><br/>There is a new user with the name <b>" + model.full_name + @"</b> which requires approval from you as a system  <br/>
                                <br/>administrator. Please specify the role of the user in accordance with the relevant <br/>
                                <br/>permissions.<br/>
                            </td>
	                    </tr>                        
                        <tr>
    	                    <td colspan='2'>
        	                    <p>Please<a href='" + callbackUrl + "'> click here</a>to\u00A0login</p>" + @"
                            </td>
	                    </tr></table>"
                        + MstEmailDAL.FooterContact();
                    // One message is sent per selected address. An empty list sends nothing, and
                    // the redirect still happens.
                    foreach (var reciverEmail in userAdmin)
                    {
                        Services.ServiceInterface.SendEmail2(senderEmail, reciverEmail, "", "User Approve", message);
                    }
                }
                // After a successful post, the user is redirected so that refreshing the success
                // page does not submit the form again.
                return RedirectToAction("CompleteRegisterSuccess", "Account");
            }

            // This is the invalid-model path. The lists are reloaded so the form shows again with
            // the user's earlier choices.
            ViewBag.OrgType = new SelectList(await ApplicantManageDAL.GetLookupByGroupAsync("organization type"),
               "id_lookup", "lookup_value");
            // The organisation list depends on the posted org_type, so it matches the type the
            // user picked.
            ViewBag.IdOrg = new SelectList(await MstOrganizationDAL.GetDataByType(model.org_type),
           "id_lookup", "lookup_value");
            ViewBag.IdNationality = new SelectList(await ApplicantManageDAL.GetAllCountryAsync(),
           "id_country", "country_name");
            // Each level loads only when its parent was posted. For example, with a nationality
            // and a state posted but no district, the state and district lists are filled, while
            // subdistrict and village keep the empty lists set at the top.
            if (model.id_nationality != null)
                ViewBag.IdState = new SelectList(await ApplicantManageDAL.GetAllStateByCountryIdAsync(model.id_nationality),
               "id_state", "state_name");
            if (model.id_state != null)
                ViewBag.IdDistrict = new SelectList(await ApplicantManageDAL.GetAllDistricByStateIdAsync(model.id_state),
               "id_district", "district_name");
            if (model.id_district != null)
                ViewBag.IdSubdisctrict = new SelectList(await ApplicantManageDAL.GetAllSubDistricByDistricIdAsync(model.id_district),
               "id_subdist", "subdist_name");
            if (model.id_subdist != null)
                ViewBag.IdVillage = new SelectList(await ApplicantManageDAL.GetAllVillageBySubdiscIdAsync(model.id_subdist),
               "id_village", "village_name");
            // The gender list is stored as the raw lookup collection, not wrapped in a SelectList
            // like the other lists.
            ViewBag.IdGender = await ApplicantManageDAL.GetLookupByGroupAsync("gender");

            return View("CompleteRegister", model);
        }

        // GET: /Account/CompleteRegisterSuccess
        [AllowAnonymous]
        public ActionResult CompleteRegisterSuccess()
        {
            // This plain confirmation view is reached by the redirect after a successful post.
            return View();
        }
    }
}
