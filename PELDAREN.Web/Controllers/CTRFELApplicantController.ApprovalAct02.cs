/*
 * Runs the ACT02 approval step for a CTRFEL license application. The GET action fills ViewBag with
 * the flags and dropdowns used by the shared "Approval" view, loads the license detail by workflow
 * serial number and license id, and tags the model with activity ACT02. The POST action works out
 * which submit button was pressed and advances the workflow through ServiceInterface. Only when
 * that call returns "1" does it write the per-document verdicts, the remarks, an optional revised
 * status and a license note through one DbEntities context, saved in a single SaveChanges. A
 * revision also sends an email, and every run that doesn't throw ends at Home/Index.
 */
using PELDAREN.DAL;
using PELDAREN.Helpers;
using PELDAREN.Models;
using PELDAREN.Services;
using PELDAREN.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace PELDAREN.Web.Controllers
{
    public partial class CTRFELApplicantController : Controller
    {
        public ActionResult ApprovalAct02(string p_sn, string p_id_trx_license)
        {
            ViewBag.Logs = true;
            ViewBag.UploadDocumentForm = true;
            ViewBag.RemarkLog = true;
            // The three flags passed here line up with the action_Y, action_N and action_R buttons
            // the POST reads. This call sets only the first and third.
            ViewBag.WFActions = WorkflowAction.GetWFActions(true, false, true);
            ViewBag.AircraftOrSIM = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");
            ViewBag.ratingdrop = new SelectList(MstLicAircraftTypeRattingDAL.GetMasterAircraftRatingList(), "id_mst_aircraft_type", "aircraft_type"); 
            
            CTRFELApprovalViewModel model = this.GetLicenseCTRFELDetailBySnAndId(p_sn, p_id_trx_license);
            // This is set after loading, so it replaces any activity name the detail lookup
            // returned.
            model.wf_activity_name = "ACT02";
            return View("Approval", model);
        }

        [ValidateAntiForgeryToken, HttpPost, AcceptVerbs(HttpVerbs.Post)]
        public ActionResult ApprovalAct02(CTRFELApprovalViewModel model)
        {
            if (ModelState.IsValid)
            {
                // A browser posts only the name of the submit button that was clicked, so usually
                // just one of these flags is true.
                bool launch_I = Request.Form["action_Y"] != null;
                bool launch_M = Request.Form["action_N"] != null;
                bool launch_R = Request.Form["action_R"] != null;

                // The same flag-to-action mapping turns the pressed button into its workflow code.
                // If no known button was posted, key ends up null.
                string key = WorkflowAction.GetWFActions(launch_I, launch_M, launch_R).Select(a => a.kode).FirstOrDefault();
                
                string id_wf_status = null;
                if (launch_R) id_wf_status = WorkflowStatus.REVISED;

                // Only "1" counts as success. Any other reply skips every database write and falls
                // through to the Home redirect.
                string result = "0";
                try
                {
                    result = ServiceInterface.DoActionWorkflow(key, model.TrxWfViewModel.sn, Session["appCode"] as string);
                }
                catch (Exception)
                {
                    return RedirectToAction("InternalError", "Error");
                }

                if (result == "1")
                {
                    using (DbEntities db = new DbEntities())
                    {
                        if (launch_R)
                        {
                            // The context tracks this status change, and the shared SaveChanges
                            // below persists it with the rest.
                            t_trx_license trx_license = db.t_trx_license.Where(x => x.id_trx_license == model.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                            trx_license.id_wf_status = id_wf_status;
                        }

                        int index = 0;
                        // The documents are read from the DAL, not from the form. Each one is
                        // matched by id against the posted list, and a document missing from that
                        // list gets is_satisfied set to null.
                        List<TrxUploadedDocumentViewModel> trx_upload_doc_form = TrxUploadedDocumentDAL.GetListTrxUploadedDocumentByLicenseId(model.TrxLicenseViewModel.id_trx_license);
                        foreach (var doc in trx_upload_doc_form)
                        {
                            bool? is_satisfied = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).Select(a => a.is_satisfied).FirstOrDefault();
                            string doc_remark = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).Select(a => a.doc_remark).FirstOrDefault();

                            t_trx_uploaded_document trx_doc = db.t_trx_uploaded_document.Where(x => x.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).FirstOrDefault();
                            trx_doc.is_satisfied = is_satisfied;
                            trx_doc.updated_by = this.User.Identity.Name;
                            trx_doc.updated_date = DateTime.Now;

                            // A null remark adds no remark row, and existing remark rows are never
                            // changed here.
                            if (doc_remark != null)
                            {
                                db.t_trx_uploaded_document_remarks.Add(new t_trx_uploaded_document_remarks()
                                {
                                    id_trx_uploaded_doc_remarks = Guid.NewGuid().ToString().ToUpper(),
                                    id_trx_uploaded_doc = doc.id_trx_uploaded_doc,
                                    doc_remark = doc_remark,
                                    is_active = true,
                                    created_by = this.User.Identity.Name,
                                    created_date = DateTime.Now
                                });
                            }
                            ++index;
                        }

                        // Each successful action adds one note row, even when model.Notes is
                        // empty, linked to both the license and the workflow serial number.
                        db.t_trx_license_notes.Add(new t_trx_license_notes()
                        {
                            id_trx_lic_notes = Guid.NewGuid().ToString().ToUpper(),
                            id_trx_license = model.TrxLicenseViewModel.id_trx_license,
                            wf_sn = model.TrxWfViewModel.sn,
                            notes = model.Notes,
                            is_draft = false,
                            is_active = true,
                            created_by = this.User.Identity.Name,
                            created_date = DateTime.Now,
                            updated_by = this.User.Identity.Name,
                            updated_date = DateTime.Now,
                        });

                        try
                        {
                            // The email is sent only after the save succeeds. An exception from
                            // either step redirects to InternalError, even though the workflow
                            // action has already been performed.
                            db.SaveChanges();
                            if (launch_R)
                            {
                                SendEmailRevise(model);
                            }
                        }
                        catch (Exception)
                        {
                            return RedirectToAction("InternalError", "Error");
                        }
                    }
                }
            }
            ViewBag.ratingdrop = new SelectList(MstLicAircraftTypeRattingDAL.GetMasterAircraftRatingList(), "id_mst_aircraft_type", "aircraft_type"); 
            
            // An invalid ModelState also lands here, with no workflow call or database write.
            return RedirectToAction("Index", "Home");
        }
        
    }
}
