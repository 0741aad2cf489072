/*
 * Registers a new ATPL license application and opens its first approval step. Register builds one
 * draft license row keyed by a fresh uppercase GUID string. It then stages history, medical
 * certificate, rating, PPC, instrument rating and uploaded-document rows that all carry that key,
 * and commits them together with a single SaveChanges. On a save failure it refills the dropdown
 * lists and shows the form again; otherwise it redirects home. ApprovalAct01 loads the license
 * details, sets view flags and lists, keeps the model in TempData and renders the shared Approval
 * view.
 */
using PELDAREN.DAL;
using PELDAREN.Helpers;
using PELDAREN.Models;
using PELDAREN.Services;
using PELDAREN.ViewModels;
using System;
using System.Data.Entity;
using System.Data.Entity.Validation;
using System.Data.SqlClient;
using System.IO;
using System.Linq.Expressions;
using System.Web;
using System.Web.Mvc;

namespace PELDAREN.Web.Controllers
{
    public partial class ATPLApplicantController : Controller
    {
        /// <summary>
        /// Both verb attributes limit this action to POST, and the request must carry a valid
        /// anti-forgery token.
        /// </summary>
        [AcceptVerbs(HttpVerbs.Post)]
        [ValidateAntiForgeryToken]
        [HttpPost]
        public ActionResult Register(ATPLRegisterViewModel model)
        {
            // When validation fails, nothing is staged or saved, and control falls through to the
            // redirect at the end instead of showing the form again.
            if (ModelState.IsValid)
            {
                // The Add calls below only stage entities in this context. Nothing reaches the
                // database until SaveChanges, and the context is disposed when the block ends.
                using (DbEntities db = new DbEntities())
                {
                    // The key is generated once and reused as the foreign key on every child row,
                    // so all rows link to the same license. It is stored as the uppercase
                    // 36-character hyphenated string form.
                    string id_trx_license = Guid.NewGuid().ToString().ToUpper();
                    // The license starts as a draft in NEW workflow status with empty license
                    // number and notes, stamped with the current user and local time for both
                    // created and updated.
                    db.t_trx_license.Add(new t_trx_license
                    {
                        id_trx_license = id_trx_license,
                        id_license_category = model.id_license_category,
                        id_license_type = model.id_license_type,
                        id_sop_type = model.id_sop_type,
                        id_applicant = model.id_applicant,
                        aircraft_category_rating = model.aircraft_category_rating,                        
                        license_no = "",
                        radio_phone_no = model.radio_phone_no,
                        total_flying_hours = model.total_flying_hours,
                        notes = "",
                        id_wf_status = PELDAREN.Helpers.WorkflowStatus.NEW,
                        is_draft = true,
                        is_active = true,
                        created_by = User.Identity.Name,
                        created_date = DateTime.Now,
                        updated_by = User.Identity.Name,
                        updated_date = DateTime.Now
                    });

                    // The history row links the new license to the earlier license number picked
                    // in the form. Its own key is a Guid value, unlike the string keys used
                    // elsewhere.
                    db.t_trx_license_his.Add(new t_trx_license_his
                    {
                        id_trx_license_his = Guid.NewGuid(),
                        id_trx_license = id_trx_license,
                        id_trx_license_old = model.cpl_license_no,
                        is_active = true,
                        created_by = User.Identity.Name,
                        created_date = DateTime.Now,
                        updated_by = User.Identity.Name,
                        updated_date = DateTime.Now
                    });

                    // Declared outside the loop but overwritten on every pass, so each row gets
                    // only its own item's value.
                    bool? is_history = null;
                    foreach (TrxLicMedicalCertificateViewModel item in model.TrxLicMedicalCertificateViewModel)
                    {
                        // An item that arrived with an existing id is stored as history (true),
                        // and a new one as false. Either way the row gets a fresh id.
                        is_history = item.id_trx_lic_med_certi != null ? true : false;
                        db.t_trx_lic_medical_certificate.Add(new t_trx_lic_medical_certificate
                        {
                            id_trx_lic_med_certi = Guid.NewGuid().ToString().ToUpper(),
                            id_trx_license = id_trx_license,
                            med_certi_no = item.med_certi_no,
                            from_date = item.from_date,
                            until_date = item.until_date,
                            is_history = is_history,
                            is_active = true,
                            created_by = User.Identity.Name,
                            created_date = DateTime.Now,
                            updated_by = User.Identity.Name,
                            updated_date = DateTime.Now
                        });
                    }

                    // Category ratings are copied one to one and always stored as current
                    // (is_history false).
                    foreach (TrxLicAircraftCategoryRatingViewModel item in model.TrxLicAircraftCategoryRatingViewModel)
                    {
                        db.t_trx_lic_aircraft_category_rating.Add(new t_trx_lic_aircraft_category_rating
                        {
                            id_trx_category_rating = Guid.NewGuid().ToString().ToUpper(),
                            id_trx_license = id_trx_license,
                            id_class_rating = item.id_class_rating,
                            issued_date = item.issued_date,
                            is_history = false,
                            is_active = true,
                            created_by = User.Identity.Name,
                            created_date = DateTime.Now,
                            updated_by = User.Identity.Name,
                            updated_date = DateTime.Now
                        });
                    }

                    // Type ratings are copied the same way and also keep the rating name shown to
                    // the user.
                    foreach (TrxLicAircraftTypeRatingViewModel item in model.TrxLicAircraftTypeRatingViewModel)
                    {
                        db.t_trx_lic_aircraft_type_rating.Add(new t_trx_lic_aircraft_type_rating
                        {
                            id_trx_type_rating = Guid.NewGuid().ToString().ToUpper(),
                            id_trx_license = id_trx_license,
                            id_type_rating = item.id_type_rating,
                            type_rating_name = item.type_rating_name,
                            issued_date = item.issued_date,
                            is_history = false,
                            is_active = true,
                            created_by = User.Identity.Name,
                            created_date = DateTime.Now,
                            updated_by = User.Identity.Name,
                            updated_date = DateTime.Now
                        });
                    }

                    // Each PPC entry is copied with its type rating, aircraft-or-simulator type,
                    // checked and expiry dates, and pic field.
                    foreach (TrxLicPpcViewModel item in model.TrxLicPpcViewModel)
                    {
                        db.t_trx_lic_ppc.Add(new t_trx_lic_ppc
                        {
                            id_trx_license = id_trx_license,
                            id_trx_lic_ppc = Guid.NewGuid().ToString().ToUpper(),
                            id_ppc_type_rating = item.id_ppc_type_rating,
                            ppc_type_rating = item.ppc_type_rating,
                            id_air_sim_type = item.id_air_sim_type,
                            checked_date = item.checked_date,
                            expired_date = item.expired_date,
                            ppc_pic = item.ppc_pic,
                            is_active = true,
                            is_history = false,
                            created_by = User.Identity.Name,
                            created_date = DateTime.Now,
                            updated_by = User.Identity.Name,
                            updated_date = DateTime.Now
                        });
                    }

                    // Unlike the other child collections, entries here are filtered before saving.
                    foreach (TrxLicInstrumentRatingViewModel item in model.TrxLicInstrumentRatingViewModel)
                    {
                        // Only complete entries are saved: both dates set and a non-empty
                        // aircraft/simulator type. Incomplete rows are skipped without any error.
                        if (item.checked_date != null && item.id_air_sim_type != null && item.id_air_sim_type != "" && item.expired_date != null)
                        {
                            // These rows are stored with is_history true, unlike the rating and
                            // PPC rows above.
                            db.t_trx_lic_instrument_rating.Add(new t_trx_lic_instrument_rating
                            {
                                id_trx_lic_instrument_rating = Guid.NewGuid().ToString().ToUpper(),
                                id_trx_license = id_trx_license,
                                id_air_sim_type = item.id_air_sim_type,
                                checked_date = item.checked_date,
                                expired_date = item.expired_date,
                                is_active = true,
                                is_history = true,
                                created_by = User.Identity.Name,
                                created_date = DateTime.Now,
                                updated_by = User.Identity.Name,
                                updated_date = DateTime.Now
                            });
                        }
                    }

                    // The counter pairs each posted file with the document entry at the same
                    // position in MstDocUploadViewModel. The enumerated name itself is not used.
                    int i = 0;
                    // Enumerating Request.Files yields field names, so the loop runs once per
                    // posted file field.
                    foreach (string file in Request.Files)
                    {
                        // Files are looked up by bracketed index, e.g. i = 2 reads the field
                        // "[2].File".
                        var document = Request.Files["[" + i + "].File"];

                        // When no file exists under that name, a row is still added, using
                        // whatever name, extension and data the model already held.
                        if (document != null)
                        {
                            model.MstDocUploadViewModel[i].doc_file_name = document.FileName;
                            using (BinaryReader reader = new BinaryReader(document.InputStream))
                            {
                                // The extension comes from the client-supplied file name, e.g.
                                // "scan.pdf" gives ".pdf".
                                model.MstDocUploadViewModel[i].doc_file_extension = Path.GetExtension(model.MstDocUploadViewModel[i].doc_file_name);
                                // The whole upload, ContentLength bytes, is read into memory and
                                // stored on the model entry.
                                model.MstDocUploadViewModel[i].doc_file_data = reader.ReadBytes(document.ContentLength);
                            }
                        }

                        // doc_file_size is taken from the posted model, not from the uploaded
                        // file's ContentLength. is_satisfied stays null for a later decision.
                        db.t_trx_uploaded_document.Add(new t_trx_uploaded_document
                        {
                            id_trx_uploaded_doc = Guid.NewGuid().ToString().ToUpper(),
                            id_trx_license = id_trx_license,
                            id_doc_category = model.MstDocUploadViewModel[i].id_doc_category,
                            doc_file_name = model.MstDocUploadViewModel[i].doc_file_name,
                            doc_file_extension = model.MstDocUploadViewModel[i].doc_file_extension,
                            doc_file_data = model.MstDocUploadViewModel[i].doc_file_data,
                            doc_file_size = model.MstDocUploadViewModel[i].doc_file_size,
                            is_satisfied = null,
                            is_active = true,
                            created_by = User.Identity.Name,
                            created_date = DateTime.Now,
                            updated_by = User.Identity.Name,
                            updated_date = DateTime.Now
                        });
                        i++;
                    }

                    string errorMessage = "";

                    // One SaveChanges writes the license and all child rows together, which Entity
                    // Framework runs as a single transaction.
                    try
                    { 
                        // Save Changes
                        db.SaveChanges();
                    }
                    
                    catch (Exception dbEx)
                    {
                        // Only the outermost exception message is shown. Details held in inner
                        // exceptions do not reach the page.
                        errorMessage = dbEx.Message.ToString();
                        ModelState.AddModelError(string.Empty, errorMessage);
                        // ViewBag does not survive the postback, so the lists the form needs are
                        // rebuilt before it is rendered again.
                        ViewBag.aircraft_category_rating = MstLookupDAL.GetAircraftClassRattingList();
                        // On this path the rating list comes from the aircraft type master, keyed
                        // by id_mst_aircraft_type.
                        ViewBag.ratingdrop = new SelectList(MstLicAircraftTypeRattingDAL.GetMasterAircraftRatingList(), "id_mst_aircraft_type", "aircraft_type");
                        ViewBag.airsimtypedrop = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");
                        // The previous-license choices are filtered by the applicant, license type
                        // and SOP type from the posted model.
                        ViewBag.cpl_license_no = new SelectList(MstLicenseDAL.GetOldLicenseByIdApplicanAndLicenseType(model.id_applicant, model.id_license_type, model.id_sop_type), "id_lookup", "lookup_value");
                        return View(model);
                    }
                }
            }

            ViewBag.ratingdrop = new SelectList(MstLookupDAL.GetAircraftRattingList(), "id_lookup", "lookup_value");
            ViewBag.airsimtypedrop = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");
            // Reached both after a successful save and when validation failed.
            return RedirectToAction("Index", "Home");
        }

