/*
 * Serves list, detail, create, edit and delete pages for organization records, reading and writing
 * them through one DbEntities context that each controller instance owns and releases when the
 * controller is disposed. GET actions load a record by its string key or build dropdown lists, and
 * POST actions bind form fields, save when model validation passes, and redirect to the list. When
 * validation fails, Create and Edit rebuild the same six dropdowns with the posted foreign keys
 * preselected and show the form again, so the view gets its ViewBag lists on every path. The
 * class-level Authorize attribute makes every action require an authenticated user.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using PELDAREN.Models;
using System.Net;

namespace PELDAREN.Web.Controllers
{
    [Authorize]
    public class OrganizationController : Controller
    {
        /// <summary>
        /// Every action queries and saves through this one context, and Dispose below releases it,
        /// so it must not be kept or shared beyond this controller instance.
        /// </summary>
        private DbEntities db = new DbEntities();

        // GET: /Organization/
        public ActionResult Index()
        {
            // Eager-loads six related navigation properties in the same query so the view can read
            // them without a separate load per row; ToList then runs the query over all
            // organizations with no filter or paging.
            var t_mst_organization = db.t_mst_organization.Include(t => t.t_mst_loc_country).Include(t => t.t_mst_loc_village).Include(t => t.t_mst_lookup).Include(t => t.t_mst_organization_certificate).Include(t => t.t_mst_organization2).Include(t => t.t_trx_organization);
            return View(t_mst_organization.ToList());
        }

        // GET: /Organization/Details/5
        public ActionResult Details(string id)
        {
            // A missing id answers 400 rather than 404. Find looks up by primary key and checks
            // entities the context already tracks before going to the database.
            if (id == null)
            {
                return new HttpStatusCodeResult(HttpStatusCode.BadRequest);
            }
            t_mst_organization t_mst_organization = db.t_mst_organization.Find(id);
            if (t_mst_organization == null)
            {
                return HttpNotFound();
            }
            return View(t_mst_organization);
        }

        // GET: /Organization/Create
        public ActionResult Create()
        {
            // Each SelectList takes a value field and then a text field and is stored under the
            // same name as the model property it fills. No selected value is passed here, so a new
            // form starts with nothing preselected.
            ViewBag.id_country = new SelectList(db.t_mst_loc_country, "id_country", "country_name");
            ViewBag.id_village = new SelectList(db.t_mst_loc_village, "id_village", "id_subdist");
            ViewBag.id_org_type = new SelectList(db.t_mst_lookup, "id_lookup", "lookup_group");
            ViewBag.id_org_certificate = new SelectList(db.t_mst_organization_certificate, "id_org_certificate", "id_org_type");
            ViewBag.id_org_parent = new SelectList(db.t_mst_organization, "id_org", "id_trx_org");
            ViewBag.id_trx_org = new SelectList(db.t_trx_organization, "id_trx_org", "id_org_parent");
            return View();
        }

        // POST: /Organization/Create
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult Create([Bind(Include = "id_org,id_trx_org,id_org_parent,id_org_type,id_org_certificate,id_country,org_code,org_name,id_village,address,address_rt,address_rw,org_npwp_no,org_tdp_no,org_phone_no,org_fax_no,org_website,owner_fullname,is_active,created_by,created_date,updated_by,updated_date")] t_mst_organization t_mst_organization)
        {
            // Bind limits model binding to the listed properties, so any other posted field is
            // ignored. On success, Add marks the entity for insert and SaveChanges writes it
            // before redirecting.
            if (ModelState.IsValid)
            {
                db.t_mst_organization.Add(t_mst_organization);
                db.SaveChanges();
                return RedirectToAction("Index");
            }

            // The fourth SelectList argument preselects an entry, so the redisplayed form keeps
            // the choices the user posted. For example, if the posted id_country equals an
            // id_country in the list, that country shows as selected.
            ViewBag.id_country = new SelectList(db.t_mst_loc_country, "id_country", "country_name", t_mst_organization.id_country);
            ViewBag.id_village = new SelectList(db.t_mst_loc_village, "id_village", "id_subdist", t_mst_organization.id_village);
            ViewBag.id_org_type = new SelectList(db.t_mst_lookup, "id_lookup", "lookup_group", t_mst_organization.id_org_type);
            ViewBag.id_org_certificate = new SelectList(db.t_mst_organization_certificate, "id_org_certificate", "id_org_type", t_mst_organization.id_org_certificate);
            ViewBag.id_org_parent = new SelectList(db.t_mst_organization, "id_org", "id_trx_org", t_mst_organization.id_org_parent);
            ViewBag.id_trx_org = new SelectList(db.t_trx_organization, "id_trx_org", "id_org_parent", t_mst_organization.id_trx_org);
            return View(t_mst_organization);
        }

        // GET: /Organization/Edit/5
        public ActionResult Edit(string id)
        {
            // Runs the same 400 and 404 checks as Details. The dropdowns are then preselected from
            // the stored record's foreign keys.
            if (id == null)
            {
                return new HttpStatusCodeResult(HttpStatusCode.BadRequest);
            }
            t_mst_organization t_mst_organization = db.t_mst_organization.Find(id);
            if (t_mst_organization == null)
            {
                return HttpNotFound();
            }
            ViewBag.id_country = new SelectList(db.t_mst_loc_country, "id_country", "country_name", t_mst_organization.id_country);
            ViewBag.id_village = new SelectList(db.t_mst_loc_village, "id_village", "id_subdist", t_mst_organization.id_village);
            ViewBag.id_org_type = new SelectList(db.t_mst_lookup, "id_lookup", "lookup_group", t_mst_organization.id_org_type);
            ViewBag.id_org_certificate = new SelectList(db.t_mst_organization_certificate, "id_org_certificate", "id_org_type", t_mst_organization.id_org_certificate);
            ViewBag.id_org_parent = new SelectList(db.t_mst_organization, "id_org", "id_trx_org", t_mst_organization.id_org_parent);
            ViewBag.id_trx_org = new SelectList(db.t_trx_organization, "id_trx_org", "id_org_parent", t_mst_organization.id_trx_org);
            return View(t_mst_organization);
        }

        // POST: /Organization/Edit/5
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult Edit([Bind(Include = "id_org,id_trx_org,id_org_parent,id_org_type,id_org_certificate,id_country,org_code,org_name,id_village,address,address_rt,address_rw,org_npwp_no,org_tdp_no,org_phone_no,org_fax_no,org_website,owner_fullname,is_active,created_by,created_date,updated_by,updated_date,id_sop_type,id_state,id_district,id_subdistrict,proposed_startup_date,proposed_type_operation,airline_type,aircraft_type_model,main_base,registration_number,license_number,license_valid_date,notes,aoc_type")] t_mst_organization t_mst_organization)
        {
            if (ModelState.IsValid)
            {
                // Marking the entry Modified attaches the bound object without reloading it, so
                // SaveChanges issues an update by key that writes every mapped column from the
                // posted values, including columns the form left empty.
                db.Entry(t_mst_organization).State = EntityState.Modified;
                db.SaveChanges();
                return RedirectToAction("Index");
            }
            // The failure path mirrors Create's, so the user's posted values stay in the form.
            ViewBag.id_country = new SelectList(db.t_mst_loc_country, "id_country", "country_name", t_mst_organization.id_country);
            ViewBag.id_village = new SelectList(db.t_mst_loc_village, "id_village", "id_subdist", t_mst_organization.id_village);
            ViewBag.id_org_type = new SelectList(db.t_mst_lookup, "id_lookup", "lookup_group", t_mst_organization.id_org_type);
            ViewBag.id_org_certificate = new SelectList(db.t_mst_organization_certificate, "id_org_certificate", "id_org_type", t_mst_organization.id_org_certificate);
            ViewBag.id_org_parent = new SelectList(db.t_mst_organization, "id_org", "id_trx_org", t_mst_organization.id_org_parent);
            ViewBag.id_trx_org = new SelectList(db.t_trx_organization, "id_trx_org", "id_org_parent", t_mst_organization.id_trx_org);
            return View(t_mst_organization);
        }

        // GET: /Organization/Delete/5
        public ActionResult Delete(string id)
        {
            // Only shows a confirmation page; nothing is removed until the POST below runs.
            if (id == null)
            {
                return new HttpStatusCodeResult(HttpStatusCode.BadRequest);
            }
            t_mst_organization t_mst_organization = db.t_mst_organization.Find(id);
            if (t_mst_organization == null)
            {
                return HttpNotFound();
            }
            return View(t_mst_organization);
        }

        // POST: /Organization/Delete/5
        [HttpPost, ActionName("Delete")]
        [ValidateAntiForgeryToken]
        public ActionResult DeleteConfirmed(string id)
        {
            // ActionName maps this method to the Delete URL, because a second Delete(string) would
            // clash with the GET overload's signature. Find, Remove and SaveChanges then delete
            // the row.
            t_mst_organization t_mst_organization = db.t_mst_organization.Find(id);
            db.t_mst_organization.Remove(t_mst_organization);
            db.SaveChanges();
            return RedirectToAction("Index");
        }

        /// <summary>
        /// Disposes the context only when disposing is true, then lets the base controller release
        /// its own resources.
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
