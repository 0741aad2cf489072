/*
 * Serves three jobs around a license record: showing an existing license for review, building and
 * sending notification emails, and preparing a blank renewal registration form. ViewFormForTAC
 * sets view flags and a rating dropdown, then loads the whole license through
 * GetLicenseCPLDetailById. That method gathers the applicant, notes, uploads and every training
 * and certificate list for one license id. SendEmail and SendEmailRevise take that loaded model,
 * add settings and absolute links, pass it to the email DAL and return it. Renewal starts a new
 * license with a fresh id, seeds each detail list with one empty row, fills dropdowns and skill
 * minimums, and keeps the model in TempData before rendering.
 */
using PELDAREN.DAL;
using PELDAREN.Helpers;
using PELDAREN.ViewModels;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Web;
using System.Web.Mvc;

namespace PELDAREN.Web.Controllers
{
    public partial class FOOLApplicantController : Controller
    {
        public ActionResult ViewFormForTAC(string p_id_trx_license)
        {
            // These ViewBag flags are read by the view; here upload status starts false while the
            // upload form and remark log flags are true.
            ViewBag.documentUploadStatus = false;
            ViewBag.UploadDocumentForm = true;
            ViewBag.RemarkLog = true;
            // Dropdown of aircraft ratings, using id_mst_aircraft_type as the option value and
            // aircraft_type as the visible text.
            ViewBag.ratingdrop = new SelectList(MstLicAircraftTypeRattingDAL.GetMasterAircraftRatingList(), "id_mst_aircraft_type", "aircraft_type");
            FOOLApprovalFormViewModel model = GetLicenseCPLDetailById(p_id_trx_license);
            return View("ViewFormForTAC", model);
        }

        /// <summary>
        /// Loads the license first because the applicant lookup needs its id_applicant; every other
        /// list is fetched by the same license id.
        /// </summary>
        private FOOLApprovalFormViewModel GetLicenseCPLDetailById(string id_trx_license)
        {
            FOOLApprovalFormViewModel fool = new FOOLApprovalFormViewModel();
            fool.TrxLicenseViewModel = TrxLicenseDAL.GetTrxLicenseById(id_trx_license);
            fool.Applicant = MstApplicantDAL.GetApplicantById(fool.TrxLicenseViewModel.id_applicant);
            fool.TrxLicenseNotesViewModel = TrxLicenseNotesDAL.GetListTrxLicenseNotesByLicenseId(id_trx_license);
            fool.MstDocUploadViewModel = TrxUploadedDocumentDAL.GetListTrxUploadedDocumentByLicenseIdWithJoin(id_trx_license);
            // The scan and upload models are new empty objects, not loaded from storage, unlike
            // the lists around them.
            fool.LicenseScan = new MstDocUploadViewModel();
            fool.TrxLicenseUploadViewModel = new TrxLicenseUploadViewModel();
            fool.TrxLicAircraftTypeRatingViewModel = TrxLicAircraftTypeRatingDAL.GetListTrxLicAircraftTypeRatingByLicenseId(id_trx_license);
            fool.TrxLicCompetencyCheckViewModel = TrxLicCompetencyCheckDAL.GetListTrxLicCompetencyCheckByLicenseId(id_trx_license);
            fool.TrxLicRecurrentTypeOfAircraftViewModel = TrxLicRecurrentTypeOfAircraftDAL.GetListTrxLicRecurrentTypeOfAircraftByLicenseId(id_trx_license);
            fool.TrxLicFamiliarizationFlightViewModel = TrxLicFamiliarizationFlightDAL.GetListTrxLicFamiliarizationFlightByLicenseId(id_trx_license);
            fool.TrxLicDispatchResourceManagementViewModel = TrxLicDispatchResourceManagementDAL.GetListTrxLicDispatchResourceManagementByLicenseId(id_trx_license);
            fool.TrxLicAviationSecurityViewModel = TrxLicAviationSecurityDAL.GetListTrxLicAviationSecurityByLicenseId(id_trx_license);
            fool.TrxLicDangerousGoodsViewModel = TrxLicDangerousGoodsDAL.GetListTrxLicDangerousGoodsByLicenseId(id_trx_license);
            fool.TrxLicMedicalCertificateViewModel = TrxLicMedicalCertificateDAL.GetListTrxLicMedicalCertificateByLicenseId(id_trx_license);
            return fool;
        }

