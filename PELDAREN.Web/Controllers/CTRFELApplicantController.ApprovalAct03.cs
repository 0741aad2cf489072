/*
 * Handles the approval step (activity ACT03) of a CTR FEL license application. The GET action
 * fills ViewBag flags and dropdowns, loads the license detail and renders the shared Approval
 * view. The POST action works out which submit button was pressed and runs that workflow action
 * through ServiceInterface. Only when the service returns "1" does it write to the database: it
 * sets the license status, stores each uploaded document's satisfied flag and any remark, and adds
 * a license note. All of these writes are committed by a single SaveChanges call.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using PELDAREN.DAL;
using PELDAREN.Helpers;
using PELDAREN.Models;
using PELDAREN.Services;
using PELDAREN.ViewModels;
using Microsoft.Owin.Security;

namespace PELDAREN.Web.Controllers
{
    public partial class CTRFELApplicantController : Controller
    {
        public ActionResult ApprovalAct03(string p_sn, string p_id_trx_license)
        {
            // These flags are read by the shared Approval view to decide which panels to show for
            // this step.
            ViewBag.Logs = true;
            ViewBag.documentUploadStatus = false;
            ViewBag.UploadDocumentForm = true;
            ViewBag.documentUploadNote = false;
            ViewBag.RemarkLog = false;
            
            List<WorkflowAction> WfActions;

            WfActions = WorkflowAction.GetWFActions(true, true, false);
            // Only the first action returned is renamed, so its button label reads "Approved" on
            // this screen.
            WfActions[0].name = "Approved";
            ViewBag.WFActions = WfActions;

            ViewBag.AircraftOrSIM = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");
            ViewBag.ratingdrop = new SelectList(MstLicAircraftTypeRattingDAL.GetMasterAircraftRatingList(), "id_mst_aircraft_type", "aircraft_type");

            var model = GetLicenseCTRFELDetailBySnAndId(p_sn, p_id_trx_license);
            
            model.wf_activity_name = "ACT03"; //APPROVE
            return View("Approval", model);
        }

        [HttpPost]
        [AcceptVerbs(HttpVerbs.Post)]
        [ValidateAntiForgeryToken]
        public ActionResult ApprovalAct03(CTRFELApprovalViewModel model)
        {
            // An invalid model skips the workflow call and every database write, but still falls
            // through to the redirect to Home.
            if (ModelState.IsValid)
            {
                // The browser posts only the name of the submit button that was clicked, so at
                // most one of these keys is normally present.
                bool is_Y = (Request.Form["action_Y"] != null) ? true : false;
                bool is_N = (Request.Form["action_N"] != null) ? true : false;
                bool is_R = (Request.Form["action_R"] != null) ? true : false;
                // The workflow code is taken from the first action in the list built from these
                // flags, and it is passed to the workflow service below.
                string actionWF = WorkflowAction.GetWFActions(is_Y, is_N, is_R).Select(a => a.kode).FirstOrDefault();

                // For action_R no branch below sets a status, so statusDoc stays null and the
                // license row is left unchanged.
                string statusDoc = null;

                if (is_Y)
                {
                    statusDoc = WorkflowStatus.PRINT;
                }

                // If both keys were posted, this later assignment wins and the status becomes
                // REJECTED.
                if (is_N)
                {
                    statusDoc = WorkflowStatus.REJECTED;
                }

                // Any value other than "1" from the service means no database changes are made.
                string sukses = "0";
                
                try
                {
                    // A failure in the workflow service redirects to the error page before any
                    // local database change is made.
                    sukses = ServiceInterface.DoActionWorkflow(actionWF, model.TrxWfViewModel.sn, Session["appCode"] as string);
                }
                catch (Exception)
                {
                    return RedirectToAction("InternalError", "Error");
                }


                int inc = 0;
                

                if (sukses == "1")
                {
                    //update license
                    using (var dbx = new DbEntities())
                    {
                        // The N and Y branches load the same row and differ only in the status
                        // value set in statusDoc above.
                        if (is_N)
                        {
                            var up_license_data = from x in dbx.t_trx_license
                                                  where x.id_trx_license == model.TrxLicenseViewModel.id_trx_license
                                                  select x;

                            t_trx_license tp_license = up_license_data.FirstOrDefault();
                            tp_license.id_wf_status = statusDoc;                           
                        }

                        if (is_Y)
                        {
                            var up_license_data = from x in dbx.t_trx_license
                                                  where x.id_trx_license == model.TrxLicenseViewModel.id_trx_license
                                                  select x;

                            t_trx_license tp_license = up_license_data.FirstOrDefault();
                            tp_license.id_wf_status = statusDoc;
                        }

                        // The database list decides which documents are updated; the posted rows
                        // only supply values for them.
                        List<TrxUploadedDocumentViewModel> uploadedDocs = TrxUploadedDocumentDAL.GetListTrxUploadedDocumentByLicenseId(model.TrxLicenseViewModel.id_trx_license);

                        foreach (TrxUploadedDocumentViewModel doc in uploadedDocs)
                        {
                            // If no posted row matches this document, FirstOrDefault yields the
                            // default value of the field's type, and that value is stored.
                            var is_satisfied = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).Select(a => a.is_satisfied).FirstOrDefault();
                            var upd_doc_remark = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).Select(a => a.doc_remark).FirstOrDefault();

                            //update document has been satisfied
                            var up_doc_data = from x in dbx.t_trx_uploaded_document
                                              where x.id_trx_uploaded_doc == doc.id_trx_uploaded_doc
                                              select x;

                            t_trx_uploaded_document tp_doc = up_doc_data.FirstOrDefault();

                            tp_doc.is_satisfied = is_satisfied;

                            tp_doc.updated_by = User.Identity.Name;
                            tp_doc.updated_date = DateTime.Now;

                            //insert document remark
                            if (upd_doc_remark != null)
                            {
                                dbx.t_trx_uploaded_document_remarks.Add(new t_trx_uploaded_document_remarks()
                                {
                                    id_trx_uploaded_doc_remarks = Guid.NewGuid().ToString().ToUpper(),
                                    id_trx_uploaded_doc = doc.id_trx_uploaded_doc,
                                    doc_remark = upd_doc_remark,
                                    is_active = true,
                                    created_by = User.Identity.Name,
                                    created_date = DateTime.Now
                                });
                            }

                            
                            inc++;
                        }


                        //insert note license 
                        #region tab lisensi

                        dbx.t_trx_license_notes.Add(new t_trx_license_notes()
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
                        #endregion

                        try
                        {
                            // The license status, document updates, remarks and note are all saved
                            // together here, so a failure saves none of them.
                            dbx.SaveChanges();
                        }
                        catch (Exception)
                        {
                            return RedirectToAction("InternalError", "Error");
                        }

                    }
                    

                }
            }
            ViewBag.ratingdrop = new SelectList(MstLicAircraftTypeRattingDAL.GetMasterAircraftRatingList(), "id_mst_aircraft_type", "aircraft_type");
            // Every path that does not hit an error page ends here, including an invalid model and
            // a workflow call that did not succeed.
            return RedirectToAction("Index", "Home");
        }
    }
}
