/*
 * Records a validation licence as delivered after its final approval, and builds the data for the
 * licence revise form. ApprovalAct06 checks the posted licence id against the form data kept in
 * TempData under "approval_data". It then runs the workflow action through ServiceInterface and,
 * only if the service returns "1", updates the licence row and adds a note in one save. Revise
 * loads the licence, applicant, ratings, notes, workflow, documents, medical certificates and
 * validation checks through GetLicenseValidasiDetailBySnAndId. It fills the dropdown lists in
 * ViewBag and stores the model in TempData under "revise_data" for a later request.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using PELDAREN.Helpers;
using PELDAREN.ViewModels;
using PELDAREN.DAL;
using PELDAREN.Models;
using PELDAREN.Services;
using Newtonsoft.Json;

namespace PELDAREN.Web.Controllers
{
    public partial class ValidasiApplicantController : Controller
    {

        [CustomAuthorize]
        [AcceptVerbs(HttpVerbs.Post)]
        [HttpPost]
        [ValidateAntiForgeryToken()]
        public ActionResult ApprovalAct06(ValidasiApprovalFormViewModel model)
        {
            // The record id and workflow sn come from data stored in TempData by an earlier
            // request, not from the posted form, whose licence id must match the stored one. Only
            // the receiver, ID card and note are taken from the model.
            ValidasiApprovalFormViewModel tmp_approve = TempData["approval_data"] as ValidasiApprovalFormViewModel;
            // Reading TempData marks the entry for removal at the end of this request, so a second
            // post of the same form finds null and goes to the error page, as does a post whose
            // licence id differs.
            if (tmp_approve == null || tmp_approve.TrxLicenseViewModel.id_trx_license != model.TrxLicenseViewModel.id_trx_license)
            {
                return RedirectToAction("InternalError", "Error");
            }
            // When the model is invalid, nothing is sent to the workflow or saved, and the user is
            // still sent to Home with no message.
            if (ModelState.IsValid)
            {
                string WfStatus = WorkflowStatus.DELIVERED;
                // Starts at "0" so that any result other than the service's "1" leaves the
                // database untouched.
                string res_result = "0";
                //Update status
                try
                {
                    // "Y" is the action sent to the workflow for this step. The item is found by
                    // the stored sn, and the app code is read from the session.
                    res_result = ServiceInterface.DoActionWorkflow("Y", tmp_approve.TrxWfViewModel.sn, Session["appCode"] as string);
                }
                catch (Exception)
                {
                    return RedirectToAction("InternalError", "Error");
                }
                if (res_result == "1")
                {
                    using (DbEntities db = new DbEntities())
                    {
                        // The workflow step has already run by this point. The status change and
                        // the new note below are written together by the one SaveChanges call.
                        var updStatus = db.t_trx_license.Where(x => x.id_trx_license == tmp_approve.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                        updStatus.id_wf_status = WfStatus;
                        updStatus.updated_by = User.Identity.Name;
                        updStatus.updated_date = DateTime.Now;
                        // These two fields come from the posted form, not from TempData, because
                        // they are entered on this step.
                        updStatus.accepted_by = model.TrxLicenseViewModel.accepted_by;
                        updStatus.id_card_accepted = model.TrxLicenseViewModel.id_card_accepted;
                        // Each approval adds a note row whose id is a new uppercase GUID string.
                        // It is tied to both the licence and the workflow sn.
                        db.t_trx_license_notes.Add(new t_trx_license_notes()
                        {
                            id_trx_lic_notes = Guid.NewGuid().ToString().ToUpper(),
                            id_trx_license = tmp_approve.TrxLicenseViewModel.id_trx_license,
                            wf_sn = tmp_approve.TrxWfViewModel.sn,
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
                            db.SaveChanges();
                        }
                        catch (Exception)
                        {
                            return RedirectToAction("InternalError", "Error");
                        }
                    }
                  
                }
            }
            ViewBag.ratingdrop = new SelectList(MstLicAircraftTypeRattingDAL.GetMasterAircraftRatingList(), "id_mst_aircraft_type", "aircraft_type");
            return RedirectToAction("Index", "Home");
        }

        private ValidasiApprovalFormViewModel GetLicenseValidasiDetailBySnAndId(string sn, string id_trx_license)
        {
            ValidasiApprovalFormViewModel dataApproval = new ValidasiApprovalFormViewModel();
            // This lookup must run first, because the applicant lookup on the next line takes
            // id_applicant from its result.
            dataApproval.TrxLicenseViewModel = TrxLicenseDAL.GetTrxLicenseByIdandForAir(id_trx_license);
            dataApproval.Applicant = MstApplicantDAL.GetApplicantById(dataApproval.TrxLicenseViewModel.id_applicant);
            dataApproval.TrxLicAircraftTypeRatingViewModel = TrxLicAircraftTypeRatingDAL.GetListTrxLicAircraftTypeRatingByLicenseId(id_trx_license);
            dataApproval.TrxLicenseNotesViewModel = TrxLicenseNotesDAL.GetListTrxLicenseNotesByLicenseId(id_trx_license);
            // Only the workflow record is found by sn. Every other part is found by the licence
            // id.
            dataApproval.TrxWfViewModel = TrxWfDAL.GetTrxWfBySn(sn);
            dataApproval.MstDocUploadViewModel = TrxUploadedDocumentDAL.GetListTrxUploadedDocumentByLicenseIdWithJoin(id_trx_license);
            dataApproval.TrxLicMedicalCertificateViewModel = TrxLicMedicalCertificateDAL.GetListTrxLicMedicalCertificateByLicenseId(id_trx_license);

            //Untuk License Scan, karena namanya sama jadi di perlakukan sama seperti sim dan dokumen lain
            dataApproval.LicenseScan = new MstDocUploadViewModel();
            // An empty upload model is set so that the form has an object to bind new uploads to.
            dataApproval.TrxLicenseUploadViewModel = new TrxLicenseUploadViewModel();

            //Get data validasi dicek sebelumnya.
            dataApproval.TrxLicenseValidationViewModel = TrxLicValidationDAL.GetTrxLicValidationByLicenseId(id_trx_license);
            return dataApproval;
        }

        [CustomAuthorize()]
        public ActionResult Revise(string p_sn, string p_id_trx_license)
        {
            ValidasiApprovalFormViewModel dataApproval = GetLicenseValidasiDetailBySnAndId(p_sn, p_id_trx_license);
            ViewBag.TypeValidation = MstLookupDAL.GetTypeValidation();
            // The licence type list is limited to the lookup ids LC02, LC04 and LC06.
            ViewBag.LicenseType = new SelectList(MstLookupDAL.GetLicenseTypeList().Where(a => a.id_lookup == "LC02" || a.id_lookup == "LC04" || a.id_lookup == "LC06"), "id_lookup", "lookup_value");
            ViewBag.Position = new SelectList(MstLookupDAL.GetLookupListByGroup("position"), "id_lookup", "lookup_value");
            ViewBag.type_ratting = new SelectList(MstLicAircraftTypeRattingDAL.GetMasterAircraftRatingList(), "id_mst_aircraft_type", "aircraft_type");
            ViewBag.AircraftOrSIM = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");
            ViewBag.ratingdrop = new SelectList(MstLicAircraftTypeRattingDAL.GetMasterAircraftRatingList(), "id_mst_aircraft_type", "aircraft_type");
            // The upload size limit is read from the MAX_FILE_UPLOAD_SIZE parameter, so the form
            // can check file sizes against it.
            ViewBag.DocUploadFileSize = MstParameterDAL.GetDataById("MAX_FILE_UPLOAD_SIZE").param_value;
            dataApproval.wf_activity_name = "ACTR";
            // The model is kept in TempData so that the request that handles the revise form can
            // read it back instead of trusting posted values.
            TempData["revise_data"] = dataApproval;

          
            return View("Revise", dataApproval);
        }

       
    }
}
