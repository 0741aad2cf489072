/*
 * Registers an aircraft for an SOP type under the organization stored in the session. The GET
 * action generates the aircraft id up front, loads the document slots for the SOP type, and keeps
 * the model in TempData. The POST action saves a draft aircraft under the posted id and
 * manufacturer, plus one document row per posted file field matched to the slots by position, then
 * redirects home. When the model is invalid, nothing is written and the posted model is shown
 * again.
 */
using System;
using System.Data.Entity;
using System.IO;
using System.Web;
using System.Web.Mvc;
using PELDAREN.Helpers;
using PELDAREN.Models;
using PELDAREN.ViewModels;
using ModelState = System.Web.Mvc.ModelState;
using PELDAREN.DAL;
namespace PELDAREN.Web.Controllers
{
    public class PPRVSMsaAircraftController : Controller
    {
        [CustomAuthorize]
        public ActionResult Register(string id_sop_type)
        {
            PPRVSMsaAircraftViewModel regVM = new PPRVSMsaAircraftViewModel();
            // The organization id is read from the session. If orgId is absent there, the cast
            // gives null, and that null is used for both the lookup and id_aircraft_org.
            var orgId = Session["orgId"] as string;

            regVM.Organization = MstOrganizationDAL.GetOrganizationById(orgId);
            // The aircraft id is fixed at render time and travels with the form, so the POST saves
            // under the same id the page showed.
            regVM.id_trx_aircraft = Guid.NewGuid().ToString().ToUpper();
            regVM.id_aircraft_org = orgId;
            regVM.id_sop_type = id_sop_type;

            //load data form MstDocUpload
            regVM.MstDocUploadViewModel = MstLookupDAL.GetDocListByLookupId(id_sop_type);

            // TempData keeps the model for exactly one following request.
            TempData["register_data"] = regVM;

            return View(regVM);
        }

        [CustomAuthorize]
        [AcceptVerbs(HttpVerbs.Post)]
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult Register(PPRVSMsaAircraftViewModel model)
        {
            // Reading TempData clears it. This action does not store it again on the invalid path.
            PPRVSMsaAircraftViewModel tempRegVM = TempData["register_data"] as PPRVSMsaAircraftViewModel;
            string genAircraftId;

            if (ModelState.IsValid)
            {
                using (var db = new DbEntities())
                {
                    // The key comes from the posted model, so it is the one generated by the GET
                    // unless the form sent a different value.
                    genAircraftId = model.id_trx_aircraft;

                    //insert to t_trx_aircraft table
                    db.t_trx_aircraft.Add(new t_trx_aircraft
                    {
                        id_trx_aircraft = genAircraftId,
                        id_manufacturer = model.id_manufacturer,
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
                    // File fields are paired with MstDocUploadViewModel by position through xx, so
                    // the n-th file input fills the n-th slot.
                    foreach (string fileName in Request.Files)
                    {
                        var file = Request.Files[fileName];
                        // An empty file field still produces a document row below, built from the
                        // slot's posted values.
                        if (file != null)
                        {
                            model.MstDocUploadViewModel[xx].file_name = file.FileName;
                            model.MstDocUploadViewModel[xx].doc_file_name = Path.GetFileName(file.FileName);
                            model.MstDocUploadViewModel[xx].doc_file_extension = Path.GetExtension(file.FileName);
                            model.MstDocUploadViewModel[xx].doc_file_size = file.ContentLength;
                            // The full ContentLength bytes of the upload are read into the slot.
                            using (var binaryReader = new BinaryReader(file.InputStream))
                            {
                                model.MstDocUploadViewModel[xx].doc_file_data = binaryReader.ReadBytes(file.ContentLength);
                            }
                        }


                        // A null size stays null; otherwise the int length is widened to long, so
                        // 512 becomes 512L.
                        t_trx_aircraft_doc insOrgAdmin = new t_trx_aircraft_doc()
                        {
                            id_trx_aircraft_doc = Guid.NewGuid().ToString().ToUpper(),
                            id_trx_aircraft = genAircraftId,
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
                        // One SaveChanges stores the aircraft with all its documents. A failure is
                        // rethrown unchanged, so no redirect follows.
                        db.SaveChanges();
                    }
                    catch (Exception)
                    {
                        throw;
                    }
                }

            }

            // Invalid input skips the database and redisplays the posted model. The loop only
            // reads each error's message and exception into locals.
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
                return View(model);
            }

            return RedirectToAction("Index", "Home");



        }

    }
}
