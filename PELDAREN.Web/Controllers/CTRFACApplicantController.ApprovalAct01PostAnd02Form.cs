/*
 * Handles one step of a license approval workflow. ApprovalAct01 takes the posted approval form
 * and runs the chosen workflow action through the service. If the service returns "1", it writes
 * the reviewer's document verdicts and remarks, rating issue dates, competency and recurrent check
 * dates and a new license note, all through one SaveChanges call. ApprovalAct02 loads the license
 * detail by workflow serial number and license id, fills the dropdown lists and renders the shared
 * Approval view for step ACT02.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using PELDAREN.Web.Controllers;
using PELDAREN.Helpers;
using PELDAREN.Services;
using PELDAREN.Models;

namespace PELDAREN.Web.Controllers
{
    public partial class CTRFACApplicantController : Controller
    {
        [HttpPost]
        [ValidateAntiForgeryToken()]
        [CustomAuthorize]
        [AcceptVerbs(HttpVerbs.Post)]
        public ActionResult ApprovalAct01(ViewModels.CTRFACApprovalViewModel model)
        {
            // If the model state is invalid, nothing is written and the user is still redirected
            // to the Home index.
            if (ModelState.IsValid)
            {
                // Each flag is true when the form carries a field of that name, which is how the
                // pressed button is detected; the field's value is never read.
                bool Y = Request.Form["action_Y"] == null ? false : true;
                bool N = Request.Form["action_N"] == null ? false : true;
                bool R = Request.Form["action_R"] == null ? false : true;

                //get wf action list
                var actionList = WorkflowAction.GetWFActions(Y, N, R).Select(a => a.kode);

                // Only the first action code is used; an empty list leaves action null, and null
                // is passed to the service as is.
                string action = actionList.FirstOrDefault();

                string rWfStatus = null;
                // A status to write is set only for a revise; for Y or N, rWfStatus stays null and
                // the license row is not touched below.
                if (R) { //revise
                    rWfStatus = WorkflowStatus.REVISED;
                }
                                
                //execute wf service
                string wfResult = "0";
                try
                {
                    // The `as` cast yields null when the session value is missing or not a string.
                    wfResult = ServiceInterface.DoActionWorkflow(action, model.TrxWfViewModel.sn, Session["appCode"] as String);
                }
                catch (Exception )
                {
                    return RedirectToAction("InternalError", "Error");
                }

                if (wfResult == "1")
                {
                    // Every change below is tracked by this one context and written only by the
                    // SaveChanges call near the end, so no change reaches the database before
                    // then.
                    using (DbEntities ctx = new DbEntities())
                    {
                        //update wf status in license table
                        if (R) // revision
                        {
                            // This expects the license row to exist; FirstOrDefault returns null
                            // when it does not, and the next line would then throw.
                            var rlic = ctx.t_trx_license.Where(x => x.id_trx_license == model.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                            rlic.id_wf_status = rWfStatus;
                        }

                        //update all doc status
                        var docList = DAL.TrxUploadedDocumentDAL.GetListTrxUploadedDocumentByLicenseId(model.TrxLicenseViewModel.id_trx_license);
                        // The loop runs over the documents stored for the license, not over the
                        // posted list. A stored document with no posted entry gets the default
                        // value for is_satisfied and no remark.
                        foreach (var doc in docList)
                        {
                            var satisfied = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc.Equals(doc.id_trx_uploaded_doc)).Select(a => a.is_satisfied).FirstOrDefault();
                            var docRemark = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc.Equals(doc.id_trx_uploaded_doc)).Select(a => a.doc_remark).FirstOrDefault();

                            var docUpload = ctx.t_trx_uploaded_document.Where(x => x.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).FirstOrDefault();
                            docUpload.is_satisfied = satisfied;
                            docUpload.updated_by = User.Identity.Name;
                            docUpload.updated_date = DateTime.Now;
                            // Each save adds a new remark row for every posted non-null remark, so
                            // earlier remarks are kept rather than replaced.
                            if (docRemark != null)
                            {
                                //insert remark
                                var docRemarks = new t_trx_uploaded_document_remarks();
                                // Keys are new GUIDs in upper-case string form, the same pattern
                                // used for the license note.
                                docRemarks.id_trx_uploaded_doc_remarks = Guid.NewGuid().ToString().ToUpper();
                                docRemarks.id_trx_uploaded_doc = doc.id_trx_uploaded_doc;
                                docRemarks.doc_remark = docRemark;
                                docRemarks.is_active = true;
                                docRemarks.created_by = User.Identity.Name;
                                docRemarks.created_date = DateTime.Now;
                                ctx.t_trx_uploaded_document_remarks.Add(docRemarks);
                            }
                        }

                        //update licence aircraft type rating
                        foreach (var item in model.TrxLicAircraftTypeRatingViewModel)
                        {
                            // Rows are matched by the posted id, and only issued_date is taken
                            // from the form.
                            var aircraftRating = ctx.t_trx_lic_aircraft_type_rating.Where(a => a.id_trx_type_rating.Equals(item.id_trx_type_rating)).FirstOrDefault();
                            aircraftRating.issued_date = item.issued_date;
                            aircraftRating.updated_date = DateTime.Now;
                            aircraftRating.updated_by = User.Identity.Name;
                        }

                        //update competency check
                        foreach (var Competency in model.TrxLicCompetencyCheckViewModel)
                        {
                            // Checked and expired dates are copied from the form as posted, with
                            // no check here that expiry follows the check date.
                            var licenseCmpt = ctx.t_trx_lic_competency_check.Where(x => x.id_trx_lic_competency_check == Competency.id_trx_lic_competency_check).FirstOrDefault();

                            licenseCmpt.checked_date = Competency.checked_date;
                            licenseCmpt.expired_date = Competency.expired_date;
                            licenseCmpt.updated_by = User.Identity.Name;
                            licenseCmpt.updated_date = DateTime.Now;
                        }

                        //update recurrent of type aircraft
                        foreach (var Recurrent in model.TrxLicRecurrentTypeOfAircraftViewModel)
                        {
                            var licenseRecurr = ctx.t_trx_lic_recurrent_type_of_aircraft.Where(x => x.id_trx_recurrent_type == Recurrent.id_trx_recurrent_type).FirstOrDefault();

                            licenseRecurr.checked_date = Recurrent.checked_date;
                            licenseRecurr.expired_date = Recurrent.expired_date;
                            licenseRecurr.updated_by = User.Identity.Name;
                            licenseRecurr.updated_date = DateTime.Now;
                        }

                        //insert license note
                        var licNote = new t_trx_license_notes();
                        licNote.id_trx_lic_notes = Guid.NewGuid().ToString().ToUpper();
                        licNote.id_trx_license = model.TrxLicenseViewModel.id_trx_license;
                        // Storing the workflow serial number ties the note to this approval step;
                        // is_draft false marks it as submitted.
                        licNote.wf_sn = model.TrxWfViewModel.sn;
                        licNote.notes = model.Notes;
                        licNote.is_draft = false;
                        licNote.is_active = true;
                        licNote.created_by = User.Identity.Name;
                        licNote.created_date = DateTime.Now;
                        licNote.updated_by = User.Identity.Name;
                        licNote.updated_date = DateTime.Now;
                        ctx.t_trx_license_notes.Add(licNote);

                        try
                        {
                            ctx.SaveChanges();

                            // The revise email goes out only after the save succeeds. If sending
                            // throws, the catch still sends the user to the error page even though
                            // the data is already saved.
                            if (R) //send email if system need to revision (R/revise)
                            {
                                SendEmailRevise(model);
                            }
                        }
                        catch (Exception )
                        {
                            return RedirectToAction("InternalError", "Error");
                        }
                    }
                }
            }

            ViewBag.ratingdrop =
                new SelectList(
                    DAL.MstLicAircraftTypeRattingDAL.GetMasterAircraftRatingList(),
                    "id_mst_aircraft_type",
                    "aircraft_type"
                );
            // Every path that does not fail ends here.
            return RedirectToAction("Index", "Home");
        }

        /// <summary>
        /// No verb attribute is applied, so this action answers GET requests and builds the form
        /// that ApprovalAct01 receives.
        /// </summary>
        public ActionResult ApprovalAct02(string p_sn, string p_id_trx_license)
        {
            ViewBag.Logs = true;
            ViewBag.UploadDocumentForm = true;
            ViewBag.RemarkLog = true;

            // The flags are passed in the same Y, N, R order as in ApprovalAct01, so this step
            // offers the approve and revise actions but not N.
            ViewBag.WFActions = WorkflowAction.GetWFActions(true, false, true);
            ViewBag.AircraftOrSIM =
                new SelectList(
                    DAL.MstLookupDAL.GetAirSimTypeList(),
                    "id_lookup",
                    "lookup_value"
                );
            ViewBag.ratingdrop =
                new SelectList(
                    DAL.MstLicAircraftTypeRattingDAL.GetMasterAircraftRatingList(),
                    "id_mst_aircraft_type",
                    "aircraft_type"
                );

            var model = GetLicenseCTRFACDetailBySnAndId(p_sn, p_id_trx_license);
            // The activity name tells the shared Approval view which workflow step it is
            // rendering.
            model.wf_activity_name = "ACT02";

            return View(viewName: "Approval", model: model);
        }
    }
}
