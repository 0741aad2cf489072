  /*
   * Shows and handles the approval screens for two steps of an ATPL license renewal workflow,
   * ACT05 and ACT06, and builds the e-mail data for delivered and revised notices. Each GET action
   * loads the renewal detail, sets the view options, keeps a copy of the model in TempData under
   * "approval_data" and renders the shared "RenewalApproval" view. The matching POST reads that
   * copy back, so the GET must come before the POST in the same session. The POST advances the
   * external workflow first. Only when the service answers "1" does it write the new license
   * status, a note and, for ACT05, the first uploaded file in one database save. The two e-mail
   * helpers fill a MstEmailViewModel from the approval model and app settings and pass it to
   * MstEmailDAL.
   */
  using System;
  using System.IO;
  using System.Linq;
  using System.Web;
  using System.Web.Mvc;
  using System.Web.Routing;
  using PELDAREN.DAL;
  using PELDAREN.Helpers;
  using PELDAREN.Models;
  using PELDAREN.ViewModels;
  using PELDAREN.Services;
  using System.Configuration;

  namespace PELDAREN.Web.Controllers
{
    public partial class ATPLRenewalController : Controller
    {

        #region Activity05

        /// <summary>
        /// Entry for step ACT05: the form offers a license scan upload and the finish action, and
        /// the model it renders is what the POST later trusts for identifiers.
        /// </summary>
        [CustomAuthorize]
        public ActionResult RenewalApprovalAct05(string p_sn, string p_id_trx_license)
        {

            ViewBag.UploadLicenseScan = true;
            ViewBag.WFActions = WorkflowAction.GetButtonFinish();
            ViewBag.AircraftOrSIM = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");

            ATPLRenewalApprovalViewModel result;

            // The detail is looked up by the workflow serial number and license id from the query
            // string.
            result = this.GetLicenseATPLRenewalDetailBySnAndId(p_sn, p_id_trx_license);
            // The activity name is set on the same object stored in TempData, so the POST's copy
            // carries "ACT05".
            result.wf_activity_name = "ACT05";
            TempData["approval_data"] = result;
            return View("RenewalApproval", result);
        }
    
