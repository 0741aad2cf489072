/*
 * Manages SOP entries kept as a three-level chain: a license category row, a license type row
 * under it, and an SOP type row under that, linked by upper-case GUID string keys. Index and
 * GetListSOP read the combined rows through SOPManagemenDAL. GetLicenseType and GetSopType feed
 * cascading dropdowns as JSON, and the id each license type item returns is the id_hl_lic_type key
 * that GetSopType filters on. The POST AddSOP reuses or creates the category row, then adds a new
 * license type row and a new SOP row, and saves all of them with one SaveChanges call.
 */
using PELDAREN.DAL;
using PELDAREN.Models;
using PELDAREN.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace PELDAREN.Web.Controllers
{
    public class SOPPositionController : Controller
    {
        // GET: SOPPosition
        public ActionResult Index()
        {
            // Loads every row without a filter, while the two lists below let the view choose a
            // category and type for GetListSOP.
            List<ViewModels.SOPPositionViewModel> GetAllData = SOPManagemenDAL.GetAllData();

            // Each SelectList uses id_lookup as the option value and lookup_value as the text, and
            // its ViewBag key matches the form field it fills.
            ViewBag.id_license_category = new SelectList(MstLookupDAL.GetLookupListByGroup("license category"), "id_lookup", "lookup_value");
            ViewBag.id_license_type = new SelectList(MstLookupDAL.GetLookupListByGroup("license type"), "id_lookup", "lookup_value");

            return View(GetAllData);
        }

        public ActionResult GetListSOP(string id_license_category, string id_license_type)
        {
            // Same DAL read, narrowed by the chosen lookup ids, rendered into the _ListSOP partial
            // so the view can replace only the list.
            List<ViewModels.SOPPositionViewModel> GetAllData = SOPManagemenDAL.GetAllData(id_license_category, id_license_type);

            return View("_ListSOP", GetAllData);
        }

        // GET: SOPPosition/AddSOP
        public ActionResult AddSOP()
        {
            // Only the job and category lists are filled here, so the license type and SOP type
            // lists start empty and come from the JSON actions.
            ViewBag.id_job = new SelectList(MstJobDAL.GetAllData(), "id_lookup", "lookup_value");
            ViewBag.id_license_category = new SelectList(MstLookupDAL.GetLookupListByGroup("license category"), "id_lookup", "lookup_value");

            return View();
        }
        [HttpGet]
        public JsonResult GetLicenseType(string id_license_category)
        {
            List<MstLookupViewModel> Data = new List<MstLookupViewModel>();
            // The query is deferred, so ToList must run inside this using block before the context
            // is disposed.
            using (DbEntities _db = new DbEntities())
            {
                // The category join keeps only types under a category row whose lookup id matches
                // the argument, and the second join supplies display text from the lookup table.
                Data = (from a in _db.t_mst_hl_license_type
                        join b in _db.t_mst_hl_license_category.Where(x => x.id_license_category == id_license_category) on a.id_hl_lic_category equals b.id_hl_lic_category
                        join c in _db.t_mst_lookup on a.id_license_type equals c.id_lookup
                        select new MstLookupViewModel
                        {
                            // The item value is the hierarchy key id_hl_lic_type, not the lookup
                            // id, because that key is what GetSopType filters by.
                            id_lookup = a.id_hl_lic_type,
                            lookup_value = c.lookup_value
                        }
                                            ).ToList();
            }
            // AllowGet is required because MVC refuses to return JSON to a GET request by default.
            return Json(Data, JsonRequestBehavior.AllowGet);
        }

        public JsonResult GetSopType(string id_license_type)
        {
            List<MstLookupViewModel> Data = new List<MstLookupViewModel>();
            using (DbEntities _db = new DbEntities())
            {
                // The argument is compared with id_hl_lic_type, so it must be the value
                // GetLicenseType returned, not a license type lookup id.
                Data = (from a in _db.t_mst_hl_sop_type.Where(x => x.id_hl_lic_type == id_license_type)
                        join c in _db.t_mst_lookup on a.id_sop_type equals c.id_lookup
                        select new MstLookupViewModel
                        {
                            id_lookup = a.id_hl_sop_type,
                            lookup_value = c.lookup_value
                        }
                                            ).ToList();
            }
            return Json(Data, JsonRequestBehavior.AllowGet);
        }

        // POST: SOPPosition/AddSOP
        [ValidateAntiForgeryToken]
        [HttpPost]
        public ActionResult AddSOP(ViewModels.SOPPositionViewModel model)
        {
            if (ModelState.IsValid)
            {
                using (DbEntities _db = new DbEntities())
                {
                    // Prepared as the key for a new category row, and replaced below when a row
                    // for this category already exists.
                    string dt_organization_id = System.Guid.NewGuid().ToString().ToUpper();
                    // FirstOrDefault takes the first matching row if several share the same
                    // category lookup id.
                    var getLC = _db.t_mst_hl_license_category.Where(x => x.id_license_category == model.id_license_category).FirstOrDefault();

                    if (getLC == null)
                    {
                        var hlic = new t_mst_hl_license_category
                        {
                            id_hl_lic_category = dt_organization_id,
                            id_license_category = model.id_license_category,
                            id_application = null,
                            is_active = true,

                            created_by = User.Identity.Name,
                            created_date = DateTime.Now,
                            updated_by = User.Identity.Name,
                            updated_date = DateTime.Now
                        };
                        _db.t_mst_hl_license_category.Add(hlic);
                    }
                    else
                    {
                        dt_organization_id = getLC.id_hl_lic_category;
                    }
                    // A new license type row is added on every post, even when the same category
                    // and type pair was saved before.
                    string dt_org_role_id = System.Guid.NewGuid().ToString().ToUpper();
                    var hltype = new t_mst_hl_license_type
                    {
                        id_hl_lic_type = dt_org_role_id,
                        id_hl_lic_category = dt_organization_id,
                        id_license_type = model.id_license_type,
                        is_active = true,

                        created_by = User.Identity.Name,
                        created_date = DateTime.Now,
                        updated_by = User.Identity.Name,
                        updated_date = DateTime.Now
                    };
                    _db.t_mst_hl_license_type.Add(hltype);

                    //SOP
                    var hlsop = new t_mst_hl_sop_type
                    {
                        id_hl_sop_type = System.Guid.NewGuid().ToString().ToUpper(),
                        id_hl_lic_type = dt_org_role_id,
                        id_sop_type = model.id_sop_type,
                        is_active = true,

                        created_by = User.Identity.Name,
                        created_date = DateTime.Now,
                        updated_by = User.Identity.Name,
                        updated_date = DateTime.Now
                    };
                    _db.t_mst_hl_sop_type.Add(hlsop);

                    try
                    {
                        // The new rows are inserted together in one SaveChanges call, which Entity
                        // Framework runs in a single transaction.
                        _db.SaveChanges();
                    }
                    catch (Exception)
                    {
                        // Any failure while saving is answered with a 404 result.
                        return HttpNotFound();
                    }
                }
                 

                return RedirectToAction("Index");
            }
            else
            {
                // All dropdown lists are refilled for the redisplayed form, and View is given no
                // model, so the inputs show the posted values kept in ModelState.
                ViewBag.org_type = new SelectList(MstLookupDAL.GetLookupListByGroup("organization type"), "id_lookup", "lookup_value");
                ViewBag.id_module = new SelectList(MstLookupDAL.GetLookupListByGroup("application"), "id_lookup", "lookup_value");
                ViewBag.id_job = new SelectList(MstJobDAL.GetAllData(), "id_lookup", "lookup_value");
                ViewBag.id_license_category = new SelectList(MstLookupDAL.GetLookupListByGroup("license category"), "id_lookup", "lookup_value");
                ViewBag.id_license_type = new SelectList(MstLookupDAL.GetLookupListByGroup("license type"), "id_lookup", "lookup_value");
                ViewBag.id_sop_type = new SelectList(MstLookupDAL.GetLookupListByGroup("sop type"), "id_lookup", "lookup_value");

                return View();
            }
        }
    }
}
