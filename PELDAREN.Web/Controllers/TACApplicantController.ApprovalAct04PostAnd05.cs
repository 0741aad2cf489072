/*
 * Performs the last two approval steps of a TAC license workflow. Each POST action first asks the
 * workflow service to run the "Y" action for the posted serial number and the session's appCode.
 * Only when that call returns "1" does it open a database context, set the license's workflow
 * status, add a note row and save everything in one SaveChanges. The ACT04 post also copies the
 * expiry date and the TAC valid-for and original-issuance values. The ACT05 GET prepares the
 * shared Approval view, and its POST finishes the license, stores an optional uploaded file and
 * sends email after saving.
 */
using System;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Mvc;

using PELDAREN.DAL;
using PELDAREN.Models;
using PELDAREN.Helpers;
using PELDAREN.ViewModels;
using PELDAREN.Services;

namespace PELDAREN.Web.Controllers
{
    public partial class TACApplicantController : Controller
    {
        [HttpPost]
        [AcceptVerbs(HttpVerbs.Post)]
        [ValidateAntiForgeryToken]
        public ActionResult ApprovalAct04(TACApprovalFormViewModel model)
        {
            //
            // Declare Vars
            string newWfStatusId, newWfActionId;

            //
            // Validation Request
            if (!ModelState.IsValid)
            {
            }
            else
            {
                // The status is chosen here but written to the license only after the workflow
                // service confirms the action.
                newWfStatusId = WorkflowStatus.SCAN;
                // With "0" as the default, any workflow result other than "1" skips all database
                // writes and ends in the Home redirect.
                newWfActionId = "0";
                try
                {
                    // The workflow call runs before the database context opens, and its result
                    // decides whether anything below is written.
                    newWfActionId = ServiceInterface.DoActionWorkflow("Y", model.TrxWfViewModel.sn, Session["appCode"] as string);
                }
                catch (Exception)
                {
                    // If the service throws, nothing has been written yet and the request ends on
                    // the error page.
                    return RedirectToAction("InternalError", "Error", null);
                }

                // Only the literal string "1" counts as success.
                if (newWfActionId == "1")
                {
                    // All changes below are tracked in this one context and committed together by
                    // the single SaveChanges.
                    using (var db = new DbEntities())
                    {
                        //
                        // Update Database
                        //
                        //Remarks
                        t_trx_license tTrxLicense = db.t_trx_license.Where(x => x.id_trx_license == model.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                        tTrxLicense.id_wf_status = newWfStatusId;
                        // The expiry date is taken from the posted form as it is.
                        tTrxLicense.lic_expired_date = model.TrxLicenseViewModel.lic_expired_date;
                        tTrxLicense.updated_by = User.Identity.Name;
                        tTrxLicense.updated_date = DateTime.Now;

                        // Each note gets a new upper-case GUID string as its key and is linked to
                        // both the license and the workflow serial number. is_draft is false, so
                        // the note is stored as submitted.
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

                        // The TAC detail row is found by its own id from the posted model, not by
                        // the license id.
                        t_trx_lic_tac tTrxLicenseTAC = db.t_trx_lic_tac.Where(x => x.id_trx_lic_tac == model.TrxLicTacViewModel.id_trx_lic_tac).FirstOrDefault();
                        tTrxLicenseTAC.valid_for = model.TrxLicTacViewModel.valid_for;
                        tTrxLicenseTAC.original_issuance = model.TrxLicTacViewModel.original_issuance;
                        tTrxLicenseTAC.updated_by = User.Identity.Name;
                        tTrxLicenseTAC.updated_date = DateTime.Now;

                        try
                        {
                            // The license update, the new note and the TAC update are committed
                            // together here.
                            db.SaveChanges();
                        }
                        catch (Exception)
                        {
                            return RedirectToAction("InternalError", "Error", null);
                        }
                    }
                }
            }

            // This redirect is reached when the model state is invalid, when the workflow result
            // is not "1", or after a successful save.
            return RedirectToAction("Index", "Home", null);
        }

        //
        // GET TACApplicant/ApprovalAct05/?p_sn=x&p_id_trx_license=y
        public ActionResult ApprovalAct05(string p_sn, string p_id_trx_license)
        {
            // This instance is replaced by the lookup result a few lines below.
            TACApprovalFormViewModel tACDeptList = new TACApprovalFormViewModel();

            // Logs
            ViewBag.Logs = true;
            // These ViewBag flags switch sections of the shared Approval view on or off. For this
            // step they show logs, privileges, type rating and remarks.
            ViewBag.ExercisePrevillege = true;
            ViewBag.TypeRating = true;
            ViewBag.Remarks = true;

            // Set Form Controls
            ViewBag.UploadLicenseScan = true;
            // The generic document upload form is hidden, while the license-scan upload and the
            // valid-for and issuance fields above and below stay enabled.
            ViewBag.documentUploadStatus = false;
            ViewBag.UploadDocumentForm = false;
            ViewBag.ValidFor = true;
            ViewBag.OriginalIssuance = true;

            // Only the finish buttons are offered at this step.
            ViewBag.WFActions = WorkflowAction.GetButtonFinish();

            tACDeptList = GetLicenseTACBySnAndId(p_sn, p_id_trx_license);
            // The activity name tells the shared Approval view which step it is rendering.
            tACDeptList.wf_activity_name = "ACT05";

            var lookups = MstLookupDAL.GetLookupListByGroup("TAC Valid For Days");

            // Dropdown options use id_lookup as the value and lookup_value as the text, taken from
            // the "TAC Valid For Days" lookup group.
            tACDeptList.ListOfValidFor = new SelectList(lookups, "id_lookup", "lookup_value");

            return View("Approval", tACDeptList);

        }

        [HttpPost]
        [AcceptVerbs(HttpVerbs.Post)]
        [ValidateAntiForgeryToken]
        public ActionResult ApprovalAct05(TACApprovalFormViewModel model)
        {

            string newWfStatusId, newWfActionId;

            //
            // Validation Request
            if (!ModelState.IsValid)
            {
            }
            else
            {
                // A successful workflow action moves the license to its final status.
                newWfStatusId = WorkflowStatus.FINISHED;
                newWfActionId = "0";
                try
                {
                    newWfActionId = ServiceInterface.DoActionWorkflow("Y", model.TrxWfViewModel.sn, Session["appCode"] as string);
                }
                catch (Exception)
                {
                    return RedirectToAction("InternalError", "Error", null);
                }

                if (newWfActionId == "1")
                {
                    using (var db = new DbEntities())
                    {
                        //
                        // Update Database
                        //
                        //Remarks
                        t_trx_license tTrxLicense = db.t_trx_license.Where(x => x.id_trx_license == model.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                        tTrxLicense.id_wf_status = newWfStatusId;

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

                        //
                        // Upload Files
                        HttpPostedFileBase fd = Request.Files["TrxLicenseUploadViewModel.File"];
                        // The upload is optional. Without this file field, only the status change
                        // and the note are saved.
                        if (fd != null)
                        {
                            model.TrxLicenseUploadViewModel.doc_file_name = fd.FileName;
                            using (BinaryReader br = new BinaryReader(fd.InputStream))
                            {
                                // Reads exactly ContentLength bytes from the posted stream into
                                // memory for storage in the row.
                                model.TrxLicenseUploadViewModel.doc_file_data = br.ReadBytes(fd.ContentLength);
                            }

                            // The upload row uses a Guid value as its key, unlike the string key
                            // used for notes.
                            db.t_trx_license_upload.Add(new t_trx_license_upload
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


                        try
                        {
                            db.SaveChanges();
                            // Email is sent only after the save succeeds. If SendEmail throws, the
                            // user still lands on the error page even though the data is already
                            // committed.
                            SendEmail(model);
                        }
                        catch (Exception)
                        {
                            return RedirectToAction("InternalError", "Error", null);
                        }
                    }
                }
            }

            // Reached on invalid input, on a workflow result other than "1", or after the save and
            // email complete.
            return RedirectToAction("Index", "Home", null);

        }
    }
}
