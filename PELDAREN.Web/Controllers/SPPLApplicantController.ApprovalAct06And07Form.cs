/*
 * Serves the ACT06 and ACT07 approval steps of an SPPL licence workflow, with both rendered
 * through the shared "Approval" view. Each GET action loads the licence detail for a workflow
 * serial number and licence id, sets ViewBag flags that choose which view sections and buttons
 * appear, and keeps the model in TempData. The ACT06 POST reads that stored model back and
 * advances the workflow through the service interface. Only when the service answers "1" does it
 * mark the licence delivered, record who received it and add a note.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;

using PELDAREN.DAL;
using PELDAREN.ViewModels;
using PELDAREN.Models;
using PELDAREN.Helpers;
using PELDAREN.Services;
using Newtonsoft.Json;
using System.Data.SqlClient;
using System.Drawing.Imaging;
using System.Data.Odbc;

using System.Web.UI;
using Microsoft.Owin.Security;

namespace PELDAREN.Web.Controllers
{
    public partial class SPPLApplicantController : Controller
    {

        #region Approval
        /// <summary>
        /// ACT06 shows logs, notes, registration checking and the delivered button; the TempData
        /// copy holds the licence id and serial number for the matching POST.
        /// </summary>
        [CustomAuthorize]
        public ActionResult ApprovalAct06(string p_sn, string p_id_trx_license)
        {
            ViewBag.Logs = true;
            ViewBag.Note = true;
            ViewBag.WFActions = WorkflowAction.GetButtonDelivered();
            ViewBag.CheckingRegNo = true;
            ViewBag.AircraftOrSIM = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");
            var viewModel = GetLicenseSPPLDetailBySnAndId(p_sn, p_id_trx_license);
            viewModel.wf_activity_name = "ACT06";
            TempData["approval_data"] = viewModel;

            return View("Approval", viewModel);
        }

        [CustomAuthorize]
        [HttpPost]
        [AcceptVerbs(HttpVerbs.Post)]
        [ValidateAntiForgeryToken]
        public ActionResult ApprovalAct06(SPPLApprovalFormViewModel model)
        {
            // The form post supplies the receiver fields and notes, and a licence id that must match
            // the copy stored by the GET action; licence id and workflow serial number come from
            // that copy, so this POST depends on that action having run first in the same session.
            var result = TempData["approval_data"] as SPPLApprovalFormViewModel;
            // Because TempData is removed once read, a repeated post, or one made without the GET,
            // finds null and goes to the error page before the workflow is touched.
            if (result == null || result.TrxLicenseViewModel.id_trx_license != model.TrxLicenseViewModel.id_trx_license)
            {
                return RedirectToAction("InternalError", "Error");
            }
            // An invalid model skips all work and falls through to the Home redirect, so the form
            // is not shown again with its errors.
            if (ModelState.IsValid)
            {
                var status = WorkflowStatus.DELIVERED;
                // Only a service result of "1" leads to database changes; "0" or any other value
                // leaves the licence row untouched and just redirects.
                var ret_val = "0";
                try
                {
                    // The workflow step is taken before the licence row is written, so a failed
                    // save afterwards does not undo the workflow action.
                    ret_val = ServiceInterface.DoActionWorkflow("Y", result.TrxWfViewModel.sn, Session["appCode"] as string);
                }
                catch (Exception)
                {
                    return RedirectToAction("InternalError", "Error");
                }
                if (ret_val == "1")
                {
                    using (DbEntities entDB = new DbEntities())
                    {
                        var trxLicense = entDB.t_trx_license.Where(x => x.id_trx_license == result.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                        trxLicense.id_wf_status = status;
                        trxLicense.updated_by = User.Identity.Name;
                        trxLicense.updated_date = DateTime.Now;
                        trxLicense.accepted_by = model.TrxLicenseViewModel.accepted_by;
                        trxLicense.id_card_accepted = model.TrxLicenseViewModel.id_card_accepted;

                        // The note is linked to both the licence and the workflow serial number,
                        // and its key is a new GUID in upper case.
                        entDB.t_trx_license_notes.Add(new t_trx_license_notes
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
                            // The status update and the new note are committed by this single
                            // SaveChanges call, so they are stored together.
                            entDB.SaveChanges();
                        }
                        catch (Exception)
                        {
                            throw;
                        }
                    }

                }
            }
            return RedirectToAction("Index", "Home");
        }

        [CustomAuthorize]
        public ActionResult ApprovalAct07(string p_sn, string p_id_trx_license)
        {
            ViewBag.Logs = true;
            ViewBag.LicenseNo = true;
            ViewBag.Note = true;
            ViewBag.documentUploadStatus = false;
            ViewBag.UploadDocumentForm = true;
            ViewBag.documentUploadNote = false;
            ViewBag.RemarkLog = false;
            // ACT07 turns on the licence number and upload form and hides upload status, upload
            // note and the remark log.
            var WFActions = WorkflowAction.GetWFActions(true, true, false);
            // The first action returned is relabelled so the button reads "Approved"; this needs
            // the list to hold at least one entry.
            WFActions[0].name = "Approved";

            ViewBag.WFActions = WFActions;
            ViewBag.AircraftOrSIM = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");
            var viewModel = GetLicenseSPPLDetailBySnAndId(p_sn, p_id_trx_license);
            viewModel.wf_activity_name = "ACT07";
            TempData["approval_data"] = viewModel;

            return View("Approval", viewModel);
        }
        #endregion
    }
}
