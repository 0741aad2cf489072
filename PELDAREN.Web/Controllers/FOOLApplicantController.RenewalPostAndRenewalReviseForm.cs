/*
 * Renewal saves a license renewal posted from the form, and RenewalRevise loads an existing
 * license back into the shared Revise view. When model binding succeeds, Renewal stages several
 * rows on one DbEntities context: a new draft license in workflow status NEW that reuses the old
 * license number, a history row linking it to the old license, a copy of every child record list
 * under the new id, and one row per uploaded document. A single SaveChanges then writes them
 * together. ModelState is both the gate for saving and the channel for save errors: if it is
 * invalid before or after the save, the form is redisplayed with its dropdowns and view data
 * rebuilt, and otherwise the user is sent to Home. RenewalRevise fetches license details by serial
 * number and id, tags the activity name, keeps the model in TempData and renders "Revise".
 */
namespace PELDAREN.Web.Controllers
{
    using System;
    using System.Linq;
    using System.Web;
    using System.Web.Mvc;
    using PELDAREN.Models;
    using PELDAREN.Helpers;
    using System.Web.Configuration;
    using PELDAREN.Services;
    using PELDAREN.DAL;
    using PELDAREN.ViewModels;
    using System.Data.Entity;
    using System.IO;

    public partial class FOOLApplicantController : Controller
    {
        //
        // POST: /FOOLApplicant/Renewal

