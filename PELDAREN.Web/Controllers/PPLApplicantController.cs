/*
 * Registers a new license application for an applicant under a given SOP type. The GET action
 * builds the form model from the applicant record, hierarchy and lookup data, the documents
 * required for the SOP type and per-skill minimum dates. It renders that model and also keeps it
 * in TempData. The POST action, when model state is valid, stages one draft license row, a history
 * row and child rows for class ratings, PPCs, medical certificates, uploaded documents and a log
 * entry in one context, then commits them with a single SaveChanges. Every child row is keyed to a
 * license id generated inside the POST, not the id_trx_license the GET placed on the form.
 */
namespace PELDAREN.Web.Controllers
{
    using PELDAREN.DAL;
    using PELDAREN.Helpers;
    using PELDAREN.Models;
    using PELDAREN.ViewModels;
    using System;
    using System.Collections.Generic;
    using System.Data.Entity.Validation;
    using System.IO;
    using System.Web;
    using System.Web.Mvc;

    [Authorize]
    public partial class PPLApplicantController : Controller
    {
        //
        // GET: /PPLApplicant/

        [CustomAuthorize]
        public ActionResult Register(string id_applicant, string id_sop_type)
        {
            // The SOP type must resolve to a hierarchy record, because its category and license
            // type are read straight into the form and into the old-license query below.
            MstHierarchyLicenseViewModel mstHierarchyLicenseViewModel = MstHierarchyLicenseDAL.GetDataBySopType(id_sop_type);
            // The form gets a fresh upper-case GUID string as its license id, but the POST ignores
            // it and generates its own key for the saved rows.
            PPLRegisterFormViewModel register = new PPLRegisterFormViewModel()
            {
                id_trx_license = System.Guid.NewGuid().ToString().ToUpper(),
                id_applicant = id_applicant,
                id_license_category = mstHierarchyLicenseViewModel.id_license_category,
                id_license_type = mstHierarchyLicenseViewModel.id_license_type,
                id_sop_type = id_sop_type
            };

            // The applicant must exist, since its radio telephone number is copied on the next
            // line to prefill the form field.
            register.Applicant = MstApplicantDAL.GetApplicantById(id_applicant);
            register.radio_phone_no = register.Applicant.radio_telephone_number;

            // This supplies the aircraft class rating choices the view offers for category rating
            // rows.
            ViewBag.aircraft_category_rating = MstLookupDAL.GetAircraftClassRattingList();

            // The three child lists start empty rather than null so the view can render zero rows.
            // On post-back the POST treats a null list as having no rows.
            register.TrxLicAircraftCategoryRatingViewModel = new List<TrxLicAircraftCategoryRatingViewModel>();
            register.TrxLicPpcViewModel = new List<TrxLicPpcViewModel>();
            register.TrxLicMedicalCertificateViewModel = new List<TrxLicMedicalCertificateViewModel>();

            // The view renders one upload slot per entry in this list. The POST pairs the i-th
            // posted file input, named "[i].File", with the i-th entry, so order and count must
            // match between render and post.
            register.MstDocUploadViewModel = MstLookupDAL.GetDocListByLookupId(id_sop_type);
            // Offers the applicant's existing licenses of this license type as a dropdown, with
            // id_lookup as the value and lookup_value as the text. The chosen value returns as
            // spl_license_no and is stored as id_trx_license_old in the history row.
            ViewBag.spl_license_no = new SelectList(MstLicenseDAL.GetOldLicenseByIdApplicanAndLicenseType(id_applicant, mstHierarchyLicenseViewModel.id_license_type, mstHierarchyLicenseViewModel.id_sop_type), "id_lookup", "lookup_value");
            // The MAX_FILE_UPLOAD_SIZE parameter must exist, since its param_value is read without
            // a check.
            ViewBag.DocUploadFileSize = MstParameterDAL.GetDataById("MAX_FILE_UPLOAD_SIZE").param_value;

            ViewBag.sop_type = id_sop_type;
            ViewBag.HasLicenseMedicalCertificateHistory = true;
            // Each call looks up a minimum date for one skill code under this SOP type and passes
            // it to the view keyed by that same code.
            ViewData["SKILL01"] = MstMappingSkillLessTimeDAL.GetMinDateBySopTypeAndSkill(id_sop_type, "SKILL01");
            ViewData["SKILL02"] = MstMappingSkillLessTimeDAL.GetMinDateBySopTypeAndSkill(id_sop_type, "SKILL02");
            ViewData["SKILL03"] = MstMappingSkillLessTimeDAL.GetMinDateBySopTypeAndSkill(id_sop_type, "SKILL03");

            // TempData keeps the built model only until the next request reads it.
            TempData["register_data"] = register;
            return View(register);
        }

