/*
 * Handles the applicant's resubmission of a returned licence application in one POST action. It
 * reads the stored copy of the application from TempData and asks the workflow service to act on
 * its serial number. Only a reply of "1" leads to database writes. Posted rows in each child
 * section are applied only when their id also appears in the stored copy, so the stored copy
 * limits which records can change. Document rows take new file bytes from Request.Files by
 * position, a notes row is added, and all changes go to the database in one SaveChanges before the
 * home redirect.
 */
using System;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using PELDAREN.Helpers;
using PELDAREN.ViewModels;
using PELDAREN.Models;
using PELDAREN.Services;

namespace PELDAREN.Web.Controllers
{
    public partial class FACApplicantController : Controller
    {
        /// <summary>
        /// Applicant resubmits a returned licence application: advances the workflow item, then
        /// writes the revised rows in one SaveChanges and redirects to the home page.
        /// </summary>
        [HttpPost()]
        [AcceptVerbs(HttpVerbs.Post)]
        [ValidateAntiForgeryToken()]
        public ActionResult Revise(FACApprovalViewModel model)
        {

            // The stored copy comes from TempData, and reading it marks the entry for removal. If
            // the entry is missing, the access to currentInfo.TrxWfViewModel inside the try below
            // throws, and the same catch that handles a workflow failure handles it.
            var currentInfo = TempData["revise_data"] as FACApprovalViewModel;
            var returnValue = "0";
            try
            {
            // Passes "Y" with the stored workflow serial number and the current user name. The
            // reply is a string code that is checked below.
            returnValue = ServiceInterface.DoActionWorkflow("Y", currentInfo.TrxWfViewModel.sn, User.Identity.Name);
            }
            catch
            {
                // A failed workflow call or a missing stored copy both end here, before any
                // database context exists.
                return RedirectToAction("InternalError", "Error");
            }
            // Any reply other than "1" skips every write and falls through to the home redirect,
            // so the user sees no error page.
            if (returnValue == "1")
            {
                // The context is created only after the workflow step. The finally below disposes
                // it on every exit, including the redirect from the save catch.
                DbEntities db = new DbEntities();
                try
                {
                    //Set t_license to Inprogress
                    var t_license = db.t_trx_license.Where(x => x.id_trx_license == currentInfo.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                    // The parent licence is marked in progress. This change is saved together with
                    // all child changes in the single SaveChanges below.
                    t_license.id_wf_status = WorkflowStatus.INPROGRESS;
                    t_license.updated_by = User.Identity.Name;
                    t_license.updated_date = DateTime.Now;

                    // Each child section follows one pattern: skip it when nothing was posted,
                    // skip posted rows whose id is absent from the stored copy, then load the
                    // tracked entity by id and copy the editable fields onto it. For example, a
                    // posted type rating whose id is not in the stored copy is ignored, while one
                    // whose id is there overwrites the rating id, name and issued date.
                    if (model.TrxLicAircraftTypeRatingViewModel != null)
                    foreach (var AirCraft in model.TrxLicAircraftTypeRatingViewModel)
                    {
                        // When the stored list is null, no posted row in this section can match,
                        // so every row is skipped.
                        if (currentInfo.TrxLicAircraftTypeRatingViewModel == null || !currentInfo.TrxLicAircraftTypeRatingViewModel.Any(c => c.id_trx_type_rating == AirCraft.id_trx_type_rating))
                        {
                            continue;
                        }
                        var t_aircraft = db.t_trx_lic_aircraft_type_rating.Where(a => a.id_trx_type_rating == AirCraft.id_trx_type_rating).FirstOrDefault();
                        t_aircraft.id_type_rating = AirCraft.id_type_rating;
                        t_aircraft.type_rating_name = AirCraft.type_rating_name;
                        t_aircraft.issued_date = AirCraft.issued_date;
                        t_aircraft.updated_by = User.Identity.Name;
                        t_aircraft.updated_date = DateTime.Now;
                    }

                    if (model.TrxLicCompetencyCheckViewModel != null)
                    foreach (var Competency in model.TrxLicCompetencyCheckViewModel)
                    {
                        if (currentInfo.TrxLicCompetencyCheckViewModel == null || !currentInfo.TrxLicCompetencyCheckViewModel.Any(c => c.id_trx_lic_competency_check == Competency.id_trx_lic_competency_check))
                        {
                            continue;
                        }
                        var t_competency = db.t_trx_lic_competency_check.Where(a => a.id_trx_lic_competency_check == Competency.id_trx_lic_competency_check).FirstOrDefault();
                        t_competency.id_ratting = Competency.id_rating;
                        t_competency.rating = Competency.rating;
                        t_competency.checked_date = Competency.checked_date;
                        t_competency.expired_date = Competency.expired_date;
                        t_competency.updated_by = User.Identity.Name;
                        t_competency.updated_date = DateTime.Now;
                    }

                    if (model.TrxLicRecurrentTypeOfAircraftViewModel != null)
                    foreach (var Recurrent in model.TrxLicRecurrentTypeOfAircraftViewModel)
                    {
                        if (currentInfo.TrxLicRecurrentTypeOfAircraftViewModel == null || !currentInfo.TrxLicRecurrentTypeOfAircraftViewModel.Any(c => c.id_trx_recurrent_type == Recurrent.id_trx_recurrent_type))
                        {
                            continue;
                        }
                        var t_recurrent = db.t_trx_lic_recurrent_type_of_aircraft.Where(a => a.id_trx_recurrent_type == Recurrent.id_trx_recurrent_type).FirstOrDefault();
                        t_recurrent.id_rating = Recurrent.id_rating;
                        t_recurrent.rating = Recurrent.rating;
                        t_recurrent.checked_date = Recurrent.checked_date;
                        t_recurrent.expired_date = Recurrent.expired_date;
                        t_recurrent.updated_by = User.Identity.Name;
                        t_recurrent.updated_date = DateTime.Now;

                    }

                    if (model.TrxLicMedicalCertificateViewModel != null)
                    {
                        foreach (var medical in model.TrxLicMedicalCertificateViewModel)
                        {
                            if (currentInfo.TrxLicMedicalCertificateViewModel == null || !currentInfo.TrxLicMedicalCertificateViewModel.Any(c => c.id_trx_lic_med_certi == medical.id_trx_lic_med_certi))
                            {
                                continue;
                            }
                            var t_medical = db.t_trx_lic_medical_certificate.Where(a => a.id_trx_lic_med_certi == medical.id_trx_lic_med_certi).FirstOrDefault();
                            // Unlike the other sections, a medical row changes only when it is
                            // found and not flagged as history. A history row keeps its dates even
                            // if the posted dates differ.
                            if (t_medical != null && t_medical.is_history == false)
                            {
                                t_medical.from_date = medical.from_date;
                                t_medical.until_date = medical.until_date;
                                t_medical.updated_by = User.Identity.Name;
                                t_medical.updated_date = DateTime.Now;
                            }
                        }
                    }

                    // The aviation security, dangerous goods and crew resource management sections
                    // have the same shape. In each, only the recurrent and expiry dates can be
                    // edited.
                    if (model.TrxLicAviationSecurityViewModel != null)
                    {
                        foreach (var Aviation in model.TrxLicAviationSecurityViewModel)
                        {
                            if (currentInfo.TrxLicAviationSecurityViewModel == null || !currentInfo.TrxLicAviationSecurityViewModel.Any(c => c.id_trx_aviation_security == Aviation.id_trx_aviation_security))
                            {
                                continue;
                            }
                            var t_aviation = db.t_trx_lic_aviation_security.Where(a => a.id_trx_aviation_security == Aviation.id_trx_aviation_security).FirstOrDefault();
                            t_aviation.recurrent_date = Aviation.recurrent_date;
                            t_aviation.expired_date = Aviation.expired_date;
                            t_aviation.updated_by = User.Identity.Name;
                            t_aviation.updated_date = DateTime.Now;

                        }
                    }

                    if (model.TrxLicDangerousGoodsViewModel != null)
                    {
                        foreach (var Dangerous in model.TrxLicDangerousGoodsViewModel)
                        {
                            if (currentInfo.TrxLicDangerousGoodsViewModel == null || !currentInfo.TrxLicDangerousGoodsViewModel.Any(c => c.id_trx_dangerous_goods == Dangerous.id_trx_dangerous_goods))
                            {
                                continue;
                            }
                            var t_dangerous = db.t_trx_lic_dangerous_goods.Where(a => a.id_trx_dangerous_goods == Dangerous.id_trx_dangerous_goods).FirstOrDefault();
                            t_dangerous.recurrent_date = Dangerous.recurrent_date;
                            t_dangerous.expired_date = Dangerous.expired_date;
                            t_dangerous.updated_by = User.Identity.Name;
                            t_dangerous.updated_date = DateTime.Now;

                        }
                    }

                    if (model.TrxLicCrewResourceManagementViewModel != null)
                    {
                        foreach (var Resource in model.TrxLicCrewResourceManagementViewModel)
                        {
                            if (currentInfo.TrxLicCrewResourceManagementViewModel == null || !currentInfo.TrxLicCrewResourceManagementViewModel.Any(c => c.id_trx_crew_rsc_mgt == Resource.id_trx_crew_rsc_mgt))
                            {
                                continue;
                            }
                            var t_resource = db.t_trx_lic_crew_resource_management.Where(a => a.id_trx_crew_rsc_mgt == Resource.id_trx_crew_rsc_mgt).FirstOrDefault();
                            t_resource.recurrent_date = Resource.recurrent_date;
                            t_resource.expired_date = Resource.expired_date;
                            t_resource.updated_by = User.Identity.Name;
                            t_resource.updated_date = DateTime.Now;
                        }
                    }


                    // i tracks the position of doc in the posted list, because uploaded files are
                    // looked up by position rather than by id.
                    int i = 0;
                    foreach (var doc in model.MstDocUploadViewModel)
                    {
                        // Looks up the id of the i-th row in the same posted list. This returns
                        // the i-th row itself unless an earlier row carries the same id, in which
                        // case that earlier row is returned.
                        var OldUploadedDocument = model.MstDocUploadViewModel.Where(p => p.id_trx_uploaded_doc == model.MstDocUploadViewModel[i].id_trx_uploaded_doc).FirstOrDefault();
                        // Membership is checked against the stored copy, not the posted list, so a
                        // posted document id the stored copy lacks is never written.
                        var belongsToLicense = currentInfo.MstDocUploadViewModel != null && currentInfo.MstDocUploadViewModel.Any(c => c.id_trx_uploaded_doc == OldUploadedDocument.id_trx_uploaded_doc);
                        // Only documents not yet marked satisfied and present in the stored copy
                        // are touched. Satisfied documents keep both their file and their audit
                        // fields.
                        if(OldUploadedDocument.is_satisfied == false && belongsToLicense)
                        { 
                            // For i = 2 the key is "[2].File", so the third posted row takes the
                            // file posted under that name.
                            HttpPostedFileBase File = Request.Files["[" + i + "].File"];
                            // Without a new file the stored file is left as it is.
                            if (File != null && File.ContentLength > 0)
                            {
                                model.MstDocUploadViewModel[i].doc_file_name = File.FileName;

                                using (var reader = new System.IO.BinaryReader(File.InputStream))
                                {
                                    // Reads exactly ContentLength bytes from the upload stream
                                    // into the view model row. The using disposes the reader after
                                    // the read.
                                    model.MstDocUploadViewModel[i].doc_file_data = reader.ReadBytes(File.ContentLength);
                                }
                            }

                            var t_doc = db.t_trx_uploaded_document.Where(x => x.id_trx_uploaded_doc == OldUploadedDocument.id_trx_uploaded_doc).FirstOrDefault();
                            t_doc.updated_by = User.Identity.Name;
                            t_doc.updated_date = DateTime.Now;
                            // The audit fields above are updated even when no file arrived, but
                            // the file fields change only when one did. Extension and size are
                            // copied from the posted view model row, not from the uploaded file.
                            if (File != null && File.ContentLength > 0)
                            {
                                t_doc.doc_file_name = model.MstDocUploadViewModel[i].doc_file_name;
                                t_doc.doc_file_extension = model.MstDocUploadViewModel[i].doc_file_extension;
                                t_doc.doc_file_data = model.MstDocUploadViewModel[i].doc_file_data;
                                t_doc.doc_file_size = model.MstDocUploadViewModel[i].doc_file_size;
                            }

                        }
                        i++;
                    }

                    // Each resubmission adds a new notes row keyed by an upper-case GUID. It is
                    // tied to the licence and the workflow serial number and holds the posted
                    // notes text.
                    db.t_trx_license_notes.Add(new t_trx_license_notes
                    {
                        id_trx_lic_notes = Guid.NewGuid().ToString().ToUpper(),
                        id_trx_license = currentInfo.TrxLicenseViewModel.id_trx_license,
                        wf_sn = currentInfo.TrxWfViewModel.sn,
                        notes = model.Notes,
                        is_draft=false,
                        is_active = true,
                        created_by = User.Identity.Name,
                        created_date = DateTime.Now,
                        updated_by = User.Identity.Name,
                        updated_date = DateTime.Now
                    });


                    var errMsg = "";
                    // A save failure is kept in errMsg and sends the user to the error page; the
                    // workflow step has already advanced.
                    try
                    {
                        // The licence status, child edits, document files and the new note are all
                        // written in this one call.
                        db.SaveChanges();
                    }
                    catch (Exception ex)
                    {
                        errMsg = ex.Message;
                        return RedirectToAction("InternalError", "Error");
                    }
                }
                finally
                {
                    db.Dispose();
                }

            }

            // Reached after a successful save, and also when the workflow reply was not "1".
            return RedirectToAction("Index", "Home");

        }
    }
}
