/*
 * Runs two steps of a license approval workflow, ACT06 and ACT07, which both render the shared
 * "Approval" view. Each GET action sets view flags, a list of workflow action buttons and the
 * aircraft/simulator and rating dropdowns, then loads the license detail by workflow serial number
 * and license id. The ACT06 POST sends "Y" to the workflow service. When the service returns "1",
 * it sets the license to delivered, records who accepted it and adds a note row. Exceptions from
 * the service or the save go to the error page; every other path ends at Home/Index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using PELDAREN.ViewModels;
using PELDAREN.Models;
using PELDAREN.Services;
using PELDAREN.Helpers;
using System.Web.Security;
using PELDAREN.DAL;
using System.Drawing.Imaging;
using System.Data.Entity;

namespace PELDAREN.Web.Controllers
{
    public partial class CTRFELApplicantController : Controller
    {
        public ActionResult ApprovalAct06(string p_sn, string p_id_trx_license)
        {
            // Enables the log section and offers only the delivered action button for this step.
            ViewBag.Logs = true;
            ViewBag.WFActions = WorkflowAction.GetButtonDelivered();
            ViewBag.CheckingRegNo = true;
            ViewBag.AircraftOrSIM = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");
            ViewBag.ratingdrop = new SelectList(MstLicAircraftTypeRattingDAL.GetMasterAircraftRatingList(), "id_mst_aircraft_type", "aircraft_type");

            CTRFELApprovalViewModel list = GetLicenseCTRFELDetailBySnAndId(p_sn, p_id_trx_license);
            // Tags the model with its step, since ACT06 and ACT07 render the same view.
            list.wf_activity_name = "ACT06";

            return View("Approval", list);
        }

        [AcceptVerbs(HttpVerbs.Post)]
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult ApprovalAct06(CTRFELApprovalViewModel model)
        {
            // An invalid model skips both the workflow call and the database write, yet still
            // redirects to Home.
            if (ModelState.IsValid)
            {
                string activeAction = WorkflowStatus.DELIVERED;
                // Starts as "0", so only a service reply of exactly "1" leads to any database
                // change.
                string result = "0";

                try
                {
                    // Advances the workflow item using the app code held in the session; the
                    // license is not touched if this throws.
                    result = ServiceInterface.DoActionWorkflow("Y", model.TrxWfViewModel.sn, Session["appCode"] as string);
                }
                catch (Exception)
                {
                    return RedirectToAction("InternalError", "Error");
                }

                if (result == "1")
                {
                    using (var db = new DbEntities())
                    {
                        var dataLicense = db.t_trx_license.Where(x => x.id_trx_license == model.TrxLicenseViewModel.id_trx_license).FirstOrDefault();

                        dataLicense.id_wf_status = activeAction;
                        dataLicense.updated_by = User.Identity.Name;
                        dataLicense.updated_date = DateTime.Now;
                        dataLicense.accepted_by = model.TrxLicenseViewModel.accepted_by;
                        dataLicense.id_card_accepted = model.TrxLicenseViewModel.id_card_accepted;

                        // Adds one note row per submission, keyed by a new upper-case GUID and
                        // linked to both the license and the workflow serial number.
                        db.t_trx_license_notes.Add(new t_trx_license_notes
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

                        try
                        {
                            // The status change and the note are saved together, but only after
                            // the workflow has already advanced.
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

        public ActionResult ApprovalAct07(string p_sn, string p_id_trx_license)
        {
            ViewBag.Logs = true;
            // Hides the upload status, note and remark log while showing the upload form.
            ViewBag.documentUploadStatus = false;
            ViewBag.UploadDocumentForm = true;
            ViewBag.documentUploadNote = false;
            ViewBag.RemarkLog = false;

            List<WorkflowAction> myWorkflowActions = WorkflowAction.GetWFActions(true, true, false);
            // Relabels the first returned action "Approved" for display.
            myWorkflowActions[0].name = "Approved";

            ViewBag.WFActions = myWorkflowActions;
            ViewBag.AircraftOrSIM = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");
            ViewBag.ratingdrop = new SelectList(MstLicAircraftTypeRattingDAL.GetMasterAircraftRatingList(), "id_mst_aircraft_type", "aircraft_type");

            CTRFELApprovalViewModel list = GetLicenseCTRFELDetailBySnAndId(p_sn, p_id_trx_license);
            list.wf_activity_name = "ACT07";

            return View("Approval", list);
        }
    }
}
