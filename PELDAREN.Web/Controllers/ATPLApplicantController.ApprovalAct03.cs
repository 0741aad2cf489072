/*
 * Runs the ACT03 approval step for an ATPL licence application. The GET action loads the
 * application by workflow serial number and licence id, sets the view flags and dropdowns, and
 * keeps the model in TempData before rendering the shared "Approval" view. The POST action checks
 * the posted licence against that TempData copy and maps the pressed button to a workflow action
 * code. It then calls the workflow service with the stored serial number and the session's
 * appCode. Only when the service answers "1" does it write the licence status, document reviews
 * and a licence note to the database, so the GET must come first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;
using PELDAREN.Helpers;
using PELDAREN.Models;
using PELDAREN.DAL;
using PELDAREN.ViewModels;

namespace PELDAREN.Web.Controllers
{
    public partial class ATPLApplicantController : Controller
    {

        #region Approval

        public ActionResult ApprovalAct03(string p_sn, string p_id_trx_license)
        {
            ViewBag.ShowDraft = true;
            ViewBag.documentUploadStatus = true;
            ViewBag.UploadDocumentForm = true;
            ViewBag.documentUploadNote = false;
            ViewBag.RemarkLog = false;
            // The list must hold at least one entry, since the next line renames the label of its
            // first action for this step's buttons.
            List<WorkflowAction> wfActions = WorkflowAction.GetWFActions(true, true, false);
            wfActions[0].name = "Approved";
            ViewBag.WFActions = wfActions;

            //non-mandatory dropdown list
            ViewBag.ratingdrop = new SelectList(PELDAREN.DAL.MstLookupDAL.GetAircraftRattingList(), "id_lookup", "lookup_value");
            ViewBag.airsimtypedrop = new SelectList(PELDAREN.DAL.MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");

            ATPLApprovalViewModel approvalActionModel =
                GetLicenseATPLDetailBySnAndId(p_sn, p_id_trx_license);


            approvalActionModel.wf_activity_name = "ACT03";
            // The POST handler reads this copy back to check that the posted licence matches the
            // one shown here and to take the workflow serial number from it.
            TempData["approval_data"] = approvalActionModel;
            return View("Approval", approvalActionModel);
        }

        [HttpPost]
        [AcceptVerbs(HttpVerbs.Post)]
        [ValidateAntiForgeryToken]
        public ActionResult ApprovalAct03(ATPLApprovalViewModel model)
        {
            // The POST handler reads the application from TempData, which the GET handler stored;
            // TempData is emptied after one read, so a POST without a prior GET in the same
            // session, or one whose TempData holds another licence, goes to the error page.
            var result = TempData["approval_data"] as ATPLApprovalViewModel;
            if (result == null || result.TrxLicenseViewModel.id_trx_license != model.TrxLicenseViewModel.id_trx_license)
            {
                return RedirectToAction("InternalError", "Error");
            }

            // An invalid model skips the workflow call and every update, and the request still
            // ends at the Home redirect with no message.
            if (ModelState.IsValid)
            {
                bool isApproved = Request.Form["action_Y"] != null ? true : false;
                bool isRejected = Request.Form["action_N"] != null ? true : false;
                bool isRequestToChange = Request.Form["action_R"] != null ? true : false;

                // If more than one button field is present, the first action returned wins.
                // FirstOrDefault gives null when the list is empty.
                string actionType = WorkflowAction.GetWFActions(isApproved, isRejected, isRequestToChange).Select(x => x.kode).FirstOrDefault();
                string newStatus = null;
                // Only a rejection changes the licence status here, so approval and
                // request-to-change leave the licence row as it is.
                if (isRejected)
                {
                    newStatus = WorkflowStatus.REJECTED;
                }


                // Any reply other than "1" skips every database update, yet the user is still sent
                // to the Home page.
                string resultAction = "0";
                try
                {
                    resultAction = Services.ServiceInterface.DoActionWorkflow(actionType,
                        result.TrxWfViewModel.sn, Session["appCode"] as string);
                }
                catch (Exception ex)
                {
                    return RedirectToAction("InternalError", "Error");
                }
                if (resultAction == "1")
                {
                    // All changes go into one context and are written by the single SaveChanges
                    // below, so they commit together.
                    using (var dbEntity = new DbEntities())
                    {
                        //Update trx license status
                        if (isRejected)
                        {
                            // Uses the licence id from the TempData copy rather than the posted
                            // form.
                            t_trx_license lic = dbEntity.t_trx_license.Where(x =>
                                        x.id_trx_license == result.TrxLicenseViewModel.id_trx_license).FirstOrDefault();

                            lic.id_wf_status = newStatus;
                            lic.updated_by = User.Identity.Name;
                            lic.updated_date = DateTime.Now;
                        }


                        int index = 0;
                        // The loop runs over the documents stored for the licence, not over the
                        // posted list, so posted ids that match no stored document are ignored.
                        foreach (TrxUploadedDocumentViewModel doc in
                                DAL.TrxUploadedDocumentDAL.GetListTrxUploadedDocumentByLicenseId(result.TrxLicenseViewModel.id_trx_license))
                        {
                            // With no document list posted, the loop stops and no document is
                            // updated, but the licence note below is still added.
                            if (model.MstDocUploadViewModel == null) break;

                            bool? docIsSatisfy = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc)
                                                     .Select(a => a.is_satisfied)
                                                    .FirstOrDefault();

                            string docIsSatisfyRemarks = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc)
                                                     .Select(a => a.doc_remark)
                                                    .FirstOrDefault();

                            //Update t_trx_uploaded_document
                            t_trx_uploaded_document updateDoc = dbEntity.t_trx_uploaded_document.Where(x =>
                                    x.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).FirstOrDefault();
                            updateDoc.is_satisfied = docIsSatisfy;
                            updateDoc.updated_by = User.Identity.Name;
                            updateDoc.updated_date = DateTime.Now;

                            //Insert t_trx_uploaded_document_remarks
                            if (docIsSatisfyRemarks != null)
                            {
                                // A remark row is added for every non-null remark, including an
                                // empty string, so each review adds another entry rather than
                                // replacing one.
                                dbEntity.t_trx_uploaded_document_remarks.Add(
                                    (new t_trx_uploaded_document_remarks
                                    {
                                        id_trx_uploaded_doc_remarks = Guid.NewGuid().ToString().ToUpper(),
                                        id_trx_uploaded_doc = doc.id_trx_uploaded_doc,
                                        doc_remark = docIsSatisfyRemarks,
                                        is_active = true,
                                        created_by = User.Identity.Name,
                                        created_date = DateTime.Now
                                    }));
                            }

                            index++;
                        }

                        //Insert to License Notes
                        dbEntity.t_trx_license_notes.Add(
                            (new t_trx_license_notes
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
                            })
                        );


                        // A failed SaveChanges goes to the error page, but the workflow step may
                        // already be recorded in the service while the licence, documents and
                        // notes stay unchanged.
                        try
                        {
                            dbEntity.SaveChanges();
                        }
                        catch (Exception) { return RedirectToAction("InternalError", "Error"); }
                    }
                }

            }

            ViewBag.ratingdrop = new SelectList(PELDAREN.DAL.MstLookupDAL.GetAircraftRattingList(), "id_lookup", "lookup_value");
            ViewBag.airsimtypedrop = new SelectList(PELDAREN.DAL.MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");
            return RedirectToAction("Index", "Home");
        }
        #endregion
    }
}
