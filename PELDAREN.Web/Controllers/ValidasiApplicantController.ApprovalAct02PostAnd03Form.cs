using System;
using System.Linq;
using System.Web.Mvc;
using PELDAREN.Models;
using PELDAREN.ViewModels;
using PELDAREN.DAL;
using System.Data.Entity;
using PELDAREN.Helpers;
using PELDAREN.Services;
using System.Data;

namespace PELDAREN.Web.Controllers
{
    public partial class ValidasiApplicantController : Controller
    {
        [CustomAuthorize]
        [HttpPost]
        [AcceptVerbs(HttpVerbs.Post)]
        [ValidateAntiForgeryToken]
        public ActionResult ApprovalAct02(ValidasiApprovalFormViewModel model)
        {
            // The form data comes from TempData written by the GET step, so it is read once here;
            // if TempData is empty, or holds another licence (an approval page opened later in the
            // same session), the post goes to the error page.
            ValidasiApprovalFormViewModel result = TempData["approval_data"] as ValidasiApprovalFormViewModel;
            if (result == null || result.TrxLicenseViewModel.id_trx_license != model.TrxLicenseViewModel.id_trx_license)
            {
                return RedirectToAction("InternalError", "Error");
            }
            if (ModelState.IsValid)
            {
                // get wf action
                var isApprove = Request.Form["action_Y"] != null ? true : false;
                var isReject = Request.Form["action_N"] != null ? true : false;
                var isRevised = Request.Form["action_R"] != null ? true : false;
                // Only the first action code is used, so if more than one button value is posted,
                // the order of GetWFActions decides which one wins.
                var actionCode = WorkflowAction.GetWFActions(isApprove, isReject, isRevised).Select(a => a.kode).FirstOrDefault();
                string actionStatus = null;

                if (isRevised) { actionStatus = WorkflowStatus.REVISED; }

                // doing transition action
                string actionResult = "0";
                try
                {
                    // Only the reply "1" counts as a completed transition; any other reply skips
                    // every database update and still redirects home.
                    actionResult = ServiceInterface.DoActionWorkflow(actionCode, result.TrxWfViewModel.sn, Session["appCode"] as string);
                }
                catch (Exception) { return RedirectToAction("InternalError", "Error"); }

                // if success transition
                if (actionResult == "1")
                {
                    // do updating WF Status
                    DbEntities db = new DbEntities();

                    // The workflow transition has already happened at this point, so a failure to
                    // save below sends the user to the error page and the workflow and database can
                    // end up out of step.
                    try
                    {
                        // Only a revision writes the licence status here; approve and reject leave
                        // id_wf_status as it is.
                        if (isRevised)
                        {
                            var license = db.t_trx_license.Where(x => x.id_trx_license == result.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                            license.id_wf_status = actionStatus;
                        }

                        // do update each doc's is_satisfied
                        int idx = 0;
                        var docs = TrxUploadedDocumentDAL.GetListTrxUploadedDocumentByLicenseId(result.TrxLicenseViewModel.id_trx_license);
                        foreach (var doc in docs)
                        {
                            // Posted rows are matched to stored documents by the pair
                            // (id_trx_uploaded_doc, id_doc_category). A document with no posted row
                            // gets the default is_satisfied value and no remark.
                            var satisfied = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc && a.id_doc_category == doc.id_doc_category).Select(a => a.is_satisfied).FirstOrDefault();
                            var remark = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc && a.id_doc_category == doc.id_doc_category).Select(a => a.doc_remark).FirstOrDefault();

                            var data = db.t_trx_uploaded_document.Where(x => x.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).FirstOrDefault();
                            data.is_satisfied = satisfied;
                            data.updated_by = User.Identity.Name;
                            data.updated_date = DateTime.Now;

                            // A new remark row is added on every submission with a remark, so
                            // earlier remarks are kept rather than overwritten.
                            if (remark != null)
                            {
                                // save notes of remarks
                                db.t_trx_uploaded_document_remarks.Add(new t_trx_uploaded_document_remarks
                                {
                                    id_trx_uploaded_doc_remarks = System.Guid.NewGuid().ToString().ToUpper(),
                                    id_trx_uploaded_doc = doc.id_trx_uploaded_doc,
                                    doc_remark = remark,
                                    is_active = true,
                                    created_by = User.Identity.Name,
                                    created_date = DateTime.Now
                                });
                            }

                            idx++;
                        }

                        // save notes and update WF Status
                        db.t_trx_license_notes.Add(new t_trx_license_notes
                        {
                            id_trx_lic_notes = System.Guid.NewGuid().ToString().ToUpper(),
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

                        // save changement...
                        try { db.SaveChanges(); if(isRevised) SendEmailRevise(model); }
                        catch (Exception) { return RedirectToAction("InternalError", "Error"); }
                    }
                    finally
                    {
                        if (db != null) db.Dispose();
                    }
                }
            }

            // get list of aircraft rating
            ViewBag.ratingdrop = new SelectList(MstLicAircraftTypeRattingDAL.GetMasterAircraftRatingList(), "id_mst_aircraft_type", "aircraft_type");

            // Every path ends with this redirect, so the ViewBag list set just above never reaches
            // a view.
            return RedirectToAction("Index", "Home");
        }

        /// <summary>
        /// Prepares the approval form for step ACT03 and stores the loaded model in TempData for
        /// the POST that follows.
        /// </summary>
        public ActionResult ApprovalAct03(string p_sn, string p_id_trx_license)
        {
            // add type
            ViewBag.Logs = true;

            // get data
            ValidasiApprovalFormViewModel result = GetLicenseValidasiDetailBySnAndId(p_sn, p_id_trx_license);

            // data for drop down

            // combobox type validation
            ViewBag.TypeValidation = MstLookupDAL.GetTypeValidation();
            // combobox licence type
            ViewBag.LicenseType = new SelectList(MstLookupDAL.GetLicenseTypeList().Where(a => a.id_lookup == "LC02" || a.id_lookup == "LC04" || a.id_lookup== "LC06"), "id_lookup", "lookup_value");
            // combobox position
            ViewBag.Position = new SelectList(MstLookupDAL.GetLookupListByGroup("position"), "id_lookup", "lookup_value");
            // combobox aircraft rating
            ViewBag.type_ratting = new SelectList(MstLicAircraftTypeRattingDAL.GetMasterAircraftRatingList(), "id_mst_aircraft_type", "aircraft_type");
            // column of list doc
            ViewBag.documentUploadStatus = false;
            // is edit
            ViewBag.UploadDocumentForm = true;

            // list action
            var listAction = WorkflowAction.GetWFActions(true, true, false);
            // This assumes the approve action is first in the list and renames it for display
            // only; its code is not changed.
            listAction[0].name = "Approved";
            ViewBag.WFActions = listAction;
            // can add note
            ViewBag.documentUploadNote = false;

            // show workflow log
            ViewBag.RemarkLog = false;
            // The view is shared with other approval steps, so this marks the form as the ACT03
            // step and travels with the model stored in TempData below.
            result.wf_activity_name = "ACT03";

            // update data to session
            TempData["approval_data"] = result;

            // return data
            return View("Approval", result);
        }
    }
}
