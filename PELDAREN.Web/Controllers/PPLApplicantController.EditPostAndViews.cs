/*
 * Handles saving edits to a PPL license and showing its read-only detail page. The POST Edit
 * action loads the license and its linked category-rating and PPC rows, copies the posted values
 * and audit stamps onto them, and saves everything with a single SaveChanges call. Views loads the
 * license detail by serial number and id, sets page flags, and renders the "View" view.
 */
using PELDAREN.DAL;
using PELDAREN.Helpers;
using PELDAREN.Models;
using PELDAREN.ViewModels;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Data;
using System.Data.Entity;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using PELDAREN.Services;

namespace PELDAREN.Web.Controllers
{
    [Authorize]
    public partial class PPLApplicantController : Controller
    {
        [AcceptVerbs(HttpVerbs.Post)]
        [HttpPost]
        [ValidateAntiForgeryToken]
        [CustomAuthorize]
        public ActionResult Edit(PPLApprovalFormViewModel model)
        {
            using (var dbx = new DbEntities())
            {

                // Loads the license row by the posted id so that its update stamp is saved
                // together with the child rows below.
                var trx_license = dbx.t_trx_license.Where(x => x.id_trx_license == model.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                trx_license.updated_by = User.Identity.Name;
                trx_license.updated_date = DateTime.Now;

                foreach (var item in model.TrxLicAircraftCategoryRatingViewModel)
                {
                    // Finds the first posted entry with this id, which is item itself unless ids
                    // repeat, and uses its id to pick the database row.
                    var oldData = model.TrxLicAircraftCategoryRatingViewModel.Where(x => x.id_trx_category_rating == item.id_trx_category_rating).FirstOrDefault();
                    var trx_lic_aircraft_category_rating = dbx.t_trx_lic_aircraft_category_rating.Where(x => x.id_trx_category_rating == oldData.id_trx_category_rating).FirstOrDefault();
                    // Only the issued date and the audit stamps change on a category rating; its
                    // other posted fields are ignored.
                    trx_lic_aircraft_category_rating.issued_date = item.issued_date;
                    trx_lic_aircraft_category_rating.updated_by = User.Identity.Name;
                    trx_lic_aircraft_category_rating.updated_date = DateTime.Now;
                }

                foreach (var item in model.TrxLicPpcViewModel)
                {
                    // Same lookup pattern as the rating loop, here selecting the PPC row to
                    // overwrite.
                    var oldPPC = model.TrxLicPpcViewModel.Where(x => x.id_trx_lic_ppc == item.id_trx_lic_ppc).FirstOrDefault();
                    var trx_lic_ppc = dbx.t_trx_lic_ppc.Where(x => x.id_trx_lic_ppc == oldPPC.id_trx_lic_ppc).FirstOrDefault();

                    trx_lic_ppc.ppc_type_rating = item.ppc_type_rating;
                    trx_lic_ppc.checked_date = item.checked_date;
                    trx_lic_ppc.expired_date = item.expired_date;
                    trx_lic_ppc.ppc_pic = item.ppc_pic;
                    trx_lic_ppc.updated_by = User.Identity.Name;
                    trx_lic_ppc.updated_date = DateTime.Now;
                }


                try
                {
                    // All tracked changes are written together; any exception returns a 404
                    // response instead of the redirect.
                    dbx.SaveChanges();
                }
                catch (Exception)
                {
                    return HttpNotFound();
                }

            }

            return RedirectToAction("Index", "Home");
        }

        [CustomAuthorize]
        public ActionResult Views(string p_sn, string p_id_trx_license)
        {
            var license = GetLicensePPLDetailBySnAndId(p_sn, p_id_trx_license);

            ViewBag.documentUploadStatus = false;
            ViewBag.UploadDocumentForm = true;
            ViewBag.CreateNote = false;
            ViewBag.ViewAcceptName = true;
            ViewBag.documentUploadNote = false;
            // radio_phone_no is only set for the WL03 type and stays unset otherwise.
            if (license.TrxLicenseViewModel.id_sop_type == "WL03")
            {
                ViewBag.radio_phone_no = true;
            }
            // Dropdown values come from id_lookup and their displayed text from lookup_value.
            ViewBag.AircraftOrSIM = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");
            // The activity name is set on the model just before rendering.
            license.wf_activity_name = "ACTV";

            return View("View", license);
        }


    }
}
