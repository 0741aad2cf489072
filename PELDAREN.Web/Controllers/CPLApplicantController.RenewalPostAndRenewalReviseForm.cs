/*
 * Renewal posts a renewal form for a pilot license, and RenewalRevise prepares the revise screen
 * for one. On post, Renewal builds a new draft license transaction from the form: a header row, a
 * history row linking it to the old license, and child rows for medical certificates, category
 * ratings, PPC checks, instrument ratings, type ratings and uploaded documents. All rows share one
 * new transaction id and are written with a single SaveChanges call. RenewalRevise loads an
 * existing license by serial number and id, fills ViewBag lookups, and keeps the view model in
 * TempData for the next request.
 */
using PELDAREN.DAL;
using PELDAREN.Helpers;
using PELDAREN.Models;
using PELDAREN.ViewModels;
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Net.Mail;
using System.Web.Mvc;
using System.Web;

namespace PELDAREN.Web.Controllers
{
    public partial class CPLApplicantController : Controller
    {
        #region Renewal
        #region POST
        /// <summary>
        /// Runs only for POST requests with a valid anti-forgery token; whether or not anything is
        /// saved, a normal finish redirects to Home/Index.
        /// </summary>
        [HttpPost]
        [AcceptVerbs(HttpVerbs.Post)]

