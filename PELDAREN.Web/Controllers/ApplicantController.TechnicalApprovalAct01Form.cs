/*
 * Builds the technical-approval form for one license transaction. It loads the applicant, the
 * license and its WTI record by the same transaction id, then copies license fields onto a form
 * view model. It then fills ViewBag with select lists and read-only flags for the view. The
 * applicant's job_id picks the outcome: JOB01 or JOB06 renders "TechnicalApproval", JOB02 or JOB07
 * renders "FATechnicalApproval", and any other value redirects to Home without using the loaded
 * data.
 */
using PELDAREN.DAL;
using PELDAREN.Helpers;
using PELDAREN.Services;
using PELDAREN.ViewModels;
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;

namespace PELDAREN.Web.Controllers
{
    public partial class ApplicantController : Controller
    {
        #region Form Technical Approval

        [CustomAuthorize]
        public ActionResult TechnicalApprovalAct01(string p_id_trx_license)
        {
            MstApplicantTechnicalFormViewModel viewModel = new MstApplicantTechnicalFormViewModel();

            // All three reads take the same transaction id, and only the WTI result is checked for
            // null further down.
            MstApplicantViewModel modelApplicant = PELDAREN.DAL.MstApplicantDAL.GetApplicantByIdLicenseTechnical(p_id_trx_license);
            TrxLicenseViewModel modelLicense = PELDAREN.DAL.TrxLicenseDAL.GetLicenseTechnicalByLicenseID(p_id_trx_license);
            TrxLicenseViewModel modelWTI = PELDAREN.DAL.TrxLicenseDAL.GetWTILicenseTechnicalByLicenseID(p_id_trx_license);
            // The radio phone number lives on the license record, so it is copied onto the
            // applicant model the form binds to.
            modelApplicant.radio_telephone_number = modelLicense.radio_phone_no;

            viewModel.Applicant = modelApplicant;
            viewModel.License = modelLicense;
            viewModel.WTILicense = modelWTI;
            viewModel.LicenseId = modelLicense.id_license_type;
            viewModel.LicenseNo = modelLicense.license_no;
            viewModel.TotalFlyingHours = modelLicense.total_flying_hours;
            viewModel.AircraftCategoryRatingId = modelLicense.aircraft_category_rating;

            List<MstLookupViewModel> WTISopTypes;
            // With no WTI record, the SOP dropdown holds only a "Select Item" placeholder whose id
            // is an empty string. Otherwise the SOP types come from the mapping for the license's
            // type, with SOPTypeId as the value and SOPTypeName as the text.
            if (modelWTI == null)
            {
                WTISopTypes = new List<MstLookupViewModel>();
                WTISopTypes.Add(new MstLookupViewModel()
                {
                    id_lookup = "",
                    lookup_value = "Select Item"
                });
                ViewBag.WTISopTypes = new SelectList(WTISopTypes, "id_lookup", "lookup_value");
            }
            else
            {
                List<MstMappingLicenseTypeAndWTIViewModel> sopTypes = MstMappingLicenseTypeAndWTIDAL.GetWTISopTypeByLicenseType(modelLicense.id_license_type);
                ViewBag.WTISopTypes = new SelectList(sopTypes, "SOPTypeId", "SOPTypeName");
            }
            // An empty string when no WTI record exists matches the placeholder's id, so the
            // placeholder stays selected.
            viewModel.WTISopTypeId = (modelWTI == null ? String.Empty : modelWTI.id_sop_type);

            ViewBag.TypeRatings = new SelectList(MstLicAircraftTypeRattingDAL.GetMasterAircraftRatingList(), "id_mst_aircraft_type", "aircraft_type");

            List<MstLookupViewModel> Licenses = null;
            if (modelApplicant.job_id == "JOB01" || modelApplicant.job_id == "JOB06")
            {
                // Argument 1 picks the license list for this job group, and the other branch
                // passes 2.
                Licenses = PELDAREN.DAL.MstApplicantDAL.GetApplicantLicense(1);
                ViewBag.Licenses = new SelectList(Licenses, "id_lookup", "lookup_value");
                ViewBag.AircraftCategoryRatings = MstLookupDAL.GetAircraftClassRattingList();
                ViewBag.AircraftCategoryRatingItems = new SelectList(MstLookupDAL.GetLookupListByGroup(String.Empty), "id_lookup", "lookup_value");
                ViewBag.AircraftOrSIM = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");
                // Both value and text are lookup_value here and for Levels, so the form posts the
                // displayed text rather than a lookup id.
                ViewBag.PositionOrPIC = new SelectList(MstLookupDAL.GetLookupListByGroup("Position / PIC"), "lookup_value", "lookup_value");
                ViewBag.CertificateClasses = new SelectList(TrxLicMedicalCertificateDAL.GetListMedicalClass(), "med_val", "med_certi_name");
                ViewBag.Levels = new SelectList(MstLookupDAL.GetLevel(), "lookup_value", "lookup_value");
                // These flags tell the view which sections to lock. Each branch sets its own set,
                // and flags not assigned in a branch stay unset in ViewBag.
                ViewBag.IsAircraftCategoryRatingItemReadOnly = true;
                ViewBag.IsAircraftTypeRatingReadOnly = true;
                ViewBag.IsPPCTypeRatingReadOnly = true;
                ViewBag.IsMedicalCertificateReadOnly = true;
                ViewBag.IsEPCReadOnly = true;
                ViewBag.IsInstrumentRatingReadOnly = true;
                ViewBag.IsWTIReadOnly = true;
                return View("TechnicalApproval", viewModel);
            }
            else if (modelApplicant.job_id == "JOB02" || modelApplicant.job_id == "JOB07")
            {
                // This branch fills only the license and medical-class lists and leaves the other
                // ViewBag lists unset.
                Licenses = PELDAREN.DAL.MstApplicantDAL.GetApplicantLicense(2);
                ViewBag.Licenses = new SelectList(Licenses, "id_lookup", "lookup_value");
                ViewBag.CertificateClasses = new SelectList(TrxLicMedicalCertificateDAL.GetListMedicalClass(), "med_val", "med_certi_name");
                ViewBag.IsAircraftTypeRatingReadOnly = true;
                ViewBag.IsRecurrentTypeOfAircraftReadOnly = true;
                ViewBag.IsCompetencyCheckReadOnly = true;
                ViewBag.IsMedicalCertificateReadOnly = true;
                ViewBag.IsWTIReadOnly = true;
                return View("FATechnicalApproval", viewModel);
            }
            else return RedirectToAction("Index", "Home");
        }
        #endregion
    }
}
