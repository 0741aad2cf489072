/*
 * Runs one approval step on an aircraft maintenance licence application, as a form display
 * followed by its post. ApprovalAct02 loads the application by workflow serial number and licence
 * id, stores the whole view model under the TempData key "approval_data" and renders the form.
 * ApprovalAct01 takes that stored model back, checks that the posted licence id matches it, and
 * maps the pressed button to a workflow action code. It sends that code to the workflow service.
 * Only when the service answers "1" does it write the notes, training rows, document flags,
 * remarks and a notes record in one database save.
 */
#region Library
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Web;
using System.Web.Mvc;
using PELDAREN.ViewModels;
using PELDAREN.DAL;
using PELDAREN.Helpers;
using PELDAREN.Models;
using PELDAREN.Services;
#endregion
namespace PELDAREN.Web.Controllers
{
    public partial class AMELApplicantController : Controller
    {
        
        #region Approval
        /// <summary>
        /// Accepts POST only and needs a valid anti-forgery token from the rendered form.
        /// </summary>
        [AcceptVerbs(HttpVerbs.Post)]
        [HttpPost]
        [ValidateAntiForgeryToken]
        [CustomAuthorize]
        public ActionResult ApprovalAct01(AMELFormViewModel model)
        {
            // The approval data comes from TempData, which is read once, so posting the form a
            // second time, or after another approval page was opened, goes to the error page.
            var aval = TempData["approval_data"] as AMELFormViewModel;
            // The stored model, not the posted one, supplies the workflow serial number and
            // decides which training rows may be changed. The posted licence id must therefore
            // equal the stored one.
            if (aval == null || aval.TrxLicenseViewModel.id_trx_license != model.TrxLicenseViewModel.id_trx_license)
            {
                return RedirectToAction("InternalError", "Error");
            }
    
            // With an invalid model state no workflow action runs and nothing is saved, yet the
            // user still lands on the home page below.
            if (ModelState.IsValid)
            {
                //KALO PASS 
                bool Y = (Request.Form["action_Y"] != null) ? true : false;
                //KALO NOT PASS 
                bool N = (Request.Form["action_N"] != null) ? true : false;
                //KALO REVISED 
                bool R = (Request.Form["action_R"] != null) ? true : false;
    
                // Each flag is true when a submit button of that name was posted. GetWFActions
                // turns the flags into actions, and the first action's code is used, or null if
                // the list is empty.
                string valkode = WorkflowAction.GetWFActions(Y, N, R).Select(a => a.kode).FirstOrDefault();
                string actionRevise = null;
    
                if (R)
                {
                    // Kept here so that the licence status is changed only after the workflow
                    // service has accepted the action.
                    actionRevise = WorkflowStatus.REVISED;
                }
    
                // Starts as "0" so that only an explicit "1" from the service leads to database
                // updates.
                string response = "0";
    
                // LAKUKAN AKSI WORKFLOW
                try
                {
                    // The serial number comes from the stored model and the application code from
                    // the session, so neither can be changed through the form.
                    response = ServiceInterface.DoActionWorkflow(valkode, aval.TrxWfViewModel.sn, base.Session["appCode"] as string);
                }
                catch (Exception)
                {
                    return RedirectToAction("InternalError", "Error");
                }
    
                // Any other answer skips every update and falls through to the home redirect.
                if (response == "1") // berhasil maka update data license 
                {
    
                    // Declared outside the try so the finally block can dispose it.
                    DbEntities dbe = null;
    
                    try
                    {
                        dbe = new DbEntities();
    
                        string idTrxLicense = aval.TrxLicenseViewModel.id_trx_license;
                        t_trx_license trxw = dbe.t_trx_license.Where(x => x.id_trx_license == idTrxLicense).FirstOrDefault();
                        trxw.notes = model.TrxLicenseViewModel.notes;
                        trxw.updated_by = User.Identity.Name;
                        trxw.updated_date = DateTime.Now;
    
                        // Only a revision changes the workflow status here. Pass and not-pass
                        // leave id_wf_status as it is.
                        if (R)
                        {
                            trxw.id_wf_status = actionRevise;
                        }
    
                        // BASIC
    
                        if (model.BasicKnowladgeTraining != null)
                        {
                            foreach (var basic_knowladge in model.BasicKnowladgeTraining)
                            {
                                // Only rows whose id was in the stored model are touched. For
                                // example, with stored ids {A, B} and posted ids {A, C}, only A is
                                // updated and C is skipped.
                                if (aval.BasicKnowladgeTraining == null ||
                                    !aval.BasicKnowladgeTraining.Any(b => b.id_trx_exam_basic_training == basic_knowladge.id_trx_exam_basic_training))
                                {
                                    continue;
                                }

                                // Basic entries are copied as posted, even when their fields are
                                // blank.
                                t_trx_lic_exam_basic_training bsc = dbe.t_trx_lic_exam_basic_training.Where(a => a.id_trx_exam_basic_training == basic_knowladge.id_trx_exam_basic_training).FirstOrDefault();
                                if (bsc != null)
                                {
                                    bsc.name_of_school = basic_knowladge.name_of_school;
                                    bsc.place_of_school = basic_knowladge.place_of_school;
                                    bsc.duration_training = basic_knowladge.duration_training;
                                    bsc.year_training = basic_knowladge.year_training;
                                    bsc.result_training = basic_knowladge.result_training;
                                    bsc.updated_by = User.Identity.Name;
                                    bsc.updated_date = DateTime.Now;
    
    
                                }
                            }
                        }
    
                        //aircraft_taining
                        if (model.AircraftTypeRatingTraining != null)
                        {
                            foreach (var aircraft_taining in model.AircraftTypeRatingTraining)
                            {
                                // Unlike basic entries, an aircraft type entry is saved only when
                                // all five fields are non-empty and its id was in the stored list.
                                // An entry with an empty year_training is skipped whole, not saved
                                // in part.
                                if (aircraft_taining.name_of_school != null && aircraft_taining.name_of_school != "" &&
                                aircraft_taining.place_of_school != null && aircraft_taining.place_of_school != "" &&
                                aircraft_taining.duration_training != null && aircraft_taining.duration_training != "" &&
                                aircraft_taining.year_training != null && aircraft_taining.year_training != "" &&
                                aircraft_taining.result_training != null && aircraft_taining.result_training != "" &&
                                aval.AircraftTypeRatingTraining != null &&
                                aval.AircraftTypeRatingTraining.Any(b => b.id_trx_exam_basic_training == aircraft_taining.id_trx_exam_basic_training))
                                {
    
                                    // Aircraft type, recurrent and basic entries are all rows of
                                    // the same t_trx_lic_exam_basic_training table, keyed by
                                    // id_trx_exam_basic_training.
                                    t_trx_lic_exam_basic_training atrc = dbe.t_trx_lic_exam_basic_training.Where(a => a.id_trx_exam_basic_training == aircraft_taining.id_trx_exam_basic_training).FirstOrDefault();
                                    if (atrc != null)
                                    {
                                        atrc.name_of_school = aircraft_taining.name_of_school;
                                        atrc.place_of_school = aircraft_taining.place_of_school;
                                        atrc.duration_training = aircraft_taining.duration_training;
                                        atrc.year_training = aircraft_taining.year_training;
                                        atrc.result_training = aircraft_taining.result_training;
                                        atrc.updated_by = User.Identity.Name;
                                        atrc.updated_date = DateTime.Now;
                                    }
                                }
                            }
                        }
    
                        //recurrent_taining
    
                        if (model.RecurrentTraining != null)
                        {
                            foreach (var recurrent_taining in model.RecurrentTraining)
                            {
                                // Same rule as the aircraft type entries: every field must be
                                // filled and the id must appear in the stored recurrent list.
                                if (recurrent_taining.name_of_school != null && recurrent_taining.name_of_school != "" &&
                                recurrent_taining.place_of_school != null && recurrent_taining.place_of_school != "" &&
                                recurrent_taining.duration_training != null && recurrent_taining.duration_training != "" &&
                                recurrent_taining.year_training != null && recurrent_taining.year_training != "" &&
                                recurrent_taining.result_training != null && recurrent_taining.result_training != "" &&
                                aval.RecurrentTraining != null &&
                                aval.RecurrentTraining.Any(b => b.id_trx_exam_basic_training == recurrent_taining.id_trx_exam_basic_training))
                                {
    
                                    t_trx_lic_exam_basic_training rcrn = dbe.t_trx_lic_exam_basic_training.Where(a => a.id_trx_exam_basic_training == recurrent_taining.id_trx_exam_basic_training).FirstOrDefault();
                                    if (rcrn != null)
                                    {
                                        rcrn.name_of_school = recurrent_taining.name_of_school;
                                        rcrn.place_of_school = recurrent_taining.place_of_school;
                                        rcrn.duration_training = recurrent_taining.duration_training;
                                        rcrn.year_training = recurrent_taining.year_training;
                                        rcrn.result_training = recurrent_taining.result_training;
                                        rcrn.updated_by = User.Identity.Name;
                                        rcrn.updated_date = DateTime.Now;
                                    }
                                }
                            }
                        }
    
                        //Documenttt
                        int v = 0;
    
                        // Iterates the documents saved for the licence, not the posted list, and
                        // looks up the posted values for each one by id.
                        List<TrxUploadedDocumentViewModel> columnDocs = TrxUploadedDocumentDAL.GetListTrxUploadedDocumentByLicenseId(aval.TrxLicenseViewModel.id_trx_license);
                        foreach (var doc in columnDocs)
                        {
                            // Without a posted document list no document is updated and no remark
                            // is added.
                            if (model.MstDocUploadViewModel == null) break;
    
                            var ssat = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).Select(a => a.is_satisfied).FirstOrDefault();
                            // A null remark adds no remark row, but an empty string passes the
                            // null check below and is stored.
                            var remarkAccept = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).Select(a => a.doc_remark).FirstOrDefault();
    
                            t_trx_uploaded_document columnDoc = dbe.t_trx_uploaded_document.Where(x => x.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).FirstOrDefault();
    
                            columnDoc.is_satisfied = ssat;
                            columnDoc.updated_by = User.Identity.Name;
                            columnDoc.updated_date = DateTime.Now;
    
                            // Tambah di t_trx_uploaded_document_remarks jika remarks ada isinya
                            if (remarkAccept != null)
                            {
                                // Each remark becomes a new active row with an upper-case GUID id.
                                // Earlier remarks for the document are left in place.
                                dbe.t_trx_uploaded_document_remarks.Add(new t_trx_uploaded_document_remarks()
                                {
                                    id_trx_uploaded_doc_remarks = System.Guid.NewGuid().ToString().ToUpper(),
                                    id_trx_uploaded_doc = doc.id_trx_uploaded_doc,
                                    doc_remark = remarkAccept,
                                    is_active = true,
                                    created_by = User.Identity.Name,
                                    created_date = DateTime.Now
                                });
                            }
    
                            v++;
                        }
    
                        dbe.t_trx_license_notes.Add(new t_trx_license_notes()
                        {
                            id_trx_lic_notes = System.Guid.NewGuid().ToString().ToUpper(),
                            id_trx_license = aval.TrxLicenseViewModel.id_trx_license,
                            wf_sn = aval.TrxWfViewModel.sn,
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
                            // The licence, training rows, document flags, remarks and notes record
                            // are all saved in this single call.
                            dbe.SaveChanges();
    
                            if (R)
                            {
                                // The revision email is sent only after the save has succeeded. An
                                // exception here goes to the same error page as a save failure.
                                SendEmailRevise(model);
                            }
                        }
                        catch (Exception)
                        {
                            // A failure while saving or sending the email ends in the internal error page,
                            // although the workflow action above has already been carried out.
                            return RedirectToAction("InternalError", "Error");
                        }
                    }
                    finally
                    {
                        // The context is disposed on every path out of this block, including the
                        // early return to the error page.
                        if (dbe != null) dbe.Dispose();
                    }
                }
    
            }
    
            // Reached after a successful save, after an invalid model state and after a non-"1"
            // service answer alike.
            return RedirectToAction("Index", "Home");
        }
    
        /// <summary>
        /// Handles the request that shows the form, since it has no verb attribute. The ViewBag
        /// gets the actions for the pass and revise flags, with not-pass off.
        /// </summary>
        [CustomAuthorize]
        public async Task<ActionResult> ApprovalAct02(string p_sn, string p_id_trx_license)
        {
            // The step's POST reads the workflow step and the application from TempData.
            ViewBag.WFActions = WorkflowAction.GetWFActions(true, false, true);
            // Loads the application for the given workflow serial number and licence id.
            AMELFormViewModel model = await GetLicenseAMELDetailBySnAndId(p_sn, p_id_trx_license);
            // Marks the model with the activity name before it is stored and shown.
            model.wf_activity_name = "ACT02";
            TempData["approval_data"] = model;
            return View(model);
        }
        #endregion
    }
}
