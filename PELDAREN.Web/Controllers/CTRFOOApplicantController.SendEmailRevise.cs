/*
 * Assembles the data for a revision email about a license and passes it to
 * MstEmailDAL.RevisedEmailToUser, then returns the same model. The data comes from the approval
 * model, the license's uploaded documents, the creator's user record, the license type's
 * abbreviation, app settings and absolute links built from the current request.
 */
using PELDAREN.ViewModels;
using Microsoft.Owin.Security;
using Newtonsoft.Json;
using System;
using System.Web;
using System.Web.Mvc;
using System.Web.Security;
using System.Web.Configuration;


using System.Data.SqlClient;
using System.Configuration;
using PELDAREN.DAL;

using PELDAREN.Models;


namespace PELDAREN.Web.Controllers
{
    public partial class CTRFOOApplicantController : Controller
    {
        private MstEmailViewModel SendEmailRevise(CTRFOOApprovalViewModel model)
        {
            MstEmailViewModel result = new MstEmailViewModel();
            result.TrxLicense = model.TrxLicenseViewModel;
            result.Applicant = model.Applicant;
            result.MstDocUploadViewModel = TrxUploadedDocumentDAL.GetDocUploadForEmailRevaise(result.TrxLicense.id_trx_license);
            // The user is found by the license's created_by username.
            result.MstUser = MstUserDAL.GetMstUserByUsername(model.TrxLicenseViewModel.created_by);
            result.CertificateName = MstLookupDAL.GetLookupAbbrByIdLookup(model.TrxLicenseViewModel.id_license_type);
            // AppSettings gives null for a missing key, so both keys must be configured or
            // ToString throws.
            result.SenderEmail = ConfigurationManager.AppSettings["SenderEmail"].ToString();
            result.ImagePath = ConfigurationManager.AppSettings["ImagePath"].ToString();
            // Passing the request scheme makes Url.Action return an absolute URL, which a link
            // opened from an email needs.
            result.PdfPath = Url.Action("GetPDFReport", "Reports", new { id = model.TrxLicenseViewModel.id_trx_license }, Request.Url.Scheme).ToString();
            result.UrlPath = Url.Action("Login", "Account", null, Request.Url.Scheme);
            // The send happens here, before the model is returned.
            MstEmailDAL.RevisedEmailToUser(result);
            return result;
        }
    }
}