        [AcceptVerbs(HttpVerbs.Post)]
        [CustomAuthorize]
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult RenewalApprovalAct05(ATPLRenewalApprovalViewModel model)
        {

            // The license and workflow identifiers come from the copy the GET action stored in
            // TempData, not from the posted model. Only Notes and the upload metadata are taken
            // from the post. Reading TempData marks the entry for removal, so a second post of the
            // same form, or one whose stored copy holds another licence, goes to the error page.
            var result = TempData["approval_data"] as ATPLRenewalApprovalViewModel;
            if (result == null || result.TrxLicenseViewModel.id_trx_license != model.TrxLicenseViewModel.id_trx_license)
            {
                return RedirectToAction("InternalError", "Error");
            }

            // An invalid ModelState skips the workflow call and every database write, and still
            // falls through to the redirect home.
            if (ModelState.IsValid)
            {
                string status;

                // The status is chosen before the workflow call but is written only when the call
                // returns "1".
                status = status = WorkflowStatus.FINISHED ;
                // With the default of "0", any answer other than "1" leaves the database
                // untouched.
                var callback = "0";
                try
                {
                    // The workflow moves first, with action "Y", the serial number from the stored
                    // copy and the app code from session. A later failure in SaveChanges does not
                    // undo this call.
                    callback = ServiceInterface.DoActionWorkflow("Y", result.TrxWfViewModel.sn, Session["appCode"] as string);
                }
                catch (Exception)
                {

                    // Any exception from the service ends the request on the error page before any
                    // row is written.
                    return RedirectToAction("InternalError", "Error");
                }

                if (callback == "1")
                {
                    // One context holds the status change, the note and the upload, so a single
                    // SaveChanges commits them together.
                    using (var dbContext = new DbEntities())
                    {
                        // The row is found by the license id from the TempData copy, not from the
                        // posted model.
                        var lcs = dbContext.t_trx_license.Where(x => x.id_trx_license == result.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                        lcs.id_wf_status = status;
                        lcs.updated_by = User.Identity.Name;
                        lcs.updated_date = DateTime.Now;

                        // The note gets a new upper-case GUID string as its key and records the
                        // workflow serial number, so each step's note can be told apart. Only its
                        // text comes from the post.
                        dbContext.t_trx_license_notes.Add(new t_trx_license_notes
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

                        string filename = "";
                        byte[] binData = null;

                        // Enumerating Request.Files yields form field names, and indexing by name
                        // returns the posted file.
                        foreach (string file in Request.Files)
                        {
                            var fileContent = Request.Files[file];

                            if (fileContent != null)
                            {
                                // FileName is stored as sent by the browser.
                                filename = fileContent.FileName;


                                // ContentLength bytes are read from the upload stream, and
                                // disposing the reader also closes that stream.
                                using (var binary = new BinaryReader(fileContent.InputStream))
                                {
                                    binData = binary.ReadBytes(fileContent.ContentLength);
                                }

                                // The extension and size come from the posted model fields, not
                                // from the file itself, while the bytes and name come from the
                                // file.
                                dbContext.t_trx_license_upload.Add(new t_trx_license_upload
                                {
                                    id_trx_license_upload = Guid.NewGuid(),
                                    id_trx_license = result.TrxLicenseViewModel.id_trx_license,
                                    doc_file_name = filename,
                                    doc_file_extension = model.TrxLicenseUploadViewModel.doc_file_extension,
                                    doc_file_data = binData,
                                    doc_file_size = model.TrxLicenseUploadViewModel.doc_file_size,
                                    is_active = true,
                                    created_by = User.Identity.Name,
                                    created_date = DateTime.Now,
                                    updated_by = User.Identity.Name,
                                    updated_date = DateTime.Now
                                });

                                // The loop stops at the first non-null file, so a post adds at
                                // most one upload row even when several files are sent.
                                break;
                            }
                        }

                        try
                        {
                            // If this throws, none of the pending rows are saved and the user is
                            // sent to the error page.
                            dbContext.SaveChanges();

                        }
                        catch (Exception)
                        {

                            return RedirectToAction("InternalError", "Error");
                        }
                    }
                }
            }

            ViewBag.ratingdrop = new SelectList(MstLicAircraftTypeRattingDAL.GetMasterAircraftRatingList(), "id_mst_aircraft_type", "aircraft_type");
            ViewBag.airsimtypedrop = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");

            // Every path that does not fail in the workflow call or the save ends here. This
            // includes an invalid ModelState and a callback other than "1".
            return RedirectToAction("Index", "Home");
        }
        #endregion

        #region Activity06

        /// <summary>
        /// Entry for step ACT06: the form shows the delivered action and the registration-number
        /// check, with no scan upload.
        /// </summary>
        [CustomAuthorize]
        public ActionResult RenewalApprovalAct06(string p_sn, string p_id_trx_license)
        {

            ViewBag.WFActions = WorkflowAction.GetButtonDelivered();
            ViewBag.CheckingRegNo = true;
            ViewBag.AircraftOrSIM = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");

            ATPLRenewalApprovalViewModel result;
            result = this.GetLicenseATPLRenewalDetailBySnAndId(p_sn, p_id_trx_license);
            // The "ACT06" tag travels to the POST through the TempData copy.
            result.wf_activity_name = "ACT06";
            TempData["approval_data"] = result;
            return View("RenewalApproval", result);
        }

        [AcceptVerbs(HttpVerbs.Post)]
        [CustomAuthorize]
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult RenewalApprovalAct06(ATPLRenewalApprovalViewModel model)
        {
            // As in ACT05, the stored copy must exist and hold the same license id as the post, or
            // the request goes to the error page.
            var result = TempData["approval_data"] as ATPLRenewalApprovalViewModel;
            if (result == null || result.TrxLicenseViewModel.id_trx_license != model.TrxLicenseViewModel.id_trx_license)
            {
                return RedirectToAction("InternalError", "Error");
            }
            // An invalid ModelState again skips all work and redirects home.
            if (ModelState.IsValid)
            {
                string status;

                    // DELIVERED is written only if the workflow call below returns "1".
                    status = status = WorkflowStatus.DELIVERED;
                var callback = "0";
                try
                {
                    // The same workflow action "Y" is sent. Which step it completes depends on the
                    // serial number held in the stored copy.
                    callback = ServiceInterface.DoActionWorkflow("Y", result.TrxWfViewModel.sn, Session["appCode"] as string);
                }
                catch (Exception)
                {

                    return RedirectToAction("InternalError", "Error");
                }

                if (callback == "1")
                {
                    // Unlike ACT05, this step saves no file; only the status and the note are
                    // written.
                    using (var dbContext = new DbEntities())
                    {
                        // The lookup uses the stored license id, as in ACT05.
                        var lcs = dbContext.t_trx_license.Where(x => x.id_trx_license == result.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                        lcs.id_wf_status = status;
                        lcs.updated_by = User.Identity.Name;
                        lcs.updated_date = DateTime.Now;

                        dbContext.t_trx_license_notes.Add(new t_trx_license_notes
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
                            // The status and the note are saved together, or neither is saved.
                            dbContext.SaveChanges();

                        }
                        catch (Exception)
                        {

                            return RedirectToAction("InternalError", "Error");
                        }
                    }
                }
            }

            ViewBag.ratingdrop = new SelectList(MstLicAircraftTypeRattingDAL.GetMasterAircraftRatingList(), "id_mst_aircraft_type", "aircraft_type");
            ViewBag.airsimtypedrop = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");

            return RedirectToAction("Index", "Home");
        }
        #endregion

        /// <summary>
        /// Send Email Function
        /// </summary>
        private MstEmailViewModel SendEmail(ATPLRenewalApprovalViewModel model)
        {
            // The recipient is the user who created the license record, and the certificate name
            // is the lookup abbreviation of the license type id.
            MstEmailViewModel result = new MstEmailViewModel();

            result.TrxLicense = model.TrxLicenseViewModel;
            result.Applicant = model.Applicant;
            result.MstUser = MstUserDAL.GetMstUserByUsername(model.TrxLicenseViewModel.created_by);
            result.CertificateName = MstLookupDAL.GetLookupAbbrByIdLookup(model.TrxLicenseViewModel.id_license_type);
            // Calling ToString on a missing app setting throws a NullReferenceException, so both
            // keys must be configured.
            result.SenderEmail = ConfigurationManager.AppSettings["SenderEmail"].ToString();
            result.ImagePath = ConfigurationManager.AppSettings["ImagePath"].ToString();
            // An absolute URL is built with the current request's scheme, so the link in the
            // e-mail works outside the site. The license id is passed as the "id_trx_license" route
            // value.
            result.PdfPath = Url.Action("GetPDFReport", "Reports", new { id_trx_license = model.TrxLicenseViewModel.id_trx_license }, Request.Url.Scheme).ToString();

            // The filled model goes to the delivered-mail routine and is also returned to the
            // caller.
            MstEmailDAL.DeliveredEmailToUser(result);
            return result;
        }
        /// <summary>
        /// Builds a revise notice like SendEmail, but it also attaches the license's
        /// uploaded-document list and a login link, and sends through RevisedEmailToUser.
        /// </summary>
        private MstEmailViewModel SendEmailRevise(ATPLRenewalApprovalViewModel model)
        {
            MstEmailViewModel result = new MstEmailViewModel();

            result.TrxLicense = model.TrxLicenseViewModel;
            result.Applicant = model.Applicant;
            // The document list is fetched by the license id already copied into
            // result.TrxLicense.
            result.MstDocUploadViewModel = TrxUploadedDocumentDAL.GetDocUploadForEmailRevaise(
                result.TrxLicense.id_trx_license);
            result.MstUser = MstUserDAL.GetMstUserByUsername(model.TrxLicenseViewModel.created_by);
            result.CertificateName = MstLookupDAL.GetLookupAbbrByIdLookup(model.TrxLicenseViewModel.id_license_type);
            result.SenderEmail = ConfigurationManager.AppSettings["SenderEmail"].ToString();
            result.ImagePath = ConfigurationManager.AppSettings["ImagePath"].ToString();
            result.PdfPath = Url.Action("GetPDFReport", "Reports", new { id_trx_license = model.TrxLicenseViewModel.id_trx_license }, Request.Url.Scheme).ToString();
            // The null route values are cast to RouteValueDictionary so the overload that takes a
            // protocol is chosen, which gives an absolute login URL.
            result.UrlPath = Url.Action("Login", "Account", (RouteValueDictionary)null, Request.Url.Scheme);

            // Nothing here checks the outcome of the send; the model is returned as built.
            MstEmailDAL.RevisedEmailToUser(result);
            return result;
        }
    }
}
