/*
 * Lets an applicant renew a license in two steps. The GET action assembles a registration view
 * model from several DAL lookups: the applicant, the last license, the type ratings, the
 * validation data and the required document list. It also fills the dropdown lists in ViewBag and
 * renders the form. The POST action turns the submitted model into a new draft license record.
 * Child rows for aircraft type ratings, medical certificates, one validation check and the
 * uploaded documents are added to a single DbEntities context, and one SaveChanges call writes
 * them all.
 */
#region references
using PELDAREN.DAL;
using PELDAREN.Helpers;
using PELDAREN.Models;
using PELDAREN.ViewModels;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Mvc;
#endregion
namespace PELDAREN.Web.Controllers
{
    public partial class ValidasiApplicantController : Controller
    {
        #region Validasi

        /// <summary>
        /// Builds the renewal form. The sop type picks the hierarchy entry whose license category
        /// and type are copied into the model, and most other data is loaded by applicant id.
        /// </summary>
        [CustomAuthorize]

        public ActionResult Renewal(string id_applicant, string id_sop_type)
        {
            // mst_license is dereferenced below with no null check, so the sop type must match a
            // hierarchy entry.
            MstHierarchyLicenseViewModel mst_license = MstHierarchyLicenseDAL.GetDataBySopType(id_sop_type);

            ValidasiRegisterFormViewModel model = new ValidasiRegisterFormViewModel();
            // The POST action makes its own fresh id and does not read this value back.
            model.id_trx_license = System.Guid.NewGuid().ToString().ToUpper();
            model.id_applicant = id_applicant;
            model.id_license_category = mst_license.id_license_category;
            model.id_license_type = mst_license.id_license_type;
            model.id_sop_type = id_sop_type;
            model.Applicant = MstApplicantDAL.GetApplicantById(id_applicant);
            model.TrxLicenseViewModel = TrxLicenseDAL.GetTheLastMstLicenseToTrxByIdApplicant(id_applicant);
            // The medical certificate list starts empty, while the view is told there is history,
            // so certificate rows come only from what the user enters.
            model.TrxLicMedicalCertificateViewModel = new List<TrxLicMedicalCertificateViewModel>();
            model.TrxLicAircraftTypeRatingViewModel = TrxLicAircraftTypeRatingDAL.GetDataByLicenseIdToTrxTypeRatingByApplicantId(id_applicant);
            model.TrxLicenseValidationViewModel = TrxLicValidationDAL.GetTrxLicValidationByLicenseMstId(id_applicant);
            model.MstDocUploadViewModel = MstLookupDAL.GetDocListByLookupId(id_sop_type);
            ViewBag.Position = new SelectList(MstLookupDAL.GetLookupListByGroup("position"), "id_lookup", "lookup_value");
            ViewBag.sop_type = id_sop_type;
            ViewBag.HasLicenseMedicalCertificateHistory = true;
            // The upload size limit is read from the parameter table and passed to the view as a
            // string, so the view can check file sizes.
            ViewBag.DocUploadFileSize = MstParameterDAL.GetDataById("MAX_FILE_UPLOAD_SIZE").param_value;
            ViewBag.type_ratting = new SelectList(MstLicAircraftTypeRattingDAL.GetMasterAircraftRatingList(), "id_mst_aircraft_type", "aircraft_type");
            // The license type dropdown is limited to the lookup ids LC02, LC04 and LC06.
            ViewBag.LicenseType = new SelectList(MstLookupDAL.GetLicenseTypeList().Where(a => a.id_lookup == "LC02" || a.id_lookup == "LC04" || a.id_lookup == "LC06"), "id_lookup", "lookup_value");
            // Lists the applicant's earlier licenses of the same license type, so one can be
            // picked as the validation license number.
            ViewBag.validation_license_no = new SelectList(MstLicenseDAL.GetOldLicenseRenewalByIdApplicanAndLicenseType(id_applicant, mst_license.id_license_type), "id_lookup", "lookup_value");

            // Puts the model in TempData under "register_data" so that a following request can
            // read it.
            TempData["register_data"] = model;

            return View(model);
        }


