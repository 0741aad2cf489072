/*
 * Handles the renewal form post and opens an existing renewal for revision. The POST Renewal
 * action creates a new draft license under a fresh id and a history row that links it to the old
 * license. It then copies each posted child collection (medical certificates, category ratings,
 * PPC checks, instrument ratings, type ratings) and each uploaded document under that same id, and
 * commits all of them with a single SaveChanges. If validation or the save fails, it refills the
 * dropdowns and shows the form again; otherwise it redirects to the home page. RenewalRevise loads
 * a renewal by serial number and license id, prepares the dropdowns and the upload size limit, and
 * stores the view model in TempData under "revise_data" for a later request.
 */
using System;
using System.IO;
using System.Linq;
using PELDAREN.Models;
using PELDAREN.ViewModels;
using PELDAREN.DAL;
using System.Web;
using System.Web.Mvc;
using PELDAREN.Helpers;

namespace PELDAREN.Web.Controllers
{
    public partial class ATPLRenewalController : Controller
    {
        // POST: /ATPLRenewal/Renewal
        [CustomAuthorize]
        [HttpPost]
        [ValidateAntiForgeryToken]
        [AcceptVerbs(HttpVerbs.Post)]
        public ActionResult Renewal(ATPLRegisterViewModel model)
        {
            var _model = TempData["renewal_data"] as ATPLRegisterViewModel;
            // ModelState is checked here and again after the save, because a failed SaveChanges
            // adds a model error that sends the user back to the form.
            if (ModelState.IsValid)
            {
                using (DbEntities db = new DbEntities())
                {
                    // This uppercase GUID string is the key of the new license, and every child
                    // row built below points to it through id_trx_license.
                    var _id = Guid.NewGuid().ToString().ToUpper();
                    // atpl_license_no holds the id of the old master license, not its number; the
                    // number is looked up here, and FirstOrDefault leaves license_no null when no
                    // master row matches.
                    var _licenseNo = db.t_mst_license.Where(a => a.id_mst_license == model.atpl_license_no).Select(a => a.license_no).FirstOrDefault();
                    // The renewal starts as an active draft in workflow status NEW, with creator
                    // and updater both set to the current user.
                    t_trx_license license = new t_trx_license
                    {
                        id_trx_license = _id,
                        id_license_category = model.id_license_category,
                        id_license_type = model.id_license_type,
                        id_sop_type = model.id_sop_type,
                        id_applicant = model.id_applicant,
                        aircraft_category_rating = model.aircraft_category_rating,
                        radio_phone_no = model.radio_phone_no,
                        total_flying_hours = model.total_flying_hours,
                        license_no = _licenseNo,
                        notes = "",
                        id_wf_status = WorkflowStatus.NEW,
                        is_draft = true,
                        is_active = true,
                        created_by = System.Web.HttpContext.Current.User.Identity.Name,
                        created_date = DateTime.Now,
                        updated_by = System.Web.HttpContext.Current.User.Identity.Name,
                        updated_date = DateTime.Now
                    };
                    db.t_trx_license.Add(license);

                    // The history row records the link from the new license id to the old license
                    // id taken from the form.
                    var licHistory = new t_trx_license_his
                    {
                        id_trx_license_his = Guid.NewGuid(),
                        id_trx_license = _id,
                        id_trx_license_old = model.atpl_license_no,
                        is_active = true,
                        created_by = System.Web.HttpContext.Current.User.Identity.Name,
                        created_date = DateTime.Now,
                        updated_by = System.Web.HttpContext.Current.User.Identity.Name,
                        updated_date = DateTime.Now
                    };
                    db.t_trx_license_his.Add(licHistory);

                    // A row that arrives with an existing id was carried over from the old license
                    // and is marked is_history true; a row added in the form has a null id and
                    // gets false. For example, two posted certificates, one with an id and one
                    // without, are saved as true and false, and both get fresh ids.
                    bool? isHistory = null;
                    if (model.TrxLicMedicalCertificateViewModel != null)
                    {
                        foreach (TrxLicMedicalCertificateViewModel medicalCertificate in model.TrxLicMedicalCertificateViewModel)
                        {
                            isHistory = medicalCertificate.id_trx_lic_med_certi == null ? false : true;
                            var _medicalCertificate = new t_trx_lic_medical_certificate
                            {
                                id_trx_lic_med_certi = Guid.NewGuid().ToString().ToUpper(),
                                id_trx_license = _id,
                                med_certi_no = medicalCertificate.med_certi_no,
                                from_date = medicalCertificate.from_date,
                                until_date = medicalCertificate.until_date,
                                is_history = isHistory,
                                is_active = true,
                                created_by = System.Web.HttpContext.Current.User.Identity.Name,
                                created_date = DateTime.Now,
                                updated_by = System.Web.HttpContext.Current.User.Identity.Name,
                                updated_date = DateTime.Now
                            };
                            db.t_trx_lic_medical_certificate.Add(_medicalCertificate);
                        }
                    }

                    if (model.TrxLicAircraftCategoryRatingViewModel != null)
                    {
                        foreach (TrxLicAircraftCategoryRatingViewModel acr in model.TrxLicAircraftCategoryRatingViewModel)
                        {
                            // Category ratings are always saved with is_history true, whether or
                            // not the posted row had an id.
                            var _acr = new t_trx_lic_aircraft_category_rating
                            {
                                id_trx_category_rating = Guid.NewGuid().ToString().ToUpper(),
                                id_trx_license = _id,
                                id_class_rating = acr.id_class_rating,
                                issued_date = acr.issued_date,
                                is_history = true,
                                is_active = true,
                                created_by = System.Web.HttpContext.Current.User.Identity.Name,
                                created_date = DateTime.Now,
                                updated_by = System.Web.HttpContext.Current.User.Identity.Name,
                                updated_date = DateTime.Now
                            };
                            db.t_trx_lic_aircraft_category_rating.Add(_acr);
                        }
                    }

                    isHistory = null;
                    if (model.TrxLicPpcViewModel != null)
                    {
                        foreach (TrxLicPpcViewModel ppc in model.TrxLicPpcViewModel)
                        {
                            isHistory = ppc.id_trx_lic_ppc == null ? false : true;
                            var _ppc = new t_trx_lic_ppc
                            {
                                id_trx_license = _id,
                                id_trx_lic_ppc = Guid.NewGuid().ToString().ToUpper(),
                                ppc_type_rating = ppc.ppc_type_rating,
                                id_ppc_type_rating = ppc.id_ppc_type_rating,
                                id_air_sim_type = ppc.id_air_sim_type,
                                checked_date = ppc.checked_date,
                                expired_date = ppc.expired_date,
                                ppc_pic = ppc.ppc_pic,
                                is_active = true,
                                is_history = isHistory,
                                created_by = System.Web.HttpContext.Current.User.Identity.Name,
                                created_date = DateTime.Now,
                                updated_by = System.Web.HttpContext.Current.User.Identity.Name,
                                updated_date = DateTime.Now
                            };
                            db.t_trx_lic_ppc.Add(_ppc);
                        }
                    }

                    isHistory = null;
                    if (model.TrxLicInstrumentRatingViewModel != null)
                    {
                        foreach (TrxLicInstrumentRatingViewModel instrument in model.TrxLicInstrumentRatingViewModel)
                        {
                            isHistory = instrument.id_trx_lic_instrument_rating == null ? false : true;
                            // An instrument row is saved only when it has a checked date, a
                            // non-empty aircraft/simulator type and an expiry date; incomplete
                            // rows are dropped without any error.
                            if (instrument.checked_date != null &&
                                instrument.id_air_sim_type != null && instrument.id_air_sim_type != "" &&
                                instrument.expired_date != null)
                            {
                                var _instrument = new t_trx_lic_instrument_rating
                                {
                                    id_trx_lic_instrument_rating = Guid.NewGuid().ToString(),
                                    id_trx_license = _id,
                                    id_air_sim_type = instrument.id_air_sim_type,
                                    checked_date = instrument.checked_date,
                                    expired_date = instrument.expired_date,
                                    is_active = true,
                                    is_history = isHistory,
                                    created_by = System.Web.HttpContext.Current.User.Identity.Name,
                                    created_date = DateTime.Now,
                                    updated_by = System.Web.HttpContext.Current.User.Identity.Name,
                                    updated_date = DateTime.Now
                                };
                                db.t_trx_lic_instrument_rating.Add(_instrument);
                            }
                        }
                    }

                    isHistory = null;
                    if (model.TrxLicAircraftTypeRatingViewModel != null)
                    {
                        foreach (TrxLicAircraftTypeRatingViewModel aircraftType in model.TrxLicAircraftTypeRatingViewModel)
                        {
                            isHistory = aircraftType.id_trx_type_rating == null ? false : true;
                            // A type rating row is saved only when it has an issued date and a
                            // non-empty name; other rows are dropped without any error.
                            if (aircraftType.issued_date != null &&
                                    aircraftType.type_rating_name != null && aircraftType.type_rating_name != "")
                            {
                                var _aircraftType = new t_trx_lic_aircraft_type_rating
                                {
                                    id_trx_type_rating = Guid.NewGuid().ToString().ToUpper(),
                                    id_trx_license = _id,
                                    type_rating_name = aircraftType.type_rating_name,
                                    id_type_rating = aircraftType.id_type_rating,
                                    issued_date = aircraftType.issued_date,
                                    is_history = isHistory,
                                    is_active = true,
                                    created_by = System.Web.HttpContext.Current.User.Identity.Name,
                                    created_date = DateTime.Now,
                                    updated_by = System.Web.HttpContext.Current.User.Identity.Name,
                                    updated_date = DateTime.Now
                                };
                                db.t_trx_lic_aircraft_type_rating.Add(_aircraftType);
                            }
                        }
                    }

                    // index pairs the nth key of Request.Files with MstDocUploadViewModel[index]
                    // and the file field named "[index].File". MstDocUploadViewModel therefore
                    // needs at least as many entries as there are file keys, or the indexer
                    // throws.
                    int index = 0;
                    foreach (string fileName in Request.Files)
                    {
                        // When no file is posted under this name, the document row is still
                        // created from whatever the view model already holds for that entry.
                        var file = Request.Files["[" + index + "].File"];
                        if (file != null)
                        {
                            model.MstDocUploadViewModel[index].doc_file_name = file.FileName;
                            using (BinaryReader br = new BinaryReader(file.InputStream))
                            {
                                // The extension is taken from the client's file name and includes
                                // the dot, so "scan.pdf" gives ".pdf".
                                model.MstDocUploadViewModel[index].doc_file_extension = Path.GetExtension(model.MstDocUploadViewModel[index].doc_file_name);
                                // The whole upload is read into memory as a byte array.
                                // doc_file_size below still comes from the view model, not from
                                // ContentLength.
                                model.MstDocUploadViewModel[index].doc_file_data = br.ReadBytes(file.ContentLength);
                            }
                        }

                        var _document = new t_trx_uploaded_document
                        {
                            id_trx_uploaded_doc = Guid.NewGuid().ToString().ToUpper(),
                            id_trx_license = _id,
                            id_doc_category = model.MstDocUploadViewModel[index].id_doc_category,
                            doc_file_name = model.MstDocUploadViewModel[index].doc_file_name,
                            doc_file_extension = model.MstDocUploadViewModel[index].doc_file_extension,
                            doc_file_data = model.MstDocUploadViewModel[index].doc_file_data,
                            doc_file_size = model.MstDocUploadViewModel[index].doc_file_size,
                            is_satisfied = null,
                            is_active = true,
                            created_by = System.Web.HttpContext.Current.User.Identity.Name,
                            created_date = DateTime.Now,
                            updated_by = System.Web.HttpContext.Current.User.Identity.Name,
                            updated_date = DateTime.Now
                        };
                        db.t_trx_uploaded_document.Add(_document);
                        index++;
                    }

                    string errMsg = "";
                    try
                    {
                        // All rows added above are committed together by this single call; if it
                        // throws, nothing from this request is saved.
                        db.SaveChanges();
                    }
                    catch (Exception c)
                    {
                        errMsg = c.Message;
                        // The exception message becomes a form-level error, which makes the
                        // ModelState check below re-render the form.
                        ModelState.AddModelError(string.Empty, errMsg);
                    }
                }
            }
            if (!ModelState.IsValid)
            {
                // ViewBag does not survive between requests, so every dropdown the view needs has
                // to be rebuilt before the form is shown again.
                ViewBag.aircraft_category_rating = MstLookupDAL.GetAircraftClassRattingList();
                ViewBag.airsimtypedrop = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");
                ViewBag.ratingdrop = new SelectList(MstLicAircraftTypeRattingDAL.GetMasterAircraftRatingList(), "id_mst_aircraft_type", "aircraft_type");
                // The old-license dropdown lists only licenses that belong to this applicant and
                // have this license type.
                ViewBag.atpl_license_no = new SelectList(MstLicenseDAL.GetOldLicenseRenewalByIdApplicanAndLicenseType(model.id_applicant, model.id_license_type), "id_lookup", "lookup_value");
                return View(model);
            }
            // A redirect follows a successful save, so the form is not posted again if the user
            // refreshes the page.
            return RedirectToAction("Index", "Home");
        }

