/*
 * Handles the third and fourth steps of the license approval workflow: ACT03 records the
 * approver's decision and the per-document checks, and ACT04 shows and submits the print step.
 * Each POST relies on the view model that its GET stored in TempData under "approval_data", and it
 * rejects the request when that model is missing or names another license. The workflow service is
 * called first. Only when it returns "1" are the license status, document flags, remarks and a
 * note written through one DbEntities context and saved together.
 */
using PELDAREN.Models;
using PELDAREN.Helpers;
using PELDAREN.Services;
using PELDAREN.ViewModels;
using PELDAREN.DAL;
using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Security.Claims;
using System.Web.Security;

namespace PELDAREN.Web.Controllers
{
    public partial class FELApplicantController : Controller
    {
       
        [CustomAuthorize]
        [HttpPost]
        [ValidateAntiForgeryToken]
        [AcceptVerbs(HttpVerbs.Post)]
        public ActionResult ApprovalAct03(FELApprovalViewModel model)
        {
            // Reading TempData marks the entry for removal after this request, so a second submit
            // without reloading the GET page finds null and goes to the error page.
            FELApprovalViewModel result = TempData["approval_data"] as FELApprovalViewModel;
            if (result == null || result.TrxLicenseViewModel.id_trx_license != model.TrxLicenseViewModel.id_trx_license)
            {
                return RedirectToAction("InternalError", "Error");
            }

            // An invalid model skips the workflow call and every write, but it still ends in the
            // redirect home with no message to the user.
            if (ModelState.IsValid)
                {
                    //Disposition
                    bool isApproved = Request.Form["action_Y"] != null ? true : false;
                    bool isRejected = Request.Form["action_N"] != null ? true : false;
                    bool reqReUpload = Request.Form["action_R"] != null ? true : false;

                    // Only the first code returned for the pressed buttons is passed on; if no
                    // button field is posted, it is null and is still sent to the workflow
                    // service.
                    string action = WorkflowAction.GetWFActions(isApproved, isRejected, reqReUpload).Select(a => a.kode).FirstOrDefault();

                    //LicenseStatus
                    string licenseStatus = null;
                    // Rejection is checked before the SOP type: a rejected WL12 license gets
                    // REJECTED, and an approved WL12 license gets PRINT.
                    if (isRejected)
                    {
                        licenseStatus = WorkflowStatus.REJECTED;
                    }
                    else if (isApproved && result.TrxLicenseViewModel.id_sop_type == "WL12")
                    {
                        licenseStatus = WorkflowStatus.PRINT;
                    }

                    string status = "0";
                    

                    try
                    {
                        // The workflow engine is advanced before any local write, so a failure
                        // after this call leaves the workflow moved on while the license data
                        // below is not saved.
                        status = ServiceInterface.DoActionWorkflow(action, result.TrxWfViewModel.sn, Session["appCode"] as string);
                    }
                    catch (Exception ex)
                    {
                        return RedirectToAction("InternalError", "Error");
                    }

                    // Any other result skips every database change and still redirects home as if
                    // the step had finished.
                    if (status == "1")
                    {
                        using (DbEntities db = new DbEntities())
                        {
                            // The license row changes only for a rejection or a WL12 license; an
                            // approved license of another SOP type keeps its current status here.
                            if (isRejected || result.TrxLicenseViewModel.id_sop_type == "WL12")
                            {
                                t_trx_license license = db.t_trx_license.Where(x => x.id_trx_license == result.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                                license.id_wf_status = licenseStatus;
                                license.updated_by = User.Identity.Name;
                                license.updated_date = DateTime.Now;
                            
                                if (isApproved)
                                {
                                    license.lic_issued_date = DateTime.Now;
                                }
                            }

                            //Update doc statisfied
                            int i = 0;
                            // The document list comes from the DAL, so each row is loaded again
                            // through db below, where this context tracks and saves it.
                            var documents = TrxUploadedDocumentDAL.GetListTrxUploadedDocumentByLicenseId(result.TrxLicenseViewModel.id_trx_license);
                            foreach (var doc in documents)
                            {
                                // The checkbox value is matched by document id in the posted list;
                                // a document missing from the post gets null, which then
                                // overwrites its stored flag.
                                bool? is_satisfied = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).Select(a => a.is_satisfied).FirstOrDefault();
                                // Only a non-empty remark is taken; for example, a posted blank
                                // remark yields null, and no remark row is added.
                                string doc_remarks = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc && !string.IsNullOrEmpty(a.doc_remark)).Select(a => a.doc_remark).FirstOrDefault();

                                t_trx_uploaded_document y = db.t_trx_uploaded_document.Where(x => x.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).FirstOrDefault();
                                y.is_satisfied = is_satisfied;
                                y.updated_by = User.Identity.Name;
                                y.updated_date = DateTime.Now;

                                //dokumen tidak sesuai wajib punya remarks
                                if (doc_remarks != null)
                                {
                                    // Each remark is inserted as a new active row and does not
                                    // replace an earlier one, so remarks for a document add up
                                    // over successive submissions.
                                    db.t_trx_uploaded_document_remarks.Add(new t_trx_uploaded_document_remarks()
                                    {
                                        id_trx_uploaded_doc_remarks = Guid.NewGuid().ToString().ToUpper(),
                                        id_trx_uploaded_doc = doc.id_trx_uploaded_doc,
                                        doc_remark = doc_remarks,
                                        is_active = true,
                                        created_by = User.Identity.Name,
                                        created_date = DateTime.Now
                                    });
                                }

                                i++;
                            }

                            // A note is added on every successful decision and is tied to both the
                            // license and the workflow serial number.
                            db.t_trx_license_notes.Add(new t_trx_license_notes()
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
                            });

                            // The license update, document flags, remarks and note go out in one
                            // SaveChanges, so they are stored together or not at all.
                            try
                            {
                                db.SaveChanges();                                
                            }
                            catch(Exception ex)
                            {
                                return RedirectToAction("InternalError", "Error");
                            }
                        }
                    }
                }

