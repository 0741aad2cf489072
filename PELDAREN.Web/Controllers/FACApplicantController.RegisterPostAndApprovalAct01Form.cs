/*
 * Creates a draft license application together with all of its child records on POST, and prepares
 * the first approval step for an existing license on GET. Register builds one GUID for the license
 * and puts it on every child row: type ratings, checks, trainings, medical certificates and
 * uploaded files. Every row is added to one DbEntities context and written by a single SaveChanges
 * call. If that call fails, the error and the form are shown again. ApprovalAct01 loads the
 * license, labels it as activity ACT01, fills the ViewBag dropdowns and also places the data in
 * TempData before rendering the shared Approval view.
 */
using PELDAREN.DAL;
using PELDAREN.Helpers;
using PELDAREN.Models;
using PELDAREN.Services;
using PELDAREN.ViewModels;
using Newtonsoft.Json;
using System;
using System.Data.Entity.Infrastructure;
using System.IO;
using System.Web;
using System.Web.Mvc;

namespace PELDAREN.Web.Controllers
{
    public partial class FACApplicantController : Controller
    {
        [AcceptVerbs(HttpVerbs.Post)]
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult Register(FACRegisterFormViewModel model)
        {
            // An invalid model skips all database work and falls through to the end, which
            // rebuilds the rating dropdown and redisplays the posted form.
            if (ModelState.IsValid)
            {
                // The Add calls below only stage entities in this context, and nothing reaches the
                // database until SaveChanges, so the order of the inserts does not matter.
                using (DbEntities db = new DbEntities())
                {
                    //insert t_trx_license
                    string id_trx_license = System.Guid.NewGuid().ToString().ToUpper();
                    // The license starts as a draft with status NEW, empty radio phone, license
                    // number and notes, and zero flying hours. Its uppercase GUID string is reused
                    // as the id_trx_license foreign key on every child row below.
                    db.t_trx_license.Add(new t_trx_license
                    {
                        id_trx_license = id_trx_license,
                        id_license_category = model.id_license_category,
                        id_license_type = model.id_license_type,
                        id_sop_type = model.id_sop_type,
                        id_applicant = model.id_applicant,
                        radio_phone_no = "",
                        total_flying_hours = 0,
                        license_no = "",
                        notes = "",
                        id_wf_status = WorkflowStatus.NEW,
                        is_draft = true,
                        is_active = true,
                        created_by = User.Identity.Name,
                        created_date = DateTime.Now,
                        updated_by = User.Identity.Name,
                        updated_date = DateTime.Now                        
                    });
                    //insert t_trx_lic_aircraft_type_rating
                    foreach (var trxLicAircraftTypeRatingViewModel in model.TrxLicAircraftTypeRatingViewModel)
                    {
                        // Each posted type rating becomes a new active, non-history row with its
                        // own uppercase GUID and the same audit user and time stamps as the
                        // license.
                        db.t_trx_lic_aircraft_type_rating.Add(new t_trx_lic_aircraft_type_rating { id_trx_type_rating = System.Guid.NewGuid().ToString().ToUpper(), id_trx_license = id_trx_license, id_type_rating = trxLicAircraftTypeRatingViewModel.id_type_rating, type_rating_name = trxLicAircraftTypeRatingViewModel.type_rating_name, issued_date = trxLicAircraftTypeRatingViewModel.issued_date, is_history = false, is_active = true, created_by = User.Identity.Name, created_date = DateTime.Now, updated_by = User.Identity.Name, updated_date = DateTime.Now });
                    }
                    //insert t_trx_lic_competency_check
                    foreach (var trxLicCompetencyCheckViewModel in model.TrxLicCompetencyCheckViewModel)
                    {
                        // The posted id_rating is stored in the entity property id_ratting, and
                        // checked and expired dates are copied unchanged.
                        db.t_trx_lic_competency_check.Add(new t_trx_lic_competency_check { id_trx_lic_competency_check = System.Guid.NewGuid().ToString().ToUpper(), id_trx_license = id_trx_license, id_ratting = trxLicCompetencyCheckViewModel.id_rating, rating = trxLicCompetencyCheckViewModel.rating, checked_date = trxLicCompetencyCheckViewModel.checked_date, expired_date = trxLicCompetencyCheckViewModel.expired_date, is_history = false, is_active = true, created_by = User.Identity.Name, created_date = DateTime.Now, updated_by = User.Identity.Name, updated_date = DateTime.Now });
                    }
                    //insert t_trx_lic_recurrent_type_of_aircraft
                    foreach (var trxLicRecurrentTypeOfAircraftViewModel in model.TrxLicRecurrentTypeOfAircraftViewModel)
                    {
                        // Recurrent aircraft checks are copied the same way as competency checks:
                        // rating id, rating, checked date and expired date.
                        db.t_trx_lic_recurrent_type_of_aircraft.Add(new t_trx_lic_recurrent_type_of_aircraft { id_trx_recurrent_type = System.Guid.NewGuid().ToString().ToUpper(), id_trx_license = id_trx_license, id_rating =  trxLicRecurrentTypeOfAircraftViewModel.id_rating, rating =  trxLicRecurrentTypeOfAircraftViewModel.rating, checked_date =  trxLicRecurrentTypeOfAircraftViewModel.checked_date, expired_date =  trxLicRecurrentTypeOfAircraftViewModel.expired_date, is_history = false, is_active = true, created_by = User.Identity.Name, created_date = DateTime.Now, updated_by = User.Identity.Name, updated_date = DateTime.Now });
                    }
                    //insert TrxLicCrewEmergencyTrainingViewModel
                    if (model.TrxLicCrewEmergencyTrainingViewModel != null)
                    {
                        // The optional training collections below are skipped when the form posts
                        // none, so a license can be saved without them.
                        foreach (var trxLicCrewEmergencyTrainingViewModel in model.TrxLicCrewEmergencyTrainingViewModel)
                        {
                            db.t_trx_lic_crew_emergency_training.Add(new t_trx_lic_crew_emergency_training { id_trx_emergency_training = System.Guid.NewGuid().ToString().ToUpper(), id_trx_license = id_trx_license, recurrent_date = trxLicCrewEmergencyTrainingViewModel.recurrent_date, expired_date = trxLicCrewEmergencyTrainingViewModel.expired_date, is_history = false, is_active = true, created_by = User.Identity.Name, created_date = DateTime.Now, updated_by = User.Identity.Name, updated_date = DateTime.Now });
                        }
                    }
                    //insert TrxLicAviationSecurityViewModel
                    if (model.TrxLicAviationSecurityViewModel != null)
                    {
                        foreach (var trxLicAviationSecurityViewModel in model.TrxLicAviationSecurityViewModel)
                        {
                            // Unlike most ids here, this GUID string is not uppercased, so it is
                            // stored in the lowercase form that Guid.ToString produces.
                            db.t_trx_lic_aviation_security.Add(new t_trx_lic_aviation_security { id_trx_aviation_security = System.Guid.NewGuid().ToString(), id_trx_license = id_trx_license, recurrent_date = trxLicAviationSecurityViewModel.recurrent_date, expired_date = trxLicAviationSecurityViewModel.expired_date, is_history = false, is_active = true, created_by = User.Identity.Name, created_date = DateTime.Now, updated_by = User.Identity.Name, updated_date = DateTime.Now });
                        }
                    }
                    //insert TrxLicDangerousGoodsViewModel
                    if (model.TrxLicDangerousGoodsViewModel != null)
                    {
                        foreach (var trxLicDangerousGoodsViewModel in model.TrxLicDangerousGoodsViewModel)
                        {
                            db.t_trx_lic_dangerous_goods.Add(new t_trx_lic_dangerous_goods { id_trx_dangerous_goods = System.Guid.NewGuid().ToString().ToUpper(), id_trx_license = id_trx_license, recurrent_date = trxLicDangerousGoodsViewModel.recurrent_date, expired_date = trxLicDangerousGoodsViewModel.expired_date, is_history = false, is_active = true, created_by = User.Identity.Name, created_date = DateTime.Now, updated_by = User.Identity.Name, updated_date = DateTime.Now });
                        }
                    }
                    //insert TrxLicCrewResourceManagementViewModel
                    if (model.TrxLicCrewResourceManagementViewModel != null)
                    {
                        foreach (var trxLicCrewResourceManagementViewModel in model.TrxLicCrewResourceManagementViewModel)
                        {
                            // This id is also left in the lowercase Guid.ToString form.
                            db.t_trx_lic_crew_resource_management.Add(new t_trx_lic_crew_resource_management { id_trx_crew_rsc_mgt = System.Guid.NewGuid().ToString(), id_trx_license = id_trx_license, recurrent_date = trxLicCrewResourceManagementViewModel.recurrent_date, expired_date = trxLicCrewResourceManagementViewModel.expired_date, is_history = false, is_active = true, created_by = User.Identity.Name, created_date = DateTime.Now, updated_by = User.Identity.Name, updated_date = DateTime.Now });
                        }
                    }
                    //insert MstLicMedicalCertificateViewModel
                    bool? is_history = null;
                    if (model.TrxLicMedicalCertificateViewModel != null)
                    {
                        foreach (var TrxLicMedicalCertificateViewModel in model.TrxLicMedicalCertificateViewModel)
                        {
                            // is_history is true when the posted certificate already carries an
                            // id_trx_lic_med_certi, and false when that id is null. For example, a
                            // row posted with an existing id is stored as history, while a newly
                            // entered row is not. Either way the stored row gets a fresh GUID.
                            is_history = ((TrxLicMedicalCertificateViewModel.id_trx_lic_med_certi == null) ? false : true);
                            db.t_trx_lic_medical_certificate.Add(new t_trx_lic_medical_certificate { id_trx_lic_med_certi = System.Guid.NewGuid().ToString().ToUpper(), id_trx_license = id_trx_license, med_certi_no = TrxLicMedicalCertificateViewModel.med_certi_no, from_date = TrxLicMedicalCertificateViewModel.from_date, until_date = TrxLicMedicalCertificateViewModel.until_date, is_history = is_history, is_active = true, created_by = User.Identity.Name, created_date = DateTime.Now, updated_by = User.Identity.Name, updated_date = DateTime.Now });
                        }
                    }
                    //upload doc
                    int i = 0;
                    // Request.Files is enumerated by form field key. The counter i pairs the i-th
                    // file with the i-th MstDocUploadViewModel entry, so the view must post the
                    // file inputs in the same order as that list.
                    foreach (string file in Request.Files)
                    {
                        // The counter still advances when this lookup yields null, which keeps
                        // later files matched to their positions in the list.
                        HttpPostedFileBase hpf = Request.Files[file] as HttpPostedFileBase;

                        if (hpf != null)
                        {
                            // File name, extension and bytes are written back into the view model,
                            // so a failed save redisplays the form with these values filled in.
                            model.MstDocUploadViewModel[i].doc_file_name = hpf.FileName;
                            using (BinaryReader reader = new BinaryReader(hpf.InputStream))
                            {
                                model.MstDocUploadViewModel[i].doc_file_extension = Path.GetExtension(model.MstDocUploadViewModel[i].doc_file_name);
                                // ReadBytes with ContentLength reads the whole upload into memory
                                // in one call.
                                model.MstDocUploadViewModel[i].doc_file_data = reader.ReadBytes(hpf.ContentLength);
                            }
                            // doc_file_size is taken from the posted view model rather than from
                            // the uploaded stream, and every new document starts with is_satisfied
                            // false.
                            db.t_trx_uploaded_document.Add(new t_trx_uploaded_document { id_trx_uploaded_doc = System.Guid.NewGuid().ToString().ToUpper(), id_trx_license = id_trx_license, id_doc_category = model.MstDocUploadViewModel[i].id_doc_category, doc_file_name = model.MstDocUploadViewModel[i].doc_file_name, doc_file_extension = model.MstDocUploadViewModel[i].doc_file_extension, doc_file_data = model.MstDocUploadViewModel[i].doc_file_data, doc_file_size = model.MstDocUploadViewModel[i].doc_file_size, is_satisfied = false, is_active = true, created_by = User.Identity.Name, created_date = DateTime.Now, updated_by = User.Identity.Name, updated_date = DateTime.Now }); //Add doc
                        }
                        i++;
                    }
                    string errorCode = "";
                    try
                    {
                        // SaveChanges writes all staged inserts in one transaction, so a failure
                        // leaves none of the license, child or document rows stored.
                        db.SaveChanges();
                    }
                    catch (Exception ex)
                    {
                        // The exception message becomes a form-level error because the key is
                        // empty. The rating dropdown is rebuilt, since the redisplayed view needs
                        // it.
                        errorCode = ex.Message.ToString();
                        ModelState.AddModelError("", errorCode);
                        ViewBag.ratingdrop = new SelectList(MstLicAircraftTypeRattingDAL.GetMasterAircraftRatingList(), "id_mst_aircraft_type", "aircraft_type");
                        return View(model);
                    }
                }
            }
            // This point is reached after an invalid model or a successful save. The ModelState
            // check tells the two apart: success redirects to Home Index, and failure shows the
            // form again.
            ViewBag.ratingdrop = new SelectList(MstLicAircraftTypeRattingDAL.GetMasterAircraftRatingList(), "id_mst_aircraft_type", "aircraft_type");
            if (!ModelState.IsValid)
                return View(model);
            return RedirectToAction("Index", "Home");
        }
        // GET: ApprovalAct01
        [CustomAuthorize()]
        public ActionResult ApprovalAct01(string p_sn, string p_id_trx_license)
        {
            // These ViewBag flags turn on the log and document-upload sections of the shared
            // Approval view.
            ViewBag.Logs = true;
            ViewBag.UploadDocumentForm = true;
            // The workflow actions offered on this step come from WorkflowAction.GetWFActions with
            // these three flags.
            ViewBag.WFActions = WorkflowAction.GetWFActions(true, false, true);
            ViewBag.AircraftOrSIM = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");
            // The license is looked up by the workflow serial number and the license id, both
            // taken from the query.
            var approval_data = GetLicenseFACLDetailBySnAndId(p_sn, p_id_trx_license);
            // The activity name is set on both the model and the ViewBag, so the shared Approval
            // view knows it is handling ACT01.
            approval_data.wf_activity_name = "ACT01";
            ViewBag.activity_id = "ACT01";
            ViewBag.ratingdrop = new SelectList(MstLicAircraftTypeRattingDAL.GetMasterAircraftRatingList(), "id_mst_aircraft_type", "aircraft_type");
            // The medical class options depend on the license's SOP type, so this must come after
            // approval_data is loaded.
            ViewBag.MedicalClass = new SelectList(TrxLicMedicalCertificateDAL.GetListMedicalClassByIdSopType(approval_data.TrxLicenseViewModel.id_sop_type), "med_val", "med_certi_name");
            // TempData carries approval_data over to the next request, where it can be read once
            // without loading the license again.
            TempData["approval_data"] = approval_data;
            return View("Approval", approval_data);
        }
    }
}