        /// <summary>
        /// Opens activity ACT01 for the license identified by p_sn and p_id_trx_license.
        /// </summary>
        public ActionResult ApprovalAct01(string p_sn, string p_id_trx_license)
        {
            // These flags tell the Approval view to show its log and upload-document sections.
            ViewBag.Logs = true;
            ViewBag.UploadDocumentForm = true;
            ViewBag.activity_id = "ACT01";
            // GetWFActions decides which workflow actions the ACT01 screen offers.
            ViewBag.WFActions = WorkflowAction.GetWFActions(true, false, true);


            ViewBag.ratingdrop = new SelectList(MstLookupDAL.GetAircraftRattingList(), "id_lookup", "lookup_value");
            ViewBag.airsimtypedrop = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");
            // AircraftOrSIM uses the same lookup source as airsimtypedrop, but as its own
            // SelectList.
            ViewBag.AircraftOrSIM = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");

            // The loaded model and its TrxLicenseViewModel must be non-null, because the next line
            // reads id_sop_type from them.
            ATPLApprovalViewModel model = GetLicenseATPLDetailBySnAndId(p_sn, p_id_trx_license);
            // The medical class options depend on the license's SOP type, so this must follow the
            // load.
            ViewBag.MedicalClass = new SelectList(TrxLicMedicalCertificateDAL.GetListMedicalClassByIdSopType(model.TrxLicenseViewModel.id_sop_type), "med_certi_no", "med_certi_name");

            model.wf_activity_name = "ACT01";
            // TempData keeps the model only until the next request reads it, e.g. the post that
            // submits this approval step.
            TempData["approval_data"] = model;
            // Renders the shared "Approval" view by name rather than a view named after this
            // action.
            return View("Approval", model);

        }

        
    }
}
