/*
 * Handles sign-in, sign-out, password changes and user administration for the Account controller.
 * Login checks credentials against the Siac login service and the local identity store. It
 * prepares a first-time account with claims. It signs in through the OWIN sign-in manager and
 * writes a t_trx_login row that LogOut later closes. isValidUsername loads the caller's user
 * record and copies org, role, app code and SA flag into Session, and FirstLogin later reads that
 * app code. The remaining actions build, update, list and delete user profiles from
 * t_mst_user_login and t_mst_user. Access is mostly gated by the current record's is_sa flag or by
 * role membership.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Claims;
using System.Threading.Tasks;
using System.Web;
using System.Web.Mvc;
using Microsoft.AspNet.Identity;
using Microsoft.AspNet.Identity.Owin;
using Microsoft.Owin.Security;
using ApplicationUser = PELDAREN.ViewModels.MstUser;
using PELDAREN.ViewModels;
using System.Net;
using PELDAREN.Models;
using System.Web.Security;
using BotDetect.Web.UI.Mvc;
using PELDAREN.DAL;
using PELDAREN.Helpers;
using PELDAREN.Services;

namespace PELDAREN.Web.Controllers
{
    [Authorize]
    public partial class AccountController : Controller
    {
        private const string XsrfKey = "XsrfId";

        public AccountController()
        {
        }

        /// <summary>
        /// Managers passed here take precedence over the OWIN context instances, and they are the
        /// only ones Dispose releases.
        /// </summary>
        public AccountController(AppUserManager userManager, ApplicationSignInManager signInManager)
        {
            UserManager = userManager;
            SignInManager = signInManager;
        }

        

        private ApplicationSignInManager _signInManager;
        private AppUserManager _userManager;

        public ApplicationSignInManager SignInManager
        {
            get
            {
                // Without a constructor-supplied manager, each read fetches the per-request
                // instance from the OWIN context. That instance is not stored in the backing
                // field.
                return _signInManager ?? HttpContext.GetOwinContext().Get<ApplicationSignInManager>();
            }
            private set 
            { 
                _signInManager = value; 
            }
        }

        public AppUserManager UserManager
        {
            get
            {
                // Same fallback as SignInManager: the OWIN context's user manager is used whenever
                // none was passed to the constructor.
                return _userManager ?? HttpContext.GetOwinContext().GetUserManager<AppUserManager>();
            }
            private set
            {
                _userManager = value;
            }
        }

        /// <summary>
        /// Only managers held in the backing fields are disposed, which means only those passed to
        /// the constructor. Instances fetched from the OWIN context are left for the context to
        /// release.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (_userManager != null)
                {
                    _userManager.Dispose();
                    _userManager = null;
                }

                if (_signInManager != null)
                {
                    _signInManager.Dispose();
                    _signInManager = null;
                }
            }

            base.Dispose(disposing);
        }

        /// <summary>Signs the request's user in and out of the sign-in cookie.</summary>
        private IAuthenticationManager AuthenticationManager
        {
            get { return HttpContext.GetOwinContext().Authentication; }
        }

        /// <summary>
        /// Each identity error becomes a model-level error with an empty key, so it shows in the
        /// validation summary rather than under a field.
        /// </summary>
        private void AddErrors(IdentityResult result)
        {
            foreach (var error in result.Errors)
                ModelState.AddModelError("", error);
        }

        //
        // GET: /Account/FirstLogin
        [AllowAnonymous]
        public ActionResult FirstLogin(string returnUrl)
        {
            // The GET always shows the confirmation message. ReviseLogin shows the same view
            // without it.
            ViewBag.Message = "Confirm Email Success";
            ViewBag.ReturnUrl = returnUrl;
            return View();
        }

        [AllowAnonymous]
        public ActionResult ReviseLogin(string returnUrl)
        {
            ViewBag.ReturnUrl = returnUrl;
            // Reuses the FirstLogin view and carries the return URL, but sets no message.
            return View("FirstLogin");
        }

        //
        // POST: /Account/FirstLogin
        [HttpPost]
        [AllowAnonymous]
        [ValidateAntiForgeryToken]
        [CaptchaValidation("CaptchaCode", "RegistrationCaptcha", "Incorrect CAPTCHA Code!")]
        public async Task<ActionResult> FirstLogin(FirstLoginViewModel model, string returnUrl)
        {
            // The captcha attribute runs before this method. A wrong code leaves ModelState
            // invalid and ends in the generic error branch below.
            if (ModelState.IsValid)
            {
                // The password is checked against the account found by email before sign-in, so a
                // wrong password gets the NRP/Username message without a sign-in attempt. Lockout
                // is disabled for the sign-in that follows.
                if (await UserManager.CheckPasswordAsync(UserManager.FindByEmail(model.Email), model.Password))
                {
                    switch (await SignInManager.PasswordSignInAsync(model.Email, model.Password, model.RememberMe, shouldLockout: false))
                    {
                        case SignInStatus.Success:
                            // Session appCode is set by isValidUsername during Login. When it is
                            // "UP" and the selected role is not "U", the user who just signed in
                            // is signed out again and shown an error.
                            if ("UP".Equals(Session["appCode"]) && model.SelectedRoleId != "U") //force pelaksana UP jk mendaftar di aplikasi lain
                            {
                                SignInManager.AuthenticationManager.SignOut();
                                ModelState.AddModelError("", "Login permitted only for operator.");
                            }
                            else
                            {
                                // The chosen period is kept in Session for later pages. A user
                                // still on the default password from Settings is sent to
                                // ChangePassword instead of MyProfile.
                                Session["Period"] = model.Period;
                                if (model.Password == Settings.AppDefaultPasswordUser)
                                    return RedirectToAction("ChangePassword", "Account");
                                
                                return RedirectToAction("MyProfile", "Account");
                            }
                            // Reached only after the forced sign-out above; the form is shown
                            // again with that error.
                            break;
                        case SignInStatus.LockedOut:
                            return RedirectToAction("Lockout", "Account");
                        case SignInStatus.RequiresVerification:
                            // Two-factor accounts go to SendCode, carrying the return URL and the
                            // remember-me choice.
                            return RedirectToAction("SendCode", "Account", new { returnUrl = returnUrl, RememberMe = model.RememberMe });
                        case SignInStatus.Failure:
                        default:
                            ModelState.AddModelError("", "Invalid login attempt.");
                            break;
                    }
                }
                else
                    ModelState.AddModelError("", "Invalid NRP/Username or password");
            }
            else
            {
                // An invalid model, including a failed captcha, gets this message.
                ModelState.AddModelError("", "Invalid NRP/Username or password!!");
            }

            return View(model);
        }

        //
        // GET: /Account/ChangePassword
        public ActionResult ChangePassword()
        {
            return View();
        }

        //
        // POST: /Account/ChangePassword
        [HttpPost]
        [ValidateAntiForgeryToken]
        public async Task<ActionResult> ChangePassword(ChangePasswordViewModel model)
        {
            if (!ModelState.IsValid)
                return View(model);

            // The account is looked up by the signed-in name. ChangePasswordAsync checks the old
            // password itself and reports a mismatch in result.Errors.
            var user = await UserManager.FindByNameAsync(User.Identity.Name);
            var result = await UserManager.ChangePasswordAsync(user.Id, model.OldPassword, model.NewPassword);
            if (result.Succeeded)
                return RedirectToAction("MyProfile", "Account");

            // Identity errors are shown in the summary and the form is displayed again.
            AddErrors(result);
            return View(model);
        }

        //
        // GET: /Account/Login
        [AllowAnonymous]
        public ActionResult Login(string returnUrl)
        {
            // The return URL is only passed to the view; the POST does not use it for its
            // redirects.
            ViewBag.ReturnUrl = returnUrl;
            return View();
        }

        //
        // POST: /Account/Login
        [HttpPost]
        [AllowAnonymous]
        [ValidateAntiForgeryToken]
        [CaptchaValidation("CaptchaCode", "RegistrationCaptcha", "Incorrect CAPTCHA Code!")]
        public async Task<ActionResult> Login(LoginViewModel model, string returnUrl)
        {
            if (ModelState.IsValid)
            {
                // The credentials are first checked with the Siac login service. Its task Result
                // is read synchronously here and again below. The authentic flag decides whether
                // an account is prepared and whether the local password check is skipped.
                var isLogInSiac = PELDAREN.DAL.BLL.Implementations.UserManagementBLL.IsExistSiacUserLogin(new PELDAREN.ViewModels.RESTCallViewModels.ModelInput.SiacLogInCRequestBodyModel
                {
                    username = model.UserName,
                    password = model.Password
                });
                if (isLogInSiac.Result.authentic)
                {
                    var user = await UserManager.FindByNameAsync(model.UserName);
                    if (user != null)
                    {
                        var isValidUsernameActive = await this.isValidUsername(model.UserName);
                        // A null result means no current-user record exists for this name. Only
                        // then, for a Siac-authenticated user with a local identity account, is
                        // the account prepared with claims and a synced email before the profile
                        // update.
                        if (isValidUsernameActive == null)
                        {
                            await UserManager.AddClaimAsync(user.Id, new Claim("OrgName", "-"));
                            await UserManager.AddClaimAsync(user.Id, new Claim("Org", "-"));
                            await UserManager.AddClaimAsync(user.Id, new Claim("AppCode", model.AppGroupCode));
                            await UserManager.AddClaimAsync(user.Id, new Claim("SA", "false"));
                            // AgID joins the PELDAREN and MPU agency constants with "|", then
                            // appends AppGroupCode after a comma when it is set. With code "X" it
                            // ends in ",X"; with no code the comma is left out.
                            await UserManager.AddClaimAsync(user.Id, new Claim("AgID", Common.SiacAgencies.PELDAREN + "|" + Common.SiacAgencies.MPU +
                                                                                    (!String.IsNullOrEmpty(model.AppGroupCode) ? "," : "") + model.AppGroupCode));


                            model.Id = user.Id;
                            // Only when the form email is empty and Siac returns a null mail is
                            // the email built from the username and a fixed domain suffix. In
                            // every other case model.Email is kept as posted.
                            model.Email = string.IsNullOrEmpty(model.Email) && isLogInSiac.Result.mail == null ? model.UserName + "@directory.example" :
                                            (!string.IsNullOrEmpty(isLogInSiac.Result.mail) ? (isLogInSiac.Result.mail.ToLower() == model.Email?.ToLower() ? model.Email : model.Email) : model.Email);
                            user.Email = model.Email;
                            model.EmailConfirmed = user.EmailConfirmed;

                            // The identity account is saved with the new email, and only a
                            // successful save goes on to update the profile through the report
                            // layer.
                            var result = await UserManager.UpdateAsync(user);
                            if (result.Succeeded)
                            {
                                var resultUpdateUser = PELDAREN.Reports.WebReports.UserManagementWebRpt.Update(model);
                            }
                        }
                    }
                }

                // The second lookup runs after any preparation above, so a just-created record is
                // found. It also refills the org, role, app code and SA session values.
                var isValidUsername = await this.isValidUsername(model.UserName);
                if (isValidUsername != null)
                {
                    // A current-user record without a local identity account adds no error, and
                    // the form is shown again unchanged.
                    var user = await UserManager.FindByNameAsync(model.UserName);
                    // The local password is only checked when Siac did not authenticate the user,
                    // so a Siac-authenticated user is signed in without it.
                    if (user != null && !isLogInSiac.Result.authentic && !await UserManager.CheckPasswordAsync(user, model.Password))
                        ModelState.AddModelError("", "Invalid Username and Password.");
                    else if (user != null)
                    {
                        // The user is signed in first and signed out again if the record is
                        // inactive and not SA. No cookie outlives the failed check.
                        await SignInManager.SignInAsync(user, false, model.RememberMe);
                        if (!isValidUsername.is_active && !isValidUsername.is_sa)
                        {
                            SignInManager.AuthenticationManager.SignOut();
                            ModelState.AddModelError("", "Username tidak aktif. Silahkan menghubungi Super Administrator aplikasi.");
                        }
                        else
                        {
                            // An unconfirmed email sends the user to FirstLogin instead of
                            // finishing the login.
                            if (user.EmailConfirmed == false)
                            {
                                return RedirectToAction("FirstLogin", "Account", new { returnUrl = "", RememberMe = model.RememberMe });
                            }
                            else
                            {
                                // The working period is set to the current year, and Signin writes
                                // the audit row that Signout closes at logout.
                                Session[SessionKey.WorkingPeriod] = DateTime.Now.Year.ToString();
                                Signin(model.UserName);

                                return RedirectToAction("MyProfile", "Account");
                            }
                        }
                    }
                }
                else
                    ModelState.AddModelError("", "User belum terdaftar pada sistem ini");
            }
            else
            {
                // Any invalid model, including a failed captcha, gets this message.
                ModelState.AddModelError("", "Invalid Username and Password.");
            }

            // If we got this far, something failed, redisplay form
            return View(model);
        }

        /// <summary>
        /// Writes one login row for the user name with a new upper-case Guid key and no signout
        /// date. Signout later fills that date. Save errors propagate to the caller.
        /// </summary>
        private void Signin(string userName)
        {
            using (DbEntities db = new DbEntities())
            {
                t_trx_login trxLogin = new t_trx_login()
                {
                    id_login = Guid.NewGuid().ToString().ToUpper(),
                    signin_date = DateTime.Now,
                    created_by = userName,
                    created_date = DateTime.Now
                };

                db.t_trx_login.Add(trxLogin);

                try
                {
                    db.SaveChanges();
                }
                catch (Exception)
                {
                    throw;
                }
            }
        }

        private void Signout(string userName)
        {
            using (DbEntities db = new DbEntities())
            {
                // Every open row for the name is closed with the same time, so one logout ends
                // rows left by earlier sessions too. Nothing is saved when none are open.
                var login = db.t_trx_login.Where(a => a.created_by == userName && a.signout_date == null).ToList();

                if (login.Count > 0)
                {
                    foreach (t_trx_login item in login)
                    {
                        item.signout_date = DateTime.Now;
                    }
                    try
                    {
                        db.SaveChanges();
                    }
                    catch (Exception)
                    {
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Runs synchronously and returns an already completed task. For a found user it also
        /// copies org, role, app group and SA flag into Session, with "-" for nulls. orgName is
        /// filled from id_org as well. A missing user leaves Session unchanged and yields null.
        /// </summary>
        public Task<CurrentUserViewModel> isValidUsername(string username)
        {
            var taskComletion = new TaskCompletionSource<CurrentUserViewModel>();

            PELDAREN.ViewModels.CurrentUserViewModel user = PELDAREN.DAL.UserManagementDAL.GetCurrentUser(username);
            if (user != null)
            {
                Session["orgId"] = user.id_org ?? "-";
                Session["orgName"] = user.id_org ?? "-";
                Session["roleId"] = user.id_role ?? "-";
                Session["appCode"] = user.group_code ?? "-";
                Session["isSA"] = user.is_sa ? "true" : "false";
            }

            taskComletion.SetResult(user);
            return taskComletion.Task;
        }

        /// <summary>
        /// Unlike LogOff, this action also closes the caller's open login rows. It then clears the
        /// application cookie, the Session and forms authentication before returning to Login.
        /// </summary>
        public ActionResult LogOut()
        {
            Signout(User.Identity.Name);

            AuthenticationManager.SignOut(DefaultAuthenticationTypes.ApplicationCookie);
            Session.Clear();
            FormsAuthentication.SignOut();

            return RedirectToAction("Login", "Account");
        }

        //
        // POST: /Account/LogOff
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult LogOff()
        {
            // Same sign-out as LogOut, but only on an anti-forgery-checked POST, and the login
            // rows are left open.
            AuthenticationManager.SignOut(DefaultAuthenticationTypes.ApplicationCookie);
            Session.Clear();
            FormsAuthentication.SignOut();

            return RedirectToAction("Login", "Account");
        }

        [Authorize]
        public async Task<ActionResult> EditProfile(string id)
        {
            UserViewModel user;
            using (DbEntities db = new DbEntities())
            {
                // id must be a Guid string; Guid.Parse throws on any other format.
                var curId = Guid.Parse(id);
                var userLogin = db.t_mst_user_login.Find(curId);
                // Forbidden is only returned when the login exists and belongs to another user,
                // and the caller is not a SuperAdmin.
                if (userLogin != null && !User.IsInRole("SuperAdmin") && userLogin.UserName != User.Identity.Name)
                    return new HttpStatusCodeResult(HttpStatusCode.Forbidden);
                user = new UserViewModel
                {
                    Id = userLogin.Id.ToString(),
                    username = userLogin.UserName,
                    IsActive = userLogin.IsActive.Value,
                };

                // The profile row is optional. Without it only the id, username and active flag
                // are filled, and email stays empty as well.
                var userInternal = db.t_mst_user.FirstOrDefault(x => x.id_login == curId);
                if (userInternal != null)
                {
                    user.email = userLogin.Email;
                    user.full_name = userInternal.fullname;
                    user.Nrp = userInternal.nrp;
                    user.BirthPlace = userInternal.birth_place;
                    user.BirthDate = userInternal.birth_date;
                    user.BirthDateVw = userInternal.birth_date.ToShortDateInaString();
                    user.Gender = userInternal.gender;
                    user.Education = userInternal.education;
                    user.HomeAddress = userInternal.home_address;
                    user.HomeTelp = userInternal.home_telp;
                    user.HomeCity = userInternal.home_city;                    
                    user.OfficeAddress = userInternal.office_address;
                    user.OfficeTelp = userInternal.office_telp;
                    user.Rank = userInternal.rank;
                    user.Position = userInternal.position;
                    user.ProvidersCode = userInternal.providers_code;
                    user.ProvidersName = userInternal.providers_name;
                    user.ReligionName = userInternal.religion;
                    user.MaritalStatusName = userInternal.maritalstatus;
                    user.Religion = userInternal.religion.ArrayToString();
                    user.MaritalStatus = userInternal.maritalstatus.ArrayToString();
                    user.Status = userInternal.status;
                    user.IsDophiodho = userInternal.isDophiDho;
                    user.CorpsCode = userInternal.corps_code;
                    user.StatusCurrent = userInternal.status_ketika_annevklas;
                    user.StatusName = userInternal.status.ArrayToString();
                    user.titleDepan = userInternal.title_depan;
                    user.titleBelakang = userInternal.title_belakang;
                    user.SatkerCode = userInternal.satker_code;
                    user.SatkerName = userInternal.satker_name;
                    user.SatkerParentCode = userInternal.satker_parent_code;
                    user.SatkerParentName = userInternal.satker_parent_name;
                    user.isExternal = userInternal.is_external;
                    user.CorpsCode = userInternal.corps_code;
                    user.Agency = userInternal.agency;

                    user.HomeProvince = userInternal.home_province;
                    user.HomeCounty = userInternal.home_county;
                    user.HomeDorp = userInternal.home_dorp;
                    user.HomeVillage = userInternal.home_village;
                    user.HomeZipCode = userInternal.home_zipcode;

                    user.OfficeProvince = userInternal.office_province;
                    user.OfficeCounty = userInternal.office_county;
                    user.OfficeDorp = userInternal.office_dorp;
                    user.OfficeVillage = userInternal.office_village;
                    user.OfficeZipCode = userInternal.office_zipcode;

                    user.Npwp = userInternal.npwp;
                    user.TglPengangkatan = userInternal.tgl_pengangkatan;
                    user.TglPensiun = userInternal.tgl_pensiun;
                    user.NamaBank = userInternal.nama_bank;
                    user.NoRekBank = userInternal.no_rek_bank;
                }                
            }

            // Each dropdown is built with the user's current value preselected, so the form opens
            // on the stored choices.
            ViewBag.Rank = await CommonViewModel.GetRank().SelectListReferences("SC_RANK", user.Rank);
            ViewBag.Position = await CommonViewModel.GetPosition().SelectListReferences("SC_POSITION", user.Position);
            ViewBag.Education = await CommonViewModel.GetEducation().SelectListReferences("SC_EDUCATION", user.Education);
            ViewBag.Gender = await CommonViewModel.GetGender().SelectListReferences("SC_GENDER", user.Gender);

            // Header texts and a single active breadcrumb for the page; the POST builds the same
            // set when the form is shown again.
            ViewBag.ContentHeader = "Mengubah Profil";
            ViewBag.ContentSubHeader = "Maintain User Interface";
            List<BreadcrumbUiModel> breadcrumbList = new List<BreadcrumbUiModel>();
            breadcrumbList.Add(new BreadcrumbUiModel { link = "", name = "Mengubah Profil", is_active = true });

            ViewBag.Breadcrumb = breadcrumbList;
            return View(user);
        }

        //
        // POST: /Account/EditProfile
        [HttpPost]
        [ValidateAntiForgeryToken]
        [Authorize]
        public async Task<ActionResult> EditProfile(UserViewModel model)
        {
            if (ModelState.IsValid)
            {
                // The caller's own record decides both permission and whether editing is allowed.
                // A caller with no record is sent to Logout.
                var user = PELDAREN.DAL.UserManagementDAL.GetCurrentUser(User.Identity.Name);
                if (user != null)
                {
                    // A non-SuperAdmin may only post their own Id. Both ids are parsed as Guids,
                    // so a malformed Id throws.
                    if (!User.IsInRole("SuperAdmin") && Guid.Parse(user.Id) != Guid.Parse(model.Id))
                        return new HttpStatusCodeResult(HttpStatusCode.Forbidden);
                    // An edited account with more than one identity role counts as having both
                    // roles. Such an account can only be updated by an SA caller; others get the
                    // error below.
                    var isRoleBoth = UserManager.GetRoles(Guid.Parse(model.Id)).Count > 1 ? true : false;

                    if (user.is_sa || !isRoleBoth)
                    {
                        var result = PELDAREN.Reports.WebReports.UserManagementWebRpt.Update(model);
                        // A failed update adds no error and falls through to show the form again.
                        if (result.Success == true)
                        {
                            return RedirectToAction("ListUserOrganization", "Account");
                        }
                    }
                    else
                    {
                        ModelState.AddModelError("", "User hanya bisa dihapus jika hanya memiliki role = Administrator Satker ");
                    }
                }
                else return RedirectToAction("Logout", "Account");
            }

            // Dropdowns are rebuilt from the posted values so the redisplayed form keeps the
            // user's selections.
            ViewBag.Rank = await CommonViewModel.GetRank().SelectListReferences("SC_RANK", model.Rank);
            ViewBag.Position = await CommonViewModel.GetPosition().SelectListReferences("SC_POSITION", model.Position);
            ViewBag.Education = await CommonViewModel.GetEducation().SelectListReferences("SC_EDUCATION", model.Education);
            ViewBag.Gender = await CommonViewModel.GetGender().SelectListReferences("SC_GENDER", model.Gender);

            ViewBag.ContentHeader = "Mengubah Profil";
            ViewBag.ContentSubHeader = "Maintain User Interface";
            List<BreadcrumbUiModel> breadcrumbList = new List<BreadcrumbUiModel>();
            breadcrumbList.Add(new BreadcrumbUiModel { link = "", name = "Mengubah Profil", is_active = true });

            ViewBag.Breadcrumb = breadcrumbList;
            return View(model);
        }

        //
        // GET: /Account/AddExternal
        [Authorize]
        public async Task<ActionResult> AddExternal()
        {
            // When no current record exists the form starts empty. Otherwise it is prefilled with
            // the caller's agency, with "-" for a missing agency code or organisation name.
            UserViewModel addModel = new UserViewModel();
            CurrentUserViewModel user = PELDAREN.DAL.UserManagementDAL.GetCurrentUser(User.Identity.Name);
            if (user != null)
            {
                addModel = new UserViewModel()
                {
                    Agency = user.agency,
                    AgencyCode = user.agencyCode ?? "-",
                    OrganizationName = user.id_org_desc ?? "-"
                };
            }

            ViewBag.ContentHeader = "Menambahkan User";
            ViewBag.ContentSubHeader = "Master User Interface";
            List<BreadcrumbUiModel> breadcrumbList = new List<BreadcrumbUiModel>();
            breadcrumbList.Add(new BreadcrumbUiModel { link = "", name = "Menambahkan Pengguna", is_active = true });

            ViewBag.Breadcrumb = breadcrumbList;
            return View(addModel);
        }

        //
        // POST: /Account/AddExternal
        [HttpPost]
        [ValidateAntiForgeryToken]
        [Authorize]
        public async Task<ActionResult> AddExternal(UserViewModel model)
        {
            if (ModelState.IsValid)
            {
                // New external accounts get the default password from Settings. When they first
                // log in with it, FirstLogin sends them to ChangePassword.
                var user = new ApplicationUser { UserName = model.username, Email = model.email };
                var result = await UserManager.CreateAsync(user, Settings.AppDefaultPasswordUser);
                if (result.Succeeded)
                {
                    // The profile is written through the report layer, keyed by the new identity
                    // Id, with CorpsCode defaulting to "-".
                    PELDAREN.Reports.WebReports.UserManagementWebRpt.Add(new ViewModels.UserViewModel
                    {
                        Id = user.Id.ToString(),
                        username = model.username,
                        email = model.email,
                        full_name = model.full_name,
                        Rank = model.Rank,
                        CorpsCode = model.CorpsCode ?? "-",
                        Nrp = model.Nrp,
                        Position = model.Position,
                        Status = model.Status,
                        isExternal = model.isExternal,
                        Agency = model.Agency,
                        AgencyCode = model.AgencyCode
                    });
                    // Members of the administrator role return to the approval list; everyone else
                    // returns to the organisation list.
                    if (User.IsInRole("administrator"))
                        return RedirectToAction("ListUserApproval", "Account");
                    else
                        return RedirectToAction("ListUserOrganization", "Account");
                }
                // Only identity creation errors are shown here. The form is redisplayed with them.
                AddErrors(result);
            }

            return View(model);
        }

        //
        // GET: /Account/MyProfile
        public async Task<ActionResult> MyProfile()
        {
            // Session's logged-user role comes from marital status and two flags. "Kawin" gives
            // "ISTAS-ISTAHDA" when istaspens is true, otherwise "OPER-STAPEN" or "OPER-KASUM" by
            // stapen. Any other status gives "ISTRI-JANDA" or "OPER-TASPEN" by istaspens. Example:
            // "Kawin" with istaspens false and stapen true sets "OPER-STAPEN". A null profile
            // leaves Session alone.
            var cs = await PELDAREN.DAL.UserManagementDAL.GetUsersProfileAsync(User.Identity.Name);
            if (cs != null)
            {
                if(cs.MaritalStatus == "Kawin")
                {
                    if(cs.istaspens == true)
                    {
                        Session[SessionKey.LoggedUserRole] = "ISTAS-ISTAHDA";
                    }
                    else
                    {
                        if (cs.stapen == true)
                        {
                            Session[SessionKey.LoggedUserRole] = "OPER-STAPEN";
                        }
                        else
                        {
                            Session[SessionKey.LoggedUserRole] = "OPER-KASUM";
                        }
                    }
                    
                }
                else
                {
                    if (cs.istaspens == true)
                    {
                        Session[SessionKey.LoggedUserRole] = "ISTRI-JANDA";
                    }
                    else
                    {
                        Session[SessionKey.LoggedUserRole] = "OPER-TASPEN";
                    }
                }
               
            }


            ViewBag.ContentHeader = "Your Personal Profile";
            ViewBag.ContentSubHeader = "";

            return View(cs);
        }

        [Authorize]
		public async Task<ActionResult> DetailUser( string id )
		{
			// Viewing another user's detail needs either an SA record or the administrator role. A
			// caller with no record is sent to Logout.
			var user = PELDAREN.DAL.UserManagementDAL.GetCurrentUser( User.Identity.Name );
			if ( user != null )
			{
				if ( user.is_sa || User.IsInRole( "administrator" ) )
				{
					// id must parse as a Guid, and it must name an existing login, since its
					// fields are read right away.
					var curId = Guid.Parse( id );
					UserViewModel userGet;
					using ( DbEntities db = new DbEntities() )
					{
						var userLogin = db.t_mst_user_login.Find( curId );
						// isSA here is the caller's flag, not the viewed user's, so the view can
						// offer SA-only actions.
						userGet = new UserViewModel
						{
							Id = userLogin.Id.ToString(),
							username = userLogin.UserName,
							IsActive = userLogin.IsActive.Value,
							isSA = user.is_sa
						};

						var userInternal = db.t_mst_user.FirstOrDefault( x => x.id_login == curId );
						if ( userInternal != null )
						{
							userGet.email = userLogin.Email;
							userGet.full_name = userInternal.fullname;
							userGet.Nrp = userInternal.nrp;
							userGet.BirthPlace = userInternal.birth_place;
							userGet.BirthDate = userInternal.birth_date;
							userGet.BirthDateVw = userInternal.birth_date.ToShortDateInaString();
							userGet.Gender = userInternal.gender;
							userGet.Education = userInternal.education;
							userGet.HomeAddress = userInternal.home_address;
							userGet.HomeTelp = userInternal.home_telp;
							userGet.HomeCity = userInternal.home_city;
							userGet.OfficeAddress = userInternal.office_address;
							userGet.OfficeTelp = userInternal.office_telp;
							userGet.Rank = userInternal.rank;
							userGet.Position = userInternal.position;
							userGet.ProvidersCode = userInternal.providers_code;
							userGet.ProvidersName = userInternal.providers_name;
							userGet.ReligionName = userInternal.religion;
							userGet.MaritalStatusName = userInternal.maritalstatus;
							userGet.Religion = userInternal.religion.ArrayToString();
							userGet.MaritalStatus = userInternal.maritalstatus.ArrayToString();
							userGet.Status = userInternal.status;
							userGet.IsDophiodho = userInternal.isDophiDho;
							userGet.CorpsCode = userInternal.corps_code;
							userGet.StatusCurrent = userInternal.status_ketika_annevklas;
							userGet.StatusName = userInternal.status;
							userGet.titleDepan = userInternal.title_depan;
							userGet.titleBelakang = userInternal.title_belakang;
							userGet.SatkerCode = userInternal.satker_code;
							userGet.SatkerName = userInternal.satker_name;
							userGet.SatkerParentCode = userInternal.satker_parent_code;
							userGet.SatkerParentName = userInternal.satker_parent_name;
							userGet.isExternal = userInternal.is_external;
							userGet.CorpsCode = userInternal.corps_code;
							userGet.Agency = userInternal.agency;

							userGet.HomeProvince = userInternal.home_province;
							userGet.HomeCounty = userInternal.home_county;
							userGet.HomeDorp = userInternal.home_dorp;
							userGet.HomeVillage = userInternal.home_village;
							userGet.HomeZipCode = userInternal.home_zipcode;

							userGet.OfficeProvince = userInternal.office_province;
							userGet.OfficeCounty = userInternal.office_county;
							userGet.OfficeDorp = userInternal.office_dorp;
							userGet.OfficeVillage = userInternal.office_village;
							userGet.OfficeZipCode = userInternal.office_zipcode;

							userGet.Npwp = userInternal.npwp;
							userGet.TglPengangkatan = userInternal.tgl_pengangkatan;
							userGet.TglPensiun = userInternal.tgl_pensiun;
							userGet.NamaBank = userInternal.nama_bank;
							userGet.NoRekBank = userInternal.no_rek_bank;
						}

						// Every role mapping of the login is listed. Its role name is looked up
						// one by one and is null when no role row matches. Each mapping shows the
						// profile's single org, or null when there is no profile.
						var roleMappingList = db.t_mst_maping_user_role.Where( x => x.UserId == curId ).ToList();
						foreach (var rol in roleMappingList)
						{
							var santri = db.t_sa_role.FirstOrDefault( x => x.id == rol.RoleId );

							userGet.RoleMappingModels.Add( new RoleMappingModel
							{
								RoleId = rol.RoleId,
								RoleName = santri != null ? santri.role_name : null,
								OrgId = userInternal?.id_org,
								OrgName = userInternal?.t_mst_organization?.org_name
							} );
						}
					}

					// Dropdowns are preselected with the viewed user's values, in the same way as
					// in EditProfile.
					ViewBag.Rank = await CommonViewModel.GetRank().SelectListReferences( "SC_RANK", userGet.Rank );
					ViewBag.Position = await CommonViewModel.GetPosition().SelectListReferences( "SC_POSITION", userGet.Position );
					ViewBag.Education = await CommonViewModel.GetEducation().SelectListReferences( "SC_EDUCATION", userGet.Education );
					ViewBag.Gender = await CommonViewModel.GetGender().SelectListReferences( "SC_GENDER", userGet.Gender );

					ViewBag.ContentHeader = "Detail User";
					ViewBag.ContentSubHeader = "Maintain User Interface";
					List<BreadcrumbUiModel> breadcrumbList = new List<BreadcrumbUiModel>();
					// The breadcrumb leads back to the approval list, which is where these pages
					// are opened from.
					breadcrumbList.Add( new BreadcrumbUiModel { link = "Account/ListUserApproval", name = "List User Permintaan", is_active = true } );
					breadcrumbList.Add( new BreadcrumbUiModel { link = "", name = "Ubah User", is_active = false } );

					ViewBag.Breadcrumb = breadcrumbList;
					return View( userGet );
				}
				else return new HttpStatusCodeResult( HttpStatusCode.Forbidden );
			}
			else return RedirectToAction( "Logout", "Account" );
		}

        [Authorize]
        public async Task<ActionResult> DeleteUser(string id)
        {
            // The GET is the confirmation page for deletion. It builds the same model as
            // DetailUser, but only an SA record may open it; others get Forbidden, and a caller
            // with no record goes to Logout.
            var user = PELDAREN.DAL.UserManagementDAL.GetCurrentUser(User.Identity.Name);
            if (user != null)
            {
                if (user.is_sa)
                {
                    var curId = Guid.Parse(id);
                    UserViewModel userGet;
                    using (DbEntities db = new DbEntities())
                    {
                        var userLogin = db.t_mst_user_login.Find(curId);
                        userGet = new UserViewModel
                        {
                            Id = userLogin.Id.ToString(),
                            username = userLogin.UserName,
                            IsActive = userLogin.IsActive.Value,
                            isSA = user.is_sa
                        };

                        var userInternal = db.t_mst_user.FirstOrDefault(x => x.id_login == curId);
                        if (userInternal != null)
                        {
                            userGet.email = userLogin.Email;
                            userGet.full_name = userInternal.fullname;
                            userGet.Nrp = userInternal.nrp;
                            userGet.BirthPlace = userInternal.birth_place;
                            userGet.BirthDate = userInternal.birth_date;
                            userGet.BirthDateVw = userInternal.birth_date.ToShortDateInaString();
                            userGet.Gender = userInternal.gender;
                            userGet.Education = userInternal.education;
                            userGet.HomeAddress = userInternal.home_address;
                            userGet.HomeTelp = userInternal.home_telp;
                            userGet.HomeCity = userInternal.home_city;
                            userGet.OfficeAddress = userInternal.office_address;
                            userGet.OfficeTelp = userInternal.office_telp;
                            userGet.Rank = userInternal.rank;
                            userGet.Position = userInternal.position;
                            userGet.ProvidersCode = userInternal.providers_code;
                            userGet.ProvidersName = userInternal.providers_name;
                            userGet.ReligionName = userInternal.religion;
                            userGet.MaritalStatusName = userInternal.maritalstatus;
                            userGet.Religion = userInternal.religion.ArrayToString();
                            userGet.MaritalStatus = userInternal.maritalstatus.ArrayToString();
                            userGet.Status = userInternal.status;
                            userGet.IsDophiodho = userInternal.isDophiDho;
                            userGet.CorpsCode = userInternal.corps_code;
                            userGet.StatusCurrent = userInternal.status_ketika_annevklas;
                            userGet.StatusName = userInternal.status;
                            userGet.titleDepan = userInternal.title_depan;
                            userGet.titleBelakang = userInternal.title_belakang;
                            userGet.SatkerCode = userInternal.satker_code;
                            userGet.SatkerName = userInternal.satker_name;
                            userGet.SatkerParentCode = userInternal.satker_parent_code;
                            userGet.SatkerParentName = userInternal.satker_parent_name;
                            userGet.isExternal = userInternal.is_external;
                            userGet.CorpsCode = userInternal.corps_code;
                            userGet.Agency = userInternal.agency;

                            userGet.HomeProvince = userInternal.home_province;
                            userGet.HomeCounty = userInternal.home_county;
                            userGet.HomeDorp = userInternal.home_dorp;
                            userGet.HomeVillage = userInternal.home_village;
                            userGet.HomeZipCode = userInternal.home_zipcode;

                            userGet.OfficeProvince = userInternal.office_province;
                            userGet.OfficeCounty = userInternal.office_county;
                            userGet.OfficeDorp = userInternal.office_dorp;
                            userGet.OfficeVillage = userInternal.office_village;
                            userGet.OfficeZipCode = userInternal.office_zipcode;

                            userGet.Npwp = userInternal.npwp;
                            userGet.TglPengangkatan = userInternal.tgl_pengangkatan;
                            userGet.TglPensiun = userInternal.tgl_pensiun;
                            userGet.NamaBank = userInternal.nama_bank;
                            userGet.NoRekBank = userInternal.no_rek_bank;
                        }

                        // Role mappings are listed as in DetailUser so the confirmation page shows
                        // what the user holds.
                        var roleMappingList = db.t_mst_maping_user_role.Where(x => x.UserId == curId).ToList();
                        foreach(var rol in roleMappingList)
                        {
                            var santri = db.t_sa_role.FirstOrDefault(x => x.id == rol.RoleId);

                            userGet.RoleMappingModels.Add(new RoleMappingModel
                            {
                                RoleId = rol.RoleId,
                                RoleName = santri != null ? santri.role_name : null,
                                OrgId = userInternal?.id_org,
                                OrgName = userInternal?.t_mst_organization?.org_name
                            });
                        }
                    }

                    ViewBag.Rank = await CommonViewModel.GetRank().SelectListReferences("SC_RANK", userGet.Rank);
                    ViewBag.Position = await CommonViewModel.GetPosition().SelectListReferences("SC_POSITION", userGet.Position);
                    ViewBag.Education = await CommonViewModel.GetEducation().SelectListReferences("SC_EDUCATION", userGet.Education);
                    ViewBag.Gender = await CommonViewModel.GetGender().SelectListReferences("SC_GENDER", userGet.Gender);

                    ViewBag.ContentHeader = "Detail User";
                    ViewBag.ContentSubHeader = "Maintain User Interface";
                    List<BreadcrumbUiModel> breadcrumbList = new List<BreadcrumbUiModel>();
                    breadcrumbList.Add(new BreadcrumbUiModel { link = "Account/ListUserApproval", name = "List User Permintaan", is_active = true });
                    breadcrumbList.Add(new BreadcrumbUiModel { link = "", name = "Ubah User", is_active = false });

                    ViewBag.Breadcrumb = breadcrumbList;
                    return View(userGet);
                }
                else return new HttpStatusCodeResult(HttpStatusCode.Forbidden);
            }
            else return RedirectToAction("Logout", "Account");
        }

        // POST: /Account/DeleteUser
        [HttpPost, ActionName("DeleteUser")]
        [ValidateAntiForgeryToken]
        [Authorize]
        public ActionResult DeleteConfirmed(string id)
        {
			// The menu for the view is built from the caller's MenuSetting claim before any
			// permission check.
			ViewBag.UserMenuDetail = new UserAppRoleMenuViewModel { List = PELDAREN.DAL.UserManagementDAL.GetUserMenu( (User.Identity as System.Security.Claims.ClaimsIdentity).GetClaimValue( RoleClaimType.MenuSetting ) ) };

			CurrentUserViewModel user = PELDAREN.DAL.UserManagementDAL.GetCurrentUser(User.Identity.Name);
            if (user != null)
            {
                // A non-SA caller gets BadRequest here, while the GET page returns Forbidden.
                if (user.is_sa)
                {
                    var curId = Guid.Parse(id);
                    
                    using (DbEntities db = new DbEntities())
                    {
                        // An unknown id removes nothing, but the save still runs and the caller is
                        // redirected to the list.
                        var userLogin = db.t_mst_user_login.Find(curId);
                        if(userLogin != null)
                        {
                            // The profile row, the first role mapping found for the login and the
                            // login row are removed together in one save.
                            var userInternal = db.t_mst_user.FirstOrDefault(x => x.id_login == curId);
                            if (userInternal != null)
                                db.t_mst_user.Remove(userInternal);
                            var roleMapping = db.t_mst_maping_user_role.FirstOrDefault(x => x.UserId == userLogin.Id);
                            if (roleMapping != null)
                                db.t_mst_maping_user_role.Remove(roleMapping);

                            db.t_mst_user_login.Remove(userLogin);
                        }

                        try
                        {
                            db.SaveChanges();
                        }
                        catch (Exception exc)
                        {
                            // Any save error, such as a database constraint rejecting the delete,
                            // is answered with not found and nothing is removed.
                            return HttpNotFound();
                        }
                    }

                    return RedirectToAction("ListUserApproval", "Account");
                }
                else return new HttpStatusCodeResult(HttpStatusCode.BadRequest);
            }
            else return RedirectToAction("Logout", "Account");
        }

        [Authorize]
        public async Task<ActionResult> ListUserOrganization()
        {
            // The side menu comes from the caller's MenuSetting claim, as in the other list pages.
            string userRole = ((System.Security.Claims.ClaimsIdentity)User.Identity).GetClaimValue(RoleClaimType.MenuSetting);
            ViewBag.UserMenuDetail = new UserAppRoleMenuViewModel { List = PELDAREN.DAL.UserManagementDAL.GetUserMenu(userRole) };

            // The grid arrays are read by column index. Entry i of boundPropName, displayPropName,
            // webGridColumnAlignment and colWidth together describe one column; here there are
            // eight columns and 20 rows per page.
            WebGridConfig wgConfig = new WebGridConfig
            {
                rowsPerPage = 20,
                boundPropName = new string[]{
                                                "Id", "Email", "corps_code", "status", "nrp", "username", "nama", "role"
                                            },
                displayPropName = new string[]{
                                                "Id", "Email", "Corps", "Status", "NRP", "Username", "Nama", "Role"
                                            },
                webGridColumnAlignment = new WebGridColumnAlignment[]{
                                                WebGridColumnAlignment.Left,
                                                WebGridColumnAlignment.Left,
                                                WebGridColumnAlignment.Left,
                                                WebGridColumnAlignment.Left,
                                                WebGridColumnAlignment.Center,
                                                WebGridColumnAlignment.Left,
                                                WebGridColumnAlignment.Left,
                                                WebGridColumnAlignment.Left
                                            },
                fileName = "List_User_Personil_Lapas",
                colWidth = new int[] { 25, 20, 20, 20, 20, 20, 20, 25 }
            };

            ViewBag.WGConfig = wgConfig;

            ViewBag.ContentHeader = "Daftar User Personil Lapas";
            ViewBag.ContentSubHeader = "Manage User Interface";

            return View();
        }

        [Authorize]
        public async Task<JsonResult> GetUserOrganizationJSON(string id_org, string srcValue, int pageIndex, int pageSize, string propertyOrder = "created_date", bool isDesc = false)
        {
            // Serves the organisation grid's data. It sorts by created_date ascending unless told
            // otherwise, and AllowGet lets the grid fetch it with GET.
            var pagedList = PELDAREN.Reports.WebReports.UserManagementWebRpt.GetUserManagementList(id_org, srcValue, pageIndex, pageSize, propertyOrder, isDesc);
            return Json(pagedList, JsonRequestBehavior.AllowGet);
        }

        [Authorize]
        public async Task<ActionResult> ListUserApproval()
        {
            string userRole = ((System.Security.Claims.ClaimsIdentity)User.Identity).GetClaimValue(RoleClaimType.MenuSetting);
            ViewBag.UserMenuDetail = new UserAppRoleMenuViewModel { List = PELDAREN.DAL.UserManagementDAL.GetUserMenu(userRole) };

            // Seven columns at 15 rows per page; the first column is bound to Id and has an empty
            // header.
            WebGridConfig wgConfig = new WebGridConfig
            {
                rowsPerPage = 15,
                boundPropName = new string[]{
                                                "Id", "UserName", "CorpsName","Name", "Email", "RankName", "PositionName"
                                            },
                displayPropName = new string[]{
                                                "", "NRP", "Korps", "Nama", "Email", "Pangkat", "Jabatan"
                                            },
                webGridColumnAlignment = new WebGridColumnAlignment[]{
                                                WebGridColumnAlignment.Center,
                                                WebGridColumnAlignment.Left,
                                                WebGridColumnAlignment.Left,
                                                WebGridColumnAlignment.Left,
                                                WebGridColumnAlignment.Left,
                                                WebGridColumnAlignment.Left,
                                                WebGridColumnAlignment.Left
                                            },
                fileName = "User_Approval_List",
                colWidth = new int[] { 2, 15, 2, 38, 25, 20 }
            };

            ViewBag.WGConfig = wgConfig;

            ViewBag.ContentHeader = "Usulan User Personil Lapas Substantif Baru";
            ViewBag.ContentSubHeader = "Manage User Interface";

            return View();
        }

        [Authorize]
        public async Task<JsonResult> GetUserApprovalJSON(string id_org, string srcValue, int pageIndex, int pageSize, string propertyOrder = "username", bool isDesc = false)
        {
            // Serves the approval grid's data. It sorts by username ascending by default and is
            // also reachable by GET.
            var pagedList = PELDAREN.Reports.WebReports.UserManagementWebRpt.GetUserManagementAppList(id_org, srcValue, pageIndex, pageSize, propertyOrder, isDesc);
            return Json(pagedList, JsonRequestBehavior.AllowGet);
        }
    }
}
