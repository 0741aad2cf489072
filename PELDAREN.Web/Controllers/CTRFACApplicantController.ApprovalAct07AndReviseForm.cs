/*
 * Handles the ACT07 approval step of a license workflow and opens the revise form. The GET
 * ApprovalAct07 loads license detail through GetLicenseCTRFACDetailBySnAndId, fills ViewBag with
 * dropdowns and action buttons, and renders the shared "Approval" view tagged ACT07. The POST
 * finds which action button was pressed and runs that workflow action through ServiceInterface.
 * Only when that call returns "1" does it update the license status, the per-document satisfied
 * flags and remarks, and add a note, all committed by one SaveChanges. Revise loads the same
 * detail tagged ACTR and also keeps it in TempData.
 */
using PELDAREN.DAL;
using PELDAREN.Helpers;
using PELDAREN.Models;
using PELDAREN.ViewModels;
using PELDAREN.Services;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Web.Security;

namespace PELDAREN.Web.Controllers
{
    public partial class CTRFACApplicantController : Controller
    {
        public ActionResult ApprovalAct07(string p_sn, string p_id_trx_license)
        {
            ViewBag.AppCode = Session["appCode"] as string;
            ViewBag.viewType = false;
            ViewBag.documentUploadStatus = false;
            ViewBag.UploadDocumentForm = "Revised";
            ViewBag.documentUploadNote = false;
            ViewBag.RemarkLog = false;
            // The three flags follow the same order the POST uses for the Y, N and R buttons; the
            // first returned entry is then relabelled "Approved", which requires the list to be
            // non-empty.
            List<WorkflowAction> wfActions = WorkflowAction.GetWFActions(true, true, false);
            wfActions[0].name = "Approved";
            ViewBag.WFActions = wfActions;
            ViewBag.AircraftOrSIM = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");
            ViewBag.ratingdrop = new SelectList(MstLicAircraftTypeRattingDAL.GetMasterAircraftRatingList(), "id_mst_aircraft_type", "aircraft_type");
            CTRFACApprovalViewModel model = GetLicenseCTRFACDetailBySnAndId(p_sn, p_id_trx_license);
            model.wf_activity_name = "ACT07";

            return View("Approval", model);
        }

