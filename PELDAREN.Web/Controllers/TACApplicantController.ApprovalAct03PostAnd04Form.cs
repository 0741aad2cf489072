/*
 * Handles the ACT03 approval post and the ACT04 form for a TAC license workflow. ApprovalAct03
 * turns the posted button into a workflow action and sends it through the service interface. Only
 * when that call returns "1" does it update, in one database context, the license status, each
 * document's satisfaction flag and remarks, and add a license note. ApprovalAct04 sets ViewBag
 * flags for the shared Approval view, runs a stored procedure on the license, then loads the
 * approval data, tags it as ACT04 and renders it.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using PELDAREN.ViewModels;
using PELDAREN.Models;
using PELDAREN.DAL;
using System.Data.Entity.Validation;
using System.Web.Security;
using PELDAREN.Helpers;
using PELDAREN.Services;
using Newtonsoft.Json;

namespace PELDAREN.Web.Controllers
{
    public partial class TACApplicantController : Controller
    {
        [ValidateAntiForgeryToken]
        [HttpPost]
        [AcceptVerbs(HttpVerbs.Post)]
        public ActionResult ApprovalAct03(TACApprovalFormViewModel model)
        {

            // An invalid model skips all work and falls through to the Home redirect with no
            // message.
            if (ModelState.IsValid)
            {
                // Each flag is true when the form contains a field of that name, which is the
                // submit button that was clicked; its value is ignored.
                var is_Y = (Request.Form["action_Y"] == null ? false : true);
                var is_N = (Request.Form["action_N"] == null ? false : true);
                var is_R = (Request.Form["action_R"] == null ? false : true);

                // Takes the kode of the first action returned for these flags, or null if none is
                // returned.
                var s_action = WorkflowAction.GetWFActions(is_Y, is_N, is_R).Select(a => a.kode).FirstOrDefault();

                string s_wf_status_code = null;
                // N is checked first, so it wins if both N and Y are posted; with only R, the
                // status code stays null and is written as null below.
                if (is_N == true) { s_wf_status_code = WorkflowStatus.REJECTED; }
                else if (is_Y == true) { s_wf_status_code = WorkflowStatus.PRINT; }

                string s_appl_date = "0";

                try
                {
                    // The returned string is compared with "1" below; any other value leaves the
                    // database untouched and redirects home.
                    s_appl_date = ServiceInterface.DoActionWorkflow(s_action, model.TrxWfViewModel.sn, Session["appCode"] as string);
                }
                catch (Exception)
                {
                    // A service failure ends the request before any database change.
                    return RedirectToAction("InternalError", "Error");
                }

                if (s_appl_date == "1")
                {
                    using (var dbs = new DbEntities())
                    {
                        // The license is loaded into this context so that its edits are tracked
                        // and saved together with the document and note changes.
                        var trxlicense = dbs.t_trx_license.Where(x => x.id_trx_license == model.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                        trxlicense.id_wf_status = s_wf_status_code;
                        trxlicense.updated_by = User.Identity.Name;
                        trxlicense.updated_date = DateTime.Now;

                        if (is_Y == true)
                        {
                            // The issue date is stamped only on the Y action.
                            trxlicense.lic_issued_date = DateTime.Now;
                        }

                        // The document list comes from the DAL, and each row is loaded again from
                        // dbs so that its edits are tracked here.
                        var trxDocument = TrxUploadedDocumentDAL.GetListTrxUploadedDocumentByLicenseId(model.TrxLicenseViewModel.id_trx_license);
                        foreach (var docs in trxDocument)
                        {
                            //is_satisfied                            
                            bool? isSatisfied = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == docs.id_trx_uploaded_doc).Select(a => a.is_satisfied).FirstOrDefault();
                            // Both values are matched by document id in the posted list; a
                            // document with no posted entry gets a null is_satisfied and no new
                            // remark.
                            string sDocremarks = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == docs.id_trx_uploaded_doc).Select(a => a.doc_remark).FirstOrDefault();
                            var doc = dbs.t_trx_uploaded_document.Where(x => x.id_trx_uploaded_doc == docs.id_trx_uploaded_doc).FirstOrDefault();
                            doc.is_satisfied = isSatisfied;
                            doc.updated_by = User.Identity.Name;
                            doc.updated_date = DateTime.Now;

                            //save remarks
                            if (sDocremarks != null)
                            {
                                // Each submission adds a new remark row, so earlier remarks stay
                                // in place.
                                dbs.t_trx_uploaded_document_remarks.Add(new t_trx_uploaded_document_remarks
                                {
                                    id_trx_uploaded_doc_remarks = System.Guid.NewGuid().ToString().ToUpper(),
                                    id_trx_uploaded_doc = docs.id_trx_uploaded_doc,
                                    doc_remark = sDocremarks,
                                    is_active = true,
                                    created_by = User.Identity.Name,
                                    created_date = DateTime.Now,
                                });
                            }
                        }

                        //save note
                        dbs.t_trx_license_notes.Add(new t_trx_license_notes
                        {
                            id_trx_lic_notes = System.Guid.NewGuid().ToString().ToUpper(),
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

                        // One SaveChanges commits the license, documents, remarks and note
                        // together. If it fails, the workflow action has already been sent to the
                        // service.
                        try
                        {
                            dbs.SaveChanges();
                        }
                        catch (Exception)
                        {
                            return RedirectToAction("InternalError", "Error");
                        }

                    }
                }
            }

            return RedirectToAction("Index", "Home");
        }
     
        public ActionResult ApprovalAct04(string p_sn, string p_id_trx_license)
        {

            // These flags choose which sections the shared Approval view shows for this step.
            ViewBag.Logs = true;
            ViewBag.documentUploadStatus = false;
            ViewBag.UploadDocumentForm = false;
            ViewBag.ExercisePrevillege = true;
            ViewBag.TypeRating = true;
            ViewBag.Remarks = true;
            ViewBag.ValidFor = true;
            ViewBag.OriginalIssuance = true;
            ViewBag.RemarkLog = true;
            ViewBag.GenerateLicense = true;
            ViewBag.ExpiredLicense = true;
            // Only the print action is offered on this form.
            ViewBag.WFActions = WorkflowAction.GetButtonPrint();

            using (var dbs = new DbEntities())
            {
                // The result is discarded, and the context is disposed before the approval data is
                // loaded.
                dbs.sp_set_active_by_ishistory(p_id_trx_license, true, false);                
            }
            var approvaldata = GetLicenseTACBySnAndId(p_sn, p_id_trx_license);
            approvaldata.wf_activity_name = "ACT04";
            // TempData holds the same object, so the list set on the next line is part of it as
            // well.
            TempData["approval_data"] = approvaldata;
            // The dropdown uses id_lookup as its value and lookup_value as its text, from the "TAC
            // Valid For Days" group.
            approvaldata.ListOfValidFor = new SelectList(MstLookupDAL.GetLookupListByGroup("TAC Valid For Days"), "id_lookup", "lookup_value");
            return View("Approval", approvaldata);

        }
    }

}
