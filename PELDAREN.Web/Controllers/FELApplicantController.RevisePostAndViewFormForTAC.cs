/*
 * Handles an applicant's resubmission of a licence application that was sent back for revision,
 * and loads the TAC view of a licence. Revise checks the posted licence id against the snapshot
 * kept in TempData under "revise_data" and advances the workflow item. It then copies the allowed
 * edits from the post onto the tracked rows and saves them, with a new note, in one SaveChanges.
 * ViewFormForTAC relies on GetLicenseCPLDetailById, which gathers the licence, applicant, child
 * collections, notes and documents through the DAL classes. SendEmail builds an email model from a
 * loaded view model and hands it to MstEmailDAL for delivery.
 */
using System;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using PELDAREN.Helpers;
using PELDAREN.ViewModels;
using PELDAREN.DAL;
using PELDAREN.Services;
using PELDAREN.Models;

namespace PELDAREN.Web.Controllers
{
    public partial class FELApplicantController : Controller
    {
        // POST: Revise
        [HttpPost]
        [CustomAuthorize]
        [ValidateAntiForgeryToken]
        [AcceptVerbs(HttpVerbs.Post)]
        public ActionResult Revise(FELApprovalViewModel model)
        {
            // Only a workflow reply of "1" leads to any database change, so the starting "0" means
            // nothing is written when the call returns anything else.
            string result = "0";

            // This is the snapshot stored when the revise form was shown. Its collections decide
            // which posted row ids may be written, and its licence id and workflow sn are used in
            // place of the posted ones.
            var viewModel = TempData["revise_data"] as FELApprovalViewModel;
            // A missing snapshot, or a post naming a different licence than the snapshot, stops
            // the request before the workflow is touched.
            if (viewModel == null || viewModel.TrxLicenseViewModel.id_trx_license != model.TrxLicenseViewModel.id_trx_license)
            {
                return RedirectToAction("InternalError", "Error");
            }
            try
            {
                // The workflow item moves on first. If validation then fails or the save throws,
                // the workflow stays advanced while the licence rows keep their old values.
                result = ServiceInterface.DoActionWorkflow("Y", viewModel.TrxWfViewModel.sn, User.Identity.Name);
            }
            catch (Exception)
            {
                // Any exception from the workflow service ends the action here, with no entity
                // created.
                return RedirectToAction("InternalError", "Error");
            }

            if (result == "1")
            {
                // When ModelState is invalid after a successful workflow call, control falls
                // through to the home redirect with no save and no message.
                if (ModelState.IsValid)
                {
                    // The context is created outside a using block, so the finally below is what
                    // disposes it, whether the updates succeed or throw.
                    var entity = new DbEntities();
                    try
                    {
                        //Update Data
                        //Update Trx_License
                        var t_trx_license = entity.t_trx_license.Where(x => x.id_trx_license == viewModel.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                        // Setting the licence back to in-progress is what returns it to review
                        // after resubmission.
                        t_trx_license.id_wf_status = WorkflowStatus.INPROGRESS;
                        t_trx_license.updated_by = User.Identity.Name;
                        t_trx_license.updated_date = DateTime.Now;

                        //Update Trx_License Aircraft
                        if (model.TrxLicAircraftTypeRatingViewModel != null)
                        foreach (var AirCraft in model.TrxLicAircraftTypeRatingViewModel)
                        {
                            // Posted ratings whose id is absent from the snapshot are skipped, so
                            // a post cannot reach rows outside the returned application.
                            if (viewModel.TrxLicAircraftTypeRatingViewModel == null ||
                                !viewModel.TrxLicAircraftTypeRatingViewModel.Any(x => x.id_trx_type_rating == AirCraft.id_trx_type_rating))
                                continue;

                            var t_trx_Lic_AirCraft = entity.t_trx_lic_aircraft_type_rating.Where(a => a.id_trx_type_rating == AirCraft.id_trx_type_rating).FirstOrDefault();
                            t_trx_Lic_AirCraft.id_type_rating = AirCraft.id_type_rating;
                            t_trx_Lic_AirCraft.type_rating_name = AirCraft.type_rating_name;
                            t_trx_Lic_AirCraft.issued_date = AirCraft.issued_date;
                            t_trx_Lic_AirCraft.updated_by = User.Identity.Name;
                            t_trx_Lic_AirCraft.updated_date = DateTime.Now;
                            // Unlike RenewalRevise, this update also copies work_experience from
                            // the post.
                            t_trx_Lic_AirCraft.work_experience = AirCraft.work_experience;
                        }

                        //Update Trx_License Competency
                        if (model.TrxLicCompetencyCheckViewModel != null)
                        foreach (var Competency in model.TrxLicCompetencyCheckViewModel)
                        {
                            if (viewModel.TrxLicCompetencyCheckViewModel == null ||
                                !viewModel.TrxLicCompetencyCheckViewModel.Any(x => x.id_trx_lic_competency_check == Competency.id_trx_lic_competency_check))
                                continue;

                            var t_trx_Lic_Competency = entity.t_trx_lic_competency_check.Where(a => a.id_trx_lic_competency_check == Competency.id_trx_lic_competency_check).FirstOrDefault();
                            t_trx_Lic_Competency.id_ratting = Competency.id_rating;
                            t_trx_Lic_Competency.rating = Competency.rating;
                            // id_air_sim_type is written here as well, which RenewalRevise does
                            // not do.
                            t_trx_Lic_Competency.id_air_sim_type = Competency.id_air_sim_type;
                            t_trx_Lic_Competency.checked_date = Competency.checked_date;
                            t_trx_Lic_Competency.expired_date = Competency.expired_date;
                            t_trx_Lic_Competency.updated_by = User.Identity.Name;
                            t_trx_Lic_Competency.updated_date = DateTime.Now;
                        }

                        //Update Trx_License Recurrent
                        if (model.TrxLicRecurrentTypeOfAircraftViewModel != null)
                        foreach (var Recurrent in model.TrxLicRecurrentTypeOfAircraftViewModel)
                        {
                            if (viewModel.TrxLicRecurrentTypeOfAircraftViewModel == null ||
                                !viewModel.TrxLicRecurrentTypeOfAircraftViewModel.Any(x => x.id_trx_recurrent_type == Recurrent.id_trx_recurrent_type))
                                continue;

                            // Recurrent entries pass the same snapshot filter as ratings and
                            // checks before their row is loaded.
                            var t_trx_lic_recurr_type = entity.t_trx_lic_recurrent_type_of_aircraft.Where(a => a.id_trx_recurrent_type == Recurrent.id_trx_recurrent_type).FirstOrDefault();
                            t_trx_lic_recurr_type.id_rating = Recurrent.id_rating;
                            t_trx_lic_recurr_type.rating = Recurrent.rating;
                            t_trx_lic_recurr_type.checked_date = Recurrent.checked_date;
                            t_trx_lic_recurr_type.expired_date = Recurrent.expired_date;
                            t_trx_lic_recurr_type.updated_by = User.Identity.Name;
                            t_trx_lic_recurr_type.updated_date = DateTime.Now;
                        }

                        if (model.TrxLicMedicalCertificateViewModel != null)
                        {
                            foreach (var medical in model.TrxLicMedicalCertificateViewModel)
                            {
                                if (viewModel.TrxLicMedicalCertificateViewModel == null ||
                                    !viewModel.TrxLicMedicalCertificateViewModel.Any(x => x.id_trx_lic_med_certi == medical.id_trx_lic_med_certi))
                                    continue;

                                var t_trx_lic_med = entity.t_trx_lic_medical_certificate.Where
                                    (a => a.id_trx_lic_med_certi == medical.id_trx_lic_med_certi).FirstOrDefault();
                                if (t_trx_lic_med != null)
                                {
                                    // History certificates are left untouched. For the current one
                                    // only the validity dates change; unlike RenewalRevise, the
                                    // certificate number is not copied from the post.
                                    if (t_trx_lic_med.is_history == false)
                                    {
                                        t_trx_lic_med.from_date = medical.from_date;
                                        t_trx_lic_med.until_date = medical.until_date;
                                        t_trx_lic_med.updated_by = User.Identity.Name;
                                        t_trx_lic_med.updated_date = DateTime.Now;
                                    }
                                }

                            }
                        }


                        //update Uploaded Document
                        for (var i = 0; i < model.MstDocUploadViewModel.Count(); ++i)
                        {
                            // Index i pairs each posted document with its file input. The match by
                            // id against the snapshot supplies is_satisfied, so the posted copy of
                            // that flag is not used.
                            var OldUploadedDocument = viewModel.MstDocUploadViewModel.Where(x => x.id_trx_uploaded_doc == model.MstDocUploadViewModel[i].id_trx_uploaded_doc).FirstOrDefault();

                            // Accepted documents are skipped entirely, including their audit
                            // fields; only unsatisfied ones can be replaced.
                            if (OldUploadedDocument.is_satisfied == false)
                            {
                                // File inputs are named by position, so the document at index 0
                                // reads "[0].File". Posted documents must therefore keep the order
                                // of the upload fields.
                                var file = Request.Files["[" + i + "].File"];
                                // An empty or absent upload leaves the stored file as it is; only
                                // the audit fields below change.
                                if (file != null && file.ContentLength > 0)
                                {
                                    model.MstDocUploadViewModel[i].doc_file_name = file.FileName;
                                    model.MstDocUploadViewModel[i].doc_file_extension = Path.GetExtension(file.FileName);
                                    model.MstDocUploadViewModel[i].doc_file_size = file.ContentLength;
                                    using (BinaryReader rdr = new BinaryReader(file.InputStream))
                                    {
                                        // Reading ContentLength bytes gives an array of the
                                        // upload's full size; a 5120-byte file becomes 5120 bytes
                                        // of document data.
                                        model.MstDocUploadViewModel[i].doc_file_data = rdr.ReadBytes(file.ContentLength);
                                    }
                                }

                                // The row is found through the snapshot's id, which the lookup
                                // above matched to the posted one.
                                var t_trx_uploaded_doc = entity.t_trx_uploaded_document.Where(x => x.id_trx_uploaded_doc == OldUploadedDocument.id_trx_uploaded_doc).FirstOrDefault();
                                t_trx_uploaded_doc.updated_by = User.Identity.Name;
                                t_trx_uploaded_doc.updated_date = DateTime.Now;
                                if (file != null && file.ContentLength > 0)
                                {
                                    t_trx_uploaded_doc.doc_file_name = model.MstDocUploadViewModel[i].doc_file_name;
                                    t_trx_uploaded_doc.doc_file_extension = model.MstDocUploadViewModel[i].doc_file_extension;
                                    t_trx_uploaded_doc.doc_file_data = model.MstDocUploadViewModel[i].doc_file_data;
                                    t_trx_uploaded_doc.doc_file_size = model.MstDocUploadViewModel[i].doc_file_size;
                                }
                            }
                        }

                        //Update License Notes

                        entity.t_trx_license_notes.Add(new t_trx_license_notes
                        {
                            id_trx_lic_notes = Guid.NewGuid().ToString().ToUpper(),
                            id_trx_license = viewModel.TrxLicenseViewModel.id_trx_license,
                            wf_sn = viewModel.TrxWfViewModel.sn,
                            notes = model.Notes,
                            is_draft = false,
                            is_active = true,
                            created_by = User.Identity.Name,
                            created_date = DateTime.Now,
                            updated_by = User.Identity.Name,
                            updated_date = DateTime.Now
                        });

                        try
                        {
                            // A single SaveChanges commits the licence status, child rows,
                            // replaced documents and the new note together; nothing reaches the
                            // database earlier.
                            entity.SaveChanges();
                        }
                        catch (Exception)
                        {
                            // The exception leaves the action as it is, so the home redirect below
                            // is not reached.
                            throw;
                        }



                    }
                    finally
                    {
                        if (entity != null)
                            entity.Dispose();
                    }
                }

            }

            // This is reached after a save, an invalid model or a workflow reply other than "1",
            // and the user sees the same page in each case.
            return RedirectToAction("Index", "Home");
        }

        public ActionResult ViewFormForTAC(string p_id_trx_license)
        {
            // The view reads these three ViewBag flags. Here the document upload status is off and
            // the upload form and remark log are on.
            ViewBag.documentUploadStatus = false;
            ViewBag.UploadDocumentForm = true;
            ViewBag.RemarkLog = true;
            var result = GetLicenseCPLDetailById(p_id_trx_license);

            return View("ViewFormForTAC", result);
        }

        private FELApprovalViewModel GetLicenseCPLDetailById(string id_trx_license)
        {

            var model = new FELApprovalViewModel();
            // The licence is loaded first because its id_applicant is needed to fetch the
            // applicant on the next line.
            model.TrxLicenseViewModel = TrxLicenseDAL.GetTrxLicenseById(id_trx_license);
            model.Applicant = MstApplicantDAL.GetApplicantById(model.TrxLicenseViewModel.id_applicant);
            model.TrxLicAircraftTypeRatingViewModel = TrxLicAircraftTypeRatingDAL.GetListTrxLicAircraftTypeRatingByLicenseId(id_trx_license);
            model.TrxLicCompetencyCheckViewModel = TrxLicCompetencyCheckDAL.GetListTrxLicCompetencyCheckByLicenseId(id_trx_license);
            model.TrxLicRecurrentTypeOfAircraftViewModel = TrxLicRecurrentTypeOfAircraftDAL.GetListTrxLicRecurrentTypeOfAircraftByLicenseId(id_trx_license);

            model.TrxLicMedicalCertificateViewModel = TrxLicMedicalCertificateDAL.GetListTrxLicMedicalCertificateByLicenseId(id_trx_license);

            model.TrxLicenseNotesViewModel = TrxLicenseNotesDAL.GetListTrxLicenseNotesByLicenseId(id_trx_license);
            model.MstDocUploadViewModel = TrxUploadedDocumentDAL.GetListTrxUploadedDocumentByLicenseIdWithJoin(id_trx_license);

            // An empty TrxLicenseUploadViewModel is attached, so the view never receives a null
            // for this property.
            model.TrxLicenseUploadViewModel = new TrxLicenseUploadViewModel();


            // Each option takes id_mst_aircraft_type as its value and aircraft_type as its text.
            // The list is set on ViewBag while the model is being built.
            ViewBag.ratingdrop = new SelectList(MstLicAircraftTypeRattingDAL.GetMasterAircraftRatingList(), "id_mst_aircraft_type", "aircraft_type");

            return model;


        }

        /// <summary>
        /// Builds the email data from an already loaded view model, sends it through MstEmailDAL
        /// and returns that same model.
        /// </summary>
        private MstEmailViewModel SendEmail(FELApprovalViewModel model)
        {
            var emailModel = new MstEmailViewModel();
            emailModel.TrxLicense = model.TrxLicenseViewModel;
            emailModel.Applicant = model.Applicant;
            // The recipient is the user who created the licence record, looked up by the licence's
            // created_by.
            emailModel.MstUser = MstUserDAL.GetMstUserByUsername(model.TrxLicenseViewModel.created_by);
            emailModel.CertificateName = MstLookupDAL.GetLookupAbbrByIdLookup(model.TrxLicenseViewModel.id_license_type);
            // Both settings must exist in appSettings, because ToString is called directly on the
            // value read.
            emailModel.SenderEmail = System.Configuration.ConfigurationManager.AppSettings["SenderEmail"].ToString();
            emailModel.ImagePath = System.Configuration.ConfigurationManager.AppSettings["ImagePath"].ToString();

            // Passing the request scheme makes Url.Action return an absolute URL, starting with
            // https when the request did, so the link can be opened from an email.
            string MyPDFPath = Url.Action("GetPDFReport", "Reports", new { id_trx_license = model.TrxLicenseViewModel.id_trx_license }, Request.Url.Scheme);
            emailModel.PdfPath = MyPDFPath.ToString();

            // Delivery happens before the method returns, so the returned model is the one that
            // was sent.
            MstEmailDAL.DeliveredEmailToUser(emailModel);

            return emailModel;

        }


    }
}