        [AcceptVerbs(HttpVerbs.Post)]
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult ApprovalAct07(CTRFACApprovalViewModel model)
        {
            if (ModelState.IsValid)
            {
                // A submit button's name is posted only when that button is pressed, so the
                // presence of each key tells which action was chosen.
                bool submitY = Request.Form["action_Y"] != null;
                bool submitN = Request.Form["action_N"] != null;
                bool submitR = Request.Form["action_R"] != null;

                // The action code is the first entry of the list built from the pressed flags; if
                // no known button was pressed, this is null.
                string action = WorkflowAction.GetWFActions(submitY, submitN, submitR).Select(a => a.kode).FirstOrDefault();
                // Y maps to PRINT and N to REJECTED; any other submission leaves statusId null,
                // and that value is written to the license at the status step.
                string statusId = null;
                if (submitY)
                {
                    statusId = WorkflowStatus.PRINT;
                }
                else if (submitN)
                {
                    statusId = WorkflowStatus.REJECTED;
                }

                // Defaults to "0" so local records are only changed after the workflow service
                // reports success.
                string approval = "0";
                try
                {
                    // The workflow step runs before any database write, so an exception here
                    // redirects to the error page with nothing saved.
                    approval = ServiceInterface.DoActionWorkflow(action, model.TrxWfViewModel.sn, Session["appCode"] as string);
                }
                catch (Exception e)
                {
                    return RedirectToAction("InternalError", "Error");
                }

                // Any result other than "1" skips all updates and falls through to the redirect
                // Home.
                if (approval == "1")
                {
                    using (var dc = new DbEntities())
                    {
                        // Fetched through dc so that the status and date changes are tracked and
                        // saved by SaveChanges below.
                        t_trx_license trxLic = dc.t_trx_license.Where(x => x.id_trx_license == model.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                        trxLic.id_wf_status = statusId;
                        if (submitY)
                        {
                            // The issue date is stamped only on approval, not on rejection.
                            trxLic.lic_issued_date = DateTime.Now;
                        }

                        int count = 0;
                        // These rows come from the DAL, outside dc, so each one is fetched again
                        // from dc before editing.
                        List<TrxUploadedDocumentViewModel> listTrxUploadDoc = TrxUploadedDocumentDAL.GetListTrxUploadedDocumentByLicenseId(model.TrxLicenseViewModel.id_trx_license);
                        foreach (TrxUploadedDocumentViewModel doc in listTrxUploadDoc)
                        {
                            // The posted entry is matched by document id; when the form has no
                            // entry for a document, is_satisfied becomes null.
                            bool? IsSatisfied = model.MstDocUploadViewModel
                                    .Where(a => a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc)
                                    .Select(a => a.is_satisfied)
                                    .FirstOrDefault();

                            string remarkDesc = model.MstDocUploadViewModel
                                .Where(a => a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc)
                                .Select(a => a.doc_remark)
                                .FirstOrDefault();

                            t_trx_uploaded_document trxDoc = dc.t_trx_uploaded_document.Where(x => x.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).FirstOrDefault();
                            trxDoc.is_satisfied = IsSatisfied;
                            trxDoc.updated_by = User.Identity.Name;
                            trxDoc.updated_date = DateTime.Now;

                            // Only a null remark is skipped; an empty string still creates a
                            // remark row.
                            if (remarkDesc != null)
                            {
                                dc.t_trx_uploaded_document_remarks.Add(new t_trx_uploaded_document_remarks
                                {
                                    id_trx_uploaded_doc_remarks = Guid.NewGuid().ToString().ToUpper(),
                                    id_trx_uploaded_doc = doc.id_trx_uploaded_doc,
                                    doc_remark = remarkDesc,
                                    is_active = true,
                                    created_by = User.Identity.Name,
                                    created_date = DateTime.Now
                                });
                            }

                            count++;
                        }

                        // A note row is added on every successful workflow call, even when Notes
                        // is empty.
                        dc.t_trx_license_notes.Add(new t_trx_license_notes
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
                            // One SaveChanges commits the license, document, remark and note
                            // changes together; a failure redirects to the error page.
                            dc.SaveChanges();
                        }
                        catch (Exception e)
                        {
                            return RedirectToAction("InternalError", "Error");
                        }
                    }
                }
            }

            ViewBag.ratingdrop = new SelectList(MstLicAircraftTypeRattingDAL.GetMasterAircraftRatingList(), "id_mst_aircraft_type", "aircraft_type");
            // Both the success path and an invalid model end by redirecting Home.
            return RedirectToAction("Index", "Home");
        }

        [PELDAREN.Helpers.CustomAuthorize]
        public ActionResult Revise(string p_sn, string p_id_trx_license)
        {
            ViewBag.ratingdrop = new SelectList(MstLicAircraftTypeRattingDAL.GetMasterAircraftRatingList(), "id_mst_aircraft_type", "aircraft_type");
            ViewBag.airsimtypedrop = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");

            CTRFACApprovalViewModel model = GetLicenseCTRFACDetailBySnAndId(p_sn, p_id_trx_license);
            model.wf_activity_name = "ACTR";

            // The maximum upload size comes from the parameter table entry MAX_FILE_UPLOAD_SIZE
            // and is passed to the view as its stored value.
            ViewBag.DocUploadFileSize = MstParameterDAL.GetDataById("MAX_FILE_UPLOAD_SIZE").param_value;

            // TempData keeps the model across the next request, where it can be read back once.
            TempData["revise_data"] = model;
            return View("Revise", model);
        }

    }
}
