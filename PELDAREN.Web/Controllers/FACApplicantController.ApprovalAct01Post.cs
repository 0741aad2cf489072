/*
 * Handles the posted approval form for a license application. It works out which decision button
 * was pressed and sends that action to the workflow service for the posted workflow serial number.
 * Only when the service returns "1" does it open a database context. There it copies the posted
 * dates onto each child record of the license and records whether each uploaded document was
 * satisfied, plus any remark. It then adds a note row and a log row and saves everything in one
 * SaveChanges call. Revise decisions also send an email, and the request ends with a redirect.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using PELDAREN.Models;
using PELDAREN.ViewModels;
using PELDAREN.Helpers;
using PELDAREN.Services;
using PELDAREN.DAL;
using System.Linq.Expressions;

namespace PELDAREN.Web.Controllers
{
    public partial class FACApplicantController : Controller
    {
        // POST: /FACApplicant/ApprovalAct01
        [HttpPost, ValidateAntiForgeryToken]
        [AcceptVerbs(HttpVerbs.Post)]
        [CustomAuthorize]
        public ActionResult ApprovalAct01(FACApprovalViewModel model)
        {
            // The `as` cast gives null when the TempData entry is missing or holds another type;
            // reading TempData also marks the entry for removal at the end of the request.
            var _TempMV = TempData["approval_data"] as FACApprovalViewModel;
    
            // When validation fails, neither the workflow service nor the database is touched and
            // control falls through to the final redirect to Home.
            if (ModelState.IsValid)
            {
                #region Post Parsing
    
                // A submit button posts its name only when it is clicked, so the presence of each
                // key tells which of the three decisions was chosen.
                bool _action_Y = Request.Form["action_Y"] != null;
                bool _action_N = Request.Form["action_N"] != null;
                bool _action_R = Request.Form["action_R"] != null;
    
                // Only the first matching action's code is used; FirstOrDefault yields null when
                // the returned list is empty.
                string _theAction = WorkflowAction.GetWFActions(_action_Y, _action_N, _action_R)
                                                    .Select(a => a.kode).FirstOrDefault();
    
                string _id_wf_status = null;
                // Only a revise decision sets a status here, and only that status is written to
                // the license row below; for Y and N the status variable stays null and is never
                // used.
                if (_action_R)
                {
                    _id_wf_status = WorkflowStatus.REVISED;
                }
    
                #endregion
    
    
                string _result = "0";
                try
                {
                    // The appCode comes from the session and is null if it is missing or not a
                    // string. Any result other than "1" skips all database work.
                    _result = ServiceInterface.DoActionWorkflow(_theAction, model.TrxWfViewModel.sn, Session["appCode"] as string);
                }
                catch (Exception _err)
                {
                    // A failure in the workflow call leaves the database untouched and ends on the
                    // error page.
                    return RedirectToAction("InternalError", "Error");
                }
                
    
                // Database writes follow the workflow step, so a later failed save does not undo
                // an action the service has already taken.
                if (_result == "1")
                {
                    // The context is owned by this block and disposed in the finally below. Every
                    // change made through it is only tracked until SaveChanges runs.
                    DbEntities _db = new  DbEntities();
                    try
                    {
                        // update status
                        if (_action_R)
                        {
                            // The license is looked up by the posted id. Its status change is
                            // written at SaveChanges, together with everything else.
                            t_trx_license _caf = _db.t_trx_license.Where(x => x.id_trx_license == model.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                            _caf.id_wf_status = _id_wf_status;
    
                        }
                        
                        // Each posted rating is matched to its stored row by id. Only the issued
                        // date is copied, and the row is stamped with the current user and time;
                        // the loops below follow the same pattern.
                        foreach (var item in model.TrxLicAircraftTypeRatingViewModel)
                        {
                            t_trx_lic_aircraft_type_rating _data = _db.t_trx_lic_aircraft_type_rating.Where(a => a.id_trx_type_rating == item.id_trx_type_rating).FirstOrDefault();
                            _data.issued_date = item.issued_date;
                            _data.updated_date = DateTime.Now;
                            _data.updated_by = User.Identity.Name;
    
                        }
                        
                        // Competency checks take both the checked and the expired date from the
                        // form.
                        foreach (var item in model.TrxLicCompetencyCheckViewModel)
                        {
                            t_trx_lic_competency_check _data = _db.t_trx_lic_competency_check
                                .Where(a => a.id_trx_lic_competency_check == item.id_trx_lic_competency_check).FirstOrDefault();
    
                            _data.checked_date = item.checked_date;
                            _data.expired_date = item.expired_date;
                            _data.updated_date = DateTime.Now;
                            _data.updated_by = User.Identity.Name;
    
                        }
    
                        // Recurrent type-of-aircraft rows are updated with the same two dates as
                        // competency checks.
                        foreach (var item in model.TrxLicRecurrentTypeOfAircraftViewModel)
                        {
                            t_trx_lic_recurrent_type_of_aircraft _data = _db.t_trx_lic_recurrent_type_of_aircraft
                                .Where(a => a.id_trx_recurrent_type == item.id_trx_recurrent_type).FirstOrDefault();
    
                            _data.checked_date = item.checked_date;
                            _data.expired_date = item.expired_date;
                            _data.updated_date = DateTime.Now;
                            _data.updated_by = User.Identity.Name;
    
                        }
    
                        // This list and the next three are wrapped in null checks, so a form that
                        // omits them skips those updates; the other four lists are iterated
                        // without a check.
                        if (model.TrxLicCrewEmergencyTrainingViewModel != null)
                        {
                            foreach (var item in model.TrxLicCrewEmergencyTrainingViewModel)
                            {
                                t_trx_lic_crew_emergency_training _data = _db.t_trx_lic_crew_emergency_training
                                    .Where(a => a.id_trx_emergency_training == item.id_trx_emergency_training).FirstOrDefault();
    
                                _data.recurrent_date = item.recurrent_date;
                                _data.expired_date = item.expired_date;
                                _data.updated_date = DateTime.Now;
                                _data.updated_by = User.Identity.Name;
    
                            }
                        }
    
                        if (model.TrxLicAviationSecurityViewModel != null)
                        {
                            foreach (var Aviation in model.TrxLicAviationSecurityViewModel)
                            {
                                t_trx_lic_aviation_security _data = _db.t_trx_lic_aviation_security
                                    .Where(x => x.id_trx_aviation_security == Aviation.id_trx_aviation_security).FirstOrDefault();
    
                                _data.recurrent_date = Aviation.recurrent_date;
                                _data.expired_date = Aviation.expired_date;
                                _data.updated_by = User.Identity.Name;
                                _data.updated_date = DateTime.Now;
                            }
                        }
    
                        if (model.TrxLicDangerousGoodsViewModel != null)
                        {
                            foreach (var item in model.TrxLicDangerousGoodsViewModel)
                            {
                                t_trx_lic_dangerous_goods _data = _db.t_trx_lic_dangerous_goods
                                    .Where(a => a.id_trx_dangerous_goods == item.id_trx_dangerous_goods).FirstOrDefault();
    
                                _data.recurrent_date = item.recurrent_date;
                                _data.expired_date = item.expired_date;
                                _data.updated_date = DateTime.Now;
                                _data.updated_by = User.Identity.Name;
                            }
                        }
    
                        if(model.TrxLicCrewResourceManagementViewModel != null )
                        {
                            foreach (var item in model.TrxLicCrewResourceManagementViewModel)
                            {
                                t_trx_lic_crew_resource_management _data = _db.t_trx_lic_crew_resource_management
                                    .Where(a => a.id_trx_crew_rsc_mgt == item.id_trx_crew_rsc_mgt).FirstOrDefault();
    
                                _data.recurrent_date = item.recurrent_date;
                                _data.expired_date = item.expired_date;
                                _data.updated_date = DateTime.Now;
                                _data.updated_by = User.Identity.Name;
                            }
                        }
    
                        // Medical certificates use a from/until date pair instead of
                        // checked/expired.
                        foreach (var item in model.TrxLicMedicalCertificateViewModel)
                        {
                            t_trx_lic_medical_certificate _data = _db.t_trx_lic_medical_certificate.Where(a => a.id_trx_lic_med_certi == item.id_trx_lic_med_certi).FirstOrDefault();
                            _data.from_date = item.from_date;
                            _data.until_date = item.until_date;
                            _data.updated_by = User.Identity.Name;
                            _data.updated_date = DateTime.Now;
    
                        }
    
                        // document approval
                        int _i = 0;
                        // The document set comes from the stored uploads for this license, not
                        // from the form; posted values are then looked up by each document id.
                        var _listDoc = TrxUploadedDocumentDAL.GetListTrxUploadedDocumentByLicenseId(model.TrxLicenseViewModel.id_trx_license);
                        foreach (var _d in _listDoc)
                        {
                            // If the form has no entry for a stored document, is_satisfied gets
                            // its type's default and the remark is null. The stored flag is then
                            // overwritten with that default and no remark row is added.
                            var _is_satisfied = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == _d.id_trx_uploaded_doc).Select(a=>a.is_satisfied).FirstOrDefault();
                            var _remark = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == _d.id_trx_uploaded_doc).Select(a=>a.doc_remark).FirstOrDefault();
    
                            t_trx_uploaded_document _ud = _db.t_trx_uploaded_document.Where(x => x.id_trx_uploaded_doc == _d.id_trx_uploaded_doc).FirstOrDefault();
                            _ud.is_satisfied = _is_satisfied;
                            _ud.updated_by = User.Identity.Name;
                            _ud.updated_date = DateTime.Now;
    
                            // Each non-null remark adds a new active row with an upper-case GUID
                            // id. Earlier remarks are kept, so remarks build up across approval
                            // rounds.
                            if (_remark != null) // header remarks
                            {
                                _db.t_trx_uploaded_document_remarks.Add(new t_trx_uploaded_document_remarks
                                {
                                    id_trx_uploaded_doc_remarks = Guid.NewGuid().ToString().ToUpper(),
                                    id_trx_uploaded_doc = _d.id_trx_uploaded_doc,
                                    doc_remark = _remark,
                                    is_active = true,
                                    created_by = User.Identity.Name,
                                    created_date = DateTime.Now
                                });
                            }
    
                            _i++;
                        }
    
                        // applicant notes
                        _db.t_trx_license_notes.Add(new t_trx_license_notes()
                        {
                            id_trx_lic_notes = Guid.NewGuid().ToString().ToUpper(),
                            id_trx_license = model.TrxLicenseViewModel.id_trx_license,
                            wf_sn = model.TrxWfViewModel.sn,
                            notes = model.Notes,
                            is_draft = false,
                            is_active = true,
    
                            created_by = User.Identity.Name,
                            created_date = DateTime.Now,
                            updated_by = User.Identity.Name,
                            updated_date = DateTime.Now
                        });
    
                        // add log
                        _db.t_trx_log.Add(new t_trx_log
                        {
                            id = Guid.NewGuid().ToString().ToUpper(),
                            id_tx = model.TrxLicenseViewModel.id_trx_license,
                            origin_table = string.Empty,
                            log_type = LogStatus.LOGTYPE,
                            message = LogStatus.MessageFormat(LogStatus.UPDATED, (_action_R ? LogStatus.REVISED : LogStatus.APPROVED)),
                            status = LogStatus.SUCCESS,
                            created_by = User.Identity.Name,
                            created_dt = DateTime.Now
                        });
    
                        // By now one note row, holding the posted notes and the workflow serial,
                        // and one log row have been added. The log says REVISED only when action_R
                        // was posted, so both Y and N are logged as APPROVED.
                        try
                        {
                            // All updates and inserts above are written together here.
                            _db.SaveChanges();
                            // The revise email is sent only after the save succeeds, so a failed
                            // save sends no email.
                            if (_action_R)
                            {
                                SendEmailRevise(model);
                            }
                        }
                        catch (Exception _e)
                        {
                            // Both a failed save and a failed email end on the error page; the
                            // finally block still disposes the context.
                            return RedirectToAction("InternalError", "Error");
                        }
                    }
                    finally
                    {
                        if (_db != null)
                            _db.Dispose();
                    }
                }
            }
    
            // The aircraft rating list is loaded into ViewBag for every request that reaches this
            // point, including those with invalid input or a workflow result other than "1".
            ViewBag.ratingdrop = new SelectList(MstLicAircraftTypeRattingDAL.GetMasterAircraftRatingList(), 
                                               "id_mst_aircraft_type","aircraft_type");
    
            // Every path that does not go to the error page ends here. This includes an invalid
            // model and a workflow result other than "1", so the caller gets the same redirect
            // whether or not anything was saved.
            return RedirectToAction("Index", "Home");
        }
    }
}
