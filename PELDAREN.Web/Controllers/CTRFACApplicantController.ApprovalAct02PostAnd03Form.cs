/*
 * Handles two steps of a license approval workflow: the POST that records a reviewer's decision
 * for one step, and the GET that builds the approval form for the ACT03 step. The POST works out
 * which submit button was pressed and advances the workflow item through ServiceInterface. Only
 * when that call returns "1" does it write document checks, remarks and a note to the database,
 * and then send an email if the decision was a revision. The GET sets ViewBag flags and dropdown
 * lists, loads the license detail and renders the shared Approval view.
 */
using PELDAREN.Helpers;
using PELDAREN.Models;
using PELDAREN.Services;
using PELDAREN.ViewModels;
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace PELDAREN.Web.Controllers
{
    public partial class CTRFACApplicantController : Controller
    {
        [HttpPost]
        [ValidateAntiForgeryToken]
        [AcceptVerbs(HttpVerbs.Post)]
        public ActionResult ApprovalAct02(CTRFACApprovalViewModel model)
        {
            if (ModelState.IsValid)
            {
                // Each flag is true only when a form field with that name was posted, so pressing
                // the action_R button gives false, false, true.
                var actionY = (Request.Form["action_Y"] == null) ? false : true;
                var actionN = (Request.Form["action_N"] == null) ? false : true;
                var actionR = (Request.Form["action_R"] == null) ? false : true;

                // Takes the code of the first action that GetWFActions returns for these flags.
                var actionCode = WorkflowAction.GetWFActions(actionY, actionN, actionR).Select(a => a.kode).FirstOrDefault();
                string statusCode = null;

                // Only a revision sets a status, so approve or reject leaves statusCode null and
                // the license status unchanged.
                if (actionR)
                {
                    statusCode = WorkflowStatus.REVISED;
                }

                var result = "0";

                try
                {
                    result = ServiceInterface.DoActionWorkflow(actionCode, model.TrxWfViewModel.sn, Session["appCode"] as string);
                }
                catch (Exception)
                {
                    // An exception from the workflow call sends the user to the error page before
                    // any database change is made.
                    return RedirectToAction("InternalError", "Error");
                }

                // Database writes happen only when the workflow call returns "1". Any other result
                // skips them and falls through to the Home redirect with no message.
                if (result == "1")
                {
                    var db = new DbEntities();
                    try
                    {
                        if(actionR)
                        {

                            // The context tracks this change, and it is committed with the other
                            // changes by the single SaveChanges below.
                            var lic = db.t_trx_license.Where(x => x.id_trx_license == model.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                            lic.id_wf_status = statusCode;
                        }

                        int i = 0;
                        var uploadedDocument = DAL.TrxUploadedDocumentDAL.GetListTrxUploadedDocumentByLicenseId(model.TrxLicenseViewModel.id_trx_license);
                        foreach (var doc in uploadedDocument)
                        {
                            // Each stored document is matched to its posted row by id. A document
                            // with no posted row gets the default is_satisfied value and no
                            // remark.
                            var l = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).Select(a => a.is_satisfied).FirstOrDefault();
                            var k = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).Select(a => a.doc_remark).FirstOrDefault();

                            var temp = db.t_trx_uploaded_document.Where(x => x.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).FirstOrDefault();

                            temp.is_satisfied = l;
                            temp.updated_by = User.Identity.Name;
                            temp.updated_date = DateTime.Now;

                            // A remark row is added only when a remark was posted, and it is
                            // appended alongside any earlier remarks rather than replacing them.
                            if (k != null)
                            {
                                db.t_trx_uploaded_document_remarks.Add(new t_trx_uploaded_document_remarks {
                                    id_trx_uploaded_doc_remarks = Guid.NewGuid().ToString().ToUpper(),
                                    id_trx_uploaded_doc = doc.id_trx_uploaded_doc,
                                    doc_remark = k,
                                    is_active = true,
                                    created_by = User.Identity.Name,
                                    created_date = DateTime.Now
                                });
                            }

                            i++;
                        }
                        
                        // One note is added for each successful submission, keyed by the workflow
                        // serial number, whether or not Notes has text.
                        db.t_trx_license_notes.Add(new t_trx_license_notes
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
                        
                        try
                        {
                            // All tracked changes commit together. The revise email is sent only
                            // after the save succeeds, and if the email call throws, the user sees
                            // the error page even though the data is saved.
                            db.SaveChanges();

                            if(actionR)
                            {
                                SendEmailRevise(model);
                            }
                        }
                        catch (Exception)
                        {
                            return RedirectToAction("InternalError", "Error");
                        }
                    }
                    finally
                    {
                        // Disposes the context on every path, including the error redirects inside
                        // the try.
                        if (db != null) db.Dispose();
                    }
                }
            }
            
            ViewBag.ratingdrop = new SelectList(DAL.MstLicAircraftTypeRattingDAL.GetMasterAircraftRatingList(), "id_mst_aircraft_type", "aircraft_type");
            // Reached after a successful submission and also when the model fails validation.
            return RedirectToAction("Index", "Home");
        }
        
        public ActionResult ApprovalAct03(string p_sn, string p_id_trx_license)
        {
            ViewBag.Logs = true;
            ViewBag.documentUploadStatus = false;
            ViewBag.UploadDocumentForm = true;
            ViewBag.documentUploadNote = false;
            ViewBag.RemarkLog = false;
            // Requests only the approve and reject actions, with no revise option. The first entry
            // is then relabeled "Approved", which needs the list to have at least one item.
            var actionforlist = WorkflowAction.GetWFActions(true, true, false);

            actionforlist[0].name = "Approved";
            ViewBag.WFActions = actionforlist;
            ViewBag.AircraftOrSIM = new SelectList(DAL.MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");
            ViewBag.ratingdrop = new SelectList(DAL.MstLicAircraftTypeRattingDAL.GetMasterAircraftRatingList(), "id_mst_aircraft_type", "aircraft_type");
            var model = GetLicenseCTRFACDetailBySnAndId(p_sn, p_id_trx_license);
            // Tags the loaded model with the ACT03 activity before rendering the shared Approval
            // view.
            model.wf_activity_name = "ACT03";
            
            return View("Approval", model);
        }
    }
}
