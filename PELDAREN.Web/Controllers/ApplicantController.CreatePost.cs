/*
 * Handles the applicant creation form's POST. It resolves the signed-in user, checks the posted
 * model and rejects a duplicate identity number, then copies the form onto a new applicant record
 * stamped with the user's organisation and audit fields, adds any uploaded photo and saves it
 * through db. On success it redirects to Index. On invalid input or a duplicate it rebuilds every
 * dropdown, filling the region lists level by level from the choices already made, and shows the
 * form again with the posted values.
 */
using PELDAREN.DAL;
using PELDAREN.Models;
using PELDAREN.ViewModels;
using System;
using System.Data.Entity;
using System.IO;
using System.Threading.Tasks;
using System.Web;
using System.Web.Mvc;

namespace PELDAREN.Web.Controllers
{
    [Authorize]
    public partial class ApplicantController : Controller
    {
        [HttpPost]
        [ValidateAntiForgeryToken]
        public async Task<ActionResult> Create(MstApplicantFormViewModel model)
        {
            // The user is found by login name, and a null result sends the caller to Logout. Every
            // later use of currentUser, including the job list at the end, relies on this check.
            var currentUser = await UserManagementDAL.GetCurrentUserAsync(User.Identity.Name);
            if (currentUser == null)
            {
                return RedirectToAction("Logout", "Account");
            }

            if (ModelState.IsValid)
            {
                // The duplicate check runs before any entity is built. A match adds an error under
                // the identity_number key, so the view can show it beside that field, and control
                // falls through to redisplay the form.
                if (!IsIdentityNumberExist(model.identity_number))
                {
                    t_mst_applicant r_mst_applicant = new t_mst_applicant();
                    // The key is a new GUID in upper-case string form, so it is set here and not
                    // taken from the form.
                    r_mst_applicant.id_applicant = Guid.NewGuid().ToString().ToUpper();
                    // Organisation and organisation type come from the signed-in user rather than
                    // the form, so each applicant belongs to its creator's organisation.
                    r_mst_applicant.id_org = currentUser.id_org;
                    r_mst_applicant.id_org_type = currentUser.id_org_type;
                    r_mst_applicant.applicant_nik = model.applicant_nik;
                    r_mst_applicant.emp_no = model.emp_no;
                    r_mst_applicant.id_job = model.id_job;
                    r_mst_applicant.id_identity_type = model.id_identity_type;
                    r_mst_applicant.identity_number = model.identity_number;
                    r_mst_applicant.fullname = model.fullname;
                    r_mst_applicant.id_gender = model.id_gender;
                    r_mst_applicant.place_of_birth = model.place_of_birth;
                    r_mst_applicant.birth_date = model.birth_date;
                    r_mst_applicant.id_nationality = model.id_nationality;
                    r_mst_applicant.id_state = model.id_state;
                    r_mst_applicant.id_district = model.id_district;
                    r_mst_applicant.id_subdist = model.id_subdist;
                    r_mst_applicant.id_village = model.id_village;
                    r_mst_applicant.id_hair_color = model.id_hair_color;
                    r_mst_applicant.id_eyes_color = model.id_eyes_color;
                    r_mst_applicant.height = model.height;
                    r_mst_applicant.weight = model.weight;
                    r_mst_applicant.address = model.address;
                    r_mst_applicant.address_rt = model.address_rt;
                    r_mst_applicant.address_rw = model.address_rw;
                    r_mst_applicant.phone_number = model.phone_number;
                    r_mst_applicant.npwp_number = model.npwp_number;
                    r_mst_applicant.pos_code = model.pos_code;
                    r_mst_applicant.email_address = model.email_address;
                    // The names differ here: the form's radio_phone_number is stored as
                    // radio_telephone_number.
                    r_mst_applicant.radio_telephone_number = model.radio_phone_number;
                    r_mst_applicant.is_active = true;
                    // Created and updated audit fields start with the same user and current local
                    // time.
                    r_mst_applicant.created_by = User.Identity.Name;
                    r_mst_applicant.created_date = DateTime.Now;
                    r_mst_applicant.updated_by = User.Identity.Name;
                    r_mst_applicant.updated_date = DateTime.Now;

                    // Picture
                    var file = Request.Files["_photo_file"];
                    // The file is null when the request has no part named _photo_file, and
                    // photo_file then stays unset.
                    if (file != null)
                    {
                        using (var binaryReader = new BinaryReader(file.InputStream))
                        {
                            // Exactly ContentLength bytes are read. Disposing the reader also
                            // closes the upload's input stream.
                            r_mst_applicant.photo_file = binaryReader.ReadBytes(file.ContentLength);
                        }
                    }

                    db.t_mst_applicant.Add(r_mst_applicant);

                    try
                    {
                        // Any exception from the save returns a 404 result instead of showing the
                        // form again.
                        await db.SaveChangesAsync();

                        return RedirectToAction("Index");
                    }
                    catch (Exception)
                    {
                        return HttpNotFound();
                    }
                }
                else
                {
                    ModelState.AddModelError("identity_number", "Your identity number is exist");
                }
            }

            // Empty lists are set first so the view finds every region key even when model is null
            // or a parent choice is missing.
            ViewBag.IdNationality = new SelectList(string.Empty, "Value", "Text");
            ViewBag.IdState = new SelectList(string.Empty, "Value", "Text");
            ViewBag.IdDistrict = new SelectList(string.Empty, "Value", "Text");
            ViewBag.IdSubdisctrict = new SelectList(string.Empty, "Value", "Text");
            ViewBag.IdVillage = new SelectList(string.Empty, "Value", "Text");

            if (model != null)
            {
                ViewBag.IdNationality = new SelectList(await ApplicantManageDAL.GetAllCountryAsync(), "id_country", "country_name");
                // Each region level loads only when its parent is chosen. For example, with
                // nationality and state set but no district, the state and district lists are
                // filled while the subdistrict and village lists stay empty.
                if (model.id_nationality != null)
                {
                    ViewBag.IdState = new SelectList(await ApplicantManageDAL.GetAllStateByCountryIdAsync(model.id_nationality), "id_state", "state_name");
                }

                if (model.id_state != null)
                {
                    ViewBag.IdDistrict = new SelectList(await ApplicantManageDAL.GetAllDistricByStateIdAsync(model.id_state), "id_district", "district_name");
                }

                if (model.id_district != null)
                {
                    ViewBag.IdSubdisctrict = new SelectList(await ApplicantManageDAL.GetAllSubDistricByDistricIdAsync(model.id_district), "id_subdist", "subdist_name");
                }

                if (model.id_subdist != null)
                {
                    ViewBag.IdVillage = new SelectList(await ApplicantManageDAL.GetAllVillageBySubdiscIdAsync(model.id_subdist), "id_village", "village_name");
                }
            }

            // Jobs are filtered by the current user's organisation type.
            ViewBag.IdJob = new SelectList(await MstJobDAL.GetAllJobByOrgTypeAsync(currentUser.id_org_type), "id_job", "job_name");
            // Identity type and gender go to the view as raw lookup results, unlike hair and eye
            // colour, which are wrapped in SelectLists.
            ViewBag.id_identity_type = await ApplicantManageDAL.GetLookupByGroupAsync("identity type");
            ViewBag.id_gender = await ApplicantManageDAL.GetLookupByGroupAsync("gender");
            ViewBag.IdHairColor = new SelectList(await ApplicantManageDAL.GetLookupByGroupAsync("hair color"), "id_lookup", "lookup_value");
            ViewBag.IdEyesColor = new SelectList(await ApplicantManageDAL.GetLookupByGroupAsync("eye color"), "id_lookup", "lookup_value");
            
            // Passing model back keeps the user's entered values and the ModelState errors on the
            // redisplayed form.
            return View("Create", model);
        }
    }
}
