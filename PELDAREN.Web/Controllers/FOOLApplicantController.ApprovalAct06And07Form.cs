/*
 * Handles the ACT06 and ACT07 approval steps of a licence workflow. Each GET action loads the
 * licence detail by workflow serial and licence id, tags it with its activity code, and fills
 * view-bag flags and dropdown lists for the shared Approval view. It also keeps that model in
 * TempData for the following post. The ACT06 post reads the licence id and serial from the
 * TempData entry and asks the workflow service to perform the action. Only when the service
 * returns "1" does it update the licence row and add a note, both in a single save.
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
    public partial class FOOLApplicantController : Controller
    {
        #region Workflow Approval Action

        public ActionResult ApprovalAct06(string p_sn, string p_id_trx_license)
        {
            // Delivered-style buttons, the log panel and the registration-number check are
            // switched on for this step.
            ViewBag.WFActions = WorkflowAction.GetButtonDelivered();
            ViewBag.Logs = true;
            ViewBag.CheckingRegNo = true;
            ViewBag.AircraftOrSIM = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");
            ViewBag.ratingdrop = new SelectList(MstLicAircraftTypeRattingDAL.GetMasterAircraftRatingList(), "id_mst_aircraft_type", "aircraft_type");

            FOOLApprovalFormViewModel result = GetLicenseFOOLDetailBySnAndId(p_sn, p_id_trx_license);
            // The activity code is set on the loaded model before it is both stored and rendered,
            // so the view and the stored copy agree.
            result.wf_activity_name = "ACT06";

            TempData["approval_data"] = result;

            return View("Approval", result);
        }

        [HttpPost, AcceptVerbs(HttpVerbs.Post), ValidateAntiForgeryToken]
        public ActionResult ApprovalAct06(FOOLApprovalFormViewModel model)
        {
            // The GET action stores the loaded detail here; the post reads the licence id and
            // workflow serial from it rather than from the posted model, so this action depends on
            // the matching GET having run in the same session; a missing entry or one for another
            // licence (an approval page opened later) sends the post to the error page.
            var result = TempData["approval_data"] as FOOLApprovalFormViewModel;
            if (result == null || result.TrxLicenseViewModel.id_trx_license != model.TrxLicenseViewModel.id_trx_license)
            {
                return RedirectToAction("InternalError", "Error");
            }

            // An invalid model skips all work and still ends in the redirect to Home below, with
            // no error shown.
            if (ModelState.IsValid)
            {
                String wfStatus, resultService;
                wfStatus = wfStatus = WorkflowStatus.DELIVERED;

                // Any service result other than "1", including this starting value, leaves the
                // licence row and notes untouched.
                resultService = "0";
                try
                {
                    // The session application code is read with as, so a missing entry is passed
                    // as null.
                    resultService = ServiceInterface
                        .DoActionWorkflow("Y", result.TrxWfViewModel.sn, Session["appCode"] as String);
                }
                catch (Exception)
                {
                    return RedirectToAction("InternalError", "Error");
                }

                if (resultService == "1")
                {
                    // The database update runs only after the workflow service has accepted the
                    // action.
                    using (DbEntities locDB = new DbEntities())
                    {
                        t_trx_license trxLicense = locDB.t_trx_license
                               .Where(x => x.id_trx_license == result.TrxLicenseViewModel.id_trx_license)
                               .FirstOrDefault();

                        // The status is always DELIVERED here, while the acceptor and ID-card
                        // fields come from the posted form rather than from the stored copy.
                        trxLicense.id_wf_status = wfStatus;
                        trxLicense.updated_by = User.Identity.Name;
                        trxLicense.updated_date = DateTime.Now;
                        trxLicense.accepted_by = model.TrxLicenseViewModel.accepted_by;
                        trxLicense.id_card_accepted = model.TrxLicenseViewModel.id_card_accepted;
                        // Each successful post adds one note row keyed by a new upper-cased GUID
                        // and linked to both the licence and the workflow serial.
                        locDB.t_trx_license_notes.Add(new t_trx_license_notes()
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
                            locDB.SaveChanges();
                        }
                        catch (Exception)
                        {
                            return RedirectToAction("InternalError", "Error");
                        }
                    }
                }
            }

            ViewBag.ratingdrop = new SelectList(MstLicAircraftTypeRattingDAL.GetMasterAircraftRatingList(), "id_mst_aircraft_type", "aircraft_type");

            // Every path that does not hit an error, whether valid or not and whether or not the
            // service accepted, ends here.
            return RedirectToAction("Index", "Home");
        }

        public ActionResult ApprovalAct07(String p_sn, String p_id_trx_license)
        {
            ViewBag.Logs = true;
            ViewBag.documentUploadStatus = false;
            ViewBag.UploadDocumentForm = true;
            ViewBag.documentUploadNote = false;
            ViewBag.RemarkLog = false;
            // The first returned action is relabelled "Approved", which needs the list to hold at
            // least one entry.
            ViewBag.WFActions = WorkflowAction.GetWFActions(true, true, false);
            ViewBag.WFActions[0].name = "Approved";
            ViewBag.AircraftOrSIM = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");
            ViewBag.ratingdrop = new SelectList(MstLicAircraftTypeRattingDAL.GetMasterAircraftRatingList(), "id_mst_aircraft_type", "aircraft_type");

            FOOLApprovalFormViewModel result = GetLicenseFOOLDetailBySnAndId(p_sn, p_id_trx_license);
            result.wf_activity_name = "ACT07";

            // The model is stored as in ACT06, so a following post can check it against the
            // submitted licence id.
            TempData["approval_data"] = result;

            return View("Approval", result);
        }
        #endregion
    }
}
