/*
 * Builds the pages and notification emails for the FAC license applicant flow. ViewFormForTAC
 * loads one stored license together with all of its detail lists through GetLicenseCPLDetailById
 * and renders the ViewFormForTAC view. SendEmail and SendEmailRevise take such a loaded model,
 * fill an email model with absolute links built from the current request, and pass it to the email
 * data layer. Renewal starts a new license under a fresh identifier, seeds every detail list with
 * one empty entry, and loads the upload, skill-date and previous-license data that the form uses.
 */
using PELDAREN.DAL;
using PELDAREN.Services;
using PELDAREN.ViewModels;
using System.Collections.Generic;
using System;
using System.Linq;
using System.Web.Mvc;
using System.Configuration;
using System.IO;
using System.Drawing;
using System.Web.Routing;
using Newtonsoft.Json;

namespace PELDAREN.Web.Controllers
{
    public partial class FACApplicantController : Controller
    {
        /// <summary>
        /// Sets fixed ViewBag flags and two dropdown sources, then renders the named view with the
        /// aggregated license detail.
        /// </summary>
        public ActionResult ViewFormForTAC(string p_id_trx_license) {
            ViewBag.documentUploadStatus = false;
            ViewBag.UploadDocumentForm = true;
            ViewBag.RemarkLog = true;
            // Dropdown values come from id_lookup and the displayed text from lookup_value.
            ViewBag.AircraftOrSIM = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");
            ViewBag.ratingdrop = new SelectList(MstLicAircraftTypeRattingDAL.GetMasterAircraftRatingList(), "id_mst_aircraft_type", "aircraft_type");

            FACApprovalViewModel result = GetLicenseCPLDetailById(p_id_trx_license);

            return View("ViewFormForTAC", result);
        }

        /// <summary>
        /// The license record is loaded first because the applicant is looked up by the
        /// id_applicant it holds; every other list is loaded by the license id alone.
        /// </summary>
        private FACApprovalViewModel GetLicenseCPLDetailById(string id_trx_license)
        {
            FACApprovalViewModel result = new FACApprovalViewModel();
            result.TrxLicenseViewModel = TrxLicenseDAL.GetTrxLicenseById(id_trx_license);
            result.Applicant = MstApplicantDAL.GetApplicantById(result.TrxLicenseViewModel.id_applicant);
            result.TrxLicAircraftTypeRatingViewModel = TrxLicAircraftTypeRatingDAL.GetListTrxLicAircraftTypeRatingByLicenseId(id_trx_license);
            result.TrxLicCompetencyCheckViewModel = TrxLicCompetencyCheckDAL.GetListTrxLicCompetencyCheckByLicenseId(id_trx_license);
            result.TrxLicRecurrentTypeOfAircraftViewModel = TrxLicRecurrentTypeOfAircraftDAL.GetListTrxLicRecurrentTypeOfAircraftByLicenseId(id_trx_license);
            result.TrxLicCrewEmergencyTrainingViewModel = TrxLicCrewEmergencyTrainingDAL.GetListTrxLicCrewEmergencyTrainingByLicenseId(id_trx_license);
            result.TrxLicAviationSecurityViewModel = TrxLicAviationSecurityDAL.GetListTrxLicAviationSecurityByLicenseId(id_trx_license);
            result.TrxLicDangerousGoodsViewModel = TrxLicDangerousGoodsDAL.GetListTrxLicDangerousGoodsByLicenseId(id_trx_license);
            result.TrxLicCrewResourceManagementViewModel = TrxLicCrewResourceManagementDAL.GetListTrxLicCrewResourceManagementByLicenseId(id_trx_license);
            result.TrxLicenseNotesViewModel = TrxLicenseNotesDAL.GetListTrxLicenseNotesByLicenseId(id_trx_license);
            result.MstDocUploadViewModel = TrxUploadedDocumentDAL.GetListTrxUploadedDocumentByLicenseIdWithJoin(id_trx_license);
            result.TrxLicMedicalCertificateViewModel = TrxLicMedicalCertificateDAL.GetListTrxLicMedicalCertificateByLicenseId(id_trx_license);

            // These two members are new empty instances and are not loaded from storage, unlike
            // the rest of the model.
            result.LicenseScan = new MstDocUploadViewModel();
            result.TrxLicenseUploadViewModel = new TrxLicenseUploadViewModel();
            
            return result;
        }

