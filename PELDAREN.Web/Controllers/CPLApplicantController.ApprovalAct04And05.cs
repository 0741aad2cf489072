/*
 * Handles two approval steps, ACT04 and ACT05, of a CPL licence application. Each GET action sets
 * view flags and buttons and loads the licence detail through GetLicenseCPLDetailBySnAndId. It
 * then tags the model with its activity name, keeps it in TempData and renders the shared Approval
 * view. The matching POST reads that TempData copy back and checks the licence id, then asks
 * ServiceInterface.DoActionWorkflow to act on the workflow item. Only on a "1" reply does it
 * update the licence status and add a note; ACT05 also stores an optional uploaded scan and sends
 * an email. A GET must therefore come just before its POST, and errors redirect to
 * Error/InternalError.
 */
using PELDAREN.DAL;
using PELDAREN.Helpers;
using PELDAREN.Models;
using PELDAREN.Services;
using PELDAREN.ViewModels;
using System;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace PELDAREN.Web.Controllers
{
    public partial class CPLApplicantController : Controller
    {
        #region ACT04
        /// <summary>
        /// Shows the ACT04 step, which offers the print button set and the license-generation flag,
        /// where ACT05 offers the finish buttons and the scan upload.
        /// </summary>
        [CustomAuthorize]
        public ActionResult ApprovalAct04(string p_sn, string p_id_trx_license)
        {
            ViewBag.Logs = true;
            ViewBag.RemarkLog = true;
            ViewBag.GenerateLicense = true;
            ViewBag.WFActions = WorkflowAction.GetButtonPrint();
            ViewBag.AircraftOrSIM = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");

            DbEntities dbContext = new DbEntities();
            try
            {
                // Runs the stored procedure for this licence id with the flags true and false
                // before the detail is loaded, so the load below reads the data as the procedure
                // leaves it.
                dbContext.sp_set_active_by_ishistory(p_id_trx_license, true, false);
            }
            finally
            {
                // Disposes the context even when the procedure throws, just as a using block
                // would.
                if (dbContext != null) ((IDisposable)dbContext).Dispose();
            }

            CPLApprovalFormViewModel result = GetLicenseCPLDetailBySnAndId(p_sn, p_id_trx_license);
            // The activity name is set before the model goes into TempData, so the POST gets it
            // back with the rest of the stored copy.
            result.wf_activity_name = "ACT04";


            TempData["approval_data"] = result;
            return View("Approval", result);
        }

        [AcceptVerbs(HttpVerbs.Post)]
        [HttpPost]
        [ValidateAntiForgeryToken]
        [CustomAuthorize]
        public ActionResult ApprovalAct04(CPLApprovalFormViewModel model)
        {

            // The GET action stores its model in TempData, and this line reads it back. TempData
            // holds a value for one more request only, so a second post, a post with no prior
            // GET, or one whose TempData holds another licence, goes to the error page.
            var result = TempData["approval_data"] as CPLApprovalFormViewModel;
            // From here on, the licence id and workflow sn come from the stored copy, not the
            // posted form. The posted model supplies only Notes here, and in ACT05 the upload
            // fields too.
            if (result == null || result.TrxLicenseViewModel.id_trx_license != model.TrxLicenseViewModel.id_trx_license)
            {
                return RedirectToAction("InternalError", "Error");
            }

            // When validation fails, neither the workflow call nor any write happens, and the
            // action still ends at Home/Index.
            if (ModelState.IsValid)
            {
                // A successful ACT04 moves the licence to the SCAN status.
                string wf_status_id = WorkflowStatus.SCAN;
                // Starts as "0" so that only an explicit "1" from the service leads to local
                // writes.
                string resultRest = "0";

                try
                {
                    // Passes "Y", the item's sn and the session's appCode, which is null when the
                    // session has no string under that key.
                    resultRest = ServiceInterface.DoActionWorkflow("Y", result.TrxWfViewModel.sn, Session["appCode"] as string);

                }
                catch (Exception ex)
                {
                    return RedirectToAction("InternalError", "Error");
                }

                // Any reply other than "1" skips all local writes, yet the user is still sent to
                // Home/Index.
                if (resultRest == "1")
                {
                    using (DbEntities dbContext = new DbEntities())
                    {
                        //update status lic
                        t_trx_license tTrxLicense = dbContext.t_trx_license.Where(x => x.id_trx_license == result.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                        // Status, updater and timestamp are changed on the tracked entity, so the
                        // single SaveChanges below writes them together with the new note.
                        tTrxLicense.id_wf_status = wf_status_id;
                        tTrxLicense.updated_by = User.Identity.Name;
                        tTrxLicense.updated_date = DateTime.Now;

                        //t_trx_license_notes
                        dbContext.t_trx_license_notes.Add(new t_trx_license_notes()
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
                            // If this save fails after the workflow has already moved on, the
                            // user is sent to the error page. The external item is then advanced
                            // while the local status and note are not.
                            dbContext.SaveChanges();
                        }
                        catch (Exception ex)
                        {
                            return RedirectToAction("InternalError", "Error");
                        }
                    }
                }
            }

            #region "Dropdown"
            ViewBag.ratingdrop = new SelectList(MstLookupDAL.GetAircraftRattingList(), "id_lookup", "lookup_value");
            ViewBag.airsimtypedrop = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");
            #endregion

            // Every path that does not redirect to the error page ends here, whether or not
            // anything was written.
            return RedirectToAction("Index", "Home");
        }
        #endregion

        #region ACT05
        /// <summary>
        /// Shows the ACT05 step. Unlike ACT04, it does not run the is-history stored procedure
        /// before loading the detail.
        /// </summary>
        [CustomAuthorize]
        public ActionResult ApprovalAct05(string p_sn, string p_id_trx_license)
        {
            ViewBag.Logs = true;
            ViewBag.UploadLicenseScan = true;
            ViewBag.WFActions = WorkflowAction.GetButtonFinish();
            ViewBag.AircraftOrSIM = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");


            CPLApprovalFormViewModel result = GetLicenseCPLDetailBySnAndId(p_sn, p_id_trx_license);
            // The activity name tags the model for the shared Approval view and travels in
            // TempData to the POST.
            result.wf_activity_name = "ACT05";

            TempData["approval_data"] = result;
            return View("Approval", result);
        }

        [HttpPost]
        [AcceptVerbs(HttpVerbs.Post)]
        [ValidateAntiForgeryToken]
        [CustomAuthorize]
        public ActionResult ApprovalAct05(CPLApprovalFormViewModel model)
        {

            // The same one-request TempData rule as ACT04 applies here, so a post without the
            // matching GET goes to the error page.
            var result = TempData["approval_data"] as CPLApprovalFormViewModel;
            // Compares the licence id in the stored copy with the posted one; a mismatch or
            // missing TempData ends at the error page.
            if (result == null || result.TrxLicenseViewModel.id_trx_license != model.TrxLicenseViewModel.id_trx_license)
            {
                return RedirectToAction("InternalError", "Error");
            }

            if (ModelState.IsValid)
            {
                // A successful ACT05 moves the licence to the FINISHED status.
                string wf_status_id = WorkflowStatus.FINISHED;
                string resultRest = "0";

                try
                {
                    // Makes the same workflow call as ACT04, with "Y", the stored sn and the
                    // session appCode.
                    resultRest = ServiceInterface.DoActionWorkflow("Y", result.TrxWfViewModel.sn, Session["appCode"] as string);

                }
                catch (Exception ex)
                {
                    return RedirectToAction("InternalError", "Error");
                }

                // Only a "1" reply leads to the status change, the upload, the note and the email.
                if (resultRest == "1")
                {
                    using (DbEntities dbContext = new DbEntities())
                    {
                        //update status lic
                        t_trx_license tTrxLicense = dbContext.t_trx_license.Where(x => x.id_trx_license == result.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                        // Updates the tracked licence row so its new status is saved in the same
                        // SaveChanges as the upload and note rows.
                        tTrxLicense.id_wf_status = wf_status_id;
                        tTrxLicense.updated_by = User.Identity.Name;
                        tTrxLicense.updated_date = DateTime.Now;

                        //upload
                        HttpPostedFileBase file = Request.Files["TrxLicenseUploadViewModel.File"];

                        // The scan is optional: a missing file or an empty one (ContentLength 0)
                        // adds no upload row, and the note is still written.
                        if (file != null && file.ContentLength > 0)
                        {
                            model.TrxLicenseUploadViewModel.doc_file_name = file.FileName;
                            // Disposing the reader also closes the posted file's input stream. The
                            // whole file is read into memory and stored in the row as a byte
                            // array.
                            using (var binaryReader = new BinaryReader(file.InputStream))
                            {
                                // Reads exactly ContentLength bytes, for example 2048 for a 2 KB
                                // scan.
                                model.TrxLicenseUploadViewModel.doc_file_data = binaryReader.ReadBytes(file.ContentLength);
                            }

                            // The file name and bytes come from the uploaded file, while the
                            // extension and size are taken from the model as bound from the form.
                            // The row id is a Guid value here, where the note id below is an
                            // upper-case Guid string.
                            dbContext.t_trx_license_upload.Add(new t_trx_license_upload
                            {
                                id_trx_license_upload = Guid.NewGuid(),
                                id_trx_license = tTrxLicense.id_trx_license,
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

                        //t_trx_license_notes
                        dbContext.t_trx_license_notes.Add(new t_trx_license_notes()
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
                            // One call commits the status change, the optional upload row and the
                            // note together.
                            dbContext.SaveChanges();
                            // The email is sent only after a successful save. A save or send
                            // failure sends the user to the error page.
                            SendEmail(model);
                        }
                        catch (Exception ex)
                        {
                            return RedirectToAction("InternalError", "Error");
                        }
                    }
                }
            }

            #region "Dropdown"
            ViewBag.ratingdrop = new SelectList(MstLookupDAL.GetAircraftRattingList(), "id_lookup", "lookup_value");
            ViewBag.airsimtypedrop = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");
            #endregion

            // Reached after a successful save and email, after a non-"1" reply, or after failed
            // validation.
            return RedirectToAction("Index", "Home");
        }
        #endregion
    }
}
