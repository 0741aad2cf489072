/*
 * Handles sign-in and sign-out for the account controller. Login checks the posted credentials
 * against stored users by comparing the encoded password. On a match it stores the user in
 * Core.GetUser, writes a session cookie through Core.SetUpdateSessionCookie, records an audit
 * entry and redirects by role. Logout writes an audit entry when Core.GetUser holds a user, then
 * overwrites the session cookie with an empty, logged-out session. Failures are reported through
 * an "ErrMsg" cookie and a redirect to Home/Index rather than a re-rendered view.
 */
using System;
using System.IdentityModel.Tokens;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Threading.Tasks;
using System.Web;
using System.Web.Mvc;
using System.Web.Security;

using Microsoft.AspNet.Identity;
using Microsoft.AspNet.Identity.Owin;
using Microsoft.Owin.Security;

using PELDAREN.Models;
using PELDAREN.ViewModels;
using PELDAREN.DAL.EntityFrameworkRepositories;
using PELDAREN.Services.Mvc;
using PELDAREN.Services;
using System.Net.Mail;

namespace PELDAREN.Web.Controllers
{
    [Authorize]
    public partial class AccountController : Controller
    {

        [HttpPost]
        [AllowAnonymous]
        [ValidateAntiForgeryToken]
        public async Task<ActionResult> Login(LoginViewModel model)
        {
            // get the model state for the login
            await SetRequestVerificationToken();

            // When validation fails, the message goes into an "ErrMsg" cookie lasting one day and
            // the user is sent to Home/Index; the wrong-credentials branch below follows the same
            // pattern.
            if (!ModelState.IsValid)
            {
                HttpCookie cookie = new HttpCookie("ErrMsg");
                cookie.Value = "Login Attempt Fail(s)!";
                cookie.Expires = DateTime.Now.AddDays(1);
                Response.Cookies.Add(cookie);

                return RedirectToAction("Index", "Home");
            }


            // The password is encoded before the query so that it matches the stored encoded
            // value; a user is found only when both username and encoded password are equal, and
            // FirstOrDefault gives null otherwise.
            string encriptPass = _EncodePassword(model.Password);
            MstUser _userAccountSignIn = _unitOfWork.MstUsers.GetByAny(p => p.Username == model.Username && p.Password == encriptPass).FirstOrDefault();
            if (_userAccountSignIn == null)
            {
                HttpCookie cookie = new HttpCookie("ErrMsg");
                cookie.Value = "Account does not exist or incorrect password";
                cookie.Expires = DateTime.Now.AddDays(1);
                Response.Cookies.Add(cookie);

                return RedirectToAction("Index", "Home");
            }

            // get user global
            Core.GetUser = _userAccountSignIn;

            if (Core.GetUser != null)
            {
                // set session cookie
                var _userRole = Core.GetUser.MstUserRoles.FirstOrDefault();
                // Only the user's first role goes into the session; with no role, Roles stays null
                // and RoleID is 0, so the final redirect goes to Home instead of a role-named
                // controller.
                LoginSessionViewModel _loginSessionVM = new LoginSessionViewModel
                {
                    LoginID = Core.GetUser.ID,
                    IsLogin = true,
                    MaxAge = 120,
                    Username = Core.GetUser.Username,
                    Roles = _userRole != null ? _userRole.MstRole.RoleName : null,
                    RoleID = _userRole != null ? _userRole.MstRole.ID : 0
                };

                Core.SetUpdateSessionCookie(_loginSessionVM);

                // hosting ip
                string _hostingIP = Dns.GetHostEntry(Dns.GetHostName()).AddressList.First(p => p.AddressFamily == AddressFamily.InterNetwork).ToString();

                // insert audit trail - username
                _unitOfWork.SysAuditTrails.Add(new SysAuditTrail
                {
                    UserID = _loginSessionVM.LoginID,
                    AuditType = ((Int16)AuditTrailLog.LogType.USER_LOGIN).ToString(),
                    LogDesc = "User with username '" + _loginSessionVM.Username + "' Logged In on " + DateTime.Now + " with IP " + _hostingIP,
                    AuditDate = DateTime.Now,
                    CreatedBy = _loginSessionVM.LoginID,
                });

                // This commit saves the audit entry added above. The IP in that entry is the first
                // IPv4 address of the server's own host name, not the client's, and First throws
                // if the host has none.
                await _unitOfWork.CommitAsync();

                // The role name doubles as the controller name, so a user whose role is "Admin"
                // lands on Admin/Index.
                if (_loginSessionVM.Roles != null)
                    return RedirectToAction("Index", _loginSessionVM.Roles);
            }

            return RedirectToAction("Index", "Home");
        }


        [HttpGet]
        [AllowAnonymous]
        public async Task<ActionResult> Logout()
        {
            // get the model state for the login
            await SetRequestVerificationToken();

            // hosting ip
            string _hostingIP = Dns.GetHostEntry(Dns.GetHostName()).AddressList.First(p => p.AddressFamily == AddressFamily.InterNetwork).ToString();

            //insert audit trail
            if (Core.GetUser != null)
            {
                // An audit entry is written only when Core.GetUser holds a user; otherwise logout
                // only resets the cookie.
                _unitOfWork.SysAuditTrails.Add(new SysAuditTrail
                {
                    UserID = Core.GetUser.ID,
                    AuditType = ((Int16)AuditTrailLog.LogType.USER_LOGOUT).ToString(),
                    LogDesc = "User from IP '" + _hostingIP + "' - '" + Core.GetUser.Username + "' Logged out at " + DateTime.Now,
                    AuditDate = DateTime.Now,
                    CreatedBy = Core.GetUser.ID,
                });

                await _unitOfWork.CommitAsync();
            }

            // Logout ends the session by writing IsLogin false, MaxAge 0 and empty identity values
            // into the session cookie; Core.GetUser itself is left unchanged here.
            Core.SetUpdateSessionCookie(new LoginSessionViewModel
            {
                LoginID = 0,
                IsLogin = false,
                MaxAge = 0,
                Username = string.Empty,
                Roles = string.Empty,
                RoleID = 0
            });

            return RedirectToAction("Index", "Home");
        }
    }
}
