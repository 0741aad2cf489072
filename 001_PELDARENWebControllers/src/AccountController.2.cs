using System;
using System.Data.Entity.Validation;
using System.Linq;
using System.Threading.Tasks;
using System.Web;
using System.Web.Mvc;
using Microsoft.AspNet.Identity;
using Microsoft.AspNet.Identity.Owin;
using Microsoft.Owin.Security;
using PELDAREN.Models;
using PELDAREN.ViewModels;
using PELDAREN.Web.Common.Filter;
using PELDAREN.Services.Interface;
using PELDAREN.Services;
using PELDAREN.DAL;

namespace PELDAREN.Web.Controllers
{
    [Authorize]
    public class AccountController : Controller
    {
        // GET: /Account/AddInternal
        public async Task<ActionResult> AddInternal()
        {
            ViewBag.IdOrg = new SelectList(string.Empty, "Value", "Text");

            var model = new UserInternalViewModel();
            model.org_type = "ORG04";

            ViewBag.IdOrg = new SelectList(await MstOrganizationDAL.GetDataByType(model.org_type), "id_lookup", "lookup_value");
            ViewBag.IdApprovalGroup = new SelectList(await UserManagementDAL.GetAllApprovalGroupAsync(), "id_lookup", "lookup_value");
            ViewBag.IdGender = await ApplicantManageDAL.GetLookupByGroupAsync("gender");
            ViewBag.IdRole = new SelectList(await ApplicantManageDAL.GetAllRoleInternalAsync(), "Id", "description");
            ViewBag.DocUploadFileSize = MstParameterDAL.GetDataById("MAX_FILE_UPLOAD_SIZE").param_value;

            return View("AddInternal", model);
        }