        /* Set Parameter Data for Email */
        private MstEmailViewModel SendEmail(FOOLApprovalFormViewModel model)
        {
            MstEmailViewModel data = new MstEmailViewModel();
            data.TrxLicense = model.TrxLicenseViewModel;
            data.Applicant = model.Applicant;
            // The user record is found by the license's created_by username, not by the applicant.
            data.MstUser = MstUserDAL.GetMstUserByUsername(model.TrxLicenseViewModel.created_by);
            data.CertificateName = MstLookupDAL.GetLookupAbbrByIdLookup(model.TrxLicenseViewModel.id_license_type);
            // AppSettings returns null for an absent key, so calling ToString here throws if
            // SenderEmail or ImagePath is not configured.
            data.SenderEmail = ConfigurationManager.AppSettings["SenderEmail"].ToString();
            data.ImagePath = ConfigurationManager.AppSettings["ImagePath"].ToString();
            // Passing Request.Url.Scheme makes Url.Action return an absolute URL to
            // Reports/GetPDFReport for this license id, so the link still works outside the site.
            data.PdfPath = Url.Action("GetPDFReport", "Reports", new { id_trx_license = model.TrxLicenseViewModel.id_trx_license }, Request.Url.Scheme).ToString();
            // The email is sent here as a side effect; the returned object is the same filled
            // model.
            MstEmailDAL.DeliveredEmailToUser(data);

            return data;
        }

        /* Set Parameter Data for Email */
        private MstEmailViewModel SendEmailRevise(FOOLApprovalFormViewModel model)
        {
            MstEmailViewModel data = new MstEmailViewModel();
            data.TrxLicense = model.TrxLicenseViewModel;
            data.Applicant = model.Applicant;
            // Unlike SendEmail, the revise email also carries the license's uploaded document list
            // and a login link, and goes through RevisedEmailToUser.
            data.MstDocUploadViewModel = TrxUploadedDocumentDAL.GetDocUploadForEmailRevaise(data.TrxLicense.id_trx_license);
            data.MstUser = MstUserDAL.GetMstUserByUsername(model.TrxLicenseViewModel.created_by);
            data.CertificateName = MstLookupDAL.GetLookupAbbrByIdLookup(model.TrxLicenseViewModel.id_license_type);
            data.SenderEmail = ConfigurationManager.AppSettings["SenderEmail"].ToString();
            data.ImagePath = ConfigurationManager.AppSettings["ImagePath"].ToString();
            data.PdfPath = Url.Action("GetPDFReport", "Reports", new { id_trx_license = model.TrxLicenseViewModel.id_trx_license }, Request.Url.Scheme).ToString();
            // Absolute link to Account/Login with no route values.
            data.UrlPath = Url.Action("Login", "Account", null, Request.Url.Scheme);
            MstEmailDAL.RevisedEmailToUser(data);

            return data;
        }

