/*
 * Handles the approval POST for a license workflow step and renders the revise form. ApprovalAct07
 * works out which submit button was pressed, sends the matching workflow action code to the
 * workflow service, and writes to the database only if that service returns "1". Those writes are
 * the license status, each uploaded document's satisfaction flag and remark, and a license note,
 * all saved in one SaveChanges call. Revise loads the license detail by workflow serial number and
 * license id, fills dropdowns and the upload size limit into ViewBag, keeps the model in TempData
 * and renders the Revise view.
 */
using PELDAREN.DAL;
using PELDAREN.Helpers;
using PELDAREN.Models;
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

        [AcceptVerbs(HttpVerbs.Post)]
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult ApprovalAct07(CTRFELApprovalViewModel model)
        {
            if (ModelState.IsValid)
            {
                // A browser posts only the name of the submit button that was clicked, so checking
                // which name is present tells the three buttons apart.
                bool actionY = Request.Form["action_Y"] != null;
                bool actionN = Request.Form["action_N"] != null;
                bool actionR = Request.Form["action_R"] != null;

                // FirstOrDefault returns null when GetWFActions yields no entry for the pressed
                // button.
                string action07 = WorkflowAction.GetWFActions(actionY, actionN, actionR).Select(a => a.kode).FirstOrDefault();

                // Only action_Y and action_N pick a status, so for action_R the null value is what
                // gets written to id_wf_status.
                string status = null;
                if (actionY)
                {
                    status = WorkflowStatus.PRINT;
                }
                else if (actionN)
                {
                    status = WorkflowStatus.REJECTED;
                }

                // Any service result other than "1", including this default, skips all database
                // writes.
                string isSuccess = "0";
                try
                {
                    isSuccess = PELDAREN.Services.ServiceInterface.DoActionWorkflow(action07, model.TrxWfViewModel.sn, Session["appCode"] as string);
                }
                catch (Exception ex)
                {
                    // A failure in the workflow service ends the request here, before the database
                    // context is created.
                    return RedirectToAction("InternalError", "Error");
                }

                // The workflow step has already been executed by this point, so a later
                // SaveChanges failure leaves the database changes unsaved.
                if (isSuccess == "1")
                {
                    DbEntities db = new DbEntities();
                    try
                    {
                        t_trx_license trxLic = db.t_trx_license.Where(x => x.id_trx_license == model.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                        trxLic.id_wf_status = status;
                        if (actionY) //print date
                        {
                            // The issue date is stamped only when the license moves to PRINT.
                            trxLic.lic_issued_date = DateTime.Now;
                        }

                        int total_uploaded = 0;

                        List<TrxUploadedDocumentViewModel> listTrxUploadedDoc = TrxUploadedDocumentDAL.GetListTrxUploadedDocumentByLicenseId(model.TrxLicenseViewModel.id_trx_license);
                        foreach (TrxUploadedDocumentViewModel doc in listTrxUploadedDoc)
                        {
                            // Posted rows are matched by document id; a document with no posted
                            // row gets is_satisfied null and docRemark null, so no remark row is
                            // added.
                            bool? isSatisfied = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).Select(a => a.is_satisfied).FirstOrDefault();
                            string docRemark = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).Select(a => a.doc_remark).FirstOrDefault();

                            t_trx_uploaded_document trxUploadDoc = db.t_trx_uploaded_document.Where(x => x.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).FirstOrDefault();
                            trxUploadDoc.is_satisfied = isSatisfied;
                            trxUploadDoc.updated_by = User.Identity.Name;
                            trxUploadDoc.updated_date = DateTime.Now;

                            if (docRemark != null)
                            {
                                // The new remark row's key is an upper-cased GUID string.
                                string id = Guid.NewGuid().ToString().ToUpper();
                                db.t_trx_uploaded_document_remarks.Add(new t_trx_uploaded_document_remarks()
                                {
                                    id_trx_uploaded_doc_remarks = id,
                                    id_trx_uploaded_doc = doc.id_trx_uploaded_doc,
                                    doc_remark = docRemark,
                                    is_active = true,
                                    created_by = User.Identity.Name,
                                    created_date = DateTime.Now
                                });
                            }
                            total_uploaded++;
                        }

                        //insert notes
                        db.t_trx_license_notes.Add(new t_trx_license_notes()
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
                            // One SaveChanges commits the license status, document flags, remarks
                            // and note together.
                            db.SaveChanges();
                        }
                        catch (Exception ex)
                        {
                            return RedirectToAction("InternalError", "Error");
                        }
                    }
                    finally
                    {
                        // Runs on every exit from the try block, including the redirect after a
                        // failed save.
                        if (db != null)
                            db.Dispose();
                    }
                }
            }

            ViewBag.ratingdrop = new SelectList(MstLicAircraftTypeRattingDAL.GetMasterAircraftRatingList(), "id_mst_aircraft_type", "aircraft_type");
            // An invalid ModelState and every successful or unsuccessful service result end here
            // with no error shown.
            return RedirectToAction("Index", "Home");
        }

        [CustomAuthorize]
        public ActionResult Revise(String p_sn, String p_id_trx_license)
        {
            CTRFELApprovalViewModel viewModel = GetLicenseCTRFELDetailBySnAndId(p_sn, p_id_trx_license);

            ViewBag.ratingdrop = new SelectList(MstLicAircraftTypeRattingDAL.GetMasterAircraftRatingList(), "id_mst_aircraft_type", "aircraft_type");
            ViewBag.airsimtypedrop = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");
            // The activity name is set to "ACTR" whatever the loaded detail held.
            viewModel.wf_activity_name = "ACTR";
            // The upload size limit comes from the parameter row with id MAX_FILE_UPLOAD_SIZE.
            ViewBag.DocUploadFileSize = MstParameterDAL.GetDataById("MAX_FILE_UPLOAD_SIZE").param_value;

            // TempData carries the loaded model into the next request.
            TempData["revise_data"] = viewModel;

            return View("Revise", viewModel);
        }

    }
}
