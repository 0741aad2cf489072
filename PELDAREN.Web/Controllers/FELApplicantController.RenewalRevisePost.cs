/*
 * Handles the posted form that revises a license renewal sent back to the applicant. The action
 * first checks the post against the revise data kept in TempData by an earlier request. It then
 * advances the workflow item for that data's serial number, and writes changes only if the service
 * returns "1" and the model state is valid. Edits to type ratings, competency checks, recurrent
 * aircraft checks, medical certificates and unsatisfied uploaded documents are applied only to
 * rows whose ids appear in the stored revise data. A note is added, and everything is written in
 * one SaveChanges call.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using PELDAREN.DAL;
using PELDAREN.Helpers;
using PELDAREN.Models;
using PELDAREN.ViewModels;

namespace PELDAREN.Web.Controllers
{
    public partial class FELApplicantController : Controller
    {
        //Renewal Revise Method
        [HttpPost]
        [ValidateAntiForgeryToken]
        [AcceptVerbs(HttpVerbs.Post)]
        [CustomAuthorize]
        public ActionResult RenewalRevise(FELApprovalViewModel model)
        {
            // Stays "0" unless the workflow call returns otherwise; only "1" leads to the database
            // update below.
            string respResult = "0";

            // TempData holds the revise data from the earlier request. The posted license id must
            // match the stored one. A missing entry or a mismatch, such as a form posted for
            // another license, goes to the error page before anything changes.
            var result = TempData["revise_data"] as FELApprovalViewModel;
            if (result == null || result.TrxLicenseViewModel.id_trx_license != model.TrxLicenseViewModel.id_trx_license)
            {
                return RedirectToAction("InternalError", "Error");
            }

            try
            {
                // The workflow step uses the serial number from the stored data rather than
                // anything posted, with the current user name as actor. Any exception from the
                // service sends the user to the error page without touching the database.
                respResult = Services.ServiceInterface.DoActionWorkflow("Y", result.TrxWfViewModel.sn, User.Identity.Name);
            }
            catch (Exception)
            {
                return RedirectToAction("InternalError", "Error");
            }

            if (respResult == "1")
            {
                // Database changes happen only after the workflow call returned "1". When the
                // model state is invalid the action still redirects home with no rows updated.
                if (ModelState.IsValid)
                {

                    using (DbEntities Entity = new DbEntities())
                    {
                        try
                        {
                            //update trx license


                            t_trx_license t_trx_license = Entity.t_trx_license.Where(x => x.id_trx_license == result.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                            // The license goes back to the in-progress status, stamped with the
                            // current user and local time.
                            t_trx_license.id_wf_status = WorkflowStatus.INPROGRESS;
                            t_trx_license.updated_by = User.Identity.Name;
                            t_trx_license.updated_date = DateTime.Now;

                            //update category licenses
                            if (model.TrxLicAircraftTypeRatingViewModel != null)
                            foreach (var item in model.TrxLicAircraftTypeRatingViewModel)
                            {
                                // A posted row is applied only when its id is among the rows of
                                // the stored revise data. Ids not listed there are skipped, as are
                                // all rows when the stored list is null. The same rule guards the
                                // competency, recurrent and medical loops below.
                                if (result.TrxLicAircraftTypeRatingViewModel == null || !result.TrxLicAircraftTypeRatingViewModel.Any(r => r.id_trx_type_rating == item.id_trx_type_rating))
                                {
                                    continue;
                                }

                                t_trx_lic_aircraft_type_rating t_trx_lic_aircraft_type_rating = Entity.t_trx_lic_aircraft_type_rating.Where(a => a.id_trx_type_rating == item.id_trx_type_rating).FirstOrDefault();
                                // Rating id, name and issue date come from the posted row; the row
                                // itself is loaded by id in the same context, so the final
                                // SaveChanges writes the edit.
                                t_trx_lic_aircraft_type_rating.id_type_rating = item.id_type_rating;
                                t_trx_lic_aircraft_type_rating.type_rating_name = item.type_rating_name;
                                t_trx_lic_aircraft_type_rating.issued_date = item.issued_date;
                                t_trx_lic_aircraft_type_rating.updated_by = User.Identity.Name;
                                t_trx_lic_aircraft_type_rating.updated_date = DateTime.Now;
                            }

                            if (model.TrxLicCompetencyCheckViewModel != null)
                            foreach (var item in model.TrxLicCompetencyCheckViewModel)
                            {
                                if (result.TrxLicCompetencyCheckViewModel == null || !result.TrxLicCompetencyCheckViewModel.Any(r => r.id_trx_lic_competency_check == item.id_trx_lic_competency_check))
                                {
                                    continue;
                                }

                                t_trx_lic_competency_check t_trx_lic_competency_check = Entity.t_trx_lic_competency_check.Where(a => a.id_trx_lic_competency_check == item.id_trx_lic_competency_check).FirstOrDefault();
                                // The posted id_rating is stored in the entity's id_ratting
                                // column, together with the rating and the checked and expiry
                                // dates.
                                t_trx_lic_competency_check.id_ratting = item.id_rating;
                                t_trx_lic_competency_check.rating = item.rating;
                                t_trx_lic_competency_check.checked_date = item.checked_date;
                                t_trx_lic_competency_check.expired_date = item.expired_date;
                                t_trx_lic_competency_check.updated_by = User.Identity.Name;
                                t_trx_lic_competency_check.updated_date = DateTime.Now;
                            }

                            if (model.TrxLicRecurrentTypeOfAircraftViewModel != null)
                            foreach (var item in model.TrxLicRecurrentTypeOfAircraftViewModel)
                            {
                                if (result.TrxLicRecurrentTypeOfAircraftViewModel == null || !result.TrxLicRecurrentTypeOfAircraftViewModel.Any(r => r.id_trx_recurrent_type == item.id_trx_recurrent_type))
                                {
                                    continue;
                                }

                                t_trx_lic_recurrent_type_of_aircraft t_trx_lic_recurrent_type_of_aircraft = Entity.t_trx_lic_recurrent_type_of_aircraft.Where(a => a.id_trx_recurrent_type == item.id_trx_recurrent_type).FirstOrDefault();
                                // Recurrent checks take the same four fields as competency checks,
                                // here under the entity's id_rating column.
                                t_trx_lic_recurrent_type_of_aircraft.id_rating = item.id_rating;
                                t_trx_lic_recurrent_type_of_aircraft.rating = item.rating;
                                t_trx_lic_recurrent_type_of_aircraft.checked_date = item.checked_date;
                                t_trx_lic_recurrent_type_of_aircraft.expired_date = item.expired_date;
                                t_trx_lic_recurrent_type_of_aircraft.updated_by = User.Identity.Name;
                                t_trx_lic_recurrent_type_of_aircraft.updated_date = DateTime.Now;
                            }

                            if (model.TrxLicMedicalCertificateViewModel != null)
                            {
                                foreach (var medical in model.TrxLicMedicalCertificateViewModel)
                                {
                                    if (result.TrxLicMedicalCertificateViewModel == null || !result.TrxLicMedicalCertificateViewModel.Any(r => r.id_trx_lic_med_certi == medical.id_trx_lic_med_certi))
                                    {
                                        continue;
                                    }

                                    t_trx_lic_medical_certificate t_trx_lic_medical_certificate = Entity.t_trx_lic_medical_certificate.Where(a => a.id_trx_lic_med_certi == medical.id_trx_lic_med_certi).FirstOrDefault();


                                    // Medical certificates change only when the row exists and is
                                    // not marked as history; history rows keep their number and
                                    // dates.
                                    if (t_trx_lic_medical_certificate!=null && t_trx_lic_medical_certificate.is_history==false)
                                    {

                                        // Certificate number and validity dates are copied from
                                        // the posted certificate.
                                        t_trx_lic_medical_certificate.med_certi_no = medical.med_certi_no;
                                        t_trx_lic_medical_certificate.from_date = medical.from_date;
                                        t_trx_lic_medical_certificate.until_date = medical.until_date;
                                        t_trx_lic_medical_certificate.updated_by = User.Identity.Name;
                                        t_trx_lic_medical_certificate.updated_date = DateTime.Now;
                                    }
                                }
                            }

                            // i runs in step with the loop, so it indexes both the posted document
                            // list and the file field names. It is raised at the end of every
                            // pass, including passes that change nothing.
                            int i = 0;
                            MstDocUploadViewModel OldUploadedDocument = null;
                            foreach (var doc in model.MstDocUploadViewModel)
                            {
                                // The stored document with the same id decides whether this one
                                // may be replaced.
                                OldUploadedDocument = result.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == model.MstDocUploadViewModel[i].id_trx_uploaded_doc).FirstOrDefault();

                                // Only documents whose stored flag is false are touched; the
                                // others keep their file and audit fields.
                                if (OldUploadedDocument.is_satisfied == false)
                                {

                                    // File inputs are named by position, so the third document (i
                                    // = 2) reads the field "[2].File".
                                    HttpPostedFileBase myFile = Request.Files["[" + i + "].File"];

                                    //Having valid file 
                                    if (myFile != null && myFile.ContentLength > 0)
                                    {
                                        // With no new file, the stored name and data are left as
                                        // they are.
                                        model.MstDocUploadViewModel[i].doc_file_name = myFile.FileName;
                                        // GetExtension includes the leading dot, so "report.pdf"
                                        // gives ".pdf".
                                        model.MstDocUploadViewModel[i].doc_file_extension = System.IO.Path.GetExtension(myFile.FileName);
                                        model.MstDocUploadViewModel[i].doc_file_size = myFile.ContentLength;

                                        //Convert HttpPostedFileBase to Byte Array
                                        using (var binaryReader = new System.IO.BinaryReader(myFile.InputStream))
                                        {
                                            // ReadBytes asks for exactly ContentLength bytes, for
                                            // example 20480 for a 20 KB file, and returns fewer
                                            // only if the stream ends sooner.
                                            model.MstDocUploadViewModel[i].doc_file_data = binaryReader.ReadBytes(myFile.ContentLength);
                                            
                                        }
                                    }

                                    //Save the file contents directly to the database as varbinary
                                    t_trx_uploaded_document t_trx_uploaded_document = Entity.t_trx_uploaded_document.Where(x => x.id_trx_uploaded_doc == OldUploadedDocument.id_trx_uploaded_doc).FirstOrDefault();
                                    // The audit fields change for every unsatisfied document, even
                                    // when no new file came with it.
                                    t_trx_uploaded_document.updated_by = User.Identity.Name;
                                    t_trx_uploaded_document.updated_date = DateTime.Now;
                                    if (myFile != null && myFile.ContentLength > 0)
                                    {
                                        t_trx_uploaded_document.doc_file_name = model.MstDocUploadViewModel[i].doc_file_name;
                                        // Extension and size are those of the uploaded file.
                                        t_trx_uploaded_document.doc_file_extension = model.MstDocUploadViewModel[i].doc_file_extension;
                                        t_trx_uploaded_document.doc_file_data = model.MstDocUploadViewModel[i].doc_file_data;
                                        t_trx_uploaded_document.doc_file_size = model.MstDocUploadViewModel[i].doc_file_size;
                                    }
                                }
                                i++;
                            }

                            //save notes
                            Entity.t_trx_license_notes.Add(new t_trx_license_notes
                            {
                                id_trx_lic_notes = Guid.NewGuid().ToString().ToUpper(),
                                id_trx_license = result.TrxLicenseViewModel.id_trx_license,
                                wf_sn = result.TrxWfViewModel.sn,
                                notes = model.Notes,
                                is_draft = false,
                                is_active = true,
                                created_by = User.Identity.Name,
                                created_date = DateTime.Now,
                                updated_by = User.Identity.Name,
                                updated_date = DateTime.Now

                            });

                            // The new note, keyed by an upper-case GUID and tied to the license
                            // and workflow serial number, is saved together with all edits above
                            // in this single SaveChanges call. An exception here is rethrown
                            // unchanged and leaves the action.
                            try
                            {
                                Entity.SaveChanges();
                            }
                            catch (Exception)
                            {
                                throw;
                            }

                        }
                        finally
                        {
                            if (Entity != null)
                            {
                                Entity.Dispose();
                            }
                        }

                    }

                    // After a successful save the user returns to the home page, the same target
                    // as the other non-error path.
                    return RedirectToAction("Index", "Home");
                }
            }
            // Reached when the workflow call returned anything but "1", or when the model state is
            // invalid.
            return RedirectToAction("Index", "Home");
        }
    }
}
