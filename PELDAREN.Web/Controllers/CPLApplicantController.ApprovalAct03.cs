/*
 * Handles the ACT03 approval step for a CPL licence application. The GET action loads the licence
 * details, sets the view flags and the list of workflow actions, and keeps the loaded model in
 * TempData for the POST. The POST checks that stored model against the posted licence id, turns
 * the pressed button into a workflow action code and calls the workflow service. Only when that
 * service returns "1" does it update the licence status, the uploaded documents' flags and
 * remarks, and a licence note, all saved with one database call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Web;
using System.Web.Mvc;
using PELDAREN.ViewModels;
using PELDAREN.Services;
using PELDAREN.Models;
using PELDAREN.Helpers;
using PELDAREN.DAL;

namespace PELDAREN.Web.Controllers
{
    public partial class CPLApplicantController:Controller
    {
        /// <summary>
        /// Renders the shared Approval view for the ACT03 step. The model it loads is also the one
        /// the POST reads back from TempData.
        /// </summary>
        [CustomAuthorize]
        public ActionResult ApprovalAct03(string p_sn, string p_id_trx_license)
        {
            ViewBag.Logs = true;
            ViewBag.documentUploadStatus = true;
            ViewBag.UploadDocumentForm = true;
            ViewBag.documentUploadNote = false;
            ViewBag.RemarkLog = false;
            // The first entry of the returned list is relabelled "Approved" for display, so the
            // list must hold at least one action or the indexer throws.
            List<WorkflowAction> WfActions = WorkflowAction.GetWFActions(true, true, false);
            WfActions[0].name = "Approved";
            ViewBag.WFActions = WfActions;
            ViewBag.AircraftOrSIM = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");

            var result = GetLicenseCPLDetailBySnAndId(p_sn, p_id_trx_license);
            // The view model is tagged with the activity name before it is stored, so both the
            // view and the TempData copy carry "ACT03".
            result.wf_activity_name = "ACT03";
            TempData["approval_data"] = result;
            return View("Approval", result);
        }

        [HttpPost]
        [AcceptVerbs(HttpVerbs.Post)]
        [ValidateAntiForgeryToken]
        [CustomAuthorize]
        public ActionResult ApprovalAct03(CPLApprovalFormViewModel model)
        {
            // The GET action stores the loaded view model in TempData, and this POST reads it back
            // instead of trusting the posted model for ids, status type and workflow sn. TempData
            // is consumed on the first read, so a second post without a fresh GET, or one whose
            // TempData holds another licence, goes to the error page.
            var result = TempData["approval_data"] as CPLApprovalFormViewModel;
            if (result == null || result.TrxLicenseViewModel.id_trx_license != model.TrxLicenseViewModel.id_trx_license)
            {
                return RedirectToAction("InternalError", "Error");
            }
            if (ModelState.IsValid)
            {
                // Each decision button is detected only by whether its form key is present, so the
                // submitted value of the key does not matter.
                bool actY = Request.Form["action_Y"] != null ? true : false;
                bool actN = Request.Form["action_N"] != null ? true : false;
                bool actR = Request.Form["action_R"] != null ? true : false;

                // The action code is the first kode among the actions these three flags select.
                // FirstOrDefault gives null when that selection is empty.
                string action_value = WorkflowAction.GetWFActions(actY, actN, actR).Select(a => a.kode).FirstOrDefault();
                string trx_status_update = null;

                // set id_wf_status
                if (actN)
                {
                    trx_status_update = WorkflowStatus.REJECTED;
                }
                else if (actY && result.TrxLicenseViewModel.id_sop_type == "WL06")
                {
                    trx_status_update = WorkflowStatus.PRINT;
                }

                string returnValue = "0";
                try
                {
                    // The workflow is advanced before any database change. If the call throws, the
                    // user goes to the error page and nothing below is written.
                    returnValue = ServiceInterface.DoActionWorkflow(action_value, result.TrxWfViewModel.sn,
                        Session["appCode"] as string);
                }
                catch (Exception)
                {
                    return RedirectToAction("InternalError", "Error");
                }
                // A return value other than "1" skips every database write and goes straight to
                // the Home redirect.
                if (returnValue == "1")
                {
                    using (var Db = new DbEntities())
                    {
                        // The licence row's status is rewritten only for a rejection or a WL06
                        // licence. For example, an approval of a non-WL06 licence leaves
                        // id_wf_status unchanged and only updates the documents and notes.
                        if (actN || result.TrxLicenseViewModel.id_sop_type == "WL06")
                        {
                            var existingTrxLicense = Db.t_trx_license
                                            .Where(x => x.id_trx_license == result.TrxLicenseViewModel.id_trx_license)
                                            .FirstOrDefault();
                            existingTrxLicense.id_wf_status = trx_status_update;
                            existingTrxLicense.updated_by = User.Identity.Name;
                            existingTrxLicense.updated_date = DateTime.Now;
                        }
                        int trxUploadedDoc = 0;
                        var dataUploadedDoc = TrxUploadedDocumentDAL
                                .GetListTrxUploadedDocumentByLicenseId(result.TrxLicenseViewModel.id_trx_license);
                        foreach (var doc in dataUploadedDoc)
                        {
                            // Each stored upload takes its satisfied flag and remark from the
                            // posted row with the same id_trx_uploaded_doc. With no matching row,
                            // FirstOrDefault gives null for both, so the flag is cleared and no
                            // remark is added.
                            bool? docSatisfy = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).Select(a => a.is_satisfied).FirstOrDefault();
                            string docRemark = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).Select(a => a.doc_remark).FirstOrDefault();
                            var existingDoc = Db.t_trx_uploaded_document.Where(x => x.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).FirstOrDefault();
                            existingDoc.is_satisfied = docSatisfy;
                            existingDoc.updated_by = User.Identity.Name;
                            existingDoc.updated_date = DateTime.Now;

                            // insert notes
                            if (docRemark != null)
                            {
                                // A remark is stored as a new active row rather than by
                                // overwriting the old one. An empty string is not null, so a blank
                                // posted remark still adds a row.
                                Db.t_trx_uploaded_document_remarks.Add(new t_trx_uploaded_document_remarks
                                {
                                    id_trx_uploaded_doc_remarks = Guid.NewGuid().ToString().ToUpper(),
                                    id_trx_uploaded_doc = doc.id_trx_uploaded_doc,
                                    doc_remark = docRemark,
                                    is_active = true,
                                    created_by = User.Identity.Name,
                                    created_date = DateTime.Now
                                });
                            }

                            trxUploadedDoc++;
                        }

                        // insert notes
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
                            // The status change, document flags, remarks and note are all
                            // committed together in this single call.
                            Db.SaveChanges(); //save status to database
                        }
                        catch (Exception)
                        {
                            return RedirectToAction("InternalError", "Error");
                        }
                    }
                }
            }
            ViewBag.ratingdrop = new SelectList(MstLookupDAL.GetAircraftRattingList(), "id_lookup", "lookup_value");
            ViewBag.airsimtypedrop = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");
            // The user returns to Home whether the model was invalid or the workflow
            // refused; a failed save goes to the error page instead.
            return RedirectToAction("Index", "Home");
        }
    }
}
