/*
 * Loads, prepares and emails commercial pilot licence (CPL) data for the applicant controller.
 * GetLicenseCPLDetailById assembles an approval-form model from many DAL lookups keyed by one
 * transaction-licence id and also fills the ViewBag dropdowns. SendEmail and SendEmailRevise take
 * that model, add user, certificate, config and absolute-URL data, and pass it to a DAL mailer.
 * Renewal builds a fresh registration model for a new licence transaction, seeded from the
 * applicant's existing ratings, and keeps a copy in TempData for a later request.
 */
using PELDAREN.DAL;
using PELDAREN.Helpers;
using PELDAREN.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace PELDAREN.Web.Controllers
{
    public partial class CPLApplicantController : Controller
    {
        #region private method
        private CPLApprovalFormViewModel GetLicenseCPLDetailById(string id_trx_license)
        {
            CPLApprovalFormViewModel model = new CPLApprovalFormViewModel();

            model.TrxLicenseViewModel = TrxLicenseDAL.GetTrxLicenseById(id_trx_license);
            model.total_flying_hours = model.TrxLicenseViewModel.total_flying_hours.ToString();
            model.cpl_license_no = MstLicenseDAL.GetLicenseNoByTrxLicenseId(id_trx_license);
            model.Applicant = MstApplicantDAL.GetApplicantById(model.TrxLicenseViewModel.id_applicant);
            model.radio_phone_no = model.Applicant.radio_telephone_number;
            model.TrxLicenseNotesViewModel = TrxLicenseNotesDAL.GetListTrxLicenseNotesByLicenseId(id_trx_license);
            model.TrxLicenseUploadViewModel = new TrxLicenseUploadViewModel();
            model.aircraft_category_rating = MstLookupDAL.GetAircraftClassRattingList();
            model.TrxLicAircraftTypeRatingViewModel = TrxLicAircraftTypeRatingDAL.GetListTrxLicAircraftTypeRatingByLicenseId(id_trx_license);
            // A null or empty type-rating list is replaced by a list holding one blank row flagged
            // is_history, so the model's list always has at least one entry.
            if (model.TrxLicAircraftTypeRatingViewModel == null || model.TrxLicAircraftTypeRatingViewModel.Count() == 0)
            {
                model.TrxLicAircraftTypeRatingViewModel = new List<TrxLicAircraftTypeRatingViewModel>();
                model.TrxLicAircraftTypeRatingViewModel.Add(new TrxLicAircraftTypeRatingViewModel() { is_history = true});
            }
            model.TrxLicAircraftCategoryRatingViewModel = TrxLicAircraftCategoryRatingDAL.GetListTrxLicAircraftCategoryRatingWithJoinLookupByLicenseId(id_trx_license);
            model.TrxLicPpcViewModel = TrxLicPpcDAL.GetListTrxLicPpcJoinLookupByLicenseId(id_trx_license);
            model.TrxLicMedicalCertificateViewModel = TrxLicMedicalCertificateDAL.GetListTrxLicMedicalCertificateByLicenseId(id_trx_license);
            model.MstDocUploadViewModel = TrxUploadedDocumentDAL.GetListTrxUploadedDocumentByLicenseIdWithJoin(id_trx_license);
            model.TrxLicInstrumentRatingViewModel = TrxLicInstrumentRatingDAL.GetListTrxLicInstrumentRatingWithJoinByLicenseId(id_trx_license);
            // Same single-row replacement as for type ratings, applied to instrument ratings.
            if (model.TrxLicInstrumentRatingViewModel == null || model.TrxLicInstrumentRatingViewModel.Count() == 0)
            {
                model.TrxLicInstrumentRatingViewModel = new List<TrxLicInstrumentRatingViewModel>();
                model.TrxLicInstrumentRatingViewModel.Add(new TrxLicInstrumentRatingViewModel() { is_history = true });
            }
            // These ViewBag values are set here as well as returned data, so any action that
            // renders the approval form after calling this method gets the dropdowns without
            // setting them itself.
            ViewBag.ratingdrop = new SelectList(MstLicAircraftTypeRattingDAL.GetMasterAircraftRatingList(), "id_mst_aircraft_type", "aircraft_type");
            ViewBag.airsimtypedrop = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");
            ViewBag.aircraft_category_rating = MstLookupDAL.GetAircraftClassRattingList();
            ViewBag.sop_type = model.TrxLicenseViewModel.id_sop_type;
            return model;
        }

        /// <summary>
        /// Fills the email model from the approval model and sends it through DeliveredEmailToUser.
        /// The recipient user is resolved from the licence's created_by username, and the
        /// certificate name is the lookup abbreviation of the licence type.
        /// </summary>
        private MstEmailViewModel SendEmail(CPLApprovalFormViewModel model)
        {
            MstEmailViewModel viewModel = new MstEmailViewModel();
            viewModel.TrxLicense = model.TrxLicenseViewModel;
            viewModel.Applicant = model.Applicant;
            viewModel.MstUser = MstUserDAL.GetMstUserByUsername(model.TrxLicenseViewModel.created_by);
            viewModel.CertificateName = MstLookupDAL.GetLookupAbbrByIdLookup(model.TrxLicenseViewModel.id_license_type);
            viewModel.SenderEmail = System.Configuration.ConfigurationManager.AppSettings["SenderEmail"].ToString();
            viewModel.ImagePath = System.Configuration.ConfigurationManager.AppSettings["ImagePath"].ToString();

            // Passing Request.Url.Scheme makes Url.Action return an absolute URL, for example
            // scheme, host and /Reports/GetPDFReport/{id}, which a link inside an email needs;
            // without the scheme it would be a relative path.
            viewModel.PdfPath = Url.Action("GetPDFReport", "Reports", new { id = model.TrxLicenseViewModel.id_trx_license }, Request.Url.Scheme).ToString();

            MstEmailDAL.DeliveredEmailToUser(viewModel);
            return viewModel;
        }

        /// <summary>
        /// Differs from SendEmail in three ways: it attaches the uploaded-document list for the
        /// licence, adds an absolute login link, and hands off to RevisedEmailToUser instead of
        /// DeliveredEmailToUser.
        /// </summary>
        private MstEmailViewModel SendEmailRevise(CPLApprovalFormViewModel model)
        {
            MstEmailViewModel viewModel = new MstEmailViewModel();
            viewModel.TrxLicense = model.TrxLicenseViewModel;
            viewModel.Applicant = model.Applicant;
            viewModel.MstDocUploadViewModel = TrxUploadedDocumentDAL.GetDocUploadForEmailRevaise(viewModel.TrxLicense.id_trx_license);
            viewModel.MstUser = MstUserDAL.GetMstUserByUsername(model.TrxLicenseViewModel.created_by);
            viewModel.CertificateName = MstLookupDAL.GetLookupAbbrByIdLookup(model.TrxLicenseViewModel.id_license_type);
            viewModel.SenderEmail = System.Configuration.ConfigurationManager.AppSettings["SenderEmail"].ToString();
            viewModel.ImagePath = System.Configuration.ConfigurationManager.AppSettings["ImagePath"].ToString();

            viewModel.PdfPath = Url.Action("GetPDFReport", "Reports", new { id = model.TrxLicenseViewModel.id_trx_license }, Request.Url.Scheme).ToString();
            // Null route values give a plain /Account/Login link, made absolute by the scheme
            // argument like the PDF link.
            viewModel.UrlPath = Url.Action("Login", "Account",null, Request.Url.Scheme);

            MstEmailDAL.RevisedEmailToUser(viewModel);
            return viewModel;
        }
        #endregion
        [CustomAuthorize]
        public ActionResult Renewal(string id_applicant,string id_sop_type)
        {
            var param = MstHierarchyLicenseDAL.GetDataBySopType(id_sop_type);//get id lisense type and id license category
            ViewBag.DocUploadFileSize = MstParameterDAL.GetDataById("MAX_FILE_UPLOAD_SIZE").param_value;
            ViewBag.aircraft_category_rating = MstLookupDAL.GetAircraftClassRattingList();
            ViewBag.airsimtypedrop = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");
            // Each SKILL code is looked up separately for the same SOP type, and the results are
            // exposed to the view under the code's own name.
            ViewBag.SKILL01 = MstMappingSkillLessTimeDAL.GetMinDateBySopTypeAndSkill(id_sop_type, "SKILL01");
            ViewBag.SKILL03 = MstMappingSkillLessTimeDAL.GetMinDateBySopTypeAndSkill(id_sop_type, "SKILL03");
            ViewBag.SKILL04 = MstMappingSkillLessTimeDAL.GetMinDateBySopTypeAndSkill(id_sop_type, "SKILL04");
            ViewBag.ratingdrop = new SelectList(MstLicAircraftTypeRattingDAL.GetMasterAircraftRatingList(), "id_mst_aircraft_type", "aircraft_type");
            // Lists the applicant's earlier licences of the same type, so the renewal can be tied
            // to an old licence number.
            ViewBag.cpl_license_no = new SelectList(MstLicenseDAL.GetOldLicenseRenewalByIdApplicanAndLicenseType(id_applicant,param.id_license_type), "id_lookup", "lookup_value");
            ViewBag.sop_type = id_sop_type;
            CPLRegisterFormViewModel viewModel = new CPLRegisterFormViewModel();
            // A new transaction id is generated on every GET, so reloading the page yields a
            // different id; the GUID is upper-cased, e.g. "a1b2…" becomes "A1B2…".
            viewModel.id_trx_license = Guid.NewGuid().ToString().ToUpper();
            viewModel.id_applicant = id_applicant;
            viewModel.id_license_category = param.id_license_category;
            viewModel.id_license_type = param.id_license_type;
            viewModel.id_sop_type = id_sop_type;
            viewModel.Applicant = MstApplicantDAL.GetApplicantById(id_applicant);
            viewModel.radio_phone_no = viewModel.Applicant.radio_telephone_number;
            // Category ratings, PPC and medical certificates start empty for the new transaction,
            // while instrument and type ratings below are carried over from the applicant's
            // existing records.
            viewModel.TrxLicAircraftCategoryRatingViewModel = new List<TrxLicAircraftCategoryRatingViewModel>();
            viewModel.TrxLicPpcViewModel = new List<TrxLicPpcViewModel>();
            viewModel.TrxLicMedicalCertificateViewModel = new List<TrxLicMedicalCertificateViewModel>();
            viewModel.MstDocUploadViewModel = MstLookupDAL.GetDocListByLookupId(id_sop_type);
            // Falls back to one is_history placeholder row when the applicant has no instrument
            // ratings.
            viewModel.TrxLicInstrumentRatingViewModel = TrxLicInstrumentRatingDAL.GetListTrxLicInstrumentRatingFromByIdApplicant(id_applicant);
            if (viewModel.TrxLicInstrumentRatingViewModel == null || viewModel.TrxLicInstrumentRatingViewModel.Count() == 0)
            {
                viewModel.TrxLicInstrumentRatingViewModel = new List<TrxLicInstrumentRatingViewModel>();
                viewModel.TrxLicInstrumentRatingViewModel.Add(new TrxLicInstrumentRatingViewModel() { is_history = true });
            }
            // Falls back to one is_history placeholder row when the applicant has no type ratings.
            viewModel.TrxLicAircraftTypeRatingViewModel = TrxLicAircraftTypeRatingDAL.GetDataByLicenseIdToTrxTypeRatingByApplicantId(id_applicant);
            if (viewModel.TrxLicAircraftTypeRatingViewModel == null || viewModel.TrxLicAircraftTypeRatingViewModel.Count() == 0)
            {
                viewModel.TrxLicAircraftTypeRatingViewModel = new List<TrxLicAircraftTypeRatingViewModel>();
                viewModel.TrxLicAircraftTypeRatingViewModel.Add(new TrxLicAircraftTypeRatingViewModel() { is_history = true });
            }
            // TempData keeps this model for the next request only, so the generated id and seeded
            // ratings are available on the following request.
            TempData["renewal_data"] = viewModel;
            ViewBag.HasLicenseMedicalCertificateHistory = true ;
            return View(viewModel);
        }
    }
}
