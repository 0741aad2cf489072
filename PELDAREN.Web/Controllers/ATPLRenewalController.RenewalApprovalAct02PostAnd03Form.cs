/*
 * Handles the approval step of an ATPL licence renewal: RenewalApprovalAct03 loads the application
 * for a workflow item, keeps it in TempData and shows the approval form, and RenewalApprovalAct02
 * takes the reviewer's decision. The post needs Act03 to have run first, because it reads that
 * TempData copy and compares its licence id with the posted one. It turns the pressed button into
 * a workflow action code and sends it to the workflow service. Only when the service answers "1"
 * does it write the licence status, the technical note, per-document verdicts and remarks and a
 * new licence note, all in one SaveChanges.
 */
namespace PELDAREN.Web.Controllers {
    using PELDAREN.Helpers;
    using PELDAREN.Models;
    using PELDAREN.Services;
    using PELDAREN.ViewModels;
    using PELDAREN.DAL;
    using Microsoft.Owin.Security;
    using System;
    using System.Linq;
    using System.Security.Claims;
    using System.Web;
    using System.Web.Mvc;
    using System.Web.Security;
    using System.Collections.Generic;

    public partial class ATPLRenewalController : Controller
    {
        /// <summary>
        /// Posted decision for an approval form built by RenewalApprovalAct03; an invalid model
        /// state skips all work and falls through to the redirect home.
        /// </summary>
        [ValidateAntiForgeryToken]
        [AcceptVerbs(HttpVerbs.Post)]
        [HttpPost]
        [CustomAuthorize]
        public ActionResult RenewalApprovalAct02(ATPLRenewalApprovalViewModel model)
        {
            if (ModelState.IsValid)
            {
                // The stored copy, not the posted model, supplies the licence id, workflow serial
                // number and technical note used below, so fields changed in the browser cannot
                // redirect the update to another licence.
                ATPLRenewalApprovalViewModel result = TempData["approval_data"] as ATPLRenewalApprovalViewModel;
                if (result == null || result.TrxLicenseViewModel.id_trx_license != model.TrxLicenseViewModel.id_trx_license)
                {
                    return RedirectToAction("InternalError", "Error");
                }
                // A browser sends the name of the submit button that was clicked, so at most one
                // of these flags is expected to be true.
                bool actionYes = (Request.Form["action_Y"] != null);
                bool actionNo = (Request.Form["action_N"] != null);
                bool actionRev = (Request.Form["action_R"] != null);
                // FirstOrDefault yields null when GetWFActions returns no action for these flags,
                // and that null is then passed to the workflow service.
                string kode_action = WorkflowAction.GetWFActions(actionYes, actionNo, actionRev).Select(a => a.kode).FirstOrDefault();

                string statusChanged = null;
                // Only a revise changes the licence status; approve and reject leave id_wf_status
                // to whatever the workflow side manages.
                if (actionRev)
                {
                    statusChanged = WorkflowStatus.REVISED;
                }
                
                string doAction = "0";
                try
                {
                    // The workflow engine is called before any database change. Anything other
                    // than "1" leaves all licence, note and document rows untouched. result comes
                    // from TempData, which holds its value for only one read after
                    // RenewalApprovalAct03 stores it, so a second post of the same form has gone
                    // to the error page above.
                    doAction = ServiceInterface.DoActionWorkflow(kode_action, result.TrxWfViewModel.sn, Session["appCode"] as string);
                }
                catch (Exception)
                {
                    return RedirectToAction("InternalError", "Error");
                }

                // Any other reply, such as "0", ends at the redirect home with no database change
                // and no error page.
                if (doAction == "1")
                {
                    DbEntities dbe = new DbEntities();
                    try
                    {
                        // The revise update relies on the licence row existing, since the
                        // FirstOrDefault result is used without a null check.
                        if (actionRev)
                        {
                            // update license status
                            t_trx_license update = dbe.t_trx_license.Where(x => x.id_trx_license == result.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                            update.id_wf_status = statusChanged;
                            update.updated_by = User.Identity.Name;
                            update.updated_date = DateTime.Now;
                        }


                        // Update LicTechnicalNoteViewModel
                        if (result.TrxLicTechnicalNoteViewModel != null)
                        {
                            // Values written here come from the TempData copy loaded in Act03, so
                            // the note saved is the one that was shown, not anything posted back.
                            t_trx_lic_technical_note updateLicTechnicalNote = dbe.t_trx_lic_technical_note.Where(a => a.id_trx_technical_note == result.TrxLicTechnicalNoteViewModel.id_trx_technical_note).FirstOrDefault();
                            updateLicTechnicalNote.id_trx_license = result.TrxLicenseViewModel.id_trx_license;
                            updateLicTechnicalNote.is_satisfied = result.TrxLicTechnicalNoteViewModel.is_satisfied ?? false;
                            updateLicTechnicalNote.technical_notes = result.TrxLicTechnicalNoteViewModel.technical_notes;
                            updateLicTechnicalNote.updated_by = User.Identity.Name;
                            updateLicTechnicalNote.updated_date = DateTime.Now;
                        }

                        
                        // update doc verification
                        int doc_verification_counter = 0;

                        // The document list comes through the DAL, outside dbe; each row is then
                        // fetched again through dbe so its changes join the single SaveChanges
                        // below.
                        List<TrxUploadedDocumentViewModel> doc_uploaded = TrxUploadedDocumentDAL.GetListTrxUploadedDocumentByLicenseId(result.TrxLicenseViewModel.id_trx_license);
                        foreach (var doc in doc_uploaded)
                        {
                            // Without a posted document list no document is touched.
                            if (model.MstDocUploadViewModel == null) break;

                            // A document missing from the posted list gets null from
                            // FirstOrDefault here, so its is_satisfied is cleared to null rather
                            // than kept.
                            bool? docStatus = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).Select(a => a.is_satisfied).FirstOrDefault();
                            string docRemark = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).Select(a => a.doc_remark).FirstOrDefault();

                            t_trx_uploaded_document updateDoc = dbe.t_trx_uploaded_document.Where(x => x.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).FirstOrDefault();
                            updateDoc.is_satisfied = docStatus;
                            updateDoc.updated_by = User.Identity.Name;
                            updateDoc.updated_date = DateTime.Now;

                            // Only a non-null remark adds a new active remarks row; earlier remark
                            // rows are left as they are.
                            if (docRemark != null)
                            {
                                dbe.t_trx_uploaded_document_remarks.Add(new t_trx_uploaded_document_remarks()
                                {
                                    id_trx_uploaded_doc_remarks = Guid.NewGuid().ToString().ToUpper(),
                                    id_trx_uploaded_doc = doc.id_trx_uploaded_doc,
                                    doc_remark = docRemark,
                                    is_active = true,
                                    created_by = User.Identity.Name,
                                    created_date = DateTime.Now,
                                });
                            }

                            doc_verification_counter++;
                        }

                        // A note row is added on every successful action, tied to the workflow
                        // serial number so it can be matched to this step.
                        dbe.t_trx_license_notes.Add(new t_trx_license_notes()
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

                        try
                        {
                            // A failure here comes after the workflow has already moved
                            // forward in DoActionWorkflow, so the workflow and these tables can
                            // disagree. The user is then sent to the error page.
                            dbe.SaveChanges();
                        }
                        catch (Exception)
                        {
                            return RedirectToAction("InternalError", "Error");
                        }
                    }
                    finally
                    {
                        // Disposing in finally also runs on the early return from the failed save.
                        if (dbe != null)
                            dbe.Dispose();
                    }
                }
            }

            ViewBag.ratingdrop = new SelectList(MstLicAircraftTypeRattingDAL.GetMasterAircraftRatingList(), "id_mst_aircraft_type", "aircraft_type");
            ViewBag.airsimtypedrop = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");
            // Successful saves, invalid model state and a workflow reply other than "1" all end
            // here with the same redirect.
            return RedirectToAction("Index", "Home");
        }

        /// <summary>
        /// Builds the approval form for the workflow item p_sn and licence p_id_trx_license and
        /// stores its data for the later post.
        /// </summary>
        [CustomAuthorize]
        public ActionResult RenewalApprovalAct03(string p_sn, string p_id_trx_license)
        {
            ViewBag.documentUploadStatus = false; //upload di-disable
            ViewBag.UploadDocumentForm = true;
            ViewBag.documentUploadNote = false;
            ViewBag.RemarkLog = false;
            // Only approve and reject are offered; the first action's display name is replaced
            // with "Approved", which needs the list to have at least one entry.
            List<WorkflowAction> wfActions = WorkflowAction.GetWFActions(true, true, false);
            wfActions[0].name = "Approved";
            ViewBag.WFActions = wfActions;

            ViewBag.AircraftOrSIM = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");

            ATPLRenewalApprovalViewModel vm = GetLicenseATPLRenewalDetailBySnAndId(p_sn, p_id_trx_license);
            // Marks the shared RenewalApproval view as being used for the ACT03 activity.
            vm.wf_activity_name = "ACT03";

            // Act02 reads and checks this copy, so it has to be set on every render of the form.
            TempData["approval_data"] = vm;
            return View("RenewalApproval", vm);
        }

       
    }
}
