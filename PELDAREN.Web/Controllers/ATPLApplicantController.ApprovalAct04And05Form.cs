/*
 * Handles the ACT04 step, both GET and POST, and the GET of ACT05 for an ATPL licence approval.
 * Each GET loads the application with GetLicenseATPLDetailBySnAndId, tags it with its activity
 * name, stores it in TempData under "approval_data" and renders the shared Approval view. The
 * matching POST reads that entry back and refuses a request whose posted licence id differs from
 * it. The ACT04 POST calls the workflow service first, and it writes the licence status and a note
 * only when the service returns "1".
 */
using PELDAREN.Models;
using System;
using System.ComponentModel.DataAnnotations;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Web.Mvc.Ajax;
using PELDAREN.ViewModels;
using PELDAREN.Helpers;
using System.Data.Entity;
using System.Data.Entity.Validation;
using PELDAREN.DAL;
using PELDAREN.Services;

namespace PELDAREN.Web.Controllers
{
    public partial class ATPLApplicantController : Controller
    {
        #region Act04-Data-Verification-Document
        public ActionResult ApprovalAct04(string p_sn, string p_id_trx_license) 
        {
            ViewBag.Mode = "view";
            ViewBag.Logs = true;
            ViewBag.RemarkLog = true;
            ViewBag.GenerateLicense = false;
            ViewBag.WFActions = WorkflowAction.GetButtonPrint();
            ViewBag.ratingdrop = new SelectList(MstLookupDAL.GetAircraftRattingList(), "id_lookup", "lookup_value");
            ViewBag.airsimtypedrop = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");
            
            // The stored procedure runs in its own short-lived context, which is disposed before
            // the detail is loaded, so the procedure has run to completion before
            // GetLicenseATPLDetailBySnAndId reads the licence.
            using (DbEntities dbe = new DbEntities())
            {
                dbe.sp_set_active_by_ishistory(p_id_trx_license, true, false);
            }

            ATPLApprovalViewModel detail = GetLicenseATPLDetailBySnAndId(p_sn, p_id_trx_license);
            detail.wf_activity_name = "ACT04";

            // TempData keeps this value until it is read. The POST's read removes it at the end of
            // that request, so submitting the same form twice finds null the second time and goes
            // to the error page.
            TempData["approval_data"] = detail;

            return View("Approval", detail);
        }

        [HttpPost]
        [AcceptVerbs(HttpVerbs.Post)]
        [ValidateAntiForgeryToken]
        public ActionResult ApprovalAct04(ATPLApprovalViewModel model)
        {
            var result = TempData["approval_data"] as ATPLApprovalViewModel;
            // Example: a GET for licence A followed by a POST carrying licence B's id fails this
            // check and goes to the error page.
            if (result == null || result.TrxLicenseViewModel.id_trx_license != model.TrxLicenseViewModel.id_trx_license)
            {
                return RedirectToAction("InternalError", "Error");
            }

            if (ModelState.IsValid)
            {
                // The action code is fixed to "Y" and the new status to SCAN; no form field
                // chooses them in this step.
                string state = WorkflowStatus.SCAN;
                string result_stat = "0";

                var p_wf_sn = result.TrxWfViewModel.sn;
                var h_appCode = Session["appCode"] as string;


                try {
                    result_stat = ServiceInterface.DoActionWorkflow("Y", p_wf_sn, h_appCode);
                }
                catch (Exception ex)
                {
                    return RedirectToAction("InternalError", "Error");
                }
                

                // Any reply other than "1" skips every write but still redirects home, so the user
                // sees no error.
                if (result_stat == "1")
                {
                    using (DbEntities dbe = new DbEntities())
                    {
                        var trx_lic = dbe.t_trx_license.Where(x => x.id_trx_license == result.TrxLicenseViewModel.id_trx_license).FirstOrDefault();

                        trx_lic.id_wf_status = state;
                        trx_lic.updated_by = User.Identity.Name;
                        trx_lic.updated_date = DateTime.Now;

                        dbe.t_trx_license_notes.Add(new t_trx_license_notes()
                        {
                            id_trx_lic_notes = System.Guid.NewGuid().ToString().ToUpper(),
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

                        // The status change and the note are committed together. If SaveChanges
                        // throws, the workflow service has already recorded the step while the
                        // licence row stays unchanged.
                        try
                        {
                            dbe.SaveChanges();
                        }
                        catch (Exception ex)
                        {
                            //error saving t_trx_license
                            return RedirectToAction("InternalError", "Error");
                        }

                    }
                }

                
                // ViewBag belongs to the current request and RedirectToAction starts a new one, so
                // this flag and the lists below never reach the Home page.
                ViewBag.GenerateLicense = false;
                    
            }


            ViewBag.ratingdrop = new SelectList(MstLookupDAL.GetAircraftRattingList(), "id_lookup", "lookup_value");
            ViewBag.airsimtypedrop = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");

            return RedirectToAction("Index", "Home");

            
        }

        #endregion

        #region Act05-Print-License

        /// <summary>
        /// The GET for ACT05 sets UploadLicenseScan and the finish button list. The POST
        /// ApprovalAct05 later reads the TempData entry set here.
        /// </summary>
        public ActionResult ApprovalAct05(string p_sn, string p_id_trx_license)
        { 
            ViewBag.Logs = true;
            ViewBag.UploadLicenseScan = true;
            ViewBag.WFActions = WorkflowAction.GetButtonFinish();
            ViewBag.ratingdrop = new SelectList(MstLookupDAL.GetAircraftRattingList(), "id_lookup", "lookup_value");
            ViewBag.airsimtypedrop = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");

            ATPLApprovalViewModel detail = GetLicenseATPLDetailBySnAndId(p_sn, p_id_trx_license);
            detail.wf_activity_name = "ACT05";

            
            TempData["approval_data"] = detail;

            return View("Approval", detail);
        }
        #endregion
    }
}
