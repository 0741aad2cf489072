/*
 * Shows an applicant's pre-filled TAC registration preview, saves the submitted form as a new
 * draft license with its uploaded documents, and opens the approval screen for workflow activity
 * ACT01. The GET Preview builds the view model from lookup and DAL queries, stores it in TempData
 * and renders it. The POST Preview adds one license row and one document row per posted file, then
 * writes them all in a single SaveChanges call. ApprovalAct01 loads an existing license by serial
 * number and id, and sets ViewBag flags that choose which approval sections the view shows.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using PELDAREN.Models;
using PELDAREN.Helpers;
using PELDAREN.Services;
using PELDAREN.ViewModels;
using System.IO;
using PELDAREN.DAL;

namespace PELDAREN.Web.Controllers
{
    public partial class TACApplicantController : Controller
    {
        [CustomAuthorize]
        public ActionResult Preview(string id_applicant, string id_sop_type, bool preview)
        {
            // The hierarchy entry for the SOP type supplies the license type used for the model
            // and for the old-license dropdown further down.
            var lic_pass = MstHierarchyLicenseDAL.GetDataBySopType(id_sop_type);
            TACRegisterFormViewModel Data = new TACRegisterFormViewModel();
            Data.preview = preview;
            Data.id_trx_license = Guid.NewGuid().ToString().ToUpper();
            Data.id_applicant = id_applicant;
            Data.id_license_type = lic_pass.id_license_type;
            Data.id_sop_type = id_sop_type;
            Data.id_sop_type_value = MstLookupDAL.GetLookupValueByIdLookup(id_sop_type);
            Data.Applicant = MstApplicantDAL.GetApplicantById(id_applicant);
            Data.radio_phone_no = Data.Applicant.radio_telephone_number;
            Data.TrxLicAircraftCategoryRatingViewModel = new List<TrxLicAircraftCategoryRatingViewModel>();
            // If the applicant has no stored type ratings, one blank entry marked is_history takes
            // their place, so the view always receives at least one row.
            Data.TrxLicAircraftTypeRatingViewModel = TrxLicAircraftTypeRatingDAL.GetDataByLicenseIdToTrxTypeRatingByApplicantId(id_applicant);
            if (Data.TrxLicAircraftTypeRatingViewModel == null || Data.TrxLicAircraftTypeRatingViewModel.Count() == 0)
            {
                Data.TrxLicAircraftTypeRatingViewModel = new List<TrxLicAircraftTypeRatingViewModel>();
                Data.TrxLicAircraftTypeRatingViewModel.Add(new TrxLicAircraftTypeRatingViewModel() { is_history = true });
            }
            Data.TrxLicPpcViewModel = new List<TrxLicPpcViewModel>();
            // Instrument ratings get the same fallback: a null or empty result becomes a single
            // is_history entry.
            Data.TrxLicInstrumentRatingViewModel = TrxLicInstrumentRatingDAL.GetListTrxLicInstrumentRatingFromByIdApplicant(id_applicant);

            if (Data.TrxLicInstrumentRatingViewModel == null || Data.TrxLicInstrumentRatingViewModel.Count() == 0)
            {
                Data.TrxLicInstrumentRatingViewModel = new List<TrxLicInstrumentRatingViewModel>();
                Data.TrxLicInstrumentRatingViewModel.Add(new TrxLicInstrumentRatingViewModel() { is_history = true });
            }

            Data.TrxLicMedicalCertificateViewModel = new List<TrxLicMedicalCertificateViewModel>();

            Data.MstDocUploadViewModel = MstLookupDAL.GetDocListByLookupId(id_sop_type);

            ViewBag.aircraft_category_rating = MstLookupDAL.GetAircraftClassRattingList();
            ViewBag.ratingdrop = new SelectList(MstLicAircraftTypeRattingDAL.GetMasterAircraftRatingList(), "id_mst_aircraft_type", "aircraft_type");
            ViewBag.airsimtypedrop = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");

            // Earlier licenses are looked up by applicant, license type and SOP type, and they
            // fill the license-number dropdown.
            ViewBag.ppl_license_no = new SelectList(MstLicenseDAL.GetOldLicenseByIdApplicanAndLicenseType(id_applicant, lic_pass.id_license_type, id_sop_type), "id_lookup", "lookup_value");
            // The model is kept in TempData for one following request, where the POST action reads
            // it back.
            TempData["register_data"] = Data;

            return View("Preview", Data);
        }

        [CustomAuthorize]
        [HttpPost]
        [ValidateAntiForgeryToken]
        [AcceptVerbs(HttpVerbs.Post)]
        public ActionResult Preview(TACRegisterFormViewModel model)
        {
            // Data is null if the preceding request did not store register_data.
            TACRegisterFormViewModel Data = TempData["register_data"] as TACRegisterFormViewModel;

            if (ModelState.IsValid)
            {
                using (DbEntities dbx = new DbEntities())
                {
                    // The POST action makes a new key for the license row. The uploaded-document
                    // rows below link to this key.
                    string ID_TRX_LICENSE = Guid.NewGuid().ToString().ToUpper();

                    dbx.t_trx_license.Add(new t_trx_license()
                    {
                        id_trx_license = ID_TRX_LICENSE,
                        id_license_category = model.id_license_category,
                        id_license_type = model.id_license_type,
                        id_sop_type = model.id_sop_type,
                        id_applicant = model.id_applicant,
                        aircraft_category_rating = model.aircraft_category_rating,
                        radio_phone_no = model.radio_phone_no,
                        total_flying_hours = model.total_flying_hours,
                        license_no = "",
                        notes = "",
                        id_wf_status = WorkflowStatus.NEW,
                        is_draft = true,
                        is_active = true,
                        created_by = User.Identity.Name,
                        created_date = DateTime.Now,
                        updated_by = User.Identity.Name,
                        updated_date = DateTime.Now
                    });

                    // The count serves as a positional index. It matches each posted file key
                    // "[n].File" to entry n of MstDocUploadViewModel, so that list needs at least
                    // as many entries as there are posted files.
                    int count = 0;

                    foreach (string fileName in Request.Files)
                    {
                        // The loop variable is not used. Files are fetched by position, so the nth
                        // iteration reads the field named "[n].File".
                        HttpPostedFileBase file = Request.Files["[" + count + "].File"];
                        if (file != null)
                        {
                            // When a file is present, its name, extension and bytes replace the
                            // posted values. When no file is present, the document row below uses
                            // whatever the model already holds for that entry.
                            model.MstDocUploadViewModel[count].doc_file_name = file.FileName;

                            using (BinaryReader reader = new BinaryReader(file.InputStream))
                            {
                                model.MstDocUploadViewModel[count].doc_file_extension = Path.GetExtension(model.MstDocUploadViewModel[count].doc_file_name);
                                // ContentLength sets how many bytes are read. For example, a
                                // 2048-byte upload yields a 2048-element array.
                                model.MstDocUploadViewModel[count].doc_file_data = reader.ReadBytes(file.ContentLength);
                            }
                        }

                        // A document row is added for every posted file key, whether or not the
                        // file was null. doc_file_size comes from the posted model, not from the
                        // file.
                        dbx.t_trx_uploaded_document.Add(new t_trx_uploaded_document()
                        {
                            id_trx_uploaded_doc = Guid.NewGuid().ToString().ToUpper(),
                            id_trx_license = ID_TRX_LICENSE,
                            id_doc_category = model.MstDocUploadViewModel[count].id_doc_category,
                            doc_file_name = model.MstDocUploadViewModel[count].doc_file_name,
                            doc_file_extension = model.MstDocUploadViewModel[count].doc_file_extension,
                            doc_file_data = model.MstDocUploadViewModel[count].doc_file_data,
                            doc_file_size = model.MstDocUploadViewModel[count].doc_file_size,
                            is_satisfied = null,
                            is_active = true,
                            created_by = User.Identity.Name,
                            created_date = DateTime.Now,
                            updated_by = User.Identity.Name,
                            updated_date = DateTime.Now,
                        });

                        count++;
                    }

                    try
                    {
                        // The license and all document rows are written in one SaveChanges call.
                        dbx.SaveChanges();
                    }
                    catch (Exception)
                    {
                        // Any exception while saving returns a 404 result instead of the form.
                        return HttpNotFound();
                    }
                }
            }

            // When validation fails, nothing is saved and the posted model is redisplayed.
            // Otherwise the user goes to the home page.
            if (!ModelState.IsValid)
                return View(model);

            return RedirectToAction("Index", "Home");
        }

        #region ACT 09
        [CustomAuthorize]
        public ActionResult ApprovalAct01(string p_sn, string p_id_trx_license)
        {
            // These ViewBag flags switch on the matching sections of the shared Approval view.
            ViewBag.Logs = true;
            ViewBag.ExercisePrevillege = true;
            ViewBag.TypeRating = true;
            ViewBag.Remarks = true;
            ViewBag.UploadDocumentForm = true;
            ViewBag.ReissuanceSequal = true;

            ViewBag.WFActions = WorkflowAction.GetWFActions(true, false, true);

            TACApprovalFormViewModel Data = GetLicenseTACBySnAndId(p_sn, p_id_trx_license);
            // Setting the activity name to ACT01 tells the shared Approval view which workflow
            // step this approval belongs to.
            Data.wf_activity_name = "ACT01";

            return View("Approval", Data);
        }
        #endregion
    }
}
