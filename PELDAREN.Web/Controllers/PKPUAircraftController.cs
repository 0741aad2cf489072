/*
 * Registers a new aircraft application with its uploaded documents. The GET action builds a form
 * model with a fresh uppercase GUID, the session's organization and a document checklist, and
 * stores that model in TempData. The POST action reads the model back so the saved aircraft row
 * reuses the id the form was built with. On a valid post it adds one aircraft row and one document
 * row per checklist slot reached, saves them with a single SaveChanges call and redirects to
 * Home/Index. An invalid post saves nothing and shows the form again.
 */
using System;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using PELDAREN.DAL;
using PELDAREN.Helpers;
using PELDAREN.Models;
using PELDAREN.ViewModels;

namespace PELDAREN.Web.Controllers
{
    public class PKPUAircraftController : Controller
    {
        public PKPUAircraftController()
        {
        }

        #region ------------ REGISTER PKPU AIRCRAFT -----------

        /// <summary>
        /// The organization id comes from the session key "orgId". If that key is missing, the cast
        /// yields null, and that null is passed to the organization lookup and stored as
        /// id_aircraft_org. The sub-records are created empty, so each form section starts with an
        /// object rather than null.
        /// </summary>
        [CustomAuthorize]
        public ActionResult Register(string id_sop_type)
        {
            var model = new PKPUAircraftFormViewModel();
            var orgId = Session["orgId"] as string;
            model.MstOrganizationViewModel = MstOrganizationDAL.GetOrganizationById(orgId);
            // Guid.ToString() gives the 36-character hyphenated form, so ToUpper only changes the
            // hex letters a–f. This is the id the POST reuses through TempData.
            model.id_trx_aircraft = Guid.NewGuid().ToString().ToUpper();
            model.id_aircraft_org = orgId;
            model.id_sop_type = id_sop_type;
            model.RealeaseMortgageRecord = new RealeaseMortgageRecord();
            model.IderaEvaluationRecordsForm = new IderaEvaluationRecordsForm();
            model.ChangeOwnership = new ChangeOwnership();
            model.MortageRecord = new MortageRecord();
            model.Evaluation = new Evaluation();
            model.MstDocUploadViewModel = MstLookupDAL.GetDocListByLookupId("WL05");
                           
            TempData["register_data"] = model;

            return View(model);
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        [AcceptVerbs(HttpVerbs.Post)]
        [CustomAuthorize]
        public ActionResult Register(PKPUAircraftFormViewModel model)
        {
          // Reading the key marks it for removal once this request ends. The cast gives null if
          // the GET's entry is gone, and then a new GUID is used below instead of the form's id.
          var data = TempData["register_data"] as PKPUAircraftFormViewModel;

            if (ModelState.IsValid)
            {
                

                using (var _dbContext = new DbEntities())
                {
                    var newUIdA = data != null && !string.IsNullOrEmpty(data.id_trx_aircraft)
                        ? data.id_trx_aircraft
                        : Guid.NewGuid().ToString().ToUpper();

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

                    // counter pairs each posted file, in Request.Files order, with the checklist
                    // slot of the same index. Example: with 3 slots and 5 files, rows are added
                    // for files 1 to 3 and the loop stops at the fourth. With 5 slots and 2 files,
                    // only 2 rows are added. A null checklist gives no document rows.
                    var counter = 0;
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
                            // Disposing the BinaryReader also closes the upload's input stream.
                            // ReadBytes reads up to ContentLength bytes, so a 2048-byte file gives
                            // a 2048-element array.
                            using (var binReader = new BinaryReader(mPostedFile.InputStream))
                            {
                                model.MstDocUploadViewModel[counter].doc_file_data = binReader.ReadBytes(mPostedFile.ContentLength);
                            }
                        }
                        // Every slot reached gets a row, even without file content; its name,
                        // extension and size come from the posted file.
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

                    // The aircraft row and all document rows are written by this one call. Any
                    // exception is rethrown unchanged, so no redirect happens.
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
            // On an invalid post the form is shown again with its errors.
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
                // The organization is reloaded only when the posted model did not carry it. The
                // TempData entry is put back, falling back to the posted model, so the next post
                // can still find an id.
                if (model.MstOrganizationViewModel == null)
                {
                    model.MstOrganizationViewModel = MstOrganizationDAL.GetOrganizationById(Session["orgId"] as string);
                }
                TempData["register_data"] = data ?? model;
                return View(model);
            }

            return RedirectToAction("Index", "Home");
        }

        #endregion
    }
}
