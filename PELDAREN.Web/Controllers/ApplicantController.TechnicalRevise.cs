/*
 * Loads an existing technical license application by its license id and renders a form for
 * revising it. The applicant, license, WTI license and license notes are read separately and
 * copied into one form model, while ViewBag receives the dropdown lists, the upload size limit and
 * the per-section read-only flags. The applicant's job id picks the branch: two pairs of job ids
 * each get their own license list, flag set and view, and any other job id is redirected home.
 */
using PELDAREN.DAL;
using PELDAREN.Helpers;
using PELDAREN.Services;
using PELDAREN.ViewModels;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;

namespace PELDAREN.Web.Controllers
{
    public partial class ApplicantController : Controller
    {
        [CustomAuthorize]
        public ActionResult TechnicalRevise(string p_id_trx_license)
        {
            // Every data read below uses the same p_id_trx_license, so the model always shows one
            // license record and its matching applicant, WTI record and notes.
            MstApplicantTechnicalFormViewModel model = new MstApplicantTechnicalFormViewModel();
            
            MstApplicantViewModel Applicant = MstApplicantDAL.GetApplicantByIdLicenseTechnical(p_id_trx_license);
            TrxLicenseViewModel license = TrxLicenseDAL.GetLicenseTechnicalByLicenseID(p_id_trx_license);
            TrxLicenseViewModel wti = TrxLicenseDAL.GetWTILicenseTechnicalByLicenseID(p_id_trx_license);
            List<TrxLicenseNotesViewModel> licNotes = TrxLicenseNotesDAL.GetListTrxLicenseNotesTechnicalByLicenseId(p_id_trx_license);
            // The radio phone number is stored on the license but shown with the applicant's
            // fields, so it is copied across before the applicant is put on the model.
            Applicant.radio_telephone_number = license.radio_phone_no;
            model.Applicant = Applicant;
            model.License = license;
            model.WTILicense = wti;
            model.LicenseId = license.id_license_type;
            model.LicenseNo = license.license_no;
            model.TotalFlyingHours = license.total_flying_hours;
            model.AircraftCategoryRatingId = license.aircraft_category_rating;
            model.LicNotes = licNotes;

            // The maximum upload size comes from the parameter table, so the view can check
            // document uploads against it.
            ViewBag.DocUploadFileSize = MstParameterDAL.GetDataById("MAX_FILE_UPLOAD_SIZE").param_value;
            ViewBag.YesNoQuestion = MstLookupDAL.GetLookupListByGroup("YesNoQuestion");
            ViewBag.TypeRatings = new SelectList(MstLicAircraftTypeRattingDAL.GetMasterAircraftRatingList(), "id_mst_aircraft_type", "aircraft_type");
            ViewBag.CertificateClasses = new SelectList(TrxLicMedicalCertificateDAL.GetListMedicalClass(), "med_val", "med_certi_name");
            ViewBag.IsDocumentHistoryVisible = true;

            // With no WTI record, the SOP type dropdown holds only a "Select Item" placeholder
            // with an empty id; otherwise its options come from the mapping for the license's
            // type.
            if (wti == null)
            {
                List<MstLookupViewModel> wesop = new List<MstLookupViewModel>();
                wesop.Add(new MstLookupViewModel { id_lookup = "", lookup_value = "Select Item" });
                ViewBag.WTISopTypes = new SelectList(wesop, "id_lookup", "lookup_value");
            }
            else
            {
                List<MstMappingLicenseTypeAndWTIViewModel> wesopType = MstMappingLicenseTypeAndWTIDAL.GetWTISopTypeByLicenseType(license.id_license_type);
                ViewBag.WTISopTypes = new SelectList(wesopType, "SOPTypeId", "SOPTypeName");
            }

            // When there is no WTI record, WTISopTypeId keeps the model's default value.
            if(wti != null)
                model.WTISopTypeId = wti.id_sop_type;

            List<MstLookupViewModel> licTypes;
            // JOB01 and JOB06 load license list group 1 and the aircraft, simulator, position and
            // level lists, then render the default TechnicalRevise view.
            if (Applicant.job_id == "JOB01" || Applicant.job_id == "JOB06")
            {
                licTypes = MstApplicantDAL.GetApplicantLicense(1);
                ViewBag.Licenses = new SelectList(licTypes, "id_lookup", "lookup_value");

                ViewBag.AircraftCategoryRatings = MstLookupDAL.GetAircraftClassRattingList();
                ViewBag.AircraftCategoryRatingItems = new SelectList(MstLookupDAL.GetLookupListByGroup(string.Empty), "id_lookup", "lookup_value"); 
                ViewBag.AircraftOrSIM = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");
                ViewBag.PositionOrPIC = new SelectList(MstLookupDAL.GetLookupListByGroup("Position / PIC"), "lookup_value", "lookup_value");
                ViewBag.Levels = new SelectList(MstLookupDAL.GetLevel(), "lookup_value", "lookup_value");
              
                // Setting each flag to false leaves that section editable; flags not set in a
                // branch are simply absent from ViewBag.
                ViewBag.IsAircraftCategoryRatingItemReadOnly = false;
                ViewBag.IsAircraftTypeRatingReadOnly = false;
                ViewBag.IsPPCTypeRatingReadOnly = false;
                ViewBag.IsMedicalCertificateReadOnly = false;
                ViewBag.IsEPCReadOnly = false;
                ViewBag.IsInstrumentRatingReadOnly = false;
                ViewBag.IsWTIReadOnly = false;
                return View(model);
            }
            else if (Applicant.job_id == "JOB02" || Applicant.job_id == "JOB07")
            {
                licTypes = MstApplicantDAL.GetApplicantLicense(2);
                ViewBag.Licenses = new SelectList(licTypes, "id_lookup", "lookup_value");

                ViewBag.IsAircraftTypeRatingReadOnly = false;
                ViewBag.IsRecurrentTypeOfAircraftReadOnly = false;
                ViewBag.IsCompetencyCheckReadOnly = false;
                ViewBag.IsMedicalCertificateReadOnly = false;
                ViewBag.IsWTIReadOnly = false;

                return View("FATechnicalRevise", model);
            }
            else
                return RedirectToAction("Index", "Home");
        }
    }
}
