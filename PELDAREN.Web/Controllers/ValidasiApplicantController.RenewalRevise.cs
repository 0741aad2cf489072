/*
 * Lets an applicant revise a renewal validation request and resubmit it. The GET action loads the
 * record for a workflow serial number and license id and fills the dropdown lists. It then stores
 * the loaded model in TempData and renders the Revise view. The POST action reads that stored copy
 * back and advances the workflow item through ServiceInterface. It then copies the edited fields
 * onto the license, medical certificate, validation and uploaded document rows, adds a note, and
 * commits everything in one SaveChanges call, so each POST needs its own preceding GET.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Web.Helpers;
using System.Web.Script.Serialization;
using System.Web.Routing;
using System.IO;
using System.Security.Cryptography;
using System.Net.Mail;
using PELDAREN.Models;
using PELDAREN.DAL;
using PELDAREN.Helpers;
using PELDAREN.Services;
using PELDAREN.ViewModels;
using Newtonsoft.Json;
namespace PELDAREN.Web.Controllers
{
    public partial class ValidasiApplicantController : Controller
    {
        [CustomAuthorize]
        public ActionResult RenewalRevise(string p_sn,string p_id_trx_license)
        {
            // The same loaded model feeds the view and, through TempData, supplies the row ids
            // that the POST writes to.
            var result = GetLicenseValidasiDetailBySnAndId(p_sn, p_id_trx_license);

            // Only the lookup rows with ids LC02, LC04 and LC06 are offered as license types.
            this.ViewBag.LicenseType = new SelectList(MstLookupDAL.GetLicenseTypeList().Where(a =>
                                                                    a.id_lookup == "LC02" || 
                                                                    a.id_lookup == "LC04" ||
                                                                    a.id_lookup == "LC06"), "id_lookup", "lookup_value");
            this.ViewBag.Position = new SelectList(MstLookupDAL.GetLookupListByGroup("position"), "id_lookup", "lookup_value");
            // The same aircraft rating list is bound under two ViewBag keys, type_ratting and
            // ratingdrop, for the view to use.
            this.ViewBag.type_ratting = new SelectList(MstLicAircraftTypeRattingDAL.GetMasterAircraftRatingList(), "id_mst_aircraft_type", "aircraft_type");
            this.ViewBag.AircraftOrSIM = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");
            this.ViewBag.ratingdrop = new SelectList(MstLicAircraftTypeRattingDAL.GetMasterAircraftRatingList(), "id_mst_aircraft_type", "aircraft_type");
            // The size limit is passed to the view as the raw parameter string, without parsing.
            this.ViewBag.DocUploadFileSize = MstParameterDAL.GetDataById("MAX_FILE_UPLOAD_SIZE").param_value;
            // The activity name is set before the model is stored, so the TempData copy carries
            // "ACTR" as well, since it is the same object.
            result.wf_activity_name = "ACTR";
            TempData["revise_data"] = result;
            return View("Revise", result);
        }

        [HttpPost]
        [AcceptVerbs(HttpVerbs.Post)]
        [CustomAuthorize]
        [ValidateAntiForgeryToken]
        public ActionResult RenewalRevise(ValidasiApprovalFormViewModel model)
        {
            // The posted model is used only for field values; which license, validation, medical
            // and document rows get written is taken from the copy stored by the GET action, so
            // row ids cannot be redirected by the form. TempData lasts one read, so a second post
            // without a fresh GET finds it null, and a revise page opened later in the same
            // session leaves another licence there; both go to the error page.
            ValidasiApprovalFormViewModel result = TempData["revise_data"] as ValidasiApprovalFormViewModel;
            // A posted license id that differs from the stored one is rejected before any workflow
            // or database work is done.
            if (result == null || result.TrxLicenseViewModel.id_trx_license != model.TrxLicenseViewModel.id_trx_license)
            {
                return RedirectToAction("InternalError", "Error");
            }
            string wfStatus = WorkflowStatus.INPROGRESS;

            //Update Status
            string wfUpdateStatus = "0";
            try
            {
                // The workflow step is taken with action "Y" on the serial number from the stored
                // copy, before any row is written, and any exception from the call ends at the
                // error page.
                wfUpdateStatus = ServiceInterface.DoActionWorkflow("Y", result.TrxWfViewModel.sn, User.Identity.Name);
            }
            catch (Exception)
            {
                return RedirectToAction("InternalError", "Error");
            }

            // Only a return of "1" lets the database update run; any other value goes to the home
            // page with nothing saved.
            if (wfUpdateStatus != "1")
            {
                return RedirectToAction("Index", "Home");
            }

            // All changes below are tracked on this one context and committed together by the
            // single SaveChanges further down.
            using (var db = new DbEntities())
            {
                // The license row is found by the stored id, and its workflow status is set to in
                // progress with the posted field values.
                var item = db.t_trx_license.Where(x => x.id_trx_license == result.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                item.id_wf_status = WorkflowStatus.INPROGRESS;
                item.license_no = model.TrxLicenseViewModel.license_no;
                item.aircraft_type_rating = model.TrxLicenseViewModel.aircraft_type_rating;
                item.total_flying_hours = model.TrxLicenseViewModel.total_flying_hours;
                item.remarks_references = model.TrxLicenseViewModel.remarks_references;
                item.updated_by = User.Identity.Name;
                item.updated_date = DateTime.Now;

                // Medical certificates are optional in the post; when the list is absent, no
                // certificate rows change.
                if (model.TrxLicMedicalCertificateViewModel != null)
                {
                    foreach (var medical in model.TrxLicMedicalCertificateViewModel)
                    {
                        // A posted certificate id that is not in the stored copy is skipped, so
                        // the form can only touch certificates loaded by the GET.
                        if (result.TrxLicMedicalCertificateViewModel == null ||
                            !result.TrxLicMedicalCertificateViewModel.Any(a => a.id_trx_lic_med_certi == medical.id_trx_lic_med_certi))
                            continue;

                        var medical_item = db.t_trx_lic_medical_certificate.Where(a => a.id_trx_lic_med_certi == medical.id_trx_lic_med_certi).FirstOrDefault();
                        if (medical_item != null)
                            if (!medical_item.is_history == true)
                            {
                                medical_item.med_certi_no = medical.med_certi_no;
                                medical_item.from_date = medical.from_date;
                                medical_item.until_date = medical.until_date;
                                medical_item.updated_by = User.Identity.Name;
                                medical_item.updated_date = DateTime.Now;
                            }
                    }
                }

                // The validation row comes from the stored id; id_validation_type is always set to
                // "VAL01", whatever was posted.
                var validation = db.t_trx_lic_validation.Where(x => x.id_trx_lic_validation == result.TrxLicenseValidationViewModel.id_trx_lic_validation).FirstOrDefault();
                validation.id_lic_type_validation = model.TrxLicenseValidationViewModel.id_lic_type_validation;
                validation.id_position = model.TrxLicenseValidationViewModel.id_position;
                validation.state_of_issue = model.TrxLicenseValidationViewModel.state_of_issue;
                validation.id_validation_type = "VAL01";
                validation.pic_validation = model.TrxLicenseValidationViewModel.pic_validation;
                validation.first_officer_validation = model.TrxLicenseValidationViewModel.first_officer_validation;
                validation.from_check_date = model.TrxLicenseValidationViewModel.from_check_date;
                validation.until_check_date = model.TrxLicenseValidationViewModel.until_check_date;
                validation.updated_date = DateTime.Now;
                validation.updated_by = User.Identity.Name;

                // Here i pairs each posted document with its file input "[i].File", so "[0].File"
                // goes with the first entry and "[1].File" with the second. It is incremented for
                // every entry, including skipped ones, to keep that pairing aligned.
                int i = 0;
                foreach (MstDocUploadViewModel doc in model.MstDocUploadViewModel)
                {
                    // The posted document id is matched against the stored list to decide whether
                    // the document may change.
                    var OldUploadedDocument = result.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).FirstOrDefault();
                    // Documents already marked satisfied are left alone; every other matched
                    // document at least gets new updated_by and updated_date values.
                    if (!OldUploadedDocument.is_satisfied == true)
                    {
                        var FileUploadData = Request.Files["[" + i + "].File"];
                        // With no new file, the stored file fields are left as they are.
                        bool hasFile = FileUploadData != null && FileUploadData.ContentLength > 0;
                        if (hasFile)
                        {
                            model.MstDocUploadViewModel[i].doc_file_name = FileUploadData.FileName;
                            model.MstDocUploadViewModel[i].doc_file_extension = Path.GetExtension(FileUploadData.FileName);
                            model.MstDocUploadViewModel[i].doc_file_size = FileUploadData.ContentLength;
                            using (BinaryReader br = new BinaryReader(FileUploadData.InputStream))
                            {
                                // Exactly ContentLength bytes are read from the upload stream into
                                // the view model entry.
                                model.MstDocUploadViewModel[i].doc_file_data = br.ReadBytes(FileUploadData.ContentLength);
                            }
                        }

                        // The row is fetched by the stored document's id, not by the posted one.
                        var updated_doc = db.t_trx_uploaded_document.Where(x => x.id_trx_uploaded_doc == OldUploadedDocument.id_trx_uploaded_doc).FirstOrDefault();
                        updated_doc.updated_by = User.Identity.Name;
                        updated_doc.updated_date = DateTime.Now;
                        if (hasFile)
                        {
                            updated_doc.doc_file_name = model.MstDocUploadViewModel[i].doc_file_name;
                            // Extension and size are those of the uploaded file.
                            updated_doc.doc_file_extension = model.MstDocUploadViewModel[i].doc_file_extension;
                            updated_doc.doc_file_data = model.MstDocUploadViewModel[i].doc_file_data;
                            updated_doc.doc_file_size = model.MstDocUploadViewModel[i].doc_file_size;
                        }
                    }
                    i++;
                }

                // A new note with an upper-case GUID id is linked to the license and workflow
                // serial number, and one is added on every successful post, even when Notes is
                // empty.
                db.t_trx_license_notes.Add(new t_trx_license_notes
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
                string error = "";
                try
                {
                    db.SaveChanges();
                }
                catch (Exception e)
                {
                    // A save failure is caught, the message kept, and the user is sent to the
                    // error page.
                    error = e.Message;
                    return RedirectToAction("InternalError", "Error");
                }
            }
            // Success lands on the same home page as a workflow return other than "1".
            return RedirectToAction("Index", "Home");
        }
    }
}
