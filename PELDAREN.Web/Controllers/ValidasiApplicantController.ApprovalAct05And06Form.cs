/*
 * Handles the two last approval steps of the licence validation workflow, ACT05 and ACT06, which
 * both render the shared Approval view. Each GET action fills the ViewBag with lookup lists and
 * button sets, loads the licence detail by workflow serial number and licence id, tags it with its
 * activity name and caches it in TempData under approval_data. The ACT05 POST reads that cached
 * record back and advances the workflow item through ServiceInterface. Only when that call returns
 * "1" does it mark the licence finished, add the reviewer's note and the first uploaded scan,
 * save, and send an e-mail.
 */
#region

using System;
using System.Data.Entity;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using PELDAREN.DAL;
using PELDAREN.ViewModels;
using PELDAREN.Services;
using PELDAREN.Models;
using PELDAREN.Helpers;
using System.Net.Mail;
using System.Net.Mime;


#endregion

namespace PELDAREN.Web.Controllers
{
    public partial class ValidasiApplicantController : Controller
    {
        #region Act 05 Approval
        /// <summary>
        /// Renders the ACT05 step. The record put in TempData here is what the matching POST checks
        /// against, so this GET must run before that POST.
        /// </summary>
        public ActionResult ApprovalAct05(string p_sn, string p_id_trx_license)
        {
            ViewBag.Logs = true;
            ViewBag.TypeValidation = MstLookupDAL.GetTypeValidation();
            // The licence type list is limited to three lookup ids; the ACT06 form uses the same
            // filter.
            ViewBag.LicenseType = new SelectList(MstLookupDAL.GetLicenseTypeList().Where(a => a.id_lookup == "LC02" || a.id_lookup == "LC04" || a.id_lookup == "LC06"), "id_lookup", "lookup_value");
            ViewBag.Position = new SelectList(MstLookupDAL.GetLookupListByGroup("position"), "id_lookup", "lookup_value");
            ViewBag.type_ratting = new SelectList(MstLicAircraftTypeRattingDAL.GetMasterAircraftRatingList(), "id_mst_aircraft_type", "aircraft_type");
            // Only ACT05 sets this upload flag; the POST below stores the first file posted with
            // the form.
            ViewBag.UploadLicenseScan = true;
            // Offers the finish action buttons, in line with the FINISHED status the POST writes.
            ViewBag.WFActions = WorkflowAction.GetButtonFinish();
            var _data = GetLicenseValidasiDetailBySnAndId(p_sn, p_id_trx_license);
            _data.wf_activity_name = "ACT05";
            TempData["approval_data"] = _data;

            return View("Approval", _data);
        }

