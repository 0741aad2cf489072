/*
 * Handles a registration form for a major alteration request and a read-only approval screen. The
 * GET Register loads the organization, the document slots and the upload size limit into a view
 * model, stores it in TempData and renders it. The POST Register adds one draft t_trx_aircraft row
 * plus one t_trx_aircraft_doc row per posted file, saves them with a single SaveChanges and
 * redirects home, or re-renders the form when validation fails. ApprovalAct01 builds its view
 * model through a private helper that reads the aircraft, its documents and the session's
 * organization.
 */
using PELDAREN.DAL;
using PELDAREN.Helpers;
using PELDAREN.Models;
using PELDAREN.Services;
using PELDAREN.ViewModels;
using System;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace PELDAREN.Web.Controllers
{
    public class AlterationMajorAirCraftController : Controller
    {
        /// <summary>
        /// The rendered form posts back to the POST overload, which reads the TempData entry set
        /// here.
        /// </summary>
        public ActionResult Register(string id_certification_type, string id_sop_type, string title_sop_type, string id_org)
        {
            var get_sop_type = MstHierarchyLicenseDAL.GetDataBySopType(id_sop_type);
            var view_model = new AlterationMajorRegisterViewModel();
            
            view_model.Organization = MstOrganizationDAL.GetOrganizationById(id_org);
            view_model.id_sop_type = id_sop_type;
            view_model.id_aircraft_certificate = id_certification_type;
            ViewBag.Title = title_sop_type;
            // ViewBag does not survive the post, so the POST path sets this value again before
            // re-rendering.
            ViewBag.DocUploadFileSize = MstParameterDAL.GetDataById("MAX_FILE_UPLOAD_SIZE").param_value;

            // The document slots are looked up by the sop type id, and their order decides which
            // posted file fills which slot in the POST action.
            view_model.MstDocUploadViewModel = MstLookupDAL.GetDocListByLookupId(id_sop_type);

            TempData["register_data"] = view_model;

            return View(view_model);
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        [CustomAuthorize]
        public ActionResult Register(AlterationMajorRegisterViewModel model)
        {
            // Read first, which consumes the TempData entry; it is put back only on the invalid
            // path so the re-rendered form can post again.
            var get_register_session = TempData["register_data"] as AlterationMajorRegisterViewModel;

            // Rows are added and saved only when binding and validation succeeded; the same check
            // below chooses between re-rendering and redirecting.
            if (ModelState.IsValid)
            {
                using (var db = new DbEntities())
                {
                    // One upper-case GUID string keys the aircraft row and links every document
                    // row added in the loop below.
                    var id_trx_aircraft = Guid.NewGuid().ToString().ToUpper();

                    db.t_trx_aircraft.Add(new t_trx_aircraft
                    {
                        id_trx_aircraft = id_trx_aircraft,
                        id_manufacturer = model.id_manufacturer,
                        id_wf_status = WorkflowStatus.NEW,
                        is_draft = true,
                        is_active = true,
                        created_by = User.Identity.Name,
                        created_date = DateTime.Now,
                        updated_by = User.Identity.Name,
                        updated_date = DateTime.Now
                    });

                    int count_files = 0;
                    // Request.Files enumerates form field names; count_files pairs the n-th field
                    // with the n-th entry of model.MstDocUploadViewModel, so three files use
                    // indexes 0, 1 and 2, and the posted list needs at least that many entries or
                    // the indexer throws.
                    foreach (string file in Request.Files)
                    {
                        var doc_file = Request.Files[file];

                        // When no file object comes back for a field, the slot's values as bound
                        // from the form go into the document row unchanged.
                        if (doc_file != null)
                        {
                            model.MstDocUploadViewModel[count_files].file_name = doc_file.FileName;
                            // Path.GetFileName drops any directory part, so "C:\docs\a.pdf" gives
                            // "a.pdf" here while file_name keeps the full value; GetExtension then
                            // gives ".pdf".
                            model.MstDocUploadViewModel[count_files].doc_file_name = Path.GetFileName(doc_file.FileName);
                            model.MstDocUploadViewModel[count_files].doc_file_extension = Path.GetExtension(doc_file.FileName);
                            model.MstDocUploadViewModel[count_files].doc_file_size = doc_file.ContentLength;

                            using (var binaryReader = new BinaryReader(doc_file.InputStream))
                            {
                                // The file is read into memory by its declared length and stored
                                // as bytes in the document row.
                                model.MstDocUploadViewModel[count_files].doc_file_data = binaryReader.ReadBytes(doc_file.ContentLength);
                            }
                        }

                        var doc = new t_trx_aircraft_doc
                        {
                            id_trx_aircraft_doc = Guid.NewGuid().ToString().ToUpper(),
                            id_trx_aircraft = id_trx_aircraft,
                            id_doc_category = model.MstDocUploadViewModel[count_files].id_doc_category,
                            doc_file_name = model.MstDocUploadViewModel[count_files].doc_file_name,
                            doc_file_extension = model.MstDocUploadViewModel[count_files].doc_file_extension,
                            doc_file_data = model.MstDocUploadViewModel[count_files].doc_file_data,
                            doc_file_size = model.MstDocUploadViewModel[count_files].doc_file_size,
                            is_active = true,
                            created_by = User.Identity.Name,
                            created_date = DateTime.Now,
                            updated_by = User.Identity.Name,
                            updated_date = DateTime.Now
                        };

                        db.t_trx_aircraft_doc.Add(doc);

                        count_files++;
                    }

                    try
                    {
                        // Nothing reaches the database before this call, so the aircraft row and
                        // all document rows are saved together; any exception leaves the action.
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
                foreach (var item_model_state in ViewData.ModelState.Values)
                {
                    foreach (var item_error_message in item_model_state.Errors)
                    {
                        string errorMessage = item_error_message.ErrorMessage;
                        Exception exceptionError = item_error_message.Exception;
                    }
                }
                ViewBag.DocUploadFileSize = MstParameterDAL.GetDataById("MAX_FILE_UPLOAD_SIZE").param_value;
                // Restores the entry consumed at the start so the next post of the re-rendered
                // form finds it again.
                TempData["register_data"] = get_register_session;
                return View(model);
            }

            // A saved request ends on the home page.
            return RedirectToAction("Index", "Home");
        }

        /// <summary>
        /// The aircraft and its documents are both looked up by id_trx_license and read
        /// synchronously through .Result; the organization comes from the "orgId" session value,
        /// not from a parameter.
        /// </summary>
        private AlterationMajorApprovalViewModel GetAlterationMajorAircraftDetailBySnAndId(string sn, string id_trx_license)
        {
            var resultDetail = new AlterationMajorApprovalViewModel();
            var aircraft = TrxAircraftDAL.GetTrxAircraftById(id_trx_license).Result;

            resultDetail.Organization = MstOrganizationDAL.GetOrganizationById(Session["orgId"] as string);
            resultDetail.AlterationMajorRegisterViewModel = new AlterationMajorRegisterViewModel { id_trx_aircraft = aircraft.id_trx_aircraft, id_manufacturer = aircraft.id_manufacturer };
            // Only category, label, file name and remark log are copied, so file bytes are not
            // carried into the approval view.
            resultDetail.MstDocUploadViewModel = TrxAircraftDocDAL.GetListTrxAircraftDocByIdTrxAircraftWithJoin(id_trx_license).Result
                .Select(d => new MstDocUploadViewModel { id_doc_category = d.id_doc_category, label_name = d.label_name, doc_file_name = d.doc_file_name, doc_remark_log = d.doc_remark_log }).ToList();

            return resultDetail;
        }

        public ActionResult ApprovalAct01(string sn, string id_trx_license)
        {
            var resultDetail = GetAlterationMajorAircraftDetailBySnAndId(sn, id_trx_license);

            TempData["approval_data"] = resultDetail;

            // The view name is given because it differs from the action name.
            return View("Approval", resultDetail);
        }

    }
}
