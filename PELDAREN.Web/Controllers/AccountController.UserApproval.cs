/*
 * Lists users awaiting approval and lets each one be approved or sent back for revision, with
 * every read and write going through UserManagementDAL. The list comes as a full first page, as
 * JSON for later filtering and paging, or as a partial filtered by organisation and username. A
 * successful approve or revision redirects back to the list, and any other outcome redisplays the
 * detail form.
 */
using System;
using System.Data.Entity.Validation;
using System.Net.Mail;
using System.Security.Claims;
using System.Web;
using System.Web.Mvc;
using PELDAREN.ViewModels;
using Newtonsoft.Json;
using System.Security.Cryptography;
using PELDAREN.Models;
using PELDAREN.DAL;
using PELDAREN.Helpers;
using System.Threading.Tasks;

namespace PELDAREN.Web.Controllers
{
    public partial class AccountController : Controller
    {
        [HttpGet]
        public async Task<ActionResult> UserApproval()
        {
            var pageSize = 10;
            var pageIndex = 1;
            var totalRow = 0;
            // The first page is fixed at index 1 with ten rows, and totalRow is passed by ref so
            // the DAL can report the total row count for the pager.
            var model = await UserManagementDAL.GetUserApprovedAsync(ref totalRow, pageIndex, pageSize);
            // The organisation list starts empty, and only the organisation-type list is loaded
            // here.
            ViewBag.IdOrg = new SelectList(string.Empty, "Value", "Text");
            ViewBag.IdOrgType = new SelectList(await ApplicantManageDAL.GetLookupByGroupAsync("organization type"), "id_lookup", "lookup_value");
            ViewBag.Pagination = Pagination.CreateLink(pageIndex, totalRow, pageSize);
            ViewBag.TotalRow = totalRow;
            return View(model);
        }

        public async Task<JsonResult> GetUserApproval(string id_org,
          string srcValue, int pageIndex = 0, int pageSize = 10, string propertyOrder = null, bool isDesc = false)
        {
            var totalRow = 0;
            // This runs the same query as the first page but adds the organisation filter, search
            // text and sort, returning rows, total and pager links together so the client can
            // redraw all of them from one call.
            var items = await UserManagementDAL.GetUserApprovedAsync(ref totalRow, pageIndex, pageSize, id_org, srcValue, propertyOrder, isDesc);
            var paging = Pagination.CreateLink(pageIndex, totalRow, pageSize);
            var result = new
            {
                items = items,
                totalCount = totalRow,
                paging = paging
            };
            return Json(result, JsonRequestBehavior.AllowGet);
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public async Task<ActionResult> GetUserApprovedBy(string id_org, string username)
        {
            var model = await UserManagementDAL.GetUserApprovalAsync(id_org,username);
            return View("_ListUserApproval", model);
        }

        public async Task<ActionResult> UserApprovalDetail(string userId)
        {
            var model = await UserManagementDAL.GetUserApprovalByIdAsync(userId);
            ViewBag.IdRole = new SelectList(await ApplicantManageDAL.GetAllRoleExternalAsync(), "Id", "description");
            // An unknown userId gives a 404 instead of an empty form.
            return (model != null) ? View(model) : (ActionResult)HttpNotFound();
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public async Task<ActionResult> UserApprovalDetail(UserApprovalViewModel model,
          string actionVerify, string action, string revisionNote)
        {
            PELDAREN.Models.t_mst_user_login result;

            // Only the exact strings Approve and Revision act. Any other value, an invalid model,
            // or a revision result other than sukses falls through to redisplay the form.
            if (actionVerify == "Approve")
            {
                if (ModelState.IsValid)
                {
                    string pass = SecurityHelper.DecryptString(model.Password);
                    string mail = model.email;
                    var re = await UserManagementDAL.ApproveUserAsync(model);
                    return RedirectToAction("UserApproval");
                }
            }
            else if (actionVerify == "Revision")
            {
                var rev = await UserManagementDAL.RevisiUserAsync(model, revisionNote);
                if(rev == "sukses")
                {
                    return RedirectToAction("UserApproval");
                }
            }

            // ViewBag is not kept across requests, so the role list must be rebuilt before the
            // form is shown again.
            ViewBag.IdRole = new SelectList(await ApplicantManageDAL.GetAllRoleExternalAsync(), "Id", "description");
            return (model != null) ? View(model) : (ActionResult)HttpNotFound();
        }
    }
}
