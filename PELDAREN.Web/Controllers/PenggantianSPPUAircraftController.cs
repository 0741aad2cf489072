/*
 * Registers a replacement aircraft application with its documents. The GET builds a model with a
 * fresh uppercase GUID, the session organization and a document checklist chosen by the SOP type,
 * and stores it in TempData. The POST reuses that id when the stored model is still present and
 * adds one aircraft row plus one document row per checklist slot reached. It saves them together
 * and redirects to Home/Index. An invalid post saves nothing and returns the form.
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
    public class PenggantianSPPUAircraftController : Controller
    {
        public PenggantianSPPUAircraftController()
        {
        }

        #region ------------ REGISTER PENGGANTIAN SPPU -----------

        [CustomAuthorize]
        public ActionResult Register(string id_sop_type)
        {
            var model = new PenggantianSPPURegisterFormViewModel();

            // A missing "orgId" session value gives null, which is passed to the organization
            // lookup and stored as id_aircraft_org.
            var orgId = Session["orgId"] as string;
            model.MstOrganizationViewModel = MstOrganizationDAL.GetOrganizationById(orgId);
            model.id_trx_aircraft = Guid.NewGuid().ToString().ToUpper();
            model.id_aircraft_org = orgId;

            model.id_sop_type = id_sop_type;

            // The checklist is looked up with id_sop_type itself, so which documents are asked for
            // depends on the request's SOP type.
            model.MstDocUploadViewModel = MstLookupDAL.GetDocListByLookupId(id_sop_type);
            TempData["register_data"] = model;


            return View(model);
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        [AcceptVerbs(HttpVerbs.Post)]
        [CustomAuthorize]
        public ActionResult Register(PenggantianSPPURegisterFormViewModel model)
        {
          // Reading the entry schedules it for removal after this request. If it is missing, the
          // id falls back to a new GUID below.
          var data = TempData["register_data"] as PenggantianSPPURegisterFormViewModel;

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

                    var counter = 0;
                    // Files are matched to checklist slots by index, in Request.Files order.
                    // Example: 4 slots and 6 files give 4 document rows, while 4 slots and 1 file
                    // give 1. A null checklist stops the loop at the first file, so only the
                    // aircraft row is saved.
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
                            // Disposing the reader also closes the upload stream. ReadBytes
                            // returns up to ContentLength bytes, so a 500-byte file gives 500
                            // bytes of data.
                            using (var binReader = new BinaryReader(mPostedFile.InputStream))
                            {
                                model.MstDocUploadViewModel[counter].doc_file_data = binReader.ReadBytes(mPostedFile.ContentLength);
                            }
                        }
                        // A document row is added for every slot reached, even when no file was
                        // read for it; name, extension and size come from the uploaded file.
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

                    // One call writes the aircraft row and every document row. A failure is
                    // rethrown as is, so there is no redirect.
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
            // An invalid post saves nothing and shows the form again with its errors.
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
                // The organization is always reloaded from the session. Keep cancels the removal
                // scheduled by the read at the top, so the GET's model and its id remain for the
                // next post.
                model.MstOrganizationViewModel = MstOrganizationDAL.GetOrganizationById(Session["orgId"] as string);
                TempData.Keep("register_data");
                return View(model);
            }

            return RedirectToAction("Index", "Home");
        }

        #endregion
    }
}
