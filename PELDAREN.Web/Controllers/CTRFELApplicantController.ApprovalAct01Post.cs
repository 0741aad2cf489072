/*
 * Handles the posted approval form for a license application. It reads which submit button was
 * pressed, advances the workflow item through a service call, and writes the reviewer's results to
 * the database only when that call returns "1". Within one context it marks the license revised
 * when needed, records per-document satisfaction and remarks, copies medical, type-rating,
 * competency and recurrent-training dates, and adds a notes row, then commits everything with one
 * SaveChanges. A revise also sends a notification email after the save, and an exception from the
 * workflow call or the save redirects to the error page.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;

using PELDAREN.Models;
using PELDAREN.ViewModels;
using PELDAREN.DAL;
using PELDAREN.Services;
using PELDAREN.Helpers;

namespace PELDAREN.Web.Controllers
{
    public partial class CTRFELApplicantController : Controller
    {

        [AcceptVerbs(HttpVerbs.Post)]
        [HttpPost]
        [ValidateAntiForgeryToken]
        [CustomAuthorize]
        public ActionResult ApprovalAct01(CTRFELApprovalViewModel model)
        {
            // When the model is invalid, all workflow and database work is skipped and the request
            // still redirects home.
            if (ModelState.IsValid)
            {
                // Each flag is true only when the form carries that button's field, and a browser
                // posts only the submit button that was clicked.
                bool approved = Request.Form["action_Y"] != null;
                bool rejected = Request.Form["action_N"] != null;
                bool revised = Request.Form["action_R"] != null;
                // The action code is the kode of the first entry GetWFActions returns for these
                // flags, or null when it returns none.
                string actionText = WorkflowAction.GetWFActions(approved, rejected, revised).Select(a => a.kode).FirstOrDefault();
                // This stays null unless the reviewer chose revise, and it is read only in the
                // revised branch below.
                string wfStatus = null;

                if (revised)
                {
                    wfStatus = WorkflowStatus.REVISED;
                }

                // The "0" default means the database is left untouched unless the service call
                // both completes and reports success.
                string result = "0";
                try
                {
                    // The session value is cast with as, so a missing or non-string appCode is
                    // passed as null.
                    result = ServiceInterface.DoActionWorkflow(actionText, model.TrxWfViewModel.sn, Session["appCode"] as string);
                }
                catch (Exception)
                {
                    return RedirectToAction("InternalError", "Error");
                }

                // Only the exact string "1" counts as success; any other result skips every
                // database write and falls through to the home redirect.
                if (result == "1")
                {
                    using (var dbContext = new DbEntities())
                    {
                        if (revised)
                        {
                            // The license row is loaded through this context so that its status
                            // change is saved together with the other updates.
                            var trx = dbContext.t_trx_license.Where(x => x.id_trx_license == model.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                            trx.id_wf_status = wfStatus;
                        }

                        int num = 0;
                        // The document list comes from the DAL, but each row is fetched again
                        // through dbContext so that this context tracks the changes.
                        var trxDocList = TrxUploadedDocumentDAL.GetListTrxUploadedDocumentByLicenseId(model.TrxLicenseViewModel.id_trx_license);
                        foreach (var doc in trxDocList)
                        {
                            // A document with no matching posted row gets the default of
                            // is_satisfied and a null remark, so its previous satisfaction value
                            // is overwritten.
                            var isSatisfied = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).Select(a => a.is_satisfied).FirstOrDefault();
                            var checkedRemark = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).Select(a => a.doc_remark).FirstOrDefault();

                            var trxDoc = dbContext.t_trx_uploaded_document.Where(x => x.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).FirstOrDefault();
                            trxDoc.is_satisfied = isSatisfied;
                            trxDoc.updated_by = User.Identity.Name;
                            trxDoc.updated_date = DateTime.Now;

                            // A remark row is added only when one was posted; existing remark rows
                            // are kept, since new rows are added and none are replaced.
                            if (checkedRemark != null)
                            {
                                // t_trx_uploaded_document_remarks
                                t_trx_uploaded_document_remarks tr = new t_trx_uploaded_document_remarks()
                                {
                                    id_trx_uploaded_doc_remarks = Guid.NewGuid().ToString().ToUpper(),
                                    id_trx_uploaded_doc = doc.id_trx_uploaded_doc,
                                    doc_remark = checkedRemark,
                                    is_active = true,
                                    created_by = User.Identity.Name,
                                    created_date = DateTime.Now,
                                };
                                dbContext.t_trx_uploaded_document_remarks.Add(tr);
                            }

                            num++;
                        }

                        //medical start
                        foreach (var item in model.TrxLicMedicalCertificateViewModel)
                        {
                            // Only the validity dates and audit fields are copied from the posted
                            // item onto the matching stored certificate.
                            var trxDoc = dbContext.t_trx_lic_medical_certificate.Where(a => a.id_trx_lic_med_certi == item.id_trx_lic_med_certi).FirstOrDefault();
                            trxDoc.from_date = item.from_date;
                            trxDoc.until_date = item.until_date;
                            trxDoc.updated_by = User.Identity.Name;
                            trxDoc.updated_date = DateTime.Now;
                        }
                        //medical end

                        //Aircraft Type Rating start
                        foreach (var item in model.TrxLicAircraftTypeRatingViewModel)
                        {
                            // Only the issued date is taken from the form for each type rating;
                            // all its other columns keep their stored values.
                            var aircraft = dbContext.t_trx_lic_aircraft_type_rating.Where(a => a.id_trx_type_rating == item.id_trx_type_rating).FirstOrDefault();
                            aircraft.issued_date = item.issued_date;
                            aircraft.updated_date = DateTime.Now;
                            aircraft.updated_by = User.Identity.Name;
                        }
                        //Aircraft Type Rating end

                        //Competency Check start
                        foreach (var item in model.TrxLicCompetencyCheckViewModel)
                        {
                            // The check date and expiry date are copied as posted, so no ordering
                            // between them is enforced here.
                            var trxDoc = dbContext.t_trx_lic_competency_check.Where(x => x.id_trx_lic_competency_check == item.id_trx_lic_competency_check).FirstOrDefault();
                            trxDoc.checked_date = item.checked_date;
                            trxDoc.expired_date = item.expired_date;
                            trxDoc.updated_by = User.Identity.Name;
                            trxDoc.updated_date = DateTime.Now;
                        }
                        //Competency Check end

                        //Recurrent Training start
                        foreach (var item in model.TrxLicRecurrentTypeOfAircraftViewModel)
                        {
                            // This follows the same lookup-and-copy pattern as the competency
                            // checks, keyed by id_trx_recurrent_type.
                            var trxDoc = dbContext.t_trx_lic_recurrent_type_of_aircraft.Where(x => x.id_trx_recurrent_type == item.id_trx_recurrent_type).FirstOrDefault();
                            trxDoc.checked_date = item.checked_date;
                            trxDoc.expired_date = item.expired_date;
                            trxDoc.updated_by = User.Identity.Name;
                            trxDoc.updated_date = DateTime.Now;
                        }
                        //Recurrent Training end

                        // t_trx_license_notes
                        t_trx_license_notes tn = new t_trx_license_notes()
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
                        // Exactly one notes row is added per post and linked to both the license
                        // and the workflow sn, even when Notes is empty.
                        dbContext.t_trx_license_notes.Add(tn);

                        try
                        {
                            // Every change tracked above is committed in this single call; if it
                            // throws, none of them are stored, while the workflow action taken
                            // earlier stays as it is.
                            dbContext.SaveChanges();

                            if (revised)
                            {
                                // The revise email is sent only after a successful save, and an
                                // exception it throws also leads to the error page even though the
                                // data is already saved.
                                SendEmailRevise(model);
                            }
                        }
                        catch (Exception)
                        {
                            return RedirectToAction("InternalError", "Error");
                        }
                    }
                }
            }

            ViewBag.ratingdrop = new SelectList(MstLicAircraftTypeRattingDAL.GetMasterAircraftRatingList(), "id_mst_aircraft_type", "aircraft_type");

            // Every path that does not hit an exception ends here, whether or not anything was
            // saved.
            return RedirectToAction("Index", "Home");
        }
    }
}
