/*
 * Handles an applicant's resubmission of a returned license application, and shows the form used
 * to review it. Revise first moves the workflow item forward through the workflow service. Only
 * when that call returns "1" does it copy the edited values from the posted model onto the stored
 * records. Each posted row is matched by id against a snapshot that an earlier request left in
 * TempData under "revise_data", and all changes go out in one SaveChanges call. ViewFormForTAC
 * builds its model with GetLicenseCPLDetailById, which gathers every related list from the data
 * access classes and fills the dropdown sources in ViewBag.
 */
#region

using System;
using System.IO;
using System.Linq;
using System.Security.Claims;
using System.Web;
using System.Web.Mvc;
using System.Web.UI;
using PELDAREN.DAL;
using PELDAREN.Helpers;
using PELDAREN.Models;
using PELDAREN.ViewModels;
using PELDAREN.Services;
using System.IO.Compression;
#endregion

namespace PELDAREN.Web.Controllers
{
    public partial class ATPLApplicantController : Controller
    {
        /// <summary>
        /// The TempData snapshot supplies the workflow serial number and the row ids to match
        /// against. The posted model supplies only the new values.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        [AcceptVerbs(HttpVerbs.Post)]
        public ActionResult Revise(ATPLApprovalViewModel model)
        {

            var isSuccess = WorkflowStatus.INPROGRESS;
            ATPLApprovalViewModel result = TempData["revise_data"] as ATPLApprovalViewModel;
            //Attempt to intergrated with Workflow Service
            var vres = "0";
            try
            {
                // The workflow action runs before any database work, so an exception here leaves
                // every stored record unchanged and sends the user to the error page.
                vres = PELDAREN.Services.ServiceInterface.DoActionWorkflow("Y", result.TrxWfViewModel.sn, User.Identity.Name);
            }
            catch (Exception)
            {
                return RedirectToAction("InternalError", "Error");
            }

            // Any other result, including the "0" default, skips all updates and still redirects
            // to Home.
            if (vres == "1")
            {
                using (DbEntities db = new DbEntities())
                {

                    t_trx_license trxLicense = db.t_trx_license.FirstOrDefault(x => x.id_trx_license == result.TrxLicenseViewModel.id_trx_license);
                    // The license returns to in-progress status, stamped with the current user and
                    // time.
                    trxLicense.id_wf_status = WorkflowStatus.INPROGRESS;
                    trxLicense.updated_by = User.Identity.Name;
                    trxLicense.updated_date = DateTime.Now;

                    // For each posted category rating, the matching snapshot row is found by id
                    // and the tracked entity with that id is loaded. Only the issued date is taken
                    // from the form.
                    if (model.TrxLicAircraftCategoryRatingViewModel != null)
                    {
                        foreach (var item in model.TrxLicAircraftCategoryRatingViewModel)
                        {
                            var oldData = result.TrxLicAircraftCategoryRatingViewModel
                                .Where(x => x.id_trx_category_rating == item.id_trx_category_rating)
                                .FirstOrDefault();

                            t_trx_lic_aircraft_category_rating aircategoryrating = db.t_trx_lic_aircraft_category_rating
                                .FirstOrDefault(x => x.id_trx_category_rating == oldData.id_trx_category_rating);

                            aircategoryrating.issued_date = item.issued_date;
                            aircategoryrating.updated_by = User.Identity.Name;
                            aircategoryrating.updated_date = DateTime.Now;
                        }
                    }

                    // Proficiency check rows take the checked date, expiry date and ppc_pic from
                    // the form, again matched through the snapshot id.
                    if (model.TrxLicPpcViewModel != null)
                    {
                        foreach (var item in model.TrxLicPpcViewModel)
                        {
                            var oldPPC = result.TrxLicPpcViewModel
                                .Where(x => x.id_trx_lic_ppc == item.id_trx_lic_ppc)
                                .FirstOrDefault();

                            t_trx_lic_ppc ppc = db.t_trx_lic_ppc
                                .FirstOrDefault(x => x.id_trx_lic_ppc == oldPPC.id_trx_lic_ppc);
                            ppc.checked_date = item.checked_date;
                            ppc.expired_date = item.expired_date;
                            ppc.ppc_pic = item.ppc_pic;
                            ppc.updated_by = User.Identity.Name;
                            ppc.updated_date = DateTime.Now;
                        }
                    }

                    if (model.TrxLicInstrumentRatingViewModel != null)
                    {
                        foreach (var item in model.TrxLicInstrumentRatingViewModel)
                        {
                            // The snapshot list may be null here. Posted rows with no snapshot
                            // match are skipped, so this loop only edits existing instrument
                            // ratings and never inserts new ones.
                            var oldInstrumentRating = result.TrxLicInstrumentRatingViewModel == null
                                ? null
                                : result.TrxLicInstrumentRatingViewModel
                                    .Where(x => x.id_trx_lic_instrument_rating == item.id_trx_lic_instrument_rating)
                                    .FirstOrDefault();
                            if (oldInstrumentRating == null)
                            {
                                continue;
                            }

                            t_trx_lic_instrument_rating ppc = db.t_trx_lic_instrument_rating
                                .FirstOrDefault(x => x.id_trx_lic_instrument_rating == oldInstrumentRating.id_trx_lic_instrument_rating);
                            ppc.id_air_sim_type = item.id_air_sim_type;
                            ppc.checked_date = item.checked_date;
                            ppc.expired_date = item.expired_date;
                            ppc.updated_by = User.Identity.Name;
                            ppc.updated_date = DateTime.Now;
                        }
                    }

                    if (model.MstDocUploadViewModel != null)
                    {
                        // i advances for every posted document row, satisfied or not. This keeps
                        // it aligned with the model list index and with the "[i].File" field names
                        // in the request.
                        var i = 0;
                        foreach (var item in model.MstDocUploadViewModel)
                        {
                            var OldUploadedDocument = result.MstDocUploadViewModel
                                .Where(x => x.id_trx_uploaded_doc == item.id_trx_uploaded_doc).FirstOrDefault();

                            // Only documents the snapshot marks as not satisfied are touched. For
                            // example, with rows 0 and 2 unsatisfied and row 1 satisfied, files
                            // are read from "[0].File" and "[2].File", row 1 is left alone, and i
                            // still counts up to 3.
                            if (OldUploadedDocument.is_satisfied == false)
                            {
                                HttpPostedFileBase file = Request.Files["[" + i + "].File"];
                                if (file != null)
                                {
                                    model.MstDocUploadViewModel[i].doc_file_name = file.FileName;
                                    using (var binaryReader = new BinaryReader(file.InputStream))
                                    {
                                        // Reads exactly ContentLength bytes from the uploaded
                                        // stream into the posted model row.
                                        model.MstDocUploadViewModel[i].doc_file_data = binaryReader.ReadBytes(file.ContentLength);
                                    }
                                }

                                t_trx_uploaded_document doc = db.t_trx_uploaded_document
                                .FirstOrDefault(x => x.id_trx_uploaded_doc == OldUploadedDocument.id_trx_uploaded_doc);
                                // The audit fields change even when no file arrived. The file
                                // columns are replaced only for a non-empty upload, and the
                                // extension and size come from the posted model rather than from
                                // the file.
                                doc.updated_by = User.Identity.Name;
                                doc.updated_date = DateTime.Now;
                                if (file != null && file.ContentLength > 0)
                                {
                                    doc.doc_file_name = model.MstDocUploadViewModel[i].doc_file_name;
                                    doc.doc_file_extension = model.MstDocUploadViewModel[i].doc_file_extension;
                                    doc.doc_file_data = model.MstDocUploadViewModel[i].doc_file_data;
                                    doc.doc_file_size = model.MstDocUploadViewModel[i].doc_file_size;
                                }

                            }
                            i++;
                        }
                    }

                    string ErrMsg = "";
                    try
                    {
                        // One save commits the license status and every row edit together. If it
                        // throws, the user goes to the error page instead of Home.
                        db.SaveChanges();
                    }
                    catch (System.Exception e)
                    {
                        ErrMsg = e.Message;
                        return RedirectToAction("InternalError", "Error");
                    }


                }
            }
            // Reached both after a successful save and when the workflow call returned anything
            // other than "1".
            return RedirectToAction("Index", "Home");
        }
        /// <summary>
        /// Sets three ViewBag flags read by the ViewFormForTAC view, then renders it with the model
        /// built from the license id passed in unchanged.
        /// </summary>
        public ActionResult ViewFormForTAC(String p_id_trx_license)
        {
            ViewBag.documentUploadStatus = false;
            ViewBag.UploadDocumentForm = true;
            ViewBag.RemarkLog = true;

            ATPLApprovalViewModel result = GetLicenseCPLDetailById(p_id_trx_license);

            return View("ViewFormForTAC", result);
        }

