/*
 * Handles an applicant's resubmission of a license request under revision, and builds notification
 * emails. Revise first advances the workflow item through ServiceInterface. Only if that succeeds
 * does it open a DbEntities context, copy the edited type ratings, competency checks, recurrent
 * checks, medical certificates and unsatisfied documents onto the stored rows, and commit them in
 * one SaveChanges. The values to match against come from TempData["revise_data"], so the form must
 * be posted after a request that stored that view model. The two email helpers assemble a
 * MstEmailViewModel from the license and hand it to MstEmailDAL.
 */
using PELDAREN.DAL;
using PELDAREN.Helpers;
using PELDAREN.Models;
using PELDAREN.Services;
using PELDAREN.ViewModels;
using Newtonsoft.Json;
using System;
using System.Configuration;
using System.Data.Entity;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace PELDAREN.Web.Controllers
{
    public partial class CTRFELApplicantController : Controller
    {
        [HttpPost]
        [ValidateAntiForgeryToken]
        [CustomAuthorize]
        [AcceptVerbs(HttpVerbs.Post)]

        public ActionResult Revise(CTRFELApprovalViewModel model)
        {
            // Previous state of the request, read from TempData, which removes the entry after
            // this read. It supplies the workflow serial number and the stored rows that the
            // posted items are matched against.
            CTRFELApprovalViewModel result = TempData["revise_data"] as CTRFELApprovalViewModel;

            string newStatus = WorkflowStatus.INPROGRESS;

            // Stays "0" unless the workflow call returns a value. Any exception from that call
            // ends at the error page before anything is written.
            string isOk = "0";
            try
            {
                isOk = ServiceInterface.DoActionWorkflow("Y", result.TrxWfViewModel.sn,
                   HttpContext.User.Identity.Name);
            }
            catch (Exception)
            {
                return RedirectToAction("InternalError", "Error");
            }

            // Saving happens only on a "1" from the workflow call. Any other reply skips all
            // database changes and still redirects to Home.
            if (isOk == "1")
            {
                using (DbEntities entities = new DbEntities())
                {
                    t_trx_license trx_License = entities.t_trx_license.FirstOrDefault(
                        x => x.id_trx_license == result.TrxLicenseViewModel.id_trx_license);

                    // The license goes back to in-progress, with the current user and time
                    // recorded as the updater.
                    trx_License.id_wf_status = WorkflowStatus.INPROGRESS;
                    trx_License.updated_by = HttpContext.User.Identity.Name;
                    trx_License.updated_date = DateTime.Now;

                    // Each posted rating is matched to the stored entry with the same id, and its
                    // fields overwrite the tracked row. Nothing reaches the database until
                    // SaveChanges below.
                    foreach (var item in model.TrxLicAircraftTypeRatingViewModel)
                    {
                        var oldData = result.TrxLicAircraftTypeRatingViewModel.Where(w => w.id_trx_type_rating == item.id_trx_type_rating).FirstOrDefault();
                        t_trx_lic_aircraft_type_rating trx_LicAircraftTypeRating = entities.t_trx_lic_aircraft_type_rating.FirstOrDefault(
                            x => x.id_trx_type_rating == oldData.id_trx_type_rating);

                        trx_LicAircraftTypeRating.id_trx_type_rating = item.id_trx_type_rating;
                        trx_LicAircraftTypeRating.id_type_rating = item.id_type_rating;
                        trx_LicAircraftTypeRating.type_rating_name = item.type_rating_name;
                        trx_LicAircraftTypeRating.issued_date = item.issued_date;
                        trx_LicAircraftTypeRating.updated_by = HttpContext.User.Identity.Name;
                        trx_LicAircraftTypeRating.updated_date = DateTime.Now;
                    }

                    // Competency checks follow the same match-by-id pattern. The posted id_rating
                    // is written to the entity's id_ratting column.
                    foreach (var item in model.TrxLicCompetencyCheckViewModel)
                    {
                        var oldData = result.TrxLicCompetencyCheckViewModel.Where(w => w.id_trx_lic_competency_check == item.id_trx_lic_competency_check).FirstOrDefault();
                        t_trx_lic_competency_check trx_LicCompetencyCheck = entities.t_trx_lic_competency_check.FirstOrDefault(
                            x => x.id_trx_lic_competency_check == oldData.id_trx_lic_competency_check);

                        trx_LicCompetencyCheck.id_ratting = item.id_rating;
                        trx_LicCompetencyCheck.rating = item.rating;
                        trx_LicCompetencyCheck.checked_date = item.checked_date;
                        trx_LicCompetencyCheck.expired_date = item.expired_date;
                        trx_LicCompetencyCheck.updated_by = HttpContext.User.Identity.Name;
                        trx_LicCompetencyCheck.updated_date = DateTime.Now;
                    }

                    // Recurrent checks are matched and overwritten the same way.
                    foreach (var item in model.TrxLicRecurrentTypeOfAircraftViewModel)
                    {
                        var oldData = result.TrxLicRecurrentTypeOfAircraftViewModel.Where(
                            w => w.id_trx_recurrent_type == item.id_trx_recurrent_type).FirstOrDefault();

                        t_trx_lic_recurrent_type_of_aircraft trx_licRecurrentOfAircraft =
                            entities.t_trx_lic_recurrent_type_of_aircraft.FirstOrDefault(
                            x => x.id_trx_recurrent_type == oldData.id_trx_recurrent_type);

                        trx_licRecurrentOfAircraft.rating = item.rating;
                        trx_licRecurrentOfAircraft.id_rating = item.id_rating;
                        trx_licRecurrentOfAircraft.checked_date = item.checked_date;
                        trx_licRecurrentOfAircraft.expired_date = item.expired_date;
                        trx_licRecurrentOfAircraft.updated_by = HttpContext.User.Identity.Name;
                        trx_licRecurrentOfAircraft.updated_date = DateTime.Now;
                    }

                    // Medical certificates are optional. This block runs only when both the posted
                    // and the stored lists exist, and posted entries with no stored match are
                    // skipped.
                    if (model.TrxLicMedicalCertificateViewModel != null && result.TrxLicMedicalCertificateViewModel != null)
                    {

                        foreach (var medical in model.TrxLicMedicalCertificateViewModel)
                        {
                            var oldMedical = result.TrxLicMedicalCertificateViewModel.Where(
                                w => w.id_trx_lic_med_certi == medical.id_trx_lic_med_certi).FirstOrDefault();
                            if (oldMedical == null)
                            {
                                continue;
                            }

                            t_trx_lic_medical_certificate trx_licMedical = entities.t_trx_lic_medical_certificate.FirstOrDefault(
                            a => a.id_trx_lic_med_certi == oldMedical.id_trx_lic_med_certi);

                            // Rows marked as history stay unchanged. The update happens only when
                            // the row exists and is_history is false.
                            if (trx_licMedical != null && !trx_licMedical.is_history == true)
                            {
                                trx_licMedical.med_certi_no = medical.med_certi_no;
                                trx_licMedical.from_date = medical.from_date;
                                trx_licMedical.until_date = medical.until_date;
                                trx_licMedical.updated_by = HttpContext.User.Identity.Name;
                                trx_licMedical.updated_date = DateTime.Now;
                            }
                        }
                    }

                    // i is both the position in MstDocUploadViewModel and the index in the posted
                    // file key. For example, the third document (i = 2) reads its upload from the
                    // field named "[2].File", so the form must name its file inputs in the same
                    // order as the list.
                    int i = 0;
                    foreach (var doc in model.MstDocUploadViewModel)
                    {
                        MstDocUploadViewModel OldUploadedDocument = result.MstDocUploadViewModel.Where(
                            a => a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).FirstOrDefault();

                        // Only documents whose stored version is not marked satisfied get new data
                        // or audit fields. Satisfied ones are passed over, but i still advances.
                        if (OldUploadedDocument.is_satisfied == false)
                        {
                            HttpPostedFileBase uploadedFileDocument = Request.Files["[" + i + "].File"];
                            // With no new file, the stored file fields are left as they are.
                            if (uploadedFileDocument != null)
                            {
                                model.MstDocUploadViewModel[i].doc_file_name = uploadedFileDocument.FileName;

                                using (BinaryReader reader = new BinaryReader(uploadedFileDocument.InputStream))
                                {
                                    // Reads exactly ContentLength bytes from the upload stream
                                    // into the posted model.
                                    model.MstDocUploadViewModel[i].doc_file_data = reader.ReadBytes(uploadedFileDocument.ContentLength);
                                }
                            }

                            t_trx_uploaded_document trx_uploadedDoc = entities.t_trx_uploaded_document.FirstOrDefault(
                                x => x.id_trx_uploaded_doc == OldUploadedDocument.id_trx_uploaded_doc);

                            trx_uploadedDoc.updated_by = HttpContext.User.Identity.Name;
                            trx_uploadedDoc.updated_date = DateTime.Now;
                            // An empty upload (length 0) only touches the audit fields. The
                            // extension and size written here come from the posted model, not from
                            // the uploaded file.
                            if (uploadedFileDocument != null && uploadedFileDocument.ContentLength > 0)
                            {
                                trx_uploadedDoc.doc_file_name = model.MstDocUploadViewModel[i].doc_file_name;
                                trx_uploadedDoc.doc_file_extension = model.MstDocUploadViewModel[i].doc_file_extension;
                                trx_uploadedDoc.doc_file_data = model.MstDocUploadViewModel[i].doc_file_data;
                                trx_uploadedDoc.doc_file_size = model.MstDocUploadViewModel[i].doc_file_size;
                            }
                        }
                        i++;
                    }

                    // Save errors are captured here and the user is sent to the error page.
                    string saved_error = "";
                    try
                    {
                        // All changes above are committed together in this single call.
                        entities.SaveChanges();
                    }
                    catch (Exception Ex)
                    {
                        saved_error = Ex.Message;
                        return RedirectToAction("InternalError", "Error");
                    }
                }
            }

            return RedirectToAction("Index", "Home");
        }


        #region "Send Email"
        /// <summary>
        /// Builds the notification for the applicant's license. The recipient user is looked up by
        /// the license's created_by, the certificate name is the lookup abbreviation of the license
        /// type, and the sender address and image path come from appSettings. PdfPath is an
        /// absolute link to the report action for this license, using the current request's scheme.
        /// The model is passed to MstEmailDAL.DeliveredEmailToUser and then returned to the caller.
        /// </summary>
        private MstEmailViewModel SendEmail(CTRFELApprovalViewModel model)
        {
            MstEmailViewModel email = new MstEmailViewModel();
            email.TrxLicense = model.TrxLicenseViewModel;
            email.Applicant = model.Applicant;

            email.MstUser = MstUserDAL.GetMstUserByUsername(model.TrxLicenseViewModel.created_by);

            email.CertificateName = MstLookupDAL.GetLookupAbbrByIdLookup(model.TrxLicenseViewModel.id_license_type);
            email.SenderEmail = ConfigurationManager.AppSettings["SenderEmail"].ToString();
            email.ImagePath = ConfigurationManager.AppSettings["ImagePath"].ToString();

            email.PdfPath = Url.Action("GetPDFReport", "Reports", new
            {
                id = model.TrxLicenseViewModel.id_trx_license
            }, protocol: Request.Url.Scheme).ToString();


            MstEmailDAL.DeliveredEmailToUser(email);

            return email;
        }

        /// <summary>
        /// Builds the same email fields as SendEmail, plus the license's uploaded documents from
        /// TrxUploadedDocumentDAL and an absolute login link. It then passes the model to
        /// MstEmailDAL.RevisedEmailToUser and returns it.
        /// </summary>
        private MstEmailViewModel SendEmailRevise(CTRFELApprovalViewModel model)
        {
            MstEmailViewModel email = new MstEmailViewModel();
            email.TrxLicense = model.TrxLicenseViewModel;
            email.Applicant = model.Applicant;
            email.MstDocUploadViewModel = TrxUploadedDocumentDAL.GetDocUploadForEmailRevaise(email.TrxLicense.id_trx_license);
            email.MstUser = MstUserDAL.GetMstUserByUsername(model.TrxLicenseViewModel.created_by);
            email.CertificateName = MstLookupDAL.GetLookupAbbrByIdLookup(model.TrxLicenseViewModel.id_license_type);
            email.SenderEmail = ConfigurationManager.AppSettings["SenderEmail"].ToString();
            email.ImagePath = ConfigurationManager.AppSettings["ImagePath"].ToString();
            email.PdfPath = Url.Action("GetPDFReport", "Reports", new
            {
                id = model.TrxLicenseViewModel.id_trx_license
            }, protocol: Request.Url.Scheme).ToString();
            email.UrlPath = Url.Action("Login", "Account", new { }, Request.Url.Scheme);

            MstEmailDAL.RevisedEmailToUser(email);

            return email;
        }
        #endregion
    }
}