        // POST: /Account/AddInternal
        [HttpPost]
        public async Task<ActionResult> AddInternal(UserInternalViewModel model, string command)
        {
            if (command == "simpan")
            {
                string autogenerateUsername = MstUserLoginDAL.GetMaxId().ToString();
                if (autogenerateUsername == null)
                {
                    autogenerateUsername = AppParameter.UserNamePrefix.Internal;
                }

                if (ModelState.IsValid)
                {
                    //Jabatan
                    int idRole = Convert.ToInt32(Request.Form["IdRole"]);
                    //Golongan
                    int idApprovalGroup = Convert.ToInt32(Request.Form["IdApprovalGroup"]);

                    var user = new MstUser
                    {
                        UserName = autogenerateUsername,
                        Email = model.Email,
                        PhoneNumber = model.Telephone
                    };

                    var username = autogenerateUsername;
                    MstUser mstUser = new MstUser();
                    mstUser.UserName = autogenerateUsername;
                    mstUser.Email = model.Email;
                    mstUser.PhoneNumber = model.Telephone;
                    IdentityResult result = await Services.UserManagementServices.Create(mstUser, model.Password);

                    if (result.Succeeded)
                    {
                        //Insert to t_mst_user
                        var dbModel = new DbEntities();
                        var userLogin = dbModel.t_mst_user_login.Where(x => x.username.Equals(username)).SingleOrDefault();
                        var t_mst_user = new t_mst_user()
                        {
                            id_user_login = userLogin.id_user_login,
                            email = model.Email,
                            fullname = model.NamaLengkap,
                            nip = model.Nip,
                            id_gender = model.IdGender,
                            address = model.Alamat,
                            id_city = model.IdKota,
                            postal_code = model.KodePos,
                            telephone = model.Telephone,
                            id_org = model.IdOrg,
                            is_active = true,
                            _partition = AppParameter.SystemUserType.Internal,
                            created_by = AppParameter.SystemUser.Admin,
                            created_date = DateTime.Now
                        };

                        // Filter File
                        HttpPostedFileBase photo = Request.Files["DocPhoto"];
                        if (photo != null && photo.ContentLength > 0)
                        {
                            int docUploadFileSize = Convert.ToInt32(MstParameterDAL.GetDataById("MAX_FILE_UPLOAD_SIZE").param_value) * 1024 * 1024;
                            if (photo.ContentLength < docUploadFileSize)
                            {
                                //Convert Image to ByteArray
                                System.Drawing.Image objimage = System.Drawing.Image.FromStream(photo.InputStream);
                                byte[] imageData;
                                using (var ms = new System.IO.MemoryStream())
                                {
                                    objimage.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                                    imageData = ms.ToArray();
                                }
                                //simpan ke object t_mst_user
                                t_mst_user.photo = imageData;
                            }
                            else
                            {
                                ModelState.AddModelError("ErrorMsg", "Ukuran gambar tidak boleh lebih dari 2 MB");
                                //Jabatan
                                ViewBag.IdRole = new SelectList(await Services.APP.ApplicantManageServices.GetAllRoleInternalAsync(), "Id", "description");
                                //Golongan
                                ViewBag.IdApprovalGroup = new SelectList(await Services.UserManagementServices.GetAllApprovalGroupAsync(), "id_lookup", "lookup_value");
                                //Organization
                                ViewBag.IdOrg = new SelectList(await Services.Helpers.SelectListHelper.GetOrganizationByType(model.org_type), "id_lookup", "lookup_value");
                                //Gender
                                ViewBag.IdGender = new SelectList(await Services.Helpers.SelectListHelper.GetLookupByGroup(AppParameter.LookUpType.Gender), "id_lookup", "lookup_value");

                                ViewBag.DocUploadFileSize = MstParameterDAL.GetDataById("MAX_FILE_UPLOAD_SIZE").param_value;
                                return View("AddInternal", model);
                            }
                        }

                        _t_mst_user tmstUser = new _t_mst_user();
                        tmstUser.Auth_User(dbModel, t_mst_user);

                        //Insert to t_mst_approval
                        t_mst_approval_group_member mstApprovalGroupMember = new t_mst_approval_group_member();
                        mstApprovalGroupMember.Auth_ApprovalGroup(dbModel, userLogin.id_user_login, idApprovalGroup);

                        //set to internal role
                        MstUserRoleDAL mstUserRoleDAL = new MstUserRoleDAL();
                        await mstUserRoleDAL.DeleteByUserLoginIdAsync(userLogin.id_user_login);

                        if (idRole == AppParameter.RoleType.UserRegistrationAdmin || idRole == AppParameter.RoleType.UserRegistrationRO)
                        {
                            await mstUserRoleDAL.AddAsync(userLogin.id_user_login, AppParameter.RoleType.UserRegistrationAdmin, AppParameter.SystemUser.DefaultUserId);
                        }
                        if (idRole == AppParameter.RoleType.UserRegistrationOwner || idRole == AppParameter.RoleType.UserRegistrationRO)
                        {
                            await mstUserRoleDAL.AddAsync(userLogin.id_user_login, AppParameter.RoleType.UserRegistrationOwner, AppParameter.SystemUser.DefaultUserId);
                        }
                        if (idRole == AppParameter.RoleType.VerificationKasubid || idRole == AppParameter.RoleType.VerificationRO)
                        {
                            await mstUserRoleDAL.AddAsync(userLogin.id_user_login, AppParameter.RoleType.VerificationKasubid, AppParameter.SystemUser.DefaultUserId);
                        }
                        if (idRole == AppParameter.RoleType.VerificationFO || idRole == AppParameter.RoleType.VerificationRO)
                        {
                            await mstUserRoleDAL.AddAsync(userLogin.id_user_login, AppParameter.RoleType.VerificationFO, AppParameter.SystemUser.DefaultUserId);
                        }
                        if (idRole == AppParameter.RoleType.ReportingRO)
                        {
                            await mstUserRoleDAL.AddAsync(userLogin.id_user_login, AppParameter.RoleType.ReportingRO, AppParameter.SystemUser.DefaultUserId);
                        }
                        if (idRole == AppParameter.RoleType.VerificationKadit)
                        {
                            await mstUserRoleDAL.AddAsync(userLogin.id_user_login, AppParameter.RoleType.VerificationKadit, AppParameter.SystemUser.DefaultUserId);
                        }

                        await dbModel.SaveChangesAsync();

                        EmailService service = new EmailService();

                        var confirmEmail = await Services.Common.EmailFormService.GetRegisterConfirmSuccess(autogenerateUsername);
                        service.SendEmailAsync(confirmEmail.Subject, confirmEmail.Body, confirmEmail.Destination);

                        dbModel.Dispose();
                        return RedirectToAction("index", "ManajemenUser", new { announce = "add_success" });
                    }

                    TempData["Error"] = "Anda gagal menambahkan user, karena alamat Email sudah terdaftar.";

                }
            }

            //Jabatan
            ViewBag.IdRole = new SelectList(await Services.APP.ApplicantManageServices.GetAllRoleInternalAsync(), "Id", "description");
            //Golongan
            ViewBag.IdApprovalGroup = new SelectList(await Services.UserManagementServices.GetAllApprovalGroupAsync(), "id_lookup", "lookup_value");
            //Organization
            ViewBag.IdOrg = new SelectList(await Services.Helpers.SelectListHelper.GetOrganizationByType(model.org_type), "id_lookup", "lookup_value");
            //Gender
            ViewBag.IdGender = new SelectList(await Services.Helpers.SelectListHelper.GetLookupByGroup(AppParameter.LookUpType.Gender), "id_lookup", "lookup_value");

            ViewBag.DocUploadFileSize = MstParameterDAL.GetDataById("MAX_FILE_UPLOAD_SIZE").param_value;
            return View("AddInternal", model);
        }
    }
}
