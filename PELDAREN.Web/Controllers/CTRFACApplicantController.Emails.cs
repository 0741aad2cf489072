/*
 * Builds an MstEmailViewModel from a CTRFACApprovalViewModel by adding the license, the applicant,
 * the creator's user record, the certificate abbreviation, the configured sender and image
 * settings and an absolute PDF report link, then passes it to MstEmailDAL and returns it; the
 * revise variant also adds uploaded documents and a login link.
 */
using System;
using System.Web;
using System.Web.Mvc;
using PELDAREN.DAL;
using PELDAREN.ViewModels;
using PELDAREN.Models;
using System.Data.Entity;
using System.Configuration;

namespace PELDAREN.Web.Controllers
{
    public partial class CTRFACApplicantController : Controller
    {
        private MstEmailViewModel SendEmail(CTRFACApprovalViewModel model)
        {
            MstEmailViewModel data = new MstEmailViewModel();

            data.TrxLicense = model.TrxLicenseViewModel;

            data.Applicant = model.Applicant;

            // The user is looked up by the license's created_by username, so this is the record of
            // whoever created the license.
            data.MstUser = MstUserDAL.GetMstUserByUsername(model.TrxLicenseViewModel.created_by);

            data.CertificateName = MstLookupDAL.GetLookupAbbrByIdLookup(model.TrxLicenseViewModel.id_license_type);

            // If the SenderEmail or ImagePath key is missing, the indexer returns null and
            // ToString throws before MstEmailDAL is reached.
            data.SenderEmail = ConfigurationManager.AppSettings["SenderEmail"].ToString();

            data.ImagePath = ConfigurationManager.AppSettings["ImagePath"].ToString();

            // Passing a protocol makes Url.Action return an absolute URL that includes the host
            // and uses the current request's scheme, such as https.
            data.PdfPath = Url.Action("GetPDFReport", "Reports",
               new { id = model.TrxLicenseViewModel.id_trx_license },
               protocol: Request.Url.Scheme).ToString();

            MstEmailDAL.DeliveredEmailToUser(data);

            return data;
        }
        private MstEmailViewModel SendEmailRevise(CTRFACApprovalViewModel model)
        {
            MstEmailViewModel data = new MstEmailViewModel();

            data.TrxLicense = model.TrxLicenseViewModel;

            data.Applicant = model.Applicant;

            // Reads the id from data.TrxLicense, so it depends on TrxLicense being assigned just
            // above.
            data.MstDocUploadViewModel = TrxUploadedDocumentDAL.GetDocUploadForEmailRevaise(data.TrxLicense.id_trx_license);

            data.MstUser = MstUserDAL.GetMstUserByUsername(model.TrxLicenseViewModel.created_by);

            data.CertificateName = MstLookupDAL.GetLookupAbbrByIdLookup(model.TrxLicenseViewModel.id_license_type);

            data.SenderEmail = ConfigurationManager.AppSettings["SenderEmail"].ToString();

            data.ImagePath = ConfigurationManager.AppSettings["ImagePath"].ToString();

            data.PdfPath = Url.Action("GetPDFReport", "Reports",
               new { id = model.TrxLicenseViewModel.id_trx_license },
               protocol: Request.Url.Scheme).ToString();

            // With no route values, the protocol argument still gives an absolute link to
            // Account/Login.
            data.UrlPath = Url.Action("Login", "Account", null, protocol: Request.Url.Scheme);

            MstEmailDAL.RevisedEmailToUser(data);

            return data;
        }
    }
}