        /// <summary>
        /// Saves a renewal draft. Nothing is written unless ModelState is valid, and either way the
        /// action ends in a redirect rather than showing the form again.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        [AcceptVerbs(HttpVerbs.Post)]
        [CustomAuthorize]

        public ActionResult Renewal(ValidasiRegisterFormViewModel model)
        {
            ValidasiRegisterFormViewModel tempModel = TempData["renewal_data"] as ValidasiRegisterFormViewModel;

            if (ModelState.IsValid)
            {
                // create draft
                using (var context = new DbEntities())
                {
                    // Every row added below uses this new key as its license link. The license row
                    // itself is saved with workflow status NEW, as a draft and active.
                    var id_trx_license = System.Guid.NewGuid().ToString().ToUpper();

                    // save new license
                    context.t_trx_license.Add(
                    new t_trx_license
                    {
                        id_trx_license = id_trx_license,
                        id_license_category = model.id_license_category,
                        id_license_type = model.id_license_type,
                        id_sop_type = model.id_sop_type,
                        id_applicant = model.id_applicant,
                        aircraft_type_rating = model.TrxLicenseViewModel.aircraft_type_rating,
                        total_flying_hours = model.TrxLicenseViewModel.total_flying_hours,
                        license_no = model.TrxLicenseViewModel.license_no,
                        remarks_references = model.remarks_references,
                        lic_expired_date = model.TrxLicenseViewModel.lic_expired_date,
                        id_wf_status = WorkflowStatus.NEW,
                        is_draft = true,
                        is_active = true,
                        created_by = User.Identity.Name,
                        created_date = DateTime.Now,
                        updated_by = User.Identity.Name,
                        updated_date = DateTime.Now,
                    });

                    // A null type rating list means no rows are posted, so the loop is skipped.
                    if (model.TrxLicAircraftTypeRatingViewModel != null)
                    {
                        // save new aircraft rating
                        foreach (var aircraft in model.TrxLicAircraftTypeRatingViewModel)
                        {
                            // A rating row is saved only when it has both an issued date and a
                            // non-empty name. Blank rows from the form are dropped.
                            if (aircraft.issued_date != null && aircraft.type_rating_name != null && aircraft.type_rating_name != "")
                            {
                                // Every saved rating is marked as history.
                                context.t_trx_lic_aircraft_type_rating.Add(

                                    new t_trx_lic_aircraft_type_rating
                                    {
                                        id_trx_type_rating = System.Guid.NewGuid().ToString().ToUpper(),
                                        id_trx_license = id_trx_license,
                                        type_rating_name = aircraft.type_rating_name,
                                        issued_date = aircraft.issued_date,
                                        is_history = true,
                                        is_active = true,
                                        created_by = User.Identity.Name,
                                        created_date = DateTime.Now,
                                        updated_by = User.Identity.Name,
                                        updated_date = DateTime.Now
                                    });

                            }
                        }
                    }
                    // Set for each certificate in the loop, so after the loop it holds only the
                    // value of the last one.
                    bool? HasPreviousMedicalCertificate = null;

                    if (model.TrxLicMedicalCertificateViewModel != null)
                    {
                        // save new medical certificate
                        foreach (var med in model.TrxLicMedicalCertificateViewModel)
                        {
                            // A posted row that already has an id is marked as history (is_history
                            // true). A row without an id is new and gets false. For example, one
                            // existing certificate and one newly entered certificate give true and
                            // then false.
                            HasPreviousMedicalCertificate = med.id_trx_lic_med_certi == null ? false : true;
                            context.t_trx_lic_medical_certificate.Add(
                            new t_trx_lic_medical_certificate
                            {
                                id_trx_lic_med_certi = System.Guid.NewGuid().ToString().ToUpper(),
                                id_trx_license = id_trx_license,
                                med_certi_no = med.med_certi_no,
                                from_date = med.from_date,
                                until_date = med.until_date,
                                is_history = HasPreviousMedicalCertificate,
                                is_active = true,
                                created_by = User.Identity.Name,
                                created_date = DateTime.Now,
                                updated_by = User.Identity.Name,
                                updated_date = DateTime.Now
                            });
                        }
                    }

                    // save license check data

                    context.t_trx_lic_validation.Add(new t_trx_lic_validation
                    {
                        id_trx_lic_validation = System.Guid.NewGuid().ToString().ToUpper(),
                        id_trx_license = id_trx_license,
                        id_validation_type = "VAL01",
                        id_position = model.TrxLicenseValidationViewModel.id_position,
                        state_of_issue = model.TrxLicenseValidationViewModel.state_of_issue,
                        pic_validation = model.pic_value,
                        first_officer_validation = model.firstofficer_Value,
                        from_check_date = model.TrxLicenseValidationViewModel.from_check_date,
                        until_check_date = model.TrxLicenseValidationViewModel.until_check_date,
                        is_history = false,
                        is_active = true,
                        created_by = User.Identity.Name,
                        created_date = DateTime.Now,
                        updated_by = User.Identity.Name,
                        updated_date = DateTime.Now,

                        id_lic_type_validation = model.TrxLicenseValidationViewModel.id_lic_type_validation

                    });

                    // save required document

                    int i = 0;

                    // The loop counts the entries in Request.Files, but each file is looked up by
                    // position with the key "[i].File". Position i is also used to index
                    // MstDocUploadViewModel, so the form must post files in the same order as the
                    // document list.
                    foreach (string file in Request.Files)
                    {
                        var fileBase = Request.Files["[" + i + "].File"];
                        // When no file is posted for position i, a document row is still added
                        // using only the values posted in the model for that position.
                        if (fileBase != null)
                        {
                            // The file name, extension and bytes from the upload overwrite
                            // whatever the model posted for this document.
                            model.MstDocUploadViewModel[i].doc_file_name = fileBase.FileName;
                            using (var reader = new BinaryReader(fileBase.InputStream))
                            {
                                model.MstDocUploadViewModel[i].doc_file_extension = Path.GetExtension(model.MstDocUploadViewModel[i].doc_file_name);
                                // ReadBytes with ContentLength reads the whole upload into memory.
                                // For example, a 200 KB file becomes a 204800-byte array.
                                model.MstDocUploadViewModel[i].doc_file_data = reader.ReadBytes(fileBase.ContentLength);
                            }

                        }

                        // doc_file_size comes from the posted model and is not taken from the
                        // upload's length.
                        context.t_trx_uploaded_document.Add(
                      new t_trx_uploaded_document
                      {
                          id_trx_uploaded_doc = System.Guid.NewGuid().ToString().ToUpper(),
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

                        // Moves to the next document position, keeping the form key and the list
                        // index in step.
                        i++;
                    }


                    string ErrMessage = "";
                    try
                    {
                        // One SaveChanges call writes the license and all its child rows. If it
                        // throws, the user is sent to the error page instead of Home.
                        context.SaveChanges();
                    }

                    catch (Exception ex)
                    {
                        // The exception message is kept only in this local variable, which is not
                        // used after the redirect.
                        ErrMessage = ex.Message.ToString();
                        return RedirectToAction("InternalError", "Error");

                    }
                }
            }
            // This is set just before a redirect, so the current request never renders it.
            ViewBag.ratingdrop = new SelectList(MstLicAircraftTypeRattingDAL.GetMasterAircraftRatingList(), "id_mst_aircraft_type", "aircraft_type");
            // Both a successful save and an invalid model end up here.
            return RedirectToAction("Index", "Home");

        }

        #endregion
    }
}