            return RedirectToAction("Index", "Home");
        }

        [CustomAuthorize]
        public ActionResult ApprovalAct04(string p_sn, string p_id_trx_license)
        {
            // These flags tell the shared Approval view which sections to show for the print step:
            // the logs, the remark log and license generation.
            ViewBag.Logs = true;
            ViewBag.RemarkLog = true;
            ViewBag.GenerateLicense = true;
            ViewBag.WFActions = WorkflowAction.GetButtonPrint();
            ViewBag.AircraftOrSIM = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");

            using (DbEntities db = new DbEntities())
            {
                 // The stored procedure runs on its own short-lived context before the details are
                 // loaded, so the data read next reflects whatever it changed.
                 db.sp_set_active_by_ishistory(p_id_trx_license, true, false);
            }

            FELApprovalViewModel result = GetLicenseFELDetailBySnAndId(p_sn, p_id_trx_license);
            result.wf_activity_name = "ACT04";

            //Save TempData
            TempData["approval_data"] = result;
            return View("Approval", result);
        }

        [HttpPost]
        [AcceptVerbs(HttpVerbs.Post)]
        [CustomAuthorize]
        [ValidateAntiForgeryToken]
        public ActionResult ApprovalAct04(FELApprovalViewModel model)
        {
            //Needed For Request
            ViewBag.ratingdrop = new SelectList(MstLookupDAL.GetAircraftRattingList(), "id_lookup", "lookup_value");

            FELApprovalViewModel result = TempData["approval_data"] as FELApprovalViewModel;
            if (result == null || result.TrxLicenseViewModel.id_trx_license != model.TrxLicenseViewModel.id_trx_license)
            {
                return RedirectToAction("InternalError", "Error");
            }

            if (ModelState.IsValid)
            {
                bool isApproved = Request.Form["action_Y"] != null ? true : false;
                bool isRejected = Request.Form["action_N"] != null ? true : false;
                bool reqReUpload = Request.Form["action_R"] != null ? true : false;

                string action = WorkflowAction.GetWFActions(isApproved, isRejected, reqReUpload).Select(a => a.kode).FirstOrDefault();
                // The new status is SCAN whichever button was pressed; the buttons only choose the
                // workflow action code.
                string licenseStatus = WorkflowStatus.SCAN;
                
                string status = "0";
                try
                {
                    status = ServiceInterface.DoActionWorkflow(action, result.TrxWfViewModel.sn, Session["appCode"] as string);
                }
                catch (Exception ex)
                {
                    return RedirectToAction("InternalError", "Error");
                }

                if (status == "1")
                {
                    using (DbEntities db = new DbEntities())
                    {
                        // Unlike ACT03, this step updates the license row on every successful
                        // action and leaves the document flags untouched.
                        t_trx_license license = db.t_trx_license.Where(x => x.id_trx_license == result.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                        license.id_wf_status = licenseStatus;
                        license.updated_by = User.Identity.Name;
                        license.updated_date = DateTime.Now;
                     

                        db.t_trx_license_notes.Add(new t_trx_license_notes()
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
                        });

                        try
                        {
                            // The status change and the note are stored in one SaveChanges, so a
                            // failure keeps both out even though the workflow has already moved
                            // on.
                            db.SaveChanges();                            
                        }
                        catch (Exception ex)
                        {
                            return RedirectToAction("InternalError", "Error");
                        }
                    }
                }
            }

            return RedirectToAction("Index", "Home");

        }
    }
}
