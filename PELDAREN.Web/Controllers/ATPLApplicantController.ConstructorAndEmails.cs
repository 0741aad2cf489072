/*
 * Builds an email view model for one ATPL license transaction and passes it to MstEmailDAL, once
 * for the approval path and once for the revise path. Both fill the creator's user record, a
 * license-type abbreviation, sender and image settings, and an absolute PDF report link. The
 * revise path also adds uploaded-document data and a login link. Both read the current request, so
 * they only work inside an HTTP request.
 */
using System;
using System.Web;
using System.Web.Mvc;
using System.Web.Helpers;
using System.Configuration;
using System.Web.UI.WebControls;


using PELDAREN.DAL;
using PELDAREN.Models;
using PELDAREN.ViewModels;

namespace PELDAREN.Web.Controllers {
    public partial class ATPLApplicantController : Controller
    {
        #region Public Actions
        public ATPLApplicantController() {
            
        }
        #endregion

        #region Private Method

        private MstEmailViewModel SendEmail(ATPLApprovalViewModel model) {
            MstEmailViewModel email = new MstEmailViewModel();
            email.TrxLicense = model.TrxLicenseViewModel;
            email.Applicant = model.Applicant;
            email.MstUser = MstUserDAL.GetMstUserByUsername(model.TrxLicenseViewModel.created_by);
            email.CertificateName = MstLookupDAL.GetLookupAbbrByIdLookup(model.TrxLicenseViewModel.id_license_type);
            // The indexer returns null for a missing key, so ToString throws a
            // NullReferenceException if SenderEmail or ImagePath is absent from appSettings.
            email.SenderEmail = ConfigurationManager.AppSettings["SenderEmail"].ToString();
            email.ImagePath = ConfigurationManager.AppSettings["ImagePath"].ToString();
            // Passing a scheme makes Url.Action return an absolute URL using the incoming
            // request's http or https, so the link works from an email client.
            email.PdfPath = Url.Action("GetPDFReport", "Reports", new { id = model.TrxLicenseViewModel.id_trx_license }, Request.Url.Scheme).ToString();

            MstEmailDAL.DeliveredEmailToUser(email);
            return email;
        }

        private MstEmailViewModel SendEmailRevise(ATPLApprovalViewModel model) {
            MstEmailViewModel email = new MstEmailViewModel();
            email.TrxLicense = model.TrxLicenseViewModel;
            email.Applicant = model.Applicant;
            // This reads email.TrxLicense, so that property must be set before this call.
            email.MstDocUploadViewModel = TrxUploadedDocumentDAL.GetDocUploadForEmailRevaise(email.TrxLicense.id_trx_license);
            email.MstUser = MstUserDAL.GetMstUserByUsername(model.TrxLicenseViewModel.created_by);
            email.CertificateName = MstLookupDAL.GetLookupAbbrByIdLookup(model.TrxLicenseViewModel.id_license_type);
            email.SenderEmail = ConfigurationManager.AppSettings["SenderEmail"].ToString();
            email.ImagePath = ConfigurationManager.AppSettings["ImagePath"].ToString();
            email.PdfPath = Url.Action("GetPDFReport", "Reports", new { id = model.TrxLicenseViewModel.id_trx_license }, Request.Url.Scheme).ToString();
            email.UrlPath = Url.Action("Login", "Account", null, Request.Url.Scheme);

            MstEmailDAL.RevisedEmailToUser(email);
            return email;
        }

        #endregion
    }
}
