/*
 * Builds the technical-form page for one applicant and chooses the view from the applicant's
 * job_id and from whether a non-LC19 technical license row already exists. For JOB01/JOB06
 * applicants with such a row, it loads that license, its notes and its WTI record, then shows
 * TechnicalView with every section read-only. For JOB01/JOB06 applicants without one, it shows the
 * editable default view. JOB02/JOB07 applicants get FATechnical, and any other job_id is
 * redirected to Index. The views are fed through the model plus ViewBag dropdowns and read-only
 * flags, so the keys each view reads must be set on its branch.
 */
using PELDAREN.DAL;
using PELDAREN.Models;
using PELDAREN.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Data;
using PELDAREN.Services;
using System.Net.Mail;
using System.Transactions;

namespace PELDAREN.Web.Controllers
{
    public partial class ApplicantController : Controller
    {
        public ActionResult Technical(string id)
        {
            string ApplicantID = id;
            MstApplicantTechnicalFormViewModel model = new MstApplicantTechnicalFormViewModel();
            model.Applicant = MstApplicantDAL.GetApplicantById(ApplicantID);
            model.License = new TrxLicenseViewModel();
            // Create-form defaults; the existing-license branch replaces the whole License object.
            model.License.id_license_category = "LCAT01";
            model.License.id_sop_type = string.Empty;
            List<MstLookupViewModel> listLookup = new List<MstLookupViewModel>();
            // Placeholder with an empty id, so the first dropdown choice posts an empty value.
            listLookup.Add(new MstLookupViewModel() { id_lookup = "", lookup_value = "Select Item" });

            // The query below excludes the same LC19 code, so the WTI license record is never
            // picked as the applicant's main technical license.
            model.WTILicenseTypeId = "LC19";
            model.WTIDocCategoryId = "UPL129";
            ViewBag.YesNoQuestion = MstLookupDAL.GetLookupListByGroup("YesNoQuestion");
            ViewBag.DocUploadFileSize = MstParameterDAL.GetDataById("MAX_FILE_UPLOAD_SIZE").param_value;

            // This placeholder-only SOP list stays for every branch except the existing-license
            // one, which rebuilds it.
            ViewBag.WTISopTypes = new SelectList(listLookup, "id_lookup", "lookup_value");
            // Only JOB01 and JOB06 take the pilot-style branch; JOB02 and JOB07 are handled below.
            if (model.Applicant.job_id == "JOB01" || model.Applicant.job_id == "JOB06")
            {
                // Get Applicant Technical License
                t_trx_license_technical license = db.t_trx_license_technical.Where(x => x.id_applicant.Equals(ApplicantID) && !x.id_license_type.Equals("LC19")).FirstOrDefault();
                if (license != null)
                {
                    string license_id = license.id_trx_license;
                    // Reloads the applicant through the license id, replacing the record loaded by
                    // applicant id above.
                    model.Applicant = MstApplicantDAL.GetApplicantByIdLicenseTechnical(license_id);
                    model.License = TrxLicenseDAL.GetLicenseTechnicalByLicenseID(license_id);
                    List<TrxLicenseNotesViewModel> _Notes = TrxLicenseNotesDAL.GetListTrxLicenseNotesTechnicalByLicenseId(license_id);
                    TrxLicenseViewModel wti = TrxLicenseDAL.GetWTILicenseTechnicalByLicenseID(license_id);
                    // The same lookup is called with 2 for the JOB02/JOB07 branch, so the argument
                    // selects a different license list per job group.
                    List<MstLookupViewModel> listApplicantLicense = MstApplicantDAL.GetApplicantLicense(1);
                    model.LicenseId = model.License.id_license_type;
                    model.LicenseNo = model.License.license_no;
                    model.LicNotes = _Notes;
                    model.WTILicense = wti;
                    model.TotalFlyingHours = model.License.total_flying_hours;
                    model.AircraftCategoryRatingId = model.License.aircraft_category_rating;
                    // Without a WTI record the SOP dropdown stays placeholder-only. Otherwise its
                    // options come from the mapping for the license's type, with SOPTypeId as
                    // value.
                    if (wti == null)
                    {
                        listLookup = new List<MstLookupViewModel>();
                        listLookup.Add(new MstLookupViewModel() { id_lookup = "", lookup_value = "Select Item" });
                        ViewBag.WTISopTypes = new SelectList(listLookup, "id_lookup", "lookup_value");
                    }
                    else
                    {
                        ViewBag.WTISopTypes = new SelectList(MstMappingLicenseTypeAndWTIDAL.GetWTISopTypeByLicenseType(model.License.id_license_type), "SOPTypeId", "SOPTypeName");
                    }
                    // The null check matches the one above, so WTISopTypeId is null exactly when
                    // no WTI record exists.
                    model.WTISopTypeId = wti != null ? wti.id_sop_type : null;
                    ViewBag.Licenses = new SelectList(listApplicantLicense, "id_lookup", "lookup_value");
                    ViewBag.AircraftCategoryRatings = MstLookupDAL.GetAircraftClassRattingList();
                    // Loaded with an empty group name rather than a category, unlike the other
                    // lookups here.
                    ViewBag.AircraftCategoryRatingItems = new SelectList(MstLookupDAL.GetLookupListByGroup(string.Empty), "id_lookup", "lookup_value");
                    ViewBag.TypeRatings = new SelectList(MstLicAircraftTypeRattingDAL.GetMasterAircraftRatingList(), "id_mst_aircraft_type", "aircraft_type");
                    ViewBag.AircraftOrSIM = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");
                    // Value and text are both lookup_value, so the posted value is the display
                    // text itself.
                    ViewBag.PositionOrPIC = new SelectList(MstLookupDAL.GetLookupListByGroup("Position / PIC"), "lookup_value", "lookup_value");
                    ViewBag.CertificateClasses = new SelectList(TrxLicMedicalCertificateDAL.GetListMedicalClass(), "med_val", "med_certi_name");
                    ViewBag.Levels = new SelectList(MstLookupDAL.GetLevel(), "lookup_value", "lookup_value");
                    // Repeats the assignment made before branching; the result is the same list.
                    ViewBag.YesNoQuestion = MstLookupDAL.GetLookupListByGroup("YesNoQuestion");
                    // Every section is locked, including WTI, because this branch only displays an
                    // existing license.
                    ViewBag.IsAircraftCategoryRatingItemReadOnly = true;
                    ViewBag.IsAircraftTypeRatingReadOnly = true;
                    ViewBag.IsPPCTypeRatingReadOnly = true;
                    ViewBag.IsMedicalCertificateReadOnly = true;
                    ViewBag.IsEPCReadOnly = true;
                    ViewBag.IsInstrumentRatingReadOnly = true;
                    ViewBag.IsWTIReadOnly = true;

                    // Named view, so the read-only layout is used instead of the action's default
                    // view.
                    return View("TechnicalView", model);
                }
                else
                {
                    // Create path: LicenseNumbers holds only a "Create New" entry, whose text is
                    // both value and label.
                    List<MstLookupViewModel> listApplicantLicense = MstApplicantDAL.GetApplicantLicense(1);
                    List<TrxLicenseViewModel> licenseNo = new List<TrxLicenseViewModel>();
                    licenseNo.Add(new TrxLicenseViewModel() { license_no = "Create New" });
                    ViewBag.Licenses = new SelectList(listApplicantLicense, "id_lookup", "lookup_value");
                    ViewBag.LicenseNumbers = new SelectList(licenseNo, "license_no", "license_no");
                    ViewBag.AircraftCategoryRatings = MstLookupDAL.GetAircraftClassRattingList();
                    ViewBag.AircraftCategoryRatingItems = new SelectList(MstLookupDAL.GetLookupListByGroup(string.Empty), "id_lookup", "lookup_value");
                    ViewBag.TypeRatings = new SelectList(MstLicAircraftTypeRattingDAL.GetMasterAircraftRatingList(), "id_mst_aircraft_type", "aircraft_type");
                    ViewBag.AircraftOrSIM = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");
                    ViewBag.PositionOrPIC = new SelectList(MstLookupDAL.GetLookupListByGroup("Position / PIC"), "lookup_value", "lookup_value");
                    ViewBag.CertificateClasses = new SelectList(TrxLicMedicalCertificateDAL.GetListMedicalClass(), "med_val", "med_certi_name");
                    ViewBag.Levels = new SelectList(MstLookupDAL.GetLevel(), "lookup_value", "lookup_value");
                    // IsWTIReadOnly is not set on this branch, so the view reads null for that
                    // key.
                    ViewBag.IsAircraftCategoryRatingItemReadOnly = false;
                    ViewBag.IsAircraftTypeRatingReadOnly = false;
                    ViewBag.IsPPCTypeRatingReadOnly = false;
                    ViewBag.IsMedicalCertificateReadOnly = false;
                    ViewBag.IsEPCReadOnly = false;
                    ViewBag.IsInstrumentRatingReadOnly = false;

                    // Unnamed view resolves to the action's own view, "Technical".
                    return View(model);
                }
            }
            else if (model.Applicant.job_id == "JOB02" || model.Applicant.job_id == "JOB07")
            {
                // This branch fills fewer dropdowns than the JOB01/JOB06 branches, so FATechnical
                // must not read the category, aircraft/SIM, position or level keys.
                List<MstLookupViewModel> listApplicantLicense = MstApplicantDAL.GetApplicantLicense(2);
                List<TrxLicenseViewModel> licenseNo = new List<TrxLicenseViewModel>();
                licenseNo.Add(new TrxLicenseViewModel() { license_no = "Create New" });
                ViewBag.Licenses = new SelectList(listApplicantLicense, "id_lookup", "lookup_value");
                ViewBag.LicenseNumbers = new SelectList(licenseNo, "license_no", "license_no");
                ViewBag.TypeRatings = new SelectList(MstLicAircraftTypeRattingDAL.GetMasterAircraftRatingList(), "id_mst_aircraft_type", "aircraft_type");
                ViewBag.CertificateClasses = new SelectList(TrxLicMedicalCertificateDAL.GetListMedicalClass(), "med_val", "med_certi_name");
                // Flag names differ from the other branches (recurrent type of aircraft,
                // competency check), matching what FATechnical reads.
                ViewBag.IsAircraftTypeRatingReadOnly = false;
                ViewBag.IsRecurrentTypeOfAircraftReadOnly = false;
                ViewBag.IsCompetencyCheckReadOnly = false;
                ViewBag.IsMedicalCertificateReadOnly = false;
                return View("FATechnical", model);
            }
            // Any job_id outside the four handled codes lands here, including a null job_id.
            return RedirectToAction("Index", "Applicant");
        }
    }
}
