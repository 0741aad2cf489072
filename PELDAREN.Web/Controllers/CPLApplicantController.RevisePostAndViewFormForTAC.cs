/*
 * Handles an applicant's resubmission of a CPL license request, and renders a form view. Revise
 * checks the posted form against the CPLApprovalFormViewModel snapshot kept in TempData under
 * "revise_data" and advances the workflow item through ServiceInterface.DoActionWorkflow. Only
 * when that call returns "1" does it open a DbEntities context and make its changes: it marks the
 * license INPROGRESS, copies revised values onto matching rating and PPC rows, stamps audit
 * fields, replaces files for unsatisfied documents and adds a note, committing all of it in one
 * SaveChanges. ViewFormForTAC loads license details through GetLicenseCPLDetailById and shows them
 * with fixed ViewBag flags.
 */
using System.Data.Entity;
using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using PELDAREN.ViewModels;
using PELDAREN.Models;
using PELDAREN.DAL;
using PELDAREN.Services;
using System.IO;
using PELDAREN.Helpers;

namespace PELDAREN.Web.Controllers
{
    public partial class CPLApplicantController : Controller
    {
        // POST: /CPLApplicant/Revise
        [CustomAuthorize]
        [HttpPost]
        [ValidateAntiForgeryToken]
        [AcceptVerbs(HttpVerbs.Post)]
        public ActionResult Revise(CPLApprovalFormViewModel model)
        {
            // Reading TempData marks the entry for removal at the end of the request, so a
            // repeated post of the same form finds null and goes to the error page.
            var result = TempData["revise_data"] as CPLApprovalFormViewModel;
            // Later lookups use ids from this server-side snapshot. Posted values only supply new
            // field contents.
            if (result == null || result.TrxLicenseViewModel.id_trx_license != model.TrxLicenseViewModel.id_trx_license)
            {
                return RedirectToAction("InternalError", "Error");
            }
            var return_status = WorkflowStatus.INPROGRESS;
            // "0" means no database writes unless the workflow call below succeeds and returns
            // "1".
            var return_code = "0";
            try
            {
                // Action "Y" is applied to the snapshot's workflow serial number. Any exception
                // redirects to the error page before the database is touched.
                return_code = ServiceInterface.DoActionWorkflow("Y", result.TrxWfViewModel.sn, User.Identity.Name);
            }
            catch(Exception exc)
            {
                return RedirectToAction("InternalError", "Error");
            }

            //update status workflow to INPROGRESS
            if (return_code == "1")
            {
                // Any return code other than "1" skips every write below and still ends at
                // Home/Index.
                using (var db = new DbEntities())
                {
                    // The entity is tracked by this context, so the field changes are stored by
                    // the SaveChanges at the end.
                    t_trx_license trxLic = db.t_trx_license.Where(x => x.id_trx_license == result.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                    trxLic.id_wf_status = WorkflowStatus.INPROGRESS;
                    trxLic.updated_by = User.Identity.Name;
                    trxLic.updated_date = DateTime.Now;

                    //update aircraft cat and rating
                    if (model.TrxLicAircraftCategoryRatingViewModel != null)
                    foreach (var item in model.TrxLicAircraftCategoryRatingViewModel)
                    {

                        // Posted rows are matched to the snapshot by id, and a row whose id is not
                        // in the snapshot is skipped. Only issued_date is taken from the posted
                        // row.
                        var oldData = result.TrxLicAircraftCategoryRatingViewModel.Where(x => x.id_trx_category_rating == item.id_trx_category_rating).FirstOrDefault();
                        if (oldData == null) continue;
                        var trxLic_acRating = db.t_trx_lic_aircraft_category_rating.Where(x => x.id_trx_category_rating == oldData.id_trx_category_rating).FirstOrDefault();
                        trxLic_acRating.issued_date = item.issued_date;
                        trxLic_acRating.updated_by = User.Identity.Name;
                        trxLic_acRating.updated_date = DateTime.Now;
                    }

                    //update ppc
                    if (model.TrxLicPpcViewModel != null)
                    foreach (var item in model.TrxLicPpcViewModel)
                    {
                        // Same matching as the category ratings. The checked date, expiry date and
                        // pic values are copied.
                        var oldPPC = result.TrxLicPpcViewModel.Where(x => x.id_trx_lic_ppc == item.id_trx_lic_ppc).FirstOrDefault();
                        if (oldPPC == null) continue;
                        var trxLic_ppc = db.t_trx_lic_ppc.Where(x => x.id_trx_lic_ppc == oldPPC.id_trx_lic_ppc).FirstOrDefault();
                        trxLic_ppc.checked_date = item.checked_date;
                        trxLic_ppc.expired_date = item.expired_date;
                        trxLic_ppc.ppc_pic = item.ppc_pic;
                        trxLic_ppc.updated_by = User.Identity.Name;
                        trxLic_ppc.updated_date = DateTime.Now;
                    }

                    //update instrument rating
                    if (model.TrxLicInstrumentRatingViewModel != null)
                    {
                        foreach (var item in model.TrxLicInstrumentRatingViewModel)
                        {
                            // Looked up by the posted id directly, without the snapshot. Only the
                            // audit fields change, and an id with no row is ignored.
                            var trxLic_instrumentRating = db.t_trx_lic_instrument_rating.Where(x => x.id_trx_lic_instrument_rating == item.id_trx_lic_instrument_rating).FirstOrDefault();

                            if (trxLic_instrumentRating != null)
                            {
                                trxLic_instrumentRating.updated_by = User.Identity.Name;
                                trxLic_instrumentRating.updated_date = DateTime.Now;
                            }
                        }
                    }

                    //update aircraft or sim
                    if (model.TrxLicAircraftTypeRatingViewModel != null)
                    {
                        foreach (var AirCraft in model.TrxLicAircraftTypeRatingViewModel)
                        { 
                                // As with instrument ratings, only the audit stamp is updated, and
                                // only when the row exists.
                                var trxLic_aircraftType = db.t_trx_lic_aircraft_type_rating.Where(x => x.id_trx_type_rating == AirCraft.id_trx_type_rating).FirstOrDefault();
                                if (trxLic_aircraftType != null)
                                {
                                    trxLic_aircraftType.updated_by = User.Identity.Name;
                                    trxLic_aircraftType.updated_date = DateTime.Now;
                                }
                        }
                    }

                    //update document
                    int i = 0;
                    // i follows the position in the posted document list. It both indexes that
                    // list and builds the request file key, so the third document reads
                    // "[2].File".
                    foreach (var item in model.MstDocUploadViewModel)
                    {
                        var OldUploadedDocument = result.MstDocUploadViewModel.Where(x => x.id_trx_uploaded_doc == model.MstDocUploadViewModel[i].id_trx_uploaded_doc).FirstOrDefault();
                        
                        // Only documents explicitly marked not satisfied take a new file. A flag
                        // of true or null leaves the row untouched.
                        if(OldUploadedDocument.is_satisfied == false)
                        {
                            var file = Request.Files["[" + i + "].File"];

                            if (file != null)
                            {
                                // The name and bytes go into the posted model first and reach the
                                // entity only when the upload has content.
                                model.MstDocUploadViewModel[i].doc_file_name = file.FileName;

                                using (BinaryReader br = new BinaryReader(file.InputStream))
                                {
                                    // Reads exactly ContentLength bytes from the upload stream.
                                    model.MstDocUploadViewModel[i].doc_file_data = br.ReadBytes(file.ContentLength);
                                }
                            }

                            //update t_trx_uploaded_document
                            var trxUploadDoc = db.t_trx_uploaded_document.Where(x => x.id_trx_uploaded_doc == OldUploadedDocument.id_trx_uploaded_doc).FirstOrDefault();
                            trxUploadDoc.updated_by = User.Identity.Name;
                            trxUploadDoc.updated_date = DateTime.Now;
                            // An empty file input (ContentLength 0) keeps the stored file, but the
                            // audit stamp above is still written.
                            if (file != null && file.ContentLength > 0)
                            {
                                trxUploadDoc.doc_file_name = model.MstDocUploadViewModel[i].doc_file_name;
                                trxUploadDoc.doc_file_extension = Path.GetExtension(file.FileName);
                                trxUploadDoc.doc_file_data = model.MstDocUploadViewModel[i].doc_file_data;
                                trxUploadDoc.doc_file_size = file.ContentLength;
                            }
                        }

                        i++;
                    }

                    // The note is tied to the snapshot's license id and workflow serial number,
                    // and its key is an upper-case GUID string.
                    t_trx_license_notes notes = new t_trx_license_notes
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
                    };

                    db.t_trx_license_notes.Add(notes);
                    string temp = "";
                    try
                    {
                        // Everything queued in this context is committed together. A failure sends
                        // the user to the error page.
                        db.SaveChanges();
                    }
                    catch (Exception ex)
                    {
                        temp = ex.Message;
                        return RedirectToAction("InternalError", "Error");
                    }
                }
            }
            return RedirectToAction("Index", "Home");
        }

        /// <summary>
        /// Only the class-level Authorize applies here, because this action has no CustomAuthorize
        /// of its own.
        /// </summary>
        public ActionResult ViewFormForTAC(string p_id_trx_license)
        {
            ViewBag.documentUploadStatus = false;
            ViewBag.UploadDocumentForm = true;
            ViewBag.RemarkLog = true;
            // Dropdown source for aircraft or simulator type: the value is id_lookup and the text
            // is lookup_value.
            ViewBag.AircraftOrSIM = new SelectList(PELDAREN.DAL.MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");
            CPLApprovalFormViewModel result = GetLicenseCPLDetailById(p_id_trx_license);

            return View("ViewFormForTAC", result);
        }
    }
}
