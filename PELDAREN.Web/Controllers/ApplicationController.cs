/*
 * Serves the parameter master table through MVC actions for listing, JSON lookup, details, create
 * and update. Reads go through MstParameterDAL, while the two POST actions open their own
 * DbEntities context, stamp the current user name and local time, and save. Create and Update
 * share the "Create" view, and ViewBag.Title tells them apart. A failed save redirects to the
 * Error controller's Index, and invalid input redisplays the form with the posted model.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using PELDAREN.ViewModels;
using PELDAREN.Models;
using PELDAREN.DAL;


namespace PELDAREN.Web.Controllers
{
    /// <summary>
    /// Every action requires an authenticated user, and the audit fields below take their value
    /// from User.Identity.Name.
    /// </summary>
    [Authorize]
    public class ApplicationController : Controller
    {
        public ActionResult Index()
        {
            var data = MstParameterDAL.GetAllData();
            return View(data);
        }

        public JsonResult GetDataJson(string id)
        {
            var data = MstParameterDAL.GetAllDataById(id);
            // AllowGet lets the JSON be fetched by a plain GET request.
            return Json(data, JsonRequestBehavior.AllowGet);
        }

        public ActionResult Details(string id)
        {
            var model = MstParameterDAL.GetDataById(id);
            return View(model);
        }

        public ActionResult Update(string id)
        {
            ViewBag.Title = "Update Parameter";
            var model = MstParameterDAL.GetDataById(id);
            // Renders the Create view so one form serves both adding and editing.
            return View("Create", model);
        }
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult Update(MstParameterViewModel model)
        {
            ViewBag.Title = "Update Parameter";
            if (ModelState.IsValid)
            {
                using (DbEntities ctx = new DbEntities())
                {
                    // SingleOrDefault returns null when no row matches and throws if more than one
                    // does.
                    var _data = ctx.t_mst_parameter.Where(x => x.id_parameter.Equals(model.id_parameter)).SingleOrDefault();
                    if (_data != null)
                    {
                        // Only value and description are copied, so is_active and the created
                        // fields keep their stored values.
                        _data.param_value = model.param_value;
                        _data.param_description = model.param_description;
                        _data.updated_by = User.Identity.Name;
                        _data.updated_date = DateTime.Now;
                        try
                        {
                            ctx.SaveChanges();
                            return RedirectToAction("Index");
                        }
                        catch (Exception e)
                        {
                            return RedirectToAction("Index", "Error");
                        }
                    }
                }

            }
            // Reached when the input is invalid or no row matches the posted id, and redisplays
            // the edit form.
            return View("Create", model);

        }

        public ActionResult Create()
        {
            ViewBag.Title = "Add Parameter";
            return View();
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult Create(MstParameterViewModel model)
        {
            ViewBag.Title = "Add Parameter";
            // Runs before the ModelState check so that a duplicate id adds an error, makes the
            // state invalid and skips the insert.
            if (ParameterIsExist(model.id_parameter))
            {
                ModelState.AddModelError("id_parameter", "Parameter Name Is Exist");
            }
            if (ModelState.IsValid)
            {
                using (DbEntities ctx = new DbEntities())
                {
                    ctx.t_mst_parameter.Add(new t_mst_parameter()
                    {
                        id_parameter = model.id_parameter,
                        param_value = model.param_value,
                        param_description = model.param_description,
                        is_active =model.is_active,
                        created_by = User.Identity.Name,
                        created_date = DateTime.Now,
                        updated_by = User.Identity.Name,
                        updated_date = DateTime.Now,

                    });
                    try
                    {
                        ctx.SaveChanges();
                        return RedirectToAction("Index");
                    }
                    catch (Exception e)
                    {
                        return RedirectToAction("Index", "Error");
                    }
                }
            }
            return View(model);
        }

       /// <summary>
       /// Opens its own context and counts the rows with the given id, and any count above zero
       /// means the id is already used.
       /// </summary>
       private bool ParameterIsExist(string id_parameter) {

           using (DbEntities ctx = new DbEntities()) {
               var query  = ctx.t_mst_parameter.Where(x => x.id_parameter.Equals (id_parameter)).Count();
               if (query > 0) {
                   return true;
               }
               return false;
           }
       }

    }
}
