/*
 * Handles an aircraft registration form for one SOP type and a read-only approval screen. The GET
 * Register builds a view model with the organization and the document slots for the SOP type,
 * shows it, and keeps a copy in TempData. The POST Register runs only on a valid model. It adds
 * one draft aircraft row and one document row per posted file field, saves them with a single
 * SaveChanges call, then redirects home. Posted file fields are paired with MstDocUploadViewModel
 * entries by position, so the form's file inputs must follow the slot order.
 */
using System;
using System.Data.Entity;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using PELDAREN.Helpers;
using PELDAREN.Models;
using PELDAREN.ViewModels;
using ModelState = System.Web.Mvc.ModelState;
using PELDAREN.DAL;
namespace PELDAREN.Web.Controllers
{
    public class PPRVSMInitialAircraftController : Controller
    {
        /// <summary>
        /// Fills the form model from lookups keyed by id_sop_type and id_org. The page title is
        /// taken from title_sop_type as given.
        /// </summary>
        public ActionResult Register(string id_certification_type, string id_sop_type, string title_sop_type,string id_org)
        {
            var model = MstHierarchyLicenseDAL.GetDataBySopType(id_sop_type);
            PPRVSMAircarftViewModel rvsmAircraftViewModel = new PPRVSMAircarftViewModel();

            rvsmAircraftViewModel.Organization = MstOrganizationDAL.GetOrganizationById(id_org);
            rvsmAircraftViewModel.id_sop_type = id_sop_type;
            rvsmAircraftViewModel.id_aircraft_certificate = id_certification_type;

            ViewBag.Title = title_sop_type;

            // This list sets which document categories the form offers. The POST pairs the n-th
            // posted file with the n-th entry here.
            rvsmAircraftViewModel.MstDocUploadViewModel = MstLookupDAL.GetDocListByLookupId(id_sop_type);

            // TempData holds this model for the next request only, so the POST can read it back
            // once.
            TempData["register_data"] = rvsmAircraftViewModel;

            return View(rvsmAircraftViewModel);
        }

        [CustomAuthorize]
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult Register(PPRVSMAircarftViewModel model)
        {
            // Reading TempData consumes the entry. On the invalid path below it is stored again so
            // it survives another round trip.
            PPRVSMAircarftViewModel tempRegVM = TempData["register_data"] as PPRVSMAircarftViewModel;

            string GenmanageAircraftId;

            if (ModelState.IsValid)
            {
                using (var db = new DbEntities())
                {
                    // The new aircraft key is a fresh upper-case GUID string. Every document row
                    // added below points to it.
                    GenmanageAircraftId = Guid.NewGuid().ToString().ToUpper();

                    t_trx_aircraft pprvsmAircraft = new t_trx_aircraft();
                    pprvsmAircraft.id_trx_aircraft = GenmanageAircraftId;
                    // The record starts active, as a draft in NEW workflow status, with the
                    // signed-in user's name as both creator and updater.
                    pprvsmAircraft.id_wf_status = WorkflowStatus.NEW;
                    pprvsmAircraft.is_draft = true;
                    pprvsmAircraft.is_active = true;
                    pprvsmAircraft.created_by = User.Identity.Name;
                    pprvsmAircraft.created_date = DateTime.Now;
                    pprvsmAircraft.updated_by = User.Identity.Name;
                    pprvsmAircraft.updated_date = DateTime.Now;

                    db.t_trx_aircraft.Add(pprvsmAircraft);

                    // xx is the slot index for the current file field and advances once per field.
                    // With three file inputs, slots 0, 1 and 2 are filled in that order.
                    int xx = 0;
                    foreach (string fileName in Request.Files)
                    {
                        var file = Request.Files[fileName];
                        // When the field carries no file, the slot keeps its posted values, and a
                        // document row is still built from them.
                        if (file != null)
                        {
                            // file_name keeps the name exactly as the browser sent it, while
                            // Path.GetFileName strips any folder part. For example,
                            // C:\docs\cert.pdf gives cert.pdf with extension .pdf.
                            model.MstDocUploadViewModel[xx].file_name = file.FileName;
                            model.MstDocUploadViewModel[xx].doc_file_name = Path.GetFileName(file.FileName);
                            model.MstDocUploadViewModel[xx].doc_file_extension = Path.GetExtension(file.FileName);
                            model.MstDocUploadViewModel[xx].doc_file_size = file.ContentLength;
                            using (var binaryReader = new BinaryReader(file.InputStream))
                            {
                                // The whole upload is read into memory as ContentLength bytes and
                                // stored directly in the document row.
                                model.MstDocUploadViewModel[xx].doc_file_data = binaryReader.ReadBytes(file.ContentLength);
                            }
                        }


                        // A null size stays null; otherwise the int length widens to long, so 2048
                        // becomes 2048L.
                        t_trx_aircraft_doc insOrgAdmin = new t_trx_aircraft_doc()
                        {
                            id_trx_aircraft_doc = Guid.NewGuid().ToString().ToUpper(),
                            id_trx_aircraft = GenmanageAircraftId,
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
                        // A single SaveChanges writes the aircraft and all its document rows
                        // together. Any exception is rethrown unchanged, so the redirect below is
                        // never reached.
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
                        string errorMessage = error.ErrorMessage;
                        Exception exError = error.Exception;
                    }
                }
                // On failure the TempData copy is put back and the posted model, not the stored
                // one, is redisplayed.
                TempData["register_data"] = tempRegVM;
                return View(model);
            }

            return RedirectToAction("Index", "Home");
        }



        /// <summary>
        /// Builds the approval model from an existing aircraft, using id_trx_license as the
        /// aircraft id for both DAL calls and taking the .Result of each. The organization comes
        /// from the session's orgId.
        /// </summary>
        private PPRVSMAircarftViewModel GetRVSMAAircraftDetailBySnAndId(string sn, string id_trx_license)
        {
            PPRVSMAircarftViewModel rvsmAaircraftViewModel = new PPRVSMAircarftViewModel();
            rvsmAaircraftViewModel.id_trx_aircraft = TrxAircraftDAL.GetTrxAircraftById(id_trx_license).Result.id_trx_aircraft;
            rvsmAaircraftViewModel.Organization = MstOrganizationDAL.GetOrganizationById(Session["orgId"] as string);
            // Only document metadata is copied: category, label, file name and remark log. The
            // approval view gets no file bytes.
            rvsmAaircraftViewModel.MstDocUploadViewModel = TrxAircraftDocDAL.GetListTrxAircraftDocByIdTrxAircraftWithJoin(id_trx_license).Result
                .Select(d => new MstDocUploadViewModel { id_doc_category = d.id_doc_category, label_name = d.label_name, doc_file_name = d.doc_file_name, doc_remark_log = d.doc_remark_log }).ToList();
            return rvsmAaircraftViewModel;

        }

        /// <summary>
        /// Renders the shared Approval view for the aircraft identified by id_trx_license.
        /// </summary>
        public ActionResult ApprovalAct01(string sn, string id_trx_license)
        {
            var resultDetail = GetRVSMAAircraftDetailBySnAndId(sn, id_trx_license);

            return View("Approval", resultDetail);
        }



    }
}