        [HttpPost]
        [AcceptVerbs(HttpVerbs.Post)]
        [ValidateAntiForgeryToken]
        [CustomAuthorize]
        public ActionResult Renewal(FOOLRegisterFormViewModel model)
        {
            var model1 = TempData["renewal_data"] as FOOLRegisterFormViewModel;
          
            // Only a bound, valid model is written. An invalid one skips the whole save and goes
            // straight to the view-rebuilding branch below, with nothing staged.
            if (ModelState.IsValid)
            {
                // Every Add below is only staged on this context. Nothing reaches the database
                // until the single SaveChanges at the end, so the license, its history and its
                // child rows are written by that one call.
                using (DbEntities db = new DbEntities())
                {
                    //generate uuid
                    string uuid = Guid.NewGuid().ToString().ToUpper();
                    // fool_license_no holds the id of the chosen master license, not its number.
                    // This query turns it into that license's license_no so the renewal keeps the
                    // same number. If no master row matches, FirstOrDefault yields null and the
                    // new license is saved with a null number.
                    string maxno = (from a in db.t_mst_license where a.id_mst_license == model.fool_license_no select a.license_no).FirstOrDefault();
                    // Save license Data
                    db.t_trx_license.Add(new t_trx_license()
                    {
                        id_trx_license = uuid,
                        id_license_category = model.id_license_category,
                        id_license_type = model.id_license_type,
                        id_sop_type = model.id_sop_type,
                        id_applicant = model.id_applicant,
                        radio_phone_no = model.radio_phone_no,
                        total_flying_hours = model.total_flying_hours,
                        aircraft_category_rating = model.aircraft_category_rating,
                       
                        license_no = maxno,
                        notes = "",
                        id_wf_status = WorkflowStatus.NEW,
                        is_draft = true,
                        is_active = true,
                        created_by = User.Identity.Name,
                        created_date = DateTime.Now,
                        updated_by = User.Identity.Name,
                        updated_date = DateTime.Now
                    });

                    // The history row ties the new license id (uuid) to the old license id from
                    // the form, which is how the renewal is linked to the license it renews.
                    db.t_trx_license_his.Add(new t_trx_license_his()
                    {
                        id_trx_license_his = Guid.NewGuid(),
                        id_trx_license = uuid,
                      
                        id_trx_license_old = model.fool_license_no,
                      
                        is_active = true,
                        created_by = User.Identity.Name,
                        created_date = DateTime.Now,
                        updated_by = User.Identity.Name,
                        updated_date = DateTime.Now
                    });

                    //save medical certificate
                    bool? is_history;

                    // Medical certificates are optional here: when the list is null, no
                    // certificate rows are added and the save continues.
                    if (model.TrxLicMedicalCertificateViewModel != null)
                    {
                        foreach (var item in model.TrxLicMedicalCertificateViewModel)
                        {
                            // A posted row that already has an id is stored with is_history =
                            // true, and a row without one with false. Either way the copy gets a
                            // fresh id and points at the new license, so the original id is not
                            // kept.
                            is_history = (item.id_trx_lic_med_certi == null) ? false : true;

                            db.t_trx_lic_medical_certificate.Add(new t_trx_lic_medical_certificate()
                            {
                                id_trx_lic_med_certi = Guid.NewGuid().ToString().ToUpper(),
                                id_trx_license = uuid,
                                med_certi_no = item.med_certi_no,
                                from_date = item.from_date,
                                until_date = item.until_date,
                               
                                is_history = is_history,
                                is_active = true,
                                created_by = User.Identity.Name,
                                created_date = DateTime.Now,
                                updated_by = User.Identity.Name,
                                updated_date = DateTime.Now
                            });
                        }
                    }

                    //save Aircraft Type & Rating
                    foreach (var item in model.TrxLicAircraftTypeRatingViewModel)
                    {

                        // Same rule as for certificates: an existing id marks the copied
                        // type-rating row as history. The new row's key comes from a fresh GUID,
                        // not from the posted id.
                        is_history = (item.id_trx_type_rating == null) ? false : true;

                        db.t_trx_lic_aircraft_type_rating.Add(new t_trx_lic_aircraft_type_rating()
                        {
                            id_trx_type_rating = Guid.NewGuid().ToString().ToUpper(),
                            id_trx_license = uuid,
                            id_type_rating = item.id_type_rating,
                            type_rating_name = item.type_rating_name,
                            issued_date = item.issued_date,
                            is_history = is_history,
                            is_active = true,
                            created_by = User.Identity.Name,
                            created_date = DateTime.Now,
                            updated_by = User.Identity.Name,
                            updated_date = DateTime.Now
                        });
                    }

                    //save comptency check
                    foreach (var item in model.TrxLicCompetencyCheckViewModel)
                    {
                        // A competency check row with an id becomes a history copy; one without an
                        // id is stored with is_history = false. Both are linked to the new license
                        // through uuid.
                        is_history = (item.id_trx_lic_competency_check == null) ? false : true;

                        db.t_trx_lic_competency_check.Add(new t_trx_lic_competency_check()
                        {
                            id_trx_lic_competency_check = Guid.NewGuid().ToString().ToUpper(),
                            id_trx_license = uuid,
                            id_ratting = item.id_rating,
                            rating = item.rating,
                            checked_date = item.checked_date,
                            expired_date = item.expired_date,
                            is_history = is_history,
                            is_active = true,
                            created_by = User.Identity.Name,
                            created_date = DateTime.Now,
                            updated_by = User.Identity.Name,
                            updated_date = DateTime.Now
                        });
                    }


                    //save familiarization flight check
                    foreach (var item in model.TrxLicFamiliarizationFlightViewModel)
                    {
                        // Familiarization flight rows follow the same pattern: a posted id only
                        // decides is_history, and the saved row gets a new uppercase GUID key.
                        is_history = (item.id_trx_familiarization_flight == null) ? false : true;

                        db.t_trx_lic_familiarization_flight.Add(new t_trx_lic_familiarization_flight()
                        {
                            id_trx_familiarization_flight = Guid.NewGuid().ToString().ToUpper(),
                            id_trx_license = uuid,
                            id_rating = item.id_rating,
                            group_type_rating = item.group_type_rating,
                            recurrent_date = item.recurrent_date,
                            expired_date = item.expired_date,
                            is_history = is_history,
                            is_active = true,
                            created_by = User.Identity.Name,
                            created_date = DateTime.Now,
                            updated_by = User.Identity.Name,
                            updated_date = DateTime.Now
                        });
                    }


                    // save recurrent type aircraft 
                    foreach (var item in model.TrxLicRecurrentTypeOfAircraftViewModel)
                    {
                        // Recurrent type-of-aircraft rows take is_history from whether an id was
                        // posted. Their rating, checked and expired dates are copied unchanged.
                        is_history = (item.id_trx_recurrent_type == null) ? false : true;

                        db.t_trx_lic_recurrent_type_of_aircraft.Add(new t_trx_lic_recurrent_type_of_aircraft()
                        {
                            id_trx_recurrent_type = Guid.NewGuid().ToString().ToUpper(),
                            id_trx_license = uuid,
                            id_rating = item.id_rating,
                            rating = item.rating,
                            checked_date = item.checked_date,
                            expired_date = item.expired_date,
                            is_history = is_history,
                            is_active = true,
                            created_by = User.Identity.Name,
                            created_date = DateTime.Now,
                            updated_by = User.Identity.Name,
                            updated_date = DateTime.Now
                        });
                    }

                    //save recurrent aviation security 
                    if (model.TrxLicAviationSecurityViewModel != null)
                    {
                        // Aviation security rows are optional like certificates: a null list adds
                        // nothing. This id is the GUID string as generated, without the ToUpper
                        // used for the other tables.
                        foreach (var item in model.TrxLicAviationSecurityViewModel)
                        {
                            is_history = (item.id_trx_aviation_security == null) ? false : true;
                            db.t_trx_lic_aviation_security.Add(new t_trx_lic_aviation_security()
                            {
                                id_trx_aviation_security = Guid.NewGuid().ToString(),
                                id_trx_license = uuid,
                                recurrent_date = item.recurrent_date,
                                
                                expired_date = item.expired_date,
                                is_history = is_history,
                                is_active = true,
                                created_by = User.Identity.Name,
                                created_date = DateTime.Now,
                                updated_by = User.Identity.Name,
                                updated_date = DateTime.Now
                            });
                        }
                    }

                   

                    //save Dispatch & Resource Management
                    foreach (var item in model.TrxLicDispatchResourceManagementViewModel)
                    {
                        // Dispatch and resource management rows get is_history from a posted id
                        // and are otherwise copied field for field under the new license.
                        is_history = (item.id_trx_dispatch_rsc_mgt == null) ? false : true;

                        db.t_trx_lic_dispatch_resource_management.Add(new t_trx_lic_dispatch_resource_management()
                        {
                            id_trx_dispatch_rsc_mgt = Guid.NewGuid().ToString().ToUpper(),
                            id_trx_license = uuid,
                            recurrent_date = item.recurrent_date,
                            expired_date =  item.expired_date,
                            is_history = is_history,
                            is_active = true,
                            created_by = User.Identity.Name,
                            created_date = DateTime.Now,
                            updated_by = User.Identity.Name,
                            updated_date = DateTime.Now
                        });
                    }
 
                    //save dangerous goods
                    if (model.TrxLicDangerousGoodsViewModel != null)
                    {
                        // Dangerous goods rows are optional: a null list adds nothing, and each
                        // posted row is copied with is_history set from whether it had an id.
                        foreach (var item in model.TrxLicDangerousGoodsViewModel)
                        {
                            is_history = (item.id_trx_dangerous_goods == null) ? false : true;
                            db.t_trx_lic_dangerous_goods.Add(new t_trx_lic_dangerous_goods()
                            {
                                id_trx_dangerous_goods = Guid.NewGuid().ToString().ToUpper(),
                                id_trx_license = uuid,
                                recurrent_date = item.recurrent_date,
                                expired_date = item.expired_date,
                                is_history = is_history,
                                is_active=true,
                                created_by = User.Identity.Name,
                                created_date = DateTime.Now,
                                updated_by = User.Identity.Name,
                                updated_date = DateTime.Now
                            });
                        }
                    }

                    // i pairs uploads with document entries by position: the upload posted under
                    // the key "[i].File" fills MstDocUploadViewModel[i]. For example, inputs
                    // "[0].File" and "[1].File" give i = 0 and then 1. The loop variable itself is
                    // unused, so the loop simply runs once per posted file key.
                    var i = 0;
                    foreach (string file in Request.Files)
                    {
                        // Files are looked up by the built key rather than by the enumerated key,
                        // which makes the form's naming "[n].File" a requirement for an upload to
                        // be picked up.
                        var f = Request.Files["[" + i + "].File"];
                        // When no file is found under the key, the entry keeps whatever name,
                        // extension and data were bound from the form, and a document row is still
                        // added for it below.
                        if (f != null)
                        {      
                            // The name, extension and bytes are copied into the view model first,
                            // so the document row built afterwards reads them from the same entry
                            // either way.
                            model.MstDocUploadViewModel[i].doc_file_name = f.FileName;
                            using (var reader = new BinaryReader(f.InputStream))
                            {
                                model.MstDocUploadViewModel[i].doc_file_extension = System.IO.Path.GetExtension(model.MstDocUploadViewModel[i].doc_file_name);
                                // The whole upload is read into memory in one call, sized by
                                // ContentLength cast to Int32, and stored as the row's file data.
                                model.MstDocUploadViewModel[i].doc_file_data = reader.ReadBytes((Int32)f.ContentLength);
                            }
                            
                        }
                        // save uploaded file Data
                       
                            db.t_trx_uploaded_document.Add(new t_trx_uploaded_document()
                            {
                                id_trx_uploaded_doc = Guid.NewGuid().ToString().ToUpper(),
                                id_trx_license = uuid,
                                id_doc_category = model.MstDocUploadViewModel[i].id_doc_category,
                                doc_file_name = model.MstDocUploadViewModel[i].doc_file_name,
                                doc_file_extension = model.MstDocUploadViewModel[i].doc_file_extension,
                                doc_file_data = model.MstDocUploadViewModel[i].doc_file_data,
                                doc_file_size = model.MstDocUploadViewModel[i].doc_file_size,
                                is_satisfied = null,
                                is_active = true,
                                created_by = User.Identity.Name,
                                created_date = DateTime.Now,
                                updated_by = User.Identity.Name,
                                updated_date = DateTime.Now
                            });

                            // i advances on every pass, found file or not, so entry positions stay
                            // aligned with the "[i].File" keys.
                            i++;
                       
                    }

                    // err only carries the exception text into ModelState. The page learns of the
                    // failure through ModelState, not through a return value.
                    var err = "";
                    try
                    {
                        // This one call commits the license, history, child rows and documents
                        // staged above.
                        db.SaveChanges();

                    }
                    catch (Exception e)
                    {
                        err = e.Message.ToString();
                        // A model error added with an empty key makes ModelState invalid. The
                        // check below then redisplays the form with the message instead of
                        // redirecting, so a failed save never reaches the Home redirect.
                        ModelState.AddModelError("", err);
                    }

                }
            }

            // The rating dropdown is set before the branch: the redisplayed form needs it, and the
            // redirect path ignores it.
            ViewBag.ratingdrop = new SelectList(MstLicAircraftTypeRattingDAL.GetMasterAircraftRatingList(), "id_mst_aircraft_type", "aircraft_type");
            // This branch runs both for binding failures and for a failed save, and rebuilds
            // everything the renewal view reads, since none of it is posted back.
            if (!ModelState.IsValid)
            {
                // The hierarchy entry for the selected SOP type supplies the license type and SOP
                // type used to list the applicant's old licenses below.
                MstHierarchyLicenseViewModel data = MstHierarchyLicenseDAL.GetDataBySopType(model.id_sop_type);
                // The upload size limit comes from the parameter table, read under the key
                // MAX_FILE_UPLOAD_SIZE.
                ViewBag.DocUploadFileSize = MstParameterDAL.GetDataById("MAX_FILE_UPLOAD_SIZE").param_value;
                // Each skill code gets its minimum date for this SOP type, looked up separately
                // and placed in ViewData under the same code as its key.
                ViewData["SKILL01"] = MstMappingSkillLessTimeDAL.GetMinDateBySopTypeAndSkill(model.id_sop_type, "SKILL01");
                ViewData["SKILL06"] = MstMappingSkillLessTimeDAL.GetMinDateBySopTypeAndSkill(model.id_sop_type, "SKILL06");
                ViewData["SKILL07"] = MstMappingSkillLessTimeDAL.GetMinDateBySopTypeAndSkill(model.id_sop_type, "SKILL07");
                ViewData["SKILL08"] = MstMappingSkillLessTimeDAL.GetMinDateBySopTypeAndSkill(model.id_sop_type, "SKILL08");
                // The old-license dropdown is rebuilt for this applicant, license type and SOP
                // type, using id_lookup as the value and lookup_value as the text, so the earlier
                // choice can be shown again.
                ViewBag.fool_license_no = new SelectList(
                    MstLicenseDAL.GetOldLicenseByIdApplicanAndLicenseType(model.id_applicant, data.id_license_type, data.id_sop_type),
                    "id_lookup", "lookup_value");
                ViewBag.sop_type = model.id_sop_type;
                // The view is told the license has medical certificate history whenever this form
                // is redisplayed.
                ViewBag.HasLicenseMedicalCertificateHistory = true;
                return View(model);
            }
            // Reached only when binding succeeded and SaveChanges threw nothing.
            return RedirectToAction("Index", "Home");
        }

        //
        // GET: /FOOLApplicant/RenewalRevise
        [CustomAuthorize]
        public ActionResult RenewalRevise(string p_sn, string p_id_trx_license)
        {


            // Both query parameters go straight to the lookup helper, which builds the
            // approval-form model shown for revision.
            FOOLApprovalFormViewModel model = GetLicenseFOOLDetailBySnAndId(p_sn, p_id_trx_license);
            // The activity name is fixed to "ACTR" before the model is stored and rendered, so
            // both the view and the next request carry it.
            model.wf_activity_name = "ACTR";

            ViewBag.ratingdrop = new SelectList(MstLicAircraftTypeRattingDAL.GetMasterAircraftRatingList(), "id_mst_aircraft_type", "aircraft_type");
            // TempData keeps the model under "revise_data" for the following request, typically
            // the post of this form, and it is cleared once read.
            TempData["revise_data"] = model;
            // The view is named explicitly, so this action renders the "Revise" view rather than
            // one named after RenewalRevise.
            return View("Revise", model);
        }
    }
}