        [ValidateAntiForgeryToken]
        [CustomAuthorize]
        public ActionResult Renewal(CPLRegisterFormViewModel model)
        {
            //recreate viewmodel from temp data storage
            CPLRegisterFormViewModel reviseModel = TempData["renewal_data"] as CPLRegisterFormViewModel;
            // When validation fails, nothing is added or saved and the user still lands on
            // Home/Index with no error shown.
            if (ModelState.IsValid)
            {
                // Every Add below is only tracked by this context until SaveChanges runs at the
                // end; disposing the context drops anything not yet saved.
                using (DbEntities db = new DbEntities())
                {
                    //prepare list of all data
                    string trx_license_id = System.Guid.NewGuid().ToString().ToUpper();
                    // The posted cpl_license_no is matched against id_mst_license to copy the
                    // master license number; if no row matches, FirstOrDefault gives null and the
                    // new license has no number.
                    string license_no = db.t_mst_license.Where(a => a.id_mst_license == model.cpl_license_no).Select(a => a.license_no).FirstOrDefault();

                    //general
                    db.t_trx_license.Add(new t_trx_license
                    {
                        id_trx_license = trx_license_id,
                        id_license_category = model.TrxLicenseViewModel.id_license_category,
                        id_license_type = model.TrxLicenseViewModel.id_license_type,
                        id_sop_type = model.TrxLicenseViewModel.id_sop_type,
                        id_applicant = model.TrxLicenseViewModel.id_applicant,
                        aircraft_category_rating = model.TrxLicenseViewModel.aircraft_category_rating,
                        radio_phone_no = model.TrxLicenseViewModel.radio_phone_no,
                        total_flying_hours = model.TrxLicenseViewModel.total_flying_hours,
                        license_no = license_no,
                        notes = "",
                        id_wf_status = PELDAREN.Helpers.WorkflowStatus.NEW,
                        is_draft = true,
                        is_active = true,
                        created_by = User.Identity.Name,
                        created_date = DateTime.Now,
                        updated_by = User.Identity.Name,
                        updated_date = DateTime.Now
                    });

                    //trx license history -> license Id
                    db.t_trx_license_his.Add(new t_trx_license_his
                    {
                        id_trx_license_his = Guid.NewGuid(),
                        id_trx_license = trx_license_id,
                        id_trx_license_old = model.cpl_license_no,
                        is_active = true,
                        created_by = User.Identity.Name,
                        created_date = DateTime.Now,
                        updated_by = User.Identity.Name,
                        updated_date = DateTime.Now
                    });

                    // medical certificate
                    bool? isMedicalCertHistory = null;
                    // A null collection skips this section; the flag stays null and is not used.
                    if (model.TrxLicMedicalCertificateViewModel != null)
                    {
                        
                        foreach (TrxLicMedicalCertificateViewModel doc in model.TrxLicMedicalCertificateViewModel)
                        {
                            // A row that already carries an id is flagged as history: id "ABC"
                            // gives is_history true, a null id gives false. The flag is recomputed
                            // for each row.
                            isMedicalCertHistory = doc.id_trx_lic_med_certi == null ? false : true;
                            db.t_trx_lic_medical_certificate.Add(new t_trx_lic_medical_certificate
                            {
                                id_trx_lic_med_certi = System.Guid.NewGuid().ToString().ToUpper(),
                                id_trx_license = trx_license_id,
                                med_certi_no = doc.med_certi_no,
                                from_date = doc.from_date,
                                until_date = doc.until_date,
                                is_history = isMedicalCertHistory,
                                is_active = true,
                                created_by = User.Identity.Name,
                                created_date = DateTime.Now,
                                updated_by = User.Identity.Name,
                                updated_date = DateTime.Now
                            });
                        }
                    }

                    // aircraft rating
                    if (model.TrxLicAircraftCategoryRatingViewModel != null)
                    {
                        // Category ratings get no per-row check: every posted row is saved and
                        // marked is_history true.
                        foreach (TrxLicAircraftCategoryRatingViewModel doc in model.TrxLicAircraftCategoryRatingViewModel)
                        {
                            db.t_trx_lic_aircraft_category_rating.Add(new t_trx_lic_aircraft_category_rating
                            {
                                id_trx_category_rating = System.Guid.NewGuid().ToString().ToUpper(),
                                id_trx_license = trx_license_id,
                                id_class_rating = doc.id_class_rating,
                                issued_date = doc.issued_date,
                                is_history = true,
                                is_active = true,
                                created_by = User.Identity.Name,
                                created_date = DateTime.Now,
                                updated_by = User.Identity.Name,
                                updated_date = DateTime.Now
                            });
                        }
                    }

                    // Same history rule as the medical certificates: a posted PPC row with an
                    // existing id_trx_lic_ppc is saved as history.
                    bool? isPpcHistory = null;
                    if (model.TrxLicPpcViewModel != null)
                    {
                        foreach (TrxLicPpcViewModel ppc in model.TrxLicPpcViewModel)
                        {
                            isPpcHistory = ppc.id_trx_lic_ppc == null ? false : true;
                            db.t_trx_lic_ppc.Add(new t_trx_lic_ppc
                            {
                                id_trx_license = trx_license_id,
                                id_trx_lic_ppc = System.Guid.NewGuid().ToString().ToUpper(),
                                ppc_type_rating = ppc.ppc_type_rating,
                                id_ppc_type_rating = ppc.id_ppc_type_rating,
                                id_air_sim_type = ppc.id_air_sim_type,
                                checked_date = ppc.checked_date,
                                expired_date = ppc.expired_date,
                                ppc_pic = ppc.ppc_pic,
                                is_active = true,
                                is_history = isPpcHistory,
                                created_by = User.Identity.Name,
                                created_date = DateTime.Now,
                                updated_by = User.Identity.Name,
                                updated_date = DateTime.Now
                            });
                        }
                    }

                    bool? isInstrumentRatingHistory = null;
                    if (model.TrxLicInstrumentRatingViewModel != null)
                    {
                        foreach (TrxLicInstrumentRatingViewModel doc in model.TrxLicInstrumentRatingViewModel)
                        {

                            isInstrumentRatingHistory = doc.id_trx_lic_instrument_rating == null ? false : true;
                            // Only complete rows are saved, meaning a checked date, a non-empty
                            // aircraft or simulator type and an expiry date. The history flag is
                            // computed before this check, so a skipped row still updates the
                            // variable.
                            if (doc.checked_date != null && doc.id_air_sim_type != null && doc.id_air_sim_type != "" && doc.expired_date != null)
                            {
                                db.t_trx_lic_instrument_rating.Add(new t_trx_lic_instrument_rating
                                {
                                    id_trx_lic_instrument_rating = System.Guid.NewGuid().ToString(),
                                    id_trx_license = trx_license_id,
                                    id_air_sim_type = doc.id_air_sim_type,
                                    checked_date = doc.checked_date,
                                    expired_date = doc.expired_date,
                                    is_active = true,
                                    is_history = isInstrumentRatingHistory,
                                    created_by = User.Identity.Name,
                                    created_date = DateTime.Now,
                                    updated_by = User.Identity.Name,
                                    updated_date = DateTime.Now
                                });
                            }
                        }
                    }


                    bool? isAircraftTypeRatingHistory = null;
                    if (model.TrxLicAircraftTypeRatingViewModel != null)
                    {
                        foreach (TrxLicAircraftTypeRatingViewModel doc in model.TrxLicAircraftTypeRatingViewModel)
                        {

                            isAircraftTypeRatingHistory = doc.id_trx_type_rating == null ? false : true;
                            // A type rating is saved only when it has an issued date and a
                            // non-empty id_type_rating; blank rows left in the form are dropped.
                            if ((doc.issued_date != null) && (doc.id_type_rating != null && doc.id_type_rating != ""))
                            {
                                db.t_trx_lic_aircraft_type_rating.Add(new t_trx_lic_aircraft_type_rating
                                {
                                    id_trx_type_rating = System.Guid.NewGuid().ToString().ToUpper(),
                                    id_trx_license = trx_license_id,
                                    type_rating_name = doc.type_rating_name,
                                    id_type_rating = doc.id_type_rating,
                                    issued_date = doc.issued_date,
                                    is_history = isAircraftTypeRatingHistory,
                                    is_active = true,
                                    created_by = User.Identity.Name,
                                    created_date = DateTime.Now,
                                    updated_by = User.Identity.Name,
                                    updated_date = DateTime.Now
                                });
                            }
                        }
                    }

                    // upload document
                    int fileIndex = 0;
                    // The loop runs once per posted file field and uses fileIndex instead of the
                    // key name. MstDocUploadViewModel needs at least as many entries as there are
                    // file fields, or indexing it throws.
                    foreach (string fileName in Request.Files)
                    {
                        // Files are looked up by position keys "[0].File", "[1].File" and so on.
                        // With two fields, the loop reads "[0].File" into entry 0, then "[1].File"
                        // into entry 1.
                        var file = Request.Files["[" + fileIndex + "].File"];
                        if (file != null)
                        {
                            // The uploaded file's name, its extension from Path.GetExtension, and
                            // its full contents (ContentLength bytes) overwrite what the posted
                            // entry held.
                            model.MstDocUploadViewModel[fileIndex].doc_file_name = file.FileName;
                            using (var reader = new BinaryReader(file.InputStream))
                            {
                                model.MstDocUploadViewModel[fileIndex].doc_file_extension = Path.GetExtension(model.MstDocUploadViewModel[fileIndex].doc_file_name);
                                model.MstDocUploadViewModel[fileIndex].doc_file_data = reader.ReadBytes(file.ContentLength);
                            }
                        }

                        // A document row is added even when no file came with that key; it then
                        // holds whatever the posted entry already had. doc_file_size is always
                        // taken from the posted model, never measured from the file.
                        db.t_trx_uploaded_document.Add(new t_trx_uploaded_document
                        {
                            id_trx_uploaded_doc = System.Guid.NewGuid().ToString().ToUpper(),
                            id_trx_license = trx_license_id,
                            id_doc_category = model.MstDocUploadViewModel[fileIndex].id_doc_category,
                            doc_file_name = model.MstDocUploadViewModel[fileIndex].doc_file_name,
                            doc_file_extension = model.MstDocUploadViewModel[fileIndex].doc_file_extension,
                            doc_file_data = model.MstDocUploadViewModel[fileIndex].doc_file_data,
                            doc_file_size = model.MstDocUploadViewModel[fileIndex].doc_file_size,
                            is_satisfied = null,
                            is_active = true,
                            created_by = User.Identity.Name,
                            created_date = DateTime.Now,
                            updated_by = User.Identity.Name,
                            updated_date = DateTime.Now
                        });
                        // This keeps the index in step with the next "[n].File" key.
                        fileIndex++;
                    }

                    string result = "";
                    try
                    {
                        // One SaveChanges call writes the header, history, child and document rows
                        // together.
                        db.SaveChanges();
                    }
                    catch (Exception ex)
                    {
                        result = ex.Message;
                        // The exception is rethrown, so the request fails instead of reaching the
                        // redirect.
                        throw;
                    }
                }
            }

            return RedirectToAction("Index", "Home");
        }


