/*
 * Manages the applicant records of the signed-in user's organisation. A paged JSON list feeds the
 * index page. The details, edit and delete pages answer 404 when a record's id_org differs from
 * the caller's. Creating an applicant also creates a login user and two mapping rows, all written
 * in one SaveChanges. The shared db field serves Delete, DeleteConfirmed and the Technical action
 * and is released in Dispose, while the other writes open their own DbEntities for the length of
 * one call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using PELDAREN.Models;
using PELDAREN.Helpers;
using PELDAREN.DAL;
using System.Net;
using PELDAREN.ViewModels;
using System.Web.UI;
using System.Threading.Tasks;
using Microsoft.AspNet.Identity.Owin;
using System.IO;

namespace PELDAREN.Web.Controllers
{
    [Authorize]
    public partial class ApplicantController : Controller
    {
        /// <summary>
        /// Lives as long as the controller instance, so an entity found in Delete or Technical
        /// stays tracked until Dispose releases it.
        /// </summary>
        private DbEntities db = new DbEntities();
        [Authorize]
        public JsonResult GetDataJson(string IdJob = "", string srcValue = "", int pageIndex = 1, int pageSize = 10)
        {
            int total = 0;
            CurrentUserViewModel currentUser = UserManagementDAL.GetCurrentUser(User.Identity.Name);
            // A null return makes MVC send an empty response, so the caller gets no JSON when the
            // user name does not resolve to a user.
            if (currentUser == null) return null;
            // GetAllData is scoped by the caller's id_org and reports total through the out
            // parameter, which Pagination.CreateLink then combines with pageIndex and pageSize to
            // build the paging string.
            List<MstApplicantListViewModel> lst = MstApplicantDAL.GetAllData(currentUser.id_org,IdJob, srcValue, out total, pageSize, pageIndex);
            string pagingInfo = Pagination.CreateLink(pageIndex, total, pageSize);
            var data = new
            {
                MyCustomList = lst,
                Total = total,
                CurrentConsultationPaging = pagingInfo
            };
            // AllowGet is required because MVC refuses to return JSON to a GET request by default.
            return Json(data, JsonRequestBehavior.AllowGet);
        }

        public async Task<ActionResult> Details(string id)
        {
            ViewBag.IsForEdit = 0;
            CurrentUserViewModel userViewModel = UserManagementDAL.GetCurrentUser(User.Identity.Name);
            // The caller must have a user group above zero in their own organisation; otherwise
            // they are sent to the dashboard with info set to unauthorised.
            MstUserOrgViewModel userOrg = UserManagementDAL.GetCurrentUserRole(userViewModel.id_org, userViewModel.id_user);
            if (userOrg == null || userOrg.id_user_group <= 0)
                return RedirectToAction("Index", "Dashboard", new { info = "unauthorised" });
            UserGroupViewModel group = UserManagementDAL.GetUserRoleById(userOrg.id_user_group);


            MstApplicantFormViewModel formViewModel = MstApplicantDAL.GetDataById(id);
            // A record owned by another organisation gets 404, while a record that is not found at
            // all reaches the view as a null model.
            if (formViewModel != null && formViewModel.id_org != userViewModel.id_org) return HttpNotFound();
                return View(formViewModel);
        }
        public async Task<ActionResult> Add()
        {
            ViewBag.IsForEdit = 0;
             CurrentUserViewModel userViewModel = UserManagementDAL.GetCurrentUser(User.Identity.Name);
            MstApplicantFormViewModel model = new MstApplicantFormViewModel();
            return View(model);
        }
        public FileContentResult RetriveFile(string id)
        {
            MstApplicantListViewModel product = MstApplicantDAL.GetPhotoById(id);
            // A missing applicant or photo gives an empty response, and any stored photo is served
            // with the image/jpg content type whatever its real format.
            if (product == null || product.photo_file == null) return null;

            return File(product.photo_file, "image/jpg");
        }
        [HttpPost]
        [ValidateAntiForgeryToken]
        public async Task<ActionResult> Add(MstApplicantFormViewModel model)
        {
            ViewBag.IsForEdit = 0;
            try
            {
                // Generated before the model check so that one id links the applicant row, the org
                // mapping and the QR code file.
                string id_app = Guid.NewGuid().ToString();
                CurrentUserViewModel userViewModel = UserManagementDAL.GetCurrentUser(User.Identity.Name);
                if (ModelState.IsValid)
                {
                    t_mst_applicant mst_applicant = new t_mst_applicant();
                    mst_applicant.id_applicant = id_app;


                    mst_applicant.email = model.email_address;
                    mst_applicant.identity_number = model.identity_number;
                    mst_applicant.name = model.fullname;

                    mst_applicant.photo_file = model.photo_file;
                    mst_applicant.is_email_verified = 0;
                    mst_applicant.id_user_created = userViewModel.id_user;
                    mst_applicant.dt_created_utc = DateTime.UtcNow;

                    t_map_org_applicant map_org_app = new t_map_org_applicant();
                    map_org_app.id_org= userViewModel.id_org;
                    map_org_app.id_applicant = id_app;

                    // The QR code is exported before the records are saved, with the new id
                    // replacing [idapp] in RegisterQRURL, so a failed save does not undo the
                    // export.
                    DbFunctionHelper.Export_QrCode(
                    Settings.Default.RegisterQRURL.Replace("[idapp]", id_app),
                    id_app);

                    // reset password
                    string tempPass = "";
                    string hashPassword = "";
                    // Both values come back through out parameters; only the hashed one is written
                    // to the new user record.
                    UserIdentity.GetRandomPassword(out tempPass, out hashPassword);

                    // Username and email both take the applicant's email, which is how the Edit
                    // post later finds this login user.
                    t_mst_user usr = new t_mst_user();
                    usr.id_user = Guid.NewGuid().ToString();
                    usr.username = model.email_address;
                    usr.hashed_password = hashPassword;
                    usr.salt = null; // the salt is inside hashed_password
                    usr.email = model.email_address;
                    usr.first_name = model.fullname;
                    usr.is_email_verified = 1;
                    usr.is_active = true;
                    usr.id_user_created = "00000000-0000-0000-0000-000000000000";
                    usr.dt_created_utc = DateTime.UtcNow;

                    // map user org
                    t_map_user_org map = new t_map_user_org();
                    // The new login is made active and default in the creator's organisation and
                    // is given the creator's own user group.
                    map.is_active = 1;
                    map.is_default_org = 1;
                    map.id_user = usr.id_user;
                    map.id_org = userViewModel.id_org;
                    map.id_user_group = userViewModel.id_user_group;

                    try
                    {
                        // Entity Framework writes all four added rows in one SaveChanges
                        // transaction, so a failure stores none of them.
                        using (DbEntities dbCon = new DbEntities())
                        {
                            dbCon.t_mst_applicant.Add(mst_applicant);
                            dbCon.t_mst_user.Add( usr);
                            dbCon.t_map_org_applicant.Add(map_org_app);
                            dbCon.t_map_user_org.Add(map);
                            dbCon.SaveChanges();
                        }
                    }
                    catch (Exception ex)
                    {
                        // The exception text is shown on the form and the entered values are kept
                        // for another try.
                        ModelState.AddModelError("", ex.Message);
                        return View(model);
                    }
                    return RedirectToAction("index");

                }
            }
            catch (Exception ex)
            {
                ModelState.AddModelError("", ex.Message);
                return View(model);
            }
            // Reached when ModelState is invalid, so the form is shown again with its validation
            // messages.
            return View(model);
        }
        
        public bool IsIdentityNumberExist(string identity_no)
        {
            using (DbEntities dbCon = new DbEntities())
            {
                // Has no id_org filter, so an identity number held by an applicant in any
                // organisation counts as existing.
                var query = dbCon.t_mst_applicant.Where(x => x.identity_number.Equals(identity_no)).Select(x => x.id_applicant).Count();
                if (query > 0)
                {
                    return true;
                }
                return false;
            }

        }
       
        public async Task<ActionResult> Edit(string id)
        {
            ViewBag.IsForEdit = 1;
           

            MstApplicantFormViewModel model = MstApplicantDAL.GetDataById(id);
            if (model != null && model.id_org != UserManagementDAL.GetCurrentUser(User.Identity.Name).id_org) return HttpNotFound();
            return View(model);
        }
        // The form posts to Edit(t_mst_applicant) in ApplicantController.EditPost.cs, the copy on the applicant's own fields; two
        // Edit posts would be ambiguous to MVC.
        [NonAction]
        [HttpPost]
        [ValidateAntiForgeryToken]
        public async Task<ActionResult> Edit(MstApplicantFormViewModel model)
        {
            ViewBag.IsForEdit = 1;

            CurrentUserViewModel userViewModel = UserManagementDAL.GetCurrentUser(User.Identity.Name);

            try
            {
                if (ModelState.IsValid)
                {

                    using (DbEntities dbCon = new DbEntities())
                    {
                        // Single throws when no row matches both the id and the caller's org, and
                        // the outer catch turns that into a form error.
                        t_mst_applicant namerow = dbCon.t_mst_applicant.Where(x => x.id_applicant==model.id_applicant && x.id_org == userViewModel.id_org).Single();
                        // Kept before the email is overwritten because the linked login user is
                        // found by the old address.
                        string oldEmail = namerow.email;

                        namerow.identity_number = model.identity_number;
                        namerow.email = model.email_address;
                        namerow.name = model.fullname;
                        namerow.photo_file = model.photo_file;
                       
                        namerow.id_user_modified = userViewModel.id_user;
                        namerow.dt_modified_utc = DateTime.UtcNow;

                        // Only the first user whose email equals the old address is updated,
                        // taking the new email and name; the username is not changed.
                        var existedemail = dbCon.t_mst_user.FirstOrDefault(x => x.email != null && x.email == oldEmail);
                        if (existedemail != null)
                        {
                            existedemail.email = model.email_address;
                            existedemail.first_name = model.fullname;
                        }

                        try
                        {
                            dbCon.SaveChanges();
                        }
                        catch (Exception ex)
                        {
                            ModelState.AddModelError("", ex.Message);
                            return View(model);
                        }

                        // Reached only after SaveChanges succeeds; a save error returns the form
                        // instead.
                        return RedirectToAction("Index");
                    }
                }
            }
            catch (Exception ex)
            {
                ModelState.AddModelError("", ex.Message);
                return View(model);
            }

            return View(model);


        }
        //
        // GET: /Applicant/Delete/5

        public ActionResult Delete(string id)
        {
            if (id == null)
            {
                // A missing id is answered with 400 before any lookup runs.
                return new HttpStatusCodeResult(HttpStatusCode.BadRequest);
            }
            t_mst_applicant t_mst_applicant = db.t_mst_applicant.Find(id);
            // A row that is not found and a row owned by another organisation both get the same
            // 404.
            if (t_mst_applicant == null || t_mst_applicant.id_org != UserManagementDAL.GetCurrentUser(User.Identity.Name).id_org)
            {
                return HttpNotFound();
            }
            return View(t_mst_applicant);
        }

        //
        // POST: /Applicant/Delete/5

        [HttpPost, ActionName("Delete")]
        [ValidateAntiForgeryToken]
        public ActionResult DeleteConfirmed(string id)
        {
            t_mst_applicant t_mst_applicant = db.t_mst_applicant.Find(id);
            // The ownership check is repeated on the post, so the confirmation cannot be sent for
            // another organisation's applicant.
            if (t_mst_applicant == null || t_mst_applicant.id_org != UserManagementDAL.GetCurrentUser(User.Identity.Name).id_org) return HttpNotFound();
            db.t_mst_applicant.Remove(t_mst_applicant);
            db.SaveChanges();
            return RedirectToAction("Index");
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Disposes the shared context only when disposing is true, which releases the
                // entities tracked by the actions that used db.
                db.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