        [CustomAuthorize]
        public ActionResult RenewalRevise(string p_sn, string p_id_trx_license)
        {
            // Loads the renewal details, which the revise view shows, for the given serial number
            // and license id.
            ATPLRenewalApprovalViewModel viewModel = GetLicenseATPLRenewalDetailBySnAndId(p_sn, p_id_trx_license);
            ViewBag.ratingdrop = new SelectList(MstLicAircraftTypeRattingDAL.GetMasterAircraftRatingList(), "id_mst_aircraft_type", "aircraft_type");
            ViewBag.aircraft_category_rating = MstLookupDAL.GetAircraftClassRattingList();
            ViewBag.airsimtypedrop = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");
            // The maximum upload size comes from the MAX_FILE_UPLOAD_SIZE parameter row and is
            // passed to the view.
            ViewBag.DocUploadFileSize = MstParameterDAL.GetDataById("MAX_FILE_UPLOAD_SIZE").param_value;
            // AircraftOrSIM is built from the same lookup list as airsimtypedrop.
            ViewBag.AircraftOrSIM = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");
            // The document upload status control is disabled when the view is used for revision.
            ViewBag.IsDocumentUploadStatusDisabled = true;
            // The workflow activity name is set to the fixed code "ACTR" before the model is
            // stored, so the next request reads that value.
            viewModel.wf_activity_name = "ACTR";
            // TempData keeps this view model for the next request, so a later action can read it
            // under the "revise_data" key.
            TempData["revise_data"] = viewModel;
            return View("RenewalRevise", viewModel);
        }
    }
}
