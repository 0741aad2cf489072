/*
 * Handles an administrator's decision on a pending user registration posted from a form. The
 * posted "approved" field picks the path: "Approved" marks the user approved with the chosen role,
 * and "Revise" stores a revision note. Each path builds an HTML notification email from app
 * settings and the returned login record, appends a shared footer, and sends it. Both handled
 * decisions then redirect to the approval list, while an invalid model or any other decision value
 * redisplays the form.
 */
using PELDAREN.DAL;
using System.Configuration;
using PELDAREN.Services;
using PELDAREN.Models;
using PELDAREN.ViewModels;
using Microsoft.Owin.Security;
using System;
using System.Security.Claims;
using System.Threading.Tasks;
using System.Web;
using System.Web.UI;
using System.Web.Mvc;
using System.Data.Entity;
using System.Web.Routing;
using System.Data.Entity.Infrastructure;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace PELDAREN.Web.Controllers
{
    [Authorize]
    public partial class AccountController : Controller
    {

        [HttpPost]
        public async Task<ActionResult> UserApprovalAction(UserApprovalViewModel model)
        {
            // Validation is checked first, so neither decision is acted on when the posted model
            // fails its rules.
            if (ModelState.IsValid)
            {
                // The decision is read from the raw form rather than the model, and the
                // comparisons below are exact, case-sensitive string matches.
                string item = Request.Form["approved"].ToString();
                if (item == "Approved")
                {
                    // Passes the target username, the signed-in administrator's name as approver,
                    // and the role id converted to a string; a null result means no login record
                    // came back.
                    var t_mst_user_login = await UserManagementDAL.ApproveUserByUsernameAsync(
                        model.username, User.Identity.Name, model.id_role.ToString());

                    // The email is only attempted when a record is returned, and the try covers
                    // the whole email step, so a failure while building or sending it does not
                    // stop the redirect.
                    if (t_mst_user_login != null)
                        try
                        {
                            var sender = ConfigurationManager.AppSettings["SenderEmail"].ToString();
                            // Passing the request scheme makes Url.Action return an absolute URL,
                            // which the link in the email needs outside the site.
                            var url = Url.Action("Login", "Account", null, Request.Url.Scheme);

                            // The organization name is looked up by the login's Id and is shown
                            // uppercased in the greeting.
                            var orgname = UserManagementDAL.GetOrganizationNameByLoginID(t_mst_user_login.Id.ToString());
                            var imgpath = ConfigurationManager.AppSettings["ImagePath"].ToString();
                            // The body is a table with a logo loaded from the ImagePath setting
                            // plus "/Images/logo2.png", a greeting with the user's full name and
                            // organization, and a link to the login URL; values are concatenated
                            // into the markup as they are.
                            string AdminContent = "<table width='100%' cellpadding='0' cellspacing='0'>" +
                            "<tr style='background-color:#3366FF'>" +
                            "   <td rowspan='2' width='20%' align='center'><img src ='" + imgpath + "/Images/logo2.png' class='display-image' style='width:100px; padding: 10px;'></td>" +
                            "</tr><tr style='background-color:#3366FF; color:#FFFFFF;'>" +
                            "    <td style='text-align:center; text-transform:uppercase; font-weight:bolder; word-spacing:5px;'>" +
                            "        SAMPLE MINISTRY<br/><br>SAMPLE DIRECTORATE GENERAL<br/><br>SAMPLE DIRECTORATE<br/><br>PERIZINAN LISENSI ONLINE" +
                            "      </td>" +
                            "</tr><tr>" +
                            "    <td>&nbsp;</td>" +
                            "    <td>&nbsp;</td>" +
                            "</tr><tr>" +
                            "    <td colspan='2'><b>Dear,</b></td>" +
                            "</tr><tr>" +
                            "    <td colspan='2'><b>" + t_mst_user_login.FullName + "</b></td>" +
                            "</tr><tr>" +
                            "    <td colspan='2'><b>" + orgname.ToUpper() + ", </b><br/><br/><br/><br/><br/><br/></td>" +
                            "</tr><tr>" +
                            "    <td colspan='2'>" +
                            "        <p>" +
                            "            <b>Congratulation...!</b> your account <b>" + t_mst_user_login.UserName + "</b> has been approved by Admin BRIVALIN <br/>" +
                            "            Please click  <a href='" + url + "'>here</a> to login with your account" +
                            "        </p>" +
                            "    </td>" +
                            "</tr></table>";

                            // The shared footer is appended after the closing table tag.
                            AdminContent = AdminContent + MstEmailDAL.FooterContact();

                            // An empty string is passed for the CC argument.
                            ServiceInterface.SendEmail2(sender,
                                                       t_mst_user_login.Email,
                                                       "",//CC 
                                                       "User Account Approved",
                                                       AdminContent);

                        }
                        catch (Exception e)
                        {
                        }
                    // This redirect runs whether or not a record was returned and whether or not
                    // the email succeeded.
                    return RedirectToAction("ListUserApproval", "Account"); ;
                }
                else
                {
                    // Only "Revise" is handled here, and any other value falls through to
                    // redisplaying the view.
                    if (item == "Revise")
                    {
                        string ReviseNote = Request.Form["revise_note"];
                        // Unlike approval, only the username and note are passed, with no approver
                        // name or role.
                        var t_mst_user_login = await UserManagementDAL.ReviseUserByUsernameAsync(model.username, ReviseNote);

                        if (t_mst_user_login != null)
                            try
                            {
                                var sender = ConfigurationManager.AppSettings["SenderEmail"].ToString();
                                // The link targets the ReviseLogin action instead of Login, so the
                                // user returns to complete their data.
                                var url = Url.Action("ReviseLogin", "Account", null, Request.Url.Scheme);

                                var orgname = UserManagementDAL.GetOrganizationNameByLoginID(t_mst_user_login.Id.ToString());
                                var imgpath = ConfigurationManager.AppSettings["ImagePath"].ToString();
                                // Uses the same layout as the approval email, but quotes the
                                // ReviseNote from the returned record rather than the value read
                                // from the form.
                                string AdminContent = "<table width='100%' cellpadding='0' cellspacing='0'>" +
                                "<tr style='background-color:#3366FF'>" +
                                "   <td rowspan='2' width='20%' align='center'><img src ='" + imgpath + "/Images/logo2.png' class='display-image' style='width:100px; padding: 10px;'></td>" +
                                "</tr><tr style='background-color:#3366FF; color:#FFFFFF;'>" +
                                "    <td style='text-align:center; text-transform:uppercase; font-weight:bolder; word-spacing:5px;'>" +
                                "        SAMPLE MINISTRY<br/><br>SAMPLE DIRECTORATE GENERAL<br/><br>SAMPLE DIRECTORATE<br/><br>PERIZINAN LISENSI ONLINE" +
                                "      </td>" +
                                "</tr><tr>" +
                                "    <td>&nbsp;</td>" +
                                "    <td>&nbsp;</td>" +
                                "</tr><tr>" +
                                "    <td colspan='2'><b>Dear,</b></td>" +
                                "</tr><tr>" +
                                "    <td colspan='2'><b>" + t_mst_user_login.FullName + "</b></td>" +
                                "</tr><tr>" +
                                "    <td colspan='2'><b>" + orgname.ToUpper() + ", </b><br/><br/><br/><br/><br/><br/></td>" +
                                "</tr><tr>" +
                                "    <td colspan='2'>" +
                                "        <p>" +
                                "            <b>Sorry...!</b> Your account with username <b>" + t_mst_user_login.UserName + "</b> has been revise with following reason :<br/>" +
                                "" + t_mst_user_login.ReviseNote + "<br>" +
                                "            Please complete your data base on reason at above, thank login with link  <a href='" + url + "'>here</a> to continue" +
                                "        </p>" +
                                "    </td>" +
                                "</tr></table>";

                                AdminContent = AdminContent + MstEmailDAL.FooterContact();

                                // Sent with the subject "User Account Revised" and no CC.
                                ServiceInterface.SendEmail2(sender,
                                                           t_mst_user_login.Email,
                                                           "",//CC 
                                                           "User Account Revised",
                                                           AdminContent);

                            }
                            catch (Exception e)
                            {

                            }
                        return RedirectToAction("ListUserApproval", "Account"); ;
                    }
                }
            }

            // Reached when validation fails or the decision is neither value above, and the same
            // model is returned so the form can show its errors.
            return View(model);
        }
    }
}
