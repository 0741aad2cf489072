/*
 * Handles the officer's post for the first PPL approval step. The post goes ahead only when the
 * approval detail kept in TempData names the same licence as the form. The pressed button becomes
 * a workflow action code, which is sent to the workflow service with the session's application
 * code. Only when the service answers "1" are the licence status, technical note, ratings, checks,
 * certificates, document judgements, remarks, a note row and a log row staged on one DbEntities
 * context and saved together. A revision then sends an e-mail, and every path ends in a redirect.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using PELDAREN.DAL;
using PELDAREN.Helpers;
using PELDAREN.ViewModels;
using PELDAREN.Models;
using PELDAREN.Services;
using Newtonsoft.Json;

namespace PELDAREN.Web.Controllers
{
    public partial class PPLApplicantController : Controller
    {

        #region Approval

        [CustomAuthorize]
        [HttpPost]
        [ValidateAntiForgeryToken]
        [AcceptVerbs(HttpVerbs.Post)]
        public ActionResult ApprovalAct01(PPLApprovalFormViewModel model)
        {
            // Reading TempData removes the entry after this request, so a repeated post finds null
            // and goes to the error page. A detail stored by a later approval page for another
            // licence fails the id check too.
            PPLApprovalFormViewModel result = TempData["approval_data"] as PPLApprovalFormViewModel;
            if (result == null || result.TrxLicenseViewModel.id_trx_license != model.TrxLicenseViewModel.id_trx_license)
            {
                return RedirectToAction("InternalError", "Error");
            }

            // An invalid model skips the workflow call and all writes and falls through to the
            // Home redirect.
            if (ModelState.IsValid)
            {
                // The pressed submit button arrives as a form key; only its presence counts, not
                // its value.
                bool is_Y = (Request.Form["action_Y"] != null) ? true : false;
                bool is_N = (Request.Form["action_N"] != null) ? true : false;
                bool is_R = (Request.Form["action_R"] != null) ? true : false;

                // Only the first code for the set flags is sent; with no flag set this can be
                // null.
                String actions = WorkflowAction.GetWFActions(is_Y, is_N, is_R).Select(a => a.kode).FirstOrDefault();
                String nextWFStatus = null;
                // Only a revision changes the licence status; approval and rejection leave the
                // licence row as the workflow set it.
                if (is_R)
                {
                    nextWFStatus = WorkflowStatus.REVISED;
                }

                #region Do a service

                String json_res = "0";

                try
                {
                    // The workflow action runs before any database write, so if SaveChanges later
                    // fails the workflow has moved on while the records stay unchanged.
                    json_res = ServiceInterface.DoActionWorkflow(actions,
                                                                 model.TrxWfViewModel.sn,
                                                                 Session["appCode"] as String);
                }
                catch (Exception)
                {
                    return RedirectToAction("InternalError", "Error");
                }

                #endregion

                // Any answer other than "1" skips every write but still redirects home as if the
                // action succeeded.
                if (json_res == "1")
                {
                    DbEntities dbe = new DbEntities();
                    try
                    {
                        if (is_R)
                        {
                            // The licence id comes from the TempData detail; the check above makes
                            // it equal to the posted one.
                            var license = dbe.t_trx_license.Where(x => x.id_trx_license == result.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                            license.id_wf_status = nextWFStatus;
                            license.updated_by = User.Identity.Name;
                            license.updated_date = DateTime.Now;
                        }
                        // The technical note is found by the posted id. When no row matches, a new
                        // note is created for the licence, so the first action creates it and
                        // later ones update it.
                        var technical_note = dbe.t_trx_lic_technical_note.Where(a => a.id_trx_technical_note == model.TrxLicTechnicalNoteViewModel.id_trx_technical_note).FirstOrDefault();
                        if (technical_note != null)
                        {
                            technical_note.id_trx_license = result.TrxLicenseViewModel.id_trx_license;
                            // An unanswered satisfied flag is stored as false rather than null.
                            technical_note.is_satisfied = model.TrxLicTechnicalNoteViewModel.is_satisfied ?? false;
                            technical_note.technical_notes = model.TrxLicTechnicalNoteViewModel.technical_notes;
                            technical_note.updated_by = User.Identity.Name;
                            technical_note.updated_date = DateTime.Now;
                        }
                        else
                        {
                            dbe.t_trx_lic_technical_note.Add(new t_trx_lic_technical_note()
                            {
                                id_trx_technical_note = Guid.NewGuid().ToString().ToUpper(),
                                id_trx_license = model.TrxLicenseViewModel.id_trx_license,
                                is_satisfied = model.TrxLicTechnicalNoteViewModel.is_satisfied ?? false,
                                technical_notes = model.TrxLicTechnicalNoteViewModel.technical_notes,
                                is_active = true,
                                created_by = User.Identity.Name,
                                created_date = DateTime.Now
                            });
                        }

                        // In these three loops the posted rows drive the updates: each overwrites
                        // the stored row with the same id, and stored rows the form leaves out are
                        // unchanged.
                        foreach (var item in model.TrxLicAircraftCategoryRatingViewModel)
                        {
                            var v = dbe.t_trx_lic_aircraft_category_rating.Where(a => a.id_trx_category_rating == item.id_trx_category_rating).FirstOrDefault();
                            v.issued_date = item.issued_date;
                            v.updated_by = User.Identity.Name;
                            v.updated_date = DateTime.Now;
                        }

                        foreach(var item in model.TrxLicPpcViewModel)
                        {
                            var v = dbe.t_trx_lic_ppc.Where(a => a.id_trx_lic_ppc == item.id_trx_lic_ppc).FirstOrDefault();
                            v.id_air_sim_type = item.id_air_sim_type;
                            v.ppc_pic = item.ppc_pic;
                            v.checked_date = item.checked_date;
                            v.expired_date = item.expired_date;
                            v.updated_by = User.Identity.Name;
                            v.updated_date = DateTime.Now;
                        }

                        foreach (var item in model.TrxLicMedicalCertificateViewModel)
                        {
                            var v = dbe.t_trx_lic_medical_certificate.Where(a => a.id_trx_lic_med_certi == item.id_trx_lic_med_certi).FirstOrDefault();
                            v.from_date = item.from_date;
                            v.until_date = item.until_date;
                            v.updated_by = User.Identity.Name;
                            v.updated_date = DateTime.Now;
                        }

                        int i = 0;
                        // Here the stored documents, not the posted list, decide which rows are
                        // updated, so posted entries with no stored upload are ignored.
                        var result_upd = TrxUploadedDocumentDAL.GetListTrxUploadedDocumentByLicenseId(model.TrxLicenseViewModel.id_trx_license);
                        foreach (var item in result_upd)
                        {
                            // Form rows are matched by uploaded-document id. A stored document
                            // with no posted row gets the default value for is_satisfied and no
                            // remark.
                            var is_satisfied = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == item.id_trx_uploaded_doc).Select(a => a.is_satisfied).FirstOrDefault();
                            var doc_remark = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == item.id_trx_uploaded_doc).Select(a => a.doc_remark).FirstOrDefault();
                            var doc = dbe.t_trx_uploaded_document.Where(x => x.id_trx_uploaded_doc == item.id_trx_uploaded_doc).FirstOrDefault();
                            doc.is_satisfied = is_satisfied;
                            doc.updated_by = User.Identity.Name;
                            doc.updated_date = DateTime.Now;

                            // A remark row is added only when the form sent one, so earlier
                            // remarks stay as history and are never overwritten.
                            if (doc_remark != null)
                            {
                                dbe.t_trx_uploaded_document_remarks.Add(new t_trx_uploaded_document_remarks()
                                {
                                    id_trx_uploaded_doc_remarks = Guid.NewGuid().ToString().ToUpper(),
                                    id_trx_uploaded_doc = item.id_trx_uploaded_doc,
                                    doc_remark = doc_remark,
                                    is_active = true,
                                    created_by = User.Identity.Name,
                                    created_date = DateTime.Now
                                });
                            }
                            i++;
                        }

                        // A note row is added on every successful action, tagged with the workflow
                        // sn so notes can be told apart by step.
                        dbe.t_trx_license_notes.Add(new t_trx_license_notes()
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

                        // The log message says REVISED when the revise button was pressed and
                        // APPROVED otherwise.
                        dbe.t_trx_log.Add(new t_trx_log()
                        {
                            id = System.Guid.NewGuid().ToString().ToUpper(),
                            id_tx = model.TrxLicenseViewModel.id_trx_license,
                            origin_table = String.Empty,
                            log_type = LogStatus.LOGTYPE,
                            message = LogStatus.MessageFormat(LogStatus.UPDATED,
                                                              is_R ? LogStatus.REVISED : LogStatus.APPROVED),
                            status = LogStatus.SUCCESS,
                            created_by = User.Identity.Name,
                            created_dt = DateTime.Now,
                        });

                        try
                        {
                            // One SaveChanges commits all staged rows together. The revision
                            // e-mail is sent only after that commit, and an error in either step
                            // sends the user to the error page, although an e-mail failure comes
                            // after the data is already stored.
                            dbe.SaveChanges();
                            if (is_R)
                            {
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
                        // The finally block disposes the context on every exit, including the
                        // error redirect returned from inside the try.
                        if (dbe != null)
                        {
                            dbe.Dispose();
                        }
                    }

                }
            }

            // Reached after an invalid model, after a workflow answer other than "1", or after a
            // successful save.
            return RedirectToAction("Index", "Home");
        }

        #endregion
    }
}
