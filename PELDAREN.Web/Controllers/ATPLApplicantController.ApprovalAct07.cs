/*
 * Handles the ACT07 approval step for an ATPL licence. The GET action loads the licence by
 * workflow serial number and licence id, caches it in TempData and renders the shared Approval
 * view. The POST action reads that cached copy back and stops if the posted licence id differs. It
 * then works out which action button was pressed and advances the workflow through
 * ServiceInterface. Only when the service returns "1" does it save the licence status, the
 * document flags, the remarks and a note. A GET must come before each POST, because the POST
 * depends on the TempData entry that the GET leaves.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;

using PELDAREN.Helpers;
using PELDAREN.Models;
using PELDAREN.DAL;
using PELDAREN.ViewModels;
using PELDAREN.Services;

namespace PELDAREN.Web.Controllers
{
    public partial class ATPLApplicantController : Controller
    {
        public ActionResult ApprovalAct07(string p_sn, string p_id_trx_license)
        {
            // The Approval view reads these flags, so changing them changes what that view renders
            // for this step.
            ViewBag.Logs = true;
            ViewBag.documentUploadStatus = false;
            ViewBag.UploadDocumentForm = true;
            ViewBag.documentUploadNote = false;
            ViewBag.RemarkLog = false;

            // The three flags follow the same Y, N, R order that the POST passes back, so R is
            // left out here. Indexing [0] requires a non-empty list.
            List<WorkflowAction> wfa = WorkflowAction.GetWFActions(true, true, false);
            wfa[0].name = "Approved";
            ViewBag.WFActions = wfa;

            // Both dropdowns take their keys from id_lookup and their display text from
            // lookup_value.
            ViewBag.ratingdrop = new SelectList(MstLookupDAL.GetAircraftRattingList(), "id_lookup", "lookup_value");
            ViewBag.airsimtypedrop = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");

            var result = GetLicenseATPLDetailBySnAndId(p_sn, p_id_trx_license);
            // The model is tagged with this step's activity code before it is cached and rendered.
            result.wf_activity_name = "ACT07";
            // TempData keeps this object until it is read in a later request. The POST reads it to
            // recover the licence and workflow serial number.
            TempData["approval_data"] = result;
            return View("Approval", result);
        }
        [ValidateAntiForgeryToken]
        [AcceptVerbs(HttpVerbs.Post)]
        [HttpPost]
        public ActionResult ApprovalAct07(ATPLApprovalViewModel model)
        {
            // Reading TempData marks the entry for removal. A second POST without a new GET
            // therefore gets null and is sent to the error page.
            var result = TempData["approval_data"] as ATPLApprovalViewModel;
            if (result == null || result.TrxLicenseViewModel.id_trx_license != model.TrxLicenseViewModel.id_trx_license)
            {
                return RedirectToAction("InternalError", "Error");
            }

            if (ModelState.IsValid)
            {
                // A form posts only the name of the submit button that was pressed. Pressing
                // action_N gives Y=false, N=true, R=false, and the first code returned for those
                // flags becomes action_workflow.
                bool Y = Request.Form["action_Y"] == null ? false : true;
                bool N = Request.Form["action_N"] == null ? false : true;
                bool R = Request.Form["action_R"] == null ? false : true;


                string action_workflow = WorkflowAction.GetWFActions(Y, N, R).Select(a => a.kode).FirstOrDefault();
                // For R, or when no known button was pressed, id_wf_status stays null and that
                // null is written to the licence.
                string id_wf_status = null;
                if (Y)
                    id_wf_status = WorkflowStatus.PRINT;
                else if (N)
                    id_wf_status = WorkflowStatus.REJECTED;


                // Any result other than "1" skips every database write and falls through to the
                // Home redirect.
                string returnVal = "0";
                try
                {
                    // The workflow is advanced by the cached serial number and the session's
                    // appCode, not by any value from the posted model.
                    returnVal = ServiceInterface.DoActionWorkflow(action_workflow, result.TrxWfViewModel.sn, Session["appCode"] as string);
                }
                catch (Exception)
                {
                    return RedirectToAction("InternalError", "Error");
                }

                if (returnVal == "1")
                {
                    
                    using (DbEntities Db = new DbEntities())
                    {    
                        var trx_license = Db.t_trx_license.Where(x => x.id_trx_license == result.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                        trx_license.lic_issued_date = DateTime.Now;
                        trx_license.id_wf_status = id_wf_status;
                        trx_license.updated_by = User.Identity.Name;
                        trx_license.updated_date = DateTime.Now;

                        if (Y)
                        {
                            trx_license.lic_issued_date = DateTime.Now;
                        }//end if wf Print

                        int i = 0;
                        foreach (var doc in TrxUploadedDocumentDAL.GetListTrxUploadedDocumentByLicenseId(result.TrxLicenseViewModel.id_trx_license))
                        {
                            // If no document rows were posted, the loop stops at the first
                            // document and no document is updated.
                            if (model.MstDocUploadViewModel == null) break;

                            // Documents are matched to posted rows by id_trx_uploaded_doc. If a
                            // document has no posted row, is_satisfied becomes null and no remark
                            // is added.
                            bool? is_satisfied = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).Select(a => a.is_satisfied).FirstOrDefault();
                            string doc_remark = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).Select(a => a.doc_remark).FirstOrDefault();


                            // The row is loaded through the same context, so its changes are
                            // committed by the single SaveChanges below.
                            var trx_doc_upload = Db.t_trx_uploaded_document.Where(x => x.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).FirstOrDefault();
                            trx_doc_upload.is_satisfied = is_satisfied;
                            trx_doc_upload.updated_by = User.Identity.Name;
                            trx_doc_upload.updated_date = DateTime.Now;

                            //Insert trx_uploaded_document_remark  
                            if (doc_remark != null)
                            {
                                // Only a null remark is skipped, so an empty string is still
                                // stored as a remark row with a new upper-case GUID key.
                                Db.t_trx_uploaded_document_remarks.Add(new t_trx_uploaded_document_remarks
                                {
                                    id_trx_uploaded_doc_remarks = Guid.NewGuid().ToString().ToUpper(),
                                    id_trx_uploaded_doc = doc.id_trx_uploaded_doc,
                                    doc_remark = doc_remark,
                                    is_active = true,
                                    created_by = User.Identity.Name,
                                    created_date = DateTime.Now,

                                });
                            }//end if doc_remark
                            i++;
                        }//end for

                        //Insert Notes
                        Db.t_trx_license_notes.Add(new t_trx_license_notes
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
                            // One SaveChanges commits the licence status, the document flags, the
                            // remarks and the notes together. A failure here goes to the error
                            // page, although the workflow step has already advanced.
                            Db.SaveChanges();
                        }
                        catch (Exception)
                        {
                            return RedirectToAction("InternalError", "Error");
                        }
                    }//end using
                }
            }

            ViewBag.ratingdrop = new SelectList(MstLookupDAL.GetAircraftRattingList(), "id_lookup", "lookup_value");
            ViewBag.airsimtypedrop = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");

            // An invalid ModelState also ends here, so the user is sent Home without any
            // validation message.
            return RedirectToAction("Index", "Home");
        }//end POST ApprovalAct07


        
    }//end ATPLApplicantController
}//end namespace
