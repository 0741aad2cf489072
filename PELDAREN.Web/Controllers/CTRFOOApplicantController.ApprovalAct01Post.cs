/*
 * Handles the POST of one approval step for a license: it works out which submit button was
 * pressed, runs the matching workflow action through ServiceInterface, and only when that call
 * returns "1" writes the reviewer's data to the database. That data is each document's satisfied
 * flag and remark, the rating, check and flight dates, and a new note, all committed in a single
 * save. A revise action also sets the license status to revised and sends an email once the save
 * succeeds. A failed workflow call or save sends the user to the error page; every other path, an
 * invalid model included, ends at the home page.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using PELDAREN.DAL;
using PELDAREN.Models;
using PELDAREN.Services;
using PELDAREN.ViewModels;
using PELDAREN.Helpers;

namespace PELDAREN.Web.Controllers
{
    public partial class CTRFOOApplicantController : Controller
    {
        [HttpPost]
        [ValidateAntiForgeryToken]
        [AcceptVerbs(HttpVerbs.Post)]
        [CustomAuthorize]
        public ActionResult ApprovalAct01(CTRFOOApprovalViewModel model)
        {
            // With an invalid model nothing is run or written, and control falls through to the
            // redirect to Home.
            if (ModelState.IsValid)
            {
                // A submit button's name is posted only for the button that was clicked, so each
                // flag is true just for that button's field.
                var isApprove = Request.Form["action_Y"] != null ? true : false;
                var isReject = Request.Form["action_N"] != null ? true : false;
                var isRevise = Request.Form["action_R"] != null ? true : false;

                // Uses the kode of the first action GetWFActions returns for the three flags, or
                // null when it returns none.
                var actionWf = WorkflowAction.GetWFActions(isApprove, isReject, isRevise)
                                                .Select(a => a.kode).FirstOrDefault();
                // Stays null unless the action is a revise; it is read only in the revise branch
                // below.
                string status = null;
                if (isRevise)
                {
                    status = WorkflowStatus.REVISED;
                }
                // Only "1" counts as success, so this default means nothing is written if the call
                // below never assigns a value.
                var result = "0";
                try
                {
                    // The workflow item is identified by the posted sn, and the app code comes
                    // from the session.
                    result =
                        ServiceInterface.DoActionWorkflow(actionWf, model.TrxWfViewModel.sn, Session["appCode"] as string);
                }
                catch (Exception)
                {
                    return RedirectToAction("InternalError", "Error");
                }

                // Any other result skips every database update, and the user is still sent to
                // Home.
                if (result == "1")
                {
                    var entities = new DbEntities();
                    try
                    {
                        if (isRevise)
                        {
                            // Loaded through this context so that the status change is tracked and
                            // committed by SaveChanges below.
                            var license = entities.t_trx_license.Where(x => x.id_trx_license == model.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                            license.id_wf_status = status;
                        }

                        int i = 0;
                        // The loop runs over the documents stored for the license, not over the
                        // posted list. A stored document with no posted entry gets the default
                        // is_satisfied value and a null remark, so no remark row is added for it.
                        var uploadedDocs = TrxUploadedDocumentDAL.GetListTrxUploadedDocumentByLicenseId(model.TrxLicenseViewModel.id_trx_license);
                        foreach (var doc in uploadedDocs)
                        {
                            // The two lookups match the posted rows by document id; if the same id
                            // appears more than once, the first match wins.
                            var is_satisfied = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).Select(a => a.is_satisfied).FirstOrDefault();
                            var doc_remark = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).Select(a => a.doc_remark).FirstOrDefault();

                            var upldoc = entities.t_trx_uploaded_document.Where(x => x.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).FirstOrDefault();
                            upldoc.is_satisfied = is_satisfied;
                            upldoc.updated_by = User.Identity.Name;
                            upldoc.updated_date = DateTime.Now;

                            // A remark row is added only when a remark was posted. Earlier remarks
                            // are not touched, so each approval adds to the history.
                            if (doc_remark != null)
                            {
                                var doc_rem = new t_trx_uploaded_document_remarks
                                {
                                    id_trx_uploaded_doc_remarks = Guid.NewGuid().ToString().ToUpper(),
                                    id_trx_uploaded_doc = doc.id_trx_uploaded_doc,
                                    doc_remark = doc_remark,
                                    is_active = true,
                                    created_by = User.Identity.Name,
                                    created_date = DateTime.Now
                                };
                                entities.t_trx_uploaded_document_remarks.Add(doc_rem);
                            }
                            i++;
                        }

                        // Each posted rating updates the existing record with the same id; only
                        // the issued date and audit fields change.
                        foreach (var item in model.TrxLicAircraftTypeRatingViewModel)
                        {
                            var rating = entities.t_trx_lic_aircraft_type_rating.Where(a => a.id_trx_type_rating == item.id_trx_type_rating).FirstOrDefault();
                            rating.issued_date = item.issued_date;
                            rating.updated_date = DateTime.Now;
                            rating.updated_by = User.Identity.Name;
                        }

                        // Checked and expired dates are copied from the posted rows as they are,
                        // with no check between them.
                        foreach (var item in model.TrxLicCompetencyCheckViewModel)
                        {
                            var Competency = entities.t_trx_lic_competency_check.Where(x => x.id_trx_lic_competency_check == item.id_trx_lic_competency_check).FirstOrDefault();
                            Competency.checked_date = item.checked_date;
                            Competency.expired_date = item.expired_date;
                            Competency.updated_by = User.Identity.Name;
                            Competency.updated_date = DateTime.Now;
                        }

                        foreach (var item in model.TrxLicFamiliarizationFlightViewModel)
                        {
                            var familiarizationFlight = entities.t_trx_lic_familiarization_flight.Where(x => x.id_trx_familiarization_flight == item.id_trx_familiarization_flight).FirstOrDefault();
                            familiarizationFlight.recurrent_date = item.recurrent_date;
                            familiarizationFlight.expired_date = item.expired_date;
                            familiarizationFlight.updated_by = User.Identity.Name;
                            familiarizationFlight.updated_date = DateTime.Now;
                        }

                        // Updated the same way as the competency checks above, matched on
                        // id_trx_recurrent_type.
                        foreach (var item in model.TrxLicRecurrentTypeOfAircraftViewModel)
                        {
                            var Recurrent = entities.t_trx_lic_recurrent_type_of_aircraft.Where(x => x.id_trx_recurrent_type == item.id_trx_recurrent_type).FirstOrDefault();
                            Recurrent.checked_date = item.checked_date;
                            Recurrent.expired_date = item.expired_date;
                            Recurrent.updated_by = User.Identity.Name;
                            Recurrent.updated_date = DateTime.Now;
                        }

                        // One note is added for each approval, tied to both the license and the
                        // workflow sn and stored as final rather than draft.
                        var license_notes = new t_trx_license_notes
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
                        };
                        entities.t_trx_license_notes.Add(license_notes);

                        try
                        {
                            // Every change queued above is committed in this one call, so the
                            // document, date, status and note updates are saved together.
                            entities.SaveChanges();

                            if (isRevise)
                            {
                                // The email goes out only after the save has succeeded; an
                                // exception thrown here also leads to InternalError even though
                                // the data is already stored.
                                SendEmailRevise(model);
                            }

                        }
                        catch (Exception)
                        {
                            return RedirectToAction("InternalError", "Error");
                        }
                    }
                    finally
                    {
                        // Runs on every path out of the try, including the early return to the
                        // error page.
                        entities?.Dispose();
                    }
                }
            }


            ViewBag.ratingdrop = new SelectList(MstLicAircraftTypeRattingDAL.GetMasterAircraftRatingList(), "id_mst_aircraft_type", "aircraft_type");

            // Every path that does not hit an error, including an invalid model or a failed
            // workflow result, ends here.
            return RedirectToAction("Index", "Home");
        }
    }
}
