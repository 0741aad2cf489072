/*
 * Runs the ACT02 approval step for an SPPL licence. The GET action loads the licence by workflow
 * serial and licence id, tags it ACT02, turns on the approval view's panels and stores the model
 * in TempData. The POST action reads that stored copy back and sends the chosen Y, N or R action
 * to the workflow service. Only when the service answers "1" does it save each document's
 * satisfaction flag and remarks, plus one note, in a single SaveChanges. A revise action also sets
 * the licence status to REVISED and sends a revision email after the save.
 */
using System;
using System.Data.Entity;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using PELDAREN.Models;
using PELDAREN.ViewModels;
using PELDAREN.DAL;
using PELDAREN.Helpers;
using System.Data.Entity.Infrastructure;
using PELDAREN.Services;
using Newtonsoft.Json;

namespace PELDAREN.Web.Controllers
{
    public partial class SPPLApplicantController : Controller
    {
        [CustomAuthorize]
        public ActionResult ApprovalAct02(string p_sn,String p_id_trx_license)
        {
            ViewBag.Logs = true;
            ViewBag.Note = true;
            ViewBag.UploadDocumentForm = true;
            ViewBag.RemarkLog = true;
            // The three flags follow the Y, N, R order that the POST handler also uses, so this
            // list is built with the N flag off.
            ViewBag.WFActions = WorkflowAction.GetWFActions(true, false, true);
            ViewBag.AircraftOrSIM = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");
            SPPLApprovalFormViewModel result = GetLicenseSPPLDetailBySnAndId(p_sn, p_id_trx_license);
            result.wf_activity_name = "ACT02";
            // TempData holds the value only until the next request reads it, and the POST handler
            // depends on that copy.
            TempData["approval_data"] = result;
            return View("Approval", result);
        }
        [CustomAuthorize]
        [HttpPost]
        [ValidateAntiForgeryToken]
        [AcceptVerbs(HttpVerbs.Post)]
        public ActionResult ApprovalAct02(SPPLApprovalFormViewModel model)
        {
            // The workflow serial and licence id are not taken from the posted model; they come from
            // the copy stored in TempData by the GET action, so a post without that earlier GET
            // leaves result null, and one after another licence's approval page was opened holds
            // that licence; either goes to the error page.
            SPPLApprovalFormViewModel result = TempData["approval_data"] as SPPLApprovalFormViewModel;
            // Matching the posted licence id against the stored one stops a post for one licence
            // from acting on another licence's workflow serial.
            if (result == null || result.TrxLicenseViewModel.id_trx_license != model.TrxLicenseViewModel.id_trx_license)
            {
                return RedirectToAction("InternalError", "Error");
            }
            // An invalid model skips the workflow call and all writes, and falls through to the
            // redirect to Home with nothing saved.
            if (ModelState.IsValid)
            {
                var btnY = Request.Form["action_Y"] != null;
                var btnN = Request.Form["action_N"] != null;
                var btnR = Request.Form["action_R"] != null;

                // Only the kode of the first returned action is used, and it is null if the list
                // is empty.
                var action = WorkflowAction.GetWFActions(btnY, btnN, btnR).Select(a => a.kode).FirstOrDefault();
                var status = default(String);

                // Status is set only for revise and stays null for Y and N, where it is never
                // used.
                if (btnR)
                {
                    status = WorkflowStatus.REVISED;
                }

                // Any reply other than "1", including this default, skips all database writes.
                String hasil_ws = "0";
                try
                {
                    hasil_ws = ServiceInterface.DoActionWorkflow(action, result.TrxWfViewModel.sn, Session["appCode"] as String);
                }
                catch (Exception)
                {
                    return RedirectToAction("InternalError", "Error");
                }

                if (hasil_ws == "1")
                {
                    using (DbEntities ctx = new DbEntities())
                    {
                        if (btnR)
                        {
                            var lic = ctx.t_trx_license.Where(x => x.id_trx_license == result.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                            // The licence is a tracked entity in ctx, so SaveChanges below writes
                            // this status.
                            lic.id_wf_status = status;
                        }

                        //Document REVISI ulang
                        var i = 0;
                        var uploaded_Document = TrxUploadedDocumentDAL.GetListTrxUploadedDocumentByLicenseId(result.TrxLicenseViewModel.id_trx_license);
                        foreach (var doc in uploaded_Document)
                        {
                            // A stored document with no matching posted entry gets the default
                            // value of is_satisfied and a null remark.
                            var check = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).Select(a => a.is_satisfied).FirstOrDefault();
                            var remark = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).Select(a => a.doc_remark).FirstOrDefault();

                            // The DAL list supplies only ids; the row changed here is the one
                            // loaded into ctx, so SaveChanges writes it.
                            var upload = ctx.t_trx_uploaded_document.Where(x => x.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).FirstOrDefault();
                            upload.is_satisfied = check;
                            upload.updated_by = User.Identity.Name;
                            upload.updated_date = DateTime.Now;

                            // A remark row is added only when a remark was posted, and an empty
                            // string still adds one.
                            if (remark != null)
                            {
                                t_trx_uploaded_document_remarks remarks = new t_trx_uploaded_document_remarks
                                {
                                    id_trx_uploaded_doc_remarks = Guid.NewGuid().ToString().ToUpper(),
                                    id_trx_uploaded_doc = doc.id_trx_uploaded_doc,
                                    doc_remark = remark,
                                    is_active = true,
                                    created_by = User.Identity.Name,
                                    created_date = DateTime.Now
                                };
                                ctx.t_trx_uploaded_document_remarks.Add(remarks);
                            }
                            i++;
                        }

                        // Each successful post adds one note, linked to the workflow item through
                        // wf_sn.
                        t_trx_license_notes notes = new t_trx_license_notes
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
                        };
                        ctx.t_trx_license_notes.Add(notes);                        

                        try
                        {
                            // The workflow action has already run by this point, so a failed save
                            // leaves the workflow moved on without these rows.
                            var rowAffected = ctx.SaveChanges();
                            if (btnR)
                            {
                                // The email goes out only after the save has succeeded.
                                SendEmailRevise(model);
                            }
                        }
                        catch (Exception)
                        {
                            // Rethrowing lets the exception propagate, so no redirect happens.
                            throw;
                        }
                    }
                }
            }

            return RedirectToAction("Index", "Home");
        }

    }
}
