/*
 * Serves three pages: Register, Renewal and Revise. The Register and Renewal GETs fill a view
 * model and any ViewBag data the view needs, and store the model in TempData. Each POST, when
 * valid, adds an aircraft row with a freshly generated uppercase GUID and one document row per
 * checklist slot reached, saves them in one SaveChanges call and redirects to Home/Index. The
 * saved aircraft id never comes from the TempData model here. Invalid posts save nothing and
 * redisplay the form. Revise only shows a blank renewal model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using PELDAREN.DAL;
using PELDAREN.ViewModels;
using PELDAREN.Models;
using System.IO;
using PELDAREN.Helpers;

namespace PELDAREN.Web.Controllers
{
    public class PerpanjanganSPPUController : Controller
    {
        #region ------------ REGISTER PERPANJANGAN SPPU -----------

        /// <summary>
        /// id_certification_type is stored as id_aircraft_certificate, and title_sop_type is used
        /// only as the page title. The document checklist is looked up by id_sop_type, so each SOP
        /// type can ask for a different set of documents.
        /// </summary>
        [CustomAuthorize]
        public ActionResult Register(string id_certification_type, string id_sop_type, string title_sop_type)
        {
            var check = MstHierarchyLicenseDAL.GetDataBySopType(id_sop_type);

            var model = new PSPPURegisterFormViewModel();

            model.id_sop_type = id_sop_type;
            model.id_aircraft_certificate = id_certification_type;
            ViewBag.Title = title_sop_type;

            model.MstDocUploadViewModel = MstLookupDAL.GetDocListByLookupId(id_sop_type);
            // The model is kept in TempData for the next request only. The POST reads it back, but
            // its ids are generated afresh.
            TempData["register_data"] = model;

            return View(model);
        }

        [ValidateAntiForgeryToken]
        [HttpPost]
        [CustomAuthorize]
        public ActionResult Register(PSPPURegisterFormViewModel model)
        {
            // Reading the entry schedules its removal after this request. The aircraft id saved
            // below does not depend on it.
            var data = TempData["register_data"] as PSPPURegisterFormViewModel;

            if (ModelState.IsValid)
            {
                using (var _dbContext = new DbEntities())
                {
                    // Every successful post creates a distinct aircraft id, whatever id the form
                    // carried. Each document row below gets its own GUID and points back to this
                    // one.
                    var newUIdA = Guid.NewGuid().ToString().ToUpper();

                    _dbContext.t_trx_aircraft.Add(new t_trx_aircraft()
                    {
                        id_trx_aircraft = newUIdA,
                        id_manufacturer = model.id_manufacturer,
                        id_wf_status = WorkflowStatus.NEW,
                        is_draft = true,
                        is_active = true,
                        created_by = User.Identity.Name,
                        created_date = DateTime.Now,
                        updated_by = User.Identity.Name,
                        updated_date = DateTime.Now,
                    });

                    var counter = 0;
                    // Files are paired with checklist slots by index, in Request.Files order.
                    // Example: 3 slots and 5 files give 3 document rows. 3 slots and 1 file give 1
                    // row. If the checklist was not posted back, the null check stops the loop at
                    // the first file.
                    foreach (string file in Request.Files)
                    {
                        if (model.MstDocUploadViewModel == null || counter >= model.MstDocUploadViewModel.Count())
                        {
                            break;
                        }
                        HttpPostedFileBase mPostedFile = Request.Files[file];
                        // When a slot gets no file object, its row below is still built from
                        // whatever name, data and size the posted slot already holds.
                        if (mPostedFile != null)
                        {
                            model.MstDocUploadViewModel[counter].file_name = mPostedFile.FileName;
                            model.MstDocUploadViewModel[counter].doc_file_name = Path.GetFileName(mPostedFile.FileName);
                            model.MstDocUploadViewModel[counter].doc_file_extension = Path.GetExtension(mPostedFile.FileName);
                            model.MstDocUploadViewModel[counter].doc_file_size = mPostedFile.ContentLength;
                            // Disposing the reader also closes the upload stream. ReadBytes
                            // returns up to ContentLength bytes, so a 1024-byte file gives 1024
                            // bytes.
                            using (var binReader = new BinaryReader(mPostedFile.InputStream))
                            {
                                model.MstDocUploadViewModel[counter].doc_file_data = binReader.ReadBytes(mPostedFile.ContentLength);
                            }
                        }
                        // A row is created for every slot reached even without file content; name,
                        // extension and size are taken from the posted file.
                        t_trx_aircraft_doc docList = new t_trx_aircraft_doc
                        {
                            id_trx_aircraft_doc = Guid.NewGuid().ToString().ToUpper(),
                            id_trx_aircraft = newUIdA,
                            id_doc_category = model.MstDocUploadViewModel[counter].id_doc_category,
                            doc_file_name = model.MstDocUploadViewModel[counter].doc_file_name,
                            doc_file_extension = model.MstDocUploadViewModel[counter].doc_file_extension,
                            doc_file_data = model.MstDocUploadViewModel[counter].doc_file_data,
                            doc_file_size = model.MstDocUploadViewModel[counter].doc_file_size == null ? (long?)null : (long)model.MstDocUploadViewModel[counter].doc_file_size,
                            is_active = true,
                            created_by = User.Identity.Name,
                            created_date = DateTime.Now,
                            updated_by = User.Identity.Name,
                            updated_date = DateTime.Now
                        };

                        _dbContext.t_trx_aircraft_doc.Add(docList);
                        counter++;
                    }

                    // The aircraft row and all its document rows are written together by this
                    // single call. Any exception is rethrown unchanged, so the action does not
                    // redirect.
                    try
                    {
                        //submit model
                        _dbContext.SaveChanges();
                    }
                    catch (Exception)
                    {
                        throw;
                    }
                }
            }
            // Validation errors are only read into locals; an invalid post redisplays the form
            // with its errors.
            if (!ModelState.IsValid)
            {
                foreach (ModelState modelState in ViewData.ModelState.Values)
                {
                    foreach (ModelError error in modelState.Errors)
                    {
                        var errorMessage = error.ErrorMessage;
                        var exception = error.Exception;
                    }

                }
                return View(model);
            }

            return RedirectToAction("Index", "Home");
        }

        #endregion

        #region ------------ RENEWAL PERPANJANGAN SPPU -----------

        /// <summary>
        /// The manufacturer drop-down uses id_lookup as each option's value and lookup_value as its
        /// text. The registration-number list starts empty, and no document checklist is loaded
        /// into the blank model here.
        /// </summary>
        [CustomAuthorize]
        public ActionResult Renewal(string id_certification_type, string id_sop_type, string title_sop_type)
        {
            var model = new PerpanjanganSPPURenewalViewModel();

            var manufacturer = MstLookupDAL.GetAircraftManufacturer();
            ViewBag.manufacturer_name = new SelectList(manufacturer, "id_lookup", "lookup_value");

            // TempData holds this blank model only until it is read in a later request. The
            // Renewal POST reads it, but does not take the aircraft id from it.
            TempData["register_data"] = model;

            var regisNumb = new List<SelectListItem>();
            ViewBag.RegisNumb = regisNumb;

            return View(model);
        }

        [ValidateAntiForgeryToken]
        [HttpPost]
        [CustomAuthorize]
        public ActionResult Renewal(PerpanjanganSPPURenewalViewModel model)
        {
            // The read consumes the entry after this request ends. The id below is always newly
            // generated.
            var data = TempData["register_data"] as PerpanjanganSPPURenewalViewModel;

            if (ModelState.IsValid)
            {
                using (var _dbContext = new DbEntities())
                {
                    var newUIdA = Guid.NewGuid().ToString().ToUpper();

                    // id_manufacturer is read from the nested manufacturer view model. The post
                    // must bind that nested object for this line to run without a null reference.
                    _dbContext.t_trx_aircraft.Add(new t_trx_aircraft()
                    {
                        id_trx_aircraft = newUIdA,
                        id_manufacturer = model.MstManufacturerViewModel.id_manufacturer,
                        id_wf_status = WorkflowStatus.NEW,
                        is_draft = true,
                        is_active = true,
                        created_by = User.Identity.Name,
                        created_date = DateTime.Now,
                        updated_by = User.Identity.Name,
                        updated_date = DateTime.Now,
                    });

                    var counter = 0;
                    // Pairing is by index, as in Register. Because the GET loads no checklist,
                    // document rows appear only if the posted form supplies one. Otherwise the
                    // null check stops the loop at once, and only the aircraft row is saved.
                    foreach (string file in Request.Files)
                    {
                        if (model.MstDocUploadViewModel == null || counter >= model.MstDocUploadViewModel.Count())
                        {
                            break;
                        }
                        HttpPostedFileBase mPostedFile = Request.Files[file];
                        if (mPostedFile != null)
                        {
                            model.MstDocUploadViewModel[counter].file_name = mPostedFile.FileName;
                            model.MstDocUploadViewModel[counter].doc_file_name = Path.GetFileName(mPostedFile.FileName);
                            model.MstDocUploadViewModel[counter].doc_file_extension = Path.GetExtension(mPostedFile.FileName);
                            model.MstDocUploadViewModel[counter].doc_file_size = mPostedFile.ContentLength;
                            // Disposing the reader closes the upload stream too. A file of
                            // ContentLength 300 yields 300 bytes.
                            using (var binReader = new BinaryReader(mPostedFile.InputStream))
                            {
                                model.MstDocUploadViewModel[counter].doc_file_data = binReader.ReadBytes(mPostedFile.ContentLength);
                            }
                        }
                        // A document row is added per slot reached, with name, extension and size
                        // taken from the posted file.
                        t_trx_aircraft_doc docList = new t_trx_aircraft_doc
                        {
                            id_trx_aircraft_doc = Guid.NewGuid().ToString().ToUpper(),
                            id_trx_aircraft = newUIdA,
                            id_doc_category = model.MstDocUploadViewModel[counter].id_doc_category,
                            doc_file_name = model.MstDocUploadViewModel[counter].doc_file_name,
                            doc_file_extension = model.MstDocUploadViewModel[counter].doc_file_extension,
                            doc_file_data = model.MstDocUploadViewModel[counter].doc_file_data,
                            doc_file_size = model.MstDocUploadViewModel[counter].doc_file_size == null ? (long?)null : (long)model.MstDocUploadViewModel[counter].doc_file_size,
                            is_active = true,
                            created_by = User.Identity.Name,
                            created_date = DateTime.Now,
                            updated_by = User.Identity.Name,
                            updated_date = DateTime.Now
                        };

                        _dbContext.t_trx_aircraft_doc.Add(docList);
                        counter++;
                    }

                    // One SaveChanges call persists the aircraft row and its document rows
                    // together. A failure is rethrown, so no redirect happens.
                    try
                    {
                        //submit model
                        _dbContext.SaveChanges();
                    }
                    catch (Exception)
                    {
                        throw;
                    }
                }
            }
            // Errors are gathered, and an invalid post redisplays the form with its errors.
            if (!ModelState.IsValid)
            {
                foreach (ModelState modelState in ViewData.ModelState.Values)
                {
                    foreach (ModelError error in modelState.Errors)
                    {
                        var errorMessage = error.ErrorMessage;
                        var exception = error.Exception;
                    }

                }
                // ViewBag does not survive between requests, so both drop-down sources are rebuilt
                // before the form is shown again. The registration list is again empty.
                ViewBag.manufacturer_name = new SelectList(MstLookupDAL.GetAircraftManufacturer(), "id_lookup", "lookup_value");
                ViewBag.RegisNumb = new List<SelectListItem>();
                return View(model);
            }

            return RedirectToAction("Index", "Home");
        }

        #endregion
        /// <summary>
        /// Shows the renewal view with a blank model. It stores nothing in TempData and writes
        /// nothing to the database.
        /// </summary>
        public ActionResult Revise()
        {
            var model = new PerpanjanganSPPURenewalViewModel();

            return View(model);
        }

    }
}
