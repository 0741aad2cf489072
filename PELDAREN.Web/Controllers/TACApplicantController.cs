/*
 * These controller actions cover TAC license applications: an approval view, a JSON endpoint keyed
 * by license type, and GET/POST pairs for first registration and renewal. Each GET builds a
 * TACRegisterFormViewModel from lookup and DAL calls and stores it in TempData under
 * "register_data" or "renewal_data". The matching POST reads that entry back, so the GET must run
 * first, and reading TempData uses the entry up. Each POST then queues a license row, a history
 * row, a TAC link row and one uploaded-document row per listed document in one DbEntities context,
 * and writes them with a single SaveChanges.
 */
using PELDAREN.DAL;
using PELDAREN.Helpers;
using PELDAREN.Models;
using PELDAREN.ViewModels;
using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace PELDAREN.Web.Controllers
{
    public partial class TACApplicantController : Controller
    {
        /// <summary>
        /// Loads the license identified by serial number and transaction id, marks it with activity
        /// "ACTV", and renders the shared "Approval" view instead of a view named after the action.
        /// </summary>
        [CustomAuthorize]
        public ActionResult Views(string p_sn, string p_id_trx_license)
        {
            // These flags set up the Approval view for this action: the upload status and both
            // note panels are off, while the upload form and accept-name display are on.
            ViewBag.documentUploadStatus = false;
            ViewBag.UploadDocumentForm = true;
            ViewBag.documentUploadNote = false;
            ViewBag.CreateNote = false;
            ViewBag.ViewAcceptName = true;
            TACApprovalFormViewModel model = GetLicenseTACBySnAndId(p_sn, p_id_trx_license);

            model.wf_activity_name = "ACTV";
            return View("Approval", model);
        }

        /// <summary>
        /// Returns JSON with the applicant's TAC license data for the given type plus two strings
        /// chosen by type code. JsonRequestBehavior.AllowGet lets a plain GET request receive the
        /// result.
        /// </summary>
        public ActionResult GetLicense(string id_applicant, string id_license_type)
        {
            string radiotelephony = string.Empty;
            string navigasi = string.Empty;
            string object_model = MstLookupDAL.GetLicenseTACByIdApplicantAndLicenseType(id_applicant, id_license_type);
            ViewBag.DocUploadFileSize = MstParameterDAL.GetDataById("MAX_FILE_UPLOAD_SIZE").param_value;
            // Each known type code maps to a pair of strings. For example, "TAC02" gives
            // "cpl-link" and "not-registered-cpl". Any other code hits the default branch, so both
            // strings stay empty and the JSON still carries the keys with "" values.
            switch (id_license_type)
            {
                case "TAC01":
                    radiotelephony = "ppl-link";
                    navigasi = "not-registered-ppl";
                    break;
                case "TAC02":
                    radiotelephony = "cpl-link";
                    navigasi = "not-registered-cpl";
                    break;
                case "TAC03":
                    radiotelephony = "atpl-link";
                    navigasi = "not-registered-atpl";
                    break;
                case "TAC04":
                    radiotelephony = "foo-link";
                    navigasi = "not-registered-foo";
                    break;
                case "TAC05":
                    radiotelephony = "fac-link";
                    navigasi = "not-registered-fac";
                    break;
                case "TAC06":
                    radiotelephony = "fe-link";
                    navigasi = "not-registered-fe";
                    break;

                default:
                    break;
            }

            return Json(new
            {
                view_data = object_model,
                radiotelephony= radiotelephony,
                navigasi = navigasi
            }, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Prepares a blank registration form. The SOP type decides the license category and type
        /// through the hierarchy lookup, and the same SOP type selects the list of documents the
        /// applicant must upload.
        /// </summary>
        [CustomAuthorize]
		public ActionResult Register(string id_applicant, string id_sop_type)
		{

            MstHierarchyLicenseViewModel HierarchyLicense = MstHierarchyLicenseDAL.GetDataBySopType(id_sop_type);

            TACRegisterFormViewModel model = new TACRegisterFormViewModel();
            // This GUID only lives in the view model. The POST action makes its own new id for the
            // stored license, so this value is never the saved key.
            model.id_trx_license = Guid.NewGuid().ToString().ToUpper();
            model.id_applicant = id_applicant;           
            model.id_license_category = HierarchyLicense.id_license_category;
            model.id_license_type = HierarchyLicense.id_license_type;
            model.id_sop_type = id_sop_type;
            model.id_sop_type_value = MstLookupDAL.GetLookupValueByIdLookup(id_sop_type);
            model.Applicant = MstApplicantDAL.GetApplicantById(id_applicant);
            model.MstDocUploadViewModel = MstLookupDAL.GetDocListByLookupId(id_sop_type);
            model.TrxLicTacViewModel = new TrxLicTacViewModel();
            // The license-type drop-down lists the TAC types returned for this applicant, using
            // id_lookup as the value and lookup_value as the text.
            ViewBag.lisence_type = new SelectList(MstLookupDAL.GetLicenseTypeTAC(id_applicant), "id_lookup", "lookup_value");
            // The server-built model goes through TempData so the POST can take category, type,
            // SOP type and applicant from it rather than from form fields.
            TempData["register_data"] = model;
            return View(model);
        }

        /// <summary>
        /// Builds the new license from two sources. Category, type, SOP type and applicant come
        /// from the TempData copy. The TAC link, the previous license id and the document list come
        /// from the posted form.
        /// </summary>
        [HttpPost, ValidateAntiForgeryToken, CustomAuthorize, AcceptVerbs(HttpVerbs.Post)]
        public ActionResult Register(TACRegisterFormViewModel model)
        {
            TACRegisterFormViewModel data = TempData["register_data"] as TACRegisterFormViewModel;
            // When validation fails or the TempData entry is missing, no rows are added and the
            // request falls through to the final redirect. A repeated POST without a fresh GET has
            // its TempData entry already used, so it ends here the same way.
            if (ModelState.IsValid && data != null)
            {
                using (DbEntities db = new DbEntities())
                {
                    // The one id is shared by the license, history, TAC link and document rows,
                    // which ties all four kinds of row together.
                    string new_id_trx_license = Guid.NewGuid().ToString().ToUpper();
                    // A new license starts as a draft with status NEW, no license number, empty
                    // notes and radio phone number, and zero flying hours.
                    db.t_trx_license.Add(new t_trx_license
                    {
                        id_trx_license = new_id_trx_license,
                        id_license_category = data.id_license_category,
                        id_license_type = data.id_license_type,                        
                        id_sop_type = data.id_sop_type,
                        id_applicant = data.id_applicant,
                        radio_phone_no = "",
                        total_flying_hours = 0,
                        license_no = null,
                        notes = "",
                        id_wf_status = WorkflowStatus.NEW,
                        is_draft = true,
                        is_active = true,
                        created_by = User.Identity.Name,
                        created_date = DateTime.Now,
                        updated_by = User.Identity.Name,
                        updated_date = DateTime.Now
                    });

                    // The history row links the new license to last_id_trx_license as it was
                    // posted with the form.
                    db.t_trx_license_his.Add(new t_trx_license_his
                    {
                        id_trx_license_his = Guid.NewGuid(),
                        id_trx_license = new_id_trx_license,
                        id_trx_license_old = model.last_id_trx_license,
                        is_active = true,
                        created_by = User.Identity.Name,
                        created_date = DateTime.Now,
                        updated_by = User.Identity.Name,
                        updated_date = DateTime.Now
                    });

                    // Both link_tac and link_tac_ro take the posted link_tac value.
                    db.t_trx_lic_tac.Add(new t_trx_lic_tac
                    {
                        id_trx_lic_tac = Guid.NewGuid().ToString().ToUpper(),
                        id_trx_license = new_id_trx_license,
                        id_license_type = model.TrxLicTacViewModel.id_license_type,
                        link_tac = model.TrxLicTacViewModel.link_tac,
                        link_tac_ro = model.TrxLicTacViewModel.link_tac,
                        is_history = false,
                        is_active = true,
                        created_by = User.Identity.Name,
                        created_date = DateTime.Now,
                        updated_by = User.Identity.Name,
                        updated_date = DateTime.Now
                    });
                    // The counter runs in step with the foreach, so it serves as the index into
                    // the posted document list and into the file field names.
                    var counter = 0;
                    foreach (var item in model.MstDocUploadViewModel)
                    {
                        // Files are looked up by a key built from the counter. For example, the
                        // third document has counter 2 and reads "[2].File".
                        HttpPostedFileBase file = Request.Files["["+counter+"].File"];
                        // When no file arrives under that key, the entry keeps whatever file name
                        // and data were posted with the form.
                        if (file != null)
                        {
                            model.MstDocUploadViewModel[counter].doc_file_name = file.FileName;
                            using (var binaryReader = new System.IO.BinaryReader(file.InputStream))
                            {
                                // Reads exactly ContentLength bytes, so the whole file is held in
                                // memory as a byte array.
                                model.MstDocUploadViewModel[counter].doc_file_data = binaryReader.ReadBytes(file.ContentLength);
                            }
                        }
                        // One document row is queued for every list entry, even when no file came
                        // with it. The extension and size are copied from the posted model, not
                        // worked out from the file.
                        t_trx_uploaded_document uploaded_document = new t_trx_uploaded_document
                        {
                            id_trx_uploaded_doc = Guid.NewGuid().ToString().ToUpper(),
                            id_trx_license = new_id_trx_license,
                            id_doc_category = model.MstDocUploadViewModel[counter].id_doc_category,
                            doc_file_name = model.MstDocUploadViewModel[counter].doc_file_name,
                            doc_file_extension = model.MstDocUploadViewModel[counter].doc_file_extension,
                            doc_file_data = model.MstDocUploadViewModel[counter].doc_file_data,
                            doc_file_size = model.MstDocUploadViewModel[counter].doc_file_size,
                            is_satisfied = model.MstDocUploadViewModel[counter].is_satisfied,
                            is_active = true,
                            created_by = User.Identity.Name,
                            created_date = DateTime.Now,
                            updated_by = User.Identity.Name,
                            updated_date = DateTime.Now
                        };
                        db.t_trx_uploaded_document.Add(uploaded_document);
                        counter++;
                    }

                    // The Add calls only queue rows. SaveChanges writes them all together, and any
                    // exception during the save returns a 404 result instead of an error page.
                    try
                    {
                        db.SaveChanges();
                        return RedirectToAction("Index", "Home");
                    }
                    catch (Exception)
                    {
                        return HttpNotFound();
                    }
                }
            }
            return RedirectToAction("Index", "Home");
        }
        
        /// <summary>
        /// Prepares a renewal form in the same way as Register. It also finds the applicant's
        /// existing license for this type and SOP type and loads its TAC link data so the form
        /// shows the current values.
        /// </summary>
        [CustomAuthorize]
        public ActionResult Renewal(string id_applicant, string id_sop_type)
        {
            MstHierarchyLicenseViewModel HierarchyLicense = MstHierarchyLicenseDAL.GetDataBySopType(id_sop_type);
            TACRegisterFormViewModel model = new TACRegisterFormViewModel();
            model.id_trx_license = Guid.NewGuid().ToString().ToUpper();
            model.id_applicant = id_applicant;
            model.id_license_category = HierarchyLicense.id_license_category;
            model.id_license_type = HierarchyLicense.id_license_type;
            model.id_sop_type = id_sop_type;
            model.id_sop_type_value = MstLookupDAL.GetLookupValueByIdLookup(id_sop_type);
            model.Applicant = MstApplicantDAL.GetApplicantById(id_applicant);
            model.MstDocUploadViewModel = MstLookupDAL.GetDocListByLookupId(id_sop_type);
            // This lookup is used for its id_trx_license, which identifies the license being
            // renewed.
            model.TrxLicTacViewModel = TrxLicTacDAL.GetTrxLicenseByIdApplicanAndLicenseType(id_applicant, HierarchyLicense.id_license_type, model.id_sop_type);

            // The previous license id is kept before the view model is replaced, because the next
            // lookup loads TAC data by that id.
            string last_id_trx_license = model.TrxLicTacViewModel.id_trx_license;
            model.TrxLicTacViewModel = new TrxLicTacViewModel();
            model.TrxLicTacViewModel = TrxLicTacDAL.GetTrxLicTacByLicenseId(last_id_trx_license);
            
            // The drop-down pre-selects the license type stored on the previous TAC record.
            ViewBag.lisence_type = new SelectList(MstLookupDAL.GetLicenseTypeTAC(id_applicant), "id_lookup", "lookup_value", model.TrxLicTacViewModel.id_license_type);
            // The TempData copy carries the previous license's TAC data and id to the renewal
            // POST.
            TempData["renewal_data"] = model;
            return View(model);
        }

        /// <summary>
        /// Follows the same flow as the registration POST, except that the old license id, the
        /// license type and the link come from the TempData copy rather than from posted fields.
        /// Only the document list is taken from the posted model.
        /// </summary>
        [CustomAuthorize, HttpPost, ValidateAntiForgeryToken, AcceptVerbs(HttpVerbs.Post)]
        public ActionResult Renewal(TACRegisterFormViewModel model)
        {
            // A missing entry sends the request straight to the final redirect with nothing saved.
            // This happens when the GET was skipped or the entry was already read.
            TACRegisterFormViewModel data = TempData["renewal_data"] as TACRegisterFormViewModel;
            if (ModelState.IsValid && data != null)
            {
                using (DbEntities db = new DbEntities())
                {
                    string new_id_trx_license = Guid.NewGuid().ToString().ToUpper();
                    var license_no = (from a in db.t_trx_license 
                                                        where a.id_applicant == model.id_applicant && a.id_sop_type == "WL23"
                                                        select a.license_no).FirstOrDefault();

                    // The renewal is created as a new draft license with status NEW and no license
                    // number, the same way as a first registration.
                    db.t_trx_license.Add(new t_trx_license
                    {
                        id_trx_license = new_id_trx_license,
                        id_license_category = data.id_license_category,
                        id_license_type = data.id_license_type,                        
                        id_sop_type = data.id_sop_type,
                        id_applicant = data.id_applicant,
                        radio_phone_no = "",
                        total_flying_hours = 0,
                        license_no = null,
                        notes = "",
                        id_wf_status = WorkflowStatus.NEW,
                        is_draft = true,
                        is_active = true,
                        created_by = User.Identity.Name,
                        created_date = DateTime.Now,
                        updated_by = User.Identity.Name,
                        updated_date = DateTime.Now
                    });

                    // The history row points back to the license found during the GET, which
                    // chains the renewal to the license it replaces.
                    db.t_trx_license_his.Add(new t_trx_license_his
                    {
                        id_trx_license_his = Guid.NewGuid(),
                        id_trx_license = new_id_trx_license,
                        id_trx_license_old = data.TrxLicTacViewModel.id_trx_license,
                        is_active = true,
                        created_by = User.Identity.Name,
                        created_date = DateTime.Now,
                        updated_by = User.Identity.Name,
                        updated_date = DateTime.Now
                    });

                    // The TAC link row copies both link fields from the previous license's link.
                    db.t_trx_lic_tac.Add(new t_trx_lic_tac
                    {
                        id_trx_lic_tac = Guid.NewGuid().ToString().ToUpper(),
                        id_trx_license = new_id_trx_license,
                        id_license_type = data.TrxLicTacViewModel.id_license_type,
                        link_tac = data.TrxLicTacViewModel.link_tac,
                        link_tac_ro = data.TrxLicTacViewModel.link_tac,
                        is_history = false,
                        is_active = true,
                        created_by = User.Identity.Name,
                        created_date = DateTime.Now,
                        updated_by = User.Identity.Name,
                        updated_date = DateTime.Now
                    });

                    // The counter pairs each document entry with its "[n].File" upload field, the
                    // same way as in Register.
                    var counter = 0;

                    foreach (var item in model.MstDocUploadViewModel)
                    {
                        HttpPostedFileBase file = Request.Files["[" + counter + "].File"];
                        // An entry without an uploaded file keeps its posted name and data, and
                        // its row is still queued below.
                        if (file != null)
                        {
                            model.MstDocUploadViewModel[counter].doc_file_name = file.FileName;
                            using (var binaryReader = new System.IO.BinaryReader(file.InputStream))
                            {
                                model.MstDocUploadViewModel[counter].doc_file_data = binaryReader.ReadBytes(file.ContentLength);
                            }
                        }
                        // Extension, size and the is_satisfied flag come from the posted model for
                        // each entry.
                        t_trx_uploaded_document uploaded_document = new t_trx_uploaded_document
                        {
                            id_trx_uploaded_doc = Guid.NewGuid().ToString().ToUpper(),
                            id_trx_license = new_id_trx_license,
                            id_doc_category = model.MstDocUploadViewModel[counter].id_doc_category,
                            doc_file_name = model.MstDocUploadViewModel[counter].doc_file_name,
                            doc_file_extension = model.MstDocUploadViewModel[counter].doc_file_extension,
                            doc_file_data = model.MstDocUploadViewModel[counter].doc_file_data,
                            doc_file_size = model.MstDocUploadViewModel[counter].doc_file_size,
                            is_satisfied = model.MstDocUploadViewModel[counter].is_satisfied,
                            is_active = true,
                            created_by = User.Identity.Name,
                            created_date = DateTime.Now,
                            updated_by = User.Identity.Name,
                            updated_date = DateTime.Now
                        };
                        db.t_trx_uploaded_document.Add(uploaded_document);
                        counter++;
                    }

                    // Every queued row is written by this one save. Any exception returns a 404
                    // result, and success redirects home.
                    try
                    {
                        db.SaveChanges();
                        return RedirectToAction("Index", "Home");
                    }
                    catch (Exception)
                    {
                        return HttpNotFound();
                    }
                }
            }
            return RedirectToAction("Index", "Home");
        }
    }
}