        /// <summary>
        /// Builds the revise view for an existing license. The view model is stored in TempData
        /// under "revise_data", so it can be read once by the next request.
        /// </summary>
        [CustomAuthorize]
        public ActionResult RenewalRevise(string p_sn, string p_id_trx_license)
        {
            // AircraftOrSIM and airsimtypedrop are built from the same air/sim type list, so the
            // view can use either name.
            ViewBag.AircraftOrSIM = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");
            // Every value after this comes from the loaded license. The SKILL lookups read
            // TrxLicenseViewModel, so a null result here makes those lines throw.
            CPLApprovalFormViewModel viewModel = this.GetLicenseCPLDetailBySnAndId(p_sn, p_id_trx_license);
            // This sets the workflow activity name the view receives for this screen.
            viewModel.wf_activity_name = "ACTR";

            //disable upload document file
            ViewBag.IsDocumentUploadStatusDisabled = true;

            // This gives the class rating options used by the aircraft category rating section.
            ViewBag.aircraft_category_rating = MstLookupDAL.GetAircraftClassRattingList();

            ViewBag.airsimtypedrop = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");

            // Each of SKILL01, SKILL03 and SKILL04 is looked up for the license's SOP type and
            // passed to the view as a separate ViewBag value.
            ViewBag.SKILL01 = MstMappingSkillLessTimeDAL.GetMinDateBySopTypeAndSkill(viewModel.TrxLicenseViewModel.id_sop_type, "SKILL01");
            ViewBag.SKILL03 = MstMappingSkillLessTimeDAL.GetMinDateBySopTypeAndSkill(viewModel.TrxLicenseViewModel.id_sop_type, "SKILL03");
            ViewBag.SKILL04 = MstMappingSkillLessTimeDAL.GetMinDateBySopTypeAndSkill(viewModel.TrxLicenseViewModel.id_sop_type, "SKILL04");

            //save data into temp data storage for post
            TempData["revise_data"] = viewModel;

            // Renders the "RenewalRevise" view by name with the loaded model; uploads are turned
            // off through ViewBag.IsDocumentUploadStatusDisabled.
            return View("RenewalRevise", viewModel);
        }

        #endregion
        #endregion
    }
}
