/*
 * Handles the approval (ACT07) and revision (ACTR) steps of a CTR/FOO license application. The GET
 * approval action loads the license by workflow serial and license id, then renders the shared
 * "Approval" view with action choices and dropdowns. The POST approval action turns the pressed
 * submit button into a workflow action code and sends it to the workflow service. Only when the
 * service returns "1" does it update the license status, record each uploaded document's
 * satisfaction flag and remark, and add a license note, all in one SaveChanges. Revise loads the
 * same license data, stores it in TempData and renders the "Revise" view.
 */
using PELDAREN.DAL;
using PELDAREN.Helpers;
using PELDAREN.Models;
using PELDAREN.ViewModels;
using System;
using System.Collections.Generic;
using System.Data.Entity.Validation;
using System.Drawing.Imaging;
using System.Linq;
using System.Transactions;
using System.Web;
using System.Web.Mvc;
using System.Web.Security;
using PELDAREN.Services;
using System.Data;

using Microsoft.Owin.Security;

namespace PELDAREN.Web.Controllers
{
    public partial class CTRFOOApplicantController : Controller
    {
        #region Approval Act ...
        [CustomAuthorize]
        public ActionResult ApprovalAct07(string p_sn, string p_id_trx_license)
        {
            // These ViewBag entries are cleared so the shared Approval view sees null rather than
            // values left over from another action.
            ViewBag.wf_process_status = null;
            ViewBag.RemarkLog = null;
            ViewBag.DocumentUploadStatus = null;
            ViewBag.DocumentUploadNote = null;

            List<WorkflowAction> wfAction = WorkflowAction.GetWFActions(true, true, false);
            // Only the label of the first returned action is overwritten, so the button shows
            // "Approved"; its code is unchanged.
            wfAction[0].name = "Approved";
            ViewBag.WFActions = wfAction;
            ViewBag.AircraftOrSIM = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");
            ViewBag.ratingdrop = new SelectList(MstLicAircraftTypeRattingDAL.GetMasterAircraftRatingList(), "id_mst_aircraft_type", "aircraft_type");

            var lic = GetLicenseCTRFOODetailBySnAndId(p_sn, p_id_trx_license);
            // The activity name tells the shared Approval view which workflow step it is
            // rendering.
            lic.wf_activity_name = "ACT07";

            return View("Approval", lic);
        }

        [AcceptVerbs(HttpVerbs.Post), HttpPost, ValidateAntiForgeryToken]
        public ActionResult ApprovalAct07(CTRFOOApprovalViewModel model)
        {
            if (ModelState.IsValid)
            {
                // Each decision is a separate submit button, so the key's presence in the form
                // marks the pressed one; its value is ignored.
                bool action_Y = (Request.Form["action_Y"] == null ? false : true);
                bool action_N = (Request.Form["action_N"] == null ? false : true);
                bool action_R = (Request.Form["action_R"] == null ? false : true);

                // The first code returned is used; if no flag is set, the list may be empty and
                // the code becomes null.
                string wfactionCode = WorkflowAction.GetWFActions(action_Y, action_N, action_R).Select(a => a.kode).FirstOrDefault();
                string wf_new_status = null;
                // Approval moves the license to PRINT and rejection to REJECTED; for action_R
                // neither branch runs, so null is written as the status.
                if (action_Y)
                {
                    wf_new_status = WorkflowStatus.PRINT;
                }
                else if (action_N)
                {
                    wf_new_status = WorkflowStatus.REJECTED;
                }

                // Any result other than "1", including this default, skips the database update and
                // goes straight to the Home redirect.
                string retVal = "0";
                try
                {
                    retVal = ServiceInterface.DoActionWorkflow(wfactionCode, model.TrxWfViewModel.sn, Session["appCode"] as string);
                }
                catch (Exception ex)
                {
                    return RedirectToAction("InternalError", "Error");
                }
                if (retVal == "1")
                {
                    using (var context = new DbEntities())
                    {
                        var trx = context.t_trx_license.Where(x => x.id_trx_license == model.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                        trx.id_wf_status = wf_new_status;
                        if (action_Y)
                        {
                            // The issue date is set only on approval, so rejection leaves any
                            // earlier value in place.
                            trx.lic_issued_date = DateTime.Now;
                        }
                        
                        // Document
                        var docViewModels = TrxUploadedDocumentDAL.GetListTrxUploadedDocumentByLicenseId(model.TrxLicenseViewModel.id_trx_license);
                        var nDoc = 0;

                        foreach (var doc in docViewModels)
                        {
                            // The posted entry is matched by uploaded-document id; a document with
                            // no posted entry gets the default flag and a null remark.
                            var is_satisfied = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).Select(a => a.is_satisfied).FirstOrDefault();
                            var doc_remark = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).Select(a => a.doc_remark).FirstOrDefault();
                            var trxDoc = context.t_trx_uploaded_document.Where(x => x.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).FirstOrDefault();
                            trxDoc.is_satisfied = is_satisfied;
                            trxDoc.updated_by = User.Identity.Name;
                            trxDoc.updated_date = DateTime.Now;

                            // A remark row is added only when a remark was posted, keeping earlier
                            // remarks rather than replacing them.
                            if (doc_remark != null)
                            {
                                context.t_trx_uploaded_document_remarks.Add(new t_trx_uploaded_document_remarks
                                {
                                    id_trx_uploaded_doc_remarks = System.Guid.NewGuid().ToString().ToUpper(),
                                    id_trx_uploaded_doc = doc.id_trx_uploaded_doc,
                                    doc_remark = doc_remark,
                                    is_active = true,
                                    created_by = User.Identity.Name,
                                    created_date = DateTime.Now,

                                });
                            }
                            nDoc++;
                        }

                        // add note
                        context.t_trx_license_notes.Add(new t_trx_license_notes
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

                        }); ;

                        try
                        {
                            // All staged changes (status, document flags, remarks and note) are
                            // saved together. Because the workflow action has already run, a
                            // failure here leaves the workflow advanced without these rows.
                            context.SaveChanges();
                        }
                        catch (Exception ex)
                        {
                            return RedirectToAction("InternalError", "Error");
                        }
                    }                    
                }
            }
            ViewBag.ratingdrop = new SelectList(MstLicAircraftTypeRattingDAL.GetMasterAircraftRatingList(), "id_mst_aircraft_type", "aircraft_type");

            return RedirectToAction("Index", "Home");
        }
        #endregion

        #region Revise/Resubmission Aircraft Related License Application ...
        [CustomAuthorize]
        public ActionResult Revise(string p_sn, string p_id_trx_license)
        {
            // The same detail loader as the approval screen supplies both the form data and the
            // remarks shown for revision.
            var remarkData = GetLicenseCTRFOODetailBySnAndId(p_sn, p_id_trx_license);

            ViewBag.ratingdrop = new SelectList(MstLicAircraftTypeRattingDAL.GetMasterAircraftRatingList(), "id_mst_aircraft_type", "aircraft_type");
            ViewBag.airsimtypedrop = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");

            // "ACTR" marks the data as the revise step before it is both rendered and kept in
            // TempData.
            remarkData.wf_activity_name = "ACTR";
            // The upload size limit comes from the parameter table so the view can check file
            // sizes before upload.
            ViewBag.DocUploadFileSize = MstParameterDAL.GetDataById("MAX_FILE_UPLOAD_SIZE").param_value; //size terupdate 

            // TempData keeps this object for the next request only, so a following post can read
            // the data shown here.
            TempData["revise_data"] = remarkData;

            return View("Revise", remarkData);
        }
        #endregion
    }
}
