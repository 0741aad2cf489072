/*
 * Builds the preview page for a license validation record and fills and sends the delivery and
 * revision notification emails. Preview loads lookup lists into ViewBag, fetches the record by
 * serial and license id, sets its activity name, and keeps it in TempData for a later request. The
 * two email helpers fill a MstEmailViewModel from the form model, app settings and absolute links,
 * pass it to the email DAL, and return it.
 */
using PELDAREN.DAL;
using PELDAREN.Helpers;
using PELDAREN.ViewModels;
using System;
using System.Configuration;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace PELDAREN.Web.Controllers
{
    public partial class ValidasiApplicantController : Controller
    {
        #region Preview
        [CustomAuthorize]
        public ActionResult Preview(string p_sn, string p_id_trx_license)
        {
            ViewBag.TypeValidation = MstLookupDAL.GetTypeValidation();
            // Only the lookup ids LC02, LC04 and LC06 are offered as license types.
            ViewBag.LicenseType = new SelectList(MstLookupDAL.GetLicenseTypeList().Where(a => (a.id_lookup == "LC02" || a.id_lookup == "LC04" || a.id_lookup == "LC06")), "id_lookup", "lookup_value");
            ViewBag.Position = new SelectList(MstLookupDAL.GetLookupListByGroup("position"), "id_lookup", "lookup_value");
            ViewBag.type_ratting = new SelectList(MstLicAircraftTypeRattingDAL.GetMasterAircraftRatingList(), "id_mst_aircraft_type", "aircraft_type");
            ViewBag.documentUploadStatus = false;
            ViewBag.UploadDocumentForm = false;
            ViewBag.RemarkLog = false;
            ViewBag.ViewAcceptName = true;
            ViewBag.Note = false;
            ViewBag.UploadDocumentForm = false;
            ViewBag.WFActions = WorkflowAction.GetWFActions(false, false, false);
            var tempValidasiApproval = GetLicenseValidasiDetailBySnAndId(p_sn, p_id_trx_license);
            // Overwrites whatever activity name was loaded, so the preview view and the TempData
            // copy both carry "ACTV".
            tempValidasiApproval.wf_activity_name = "ACTV";

            // TempData holds the model only until a later request reads it.
            TempData["preview_data"] = tempValidasiApproval;
            return View("Preview", tempValidasiApproval);
        }
        #endregion

        #region SENDEMAIL
        private MstEmailViewModel SendEmail(ValidasiApprovalFormViewModel model)
        {
            MstEmailViewModel modele = new MstEmailViewModel();
            modele.TrxLicense = model.TrxLicenseViewModel;
            modele.Applicant = model.Applicant;
            // The user record is looked up by the license's created_by username.
            modele.MstUser = MstUserDAL.GetMstUserByUsername(model.TrxLicenseViewModel.created_by);
            modele.CertificateName = MstLookupDAL.GetLookupAbbrByIdLookup(model.TrxLicenseViewModel.id_license_type);
            // ToString on a missing app setting throws NullReferenceException, so SenderEmail and
            // ImagePath must be configured.
            modele.SenderEmail = ConfigurationManager.AppSettings["SenderEmail"].ToString();
            modele.ImagePath = ConfigurationManager.AppSettings["ImagePath"].ToString();

            // Passing the request scheme makes Url.Action return an absolute URL, which an email
            // link needs to work outside the site.
            modele.PdfPath = Url.Action("GetPDFReport", "Reports", new { id = model.TrxLicenseViewModel.id_trx_license }, Request.Url.Scheme).ToString();
            MstEmailDAL.DeliveredEmailToUser(modele);
            return modele;
        }

        private MstEmailViewModel SendEmailRevise(ValidasiApprovalFormViewModel model)
        {
            MstEmailViewModel modele = new MstEmailViewModel();
            modele.TrxLicense = model.TrxLicenseViewModel;
            modele.Applicant = model.Applicant;
            // Unlike SendEmail, the revision email also carries the license's uploaded documents
            // and an absolute login link.
            modele.MstDocUploadViewModel = TrxUploadedDocumentDAL.GetDocUploadForEmailRevaise(modele.TrxLicense.id_trx_license);
            modele.MstUser = MstUserDAL.GetMstUserByUsername(model.TrxLicenseViewModel.created_by);
            modele.CertificateName = MstLookupDAL.GetLookupAbbrByIdLookup(model.TrxLicenseViewModel.id_license_type);
            modele.SenderEmail = ConfigurationManager.AppSettings["SenderEmail"].ToString();
            modele.ImagePath = ConfigurationManager.AppSettings["ImagePath"].ToString();

            modele.PdfPath = Url.Action("GetPDFReport", "Reports", new { id = model.TrxLicenseViewModel.id_trx_license }, Request.Url.Scheme).ToString();
            modele.UrlPath = Url.Action("Login", "Account", null, Request.Url.Scheme);
            MstEmailDAL.RevisedEmailToUser(modele);
            return modele;
        }
        #endregion
    }
}
