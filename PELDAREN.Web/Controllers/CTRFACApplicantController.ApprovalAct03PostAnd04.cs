/*
 * Handles the posted decisions for two steps of a license approval workflow and the page for the
 * second step. ACT03 lets the reviewer approve, reject or send back for revision; ACT04 records
 * the print step and stores an uploaded file. Each POST first calls the workflow service with an
 * action code and the workflow serial number. Only when that call returns "1" does it write the
 * license status, document review results, a note and any upload through one DbEntities context,
 * saved together. An exception from the service or from SaveChanges redirects to
 * Error/InternalError, and every other path ends at Home/Index.
 */
using PELDAREN.DAL;
using PELDAREN.Helpers;
using PELDAREN.Models;
using PELDAREN.Services;
using PELDAREN.ViewModels;
using Newtonsoft.Json;
using System;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace PELDAREN.Web.Controllers
{
    public partial class CTRFACApplicantController : Controller
    {
        /// <summary>
        /// Reviewer decision for step ACT03; the posted model carries the license id, the workflow
        /// serial number, the notes and one row per reviewed document.
        /// </summary>
        [HttpPost]
        [AcceptVerbs(HttpVerbs.Post)]
        [ValidateAntiForgeryToken]
        public ActionResult ApprovalAct03(CTRFACApprovalViewModel model)
        {
            if (ModelState.IsValid)
            {
                // The pressed button is found by which submit name is present in the form, so only
                // the clicked button's name is posted.
                bool isApprove = (Request.Form["action_Y"] != null);
                bool isReject = (Request.Form["action_N"] != null);
                bool isRevision = (Request.Form["action_R"] != null);
                // The first workflow action code matching the pressed button is what gets sent to
                // the workflow service.
                string selAction = WorkflowAction.GetWFActions(isApprove, isReject, isRevision).Select(a => a.kode).FirstOrDefault();
                // Stays null for a revision, and neither status block below runs then, so the
                // license row keeps its current status.
                string licStatusChangeTo = null;
                if (isApprove)
                {
                    licStatusChangeTo = WorkflowStatus.PRINT;
                }
                if (isReject)
                {
                    licStatusChangeTo = WorkflowStatus.REJECTED;
                }


                // Defaults to "0", so anything other than an explicit "1" from the service skips
                // all database writes.
                string success = "0";
                try
                {
                    // The application code comes from session state and is passed as null if the
                    // session has no "appCode" entry.
                    success = ServiceInterface.DoActionWorkflow(selAction, model.TrxWfViewModel.sn, Session["appCode"] as string);
                }
                catch (Exception ex)
                {
                    return RedirectToAction("InternalError", "Error");
                }

                // Any result other than "1" falls through to the Home redirect with no error
                // shown.
                if (success == "1")
                {
                    using (DbEntities db = new DbEntities())
                    {
                        if (isReject)
                        {
                            var trx = db.t_trx_license.Where(x => x.id_trx_license == model.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                            trx.id_wf_status = licStatusChangeTo;
                        }

                        if (isApprove)
                        {
                            // Approve moves the license to the PRINT status, which ApprovalAct04
                            // then handles.
                            var trx = db.t_trx_license.Where(x => x.id_trx_license == model.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                            trx.id_wf_status = licStatusChangeTo; //change status t_trx_license
                        }

                        var totalDoc = 0;
                        // Documents come from the DAL as view models, so each one is matched to
                        // its posted row by id and loaded again below as an entity this context
                        // can save.
                        var listDoc = TrxUploadedDocumentDAL.GetListTrxUploadedDocumentByLicenseId(model.TrxLicenseViewModel.id_trx_license);
                        foreach (TrxUploadedDocumentViewModel doc in listDoc)
                        {
                            // When no posted row matches a document, valSatisfied is null and the
                            // stored flag is overwritten with null.
                            bool? valSatisfied = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).Select(a => a.is_satisfied).FirstOrDefault();
                            string valRemark = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).Select(a => a.doc_remark).FirstOrDefault();

                            // Every uploaded document of the license is stamped with the current
                            // user and time, whatever the chosen action.
                            var dataDoc = db.t_trx_uploaded_document.Where(x => x.id_trx_uploaded_doc == doc.id_trx_uploaded_doc)
                                .FirstOrDefault();
                            dataDoc.is_satisfied = valSatisfied;
                            dataDoc.updated_by = User.Identity.Name;
                            dataDoc.updated_date = DateTime.Now;

                            // A remark row is added only when a remark was posted; an empty string
                            // is not null, so it still creates a row.
                            if(valRemark != null)
                            {
                                t_trx_uploaded_document_remarks remarksTrx = new t_trx_uploaded_document_remarks();
                                // Key is a new GUID in upper-case string form.
                                remarksTrx.id_trx_uploaded_doc_remarks = Guid.NewGuid().ToString().ToUpper();
                                remarksTrx.id_trx_uploaded_doc = doc.id_trx_uploaded_doc;
                                remarksTrx.doc_remark = valRemark;
                                remarksTrx.is_active = true;
                                remarksTrx.created_by = User.Identity.Name;
                                remarksTrx.created_date = DateTime.Now;
                                db.t_trx_uploaded_document_remarks.Add(remarksTrx);
                            }


                            totalDoc++;
                        }

                        // A note for this workflow serial number is added for every action,
                        // revision included.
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

                        // The workflow service call has already succeeded by this point, so a save
                        // failure goes to the error page without reversing that call.
                        try
                        {
                            db.SaveChanges();
                        }
                        catch (Exception e)
                        {
                            return RedirectToAction("InternalError", "Error");
                        }
                    }
                }
            }

            ViewBag.ratingdrop = new SelectList(MstLicAircraftTypeRattingDAL.GetMasterAircraftRatingList(), "id_mst_aircraft_type", "aircraft_type");
            return RedirectToAction("Index", "Home");
        }

        /// <summary>
        /// Opens step ACT04 for a license: sets the view flags and dropdowns, then loads the
        /// license detail into the shared Approval view.
        /// </summary>
        public ActionResult ApprovalAct04(string p_sn, string p_id_trx_license)
        {
            ViewBag.Logs = true;
            ViewBag.RemarkLog = true;
            ViewBag.GenerateLicense = true;
            // Only the print button is offered at this step.
            ViewBag.WFActions = WorkflowAction.GetButtonPrint();
            ViewBag.AircraftOrSIM = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");
            ViewBag.ratingdrop = new SelectList(MstLicAircraftTypeRattingDAL.GetMasterAircraftRatingList(), "id_mst_aircraft_type", "aircraft_type");

            // The stored procedure runs before the detail is loaded, so the model reflects
            // whatever it changed.
            using (DbEntities db = new DbEntities())
                db.sp_set_active_by_ishistory(p_id_trx_license, true, false);

            CTRFACApprovalViewModel model = GetLicenseCTRFACDetailBySnAndId(p_sn, p_id_trx_license);
            // Tells the shared Approval view which workflow step it is rendering.
            model.wf_activity_name = "ACT04";
            return View("Approval", model);
        }

        /// <summary>
        /// Completes step ACT04: moves the workflow forward, sets the license to SCAN, adds a note
        /// and stores at most one uploaded file.
        /// </summary>
        [ValidateAntiForgeryToken]
        [AcceptVerbs(HttpVerbs.Post)]
        [HttpPost]
        public ActionResult ApprovalAct04(CTRFACApprovalViewModel model)
        {
            if (ModelState.IsValid)
            {
                var licStatus = WorkflowStatus.SCAN;
                string success = "0";
                try
                {
                    // The action is always "Y", whatever button the form sent.
                    success = ServiceInterface.DoActionWorkflow("Y", model.TrxWfViewModel.sn, Session["appCode"] as string);
                }
                catch (Exception ex)
                {
                    return RedirectToAction("InternalError", "Error");
                }
                

                if (success == "1")
                {
                    using (DbEntities db = new DbEntities())
                    {
                        // Unlike ACT03, the status is updated on every successful call because
                        // this step has only one outcome.
                        var trx = db.t_trx_license.Where(x => x.id_trx_license == model.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                        trx.id_wf_status = licStatus; //change status t_trx_license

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

                        var file = "";
                        byte[] file_in_bytes = null;
                        // Iterating Request.Files yields the form field names, which are then used
                        // to fetch each file.
                        foreach (string fileName in Request.Files)
                        {
                            var fileContent = Request.Files[fileName];
                            // Empty or missing file fields are skipped, so a post with no file
                            // saves only the status change and the note.
                            if (fileContent != null && fileContent.ContentLength > 0)
                            {
                                file = fileContent.FileName;
                                using (var binaryReader = new BinaryReader(fileContent.InputStream))
                                {
                                    // Reads exactly ContentLength bytes from the request stream
                                    // into memory.
                                    file_in_bytes = binaryReader.ReadBytes(fileContent.ContentLength);
                                }

                                db.t_trx_license_upload.Add(new t_trx_license_upload
                                {
                                    id_trx_license_upload = Guid.NewGuid(),
                                    id_trx_license = model.TrxLicenseViewModel.id_trx_license,
                                    doc_file_name = file,
                                    doc_file_extension = model.TrxLicenseUploadViewModel.doc_file_extension,
                                    doc_file_data = file_in_bytes,
                                    doc_file_size = model.TrxLicenseUploadViewModel.doc_file_size,
                                    is_active = true,
                                    created_by = User.Identity.Name,
                                    created_date = DateTime.Now,
                                    updated_by = User.Identity.Name,
                                    updated_date = DateTime.Now
                                });
                                // Stops after the first non-empty file, so any further files in
                                // the request are ignored.
                                break;
                            }
                        }
                        try
                        {
                            // The status change, the note and the upload are saved together in one
                            // call.
                            db.SaveChanges();
                        }
                        catch (Exception e)
                        {
                            return RedirectToAction("InternalError", "Error");
                        }
                    }
                }
            }

            ViewBag.ratingdrop = new SelectList(MstLicAircraftTypeRattingDAL.GetMasterAircraftRatingList(), "id_mst_aircraft_type", "aircraft_type");
            return RedirectToAction("Index", "Home");
        }
    }
}
