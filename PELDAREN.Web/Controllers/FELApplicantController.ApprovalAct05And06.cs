/*
 * Handles two approval steps of a licence workflow, ACT05 (finish) and ACT06 (delivery), each as a
 * GET that shows the shared "Approval" view and a POST that records the decision. The GET loads
 * the licence detail by workflow serial number and licence id, sets ViewBag flags that pick which
 * parts of the view appear, and stores the view model in TempData under "approval_data". The POST
 * reads that entry back, turns the pressed button into a workflow action code, and calls
 * ServiceInterface.DoActionWorkflow with the serial number and the session's "appCode". Only when
 * the service returns "1" does it update the licence row and add a note in one database save;
 * ACT05 also stores an uploaded scan and sends e-mail, while ACT06 records who accepted the
 * licence. Exceptions lead to Error/InternalError, and other outcomes end on Home/Index.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using PELDAREN.ViewModels;
using PELDAREN.Helpers;
using PELDAREN.DAL;
using PELDAREN.Models;
using System.IO;
using System.Net.Mail;
using System.Security.Cryptography;
using PELDAREN.Services;
using System.Drawing.Imaging;
using System.Security.Policy;

namespace PELDAREN.Web.Controllers
{
    public partial class FELApplicantController : Controller
    {
        #region ACT05

        /// <summary>
        /// Shows ACT05 with logs, the licence scan upload and the Finish button set; the
        /// aircraft/simulator list uses id_lookup as the value and lookup_value as the text.
        /// </summary>
        [CustomAuthorizeAttribute()]
        public ActionResult ApprovalAct05(string p_sn, string p_id_trx_license)
        {
            ViewBag.Logs = true;
            ViewBag.UploadLicenseScan = true;
            ViewBag.WFActions = WorkflowAction.GetButtonFinish();
            ViewBag.AircraftOrSIM = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");

            // The activity name marks which step the shared view is serving, and the model goes
            // into TempData so the next POST can check it and reuse its serial number.
            var result = GetLicenseFELDetailBySnAndId(p_sn, p_id_trx_license);
            result.wf_activity_name = "ACT05";

            TempData["approval_data"] = result;
            return View("Approval", result);
        }

        [AcceptVerbs(HttpVerbs.Post)]
        [CustomAuthorizeAttribute()]
        [ValidateAntiForgeryToken]
        [HttpPost]
        public ActionResult ApprovalAct05(PELDAREN.ViewModels.FELApprovalViewModel model)
        {
            // The view model saved by the GET action is read back from TempData, so it is present
            // only if that GET ran in the same session and TempData was not already consumed; if
            // absent, or it holds another licence, the post goes to the error page.
            var result = TempData["approval_data"] as PELDAREN.ViewModels.FELApprovalViewModel;
            if (result == null || result.TrxLicenseViewModel.id_trx_license != model.TrxLicenseViewModel.id_trx_license)
            {
                return RedirectToAction("InternalError", "Error");
            }

            // When validation fails, nothing goes to the workflow or the database and the user
            // still ends on Home/Index, as on success.
            if (ModelState.IsValid)
            {

                // Each flag is true when the form holds a field of that name; HTML posts only the
                // submit button that was clicked, so normally one flag is set.
                var action_Y = (Request.Form["action_Y"] != null) ? true : false;
                var action_N = (Request.Form["action_N"] != null) ? true : false;
                var action_R = (Request.Form["action_R"] != null) ? true : false;
                // The first action's kode is used; if GetWFActions returns nothing, activityCode
                // is null.
                var activityCode = WorkflowAction.GetWFActions(action_Y, action_N, action_R).Select(a => a.kode).FirstOrDefault();
                // FINISHED is the status written to the licence once the workflow accepts the
                // action.
                var idWfStatus = WorkflowStatus.FINISHED;
                var resultDoAction = "0";

                try
                {
                    // The serial number comes from the TempData copy rather than the posted form,
                    // and appCode is null when the session lacks a string under that key.
                    resultDoAction = ServiceInterface.DoActionWorkflow(activityCode, result.TrxWfViewModel.sn, Session["appCode"] as string);
                }
                catch (Exception)
                {
                    return RedirectToAction("InternalError", "Error");
                }


                // Only the exact string "1" counts as success; any other value skips all database
                // writes and falls through to Home/Index.
                if (resultDoAction == "1")
                {
                    // A new context per post, disposed when the block ends, so nothing is saved
                    // unless SaveChanges below runs.
                    using (DbEntities _context = new DbEntities())
                    {
                        //update t_trx_license
                        t_trx_license trxLicenseData = _context.t_trx_license.Where(x => x.id_trx_license == result.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                        // The row is tracked by the context, so setting these properties is enough
                        // for SaveChanges to write them.
                        trxLicenseData.id_wf_status = idWfStatus;
                        trxLicenseData.updated_by = User.Identity.Name;
                        trxLicenseData.updated_date = DateTime.Now;

                        //insert into t_trx_license_upload
                        HttpPostedFileBase fileBase = Request.Files["TrxLicenseUploadViewModel.File"];

                        // With no file, or an empty one, no upload row is added, but the status
                        // change and note are still saved.
                        if (fileBase != null && fileBase.ContentLength > 0)
                        {
                            model.TrxLicenseUploadViewModel.doc_file_name = fileBase.FileName;

                            // The whole file is read into memory as ContentLength bytes; disposing
                            // the reader also closes the input stream.
                            using (BinaryReader reader = new BinaryReader(fileBase.InputStream))
                            {
                                model.TrxLicenseUploadViewModel.doc_file_data = reader.ReadBytes(fileBase.ContentLength);
                            }

                            // Name and data come from the uploaded file, while extension and size
                            // are copied from the posted model as they stand; the row is linked by
                            // the licence row's own id.
                            _context.t_trx_license_upload.Add(new t_trx_license_upload
                            {
                                id_trx_license_upload = Guid.NewGuid(),
                                id_trx_license = trxLicenseData.id_trx_license,
                                doc_file_name = model.TrxLicenseUploadViewModel.doc_file_name,
                                doc_file_extension = model.TrxLicenseUploadViewModel.doc_file_extension,
                                doc_file_data = model.TrxLicenseUploadViewModel.doc_file_data,
                                doc_file_size = model.TrxLicenseUploadViewModel.doc_file_size,
                                is_active = true,
                                created_by = User.Identity.Name,
                                created_date = DateTime.Now,
                                updated_by = User.Identity.Name,
                                updated_date = DateTime.Now
                            });
                        }

                        // The note key is a new Guid as an upper-case hyphenated string of 36
                        // characters; wf_sn ties the note to this workflow step.
                        _context.t_trx_license_notes.Add(new t_trx_license_notes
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

                        // The status change, upload and note are stored in a single SaveChanges,
                        // so they succeed or fail together. The e-mail is sent only after that
                        // save succeeds, and any exception from either sends the user to the
                        // error page.
                        try
                        {
                            _context.SaveChanges();
                            SendEmail(model);
                        }
                        catch
                        {
                            return RedirectToAction("InternalError", "Error");
                        }

                    }
                }
            }

            // Reached after a successful save, an invalid model or a workflow result other than
            // "1".
            return RedirectToAction("Index", "Home");
        }

        #endregion

        #region ACT06

        /// <summary>
        /// Shows ACT06 with logs, the registration number check and the Delivered button set, in
        /// the same Approval view as ACT05.
        /// </summary>
        [CustomAuthorizeAttribute()]
        public ActionResult ApprovalAct06(string p_sn, string p_id_trx_license)
        {
            ViewBag.Logs = true;
            ViewBag.CheckingRegNo = true;
            ViewBag.WFActions = WorkflowAction.GetButtonDelivered();
            ViewBag.AircraftOrSIM = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");

            var result = GetLicenseFELDetailBySnAndId(p_sn, p_id_trx_license);
            result.wf_activity_name = "ACT06";

            // Stored the same way as in ACT05, so the POST below can match the licence id.
            TempData["approval_data"] = result;
            return View("Approval", result);
        }

        [AcceptVerbs(HttpVerbs.Post)]
        [CustomAuthorizeAttribute()]
        [ValidateAntiForgeryToken]
        [HttpPost]
        public ActionResult ApprovalAct06(PELDAREN.ViewModels.FELApprovalViewModel model)
        {
            var result = TempData["approval_data"] as PELDAREN.ViewModels.FELApprovalViewModel;
            // Same guard as in ACT05: a missing TempData entry or a different licence id stops the
            // post.
            if (result == null || result.TrxLicenseViewModel.id_trx_license != model.TrxLicenseViewModel.id_trx_license)
            {
                return RedirectToAction("InternalError", "Error");
            }
            if (ModelState.IsValid)
            {

                var action_Y = (Request.Form["action_Y"] != null) ? true : false;
                var action_N = (Request.Form["action_N"] != null) ? true : false;
                var action_R = (Request.Form["action_R"] != null) ? true : false;
                var activityCode = WorkflowAction.GetWFActions(action_Y, action_N, action_R).Select(a => a.kode).FirstOrDefault();
                // DELIVERED is the status written once the workflow accepts the action.
                var idWfStatus = WorkflowStatus.DELIVERED;
                var resultDoAction = "0";

                try
                {
                    // Uses the TempData serial number and the session appCode, as in ACT05.
                    resultDoAction = ServiceInterface.DoActionWorkflow(activityCode, result.TrxWfViewModel.sn, Session["appCode"] as string);
                }
                catch (Exception)
                {
                    return RedirectToAction("InternalError", "Error");
                }


                if (resultDoAction == "1")
                {
                    using (DbEntities _context = new DbEntities())
                    {
                        //update t_trx_license
                        t_trx_license trxLicenseData = _context.t_trx_license.Where(x => x.id_trx_license == result.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                        trxLicenseData.id_wf_status = idWfStatus;
                        trxLicenseData.updated_by = User.Identity.Name;
                        trxLicenseData.updated_date = DateTime.Now;
                        // The accepter's name and ID card come from the posted form, since they
                        // are entered at this step; the licence id and serial come from the
                        // TempData copy.
                        trxLicenseData.accepted_by = model.TrxLicenseViewModel.accepted_by;
                        trxLicenseData.id_card_accepted = model.TrxLicenseViewModel.id_card_accepted;

                        // Same note record as in ACT05, with no upload and no e-mail at this step.
                        _context.t_trx_license_notes.Add(new t_trx_license_notes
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

                        // Any save error sends the user to the error page; the workflow may then
                        // show the license as delivered while the recipient data and note were not
                        // saved.
                        try
                        {
                            _context.SaveChanges();
                        }
                        catch
                        {
                            return RedirectToAction("InternalError", "Error");
                        }
                    }
                }
            }

            // Reached after a successful save, an invalid model or a workflow result other than
            // "1".
            return RedirectToAction("Index", "Home");
        }
        #endregion
    }
}
