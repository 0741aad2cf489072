/*
 * Handles the applicant side of a license workflow for this controller. Revise moves a workflow
 * item forward and then writes the applicant's corrections back to the database. It relies on a
 * form snapshot that an earlier request left in TempData under "revise_data", and uses the
 * snapshot's ids and serial number while taking the new values from the posted model. Preview
 * loads a license into the shared Approval view and leaves its own snapshot under "approval_data"
 * for the next request. The two private helpers build email view models and pass them to the email
 * data layer.
 */
using PELDAREN.DAL;
using PELDAREN.Helpers;
using PELDAREN.Models;
using PELDAREN.ViewModels;
using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Web.Mvc;
using System.Data.Entity;
using PELDAREN.Services;

namespace PELDAREN.Web.Controllers
{
    public partial class SPPLApplicantController : Controller
    {
        #region Revise

        /// <summary>
        /// Database changes happen only after the workflow service reports success, so a rejected
        /// workflow action leaves every row untouched.
        /// </summary>
        [CustomAuthorize]
        [HttpPost]
        [AcceptVerbs(HttpVerbs.Post)]
        [ValidateAntiForgeryToken]
        public ActionResult Revise(SPPLApprovalFormViewModel model)
        {
            // TempData entries are removed once read and the request has finished, so this
            // snapshot is available to only one later request.
            var result = TempData["revise_data"] as SPPLApprovalFormViewModel;

            string _nextWorkflowKode = WorkflowStatus.INPROGRESS;
            // Starts as "0" so that, unless DoActionWorkflow returns "1", no database work is done
            // and the user still lands on Home.
            string _wfStatus = "0";

            try
            {
                // The serial number comes from the stored snapshot, not from the posted form.
                _wfStatus = ServiceInterface.DoActionWorkflow(WorkflowAction.OK, result.TrxWfViewModel.sn, User.Identity.Name);
            }
            catch (Exception)
            {
                return RedirectToAction("InternalError", "Error");
            }

            if (_wfStatus == "1")
            {
                // The context is created by hand, and the finally block disposes it on every exit,
                // including the early redirect after a failed save.
                DbEntities _db = new DbEntities();
                try
                {
                    t_trx_license _trx_license = _db.t_trx_license.Where(x => x.id_trx_license == result.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                    _trx_license.id_wf_status = _nextWorkflowKode;
                    _trx_license.updated_by = User.Identity.Name;
                    _trx_license.updated_date = DateTime.Now;

                    // A null list is skipped. Posted ids that are not in the snapshot are ignored,
                    // so only rows that were part of the stored form are edited.
                    if (model.TrxLicAircraftCategoryRatingViewModel != null)
                    foreach (var item in model.TrxLicAircraftCategoryRatingViewModel)
                    {
                        var oldData = result.TrxLicAircraftCategoryRatingViewModel.Where(x => x.id_trx_category_rating == item.id_trx_category_rating).FirstOrDefault();
                        if (oldData == null) continue;

                        t_trx_lic_aircraft_category_rating _trx_lic_aircraft_category_rating = _db.t_trx_lic_aircraft_category_rating
                            .Where(x => x.id_trx_category_rating == oldData.id_trx_category_rating)
                            .FirstOrDefault();
                        // Only the class rating and issued date are copied; the row's other
                        // columns keep their database values.
                        _trx_lic_aircraft_category_rating.id_class_rating = item.id_class_rating;
                        _trx_lic_aircraft_category_rating.issued_date = item.issued_date;
                        _trx_lic_aircraft_category_rating.updated_by = User.Identity.Name;
                        _trx_lic_aircraft_category_rating.updated_date = DateTime.Now;
                    }

                    // Uses the same matching rule as the category ratings: a posted PPC row must
                    // have the same id as a snapshot row.
                    if (model.TrxLicPpcViewModel != null)
                    foreach (var item in model.TrxLicPpcViewModel)
                    {
                        var oldPPC = result.TrxLicPpcViewModel.Where(x => x.id_trx_lic_ppc == item.id_trx_lic_ppc).FirstOrDefault();
                        if (oldPPC == null) continue;

                        t_trx_lic_ppc _trx_lic_ppc = _db.t_trx_lic_ppc.Where(x => x.id_trx_lic_ppc == oldPPC.id_trx_lic_ppc).FirstOrDefault();
                        // These five fields are taken from the post, and the audit fields are set
                        // to the current user and time.
                        _trx_lic_ppc.ppc_type_rating = item.ppc_type_rating;
                        _trx_lic_ppc.id_air_sim_type = item.id_air_sim_type;
                        _trx_lic_ppc.checked_date = item.checked_date;
                        _trx_lic_ppc.expired_date = item.expired_date;
                        _trx_lic_ppc.ppc_pic = item.ppc_pic;
                        _trx_lic_ppc.updated_by = User.Identity.Name;
                        _trx_lic_ppc.updated_date = DateTime.Now;
                    }

                    // The index ties each posted document to its upload field. For example, the
                    // third document reads the file posted as "[2].File".
                    int i = 0;

                    foreach (var item in model.MstDocUploadViewModel)
                    {
                        var OldUploadedDocument = result.MstDocUploadViewModel.Where(x => x.id_trx_uploaded_doc == item.id_trx_uploaded_doc).FirstOrDefault();

                        // Only documents marked as not satisfied in the snapshot can be replaced;
                        // satisfied ones are passed over but still advance the index.
                        if (OldUploadedDocument.is_satisfied == false)
                        {
                            var file = Request.Files["[" + i + "].File"];

                            if (file != null)
                            {
                                // file_name keeps the name as the browser sent it, while
                                // Path.GetFileName strips any directory part. A file named
                                // "scan.pdf" gives the extension ".pdf".
                                model.MstDocUploadViewModel[i].file_name = file.FileName;
                                model.MstDocUploadViewModel[i].doc_file_name = Path.GetFileName(file.FileName);
                                model.MstDocUploadViewModel[i].doc_file_extension = Path.GetExtension(file.FileName);
                                model.MstDocUploadViewModel[i].doc_file_size = file.ContentLength;

                                using (BinaryReader br = new BinaryReader(file.InputStream))
                                {
                                    // Reads exactly ContentLength bytes from the upload stream
                                    // into the view model before they are copied to the entity.
                                    model.MstDocUploadViewModel[i].doc_file_data = br.ReadBytes(file.ContentLength);
                                }
                            }

                            // The audit fields change even when no file was sent, so an
                            // unsatisfied document records who last handled it.
                            t_trx_uploaded_document _trx_uploaded_document = _db.t_trx_uploaded_document.Where(x => x.id_trx_uploaded_doc == OldUploadedDocument.id_trx_uploaded_doc).FirstOrDefault();
                            _trx_uploaded_document.updated_by = User.Identity.Name;
                            _trx_uploaded_document.updated_date = DateTime.Now;

                            // An empty upload field gives a zero-length file, which leaves the
                            // stored file data and metadata as they were.
                            if (file != null && file.ContentLength > 0)
                            {
                                _trx_uploaded_document.doc_file_name = model.MstDocUploadViewModel[i].doc_file_name;
                                _trx_uploaded_document.doc_file_extension = model.MstDocUploadViewModel[i].doc_file_extension;
                                _trx_uploaded_document.doc_file_data = model.MstDocUploadViewModel[i].doc_file_data;
                                _trx_uploaded_document.doc_file_size = model.MstDocUploadViewModel[i].doc_file_size;
                            }
                        }

                        i++;
                    }

                    //Insert notes
                    _db.t_trx_license_notes.Add(
                        new t_trx_license_notes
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

                    string errorMessage = "";
                    try
                    {
                        // A single SaveChanges commits the license, rating, PPC, document and note
                        // changes together; Entity Framework runs them in one transaction.
                        _db.SaveChanges();
                    }
                    catch (Exception ex)
                    {
                        errorMessage = ex.Message;
                        // The finally block still disposes the context after this redirect.
                        return RedirectToAction("InternalError", "Error");
                    }
                }
                finally
                {
                    _db.Dispose();
                }
            }

            // Also reached when the workflow service returns anything other than "1".
            return RedirectToAction("Index", "Home");
        }

        #endregion

        #region Private Method
        /// <summary>
        /// Builds an email model from the license, the applicant, the user who created the license
        /// and the certificate abbreviation looked up from the license type. It hands the model to
        /// DeliveredEmailToUser and returns it.
        /// </summary>
        private MstEmailViewModel SendEmail(SPPLApprovalFormViewModel model)
        {
            MstEmailViewModel viewModel = new MstEmailViewModel();
            viewModel.TrxLicense = model.TrxLicenseViewModel;
            viewModel.Applicant = model.Applicant;
            viewModel.MstUser = MstUserDAL.GetMstUserByUsername(model.TrxLicenseViewModel.created_by);
            viewModel.CertificateName = MstLookupDAL.GetLookupAbbrByIdLookup(model.TrxLicenseViewModel.id_license_type);
            // Both settings must exist in configuration, because a missing key returns null and
            // the ToString call then throws.
            viewModel.SenderEmail = ConfigurationManager.AppSettings["SenderEmail"].ToString();
            viewModel.ImagePath = ConfigurationManager.AppSettings["ImagePath"].ToString();
            // Passing the request scheme makes Url.Action produce an absolute link, which is
            // needed for a link that will be opened from an email.
            viewModel.PdfPath = Url.Action("GetPDFReport", "Reports", new { id_trx_license = model.TrxLicenseViewModel.id_trx_license }, Request.Url.Scheme).ToString();
            MstEmailDAL.DeliveredEmailToUser(viewModel);

            return viewModel;
        }

        /// <summary>
        /// Works like SendEmail, but also loads the license's uploaded-document list and an
        /// absolute login link, and delivers the model through RevisedEmailToUser.
        /// </summary>
        private MstEmailViewModel SendEmailRevise(SPPLApprovalFormViewModel model)
        {
            MstEmailViewModel viewModel = new MstEmailViewModel();
            viewModel.TrxLicense = model.TrxLicenseViewModel;
            viewModel.Applicant = model.Applicant;
            viewModel.MstDocUploadViewModel = TrxUploadedDocumentDAL.GetDocUploadForEmailRevaise(viewModel.TrxLicense.id_trx_license);
            viewModel.MstUser = MstUserDAL.GetMstUserByUsername(model.TrxLicenseViewModel.created_by);
            viewModel.CertificateName = MstLookupDAL.GetLookupAbbrByIdLookup(model.TrxLicenseViewModel.id_license_type);
            viewModel.SenderEmail = ConfigurationManager.AppSettings["SenderEmail"].ToString();
            viewModel.ImagePath = ConfigurationManager.AppSettings["ImagePath"].ToString();
            viewModel.PdfPath = Url.Action("GetPDFReport", "Reports", new { id_trx_license = model.TrxLicenseViewModel.id_trx_license }, Request.Url.Scheme).ToString();
            // Gives an absolute link to the login page, built with the same scheme as the current
            // request.
            viewModel.UrlPath = Url.Action("Login", "Account", null, Request.Url.Scheme);

            MstEmailDAL.RevisedEmailToUser(viewModel);

            return viewModel;
        }
        #endregion

        #region Preview
        /// <summary>
        /// Shows a license read-only through the Approval view, which this controller shares with
        /// its approval screens.
        /// </summary>
        [CustomAuthorize]
        public ActionResult Preview(string p_sn, string p_id_trx_license)
        {
            // These ViewBag flags tell the shared Approval view to hide the notes input and show
            // the accepting name.
            ViewBag.Note = false;
            ViewBag.ViewAcceptName = true;
            // The dropdown posts id_lookup and displays lookup_value for each air or simulator
            // type.
            ViewBag.AircraftOrSIM = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");

            SPPLApprovalFormViewModel viewModel = GetLicenseSPPLDetailBySnAndId(p_sn, p_id_trx_license);

            viewModel.wf_activity_name = "ACTV";

            // Stored for the next request, which reads it from TempData just as Revise reads
            // "revise_data".
            TempData["approval_data"] = viewModel;

            return View("Approval", viewModel);
        }
        #endregion
    }
}
