/*
 * Serves two approval steps of a license workflow through the shared "Approval" view. Each GET
 * action loads the license detail, sets ViewBag flags for the view, tags the model with its
 * activity name and stores it in TempData under "approval_data". The ACT06 POST reads that stored
 * copy back and accepts the post only if its license id and workflow sn match the posted ones. It
 * then advances the workflow through ServiceInterface, and only when the service returns "1" does
 * it set the delivered status, record the acceptor, and add a note and a log row in one
 * SaveChanges.
 */
using System.Linq.Expressions;
using PELDAREN.Helpers;
using PELDAREN.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Configuration;
using System.Web.Mvc;

using System.Data.Entity;
using WM = System.Web.Mvc;
using PELDAREN.Services;
using PELDAREN.Models;
using PELDAREN.DAL;
using System.Data.Entity.Validation;

namespace PELDAREN.Web.Controllers
{
    [Authorize]
    public partial class PPLApplicantController : Controller
    {
        public ActionResult ApprovalAct06(string p_sn, string p_id_trx_license)
        {
            ViewBag.Logs = true;
            ViewBag.WFActions = WorkflowAction.GetButtonDelivered();
            ViewBag.CheckingRegNo = true;
            ViewBag.radio_phone_no = true;
            // The dropdown uses id_lookup as each option's value and lookup_value as its shown
            // text.
            ViewBag.AircraftOrSIM = new WM.SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");

			PPLApprovalFormViewModel model = GetLicensePPLDetailBySnAndId(p_sn, p_id_trx_license);
			
			model.wf_activity_name = "ACT06";
			// The POST compares against this copy, so the GET has to run before the form is
			// posted.
			TempData["approval_data"] = model;

			return View("Approval", model);
        }

        [AcceptVerbs(HttpVerbs.Post)]
        [ValidateAntiForgeryToken]
        [HttpPost()]

        public ActionResult ApprovalAct06(PPLApprovalFormViewModel model)
        {            
			// TempData entries are removed once read, so posting the same form again without a
			// fresh GET finds null here and is sent to Home.
			var approvalModelTemp = TempData["approval_data"] as PPLApprovalFormViewModel;
			
            if (ModelState.IsValid)
            {
                // Rejects posts whose license id or workflow sn differ from the ones this session
                // was shown, with no service call or database write.
                if (approvalModelTemp == null
                    || approvalModelTemp.TrxLicenseViewModel == null
                    || approvalModelTemp.TrxWfViewModel == null
                    || approvalModelTemp.TrxLicenseViewModel.id_trx_license != model.TrxLicenseViewModel.id_trx_license
                    || approvalModelTemp.TrxWfViewModel.sn != model.TrxWfViewModel.sn)
                {
                    return RedirectToAction("Index", "Home");
                }

                string wfaction = WorkflowStatus.DELIVERED;
                // Starts at "0", so only an explicit "1" from the service leads to the database
                // update; any other return skips it and ends at Home.
                string result = "0";

                try
                {
                    // The workflow item is advanced with "Y" for this sn, under the application
                    // code kept in session.
                    result = ServiceInterface.DoActionWorkflow("Y", model.TrxWfViewModel.sn, this.Session["appCode"] as string);
                } catch(Exception e)
                {
                    // When the service call throws, nothing is written to the database.
                    return RedirectToAction("InternalError","Error");
                }

                if (result == "1")
                {
                    using (var db = new DbEntities())
                    {
                        t_trx_license data = db.t_trx_license
                                .Where(x => x.id_trx_license == model.TrxLicenseViewModel.id_trx_license)
                                .FirstOrDefault();

                        //status
                        data.id_wf_status = wfaction;
						// The update stamp and the acceptor fields are taken from the signed-in
						// user and the posted form, not from the TempData copy.
						data.updated_by = User.Identity.Name;
						data.updated_date = DateTime.Now;
						
                        data.accepted_by = model.TrxLicenseViewModel.accepted_by;
                        data.id_card_accepted = model.TrxLicenseViewModel.id_card_accepted;

                        //trx_license_notes
                        db.t_trx_license_notes.Add(new t_trx_license_notes
                        {
                            id_trx_lic_notes = Guid.NewGuid().ToString().ToUpper(),
                            id_trx_license= model.TrxLicenseViewModel.id_trx_license,
                            wf_sn = model.TrxWfViewModel.sn,
                            notes = model.Notes,
                            is_draft = false,
                            is_active = true,
                            created_by = User.Identity.Name,
                            created_date = DateTime.Now,
							updated_by = User.Identity.Name,
							updated_date = DateTime.Now,
                        });

                        //save log
                        db.t_trx_log.Add(new t_trx_log
                        {
                            id = Guid.NewGuid().ToString().ToUpper(),
                            id_tx = model.TrxLicenseViewModel.id_trx_license,
                            origin_table = String.Empty,
                            log_type = LogStatus.LOGTYPE,
                            message = LogStatus.MessageFormat(LogStatus.UPDATED, LogStatus.DELIVERED),
                            status = LogStatus.SUCCESS,
                            created_by = User.Identity.Name,
                            created_dt = DateTime.Now
                        });
                        try
                        {
                            // A failure while saving sends the user to the error page instead of
                            // Home.
                            db.SaveChanges();
                        }
                        catch (Exception e)
                        {
                            return RedirectToAction("InternalError","Error");
                        }
                    }
                }
            }
            // Reached when the model state is invalid, when the service returns anything other
            // than "1", or after a successful save.
            return RedirectToAction("Index", "Home");
        }

        public ActionResult ApprovalAct07(string p_sn, string p_id_trx_license)
        {
            PPLApprovalFormViewModel model = GetLicensePPLDetailBySnAndId(p_sn, p_id_trx_license);

            // The radio phone field is shown only when the SOP type is "WL03".
            if (model.TrxLicenseViewModel.id_sop_type == "WL03")
            {
                ViewBag.radio_phone_no = true;
            }

            ViewBag.Logs = true;
            ViewBag.documentUploadStatus = false;
            ViewBag.UploadDocumentForm = true;
            ViewBag.documentUploadNote = false;
            ViewBag.RemarkLog = false;

            List<WorkflowAction> wfActions = WorkflowAction.GetWFActions(true, true, false);
            // Relabels the first action from GetWFActions, which expects the returned list to have
            // at least one entry.
            wfActions[0].name = "Approved";
            ViewBag.WFActions = wfActions;
            ViewBag.AircraftOrSIM = new WM.SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");

            model.wf_activity_name = "ACT07";
            // Uses the same TempData key as ACT06, so loading one step overwrites the stored data
            // of the other.
            TempData["approval_data"] = model;

            return View("Approval", model);
        }
		
	}
}
