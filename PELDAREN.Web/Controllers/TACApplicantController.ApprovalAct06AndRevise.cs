/*
 * Handles two workflow steps for a TAC license: the ACT06 delivery approval and the applicant's
 * revise step. Each GET action builds a TACApprovalFormViewModel through GetLicenseTACBySnAndId,
 * tags it with an activity name, keeps it in TempData and renders a view. Each POST action first
 * calls ServiceInterface.DoActionWorkflow, and only when that returns "1" updates license rows and
 * related rows in a single SaveChanges. The Revise POST needs the TempData snapshot from its GET
 * in the preceding request. SendEmail and SendEmailRevise gather license, applicant and
 * configuration data into an email model and pass it to MstEmailDAL.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using PELDAREN.Models;
using PELDAREN.DAL;
using System.Web.Security;
using PELDAREN.ViewModels;
using PELDAREN.Helpers;
using System.Configuration;
using System.IO;
using System.Data;
using System.Data.Entity;
using PELDAREN.Services;
using System.Linq.Expressions;

namespace PELDAREN.Web.Controllers
{
    public partial class TACApplicantController : Controller
    {
        /// <summary>
        /// Loads the full form data for the sn and license id, sets ViewBag flags for the shared
        /// Approval view and marks the model as activity "ACT06".
        /// </summary>
        public ActionResult ApprovalAct06(string p_sn, string p_id_trx_license)
        {
            this.ViewBag.Logs = true;
            this.ViewBag.WFActions = WorkflowAction.GetButtonDelivered();
            this.ViewBag.CheckingRegNo = true;
            var result = GetLicenseTACBySnAndId(p_sn, p_id_trx_license);
            result.wf_activity_name = "ACT06";

            // TempData keeps the model for the next request only, so the POST can read it back.
            TempData["approval_data"] = result;
            return View("Approval", result);
        }

        /// <summary>
        /// Writes nothing when the model is invalid or the workflow call returns anything other
        /// than "1"; both cases fall through to the Home redirect.
        /// </summary>
        [HttpPost]
        [AcceptVerbs(HttpVerbs.Post)]
        [ValidateAntiForgeryToken]
        public ActionResult ApprovalAct06(TACApprovalFormViewModel model)
        {
            var data = TempData["approval_data"] as TACApprovalFormViewModel;

            if (ModelState.IsValid)
            {
                string wf_status = WorkflowStatus.DELIVERED;
                string response = "0";
                try
                {
                    // The workflow step runs before any database write, and the two are not in one
                    // transaction. The third argument here is the session's appCode, while Revise
                    // passes the user name instead.
                    response = ServiceInterface.DoActionWorkflow("Y", model.TrxWfViewModel.sn, Session["appCode"] as string);
                }
                catch (Exception ex)
                {
                    return RedirectToAction("InternalError", "Error");
                }

                if (response == "1")
                {
                    using (DbEntities dbEntities = new DbEntities())
                    {
                        // Stamps the license with DELIVERED plus the accepted_by and
                        // id_card_accepted values posted from the form.
                        var data_license = dbEntities.t_trx_license.Where(x => x.id_trx_license == model.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                        data_license.id_wf_status = wf_status;
                        data_license.updated_by = User.Identity.Name;
                        data_license.updated_date = DateTime.Now;
                        data_license.accepted_by = model.TrxLicenseViewModel.accepted_by;
                        data_license.id_card_accepted = model.TrxLicenseViewModel.id_card_accepted;

                        //NOTES
                        t_trx_license_notes notes = new t_trx_license_notes();
                        // The note key is a fresh GUID string in upper case. The note is linked to
                        // both the license and the workflow sn.
                        notes.id_trx_lic_notes = Guid.NewGuid().ToString().ToUpper();
                        notes.id_trx_license = model.TrxLicenseViewModel.id_trx_license;
                        notes.wf_sn = model.TrxWfViewModel.sn;
                        notes.notes = model.Notes;
                        notes.is_draft = false;
                        notes.is_active = true;
                        notes.created_by = User.Identity.Name;
                        notes.created_date = DateTime.Now;
                        notes.updated_by = User.Identity.Name;
                        notes.updated_date = DateTime.Now;
                        dbEntities.t_trx_license_notes.Add(notes);

                        try
                        {
                            // A single call commits the license update and the new note together.
                            dbEntities.SaveChanges();
                        }
                        catch (Exception ex)
                        {
                            return RedirectToAction("InternalError", "Error");
                        }
                    }
                }
            }

            return RedirectToAction("Index", "Home");
        }

        /// <summary>
        /// Builds the same data as ApprovalAct06 but marks it "ACTR" and stores it under a separate
        /// TempData key for the Revise POST.
        /// </summary>
        [CustomAuthorize]
        public ActionResult Revise(string p_sn, string p_id_trx_license)
        {
            var result = GetLicenseTACBySnAndId(p_sn, p_id_trx_license);
            result.wf_activity_name = "ACTR";

            TempData["revise_data"] = result;
            return View("Revise", result);
        }

        [HttpPost]
        [CustomAuthorize]
        [AcceptVerbs(HttpVerbs.Post)]
        [ValidateAntiForgeryToken]
        public ActionResult Revise(TACApprovalFormViewModel model)
        {
            //Action Revise for Finish edit Applicant Registration
            var data = TempData["revise_data"] as TACApprovalFormViewModel;
            // Rejects the post when the GET snapshot is missing or belongs to another license. For
            // example, a snapshot for license "A" with a posted id of "B" goes to the error page.
            if (data == null || data.TrxLicenseViewModel.id_trx_license != model.TrxLicenseViewModel.id_trx_license)
            {
                return RedirectToAction("InternalError", "Error");
            }
            string sender = "Y";
            string wf_status = WorkflowStatus.INPROGRESS;
            string response = "0";
            try
            {
                // The sn comes from the stored snapshot, not from the posted form.
                response = ServiceInterface.DoActionWorkflow(sender, data.TrxWfViewModel.sn, User.Identity.Name);
            }
            catch (Exception ex)
            {
                return RedirectToAction("InternalError", "Error");
            }

            if (response == "1")
            {
                using (DbEntities dbEntities = new DbEntities())
                {
                    var data_license = dbEntities.t_trx_license.FirstOrDefault(x => x.id_trx_license == model.TrxLicenseViewModel.id_trx_license);
                    data_license.id_wf_status = WorkflowStatus.INPROGRESS;
                    data_license.updated_by = User.Identity.Name;
                    data_license.updated_date = DateTime.Now;

                    // i is the list position. It must match the index the form used to name each
                    // file input.
                    int i = 0;
                    foreach (MstDocUploadViewModel doc in model.MstDocUploadViewModel)
                    {
                        // Returns the first entry whose id equals the id at position i. With
                        // unique ids this is the entry at position i itself.
                        var OldUploadedDocument = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == model.MstDocUploadViewModel[i].id_trx_uploaded_doc).FirstOrDefault();
                        // Only documents not yet marked satisfied are replaced. Skipped documents
                        // still advance i.
                        if (OldUploadedDocument.is_satisfied == false)
                        {
                            // For i = 2 the file field is named "[2].File".
                            var file = Request.Files["[" + i + "].File"];
                            bool hasFile = file != null && file.ContentLength > 0;
                            if (hasFile)
                            {
                                model.MstDocUploadViewModel[i].doc_file_name = file.FileName;
                                using (BinaryReader br = new BinaryReader(file.InputStream))
                                {
                                    // Reads exactly ContentLength bytes from the upload stream
                                    // into the posted entry.
                                    model.MstDocUploadViewModel[i].doc_file_data = br.ReadBytes(file.ContentLength);
                                }
                            }
                            // The stored row is matched by document id. Its update stamp changes
                            // even when no new file was sent.
                            var uploadedDocument = dbEntities.t_trx_uploaded_document.Where(x => x.id_trx_uploaded_doc == OldUploadedDocument.id_trx_uploaded_doc).FirstOrDefault();
                            uploadedDocument.updated_by = User.Identity.Name;
                            uploadedDocument.updated_date = DateTime.Now;
                            if (hasFile)
                            {
                                // The name comes from the uploaded file, but the extension and
                                // size are copied from the posted model values.
                                uploadedDocument.doc_file_name = model.MstDocUploadViewModel[i].doc_file_name;
                                uploadedDocument.doc_file_extension = model.MstDocUploadViewModel[i].doc_file_extension;
                                uploadedDocument.doc_file_data = model.MstDocUploadViewModel[i].doc_file_data;
                                uploadedDocument.doc_file_size = model.MstDocUploadViewModel[i].doc_file_size;
                            }
                        }
                        i++;
                    }

                    try
                    {
                        // The license status and every changed document row are committed
                        // together.
                        dbEntities.SaveChanges();
                    }
                    catch (Exception ex)
                    {
                        return RedirectToAction("InternalError", "Error");
                    }
                }
            }

            return RedirectToAction("Index", "Home");
        }

        /// <summary>
        /// TrxLicenseViewModel must be loaded first, because later lookups use its id_sop_type,
        /// id_applicant and license_no. The method also fills ViewBag with select lists and the
        /// upload size limit for the views.
        /// </summary>
        private TACApprovalFormViewModel GetLicenseTACBySnAndId(string sn, string id_trx_license)
        {
            TACApprovalFormViewModel data = new TACApprovalFormViewModel();
            data.TrxLicenseViewModel = TrxLicenseDAL.GetTrxLicenseById(id_trx_license);
            data.id_sop_type_value = MstLookupDAL.GetLookupValueByIdLookup(data.TrxLicenseViewModel.id_sop_type);
            data.Applicant = MstApplicantDAL.GetApplicantById(data.TrxLicenseViewModel.id_applicant);
            data.TrxLicTacViewModel = TrxLicTacDAL.GetTrxLicTacByLicenseId(id_trx_license);

            // Options for the reissuance field come from the lookup group named here.
            ViewBag.reissuance_sequal = new SelectList(MstLookupDAL.GetLookupListByGroup("TAC Field Reissuance Sequal"), "id_lookup", "lookup_value");
            data.TrxLicenseHisViewModel = TrxLicenseHisDAL.GetDataByIdTrxLicense(id_trx_license);
            data.TrxLicenseNotesViewModel = TrxLicenseNotesDAL.GetListTrxLicenseNotesByLicenseId(id_trx_license);
            data.TrxWfViewModel = TrxWfDAL.GetTrxWfBySn(sn);

            data.MstDocUploadViewModel = TrxUploadedDocumentDAL.GetListTrxUploadedDocumentByLicenseIdWithJoin(id_trx_license);

            data.TrxLicenseUploadViewModel = new TrxLicenseUploadViewModel();
            data.TrxLicenseUploadViewModel.id_trx_license = id_trx_license;
            data.TrxLicenseUploadViewModel.license_no = data.TrxLicenseViewModel.license_no;
            ViewBag.License_no = data.TrxLicenseViewModel.license_no;

            // The license-type list preselects the id_license_type stored on the TAC record.
            ViewBag.lisence_type = new SelectList(MstLookupDAL.GetLicenseTypeTAC(data.Id), "id_lookup", "lookup_value", data.TrxLicTacViewModel.id_license_type);
            // The maximum upload size is read from the parameter row with this key.
            ViewBag.DocUploadFileSize = MstParameterDAL.GetDataById("MAX_FILE_UPLOAD_SIZE").param_value;
            return data;
        }

        /// <summary>
        /// Collects the license, the applicant, the user who created the license, the certificate
        /// abbreviation and the mail settings, then hands them to DeliveredEmailToUser. The PDF
        /// link is absolute because a scheme is passed to Url.Action.
        /// </summary>
        private MstEmailViewModel SendEmail(TACApprovalFormViewModel model)
        {
            MstEmailViewModel email = new MstEmailViewModel();
            email.TrxLicense = model.TrxLicenseViewModel;
            email.Applicant = model.Applicant;
            email.MstUser = MstUserDAL.GetMstUserByUsername(model.TrxLicenseViewModel.created_by);
            email.CertificateName = MstLookupDAL.GetLookupAbbrByIdLookup(model.TrxLicenseViewModel.id_license_type);
            email.SenderEmail = ConfigurationManager.AppSettings["SenderEmail"].ToString();
            email.ImagePath = ConfigurationManager.AppSettings["ImagePath"].ToString();
            email.PdfPath = Url.Action("GetPDFReport", "Reports", new { id = model.TrxLicenseViewModel.id_trx_license }, Request.Url.Scheme).ToString();

            MstEmailDAL.DeliveredEmailToUser(email);
            return email;
        }

        /// <summary>
        /// Same as SendEmail but also attaches the license's document list and an absolute login
        /// URL, and sends through RevisedEmailToUser.
        /// </summary>
        private MstEmailViewModel SendEmailRevise(TACApprovalFormViewModel model)
        {
            MstEmailViewModel email = new MstEmailViewModel();
            email.TrxLicense = model.TrxLicenseViewModel;
            email.Applicant = model.Applicant;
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
    }
}