        [CustomAuthorize]
        public ActionResult Renewal(string id_applicant, string id_sop_type)
        {
            //declare master sop_type 
            MstHierarchyLicenseViewModel data = MstHierarchyLicenseDAL.GetDataBySopType(id_sop_type);

            FOOLRegisterFormViewModel model = new FOOLRegisterFormViewModel();
            // The model is assigned to a TrxLicenseViewModel variable, so
            // FOOLRegisterFormViewModel derives from it; fields set through license are set on
            // model itself.
            TrxLicenseViewModel license = model;
            // The new id is an uppercase GUID string, such as 36 characters of hex digits and
            // hyphens.
            license.id_trx_license = Guid.NewGuid().ToString().ToUpper();
            license.id_applicant = id_applicant;
            // Category and type come from the hierarchy row matched to the sop type.
            license.id_license_category = data.id_license_category;
            license.id_license_type = data.id_license_type;
            license.id_sop_type = id_sop_type;

            MstApplicantViewModel applicant = new MstApplicantViewModel();
            applicant = MstApplicantDAL.GetApplicantById(id_applicant);

            model.Applicant = MstApplicantDAL.GetApplicantById(id_applicant);
            model.MstDocUploadViewModel = MstLookupDAL.GetDocListByLookupId(id_sop_type);

            // Each list starts with exactly one empty item rather than being empty.
            model.TrxLicAircraftTypeRatingViewModel = new List<TrxLicAircraftTypeRatingViewModel> { new TrxLicAircraftTypeRatingViewModel() };
            model.TrxLicCompetencyCheckViewModel = new List<TrxLicCompetencyCheckViewModel> { new TrxLicCompetencyCheckViewModel() };
            model.TrxLicRecurrentTypeOfAircraftViewModel = new List<TrxLicRecurrentTypeOfAircraftViewModel> { new TrxLicRecurrentTypeOfAircraftViewModel() };
            model.TrxLicFamiliarizationFlightViewModel = new List<TrxLicFamiliarizationFlightViewModel> { new TrxLicFamiliarizationFlightViewModel() };
            model.TrxLicDispatchResourceManagementViewModel = new List<TrxLicDispatchResourceManagementViewModel> { new TrxLicDispatchResourceManagementViewModel() };
            model.TrxLicAviationSecurityViewModel = new List<TrxLicAviationSecurityViewModel> { new TrxLicAviationSecurityViewModel() };
            model.TrxLicDangerousGoodsViewModel = new List<TrxLicDangerousGoodsViewModel> { new TrxLicDangerousGoodsViewModel() };
            model.TrxLicMedicalCertificateViewModel = new List<TrxLicMedicalCertificateViewModel> { new TrxLicMedicalCertificateViewModel() };

            // The maximum upload size is read from the parameter table by its key and passed to
            // the view as text.
            ViewBag.DocUploadFileSize = MstParameterDAL.GetDataById("MAX_FILE_UPLOAD_SIZE").param_value;

            //get minimum cumulative day for each skill
            ViewData["SKILL01"] = MstMappingSkillLessTimeDAL.GetMinDateBySopTypeAndSkill(id_sop_type, "SKILL01");
            ViewData["SKILL06"] = MstMappingSkillLessTimeDAL.GetMinDateBySopTypeAndSkill(id_sop_type, "SKILL06");
            ViewData["SKILL07"] = MstMappingSkillLessTimeDAL.GetMinDateBySopTypeAndSkill(id_sop_type, "SKILL07");
            ViewData["SKILL08"] = MstMappingSkillLessTimeDAL.GetMinDateBySopTypeAndSkill(id_sop_type, "SKILL08");

            // Earlier licenses of this applicant, filtered by the hierarchy's license type and sop
            // type, offered as id_lookup values with lookup_value text.
            ViewBag.fool_license_no = new SelectList(
                MstLicenseDAL.GetOldLicenseByIdApplicanAndLicenseType(id_applicant, data.id_license_type, data.id_sop_type),
                "id_lookup", "lookup_value");
            ViewBag.ratingdrop = new SelectList(MstLicAircraftTypeRattingDAL.GetMasterAircraftRatingList(), "id_mst_aircraft_type", "aircraft_type");

            ViewBag.sop_type = id_sop_type;
            // Set to true on every renewal, with no check of the applicant's history.
            ViewBag.HasLicenseMedicalCertificateHistory = true;

            // TempData holds the same instance being rendered, so a later request can read back
            // the generated id and seeded lists.
            TempData["renewal_data"] = model;
            return View(model);
        }
    }
}
