/*
 * Serves the role pages for listing, viewing, creating, editing and deleting roles, and for
 * choosing which menus each role can reach. Reads for display go through MstRoleDAL, MstMenuDAL
 * and ApplicantManageDAL. Writes go through the db context that the controller owns. Each GET/POST
 * pair shares a view: a POST redirects to Index when it succeeds and re-renders the view with the
 * submitted model when it does not.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Threading.Tasks;
using PELDAREN.Models;
using PELDAREN.ViewModels;
using PELDAREN.Services;
using System.Net;
using PELDAREN.DAL;


namespace PELDAREN.Web.Controllers
{
    public class MstRoleController : Controller
    {
        /// <summary>
        /// One context per controller instance, shared by every action that writes and released in
        /// Dispose.
        /// </summary>
        private DbEntities db = new DbEntities();

        // GET: MstRole
        public ActionResult Index()
        {
            List<MstRoleViewModel> ret = MstRoleDAL.GetAllData();
            return View(ret);
        }

        // GET: MstRole/Details/5
        public ActionResult Details(string id)
        {
            // Only a missing id is rejected here; a string that matches no role reaches the
            // not-found branch below.
            if (id == null)
            {
                return new HttpStatusCodeResult(HttpStatusCode.BadRequest);
            }
            MstRoleViewModel r = MstRoleDAL.GetDataById(id);
            if (r == null)
            {
                return HttpNotFound();
            }
            return View(r);
        }

        /// <summary>
        /// Returns an HTML attribute fragment, either checked='checked' or an empty string, so a
        /// view can pre-tick a menu's checkbox when the role already has a mapping row for that
        /// menu. Guid.Parse throws if either id is null or not a valid GUID.
        /// </summary>
        public string GetRoleMaping(string id_role, string id_menu)
        {
            string ret = "";
            Guid IdRole = Guid.Parse(id_role);
            Guid IdMenu = Guid.Parse(id_menu);


            var qret = db.t_mst_mapping_role_menu.Where(x => x.id_role == IdRole && x.id_menu == IdMenu).FirstOrDefault();
            if (qret != null) ret = "checked='checked'";
            return ret;
        }

        // GET: MstRole/RoleMenu/5
        public async Task<ActionResult> RoleMenu(string id)
        {
            // Guid.Parse throws on a null or malformed id; there is no bad-request branch as in
            // Details.
            Guid IdRole= Guid.Parse(id);
            
            var Data =  new MstRoleMenuViewModel();
            Data.id_role = IdRole;
            Data.Role = await MstRoleDAL.GetDataByIdAsync(IdRole);
            Data.Menus = await MstMenuDAL.GetMappingMenuAsync(IdRole);
            // The menu-type lookup goes into ViewBag rather than the model, so every path that
            // renders this view must set it again.
            ViewBag.MenuType = await ApplicantManageDAL.GetLookupByGroupAsync("menu type");
            return View(Data);
        }



        [HttpPost]
        [ValidateAntiForgeryToken]
        public async Task<ActionResult> RoleMenu(MstRoleMenuViewModel model)
        {
            if (ModelState.IsValid)
            {
                // The role's existing mappings are removed and saved before the submitted ones are
                // added, so the posted list replaces the role's mappings instead of merging with
                // them.
                IQueryable<t_mst_mapping_role_menu> qret = db.t_mst_mapping_role_menu.Where(x => x.id_role == model.id_role);
                if (qret != null)
                {
                    db.t_mst_mapping_role_menu.RemoveRange(qret);
                    await db.SaveChangesAsync();
                }

                if (model.Menus != null)
                {
                    // Unticked menus post a null id_menu and are skipped. For example, if three
                    // menus are posted and two have ids, two mapping rows are created, each with a
                    // new key.
                    foreach (MstMenuViewModel item in model.Menus.Where(x=>x.id_menu != null))
                    {
                        db.t_mst_mapping_role_menu.Add(new t_mst_mapping_role_menu
                        {
                            id_maping_role_id = Guid.NewGuid(),
                            id_role = model.id_role,
                            id_menu = Guid.Parse(item.id_menu),
                        });
                    }

                    try
                    {
                        await db.SaveChangesAsync();

                        return RedirectToAction("Index");
                    }
                    catch (Exception)
                    {
                        throw;
                    }
                }




            }

            // Reached when validation fails or no menu list was posted. The role and the menu
            // mappings are reloaded from the database, so the view shows what is currently stored.
            model.Role = await MstRoleDAL.GetDataByIdAsync(model.id_role);
            model.Menus = await MstMenuDAL.GetMappingMenuAsync(model.id_role);
            ViewBag.MenuType = await ApplicantManageDAL.GetLookupByGroupAsync("menu type");
            return View(model);
        }

        // GET: MstRole/Create
        public ActionResult Create()
        {
            return View();
        }

        // POST: MstRole/Create
        [ValidateAntiForgeryToken]
        [HttpPost]
        public ActionResult Create(MstRoleViewModel model)
        {
            if (ModelState.IsValid)
            {
                // A new role gets a fresh Guid key, is active, and records the current user and
                // local time as both creator and last updater.
                db.t_mst_role.Add(new t_mst_role
                {
                    Id = Guid.NewGuid(),
                    Name = model.Name,
                    role_name = model.role_name,
                    description = model.description,
                    created_by = User.Identity.Name,
                    created_date = DateTime.Now,
                    updated_by = User.Identity.Name,
                    updated_date = DateTime.Now,
                    is_active = true
                });
                db.SaveChanges();

                return RedirectToAction("Index");
            }
            return View(model);
        }

        // GET: MstRole/Edit/5
        public ActionResult Edit(string id)
        {
            if (id == null)
            {
                return new HttpStatusCodeResult(HttpStatusCode.BadRequest);
            }
            MstRoleViewModel r = MstRoleDAL.GetDataById(id);
            if (r == null)
            {
                return HttpNotFound();
            }
            return View(r);
        }

        // POST: MstRole/Edit/5
        [ValidateAntiForgeryToken]
        [HttpPost]
        public ActionResult Edit(MstRoleViewModel model)
        {
            if (ModelState.IsValid)
            {
                // Find returns the tracked entity, so setting its properties and calling
                // SaveChanges updates the row in place. The created_by and created_date values are
                // left as they are.
                t_mst_role data = (db.t_mst_role.Find(model.Id));
                data.Name = model.Name;
                data.role_name = model.role_name;
                data.description = model.description;
                data.updated_by = User.Identity.Name;
                data.updated_date = DateTime.Now;
                // The role is set active on every save, whatever its earlier state.
                data.is_active = true; ;
                db.SaveChanges();

                return RedirectToAction("Index");
            }
            return View(model);
        }

        // GET: MstRole/Delete/5
        public ActionResult Delete(string id)
        {
            if (id == null)
            {
                return new HttpStatusCodeResult(HttpStatusCode.BadRequest);
            }
            MstRoleViewModel r = MstRoleDAL.GetDataById(id);
            if (r == null)
            {
                return HttpNotFound();
            }
            return View(r);
        }

        // POST: MstRole/Delete/5
        [ValidateAntiForgeryToken]
        [HttpPost, ActionName("Delete")]
        public ActionResult DeleteConfirmed(Guid id)
        {
            t_mst_role data = (db.t_mst_role.Find(id));
            db.t_mst_role.Remove(data);
            db.SaveChanges();
            return RedirectToAction("Index");
        }




        /// <summary>
        /// Disposes the shared context along with the controller.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                db.Dispose();
            }
            base.Dispose(disposing);
        }

    }
}