        [CustomAuthorize]
        [AcceptVerbs(HttpVerbs.Post)]
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult ApprovalAct05(ValidasiApprovalFormViewModel model)
        {
            // The workflow serial number and licence id come from the record cached by the GET
            // action, not from the posted model, so the POST depends on that TempData entry still
            // being present for this request and holding the posted licence; otherwise the post
            // goes to the error page.
            var temp = TempData["approval_data"] as ValidasiApprovalFormViewModel;
            // Reading the entry through the TempData indexer marks it for removal at the end of
            // this request, so posting the same form again without a new GET fails this check.
            if (temp == null || temp.TrxLicenseViewModel.id_trx_license != model.TrxLicenseViewModel.id_trx_license)
            {
                return RedirectToAction("InternalError", "Error");
            }
            // When validation fails nothing is changed, and the user is still sent home with no
            // error shown.
            if (ModelState.IsValid)
            {
                var currstatus = WorkflowStatus.FINISHED;
                string result = "0";

                try
                {
                    // Passes "Y" with the cached serial number and the application code from
                    // session. If this throws, the database has not been touched yet.
                    result = ServiceInterface.DoActionWorkflow("Y", temp.TrxWfViewModel.sn, Session["appCode"] as string);
                }
                catch (Exception)
                {
                    return RedirectToAction("InternalError", "Error");
                }

                // Any result other than "1" skips all database work and falls through to the home
                // redirect.
                if (result == "1")
                {
                    using (var db = new DbEntities())
                    {
                        // The licence row is loaded by the cached id and its status set to
                        // FINISHED; nothing is written until SaveChanges below.
                        var datalic = db.t_trx_license.Where(x => x.id_trx_license == temp.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                        datalic.id_wf_status = currstatus;

                        // Adds one note per approval, keyed by an upper-case GUID string and
                        // linked to the workflow serial number so it can be traced to this step.
                        db.t_trx_license_notes.Add(new t_trx_license_notes
                        {
                            id_trx_lic_notes = Guid.NewGuid().ToString().ToUpper(),
                            id_trx_license = temp.TrxLicenseViewModel.id_trx_license,
                            wf_sn = temp.TrxWfViewModel.sn,
                            notes = model.Notes,
                            is_draft = false,
                            is_active = true,
                            created_by = User.Identity.Name,
                            created_date = DateTime.Now,
                            updated_by = User.Identity.Name,
                            updated_date = DateTime.Now
                        });


                        var doc_name = "";
                        byte[] fileData = null;

                        // Only the first non-empty uploaded file is stored; the break stops after
                        // one scan even if the form posts several.
                        foreach (string file in Request.Files)
                        {
                            var upload = Request.Files[file];

                            if (upload != null && upload.ContentLength > 0)
                            {
                                // The stored name is the client-supplied file name, while the
                                // extension and size saved with it come from the posted view model
                                // rather than from the upload itself.
                                doc_name = upload.FileName;

                                using (var binaryReader = new BinaryReader(upload.InputStream))
                                {
                                    // ReadBytes is given ContentLength, so the whole posted stream
                                    // is read into memory in one call.
                                    fileData = binaryReader.ReadBytes(upload.ContentLength);
                                }

                                //Insert uploaded document to DB
                                db.t_trx_license_upload.Add(
                                    new t_trx_license_upload
                                    {
                                        id_trx_license_upload = Guid.NewGuid(),
                                        id_trx_license = temp.TrxLicenseViewModel.id_trx_license,
                                        doc_file_name = doc_name,
                                        doc_file_extension = model.TrxLicenseUploadViewModel.doc_file_extension,
                                        doc_file_data = fileData,
                                        doc_file_size = model.TrxLicenseUploadViewModel.doc_file_size,
                                        is_active = true,
                                        created_by = User.Identity.Name,
                                        created_date = DateTime.Now,
                                        updated_by = User.Identity.Name,
                                        updated_date = DateTime.Now
                                    });

                                break;
                            }
                        }

                        // Any exception from saving or e-mailing sends the user to the
                        // internal error page.
                        try
                        {
                            // The status change, the note and the upload are written together in
                            // this single SaveChanges call.
                            db.SaveChanges();

                            // The e-mail is built from the posted model and is only sent after the
                            // save has succeeded.
                            SendEmail(model);

                        }
                        catch (Exception)
                        {
                            return RedirectToAction("InternalError", "Error");
                        }
                    }

                }
            }

            ViewBag.ratingdrop = new SelectList(MstLicAircraftTypeRattingDAL.GetMasterAircraftRatingList(), "id_mst_aircraft_type", "aircraft_type");

            // Every path that does not hit an error ends here, including invalid model state and a
            // workflow result other than "1".
            return RedirectToAction("Index", "Home");
        }

      
        #endregion

        #region Act 06 Approval
        /// <summary>
        /// Renders the ACT06 step like ACT05, but with the delivered buttons and the registration
        /// number check flag instead of the upload flag.
        /// </summary>
        public ActionResult ApprovalAct06(string p_sn, string p_id_trx_license)
        {
            ViewBag.Logs = true;
            ViewBag.TypeValidation = MstLookupDAL.GetTypeValidation();
            ViewBag.LicenseType = new SelectList(MstLookupDAL.GetLicenseTypeList().Where(a => a.id_lookup == "LC02" || a.id_lookup == "LC04" || a.id_lookup == "LC06"), "id_lookup", "lookup_value");
            ViewBag.Position = new SelectList(MstLookupDAL.GetLookupListByGroup("position"), "id_lookup", "lookup_value");
            ViewBag.type_ratting = new SelectList(MstLicAircraftTypeRattingDAL.GetMasterAircraftRatingList(), "id_mst_aircraft_type", "aircraft_type");
            ViewBag.WFActions = WorkflowAction.GetButtonDelivered();
            ViewBag.CheckingRegNo = true;
            var _data = GetLicenseValidasiDetailBySnAndId(p_sn, p_id_trx_license);
            _data.wf_activity_name = "ACT06";
            // Cached under the same key as ACT05, so opening one form replaces the record cached
            // by the other.
            TempData["approval_data"] = _data;

            return View("Approval", _data);
        }
        #endregion
    }
}
