/*
 * Handles the posted ACT01 approval decision for an SPPL licence application. It checks the post
 * against the copy the GET stored in TempData, maps the pressed button to a workflow action code
 * and sends it to the workflow service with the stored sn. Only when the service answers "1" does
 * it update the rating, PPC and medical certificate rows from the posted lists and record the
 * per-document satisfied flags and remarks. It also adds a note and, for a revise, sets the
 * licence status to REVISED. All changes go out in one SaveChanges, followed by a revise email
 * when revise was chosen.
 */
using PELDAREN.DAL;
using PELDAREN.ViewModels;
using PELDAREN.Helpers;
using PELDAREN.Services;
using System;
using System.Web;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Collections.Generic;
using System.Data.Entity.Validation;
using PELDAREN.Models;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System.Web.Mvc;
using Newtonsoft.Json.Serialization;
using System.Xml.Serialization;
using System.Runtime.Serialization.Json;
using System.Web.Configuration;
using System.Data.Entity;

namespace PELDAREN.Web.Controllers
{
    public partial class SPPLApplicantController : Controller
    {
        [HttpPost]
        [CustomAuthorize]
        [ValidateAntiForgeryToken]
        [AcceptVerbs(HttpVerbs.Post)]
        public ActionResult ApprovalAct01(SPPLApprovalFormViewModel model)
        {
            // The TempData copy from the GET is read once; a missing copy or a licence id that
            // differs from the posted one ends at the error page before anything is sent to the
            // workflow.
            SPPLApprovalFormViewModel result = TempData["approval_data"] as SPPLApprovalFormViewModel;
            if (result == null || result.TrxLicenseViewModel.id_trx_license != model.TrxLicenseViewModel.id_trx_license)
            {
                return RedirectToAction("InternalError", "Error");
            }

            if (ModelState.IsValid)
            {
                // A pressed submit button adds its name to the form data, so these flags record
                // which of the Y, N and R buttons was used.
                bool okClicked = Request.Form["action_Y"] != null;
                bool cancelClicked = Request.Form["action_N"] != null;
                bool reviseClicked = Request.Form["action_R"] != null;

                // jenis action workflow
                string action = WorkflowAction.GetWFActions(okClicked, cancelClicked, reviseClicked).Select(a => a.kode).FirstOrDefault();

                // Only a revise sets a new status here; for approve or cancel the licence row's
                // status is not changed by this action.
                string status_wf = null;

                if (reviseClicked)
                {
                    status_wf = WorkflowStatus.REVISED;
                }

                // melakukan action workflow berdasarkan sn dan status baru
                string r_wfact = "0";
                try
                {
                    // The sn comes from the stored TempData copy, not from the posted form, so the
                    // workflow item acted on is the one the form was opened for.
                    r_wfact = ServiceInterface.DoActionWorkflow(action, result.TrxWfViewModel.sn, Session["appCode"] as string);
                }
                catch (Exception)
                {
                    return RedirectToAction("InternalError", "Error");
                }

                // Any workflow result other than "1" skips every database write and falls through
                // to the Home redirect.
                if (r_wfact == "1")
                {
                    // The context is created by hand and released in the finally block below, so
                    // it is disposed whether the writes succeed or throw.
                    DbEntities db = new DbEntities();
                    try
                    {
                        // update trx_license
                        if (reviseClicked)
                        {
                            t_trx_license t_trx_license = db.t_trx_license.Where(x => x.id_trx_license == result.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                            t_trx_license.id_wf_status = status_wf;
                        }

                        // update trx_lic_aircraft_category_rating
                        foreach (var item in model.TrxLicAircraftCategoryRatingViewModel)
                        {
                            // Each posted rating row is found by its id and gets only its
                            // issued_date and audit fields updated; its other columns keep their
                            // stored values.
                            var t_trx_lic_aircraft_category_rating = db.t_trx_lic_aircraft_category_rating.Where(a => a.id_trx_category_rating == item.id_trx_category_rating).FirstOrDefault();
                            t_trx_lic_aircraft_category_rating.issued_date = item.issued_date;
                            t_trx_lic_aircraft_category_rating.updated_by = User.Identity.Name;
                            t_trx_lic_aircraft_category_rating.updated_date = DateTime.Now;
                        }

                        // update trx_lic_ppc
                        foreach (var item in model.TrxLicPpcViewModel)
                        {
                            // PPC rows take the simulator type, PIC, checked date and expiry date
                            // from the post.
                            var trx_lic_ppc = db.t_trx_lic_ppc.Where(a => a.id_trx_lic_ppc == item.id_trx_lic_ppc).FirstOrDefault();
                            trx_lic_ppc.id_air_sim_type = item.id_air_sim_type;
                            trx_lic_ppc.ppc_pic = item.ppc_pic;
                            trx_lic_ppc.checked_date = item.checked_date;
                            trx_lic_ppc.expired_date = item.expired_date;
                            trx_lic_ppc.updated_by = User.Identity.Name;
                            trx_lic_ppc.updated_date = DateTime.Now;
                        }

                        // update trx_lic_medical_certificate
                        foreach (var item in model.TrxLicMedicalCertificateViewModel)
                        {
                            // Medical certificate rows take the class number and validity dates;
                            // the class list offered by the GET depends on the licence's SOP type.
                            var t_trx_lic_medical_certificate = db.t_trx_lic_medical_certificate.Where(a => a.id_trx_lic_med_certi == item.id_trx_lic_med_certi).FirstOrDefault();
                            t_trx_lic_medical_certificate.med_certi_no = item.med_certi_no;
                            t_trx_lic_medical_certificate.from_date = item.from_date;
                            t_trx_lic_medical_certificate.until_date = item.until_date;
                            t_trx_lic_medical_certificate.updated_by = User.Identity.Name;
                            t_trx_lic_medical_certificate.updated_date = DateTime.Now;
                        }

                        int docIdx = 0;

                        // update trx_uploaded_document
                        List<TrxUploadedDocumentViewModel> listTrxUploadedDocumentViewModel = TrxUploadedDocumentDAL.GetListTrxUploadedDocumentByLicenseId(result.TrxLicenseViewModel.id_trx_license);
                        // The loop runs over the documents stored for this licence, not over the
                        // posted list, and looks up each one's posted values by id. Example: if
                        // the database holds documents A and B and the post carries only A with
                        // is_satisfied true and remark "ok", A becomes true and gets a remark row,
                        // while B gets is_satisfied null and no remark.
                        foreach (var doc in listTrxUploadedDocumentViewModel)
                        {
                            bool? is_satisfied = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).Select(a => a.is_satisfied).FirstOrDefault();
                            string doc_remark = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).Select(a => a.doc_remark).FirstOrDefault();

                            var t_trx_uploaded_document = db.t_trx_uploaded_document.Where(x => x.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).FirstOrDefault();
                            t_trx_uploaded_document.is_satisfied = is_satisfied;
                            t_trx_uploaded_document.updated_by = User.Identity.Name;
                            t_trx_uploaded_document.updated_date = DateTime.Now;

                            // A remark adds a new row each time instead of replacing earlier ones,
                            // so remarks build up as a history per document.
                            if (doc_remark != null)
                            {
                                db.t_trx_uploaded_document_remarks.Add(
                                    new t_trx_uploaded_document_remarks()
                                    {
                                        id_trx_uploaded_doc_remarks = Guid.NewGuid().ToString().ToUpper(),
                                        id_trx_uploaded_doc = doc.id_trx_uploaded_doc,
                                        doc_remark = doc_remark,
                                        is_active = true,
                                        created_by = User.Identity.Name,
                                        created_date = DateTime.Now,
                                    }
                                    );
                            }

                            docIdx++;
                        }

                        // update t_trx_license_notes
                        db.t_trx_license_notes.Add(
                            new t_trx_license_notes()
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
                            }
                        );

                        try
                        {
                            // This single call writes every tracked change above together: status,
                            // ratings, PPC, medical certificates, document flags, remarks and the
                            // note.
                            db.SaveChanges();

                            if (reviseClicked)
                            {
                                // The revise email goes out only after the save succeeds, and it
                                // is built from the posted model.
                                SendEmailRevise(model);
                            }
                        }
                        catch (Exception)
                        {
                            throw;
                        }
                    }
                    finally
                    {
                        // The finally block runs on both success and exception, so the context is
                        // released before the redirect or the rethrown error.
                        if (db != null) db.Dispose();
                    }
                }
            }

            ViewBag.ratingdrop = new SelectList(MstLookupDAL.GetAircraftRattingList(), "id_lookup", "lookup_value");
            ViewBag.airsimtypedrop = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");

            // Every path that does not reach the error page ends at Home, including an invalid
            // model state and a workflow result other than "1".
            return RedirectToAction("Index", "Home");
        }
    }
}
