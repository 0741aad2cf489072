/*
 * Runs the approval step of a license workflow. ApprovalAct01 reads which of approve, reject or
 * revise was pressed and passes the matching action code to ServiceInterface. Only when that call
 * returns "1" does it write the reviewer's edits through one DbEntities context and save them
 * together: license remarks, document satisfaction and remarks, type ratings, competency and
 * recurrent checks, medical dates and a note. ApprovalAct02 fills ViewBag flags and lists for the
 * ACT02 activity, loads the license model, keeps it in TempData and renders the shared Approval
 * view.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;

using PELDAREN.Helpers;
using PELDAREN.DAL;
using PELDAREN.Models;
using PELDAREN.Services;
using System.Net.Mail;
using PELDAREN.ViewModels;

namespace PELDAREN.Web.Controllers
{
    public partial class FELApplicantController : Controller
    {
                
        #region Approval
        [HttpPost]
        [ValidateAntiForgeryToken]
        [CustomAuthorize]
        [AcceptVerbs(HttpVerbs.Post)]
        public ActionResult ApprovalAct01(FELApprovalViewModel model)
        {
            // An invalid model skips the workflow call and every database write, but still
            // redirects to Home.
            if (ModelState.IsValid)
            {
                bool approveClicked;
                bool rejectClicked;
                bool reviseClicked;

                // A browser posts only the submit button that was clicked, so at most one of these
                // flags is normally true.
                approveClicked = (Request.Form["action_Y"] != null) ? true : false;
                rejectClicked = (Request.Form["action_N"] != null) ? true : false;
                reviseClicked = (Request.Form["action_R"] != null) ? true : false;
                // The first matching action's kode becomes the workflow action code; if
                // GetWFActions returns nothing, e is the default value.
                var e = WorkflowAction.GetWFActions(approveClicked, rejectClicked, reviseClicked)
                        .Select(a => a.kode).FirstOrDefault();

                string response = null;
                // Only revise sets a status here; approve and reject leave the license's
                // id_wf_status unchanged in this method.
                if (reviseClicked)
                {
                    response = WorkflowStatus.REVISED;
                }

                string result = "0";
                try
                {
                    // The workflow step runs before any database change. If it throws, nothing
                    // below is saved and the user goes to the error page.
                    result = ServiceInterface.DoActionWorkflow(e, model.TrxWfViewModel.sn, Session["appCode"] as string);
                }
                catch (Exception)
                {
                    //render Internal Server Error page
                    return RedirectToAction("InternalError", "Error");
                }

                // Any result other than "1" skips every save and falls through to the Home
                // redirect.
                if (result == "1")
                {
                    using (var ctx = new DbEntities())
                    {
                        #region License

                        // The posted remarks and endorsement limitation overwrite the stored
                        // values.
                        t_trx_license license = ctx.t_trx_license.Where(x => x.id_trx_license == model.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                        license.remarks_references = model.TrxLicenseViewModel.remarks_references;
                        license.endorsement_limitation = model.TrxLicenseViewModel.endorsement_limitation;
                        license.updated_by = User.Identity.Name;
                        license.updated_date = DateTime.Now;
                        if (reviseClicked)
                        {
                            license.id_wf_status = response;
                        }

                        #endregion

                        #region upload document

                        int check = 0;
                        // The loop walks the documents stored for the license, not the posted
                        // list. Posted rows with no stored document are ignored. A stored document
                        // with no posted row gets is_satisfied set to null, and no remark row is
                        // added for it.
                        var listUploaded = TrxUploadedDocumentDAL.GetListTrxUploadedDocumentByLicenseId(model.TrxLicenseViewModel.id_trx_license);
                        foreach (var doc in listUploaded)
                        {
                            bool? valueSatisfied = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).Select(a => a.is_satisfied).FirstOrDefault();
                            string docRemark = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).Select(a => a.doc_remark).FirstOrDefault();
                            // The entity is reloaded from ctx so this context tracks the change
                            // and the SaveChanges below writes it.
                            var data = ctx.t_trx_uploaded_document.Where(x => x.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).FirstOrDefault();
                            data.is_satisfied = valueSatisfied;
                            data.updated_by = User.Identity.Name;
                            data.updated_date = DateTime.Now;

                            // A remark row is added for any non-null remark, including an empty
                            // string. Each submission adds a new row rather than editing an
                            // earlier one.
                            if (docRemark != null)
                            {
                                ctx.t_trx_uploaded_document_remarks.Add(new t_trx_uploaded_document_remarks
                                {
                                    id_trx_uploaded_doc_remarks = Guid.NewGuid().ToString().ToUpper(),
                                    id_trx_uploaded_doc = doc.id_trx_uploaded_doc,
                                    doc_remark = docRemark,
                                    is_active = true,
                                    created_by = User.Identity.Name,
                                    created_date = DateTime.Now
                                });
                            }
                            check++;
                        }
                        #endregion

                        #region TrxLicAircraftTypeRating
                        // This loop and the three after it walk the posted lists. Each copies only
                        // the date fields onto the stored row with the same id and stamps the
                        // updater. Here only issued_date is taken.
                        foreach (var item in model.TrxLicAircraftTypeRatingViewModel)
                        {
                            var data = ctx.t_trx_lic_aircraft_type_rating.Where(a => a.id_trx_type_rating == item.id_trx_type_rating).FirstOrDefault();
                            data.issued_date = item.issued_date;
                            data.updated_date = DateTime.Now;
                            data.updated_by = User.Identity.Name;
                        }
                        #endregion

                        #region TrxLicCompetencyCheck
                        // Both checked_date and expired_date are copied, so a cleared date in the
                        // form clears it in the database.
                        foreach (var item in model.TrxLicCompetencyCheckViewModel)
                        {
                            var data = ctx.t_trx_lic_competency_check.Where(a => a.id_trx_lic_competency_check == item.id_trx_lic_competency_check).FirstOrDefault();
                            data.checked_date = item.checked_date;
                            data.expired_date = item.expired_date;
                            data.updated_date = DateTime.Now;
                            data.updated_by = User.Identity.Name;


                        }
                        #endregion

                        #region Recurrent
                        foreach (var item in model.TrxLicRecurrentTypeOfAircraftViewModel)
                        {
                            var data = ctx.t_trx_lic_recurrent_type_of_aircraft.Where(a => a.id_trx_recurrent_type == item.id_trx_recurrent_type).FirstOrDefault();
                            data.checked_date = item.checked_date;
                            data.expired_date = item.expired_date;
                            data.updated_date = DateTime.Now;
                            data.updated_by = User.Identity.Name;


                        }
                        #endregion

                        #region Medically Fit To Fly
                        // The medical certificate validity range comes from from_date and
                        // until_date.
                        foreach (var item in model.TrxLicMedicalCertificateViewModel)
                        {
                            var data = ctx.t_trx_lic_medical_certificate.Where(a => a.id_trx_lic_med_certi == item.id_trx_lic_med_certi).FirstOrDefault();
                            data.from_date = item.from_date;
                            data.until_date = item.until_date;
                            data.updated_by = User.Identity.Name;
                            data.updated_date = DateTime.Now;


                        }
                        #endregion
                        #region Notes
                        // Each submission adds one non-draft note, tied to both the license and
                        // the workflow serial number.
                        ctx.t_trx_license_notes.Add(new t_trx_license_notes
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
                        #endregion

                        try
                        {
                            // One commit for every change tracked above.
                            ctx.SaveChanges();

                            // The revise email is sent only after a successful save. If sending
                            // throws, the same handler shows the error page, but the data is
                            // already committed.
                            if (reviseClicked)
                            {
                                SendEmailRevise(model);
                            }

                        }
                        catch (Exception)
                        {
                            //render Internal Server Error page
                            return RedirectToAction("InternalError", "Error");
                        }
                    }
                }

            }

            // Reached after a successful save, an invalid model, or a workflow result other than
            // "1".
            return RedirectToAction("Index", "Home");
        }

        [CustomAuthorize]
        public ActionResult ApprovalAct02(string p_sn, string p_id_trx_license)
        {
            ViewBag.Logs = true;
            ViewBag.UploadDocumentForm = true;
            ViewBag.RemarkLog = true;
            // The flags (true, false, true) offer approve and revise, with reject left out at this
            // step.
            ViewBag.WFActions = WorkflowAction.GetWFActions(true, false, true);
            // The dropdown uses id_lookup as the value and lookup_value as the shown text.
            ViewBag.AircraftOrSIM = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");

            FELApprovalViewModel model = GetLicenseFELDetailBySnAndId(p_sn, p_id_trx_license);
            // The loaded model's activity name is overwritten so the shared view and its post
            // treat it as ACT02.
            model.wf_activity_name = "ACT02";

            // TempData holds the model so the following request can read it.
            TempData["approval_data"] = model;

            return View("Approval", model);
        }
        #endregion
    }
}
