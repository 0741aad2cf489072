/*
 * Handles an applicant's revised license form, opens a renewal form and builds notification
 * emails. Revise depends on form state that an earlier request stored in TempData under
 * "revise_data". It first advances the workflow item through ServiceInterface. Only when that call
 * returns "1" and the model is valid does it write the edited training rows, replacement documents
 * and a new note, all through one DbEntities context and a single SaveChanges call. Posted rows
 * are used only when they match entries in that stored state. Renewal builds a blank form for an
 * applicant and SOP type and stores it in TempData under "register_data", and the two email
 * helpers fill an MstEmailViewModel and pass it to MstEmailDAL.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using PELDAREN.ViewModels;
using PELDAREN.DAL;
using PELDAREN.Models;
using System.Data.Entity;
using System.Data;
using System.IO;
using System.Configuration;
using PELDAREN.Helpers;
using System.Net.Mail;
using PELDAREN.Services;

namespace PELDAREN.Web.Controllers
{
    public partial class AMELApplicantController : Controller
    {
        /// <summary>
        /// Takes the posted revision of a license application and always ends in a redirect. It
        /// goes to the error page when the workflow call or the save throws, and otherwise to the
        /// home page, whether or not anything was saved.
        /// </summary>
        [CustomAuthorize]
        [HttpPost]
        [ValidateAntiForgeryToken]
        [AcceptVerbs(HttpVerbs.Post)]
        public ActionResult Revise(AMELFormViewModel model)
        {
            // Reading TempData through the indexer marks the entry for removal at the end of this
            // request. The as cast gives null when the entry is missing or of another type.
            AMELFormViewModel revise_data = TempData["revise_data"] as AMELFormViewModel;
            string bookWorkflow = "0";
            try
            {
                // The workflow step uses action "Y" on the serial number held in TempData and runs
                // before the model is validated. A null revise_data also throws here and is caught
                // below.
                bookWorkflow = PELDAREN.Services.ServiceInterface.DoActionWorkflow("Y", revise_data.TrxWfViewModel.sn, User.Identity.Name);
            }
            catch (Exception)
            {
                return RedirectToAction("InternalError", "Error");
            }

            // Any result other than "1", or an invalid ModelState, skips every database write and
            // falls through to the home redirect.
            if (bookWorkflow == "1")
            {
                if (ModelState.IsValid)
                {
                    // One context tracks every entity changed below, so the single SaveChanges at
                    // the end persists them together. The finally block disposes it on every path,
                    // including the early error redirect.
                    DbEntities dbe = new DbEntities();
                    try
                    {
                        // The license id comes from the stored revise data rather than the post,
                        // so the license updated is the one loaded for revision, whatever the post
                        // contains.
                        string idTrxLicense = revise_data.TrxLicenseViewModel.id_trx_license;
                        t_trx_license trxLicense = dbe.t_trx_license.Where(x => x.id_trx_license == idTrxLicense).FirstOrDefault(); ;
                        // The status is set to WorkflowStatus.INPROGRESS. The notes come from the
                        // license part of the form, which is separate from model.Notes, the field
                        // that fills the note row below.
                        trxLicense.id_wf_status = WorkflowStatus.INPROGRESS;
                        trxLicense.notes = model.TrxLicenseViewModel.notes;
                        trxLicense.updated_by = User.Identity.Name;
                        trxLicense.updated_date = DateTime.Now;


                        if (model.BasicKnowladgeTraining != null)
                        {
                            foreach (TrxLicExamBasicTrainingViewModel basic_knowladge in model.BasicKnowladgeTraining)
                            {
                                // A posted row is used only if its id is among the rows held in
                                // the revise data. For example, a row whose id does not match any
                                // stored row is skipped. Unlike the two lists below, empty fields
                                // here are copied as they are.
                                if (revise_data.BasicKnowladgeTraining == null
                                    || !revise_data.BasicKnowladgeTraining.Any(t => t.id_trx_exam_basic_training == basic_knowladge.id_trx_exam_basic_training))
                                {
                                    continue;
                                }
                                t_trx_lic_exam_basic_training trxExamBasicTraining = dbe.t_trx_lic_exam_basic_training.Where(x => x.id_trx_exam_basic_training == basic_knowladge.id_trx_exam_basic_training).FirstOrDefault();
                                // A row that is listed but missing from the table is ignored
                                // rather than treated as an error.
                                if (trxExamBasicTraining != null)
                                {
                                    trxExamBasicTraining.name_of_school = basic_knowladge.name_of_school;
                                    trxExamBasicTraining.place_of_school = basic_knowladge.place_of_school;
                                    trxExamBasicTraining.duration_training = basic_knowladge.duration_training;
                                    trxExamBasicTraining.year_training = basic_knowladge.year_training;
                                    trxExamBasicTraining.result_training = basic_knowladge.result_training;
                                    trxExamBasicTraining.updated_by = User.Identity.Name;
                                    trxExamBasicTraining.updated_date = DateTime.Now;
                                }
                            }
                        }

                        if (model.AircraftTypeRatingTraining != null)
                        {
                            foreach (TrxLicExamBasicTrainingViewModel aircraft_taining in model.AircraftTypeRatingTraining)
                            {
                                // Aircraft type rating rows are written only when all five text
                                // fields are non-empty and the id is one of the stored rows. A row
                                // with, say, an empty result_training is left unchanged in the
                                // database, not cleared.
                                if (aircraft_taining.name_of_school != null
                                    && aircraft_taining.name_of_school != ""
                                    && aircraft_taining.place_of_school != null
                                    && aircraft_taining.place_of_school != ""
                                    && aircraft_taining.duration_training != null
                                    && aircraft_taining.duration_training != ""
                                    && aircraft_taining.year_training != null
                                    && aircraft_taining.year_training != ""
                                    && aircraft_taining.result_training != null
                                    && aircraft_taining.result_training != ""
                                    && revise_data.AircraftTypeRatingTraining != null
                                    && revise_data.AircraftTypeRatingTraining.Any(t => t.id_trx_exam_basic_training == aircraft_taining.id_trx_exam_basic_training))
                                {
                                    t_trx_lic_exam_basic_training trxExamBasicTraining = dbe.t_trx_lic_exam_basic_training.Where(x => x.id_trx_exam_basic_training == aircraft_taining.id_trx_exam_basic_training).FirstOrDefault();
                                    if (trxExamBasicTraining != null)
                                    {
                                        trxExamBasicTraining.name_of_school = aircraft_taining.name_of_school;
                                        trxExamBasicTraining.place_of_school = aircraft_taining.place_of_school;
                                        trxExamBasicTraining.duration_training = aircraft_taining.duration_training;
                                        trxExamBasicTraining.year_training = aircraft_taining.year_training;
                                        trxExamBasicTraining.result_training = aircraft_taining.result_training;
                                        trxExamBasicTraining.updated_by = User.Identity.Name;
                                        trxExamBasicTraining.updated_date = DateTime.Now;
                                    }
                                }
                            }
                        }

                        if (model.RecurrentTraining != null)
                        {
                            foreach (TrxLicExamBasicTrainingViewModel recurrent_taining in model.RecurrentTraining)
                            {
                                // Recurrent training rows follow the same rule: every field must
                                // be filled and the id must be among the stored rows, otherwise
                                // the row is skipped.
                                if (recurrent_taining.name_of_school != null
                                    && recurrent_taining.name_of_school != ""
                                    && recurrent_taining.place_of_school != null
                                    && recurrent_taining.place_of_school != ""
                                    && recurrent_taining.duration_training != null
                                    && recurrent_taining.duration_training != ""
                                    && recurrent_taining.year_training != null
                                    && recurrent_taining.year_training != ""
                                    && recurrent_taining.result_training != null
                                    && recurrent_taining.result_training != ""
                                    && revise_data.RecurrentTraining != null
                                    && revise_data.RecurrentTraining.Any(t => t.id_trx_exam_basic_training == recurrent_taining.id_trx_exam_basic_training))
                                {
                                    t_trx_lic_exam_basic_training trxExamBasicTraining = dbe.t_trx_lic_exam_basic_training.Where(x => x.id_trx_exam_basic_training == recurrent_taining.id_trx_exam_basic_training).FirstOrDefault();
                                    if (trxExamBasicTraining != null)
                                    {
                                        trxExamBasicTraining.name_of_school = recurrent_taining.name_of_school;
                                        trxExamBasicTraining.place_of_school = recurrent_taining.place_of_school;
                                        trxExamBasicTraining.duration_training = recurrent_taining.duration_training;
                                        trxExamBasicTraining.year_training = recurrent_taining.year_training;
                                        trxExamBasicTraining.result_training = recurrent_taining.result_training;
                                        trxExamBasicTraining.updated_by = User.Identity.Name;
                                        trxExamBasicTraining.updated_date = DateTime.Now;
                                    }
                                }
                            }
                        }


                        // Documents are matched by position, not by id. Posted entry i is paired
                        // with entry i of the stored list, and its file is read from the request
                        // field named "[i].File".
                        int i = 0;
                        foreach (MstDocUploadViewModel doc in model.MstDocUploadViewModel)
                        {
                            var OldUploadedDocument = revise_data.MstDocUploadViewModel.ElementAtOrDefault(i);
                            // Only documents marked as not satisfied can be replaced. For example,
                            // with three stored documents where only the second has is_satisfied
                            // false, only index 1 and field "[1].File" are processed. A posted
                            // entry beyond the end of the stored list gets null here and is
                            // skipped.
                            if (OldUploadedDocument != null && OldUploadedDocument.is_satisfied == false)
                            {
                                HttpPostedFileBase file = Request.Files["[" + i + "].File"];
                                if (file != null)
                                {
                                    model.MstDocUploadViewModel[i].doc_file_name = file.FileName;
                                    using (var binaryReader = new BinaryReader(file.InputStream))
                                    {
                                        // ContentLength bytes are read from the upload stream, so
                                        // the whole file is held in memory on the model entry.
                                        model.MstDocUploadViewModel[i].doc_file_data = binaryReader.ReadBytes(file.ContentLength);
                                    }
                                }

                                // The row is found by the stored document's id, and its update
                                // stamp is refreshed even when no new file arrived.
                                t_trx_uploaded_document trxUploadedDoc = dbe.t_trx_uploaded_document.Where(x => x.id_trx_uploaded_doc == OldUploadedDocument.id_trx_uploaded_doc).FirstOrDefault();
                                trxUploadedDoc.updated_by = User.Identity.Name;
                                trxUploadedDoc.updated_date = DateTime.Now;
                                // A file field that is present but empty keeps the old content.
                                // The extension and size are taken from the posted model, not
                                // computed from the upload.
                                if (file != null && file.ContentLength > 0)
                                {
                                    trxUploadedDoc.doc_file_name = model.MstDocUploadViewModel[i].doc_file_name;
                                    trxUploadedDoc.doc_file_extension = model.MstDocUploadViewModel[i].doc_file_extension;
                                    trxUploadedDoc.doc_file_data = model.MstDocUploadViewModel[i].doc_file_data;
                                    trxUploadedDoc.doc_file_size = model.MstDocUploadViewModel[i].doc_file_size;
                                }
                            }
                            i++;
                        }

                        //save action and notes
                        var trxLicenseNote = new t_trx_license_notes()
                        {
                            id_trx_lic_notes = Guid.NewGuid().ToString().ToUpper(),
                            id_trx_license = revise_data.TrxLicenseViewModel.id_trx_license,
                            wf_sn = revise_data.TrxWfViewModel.sn,
                            notes = model.Notes,
                            is_draft = false,
                            is_active = true,
                            created_by = User.Identity.Name,
                            created_date = DateTime.Now,
                            updated_by = User.Identity.Name,
                            updated_date = DateTime.Now
                        };
                        // The note row records this revision against the workflow serial number,
                        // with a new upper-case GUID as its key and model.Notes as its text. It is
                        // saved in the same SaveChanges call as the edits above.
                        dbe.t_trx_license_notes.Add(trxLicenseNote);

                        try
                        {
                            // All changes above are committed in this one call. If it throws, the
                            // user is sent to the error page.
                            dbe.SaveChanges();
                        }
                        catch (Exception)
                        {
                            return RedirectToAction("InternalError", "Error");
                        }
                    }
                    finally
                    {
                        if (dbe != null) dbe.Dispose();
                    }
                }
            }

            return RedirectToAction("Index", "Home");
        }

        /// <summary>
        /// Builds a notification for the applicant's license, delivers it through
        /// MstEmailDAL.DeliveredEmailToUser and returns the filled model. The recipient user is
        /// looked up by the license's created_by, and the certificate name is the lookup
        /// abbreviation of the license type. Sender and image path come from the SenderEmail and
        /// ImagePath app settings. The PDF link is an absolute URL to Reports/GetPDFReport, built
        /// with the current request's scheme.
        /// </summary>
        private MstEmailViewModel SendEmail(AMELFormViewModel model)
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
        /// Works like SendEmail but also attaches the license's uploaded documents as listed by
        /// TrxUploadedDocumentDAL, adds an absolute link to Account/Login, and sends through
        /// MstEmailDAL.RevisedEmailToUser.
        /// </summary>
        private MstEmailViewModel SendEmailRevise(AMELFormViewModel model)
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



        /// <summary>
        /// Prepares a new renewal form for the given applicant and SOP type and renders it. Nothing
        /// is written to the database here.
        /// </summary>
        public ActionResult Renewal(string id_applicant, string id_sop_type)
        {
            // The hierarchy entry for the SOP type supplies the license category and license type
            // that the form is filled with.
            MstHierarchyLicenseViewModel hierarchyLicense = MstHierarchyLicenseDAL.GetDataBySopType(id_sop_type);

            AMELFormViewModel model = new AMELFormViewModel();

            model.TrxLicenseViewModel = new TrxLicenseViewModel();
            model.TrxLicenseViewModel.id_applicant = id_applicant;
            model.TrxLicenseViewModel.id_license_category = hierarchyLicense.id_license_category;
            model.TrxLicenseViewModel.id_license_type = hierarchyLicense.id_license_type;
            model.TrxLicenseViewModel.id_sop_type = id_sop_type;
            model.TrxLicenseViewModel.id_sop_type_value = MstLookupDAL.GetLookupValueByIdLookup(model.TrxLicenseViewModel.id_sop_type);

            // The list of documents to upload is taken from the SOP type lookup.
            model.MstDocUploadViewModel = MstLookupDAL.GetDocListByLookupId(id_sop_type);

            model.Applicant = MstApplicantDAL.GetApplicantById(id_applicant);

            // The maximum upload size parameter is passed to the view as it is stored.
            ViewBag.DocUploadFileSize = MstParameterDAL.GetDataById("MAX_FILE_UPLOAD_SIZE").param_value;

            // Offers the applicant's old licenses returned for renewal as a dropdown, using
            // id_lookup as the value and lookup_value as the text. The SOP type passed here is the
            // one from the hierarchy entry, not the argument.
            ViewBag.amel_license_no = new SelectList(MstLicenseDAL.GetOldLicenseRenewalByIdApplicanAndSopType(id_applicant, hierarchyLicense.id_sop_type), "id_lookup", "lookup_value");

            // The prepared form is kept in TempData under "register_data" so a following request
            // can read this server-side copy.
            TempData["register_data"] = model;

            return View(model);
        }
    }
}
