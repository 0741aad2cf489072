/*
 * Handles the ACT03 approval step for a CTRFOO license application. The GET action loads the
 * license detail by serial number and id, fills dropdown and workflow-button data in ViewBag, and
 * renders the shared Approval view. The POST action reads which action button was submitted and
 * sends the matching workflow code to the workflow service. Only when that service returns "1"
 * does it update the license status, each uploaded document's satisfaction flag and remarks, and
 * add an approval note, all saved through one DbEntities context.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using PELDAREN.Web;
using PELDAREN.Models;
using PELDAREN.Helpers;
using PELDAREN.ViewModels;
using PELDAREN.Services;
using PELDAREN.DAL;
using System.Data.Entity.Validation;
using Newtonsoft.Json;
using System.Security.Cryptography;

namespace PELDAREN.Web.Controllers
{
    public partial class CTRFOOApplicantController : Controller
    {
        #region ZenreFen FG162311a
        // GET: CTRFOOLicense
        public ActionResult ApprovalAct03(string p_sn, string p_id_trx_license)
        {
            ViewBag.RemarkLog = new List<WorkflowLogViewModel>();
            ViewBag.documentUploadStatus = false;
            ViewBag.UploadDocumentForm = true;
            ViewBag.documentUploadNote = null;
            ViewBag.RemarkLog = null;

            // The first two entries are relabelled, so the list returned for these flags must hold
            // at least two actions.
            List<WorkflowAction> actions = WorkflowAction.GetWFActions(true, true, false);
            actions[0].name = "Approved";
            actions[1].name = "Reject";
            ViewBag.WFActions = actions;

            // Dropdown sources for the view: lookups use id_lookup as value and lookup_value as
            // text, and aircraft ratings use id_mst_aircraft_type and aircraft_type.
            ViewBag.AircraftOrSIM = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");

            ViewBag.ratingdrop = new SelectList(MstLicAircraftTypeRattingDAL.GetMasterAircraftRatingList(), "id_mst_aircraft_type", "aircraft_type");

            // The loaded detail is tagged with activity ACT03 before the shared Approval view
            // renders it.
            CTRFOOApprovalViewModel model = GetLicenseCTRFOODetailBySnAndId(p_sn, p_id_trx_license);
            model.wf_activity_name = "ACT03";
            return View("Approval", model);
        }

        [HttpPost]
        [AcceptVerbs(HttpVerbs.Post)]
        [ValidateAntiForgeryToken]
        public ActionResult ApprovalAct03(CTRFOOApprovalViewModel model)
        {
            // If validation fails, nothing is written and the final redirect still sends the user
            // to the home page.
            if (ModelState.IsValid)
            {
                // Each flag is true only when the posted form carries a field of that name, which
                // is how the pressed submit button is detected.
                bool actionY = Request.Form["action_Y"] != null ? true : false;
                bool actionN = Request.Form["action_N"] != null ? true : false;
                bool actionR = Request.Form["action_R"] != null ? true : false;

                //Change Status TRX_License
                var wfAction = WorkflowAction.GetWFActions(actionY, actionN, actionR).Select(a => a.kode).FirstOrDefault();
                // Y maps to PRINT and N to REJECTED. If both flags were posted, REJECTED wins
                // because it is assigned last. With only R, the status stays null.
                string idWfStatus = null;

                if (actionY)
                {
                    idWfStatus = WorkflowStatus.PRINT;
                }

                if (actionN)
                {
                    idWfStatus = WorkflowStatus.REJECTED;
                }

                // result starts at "0", so only an explicit "1" from the workflow service leads to
                // the database updates. Any exception from the call redirects to the error page
                // instead.
                string result = "0";
                try
                {
                    result = ServiceInterface.DoActionWorkflow(wfAction, model.TrxWfViewModel.sn, Session["appCode"] as string);
                }
                catch(Exception)
                {
                    return RedirectToAction("InternalError", "Error");
                }

                if (result == "1")
                {
                    //save approval note
                    using (DbEntities db = new DbEntities())
                    {
                        // The license row's status changes only for the N and Y actions. An R
                        // action leaves the stored status as it was.
                        if (actionN)
                        {
                            t_trx_license license = db.t_trx_license.Where(x => x.id_trx_license == model.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                            license.id_wf_status = idWfStatus;
                        }

                        if (actionY)
                        {
                            t_trx_license license = db.t_trx_license.Where(x => x.id_trx_license == model.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                            license.id_wf_status = idWfStatus;
                        }

                        int idx = 0;
                        List<TrxUploadedDocumentViewModel> uploadedDoc = TrxUploadedDocumentDAL.GetListTrxUploadedDocumentByLicenseId(
                            model.TrxLicenseViewModel.id_trx_license);
                        // For each uploaded document stored for the license, the posted entry with
                        // the same id supplies is_satisfied and doc_remark. If no posted entry
                        // matches, both take their type defaults.
                        foreach (var doc in uploadedDoc)
                        {
                            var isSatisfied = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).Select(a => a.is_satisfied).FirstOrDefault();
                            var remark = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).Select(a => a.doc_remark).FirstOrDefault();
                            // The row is fetched from the same context, so these edits are tracked
                            // and written by the single SaveChanges below.
                            var updatedDoc = db.t_trx_uploaded_document.Where(x => x.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).FirstOrDefault();
                            updatedDoc.is_satisfied = isSatisfied;
                            updatedDoc.updated_by = User.Identity.Name;
                            updatedDoc.updated_date = DateTime.Now;

                            // A remark row is added only when a remark was posted. It uses an
                            // upper-case GUID string as its key.
                            if (remark != null)
                            {
                                db.t_trx_uploaded_document_remarks.Add(new t_trx_uploaded_document_remarks
                                {
                                    id_trx_uploaded_doc_remarks = Guid.NewGuid().ToString().ToUpper(),
                                    id_trx_uploaded_doc = doc.id_trx_uploaded_doc,
                                    doc_remark = remark,
                                    is_active = true,
                                    created_by = User.Identity.Name,
                                    created_date = DateTime.Now
                                });
                            }
                            idx++;
                        }

                        // One note row per submission links model.Notes to the license and the
                        // workflow serial number.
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
                            // The status, document, remark and note changes are all committed in
                            // this one call. If it throws, the user is sent to the error page.
                            db.SaveChanges();
                        }
                        catch(Exception)
                        {
                            return RedirectToAction("InternalError", "Error");
                        }
                    }
                }
            }

            ViewBag.ratingdrop = new SelectList(MstLicAircraftTypeRattingDAL.GetMasterAircraftRatingList(), "id_mst_aircraft_type", "aircraft_type");

            // Reached after a successful save, after a workflow result other than "1", or after
            // invalid input.
            return RedirectToAction("Index", "Home");
        }
        #endregion ZenreFen FG162311a
    }
}
