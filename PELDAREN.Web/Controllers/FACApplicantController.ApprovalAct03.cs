/*
 * Shows and processes the approval step for one license application. The GET action loads the
 * license detail, sets the view flags and action buttons, renders the shared "Approval" view, and
 * stores the detail in TempData under "approval_data". The POST action depends on that TempData
 * entry, so it works only right after the GET. It sends the chosen action to the workflow service,
 * and only when the service returns "1" does it save the license status, document checks, remarks,
 * a note and a log entry in one database context.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using PELDAREN.Helpers;
using PELDAREN.ViewModels;
using PELDAREN.DAL;
using PELDAREN.Models;
using PELDAREN.Services;

namespace PELDAREN.Web.Controllers
{
    public partial class FACApplicantController : Controller
    {

        //
        // ACT03 FAC Approval Action
        // GET: /FACApplicant/ApprovalAct03
        public ActionResult ApprovalAct03(string p_sn, string p_id_trx_license)
        {
            FACApprovalViewModel result = GetLicenseFACLDetailBySnAndId(p_sn, p_id_trx_license);
            ViewBag.Logs = true;
            ViewBag.documentUploadStatus = false;
            ViewBag.UploadDocumentForm = true;
            ViewBag.documentUploadNote = false;
            ViewBag.RemarkLog = false;
            // The first entry of this list must exist, because the next line renames it for
            // display.
            List<WorkflowAction> WFActions = WorkflowAction.GetWFActions(true, true, false);
            WFActions[0].name = "Approved"; // To Change YES to APPROVED
            ViewBag.WFActions = WFActions;
            ViewBag.ratingdrop = new SelectList(MstLicAircraftTypeRattingDAL.GetMasterAircraftRatingList(), "id_mst_aircraft_type", "aircraft_type");
            // Tags the view model so the shared Approval view knows it is in the ACT03 step.
            result.wf_activity_name = "ACT03";
            // The POST reads this entry back to get the server-side license and workflow data, not
            // the posted copy.
            TempData["approval_data"] = result;
            return View("Approval", result);
        }

        [HttpPost, ValidateAntiForgeryToken]
        public ActionResult ApprovalAct03(FACApprovalViewModel model)
        {
            // TempData holds a value for one following request only. A POST without a prior GET of
            // this page leaves result null, and the request then goes to the error page.
            var result = TempData["approval_data"] as FACApprovalViewModel;
            // A posted license id that differs from the one loaded by the GET is sent to the error
            // page, so a form cannot act on another license.
            if (result == null || result.TrxLicenseViewModel.id_trx_license != model.TrxLicenseViewModel.id_trx_license)
            {
                return RedirectToAction("InternalError", "Error");
            }
            if (ModelState.IsValid)
            {
                // The button that was pressed is known only by which of these form keys is
                // present.
                bool action_Y = Request.Form["action_Y"] != null ? true : false;
                bool action_N = Request.Form["action_N"] != null ? true : false;
                bool action_R = Request.Form["action_R"] != null ? true : false;
                // The kode of the first matching action becomes the workflow command sent to the
                // service.
                string WFAct = WorkflowAction.GetWFActions(action_Y, action_N, action_R).Select(a => a.kode).FirstOrDefault();

                string nextStatus = null;
                if (action_N) //Rejected
                {
                    nextStatus = WorkflowStatus.REJECTED;
                }
                else if (action_Y && result.TrxLicenseViewModel.id_sop_type == "WL15")
                {
                    nextStatus = WorkflowStatus.PRINT;
                }

                // Starts at "0" so nothing is written unless the service explicitly returns "1".
                string ret = "0";
                try
                {
                    ret = ServiceInterface.DoActionWorkflow(WFAct, result.TrxWfViewModel.sn, Session["appCode"] as string);
                }
                catch (Exception)
                {
                    return RedirectToAction("InternalError", "Error");
                }

                // Any other return value skips all database writes and falls through to the Home
                // redirect.
                if (ret == "1")
                {
                    using (DbEntities dbt = new DbEntities())
                    {
                        if (action_N || result.TrxLicenseViewModel.id_sop_type == "WL15")
                        {
                            t_trx_license license_data = dbt.t_trx_license.Where(x => x.id_trx_license == result.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                            license_data.id_wf_status = nextStatus;
                            license_data.updated_by = User.Identity.Name;
                            license_data.updated_date = DateTime.Now;
                            if (action_Y)
                            {
                                // The issue date is set only on approval of a WL15 license, since
                                // only that path reaches here with action_Y.
                                license_data.lic_issued_date = DateTime.Now;
                            }
                        }

                        // STEP 1 (5) UPDATE DOCUMENT
                        int i = 0;
                        List<TrxUploadedDocumentViewModel> lstDoc = TrxUploadedDocumentDAL.GetListTrxUploadedDocumentByLicenseId(result.TrxLicenseViewModel.id_trx_license);
                        foreach (var doc in lstDoc)
                        {



                            // Each stored document is matched to the posted entry by id. A
                            // document with no posted entry gets null here and null for the
                            // remark, so its is_satisfied is cleared to null and no remark row is
                            // added.
                            bool? isCheck = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).Select(a => a.is_satisfied).FirstOrDefault();
                            string doc_remark = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).Select(a => a.doc_remark).FirstOrDefault();

                            t_trx_uploaded_document trxDoc = dbt.t_trx_uploaded_document.Where(x => x.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).FirstOrDefault();
                            trxDoc.is_satisfied = isCheck;
                            trxDoc.updated_by = User.Identity.Name;
                            trxDoc.updated_date = DateTime.Now;



                            // Only null skips the remark, so an empty posted remark still adds a
                            // remark row.
                            if (doc_remark != null)
                            {
                                t_trx_uploaded_document_remarks dr = new t_trx_uploaded_document_remarks();
                                dr.id_trx_uploaded_doc_remarks = Guid.NewGuid().ToString().ToUpper();
                                dr.id_trx_uploaded_doc = doc.id_trx_uploaded_doc;
                                dr.doc_remark = doc_remark;
                                dr.is_active = true;
                                dr.created_by = User.Identity.Name;
                                dr.created_date = DateTime.Now;

                                dbt.t_trx_uploaded_document_remarks.Add(dr);
                            }
                            i++;
                        }

                        // STEP 1 (6) UPDATE NOTE
                        t_trx_license_notes ln = new t_trx_license_notes();
                        ln.id_trx_lic_notes = Guid.NewGuid().ToString().ToUpper();
                        ln.id_trx_license = result.TrxLicenseViewModel.id_trx_license;
                        // Links the note to the workflow serial number as well as the license.
                        ln.wf_sn = result.TrxWfViewModel.sn;
                        ln.notes = model.Notes;
                        ln.is_draft = false;
                        ln.is_active = true;
                        ln.created_by = User.Identity.Name;
                        ln.created_date = DateTime.Now;
                        ln.updated_by = User.Identity.Name;
                        ln.updated_date = DateTime.Now;
                        dbt.t_trx_license_notes.Add(ln);

                        t_trx_log trxlog = new t_trx_log()
                        {
                            id = Guid.NewGuid().ToString().ToUpper(),
                            id_tx = model.TrxLicenseViewModel.id_trx_license,
                            origin_table = string.Empty,
                            log_type = LogStatus.LOGTYPE,
                            message = LogStatus.MessageFormat(LogStatus.UPDATED, action_N ? LogStatus.REJECTED : LogStatus.PRINT),
                            status = LogStatus.SUCCESS,
                            created_by = User.Identity.Name,
                            created_dt = DateTime.Now
                        };
                        dbt.t_trx_log.Add(trxlog);

                        try
                        {
                            // One SaveChanges commits the status, document, note and log changes
                            // together, so a failure leaves none of them stored. A failure sends
                            // the user to the error page.
                            dbt.SaveChanges();
                        }
                        catch (Exception)
                        {
                            return RedirectToAction("InternalError", "Error");
                        }
                    }
                }
            }
            // Reached after a successful save, after an invalid ModelState, or after a service
            // result other than "1". In each case the user goes to Home with no message.
            return RedirectToAction("Index", "Home");
        }
    }
}
