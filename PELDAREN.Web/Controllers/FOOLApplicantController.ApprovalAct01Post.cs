/*
 * Handles the ACT01 approval submit for a FOOL application. It first checks that the application
 * loaded by the GET and held in TempData has the same license id as the post. It then works out
 * which action button was pressed and reports that action to the workflow service, using the
 * serial number held on the server. Only when the service returns "1" does it set REVISED status
 * on a revise, update each stored document's satisfied flag and remarks, copy posted dates onto
 * existing rating, check and certificate rows, and add a license note, all committed in one
 * SaveChanges before any revision email. Failures go to the error page; every other path ends on
 * the home page.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using PELDAREN.DAL;
using PELDAREN.ViewModels;
using System.Data.Entity;
using PELDAREN.Helpers;

namespace PELDAREN.Web.Controllers
{
    public partial class FOOLApplicantController : Controller
    {
        //packing a record notes, trx license, trx wf,
        [CustomAuthorize]
        [ValidateAntiForgeryToken]
        [AcceptVerbs(HttpVerbs.Post)]
        [HttpPost]
        public ActionResult ApprovalAct01(FOOLApprovalFormViewModel model)
        {
            // Reading TempData consumes the entry set by the GET, so a second post of the same
            // form finds nothing and goes to the error page.
            var result = TempData["approval_data"] as FOOLApprovalFormViewModel;
            // Comparing license ids stops a post for one application from being applied using
            // another application's loaded data.
            if (result == null || result.TrxLicenseViewModel.id_trx_license != model.TrxLicenseViewModel.id_trx_license)
            {
                return RedirectToAction("InternalError", "Error");
            }
            // An invalid model skips all work and falls through to the home redirect.
            if (ModelState.IsValid )
            {
                // Each flag is true only if the button with that name was part of the submitted
                // form.
                bool Y = Request.Form["action_Y"] != null ? true : false;
                bool N = Request.Form["action_N"] != null ? true : false;
                bool R = Request.Form["action_R"] != null ? true : false;

                // The action code sent to the workflow is the kode of the first action returned
                // for these flags.
                var act =
                WorkflowAction
                    .GetWFActions(Y, N, R)
                    .Select(a => a.kode).FirstOrDefault();

                // status stays null unless revising, and it is only written to the license in the
                // revise branch.
                var status = (string)null;

                if (R)
                {
                    status = WorkflowStatus.REVISED;
                }
                // The default of "0" means the database work below runs only on an explicit "1"
                // from the service.
                var R_DoAction = "0";

                try
                {
                    // The serial number comes from the TempData copy and the application code from
                    // session. A thrown error goes to the error page before anything is saved.
                    R_DoAction = Services.ServiceInterface.DoActionWorkflow(act, result.TrxWfViewModel.sn, Session["appCode"] as string);
                }
                catch (Exception)
                {
                    return RedirectToAction("InternalError", "Error");
                }

                if (R_DoAction == "1")
                {
                    using (var db = new Models.DbEntities())
                    {
                        // On a revise, the license row is loaded and its status set to REVISED.
                        // Other actions leave id_wf_status unchanged here.
                        if (R)
                        {
                            var license = db.t_trx_license.Where(x => x.id_trx_license == result.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                            license.id_wf_status = status;
                        }
                        int i = 0;


                        // Documents are listed from the database by license id, so only documents
                        // already stored for this application are updated. Posted entries with
                        // other ids are ignored.
                        var uploadedDocumentLists = DAL.TrxUploadedDocumentDAL.GetListTrxUploadedDocumentByLicenseId(result.TrxLicenseViewModel.id_trx_license);
                        foreach (var doc in uploadedDocumentLists)
                        {

                            // The satisfied flag and remark are found by matching
                            // id_trx_uploaded_doc in the posted list. With no match both are null,
                            // so is_satisfied is set to null.
                            var new_checked =
                            model
                            .MstDocUploadViewModel
                            .Where(a => a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).Select(a => a.is_satisfied).FirstOrDefault();
                            var remark =
                            model
                            .MstDocUploadViewModel
                            .Where(a => a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).Select(a => a.doc_remark).FirstOrDefault();
                            var new_doc = db.t_trx_uploaded_document.Where(x => x.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).FirstOrDefault();
                            new_doc.is_satisfied = new_checked;
                            new_doc.updated_by = User.Identity.Name;
                            new_doc.updated_date = DateTime.Now;

                            // A non-null remark adds a new remark row rather than editing an
                            // earlier one.
                            if (remark != null)
                            {
                                db.t_trx_uploaded_document_remarks.Add(new Models.t_trx_uploaded_document_remarks()
                                {
                                    id_trx_uploaded_doc_remarks = Guid.NewGuid().ToString().ToUpper(),
                                    id_trx_uploaded_doc = doc.id_trx_uploaded_doc,
                                    doc_remark = remark,
                                    is_active = true,
                                    created_by = User.Identity.Name,
                                    created_date = DateTime.Now
                                });
                            }
                            i++;
                        }

                        #region Aircraft Rating Check
                        // The type rating, competency check and recurrent lists are iterated
                        // without a null check, so the form must post them. Each posted id must
                        // match an existing row, whose dates and audit fields are overwritten.
                        foreach (var item in model.TrxLicAircraftTypeRatingViewModel)
                        {
                            var modeldata = db.t_trx_lic_aircraft_type_rating.Where(a => a.id_trx_type_rating == item.id_trx_type_rating).FirstOrDefault();

                            modeldata.issued_date = item.issued_date;
                            modeldata.updated_date = DateTime.Now;
                            modeldata.updated_by = User.Identity.Name;

                        }

                        foreach (var item in model.TrxLicCompetencyCheckViewModel)
                        {
                            var Competency = db.t_trx_lic_competency_check.Where(x => x.id_trx_lic_competency_check == item.id_trx_lic_competency_check).FirstOrDefault();

                            Competency.checked_date = item.checked_date;
                            Competency.expired_date = item.expired_date;
                            Competency.updated_by = User.Identity.Name;
                            Competency.updated_date = DateTime.Now;
                        }

                        // The familiarization flight, dispatch resource management, aviation
                        // security, dangerous goods and medical certificate lists are optional and
                        // are skipped when not posted.
                        if (model.TrxLicFamiliarizationFlightViewModel != null)
                        foreach (var item in model.TrxLicFamiliarizationFlightViewModel)
                        {
                            var familiarizationFlight = db.t_trx_lic_familiarization_flight.Where(x => x.id_trx_familiarization_flight == item.id_trx_familiarization_flight).FirstOrDefault();

                            familiarizationFlight.recurrent_date = item.recurrent_date;
                            familiarizationFlight.expired_date = item.expired_date;
                            familiarizationFlight.updated_by = User.Identity.Name;
                            familiarizationFlight.updated_date = DateTime.Now;
                        }

                        foreach (var item in model.TrxLicRecurrentTypeOfAircraftViewModel)
                        {

                            var Recurrent = db.t_trx_lic_recurrent_type_of_aircraft.Where(x => x.id_trx_recurrent_type == item.id_trx_recurrent_type).FirstOrDefault();

                            Recurrent.checked_date = item.checked_date;
                            Recurrent.expired_date = item.expired_date;
                            Recurrent.updated_by = User.Identity.Name;
                            Recurrent.updated_date = DateTime.Now;
                        }

                        if (model.TrxLicDispatchResourceManagementViewModel != null)
                        foreach (var item in model.TrxLicDispatchResourceManagementViewModel)
                        {
                            var dispatchResource = db.t_trx_lic_dispatch_resource_management.Where(x => x.id_trx_dispatch_rsc_mgt == item.id_trx_dispatch_rsc_mgt).FirstOrDefault();

                            dispatchResource.recurrent_date = item.recurrent_date;
                            dispatchResource.expired_date = item.expired_date;
                            dispatchResource.updated_by = User.Identity.Name;
                            dispatchResource.updated_date = DateTime.Now;
                        }

                        if (model.TrxLicAviationSecurityViewModel != null)
                        {
                            foreach (var item in model.TrxLicAviationSecurityViewModel)
                            {
                                var Aviation = db.t_trx_lic_aviation_security.Where(x => x.id_trx_aviation_security == item.id_trx_aviation_security).FirstOrDefault();

                                Aviation.recurrent_date = item.recurrent_date;
                                Aviation.expired_date = item.expired_date;
                                Aviation.updated_by = User.Identity.Name;
                                Aviation.updated_date = DateTime.Now;
                            }
                        }

                        if (model.TrxLicDangerousGoodsViewModel != null)
                        {
                            foreach (var item in model.TrxLicDangerousGoodsViewModel)
                            {
                                var dangerous = db.t_trx_lic_dangerous_goods.Where(x => x.id_trx_dangerous_goods == item.id_trx_dangerous_goods).FirstOrDefault();

                                dangerous.recurrent_date = item.recurrent_date;
                                dangerous.expired_date = item.expired_date;
                                dangerous.updated_by = User.Identity.Name;
                                dangerous.updated_date = DateTime.Now;
                            }
                        }

                        // Only a certificate's validity dates are updated; its number stays as
                        // stored.
                        if (model.TrxLicMedicalCertificateViewModel != null)
                        foreach (var item in model.TrxLicMedicalCertificateViewModel)
                        {
                            var modeldata = db.t_trx_lic_medical_certificate.Where(a => a.id_trx_lic_med_certi == item.id_trx_lic_med_certi).FirstOrDefault();

                            modeldata.from_date = item.from_date;
                            modeldata.until_date = item.until_date;
                            modeldata.updated_date = DateTime.Now;
                            modeldata.updated_by = User.Identity.Name;

                        }
                        #endregion

                        // Each submission adds a non-draft note tied to both the license and the
                        // workflow serial number, even when Notes is empty.
                        db.t_trx_license_notes.Add(new Models.t_trx_license_notes()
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
                            // The email is sent only after the commit. An email failure is caught
                            // here too and goes to the error page, even though the changes are
                            // already saved.
                            db.SaveChanges();

                            if (R)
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
            ViewBag.ratingdrop = new SelectList(DAL.MstLicAircraftTypeRattingDAL.GetMasterAircraftRatingList(), "id_mst_aircraft_type", "aircraft_type");

            // Reached on success, on an invalid model, or when the workflow replies with anything
            // other than "1".
            return RedirectToAction("Index", "Home");
        }
    }
}
