/*
 * Applies an approver's decision to a licence application and records it. The posted form is
 * checked against the approval data kept in TempData, and the chosen button becomes a workflow
 * action code that is sent to the external workflow service. Only when that service returns "1"
 * does the code open a database context and stage several changes: the licence status on revise,
 * edits to the detail rows, document checks and remarks, and a note. All of these are committed by
 * a single SaveChanges, and a revise then emails the applicant.
 */
using PELDAREN.DAL;
using PELDAREN.Helpers;
using PELDAREN.Models;
using PELDAREN.Services;
using PELDAREN.ViewModels;
using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace PELDAREN.Web.Controllers
{
    public partial class ATPLApplicantController : Controller
    {
        /// <summary>
        /// Handles the approver's decision on one licence application: runs the workflow step
        /// first, and only when it reports "1" saves the detail edits, document checks and note,
        /// then emails the applicant on revise. It ends with a redirect to Home unless the
        /// stored approval data is missing or holds another licence, or the workflow call or the
        /// save throws, which redirects to the error page.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        [AcceptVerbs(HttpVerbs.Post)]
        public ActionResult ApprovalAct01(ATPLApprovalViewModel model)
        {
            // Reading TempData marks the entry for removal at the end of the request in ASP.NET
            // MVC. The licence id check rejects a post whose hidden licence id differs from the
            // application stored for this approver.
            ATPLApprovalViewModel result = TempData["approval_data"] as ATPLApprovalViewModel;
            if (result == null || result.TrxLicenseViewModel.id_trx_license != model.TrxLicenseViewModel.id_trx_license)
            {
                return RedirectToAction("InternalError", "Error");
            }

            // When validation fails nothing is sent to the workflow and nothing is saved, yet
            // control still reaches the redirect to Home at the end.
            if (ModelState.IsValid)
            {
                // decide the action to be executed
                var action_Y = (Request.Form["action_Y"] == null) ? false : true;
                // Each flag is true only if the form holds a field with that name, which is how
                // the submit button that was pressed reaches the server.
                var action_N = (Request.Form["action_N"] == null) ? false : true;
                var action_R = (Request.Form["action_R"] == null) ? false : true;
                // Only the first matching action code is used. If the list is empty, the code is
                // null and is passed to the workflow service as null.
                var doActionWorkflow = (from a in WorkflowAction.GetWFActions(action_Y, action_N, action_R)
                                        select a.kode).FirstOrDefault();
                string WWfStatus = null;

                // The licence row's status is written in this method only on revise. Approve and
                // reject change no status here.
                if (action_R)
                {
                    WWfStatus = WorkflowStatus.REVISED;
                }


                // execute the workflow action
                string result_do_wf = "0";
                try
                {
                    // The action is tied to the workflow item by the serial number from the stored
                    // approval data, not from the posted model. The application code comes from
                    // the session and is null if absent.
                    result_do_wf = ServiceInterface.DoActionWorkflow(doActionWorkflow, result.TrxWfViewModel.sn, Session["appCode"] as string);
                }
                catch (Exception ex)
                {
                    return RedirectToAction("InternalError", "Error");
                }

                // Any reply other than "1", including the initial "0", skips every database change
                // and falls through to the Home redirect.
                if (result_do_wf == "1")
                {
                    // One context tracks every staged change below, so the single SaveChanges
                    // either commits them together or throws.
                    DbEntities _db = new DbEntities();

                    try
                    {
                        if (action_R)
                        {
                            // update t_trx_license with status = REVISED
                            var a = _db.t_trx_license.Where(x => x.id_trx_license == result.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                            a.id_wf_status = WWfStatus;
                            a.updated_by = User.Identity.Name;
                            a.updated_date = DateTime.Now;
                        }

                        // update t_trx_lic_medical_certificate
                        foreach (var item in model.TrxLicMedicalCertificateViewModel)
                        {
                            // Posted rows are applied only when their id appeared in the stored
                            // approval data. An extra id added to the form is therefore ignored
                            // rather than written, for example one for another licence.
                            if (result.TrxLicMedicalCertificateViewModel == null || !result.TrxLicMedicalCertificateViewModel.Any(r => r.id_trx_lic_med_certi == item.id_trx_lic_med_certi))
                                continue;
                            var a = _db.t_trx_lic_medical_certificate.Where(x => x.id_trx_lic_med_certi == item.id_trx_lic_med_certi).FirstOrDefault();
                            a.med_certi_no = item.med_certi_no;
                            a.from_date = item.from_date;
                            a.until_date = item.until_date;
                            a.updated_by = User.Identity.Name;
                            a.updated_date = DateTime.Now;
                        }

                        // update t_trx_lic_aircraft_category_rating
                        foreach (var item in model.TrxLicAircraftCategoryRatingViewModel)
                        {
                            // The same stored-id filter applies, so only the issued date of a
                            // rating the approver was shown can change.
                            if (result.TrxLicAircraftCategoryRatingViewModel == null || !result.TrxLicAircraftCategoryRatingViewModel.Any(r => r.id_trx_category_rating == item.id_trx_category_rating))
                                continue;
                            var a = _db.t_trx_lic_aircraft_category_rating.Where(x => x.id_trx_category_rating == item.id_trx_category_rating).FirstOrDefault();
                            a.issued_date = item.issued_date;
                            a.updated_date = DateTime.Now;
                            a.updated_by = User.Identity.Name;
                        }

                        // update t_trx_lic_ppc
                        if (model.TrxLicPpcViewModel != null)
                        foreach (var item in model.TrxLicPpcViewModel)
                        {
                            // The posted PPC list may be null, in which case the loop is skipped.
                            // Aircraft sim type, pilot-in-command flag and both dates are copied
                            // from the form.
                            if (result.TrxLicPpcViewModel == null || !result.TrxLicPpcViewModel.Any(r => r.id_trx_lic_ppc == item.id_trx_lic_ppc))
                                continue;
                            var a = _db.t_trx_lic_ppc.Where(x => x.id_trx_lic_ppc == item.id_trx_lic_ppc).FirstOrDefault();
                            a.id_air_sim_type = item.id_air_sim_type;
                            a.ppc_pic = item.ppc_pic;
                            a.checked_date = item.checked_date;
                            a.expired_date = item.expired_date;
                            a.updated_by = User.Identity.Name;
                            a.updated_date = DateTime.Now;
                        }


                        // update t_trx_lic_instrument_rating
                        if (model.TrxLicInstrumentRatingViewModel != null)
                        {
                            // Unlike the lists above, a missing database row is skipped here
                            // rather than dereferenced.
                            foreach (var item in model.TrxLicInstrumentRatingViewModel)
                            {
                                // The stored-id filter applies here too, on top of the null check
                                // on the posted list.
                                if (result.TrxLicInstrumentRatingViewModel == null || !result.TrxLicInstrumentRatingViewModel.Any(r => r.id_trx_lic_instrument_rating == item.id_trx_lic_instrument_rating))
                                    continue;
                                var a = _db.t_trx_lic_instrument_rating.Where(x => x.id_trx_lic_instrument_rating == item.id_trx_lic_instrument_rating).FirstOrDefault();
                                if (a != null)
                                {
                                    a.checked_date = item.checked_date;
                                    a.expired_date = item.expired_date;
                                    a.updated_by = User.Identity.Name;
                                    a.updated_date = DateTime.Now;
                                }
                            }
                        }


                        // update t_trx_lic_aircraft_type_rating
                        foreach (var item in model.TrxLicAircraftTypeRatingViewModel)
                        {
                            // Type ratings follow the category rating pattern: the issued date and
                            // audit fields are copied for stored ids only.
                            if (result.TrxLicAircraftTypeRatingViewModel == null || !result.TrxLicAircraftTypeRatingViewModel.Any(r => r.id_trx_type_rating == item.id_trx_type_rating))
                                continue;
                            var a = _db.t_trx_lic_aircraft_type_rating.Where(x => x.id_trx_type_rating == item.id_trx_type_rating).FirstOrDefault();
                            a.issued_date = item.issued_date;
                            a.updated_date = DateTime.Now;
                            a.updated_by = User.Identity.Name;
                        }

                        // update REMARK for the documents if exist and insert into db
                        int sn = 1;
                        // The database list is loaded again here instead of being taken from the
                        // form. Each document is then matched to a form entry by position: the
                        // counter sn pairs the first document with order_doc 1, the second with
                        // order_doc 2, and so on.
                        var listDoc = TrxUploadedDocumentDAL.GetListTrxUploadedDocumentByLicenseId(result.TrxLicenseViewModel.id_trx_license);
                        foreach (var doc in listDoc)
                        {
                            // A form with no document section leaves every document untouched.
                            if (model.MstDocUploadViewModel == null) break;

                            // If no entry carries the current order_doc, is_satisfied falls back
                            // to its type's default and doc_remark to null. The document's flag is
                            // still overwritten with that default.
                            var is_satisfied = model.MstDocUploadViewModel.Where(a => a.order_doc == sn).Select(a => a.is_satisfied).FirstOrDefault();
                            var doc_remark = model.MstDocUploadViewModel.Where(a => a.order_doc == sn).Select(a => a.doc_remark).FirstOrDefault();

                            var uploaded_doc = _db.t_trx_uploaded_document.Where(x => x.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).FirstOrDefault();
                            uploaded_doc.is_satisfied = is_satisfied;
                            uploaded_doc.updated_by = User.Identity.Name;
                            uploaded_doc.updated_date = DateTime.Now;

                            // A remark row is added only when a remark was posted. Each one is a
                            // new active row under its own upper-case GUID key, so earlier remarks
                            // stay in the table.
                            if (doc_remark != null)
                            {
                                t_trx_uploaded_document_remarks doc_remarks = new t_trx_uploaded_document_remarks();
                                doc_remarks.id_trx_uploaded_doc_remarks = Guid.NewGuid().ToString().ToUpper();
                                doc_remarks.id_trx_uploaded_doc = doc.id_trx_uploaded_doc;
                                doc_remarks.doc_remark = doc_remark;
                                doc_remarks.is_active = true;
                                doc_remarks.created_by = User.Identity.Name;
                                doc_remarks.created_date = DateTime.Now;

                                _db.t_trx_uploaded_document_remarks.Add(doc_remarks);
                            }
                            sn += 1;
                        }


                        // to insert note
                        t_trx_license_notes license_note = new t_trx_license_notes();
                        // The note is written on every successful workflow step, even when Notes
                        // is null. Its wf_sn links it to the workflow item that was acted on.
                        license_note.id_trx_lic_notes = Guid.NewGuid().ToString().ToUpper();
                        license_note.id_trx_license = result.TrxLicenseViewModel.id_trx_license;
                        license_note.wf_sn = result.TrxWfViewModel.sn;
                        license_note.notes = model.Notes;
                        license_note.is_draft = false;
                        license_note.is_active = true;
                        license_note.created_by = User.Identity.Name;
                        license_note.created_date = DateTime.Now;
                        license_note.updated_by = User.Identity.Name;
                        license_note.updated_date = DateTime.Now;
                        _db.t_trx_license_notes.Add(license_note);

                        try
                        {
                            // The email is sent only after the save succeeds. If SendEmailRevise
                            // throws, the data is already committed but the user still lands on
                            // the error page.
                            _db.SaveChanges();

                            if (action_R)
                            {
                                // send email
                                SendEmailRevise(model);
                            }
                        }
                        catch (Exception)
                        {
                            // Returning from inside the outer try still runs the finally block, so
                            // the context is disposed on this path as well.
                            return RedirectToAction("InternalError", "Error");
                        }
                    }

                    finally
                    {
                        if (_db != null)
                            _db.Dispose();
                    }
                }

            }

            // list aircraft rating
            ViewBag.ratingdrop = new SelectList(MstLookupDAL.GetAircraftRattingList(), "id_lookup", "lookup_value");

            // list Air sim type
            ViewBag.airsimtypedrop = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");

            // Success, a failed validation and a workflow reply other than "1" all end on this
            // same redirect.
            return RedirectToAction("Index", "Home");
        }
    }

}
