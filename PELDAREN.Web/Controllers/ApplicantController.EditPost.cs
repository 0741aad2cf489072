/*
 * Handles the posted applicant edit form. It resolves the signed-in user, and if model binding
 * succeeded, loads the stored applicant, copies the posted fields onto it, stamps organisation and
 * audit fields from the user, optionally replaces the photo with an uploaded file, and saves
 * through db. When validation fails, it rebuilds the dropdown data in ViewBag, cascading
 * nationality, state, district, subdistrict and village from the posted ids, and re-renders the
 * form with the posted model.
 */
using System;
using System.Data.Entity;
using System.Threading.Tasks;
using PELDAREN.DAL;
using PELDAREN.Models;
using System.Web.Mvc;
using PELDAREN.ViewModels;
using System.IO;

namespace PELDAREN.Web.Controllers
{
    public partial class ApplicantController : Controller
    {
        //
        // POST: /Applicant/Edit

        [HttpPost]
        [ValidateAntiForgeryToken]
        public async Task<ActionResult> Edit(t_mst_applicant model)
        {
            // A null result means the current identity name no longer maps to a user, so the
            // request is sent to logout before any data is read or written.
            var userViewModel = await UserManagementDAL.GetCurrentUserAsync(User.Identity.Name);
            if (userViewModel == null)
                return RedirectToAction("Logout", "Account");

            if (ModelState.IsValid)
            {
                var applicant = db.t_mst_applicant.Find(model.id_applicant);
                // An applicant belonging to another organisation gives the same 404 as a missing
                // id, so a posted id from another organisation cannot be edited.
                if (applicant == null || applicant.id_org != userViewModel.id_org)
                    return HttpNotFound();
                // After the check above this writes back the same organisation, while the
                // organisation type is refreshed from the current user rather than taken from the
                // form.
                applicant.id_org = userViewModel.id_org;
                applicant.id_org_type = userViewModel.id_org_type;
                applicant.applicant_nik = model.applicant_nik;
                applicant.emp_no = model.emp_no;
                applicant.id_job = model.id_job;
                applicant.id_identity_type = model.id_identity_type;
                applicant.identity_number = model.identity_number;
                applicant.fullname = model.fullname;
                applicant.id_gender = model.id_gender;
                applicant.place_of_birth = model.place_of_birth;
                applicant.birth_date = model.birth_date;
                applicant.id_nationality = model.id_nationality;
                applicant.id_state = model.id_state;
                applicant.id_district = model.id_district;
                applicant.id_subdist = model.id_subdist;
                applicant.id_village = model.id_village;
                applicant.id_hair_color = model.id_hair_color;
                applicant.id_eyes_color = model.id_eyes_color;
                applicant.height = model.height;
                applicant.weight = model.weight;
                applicant.address = model.address;
                applicant.address_rt = model.address_rt;
                applicant.address_rw = model.address_rw;
                applicant.phone_number = model.phone_number;
                applicant.npwp_number = model.npwp_number;
                applicant.pos_code = model.pos_code;
                applicant.email_address = model.email_address;
                applicant.radio_telephone_number = model.radio_phone_number;
                // Every successful edit marks the record active again, whatever its earlier state.
                applicant.is_active = true;
                applicant.updated_by = User.Identity.Name;
                applicant.updated_date = DateTime.Now;

                // The photo is kept as stored unless the request carries a file under this key
                // with content.
                var photoFile = Request.Files["_photo_file"];
                if (photoFile != null)
                {
                    using (var reader = new BinaryReader(photoFile.InputStream))
                    {
                        // An empty file input arrives with ContentLength 0, so the existing photo
                        // stays; otherwise exactly ContentLength bytes replace it.
                        if (photoFile.ContentLength > 0) applicant.photo_file = reader.ReadBytes(photoFile.ContentLength);
                    }
                }

                try
                {
                    // The entity came from Find on the same context and is tracked, so the
                    // property assignments above are what gets written.
                    await db.SaveChangesAsync();
                    
                    return RedirectToAction("Index");
                }
                catch (Exception)
                {
                    // Any save failure ends in a 404 instead of returning to the form with the
                    // entered values.
                    return HttpNotFound();
                }
            }

            // Empty defaults ensure every cascading dropdown has a SelectList even when its parent
            // id was not posted.
            ViewBag.IdNationality = new SelectList(string.Empty, "Value", "Text");
            ViewBag.IdState = new SelectList(string.Empty, "Value", "Text");
            ViewBag.IdDistrict = new SelectList(string.Empty, "Value", "Text");
            // The view must read this exact key name.
            ViewBag.IdSubdisctrict = new SelectList(string.Empty, "Value", "Text");
            ViewBag.IdVillage = new SelectList(string.Empty, "Value", "Text");

            if (model != null)
            {
                ViewBag.IdNationality = new SelectList(
                    await ApplicantManageDAL.GetAllCountryAsync(), "id_country", "country_name");

                // Each level is loaded only when its parent id was posted; for example a
                // nationality with no state fills the state list but leaves districts empty.
                if (model.id_nationality != null)
                {
                    ViewBag.IdState = new SelectList(
                        await ApplicantManageDAL.GetAllStateByCountryIdAsync(model.id_nationality), "id_state", "state_name");
                }

                if (model.id_state != null)
                {
                    ViewBag.IdDistrict = new SelectList(
                        await ApplicantManageDAL.GetAllDistricByStateIdAsync(model.id_state), "id_district", "district_name");
                }

                if (model.id_district != null)
                {
                    ViewBag.IdSubdisctrict = new SelectList(
                        await ApplicantManageDAL.GetAllSubDistricByDistricIdAsync(model.id_district), "id_subdist", "subdist_name");
                }

                if (model.id_subdist != null)
                {
                    ViewBag.IdVillage = new SelectList(
                        await ApplicantManageDAL.GetAllVillageBySubdiscIdAsync(model.id_subdist), "id_village", "village_name");
                }
            }

            // Jobs are limited to the current user's organisation type, not one taken from the
            // form.
            ViewBag.IdJob = new SelectList(await MstJobDAL.GetAllJobByOrgTypeAsync(userViewModel.id_org_type), "id_job", "job_name");

            // Identity type and gender are passed as raw lookup results, unlike hair and eye
            // colour, which are wrapped in SelectLists.
            ViewBag.id_identity_type =
                await ApplicantManageDAL.GetLookupByGroupAsync("identity type");

            ViewBag.id_gender =
                await ApplicantManageDAL.GetLookupByGroupAsync("gender");

            ViewBag.IdHairColor =
                new SelectList(
                    await ApplicantManageDAL.GetLookupByGroupAsync("hair color"),
                    "id_lookup", "lookup_value");

            ViewBag.IdEyesColor =
                new SelectList(
                    await ApplicantManageDAL.GetLookupByGroupAsync("eye color"),
                    "id_lookup", "lookup_value");

            // Returning the posted model keeps the entered values and ModelState errors on the
            // redisplayed form.
            return View(model);
        }
    }
}