        // POST: /PPLApplicant/Register
        [CustomAuthorize]
        [HttpPost]
        [AcceptVerbs(HttpVerbs.Post)]
        [ValidateAntiForgeryToken]
        public ActionResult Register(PPLRegisterFormViewModel model)
        {
            // An invalid post stages and saves nothing but still ends at the redirect to Home
            // below.
            if (ModelState.IsValid)
            {
                PPLRegisterFormViewModel formModel = TempData["register_data"] as PPLRegisterFormViewModel;

                // All rows are only staged in this context until the single SaveChanges, which
                // commits them together. A failure therefore leaves none of them written.
                using (var context = new DbEntities())
                {
                    //recast id ref
                    string id_trx_license_ref = System.Guid.NewGuid().ToString().ToUpper();

                    // The license starts as a draft with NEW workflow status and empty notes.
                    // Audit fields take the signed-in user name and the server's local time.
                    context.t_trx_license.Add(new t_trx_license()
                    {
                        id_trx_license = id_trx_license_ref,
                        id_license_category = model.id_license_category,
                        id_license_type = model.id_license_type,
                        id_sop_type = model.id_sop_type,
                        id_applicant = model.id_applicant,
                        radio_phone_no = model.radio_phone_no,
                        total_flying_hours = model.total_flying_hours,
                        aircraft_category_rating = model.aircraft_category_rating,
                        license_no = model.license_no,
                        notes = "",
                        id_wf_status = WorkflowStatus.NEW,
                        is_draft = true,
                        is_active = true,
                        created_by = User.Identity.Name,
                        created_date = System.DateTime.Now,
                        updated_by = User.Identity.Name,
                        updated_date = System.DateTime.Now,
                    });

                    // The history row links the new license to the old license picked in the
                    // dropdown.
                    context.t_trx_license_his.Add(new t_trx_license_his()
                    {
                        id_trx_license_his = System.Guid.NewGuid(),
                        id_trx_license = id_trx_license_ref,
                        id_trx_license_old = model.spl_license_no,
                        is_active = true,
                        created_by = User.Identity.Name,
                        created_date = System.DateTime.Now,
                        updated_by = User.Identity.Name,
                        updated_date = System.DateTime.Now,
                    });

                    // A null list means the user added no rows of that kind, so nothing is staged.
                    if (model.TrxLicAircraftCategoryRatingViewModel != null)
                    {
                        foreach (var obj in model.TrxLicAircraftCategoryRatingViewModel)
                        {
                            context.t_trx_lic_aircraft_category_rating.Add(new t_trx_lic_aircraft_category_rating()
                            {
                                id_trx_category_rating = System.Guid.NewGuid().ToString().ToUpper(),
                                id_trx_license = id_trx_license_ref,
                                id_class_rating = obj.id_class_rating,
                                issued_date = obj.issued_date,
                                is_history = false,
                                is_active = true,
                                created_by = User.Identity.Name,
                                created_date = System.DateTime.Now,
                                updated_by = User.Identity.Name,
                                updated_date = System.DateTime.Now,
                            });
                        }
                    }

                    // PPC rows copy both the type rating id and its text, along with the checked
                    // and expiry dates, from the posted row.
                    if (model.TrxLicPpcViewModel != null)
                    {
                        foreach (var obj in model.TrxLicPpcViewModel)
                        {
                            context.t_trx_lic_ppc.Add(new t_trx_lic_ppc()
                            {
                                id_trx_license = id_trx_license_ref,
                                id_trx_lic_ppc = System.Guid.NewGuid().ToString().ToUpper(),
                                id_ppc_type_rating = obj.id_ppc_type_rating,
                                ppc_type_rating = obj.ppc_type_rating,
                                id_air_sim_type = obj.id_air_sim_type,
                                checked_date = obj.checked_date,
                                expired_date = obj.expired_date,
                                ppc_pic = obj.ppc_pic,
                                is_active = true,
                                is_history = false,
                                created_by = User.Identity.Name,
                                created_date = System.DateTime.Now,
                                updated_by = User.Identity.Name,
                                updated_date = System.DateTime.Now,
                            });
                        }
                    }

                    //declare
                    bool? is_history = null;

                    if (model.TrxLicMedicalCertificateViewModel != null)
                    {
                        // A posted certificate that already carries an id came from existing
                        // history and is flagged is_history true; rows added in the form have a
                        // null id and get false. For example, a posted row with any non-null id
                        // still gets a new GUID but is saved with is_history true.
                        foreach (var obj in model.TrxLicMedicalCertificateViewModel)
                        {
                            //set value
                            is_history = obj.id_trx_lic_med_certi != null ? true : false;

                            context.t_trx_lic_medical_certificate.Add(new t_trx_lic_medical_certificate()
                            {
                                id_trx_lic_med_certi = System.Guid.NewGuid().ToString().ToUpper(),
                                id_trx_license = id_trx_license_ref,
                                med_certi_no = obj.med_certi_no,
                                from_date = obj.from_date,
                                until_date = obj.until_date,
                                is_history = is_history,
                                is_active = true,
                                created_by = User.Identity.Name,
                                created_date = System.DateTime.Now,
                                updated_by = User.Identity.Name,
                                updated_date = System.DateTime.Now,
                            });
                        }
                    }

                    // The counter i drives both the Request.Files key "[i].File" and the index
                    // into MstDocUploadViewModel. The loop runs once per posted file input, so the
                    // posted document list needs at least that many entries or indexing throws.
                    int i = 0;
                    HttpPostedFileBase file;

                    foreach (string fileName in Request.Files)
                    {
                        //Get upload data
                        file = Request.Files["[" + i + "].File"];

                        // When no file is found under the key, a document row is still added,
                        // using whatever name, extension and data the posted model already holds
                        // for that slot.
                        if (file != null)
                        {
                            model.MstDocUploadViewModel[i].doc_file_name = file.FileName;

                            using (var binaryReader = new BinaryReader(file.InputStream))
                            {
                                model.MstDocUploadViewModel[i].doc_file_extension = Path.GetExtension(model.MstDocUploadViewModel[i].doc_file_name);
                                // The whole upload is read into memory as ContentLength bytes. The
                                // extension comes from the file name, so "scan.pdf" gives ".pdf".
                                // The stored doc_file_size is taken from the posted model, not
                                // from ContentLength.
                                model.MstDocUploadViewModel[i].doc_file_data = binaryReader.ReadBytes(file.ContentLength);
                            }
                        }

                        //Set to DB
                        context.t_trx_uploaded_document.Add(new t_trx_uploaded_document()
                        {
                            id_trx_uploaded_doc = System.Guid.NewGuid().ToString().ToUpper(),
                            id_trx_license = id_trx_license_ref,
                            id_doc_category = model.MstDocUploadViewModel[i].id_doc_category,
                            doc_file_name = model.MstDocUploadViewModel[i].doc_file_name,
                            doc_file_extension = model.MstDocUploadViewModel[i].doc_file_extension,
                            doc_file_data = model.MstDocUploadViewModel[i].doc_file_data,
                            doc_file_size = model.MstDocUploadViewModel[i].doc_file_size,
                            is_satisfied = null,
                            is_active = true,
                            created_by = User.Identity.Name,
                            created_date = System.DateTime.Now,
                            updated_by = User.Identity.Name,
                            updated_date = System.DateTime.Now,
                        });

                        // The counter advances once per file input, keeping the file key and the
                        // document list index in step.
                        i++;
                    }

                    //LOG
                    context.t_trx_log.Add(new t_trx_log()
                    {
                        id = System.Guid.NewGuid().ToString().ToUpper(),
                        id_tx = id_trx_license_ref,
                        origin_table = string.Empty,
                        log_type = LogStatus.LOGTYPE,
                        message = LogStatus.MessageFormat(LogStatus.CREATED, LogStatus.CREATED),
                        status = LogStatus.SUCCESS,
                        created_by = User.Identity.Name,
                        created_dt = System.DateTime.Now,
                    });

                    // Commits the license, history, child, document and log rows in one call.
                    try
                    {
                        context.SaveChanges();
                    }
                    catch (DbEntityValidationException e)
                    {
                        // Each entity that failed validation, along with every failing property
                        // and message, is written to the console. The exception is then rethrown,
                        // so the request fails and nothing is committed.
                        foreach (var eve in e.EntityValidationErrors)
                        {
                            Console.WriteLine("Entity of type \"{0}\" in state \"{1}\" has the following validation errors:",
                                eve.Entry.Entity.GetType().Name, eve.Entry.State);
                            foreach (var ve in eve.ValidationErrors)
                            {
                                Console.WriteLine("- Property: \"{0}\", Error: \"{1}\"",
                                    ve.PropertyName, ve.ErrorMessage);
                            }
                        }
                        throw;
                    }
                }
            }

            // Both a successful save and an invalid model end here; only an exception from
            // SaveChanges stops the redirect.
            return RedirectToAction("Index", "Home");
        }
    }
}