        /// <summary>
        /// Combines the loaded license and applicant with the account named in the license's
        /// created_by, the license type abbreviation and configured paths, then hands the result to
        /// DeliveredEmailToUser and returns it.
        /// </summary>
        private MstEmailViewModel SendEmail(FACApprovalViewModel model)
        {
            var result = new MstEmailViewModel();
            result.TrxLicense = model.TrxLicenseViewModel;
            result.Applicant = model.Applicant;
            result.MstUser = MstUserDAL.GetMstUserByUsername(model.TrxLicenseViewModel.created_by);
            result.CertificateName = MstLookupDAL.GetLookupAbbrByIdLookup(model.TrxLicenseViewModel.id_license_type);
            // Both settings keys must exist, because a missing key yields null and calling
            // ToString on it throws.
            result.SenderEmail = ConfigurationManager.AppSettings["SenderEmail"].ToString();
            result.ImagePath = ConfigurationManager.AppSettings["ImagePath"].ToString();
            // Passing the request scheme makes Url.Action return an absolute URL, so the link to
            // the PDF report for this license id still works when opened from an email. A request
            // over https gives a link that starts with https.
            result.PdfPath = Url.Action("GetPDFReport", "Reports", new { id = model.TrxLicenseViewModel.id_trx_license }, Request.Url.Scheme).ToString();

            MstEmailDAL.DeliveredEmailToUser(result);

            return result;
        }

        /// <summary>
        /// Builds the same content as SendEmail and adds the uploaded documents for the revision
        /// and an absolute login link, then hands the model to RevisedEmailToUser instead.
        /// </summary>
        private MstEmailViewModel SendEmailRevise(FACApprovalViewModel model)
        {
            var result = new MstEmailViewModel();
            result.TrxLicense = model.TrxLicenseViewModel;
            result.Applicant = model.Applicant;
            // Reads the license id from result.TrxLicense, which was assigned from the model just
            // above.
            result.MstDocUploadViewModel = TrxUploadedDocumentDAL.GetDocUploadForEmailRevaise(result.TrxLicense.id_trx_license);
            result.MstUser = MstUserDAL.GetMstUserByUsername(model.TrxLicenseViewModel.created_by);
            result.CertificateName = MstLookupDAL.GetLookupAbbrByIdLookup(model.TrxLicenseViewModel.id_license_type);
            result.SenderEmail = ConfigurationManager.AppSettings["SenderEmail"].ToString();
            result.ImagePath = ConfigurationManager.AppSettings["ImagePath"].ToString();
            result.PdfPath = Url.Action("GetPDFReport", "Reports", new { id = model.TrxLicenseViewModel.id_trx_license }, Request.Url.Scheme).ToString();
            // Null route values give a plain login address, and it is absolute because the scheme
            // is passed.
            result.UrlPath = Url.Action("Login", "Account", null, Request.Url.Scheme);

            MstEmailDAL.RevisedEmailToUser(result);

            return result;
        }

