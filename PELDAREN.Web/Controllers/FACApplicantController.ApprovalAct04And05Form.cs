/*
 * Serves the ACT04 (print) and ACT05 (scan upload) steps of the FAC approval workflow through the
 * shared Approval view. Each GET loads the licence detail for a workflow serial number, sets
 * ViewBag flags that choose which parts of the view appear, and stores the model in TempData for
 * the matching POST. The ACT04 POST reads that entry back and checks the posted licence id against
 * it. It then sends "Y" to the workflow service, and only on the answer "1" sets the licence to
 * SCAN and adds a note and a log row in one save.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using PELDAREN.DAL;
using PELDAREN.Models;
using PELDAREN.Services;
using PELDAREN.ViewModels;
using System.Web.Routing;
using PELDAREN.Helpers;
using System.Web.UI;

namespace PELDAREN.Web.Controllers
{
    [CustomAuthorize]
    public partial class FACApplicantController : Controller
    {
        #region Approval
        /// <summary>
        /// Prepares the print step, with remark logs and licence generation turned on and only the
        /// print button offered.
        /// </summary>
        public ActionResult ApprovalAct04(string p_sn, string p_id_trx_license)
        {
            ViewBag.Logs = true;
            ViewBag.RemarkLog = true;
            ViewBag.GenerateLicense = true;
            ViewBag.WFActions = WorkflowAction.GetButtonPrint();
            ViewBag.AircraftOrSIM = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");
            ViewBag.ratingdrop = new SelectList(MstLicAircraftTypeRattingDAL.GetMasterAircraftRatingList(), "id_mst_aircraft_type", "aircraft_type");

            // The stored procedure runs on the licence before the detail is loaded, so any change
            // it makes is seen by the load that follows.
            using (var db = new PELDAREN.Models.DbEntities())
            {
                db.sp_set_active_by_ishistory(p_id_trx_license, true, false);
            }

            FACApprovalViewModel model = GetLicenseFACLDetailBySnAndId(p_sn, p_id_trx_license);

            model.wf_activity_name = "ACT04";

            // TempData keeps this for the next request only, so the ACT04 POST must follow this
            // GET.
            TempData["approval_data"] = model;

            return View("Approval", model);
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        [AcceptVerbs(HttpVerbs.Post)]
        public ActionResult ApprovalAct04(FACApprovalViewModel model)
        {
            var result = TempData["approval_data"] as FACApprovalViewModel;
            // A missing entry or a licence id that differs from the one loaded by the GET sends
            // the user to the error page before the workflow service is called.
            if (result == null || result.TrxLicenseViewModel.id_trx_license != model.TrxLicenseViewModel.id_trx_license)
            {
                return RedirectToAction("InternalError", "Error");
            }
            if (ModelState.IsValid)
            {
                // The target status is always SCAN here, because this step offers one button and
                // always sends "Y".
                var wf_status = WorkflowStatus.SCAN;
                
                var valid = "0";
                try { 
                    valid = ServiceInterface.DoActionWorkflow("Y", result.TrxWfViewModel.sn, Session["appCode"] as string); }
                catch(Exception)
                {
                    return RedirectToAction("InternalError", "Error");
                }

                // Any answer other than "1" skips all writes, and the user still goes to Home.
                if (valid == "1")
                {
                    using (var context = new PELDAREN.Models.DbEntities())
                    {
                        // Unlike the ACT03 and ACT06 POST actions, this one changes only the
                        // status, and updated_by and updated_date stay as they were.
                        var license = context.t_trx_license.Where(x => x.id_trx_license == result.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                        license.id_wf_status = wf_status;

                        context.t_trx_license_notes.Add(new t_trx_license_notes()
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

                        context.t_trx_log.Add(new t_trx_log()
                        {
                            id = Guid.NewGuid().ToString().ToUpper(),
                            id_tx = model.TrxLicenseViewModel.id_trx_license,
                            origin_table = string.Empty,
                            log_type = LogStatus.LOGTYPE,
                            message = LogStatus.MessageFormat(LogStatus.UPDATED, LogStatus.SCAN),
                            status = LogStatus.SUCCESS,
                            created_by = User.Identity.Name,
                            created_dt = DateTime.Now
                        });

                        // One save stores the status, note and log together, so a failure stores
                        // none of them.
                        try
                        { context.SaveChanges(); }
                        catch(Exception) { return RedirectToAction("InternalError", "Error"); }
                    }

                }
            }

            ViewBag.ratingdrop = new SelectList(MstLicAircraftTypeRattingDAL.GetMasterAircraftRatingList(), "id_mst_aircraft_type", "aircraft_type");

            return RedirectToAction("Index", "Home");
        }

        /// <summary>
        /// Prepares the scan upload step with the finish button. Its POST stores the scanned file.
        /// </summary>
        public ActionResult ApprovalAct05(string p_sn, string p_id_trx_license)
        {
            ViewBag.Logs = true;
            ViewBag.UploadLicenseScan = true;
            ViewBag.License_no = ViewBag.WFActions = WorkflowAction.GetButtonFinish();
            ViewBag.AircraftOrSIM = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");
            ViewBag.ratingdrop = new SelectList(MstLicAircraftTypeRattingDAL.GetMasterAircraftRatingList(), "id_mst_aircraft_type", "aircraft_type");

            FACApprovalViewModel model = GetLicenseFACLDetailBySnAndId(p_sn, p_id_trx_license);
            // This replaces the button list assigned to License_no above with the licence number
            // loaded here.
            ViewBag.License_no = model.TrxLicenseViewModel.license_no;
            model.wf_activity_name = "ACT05";

            TempData["approval_data"] = model;

            return View("Approval", model);
        }

        #endregion
    }
}