        /// <summary>
        /// Loads the license first, because the applicant lookup and the flying-hours string both
        /// read from it. Every other list is fetched with the same license id through its own data
        /// access call, and the upload model starts empty. The method also fills ViewBag with the
        /// rating, simulator-type and category-rating lists, so any view rendered from this model
        /// can bind its dropdowns.
        /// </summary>
        public ATPLApprovalViewModel GetLicenseCPLDetailById(string id_trx_license)
        {
            ATPLApprovalViewModel model = new ATPLApprovalViewModel();

            model.TrxLicenseViewModel = TrxLicenseDAL.GetTrxLicenseById(id_trx_license);
            // Total flying hours are stored on the model as a string for display.
            model.total_flying_hours = model.TrxLicenseViewModel.total_flying_hours.ToString();
            model.cpl_license_no = MstLicenseDAL.GetLicenseNoByTrxLicenseId(id_trx_license);
            model.Applicant = MstApplicantDAL.GetApplicantById(model.TrxLicenseViewModel.id_applicant);
            model.radio_phone_no = model.Applicant.radio_telephone_number;
            model.TrxLicenseNotesViewModel = TrxLicenseNotesDAL.GetListTrxLicenseNotesByLicenseId(id_trx_license);
            model.TrxLicenseUploadViewModel = new TrxLicenseUploadViewModel();
            model.TrxLicAircraftTypeRatingViewModel = TrxLicAircraftTypeRatingDAL.GetListTrxLicAircraftTypeRatingByLicenseId(id_trx_license);
            model.TrxLicAircraftCategoryRatingViewModel = TrxLicAircraftCategoryRatingDAL.GetListTrxLicAircraftCategoryRatingWithJoinLookupByLicenseId(id_trx_license);
            model.TrxLicPpcViewModel = TrxLicPpcDAL.GetListTrxLicPpcJoinLookupByLicenseId(id_trx_license);
            model.TrxLicMedicalCertificateViewModel = TrxLicMedicalCertificateDAL.GetListTrxLicMedicalCertificateByLicenseId(id_trx_license);
            model.MstDocUploadViewModel = TrxUploadedDocumentDAL.GetListTrxUploadedDocumentByLicenseIdWithJoin(id_trx_license);
            model.TrxLicInstrumentRatingViewModel = TrxLicInstrumentRatingDAL.GetListTrxLicInstrumentRatingWithJoinByLicenseId(id_trx_license);
            ViewBag.ratingdrop = new SelectList(MstLicAircraftTypeRattingDAL.GetMasterAircraftRatingList(), "id_mst_aircraft_type", "aircraft_type");
            ViewBag.airsimtypedrop = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");
            ViewBag.aircraft_category_rating = MstLookupDAL.GetAircraftClassRattingList();

            return model;
        }
    }
}