        // GET: /FACApplicant/Renewal
        public ActionResult Renewal(string id_applicant, string id_sop_type)
        {
            // Get License Type and License Category by SOP Type
            var hierarchyLicense = MstHierarchyLicenseDAL.GetDataBySopType(id_sop_type);
            
            // Create Renew License
            FACRegisterFormViewModel viewModel = new FACRegisterFormViewModel();
            // The new license gets an uppercase GUID string, for example
            // 3F2504E0-4F89-11D3-9A0C-0305E82C3301.
            viewModel.id_trx_license = System.Guid.NewGuid().ToString().ToUpper();
            viewModel.id_applicant = id_applicant;
            viewModel.id_license_category = hierarchyLicense.id_license_category;
            viewModel.id_license_type = hierarchyLicense.id_license_type;
            // The category and type come from the hierarchy record for this SOP type, while the
            // SOP type itself is copied from the request parameter.
            viewModel.id_sop_type = id_sop_type;

            // Get Applicant
            MstApplicantViewModel applicant = new MstApplicantViewModel();
            applicant = MstApplicantDAL.GetApplicantById(id_applicant);

            // Create Master ViewModel
            viewModel.Applicant = MstApplicantDAL.GetApplicantById(id_applicant);
            // The list of documents to upload is chosen by the SOP type id.
            viewModel.MstDocUploadViewModel = MstLookupDAL.GetDocListByLookupId(id_sop_type);

            // Each detail list below is seeded with a single empty entry rather than being left
            // empty.
            viewModel.TrxLicAircraftTypeRatingViewModel = new List<TrxLicAircraftTypeRatingViewModel>();
            viewModel.TrxLicAircraftTypeRatingViewModel.Add(new TrxLicAircraftTypeRatingViewModel());

            viewModel.TrxLicCompetencyCheckViewModel = new List<TrxLicCompetencyCheckViewModel>();
            viewModel.TrxLicCompetencyCheckViewModel.Add(new TrxLicCompetencyCheckViewModel());

            viewModel.TrxLicRecurrentTypeOfAircraftViewModel = new List<TrxLicRecurrentTypeOfAircraftViewModel>();
            viewModel.TrxLicRecurrentTypeOfAircraftViewModel.Add(new TrxLicRecurrentTypeOfAircraftViewModel());

            viewModel.TrxLicCrewEmergencyTrainingViewModel = new List<TrxLicCrewEmergencyTrainingViewModel>();
            viewModel.TrxLicCrewEmergencyTrainingViewModel.Add(new TrxLicCrewEmergencyTrainingViewModel());

            viewModel.TrxLicAviationSecurityViewModel = new List<TrxLicAviationSecurityViewModel>();
            viewModel.TrxLicAviationSecurityViewModel.Add(new TrxLicAviationSecurityViewModel());

            viewModel.TrxLicDangerousGoodsViewModel = new List<TrxLicDangerousGoodsViewModel>();
            viewModel.TrxLicDangerousGoodsViewModel.Add(new TrxLicDangerousGoodsViewModel());

            viewModel.TrxLicCrewResourceManagementViewModel = new List<TrxLicCrewResourceManagementViewModel>();
            viewModel.TrxLicCrewResourceManagementViewModel.Add(new TrxLicCrewResourceManagementViewModel());

            viewModel.TrxLicMedicalCertificateViewModel = new List<TrxLicMedicalCertificateViewModel>();
            viewModel.TrxLicMedicalCertificateViewModel.Add(new TrxLicMedicalCertificateViewModel());

            // Get Max Size File Upload
            ViewBag.DocUploadFileSize = MstParameterDAL.GetDataById("MAX_FILE_UPLOAD_SIZE").param_value;

            // Set ViewData for less days requirement for each skill training
            ViewData["SKILL01"] = MstMappingSkillLessTimeDAL.GetMinDateBySopTypeAndSkill(id_sop_type, "SKILL01");
            // Each key holds the minimum date returned for this SOP type and skill code, and the
            // view reads it by that key.
            ViewData["SKILL06"] = MstMappingSkillLessTimeDAL.GetMinDateBySopTypeAndSkill(id_sop_type, "SKILL06");
            ViewData["SKILL07"] = MstMappingSkillLessTimeDAL.GetMinDateBySopTypeAndSkill(id_sop_type, "SKILL07");
            ViewData["SKILL05"] = MstMappingSkillLessTimeDAL.GetMinDateBySopTypeAndSkill(id_sop_type, "SKILL05"); 

            ViewBag.sop_type = id_sop_type;
            ViewBag.HasLicenseMedicalCertificateHistory = true;

            // Get Old License for Alteration
            var oldLicenseForAlteration = MstLicenseDAL.GetOldLicenseByIdApplicanAndLicenseType(id_applicant, hierarchyLicense.id_license_type, hierarchyLicense.id_sop_type);
            // Get Old License for Renewal
            var oldLicenseForRenewal = MstLicenseDAL.GetOldLicenseByIdApplicanAndSopTypeForRenewal(id_applicant, hierarchyLicense.id_sop_type);

            // Union keeps the order in which items first appear and drops items that are equal
            // under the element type's default equality. A license returned by both lookups
            // therefore appears once only if that equality treats the two copies as equal.
            var oldLicenses = oldLicenseForAlteration.Union(oldLicenseForRenewal).ToList();

            // The option value is id_lookup and the shown text is lookup_value, and no option is
            // preselected.
            ViewBag.fac_license_no = new SelectList(oldLicenses, "id_lookup", "lookup_value");

            ViewBag.ratingdrop = new SelectList(MstLicAircraftTypeRattingDAL.GetMasterAircraftRatingList(), "id_mst_aircraft_type", "aircraft_type");

            // The view model passed to the view is also kept in TempData, so a later request can
            // read the same object once, including the generated license id.
            TempData["renewal_data"] = viewModel;

            return View(viewModel);
        }
    }
}
