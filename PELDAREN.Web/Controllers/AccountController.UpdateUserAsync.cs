/*
 * Saves a user's contact and address details and up to three uploaded identity images. It uses one
 * entity context, so every change lands in a single save. The caller must be a SuperAdmin or the
 * user being edited. Each upload is written to a disk folder read from app settings. Its link is
 * stored in t_mst_user_image, either by updating the user's existing row of that file type or by
 * adding a new one. The request then redirects to the Account List action.
 */
using PELDAREN.Models;
using PELDAREN.ViewModels;
using Microsoft.AspNet.Identity;
using Microsoft.AspNet.Identity.EntityFramework;
using Microsoft.AspNet.Identity.Owin;
using Microsoft.Owin.Security;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Web;
using System.Web.Mvc;
using PELDAREN.Services.UnitOfWorkService;
using PELDAREN.Services.ApplicationUserService;
using PELDAREN.DAL;
using PELDAREN.DAL.Repositories;
using static PELDAREN.Helpers.Helpers;
using PELDAREN.Helpers;
using System.Security.Policy;
using PELDAREN.Reports.paramReport;
using PELDAREN.Reports;
using System.Drawing.Imaging;
using Gma.QrCodeNet.Encoding;
using UserParameter = PELDAREN.Models.UserParameter;

