/*
 * Serves the approval step of an ATPL renewal as a form-then-post pair. RenewalApprovalAct02 loads
 * the license details for a workflow serial number, tags them as activity ACT02, keeps them in
 * TempData and renders the RenewalApproval view. RenewalApprovalAct01 takes the posted form, reads
 * that TempData entry back, and checks that it is for the same license. It then advances the
 * workflow through the service layer according to the submit button pressed. Only when that call
 * reports success does it write the revise status, technical note, document checks, remarks and a
 * license note in a single SaveChanges, so Act02 must run before Act01 in the same session.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using PELDAREN.DAL;
using PELDAREN.Models;
using PELDAREN.ViewModels;
using PELDAREN.Helpers;
using PELDAREN.Services;


namespace PELDAREN.Web.Controllers
{
    public partial class ATPLRenewalController : Controller
    {
        /// <summary>
        /// Needs an anti-forgery token in the posted form, so only forms rendered with that token
        /// are accepted.
        /// </summary>
        [CustomAuthorize()]
        [ValidateAntiForgeryToken()]
        [AcceptVerbs(HttpVerbs.Post)]
        [HttpPost]
        public ActionResult RenewalApprovalAct01(ATPLRenewalApprovalViewModel model)
        {
            // This is the model that RenewalApprovalAct02 stored; reading TempData marks the entry
            // for removal, so a repeated post without reloading the form finds null and ends on
            // the error page.
            var viewModel = TempData["approval_data"] as ATPLRenewalApprovalViewModel;
            // Compares the posted license id with the stored one so that the updates below always
            // use the license that was loaded into the form.
            if (viewModel == null || viewModel.TrxLicenseViewModel.id_trx_license != model.TrxLicenseViewModel.id_trx_license)
            {
                return RedirectToAction("InternalError", "Error");
            }

            # region parameter : result and prepare for call Api_ProcessWorkflow

            // With invalid model state nothing is sent to the workflow or saved, yet the request
            // still ends with the redirect to Home.
            if (ModelState.IsValid)
            {
                // Only the submit button that was pressed posts its name, so pressing action_R
                // gives the flags false, false, true.
                var is_submit_y = (Request.Form["action_Y"] == null ? false : true);
                var is_submit_n = (Request.Form["action_N"] == null ? false : true);
                var is_submit_r = (Request.Form["action_R"] == null ? false : true);

                // The first action code returned for the flags is the one sent to the workflow
                // service.
                var actionworkflow = Helpers.WorkflowAction.GetWFActions(is_submit_y, is_submit_n, is_submit_r).Select(a => a.kode).FirstOrDefault();
                var wf_status_id = (string)null;

                // Only a revise sets a local status; approve and reject leave id_wf_status as it
                // is here.
                if (is_submit_r)
                {
                    wf_status_id = Helpers.WorkflowStatus.REVISED;
                }

                //UPDATE STATUS WORKFLOW
                var resultDoAction = "0";
                try
                {
                    // Moves the workflow item identified by sn under the application code held in
                    // the session; any exception goes to the error page before anything local is
                    // written.
                    resultDoAction = PELDAREN.Services.ServiceInterface.DoActionWorkflow(actionworkflow, viewModel.TrxWfViewModel.sn, (Session["appCode"] as string));                   
                }
                catch (Exception ex) {

                    return RedirectToAction("InternalError", "Error");
                }
                
                // Local rows are written only when the service returns "1"; any other result skips
                // them and falls through to the Home redirect.
                if (resultDoAction == "1")
                {

                    // The context is created by hand and released in the finally block, including
                    // on the early error redirect.
                    DbEntities db = new DbEntities();
                    try
                    {

                        //update status on trans_license if action request is revise
                        if (is_submit_r)
                        {
                            var local_model = db.t_trx_license.Where(x => x.id_trx_license == viewModel.TrxLicenseViewModel.id_trx_license).FirstOrDefault();

                            local_model.id_wf_status = wf_status_id;
                            local_model.updated_by = User.Identity.Name;
                            local_model.updated_date = DateTime.Now;
                        }

                        //insert technical note
                        if (viewModel.TrxLicTechnicalNoteViewModel != null)
                        {
                            // An existing note with the same id is updated in place; otherwise a
                            // new note is added with an upper-case GUID as its key.
                            var q = db.t_trx_lic_technical_note.Where(a => a.id_trx_technical_note == viewModel.TrxLicTechnicalNoteViewModel.id_trx_technical_note).FirstOrDefault();

                            if (q != null)
                            {
                                q.id_trx_license = viewModel.TrxLicenseViewModel.id_trx_license;
                                // A missing satisfied flag is stored as false, not null.
                                q.is_satisfied = viewModel.TrxLicTechnicalNoteViewModel.is_satisfied ?? false;
                                q.technical_notes = viewModel.TrxLicTechnicalNoteViewModel.technical_notes;
                                q.updated_by = User.Identity.Name;
                                q.updated_date = DateTime.Now;
                            }
                            else
                            {
                                db.t_trx_lic_technical_note.Add(new t_trx_lic_technical_note()
                                {
                                    id_trx_technical_note = Guid.NewGuid().ToString().ToUpper(),
                                    id_trx_license = viewModel.TrxLicenseViewModel.id_trx_license,
                                    is_satisfied = viewModel.TrxLicTechnicalNoteViewModel.is_satisfied ?? false,
                                    technical_notes = viewModel.TrxLicTechnicalNoteViewModel.technical_notes,
                                    is_active = true,
                                    created_by = User.Identity.Name,
                                    created_date = DateTime.Now,
                                });
                            }
                        }

                        //update satisfy for each upload document
                        var total_row = 0;
                        // Stored documents for the license drive the loop, and the posted list is
                        // matched against them by id_trx_uploaded_doc.
                        var l_upload_doc = TrxUploadedDocumentDAL.GetListTrxUploadedDocumentByLicenseId(viewModel.TrxLicenseViewModel.id_trx_license);
                        foreach (TrxUploadedDocumentViewModel doc in l_upload_doc)
                        {                                                      
                            // If the form posted no document list, the loop exits at once and no
                            // document is touched.
                            if (model.MstDocUploadViewModel == null) break;

                            // A document with no posted entry gets null here, which then replaces
                            // its stored satisfied value; a posted entry with is_satisfied true
                            // gives true.
                            bool? is_satisfy = (model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).Select(a => a.is_satisfied).FirstOrDefault());
                            string remarks = (model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).Select(a => a.doc_remark).FirstOrDefault());

                            var local_model = db.t_trx_uploaded_document.Where(x => x.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).FirstOrDefault();
                            local_model.is_satisfied = is_satisfy;
                            local_model.updated_by = User.Identity.Name;
                            local_model.updated_date = DateTime.Now;
                            
                            //insert remarks into log level of uploaded document remark
                            if (remarks != null)
                            {
                                db.t_trx_uploaded_document_remarks.Add(new t_trx_uploaded_document_remarks()
                                {
                                    id_trx_uploaded_doc_remarks = Guid.NewGuid().ToString().ToUpper(),
                                    id_trx_uploaded_doc = doc.id_trx_uploaded_doc,
                                    doc_remark = remarks,
                                    is_active = true,
                                    created_by = User.Identity.Name,
                                    created_date = DateTime.Now,
                                });
                            }
                            total_row = total_row + 1;
                        }
                                              
                        //insert license note
                        db.t_trx_license_notes.Add(new t_trx_license_notes()
                        {
                            id_trx_lic_notes = Guid.NewGuid().ToString().ToUpper(),
                            id_trx_license = viewModel.TrxLicenseViewModel.id_trx_license,
                            wf_sn = viewModel.TrxWfViewModel.sn,
                            notes = model.Notes,
                            is_draft = false,
                            is_active = true,
                            created_by = User.Identity.Name,
                            created_date = DateTime.Now,
                            updated_by=User.Identity.Name,
                            updated_date=DateTime.Now
                        });

                        //save all update at transaction table 
                        try {
                            // Failures here go to the error page; the workflow may already have moved
                            // on while the local rows stay unsaved.
                            db.SaveChanges();
                        }
                        catch (Exception ex) {
                            return RedirectToAction("InternalError", "Error");
                        }
                    }
                    finally
                    {
                        // Disposal runs on every exit from the try, including the return after a
                        // failed SaveChanges.
                        if (db != null)
                            db.Dispose();
                    }
                }
            }

            #endregion

           #region prepare for view response
            
            ViewBag.ratingdrop = new SelectList(MstLicAircraftTypeRattingDAL.GetMasterAircraftRatingList(), "id_mst_aircraft_type", "aircraft_type");
            ViewBag.airsimtypedrop = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");

            #endregion

            // Every path that does not fail, including invalid model state or a non-"1" workflow
            // result, ends here.
            return RedirectToAction("Index", "Home");
        }

        [CustomAuthorize()]
        public ActionResult RenewalApprovalAct02(string p_sn, string p_id_trx_license)
        {
            // These flags switch on the upload document section and the remark log in the shared
            // approval view.
            ViewBag.UploadDocumentForm = true;
            ViewBag.RemarkLog = true;
            // Flags true, false, true offer the approve and revise actions but not reject.
            ViewBag.WFActions = WorkflowAction.GetWFActions(true, false, true);
            ViewBag.AircraftOrSIM = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");
            var viewModel = GetLicenseATPLRenewalDetailBySnAndId(p_sn, p_id_trx_license);
            // Marks the model as workflow activity ACT02 for the view.
            viewModel.wf_activity_name = "ACT02";

            #region PREPARATION FOR UI : keep viewModel for the approval action
            
            // Kept for the next request, where RenewalApprovalAct01 reads it and checks the posted
            // license id against it.
            TempData["approval_data"] = viewModel;

            #endregion

            // Renders the shared RenewalApproval view rather than a view named after this action.
            return View("RenewalApproval", viewModel);
        }
    }
}
