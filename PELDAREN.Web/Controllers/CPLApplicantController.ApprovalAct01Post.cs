/*
 * Handles the approval form post for a CPL licence application. The action first checks the posted
 * licence against the approval data kept in TempData. It then turns the pressed button into a
 * workflow action code and sends that code to the workflow service with the stored serial number.
 * Only when the service replies "1" does it write the reviewer's edits to the licence's technical
 * note, medical certificates, ratings, PPC checks, uploaded documents and a new note row. All of
 * these changes go through one DbEntities context and are saved by a single SaveChanges. The
 * workflow call comes before that save, so a failed save sends the user to the error page after
 * the workflow has already acted.
 */
using PELDAREN.DAL;
using PELDAREN.Helpers;
using PELDAREN.Models;
using PELDAREN.ViewModels;
using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using PELDAREN.Services;

namespace PELDAREN.Web.Controllers
{
    public partial class CPLApplicantController : Controller
    {
        /// <summary>
        /// Runs only for users accepted by CustomAuthorize and for posts that carry a valid
        /// anti-forgery token, so a form built outside the site's own page is rejected before this
        /// code runs.
        /// </summary>
        [HttpPost]
        [CustomAuthorize]
        [ValidateAntiForgeryToken]
        [AcceptVerbs(HttpVerbs.Post)]
        public ActionResult ApprovalAct01(CPLApprovalFormViewModel model)
        {
            // The workflow serial number and licence id come from TempData set by an earlier
            // request, not from the posted model, so the posted form cannot redirect the action to
            // another application; TempData that holds another licence (an approval page opened
            // later in the same session) sends the post to the error page.
            var result = TempData["approval_data"] as CPLApprovalFormViewModel;
            // Reading TempData consumes the entry for this request, so a second post of the same
            // form, or a post with no approval page opened first, finds null here.
            if (result == null || result.TrxLicenseViewModel.id_trx_license != model.TrxLicenseViewModel.id_trx_license)
            {
                // Nothing has been sent to the workflow or the database at this point.
                return RedirectToAction("InternalError", "Error");
            }

            // An invalid model skips the workflow call and every write, and falls through to the
            // Home redirect with no error shown.
            if (ModelState.IsValid)
            {
                // Browsers send the name of the submit button that was clicked and leave out the
                // others, so whether each key is present shows which of the three buttons the
                // reviewer pressed.
                bool actionY = Request.Form["action_Y"] != null;
                bool actionN = Request.Form["action_N"] != null;
                bool actionR = Request.Form["action_R"] != null;

                // Only the kode of the first action returned is used; if the list is empty, the
                // action is null and is still passed to the service.
                string action = (WorkflowAction.GetWFActions(actionY, actionN, actionR).Select(a => a.kode)).FirstOrDefault();
                string status = null;
                // The status is set only for a revise; for the other actions it stays null and the
                // licence row itself is never touched.
                if (actionR)
                {
                    status = WorkflowStatus.REVISED;
                }
                string done = "0";
                try
                {
                    // The serial number comes from the TempData copy, not from the form, and the
                    // session app code becomes null when it is missing or is not a string.
                    done = ServiceInterface.DoActionWorkflow(action, result.TrxWfViewModel.sn, Session["appCode"] as string);

                }
                catch (Exception)
                {
                    // Any exception thrown by the service is swallowed here and shown only as the
                    // generic error page; no database change has been made yet.
                    return RedirectToAction("InternalError", "Error");

                }
                // Any reply other than exactly "1" skips all database writes, and the user still
                // lands on Home.
                if (done == "1")
                {
                    // Each change below is only tracked by this context until the single
                    // SaveChanges call, so a failure there leaves none of these rows written.
                    using (DbEntities db = new DbEntities())
                    {
                        if (actionR)
                        {
                            // The licence is located by the id taken from TempData, not by the
                            // posted id.
                            t_trx_license row = (from x in db.t_trx_license where x.id_trx_license == result.TrxLicenseViewModel.id_trx_license select x).FirstOrDefault();
                            row.id_wf_status = status;
                            row.updated_by = User.Identity.Name;
                            row.updated_date = DateTime.Now;
                        }

                        // This id limits every child lookup below to this licence, so a posted
                        // child id that belongs to another licence matches nothing and is skipped.
                        string id_trx_license = result.TrxLicenseViewModel.id_trx_license;

                        // The note is matched on both the posted note id and the licence id; when
                        // nothing matches, a new note is created instead of failing.
                        t_trx_lic_technical_note s = (from a in db.t_trx_lic_technical_note where a.id_trx_technical_note == model.TrxLicTechnicalNoteViewModel.id_trx_technical_note && a.id_trx_license == id_trx_license select a).FirstOrDefault();
                        if (s != null)
                        {
                            s.id_trx_license = result.TrxLicenseViewModel.id_trx_license;
                            // A null posted answer is stored as false, so an unanswered checkbox
                            // counts as not satisfied.
                            s.is_satisfied = model.TrxLicTechnicalNoteViewModel.is_satisfied ?? false;
                            s.technical_notes = model.TrxLicTechnicalNoteViewModel.technical_notes;

                            s.updated_by = User.Identity.Name;
                            s.updated_date = DateTime.Now;
                        }
                        else
                        {
                            // The new key is a GUID in upper case, in the 36-character hyphenated
                            // form.
                            t_trx_lic_technical_note row = new t_trx_lic_technical_note
                            {
                                id_trx_technical_note = Guid.NewGuid().ToString().ToUpper(),
                                id_trx_license = result.TrxLicenseViewModel.id_trx_license,
                                is_satisfied = model.TrxLicTechnicalNoteViewModel.is_satisfied ?? false,
                                technical_notes = model.TrxLicTechnicalNoteViewModel.technical_notes,
                                is_active = true,
                                created_by = User.Identity.Name,
                                created_date = DateTime.Now
                            };

                            db.t_trx_lic_technical_note.Add(row);

                        }


                        if (model.TrxLicMedicalCertificateViewModel != null)
                        {
                            foreach (var item in model.TrxLicMedicalCertificateViewModel)
                            {
                                // Only current rows are edited (is_history false); history rows
                                // and ids that do not match are left alone, and no certificate is
                                // ever added here.
                                t_trx_lic_medical_certificate med_cert = (from a in db.t_trx_lic_medical_certificate where a.id_trx_lic_med_certi == item.id_trx_lic_med_certi && a.id_trx_license == id_trx_license && a.is_history == false select a).FirstOrDefault();

                                if (med_cert != null)
                                {
                                    med_cert.med_certi_no = item.med_certi_no;
                                    med_cert.from_date = item.from_date;
                                    med_cert.until_date = item.until_date;

                                    med_cert.updated_by = User.Identity.Name;
                                    med_cert.updated_date = DateTime.Now;
                                }
                            }
                        }

                        // Each rating or check row is updated only when its id matches a row of
                        // this licence; ids that do not match are ignored and never inserted. A
                        // licence without category rating or check rows posts neither list.
                        if (model.TrxLicAircraftCategoryRatingViewModel != null)
                        {
                            foreach (var item in model.TrxLicAircraftCategoryRatingViewModel)
                            {
                                t_trx_lic_aircraft_category_rating rating = (from a in db.t_trx_lic_aircraft_category_rating where a.id_trx_category_rating == item.id_trx_category_rating && a.id_trx_license == id_trx_license select a).FirstOrDefault();

                                if (rating != null)
                                {
                                    // Only the issued date comes from the form; the rating itself
                                    // is not changed.
                                    rating.issued_date = item.issued_date;
                                    rating.updated_date = DateTime.Now;
                                    rating.updated_by = User.Identity.Name;
                                }

                            }
                        }

                        if (model.TrxLicPpcViewModel != null)
                        {
                            foreach (var item in model.TrxLicPpcViewModel)
                            {
                                t_trx_lic_ppc ppc = (from a in db.t_trx_lic_ppc where a.id_trx_lic_ppc == item.id_trx_lic_ppc && a.id_trx_license == id_trx_license select a).FirstOrDefault();

                                if (ppc != null)
                                {
                                    // The simulator type, pilot-in-command flag and both dates are
                                    // copied from the form as posted, including any null dates.
                                    ppc.id_air_sim_type = item.id_air_sim_type;
                                    ppc.ppc_pic = item.ppc_pic;
                                    ppc.checked_date = item.checked_date;
                                    ppc.expired_date = item.expired_date;
                                    ppc.updated_by = User.Identity.Name;
                                    ppc.updated_date = DateTime.Now;
                                }
                            }
                        }

                        if (model.TrxLicInstrumentRatingViewModel != null)
                        {

                            foreach (var item in model.TrxLicInstrumentRatingViewModel)
                            {
                                t_trx_lic_instrument_rating instrument_rating = (from x in db.t_trx_lic_instrument_rating where x.id_trx_lic_instrument_rating == item.id_trx_lic_instrument_rating && x.id_trx_license == id_trx_license select x).FirstOrDefault();

                                if (instrument_rating != null)
                                {
                                    // Only the check and expiry dates are copied from the form.
                                    instrument_rating.checked_date = item.checked_date;
                                    instrument_rating.expired_date = item.expired_date;

                                    instrument_rating.updated_by = User.Identity.Name;
                                    instrument_rating.updated_date = DateTime.Now;

                                }



                            }
                        }

                        foreach (var item in model.TrxLicAircraftTypeRatingViewModel)
                        {
                            // Uses the same match on the row id and this licence's id as the lists
                            // above; only issued_date is copied.
                            t_trx_lic_aircraft_type_rating type_rating = (from a in db.t_trx_lic_aircraft_type_rating where a.id_trx_type_rating == item.id_trx_type_rating && a.id_trx_license == id_trx_license select a).FirstOrDefault();

                            if (type_rating != null)
                            {
                                type_rating.issued_date = item.issued_date;
                                type_rating.updated_date = DateTime.Now;
                                type_rating.updated_by = User.Identity.Name;
                            }
                            
                        }

                        // Posted document rows are matched by their 1-based order_doc against the
                        // position of each stored document in the list, so both must be in the
                        // same order. For example, the third stored document takes the entry with
                        // order_doc 3.
                        int i = 0;
                        // The DAL list supplies only ids and order, and each row is reloaded from
                        // this context below so its change is included in the single save.
                        var list = TrxUploadedDocumentDAL.GetListTrxUploadedDocumentByLicenseId(result.TrxLicenseViewModel.id_trx_license);
                        foreach (var doc in list)
                        {
                            // When no entry has the matching order_doc, is_satisfied becomes null and
                            // no remark is added for that document.
                            bool? is_satisfied = model.MstDocUploadViewModel.Where(a => a.order_doc == i + 1).Select(a => a.is_satisfied).FirstOrDefault();
                            // If several posted entries share the same order_doc, the first one
                            // supplies both the flag and the remark.
                            string doc_remark = model.MstDocUploadViewModel.Where(a => a.order_doc == i + 1).Select(a => a.doc_remark).FirstOrDefault();

                            t_trx_uploaded_document doc_row = (from x in db.t_trx_uploaded_document where x.id_trx_uploaded_doc == doc.id_trx_uploaded_doc select x).FirstOrDefault();
                            // A document with no matching entry has any earlier is_satisfied value
                            // cleared to null.
                            doc_row.is_satisfied = is_satisfied;
                            doc_row.updated_by = User.Identity.Name;
                            doc_row.updated_date = DateTime.Now;

                            // Each post that carries a remark adds a new remark row; earlier
                            // remarks are kept and never edited.
                            if (doc_remark != null)
                            {
                                t_trx_uploaded_document_remarks doc_remark_row = new t_trx_uploaded_document_remarks
                                {
                                    id_trx_uploaded_doc_remarks = Guid.NewGuid().ToString().ToUpper(),
                                    id_trx_uploaded_doc = doc.id_trx_uploaded_doc,
                                    doc_remark = doc_remark,
                                    is_active = true,
                                    created_by = User.Identity.Name,
                                    created_date = DateTime.Now,
                                };

                                db.t_trx_uploaded_document_remarks.Add(doc_remark_row);
                            }

                            i++;

                        }

                        // Every successful action adds one non-draft note tied to the workflow
                        // serial number, so the notes form a per-step history of the licence.
                        t_trx_license_notes notes_row = new t_trx_license_notes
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
                        };

                        db.t_trx_license_notes.Add(notes_row);

                        try
                        {
                            // The revise email is sent only after the save succeeds; an exception
                            // from the email also leads to the error page, even though the data is
                            // already saved.
                            db.SaveChanges();

                            if (actionR)
                            {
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
            ViewBag.ratingdrop = new SelectList(MstLookupDAL.GetAircraftRattingList(), "id_lookup", "lookup_value");
            ViewBag.airsimtypedrop = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");


            // Every path that gets past the service call ends here, including an invalid model
            // state and a service reply other than "1".
            return RedirectToAction("Index", "Home");


        }
    }
}