namespace PELDAREN.Web.Controllers
{
    [Authorize]
    public class AccountController : Controller
    {
        #region UPDATE USER
        /// <summary>
        /// Bind limits model binding to the listed fields. Any other posted field stays at its
        /// default value on model.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public async Task<ActionResult> UpdateUserAsync([Bind(Include = "email,phone,user_id,has_mobile_notif, province_code, city_code, subdistrict_code, village_code, address,photo,reference_pelanggan,user_ppu_binaan_id,npk,fund_program_condition,pos_code,identity_card_no")] UserViewModel model)
        {
            // user_id is converted to a string and compared with the signed-in identity's user id.
            // For a non-SuperAdmin, a mismatch returns Forbidden before anything is read or
            // written.
            if (!User.IsInRole("SuperAdmin") && Convert.ToString(model.user_id) != User.Identity.GetUserId())
                return new HttpStatusCodeResult(System.Net.HttpStatusCode.Forbidden);
            using (DbEntities uow = new DbEntities())
            {
                // A missing user row only skips the field updates. The image uploads below still
                // run against model.user_id.
                var user = uow.t_mst_user.Where(m => m.user_id == model.user_id).FirstOrDefault();

                if (user != null)
                {
                    user.email = model.email;
                    user.phone = model.phone;
                    user.has_mobile_notif = model.has_mobile_notif;
                    user.province_code = model.province_code;
                    user.city_code = model.city_code;
                    user.subdistrict_code = model.subdistrict_code;
                    user.village_code = model.village_code;
                    user.address = model.address;
                    user.reference_pelanggan = model.reference_pelanggan;
                    user.user_mitra_binaan_id = model.user_ppu_binaan_id;
                    user.npk = model.npk;
                    user.fund_program_condition = model.fund_program_condition;
                    user.pos_code = model.pos_code;
                    // Marking the entry Modified makes the save write every column of the row, not
                    // only the columns set here.
                    uow.Entry(user).State = EntityState.Modified;
                }

                #region Photo Picture 
                // Link is shared by all three upload blocks, and each block overwrites it with its
                // own file's path.
                string Link = string.Empty;

                // The existing row for this user and file type is fetched first, so a new upload
                // replaces the link on that row instead of adding a second row.
                var userImage = await uow.t_mst_user_image.Where(m => m.user_id == model.user_id && m.file_type_id == (int)Enums.FileType.FotoKTP).FirstOrDefaultAsync();
                HttpPostedFileBase file = Request.Files["fileToUpload"];
                // An absent or zero-length file leaves any stored image row for this type
                // untouched.
                if (file != null && file.ContentLength > 0)
                {
                    var dir_upload_file_user_ktp = Path.Combine(System.Configuration.ConfigurationManager.AppSettings["dir_upload_file_user_ktp"]);
                    // Stored file names are a new Guid without dashes plus the uploaded file's
                    // extension, for example 32 hex characters then ".jpg". Uploads therefore
                    // never overwrite each other, and the client's file name is not kept.
                    string filename = Guid.NewGuid().ToString().Replace("-", "") + Path.GetExtension(file.FileName);
                    bool isExists = System.IO.Directory.Exists(dir_upload_file_user_ktp);
                    // The folder is created on first use so that SaveAs does not fail on a missing
                    // directory.
                    if (!isExists) Directory.CreateDirectory(dir_upload_file_user_ktp);
                    string path = Path.Combine(dir_upload_file_user_ktp, filename);
                    // The file is written to disk before the database save. If SaveChangesAsync
                    // later fails, the file stays on disk with no row pointing to it.
                    file.SaveAs(path);
                    // The stored link is a site-relative path under /upload/user/ktp/, separate
                    // from the configured disk folder.
                    Link = "/upload/user/ktp/" + filename;

                    if (userImage != null)
                    {
                        userImage.link = Link;
                        userImage.file_recieving_status = (short)Enums.FileRecievingStatus.SUDAH_UPLOAD;
                        uow.Entry(userImage).State = EntityState.Modified;
                    }
                    else
                    {
                        // The first upload of this type adds a row with status 1, the caller's
                        // user name as creator, and a fresh rowguid.
                        userImage = new t_mst_user_image
                        {
                            user_id = model.user_id,
                            file_type_id = (short)Enums.FileType.FotoKTP,
                            link = Link,
                            status = 1,
                            file_recieving_status = (short)Enums.FileRecievingStatus.SUDAH_UPLOAD,
                            created_by = User.Identity.GetUserName(),
                            created_date = DateTime.Now,
                            rowguid = Guid.NewGuid(),
                            record_id = (short)InstanceTypeEnums.Update,
                        };
                        uow.t_mst_user_image.Add(userImage);
                    }
                }
                #endregion


                #region File Picture 
                // Same steps as the photo block, for the FKKTP file type and the fileScanKTP form
                // field.
                var userImageKtp = await uow.t_mst_user_image.Where(m => m.user_id == model.user_id && m.file_type_id == (int)Enums.FileType.FKKTP).FirstOrDefaultAsync();
                HttpPostedFileBase file_scan_ktp = Request.Files["fileScanKTP"];
                if (file_scan_ktp != null && file_scan_ktp.ContentLength > 0)
                {
                    var dir_upload_file_user_ktp = Path.Combine(System.Configuration.ConfigurationManager.AppSettings["dir_upload_file_user_ktp"]);
                    string filename = Guid.NewGuid().ToString().Replace("-", "") + Path.GetExtension(file_scan_ktp.FileName);
                    bool isExists = System.IO.Directory.Exists(dir_upload_file_user_ktp);
                    if (!isExists) Directory.CreateDirectory(dir_upload_file_user_ktp);
                    string path = Path.Combine(dir_upload_file_user_ktp, filename);
                    file_scan_ktp.SaveAs(path);
                    Link = "/upload/user/ktp/" + filename;

                    if (userImageKtp != null)
                    {
                        userImageKtp.link = Link;
                        userImageKtp.file_recieving_status = (short)Enums.FileRecievingStatus.SUDAH_UPLOAD;
                        uow.Entry(userImageKtp).State = EntityState.Modified;
                    }
                    else
                    {
                        userImageKtp = new t_mst_user_image
                        {
                            user_id = model.user_id,
                            file_type_id = (short)Enums.FileType.FKKTP,
                            link = Link,
                            status = 1,
                            file_recieving_status = (short)Enums.FileRecievingStatus.SUDAH_UPLOAD,
                            created_by = User.Identity.GetUserName(),
                            created_date = DateTime.Now,
                            rowguid = Guid.NewGuid(),
                            record_id = (short)InstanceTypeEnums.Update,
                        };
                        uow.t_mst_user_image.Add(userImageKtp);
                    }
                }
                #endregion

                #region File Picture 
                // Same steps again, for the FotoNPWP file type and the fileNPWP form field. This
                // file also goes to the dir_upload_file_user_ktp folder and gets the
                // /upload/user/ktp/ link prefix.
                var userImageNPWP = await uow.t_mst_user_image.Where(m => m.user_id == model.user_id && m.file_type_id == (int)Enums.FileType.FotoNPWP).FirstOrDefaultAsync();
                HttpPostedFileBase file_Npwp = Request.Files["fileNPWP"];
                if (file_Npwp != null && file_Npwp.ContentLength > 0)
                {
                    var dir_upload_file_user_ktp = Path.Combine(System.Configuration.ConfigurationManager.AppSettings["dir_upload_file_user_ktp"]);
                    string filename = Guid.NewGuid().ToString().Replace("-", "") + Path.GetExtension(file_Npwp.FileName);
                    bool isExists = System.IO.Directory.Exists(dir_upload_file_user_ktp);
                    if (!isExists) Directory.CreateDirectory(dir_upload_file_user_ktp);
                    string path = Path.Combine(dir_upload_file_user_ktp, filename);
                    file_Npwp.SaveAs(path);
                    Link = "/upload/user/ktp/" + filename;

                    if (userImageNPWP != null)
                    {
                        userImageNPWP.link = Link;
                        userImageNPWP.file_recieving_status = (short)Enums.FileRecievingStatus.SUDAH_UPLOAD;
                        uow.Entry(userImageNPWP).State = EntityState.Modified;
                    }
                    else
                    {
                        userImageNPWP = new t_mst_user_image
                        {
                            user_id = model.user_id,
                            file_type_id = (short)Enums.FileType.FotoNPWP,
                            link = Link,
                            status = 1,
                            file_recieving_status = (short)Enums.FileRecievingStatus.SUDAH_UPLOAD,
                            created_by = User.Identity.GetUserName(),
                            created_date = DateTime.Now,
                            rowguid = Guid.NewGuid(),
                            record_id = (short)InstanceTypeEnums.Update,
                        };
                        uow.t_mst_user_image.Add(userImageNPWP);
                    }
                }
                #endregion

                // One save commits the profile changes and every added or changed image row
                // together.
                await uow.SaveChangesAsync();
            }

            // Redirects to List whether or not a user row was found.
            return RedirectToAction("List", "Account");
        }

        #endregion
    }
}
