/*
 * Serves the account pages: the signed-in user's profile, a first page of approval records, detail
 * and process views by id, and a JSON search used for later paging. Each action reads from
 * UserManagementDAL. Index and SearchAsync share one paged query whose row count feeds
 * Pagination.CreateLink.
 */
using PELDAREN.DAL;
using PELDAREN.Helpers;
using PELDAREN.Models;
using PELDAREN.ViewModels;
using System;
using System.Data.Entity.Validation;
using System.Threading.Tasks;
using System.Web;
using System.Web.Mvc;
using System.Transactions;
using System.Drawing.Imaging;

namespace PELDAREN.Web.Controllers
{
    public partial class AccountController : Controller
    {
        // GET: /Account/Profile
        [AllowAnonymous]
        public async Task<ActionResult> Profile()
        {
            // The user is found by the identity name; if no record matches, the request goes to
            // Logout rather than to a not-found page.
            var curUser = await UserManagementDAL.GetCurrentUserAsync(User.Identity.Name);

            if (curUser == null)
                return RedirectToAction("Logout", "Account");

            // The approval record is loaded by the user's own Id, the same lookup that Detail and
            // Process make with a route id.
            var result = await UserManagementDAL.GetUserApprovalByIdAsync(curUser.Id);

            if (result == null)
                return HttpNotFound();

            return View("Profile", result);
        }

        // GET: /Account/Index
        public async Task<ActionResult> Index()
        {
            // Index always renders page one with ten rows; other pages and filters come through
            // SearchAsync.
            int totalRow = 0, pageIndex = 1, pageSize = 10;

            // totalRow is passed by ref so the call can report the full match count across all
            // pages, which the pagination links need.
            var result = await UserManagementDAL.GetUserApprovalAllAsync(ref totalRow, pageIndex, pageSize);

            // The organization list starts empty, while the organization type list is filled from
            // the "organization type" lookup group.
            ViewBag.IdOrg = new SelectList(string.Empty, "Value", "Text");
            ViewBag.IdOrgType = new SelectList(await ApplicantManageDAL.GetLookupByGroupAsync("organization type"), "id_lookup", "lookup_value");
            ViewBag.Pagination = Pagination.CreateLink(pageIndex, totalRow, pageSize);
            ViewBag.TotalRow = totalRow;

            return View(result);
        }

        // GET: /Account/Detail/:id
        public async Task<ActionResult> Detail(string id)
        {
            var result = await UserManagementDAL.GetUserApprovalByIdAsync(id);

            if (result == null)
                return HttpNotFound();

            return View(result);
        }

        // GET: /Account/Process/:id
        public async Task<ActionResult> Process(string id)
        {
            // Same lookup as Detail; only the rendered view differs.
            var result = await UserManagementDAL.GetUserApprovalByIdAsync(id);

            if (result == null)
                return HttpNotFound();

            return View(result);
        }

        // POST: /Account/Search
        public async Task<JsonResult> SearchAsync(string id_org, string srcValue = "", int pageIndex = 1, int pageSize = 10, string propertyOrder = "username", bool isDesc = false)
        {
            int totalRow = 0;

            // The organization id, search text, sort property and direction are passed through to
            // the same query Index uses.
            var result = await UserManagementDAL.GetUserApprovalAllAsync(ref totalRow, pageIndex, pageSize, id_org, srcValue, propertyOrder, isDesc);

            string pagination = Pagination.CreateLink(pageIndex, totalRow, pageSize);
            // AllowGet lets GET requests receive this JSON as well as POSTs.
            return Json(new { data = result, totalRow = totalRow, pagination = pagination }, JsonRequestBehavior.AllowGet);
        }
    }
}
