/*
 * Handles aircraft registration and a renewal page. The GET Register prepares a form whose
 * document slots always come from lookup WL02, whatever the SOP type, and keeps it in TempData.
 * The POST Register runs only on a valid model. It adds a draft aircraft with a GUID made at post
 * time and the posted manufacturer, adds one document row per posted file field paired with the
 * slots by position, saves once, and redirects home. An invalid post rebuilds the ViewBag dropdown
 * placeholder and redisplays the posted model.
 */
using System;
using System.Data.Entity.Validation;
using System.Web;
using System.Web.Mvc;
using PELDAREN.DAL;
using PELDAREN.Helpers;
using PELDAREN.Models;
using PELDAREN.ViewModels;
using System.Security.Cryptography;
using System.Security.Principal;
using ModelState = System.Web.Mvc.ModelState;
using PELDAREN.Services;
using System.IO;

namespace PELDAREN.Web.Controllers
{
    public class PSPPUAircraftController : Controller
    {
        [CustomAuthorize]
        public ActionResult Register(string id_certification_type, string id_sop_type, string title_sop_type)
        {
            var model = MstHierarchyLicenseDAL.GetDataBySopType(id_sop_type);
            PSPPURegisterFormViewModel regVM = new PSPPURegisterFormViewModel();

            // The SOP type and certification type are carried on the model so they post back with
            // the form.
            regVM.id_sop_type = id_sop_type;
            regVM.id_aircraft_certificate = id_certification_type;

            ViewBag.Title = title_sop_type;

            // DropRegNO is an empty SelectListItem. It is set again on the failed POST so the view
            // finds it on both paths.
            ViewBag.DropRegNO = new SelectListItem();

            //load data form MstDocUpload
            regVM.MstDocUploadViewModel = MstLookupDAL.GetDocListByLookupId("WL02");

            // TempData keeps this model for the next request only.
            TempData["register_data"] = regVM;

            return View(regVM);
        }

        [CustomAuthorize]
        [ValidateAntiForgeryToken]
        [HttpPost]
        public ActionResult Register(PSPPURegisterFormViewModel model)
        {
            // Reading TempData consumes the stored model for this request.
            PSPPURegisterFormViewModel tempRegVM = TempData["register_data"] as PSPPURegisterFormViewModel;

            string GenAircraftId;

            if (ModelState.IsValid)
            {
                using (var db = new DbEntities())
                {
                    // The aircraft key is created here, at save time. Every document row below
                    // links to it.
                    GenAircraftId = Guid.NewGuid().ToString().ToUpper();

                    //insert to t_trx_aircraft table
                    db.t_trx_aircraft.Add(new t_trx_aircraft
                    {
                        id_trx_aircraft = GenAircraftId,
                      
                        id_manufacturer=model.id_manufacturer,

                        id_wf_status = WorkflowStatus.NEW,
                        is_draft = true,
                        is_active = true,
                        created_by = User.Identity.Name,
                        created_date = DateTime.Now,
                        updated_by = User.Identity.Name,
                        updated_date = DateTime.Now
                    });
                    //insert to t_trx_aircraft table --end

                    int xx = 0;
                    // xx walks MstDocUploadViewModel in step with the posted file fields. With two
                    // inputs, slots 0 and 1 are filled.
                    foreach (string fileName in Request.Files)
                    {
                        var file = Request.Files[fileName];
                        // A field with no file still yields a document row below, built from the
                        // slot's posted values.
                        if (file != null)
                        {
                            // file_name keeps the browser's name. Path.GetFileName drops any
                            // folder part, and Path.GetExtension keeps the leading dot, e.g. .pdf.
                            model.MstDocUploadViewModel[xx].file_name = file.FileName;
                            model.MstDocUploadViewModel[xx].doc_file_name = Path.GetFileName(file.FileName);
                            model.MstDocUploadViewModel[xx].doc_file_extension = Path.GetExtension(file.FileName);
                            model.MstDocUploadViewModel[xx].doc_file_size = file.ContentLength;
                            // The entire upload is read into memory as ContentLength bytes.
                            using (var binaryReader = new BinaryReader(file.InputStream))
                            {
                                model.MstDocUploadViewModel[xx].doc_file_data = binaryReader.ReadBytes(file.ContentLength);
                            }
                        }


                        // The size is widened from int to long, or stays null if no size was set.
                        t_trx_aircraft_doc insOrgAdmin = new t_trx_aircraft_doc()
                        {
                            id_trx_aircraft_doc = Guid.NewGuid().ToString().ToUpper(),
                            id_trx_aircraft = GenAircraftId,
                            id_doc_category = model.MstDocUploadViewModel[xx].id_doc_category,
                            doc_file_name = model.MstDocUploadViewModel[xx].doc_file_name,
                            doc_file_extension = model.MstDocUploadViewModel[xx].doc_file_extension,
                            doc_file_size = model.MstDocUploadViewModel[xx].doc_file_size == null
                                ? (long?)null
                                : Convert.ToInt64(model.MstDocUploadViewModel[xx].doc_file_size),
                            doc_file_data = model.MstDocUploadViewModel[xx].doc_file_data,
                            is_active = true,
                            created_by = User.Identity.Name,
                            created_date = DateTime.Now,
                            updated_by = User.Identity.Name,
                            updated_date = DateTime.Now
                        };

                        db.t_trx_aircraft_doc.Add(insOrgAdmin);
                        xx++;
                    }

                    try
                    {
                        // The aircraft and its documents are written in one SaveChanges.
                        // Exceptions reach the caller unchanged.
                        db.SaveChanges();
                    }
                    catch (Exception)
                    {
                        throw;
                    }
                }

            }

            if (!ModelState.IsValid)
            {
                foreach (ModelState modelState in ViewData.ModelState.Values)
                {
                    foreach (var error in modelState.Errors)
                    {
                        string iii = error.ErrorMessage;
                        Exception yyy = error.Exception;
                    }
                }

                // The placeholder is restored because ViewBag does not survive into this request.
                ViewBag.DropRegNO = new SelectListItem();
                return View(model);
            }

            return RedirectToAction("Index", "Home");
        }

        /// <summary>
        /// Renewal shows an empty renewal model and stores it in TempData for the next request.
        /// </summary>
        public ActionResult Renewal()
        {
            PSPPURenewalViewModel psppuRenewalViewModel = new PSPPURenewalViewModel();

            TempData["register_data"] = psppuRenewalViewModel;
            return View(psppuRenewalViewModel);
        }



    }
}
