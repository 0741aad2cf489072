/*
 * Handles two approval steps, ACT06 and ACT07, of a CPL licence workflow as part of a partial
 * controller. Each GET loads the licence detail by workflow serial number and licence id, tags it
 * with its activity code, stores it in TempData and renders the shared Approval view. The ACT06
 * POST reads that stored model back and asks the workflow service to advance the item. Only when
 * the service returns "1" does it mark the licence delivered, record who accepted it and with
 * which card, and add a note. The GET must therefore run before the POST for the same licence.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Mvc;

using PELDAREN.Models;
using PELDAREN.Helpers;
using PELDAREN.ViewModels;
using PELDAREN.DAL;
using PELDAREN.Services;

namespace PELDAREN.Web.Controllers
{
    public partial class CPLApplicantController : Controller
    {
        //ACT06
        [CustomAuthorize]
        public ActionResult ApprovalAct06(string p_sn, string p_id_trx_license)
        {
            ViewBag.Logs = true;
            // ACT06 offers only the delivered action set, unlike ACT07, which builds its own list.
            ViewBag.WFActions = WorkflowAction.GetButtonDelivered();
            ViewBag.CheckingRegNo = true;
            ViewBag.AircraftOrSIM = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");

            var result = GetLicenseCPLDetailBySnAndId(p_sn, p_id_trx_license);
            // The activity code tells the shared Approval view which step it is rendering, and it
            // travels with the model into TempData.
            result.wf_activity_name = "ACT06";
            TempData["approval_data"] = result;

            return View("Approval", result);
        }

        [AcceptVerbs(HttpVerbs.Post)]
        [ValidateAntiForgeryToken]
        [CustomAuthorize]
        [HttpPost]
        public ActionResult ApprovalAct06(CPLApprovalFormViewModel model)
        {
            // The POST works from the view model stored in TempData by the GET, not from the
            // posted form; TempData is consumed on this read, so a repost, or a second tab whose
            // TempData holds another licence, goes to the error page.
            var result = TempData["approval_data"] as CPLApprovalFormViewModel;
            if (result == null || result.TrxLicenseViewModel.id_trx_license != model.TrxLicenseViewModel.id_trx_license)
            {
                return RedirectToAction("InternalError", "Error");
            }

            // With an invalid model state nothing is sent to the workflow or written to the
            // database, but the user is still sent home.
            if (ModelState.IsValid)
            {
                var id_wf_state = "";
                var activityResult = "0";
                // The target status is fixed as delivered for this step; it does not depend on
                // anything posted.
                id_wf_state = WorkflowStatus.DELIVERED;

                try
                {
                    // The workflow is advanced before any database write, so if this call throws,
                    // the licence row and notes stay untouched.
                    activityResult = ServiceInterface.DoActionWorkflow("Y", result.TrxWfViewModel.sn, Session["appCode"] as string);
                }
                catch (Exception)
                {
                    return RedirectToAction("InternalError", "Error");
                }

                // Any result other than "1" skips the database update and still redirects home, so
                // a refused workflow step is not shown as an error.
                if (activityResult == "1")
                {
                    DbEntities db = new DbEntities();
                    try
                    {
                        // The row is found by the id from the stored model, while accepted_by and
                        // the card id below come from the posted form.
                        var trx_license = db.t_trx_license.Where(x => x.id_trx_license == result.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                        trx_license.id_wf_status = id_wf_state;
                        trx_license.updated_by = User.Identity.Name;
                        trx_license.updated_date = DateTime.Now;

                        //update accepted and card
                        trx_license.accepted_by = model.TrxLicenseViewModel.accepted_by;
                        trx_license.id_card_accepted = model.TrxLicenseViewModel.id_card_accepted;

                        var trx_lic_notes = new t_trx_license_notes();
                        // Each note gets a new GUID in upper case as its key, and it is linked to
                        // both the licence and the workflow serial number.
                        trx_lic_notes.id_trx_lic_notes = Guid.NewGuid().ToString().ToUpper();
                        trx_lic_notes.id_trx_license = result.TrxLicenseViewModel.id_trx_license;
                        trx_lic_notes.wf_sn = result.TrxWfViewModel.sn;
                        trx_lic_notes.notes = model.Notes;
                        trx_lic_notes.is_draft = false;
                        trx_lic_notes.is_active = true;
                        trx_lic_notes.created_by = User.Identity.Name;
                        trx_lic_notes.created_date = DateTime.Now;
                        trx_lic_notes.updated_by = User.Identity.Name;
                        trx_lic_notes.updated_date = DateTime.Now;
                        db.t_trx_license_notes.Add(trx_lic_notes);
                        // Save failures send the user to the error page instead of home, since the
                        // status, receiver and note were not written.
                        try
                        {
                            db.SaveChanges();
                        }
                        catch (Exception)
                        {
                            return RedirectToAction("InternalError", "Error");
                        }

                    }
                    finally
                    {
                        // The finally block disposes the context on every path, including the
                        // redirect after a failed save.
                        if (db != null)
                            db.Dispose();
                    }
                }
            }
            ViewBag.ratingdrop = new SelectList(MstLookupDAL.GetAircraftRattingList(), "id_lookup", "lookup_value");
            ViewBag.airsimtypedrop = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");
            return RedirectToAction("Index", "Home");
        }

        //ACT07
        [CustomAuthorize]
        public ActionResult ApprovalAct07(string p_sn, string p_id_trx_license)
        {
            ViewBag.Logs = true;
            ViewBag.documentUploadStatus = false;
            ViewBag.UploadDocumentForm = true;
            ViewBag.documentUploadNote = false;
            ViewBag.RemarkLog = false;
            var WFActions = WorkflowAction.GetWFActions(true, true, false);
            // The first entry returned by GetWFActions is relabelled "Approved" for this step's
            // buttons.
            WFActions[0].name = "Approved";
            ViewBag.WFActions = WFActions;
            ViewBag.AircraftOrSIM = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");
            var result = GetLicenseCPLDetailBySnAndId(p_sn, p_id_trx_license);
            result.wf_activity_name = "ACT07";
            // The ACT07 GET stores its model in TempData under the same key that ACT06 uses.
            TempData["approval_data"] = result;

            return View("Approval", result);

        }
    }
}
