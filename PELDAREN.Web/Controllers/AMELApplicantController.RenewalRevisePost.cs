/*
 * Handles the posted revision of a license renewal. It first runs the workflow action for the
 * stored item. If the workflow answers "1" and the form is valid, it writes the revised data to
 * the database in one save. The form data kept in TempData under "revise_data" supplies the
 * license id, the workflow serial number and the lists of rows that may be edited, and posted rows
 * are applied only when they match that stored data. Apart from the error page, the action ends by
 * redirecting to the home page.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.IO;
using PELDAREN.Helpers;
using PELDAREN.ViewModels;
using PELDAREN.Models;
using PELDAREN.DAL;
using PELDAREN.Services;
using System.Data.Entity;

namespace PELDAREN.Web.Controllers
{
    public partial class AMELApplicantController : Controller
    {
        /// <summary>
        /// The request must carry a valid anti-forgery token, and it is accepted only as a POST.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        [AcceptVerbs(HttpVerbs.Post)]
        [CustomAuthorize]
        public ActionResult RenewalRevise(AMELFormViewModel model)
        {

            // TempData is read once here. If the entry is missing or of another type, old_data is
            // null, and the next dereference throws inside the try below, which sends the user to
            // the error page.
            AMELFormViewModel old_data = TempData["revise_data"] as AMELFormViewModel;
            // Stays "0" unless the workflow call returns a value, and any value other than "1"
            // skips every database change.
            String CommonCode = "0";
            try
            {
                // The workflow action runs before ModelState is checked, so it has already taken
                // effect when an invalid form leads straight to the home page with nothing saved.
                CommonCode = ServiceInterface.DoActionWorkflow("Y", old_data.TrxWfViewModel.sn, User.Identity.Name);
            }
            catch (Exception)
            {
                return RedirectToAction("InternalError", "Error");
            }

            // Only a workflow result of "1" leads to the updates. Other results fall through to
            // the home page redirect.
            if (CommonCode == "1")
            {
                if (ModelState.IsValid)
                {
                    // One context tracks every change below, so the license, training, document
                    // and note edits are all written by the single SaveChanges call further down.
                    var db = new DbEntities();
                    try
                    {
                        // The license row is looked up by the id from the stored data, not from
                        // the posted form.
                        var id_trx_license = old_data.TrxLicenseViewModel.id_trx_license;
                        var dbupdate = db.t_trx_license.FirstOrDefault(x => x.id_trx_license == id_trx_license);
                       
                        // Moves the license back to in-progress and stamps the editor. Its notes
                        // come from TrxLicenseViewModel, while the separate note row added later
                        // takes model.Notes.
                        dbupdate.id_wf_status = WorkflowStatus.INPROGRESS;
                        dbupdate.notes = model.TrxLicenseViewModel.notes;
                        dbupdate.updated_by = User.Identity.Name;
                        dbupdate.updated_date = DateTime.Now;

                        // Basic knowledge rows are copied without checking for blank fields, so an
                        // empty posted value overwrites the stored one.
                        if(model.BasicKnowladgeTraining !=null){
                            foreach (TrxLicExamBasicTrainingViewModel basic_knowladge in model.BasicKnowladgeTraining)
                            {
                                var BasicKnowladgeUpdate = db.t_trx_lic_exam_basic_training.FirstOrDefault(a => a.id_trx_exam_basic_training == basic_knowladge.id_trx_exam_basic_training);
                                // A row is changed only if it exists in the database and its id
                                // was in the stored basic knowledge list. Posted ids that were not
                                // part of the revised form are ignored.
                                if(BasicKnowladgeUpdate !=null
                                && old_data.BasicKnowladgeTraining != null
                                && old_data.BasicKnowladgeTraining.Any(o => o.id_trx_exam_basic_training == basic_knowladge.id_trx_exam_basic_training)){
                                    // Rows flagged as history are left untouched even when they
                                    // match.
                                    if(BasicKnowladgeUpdate.is_history == false){
                                        BasicKnowladgeUpdate.name_of_school = basic_knowladge.name_of_school;
                                        BasicKnowladgeUpdate.place_of_school = basic_knowladge.place_of_school;
                                        BasicKnowladgeUpdate.duration_training = basic_knowladge.duration_training;
                                        BasicKnowladgeUpdate.year_training = basic_knowladge.year_training;
                                        BasicKnowladgeUpdate.result_training = basic_knowladge.result_training;
                                        BasicKnowladgeUpdate.updated_by = User.Identity.Name;
                                        BasicKnowladgeUpdate.updated_date = DateTime.Now;
                                    }
                                }
                            }
                        }
                        
                        if(model.AircraftTypeRatingTraining != null){
                            foreach (TrxLicExamBasicTrainingViewModel aircraft_taining in model.AircraftTypeRatingTraining)
                            {
                                // Unlike basic knowledge, an aircraft type rating row must have
                                // all five fields non-null and non-empty. A row with any blank
                                // field is skipped, not cleared.
                                if(aircraft_taining.name_of_school != null && aircraft_taining.name_of_school != ""
                                && aircraft_taining.place_of_school != null  && aircraft_taining.place_of_school != ""
                                && aircraft_taining.duration_training != null && aircraft_taining.duration_training != ""
                                && aircraft_taining.year_training != null && aircraft_taining.year_training != ""
                                && aircraft_taining.result_training != null && aircraft_taining.result_training != ""){
                                    var AircraftTaingUpdate = db.t_trx_lic_exam_basic_training.FirstOrDefault(a => a.id_trx_exam_basic_training == aircraft_taining.id_trx_exam_basic_training);
                                    // Same gate as for basic knowledge: the row must exist, must
                                    // appear in the stored aircraft list, and must not be history.
                                    if(AircraftTaingUpdate !=null
                                    && old_data.AircraftTypeRatingTraining != null
                                    && old_data.AircraftTypeRatingTraining.Any(o => o.id_trx_exam_basic_training == aircraft_taining.id_trx_exam_basic_training)){
                                        if(AircraftTaingUpdate.is_history == false){
                                            AircraftTaingUpdate.name_of_school = aircraft_taining.name_of_school;
                                            AircraftTaingUpdate.place_of_school = aircraft_taining.place_of_school;
                                            AircraftTaingUpdate.duration_training = aircraft_taining.duration_training;
                                            AircraftTaingUpdate.year_training = aircraft_taining.year_training;
                                            AircraftTaingUpdate.result_training = aircraft_taining.result_training;
                                            AircraftTaingUpdate.updated_by = User.Identity.Name;
                                            AircraftTaingUpdate.updated_date = DateTime.Now;
                                        }
                                    }
                                }
                            }
                        }

                        if(model.RecurrentTraining != null){
                            foreach (TrxLicExamBasicTrainingViewModel recurrent_taining in model.RecurrentTraining)
                            {
                                // Recurrent training uses the same all-fields-filled rule. For
                                // example, a row with an empty year_training leaves its stored row
                                // unchanged.
                                if(recurrent_taining.name_of_school != null && recurrent_taining.name_of_school != ""
                                && recurrent_taining.place_of_school != null  && recurrent_taining.place_of_school != ""
                                && recurrent_taining.duration_training != null && recurrent_taining.duration_training != ""
                                && recurrent_taining.year_training != null && recurrent_taining.year_training != ""
                                && recurrent_taining.result_training != null && recurrent_taining.result_training != ""){
                                    var RecurrentTraingUpdate = db.t_trx_lic_exam_basic_training.FirstOrDefault(a => a.id_trx_exam_basic_training == recurrent_taining.id_trx_exam_basic_training);
                                    // The row must exist, must appear in the stored recurrent
                                    // list, and must not be history.
                                    if(RecurrentTraingUpdate !=null
                                    && old_data.RecurrentTraining != null
                                    && old_data.RecurrentTraining.Any(o => o.id_trx_exam_basic_training == recurrent_taining.id_trx_exam_basic_training)){
                                        if(RecurrentTraingUpdate.is_history == false){
                                            RecurrentTraingUpdate.name_of_school = recurrent_taining.name_of_school;
                                            RecurrentTraingUpdate.place_of_school = recurrent_taining.place_of_school;
                                            RecurrentTraingUpdate.duration_training = recurrent_taining.duration_training;
                                            RecurrentTraingUpdate.year_training = recurrent_taining.year_training;
                                            RecurrentTraingUpdate.result_training = recurrent_taining.result_training;
                                            RecurrentTraingUpdate.updated_by = User.Identity.Name;
                                            RecurrentTraingUpdate.updated_date = DateTime.Now;
                                        }
                                    }
                                }
                            }
                        }

                        // i is the position in the posted document list. It selects both the
                        // upload key "[i].File" and the model entry written below.
                        var i = 0;
                        // model.MstDocUploadViewModel is iterated without a null check, unlike the
                        // training lists.
                        foreach (MstDocUploadViewModel md in model.MstDocUploadViewModel)
                        {
                            // The posted document is matched to the stored one by id, and the
                            // stored copy decides whether it may change.
                            var OldUploadedDocument = old_data.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == md.id_trx_uploaded_doc).FirstOrDefault();
                            // Documents already marked satisfied are skipped entirely, so a file
                            // posted for them is ignored.
                            if (OldUploadedDocument.is_satisfied == false )
                            {
                                // With no file under this key, the stored row keeps its existing
                                // document.
                                var file = Request.Files["[" + i + "].File"];
                                if (file != null)
                                {
                       
                                    // The posted file's name and bytes are placed on the model
                                    // entry at the same position, and the database row is filled
                                    // from there.
                                    model.MstDocUploadViewModel[i].doc_file_name = file.FileName;
                           
                                    using (BinaryReader br = new BinaryReader(file.InputStream))
                                    {
                                        // Reads exactly ContentLength bytes from the upload
                                        // stream.
                                        model.MstDocUploadViewModel[i].doc_file_data = br.ReadBytes(file.ContentLength);
                                    }
                                }
                                // The database row is found through the stored document's id.
                                var UploadedDocument = db.t_trx_uploaded_document.Where(x => x.id_trx_uploaded_doc == OldUploadedDocument.id_trx_uploaded_doc).FirstOrDefault();
                                UploadedDocument.updated_by = User.Identity.Name;
                                UploadedDocument.updated_date = DateTime.Now;
                                // An unsatisfied document is stamped with the editor even when no
                                // file or an empty file is sent. Its file columns change only when
                                // the upload has content.
                                if (file != null && file.ContentLength > 0)
                                {
                                    UploadedDocument.doc_file_name = model.MstDocUploadViewModel[i].doc_file_name;
                                    // Extension and size are taken from the posted model values,
                                    // not worked out from the uploaded file.
                                    UploadedDocument.doc_file_extension = model.MstDocUploadViewModel[i].doc_file_extension;
                                    UploadedDocument.doc_file_data = model.MstDocUploadViewModel[i].doc_file_data;
                                    UploadedDocument.doc_file_size = model.MstDocUploadViewModel[i].doc_file_size;
                                }
                            }
                            // i advances for every document, satisfied or not, so each index keeps
                            // matching its upload key.
                            i++;
                        }


                        // Each submission adds a new note row linked to the license and the
                        // workflow serial number. Its key is a fresh GUID in upper case.
                        db.t_trx_license_notes.Add(new t_trx_license_notes()
                        {
                            id_trx_lic_notes = Guid.NewGuid().ToString().ToUpper(),
                            id_trx_license = old_data.TrxLicenseViewModel.id_trx_license,
                            wf_sn = old_data.TrxWfViewModel.sn,
                            notes = model.Notes,
                            is_draft = false,
                            is_active = true,
                            created_by = User.Identity.Name,
                            created_date = DateTime.Now,
                            updated_by = User.Identity.Name,
                            updated_date = DateTime.Now,
                        });

                        try
                        {
                            // Nothing above reaches the database until this call, so a failure
                            // here leaves the license, training, document and note rows unchanged.
                            db.SaveChanges();
                        }
                        catch (Exception)
                        {
                            // A failed save goes to the error page while the workflow step above
                            // has already run.
                            return RedirectToAction("InternalError", "Error");
                        }
                    }
                    finally
                    {
                        // Runs on every exit from the try block, including the early return to
                        // the error page.
                        if (db != null) db.Dispose();
                    }

                }
                               
               
            }
           
           // Reached after a successful save, after a workflow result other than "1", and when the
           // model state is invalid.
           return RedirectToAction("Index", "Home");
        }
       
    }
}
