/*
 * Runs the IRCPL license application and its approval chain: an applicant registers a form, then
 * staff move the license through six approval activities (ACT01 to ACT06) and an applicant revise
 * step. Each GET action loads the same detail model through GetLicenseDetailBySnAndIdTrxLicense
 * plus dropdowns from InitiateData, then picks which parts of the shared "Approval" view to show
 * through ViewBag flags. Each POST action first asks the external workflow service to act on the
 * work item serial number. Only when that call returns "1" does it open a DbEntities context,
 * update license, document and notes rows, and commit them with one SaveChanges. The status
 * written to t_trx_license follows the activity: REVISED, PRINT or REJECTED, SCAN, FINISHED,
 * DELIVERED, or INPROGRESS after a revise.
 */
using PELDAREN.DAL;
using PELDAREN.Helpers;
using PELDAREN.Models;
using PELDAREN.ViewModels;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace PELDAREN.Web.Controllers
{
    /// <summary>
    /// MVC controller with no fields of its own. Every action works from request data,
    /// Session["appCode"], the signed-in user name and the static DAL helpers, so no state is
    /// carried between calls except what the database and the workflow service keep.
    /// </summary>
    public class IRCPLApplicantController : Controller
    {
        // GET: IRCPLApplicant
        public ActionResult Views(string p_sn, string p_id_trx_license)
        {
            // This instance is replaced by the helper's result below; only the returned model
            // reaches the view.
            IRCPLApprovalViewModel model = new IRCPLApprovalViewModel();

            // Fills the aircraft/simulator and position dropdowns the view expects before the
            // model is built.
            InitiateData();
            // These flags hide the upload status, upload notes and document note parts of the
            // shared view while keeping the upload form section on, because this page is
            // read-only.
            ViewBag.documentUploadStatus = false;
            ViewBag.UploadDocumentForm = true;
            ViewBag.documentUploadNote = false;

            // Turns on the acceptance name display, which no approval GET action sets.
            ViewBag.ViewAcceptName = true;

            // Loads the license, applicant, ratings, certificates, notes, workflow item and
            // documents in one call; the helper also sets DocUploadFileSize, License_no, SKILL01
            // and SKILL04 in ViewBag as a side effect.
            model = GetLicenseDetailBySnAndIdTrxLicense(p_sn, p_id_trx_license);
            // "ACTV" marks this as the view-only page so the view can tell it apart from the ACT01
            // to ACT06 approval pages.
            model.wf_activity_name = "ACTV";

            // Renders the "View" view by name, not the view named after this action.
            return View("View", model);
        }

        // Pemohon / Applicant IRCPL Form
        [CustomAuthorize]
        public ActionResult Register(string id_applicant, string id_sop_type)
        {
            // Builds an empty application form for one applicant; the SOP type decides the license
            // category, type and the list of documents the applicant must upload.
            IRCPLRegisterFormViewModel Model = new IRCPLRegisterFormViewModel();
            // All three license keys below come from this one hierarchy row, so the form's
            // category and type always match the SOP type that was passed in.
            MstHierarchyLicenseViewModel mstHierarchyLicense = MstHierarchyLicenseDAL.GetDataBySopType(id_sop_type);

            Model.id_applicant = id_applicant;
            Model.id_license_category = mstHierarchyLicense.id_license_category;
            Model.id_license_type = mstHierarchyLicense.id_license_type;
            Model.id_sop_type = mstHierarchyLicense.id_sop_type;

            // One entry per required document is placed on the form; the POST action later reads
            // the uploaded file for each entry by its position in this list.
            Model.MstDocUploadViewModel = MstLookupDAL.GetDocListByLookupId(mstHierarchyLicense.id_sop_type);
            // The applicant record is shown on the form so the applicant's details appear next to
            // the license fields.
            Model.Applicant = MstApplicantDAL.GetApplicantById(id_applicant);

            // A list with one empty row gives the form a single instrument rating entry to fill in
            // at first.
            Model.TrxLicInstrumentRatingViewModel = new List<TrxLicInstrumentRatingViewModel>();
            Model.TrxLicInstrumentRatingViewModel.Add(new TrxLicInstrumentRatingViewModel());

            // Starts with no medical certificate rows, so the loop below has nothing to visit and
            // the form begins with an empty certificate list.
            Model.TrxLicMedicalCertificateViewModel = new List<TrxLicMedicalCertificateViewModel>();
            foreach (var item in Model.TrxLicMedicalCertificateViewModel)
            {
                item.med_certi_no = "FIRST";
            }

            // The aircraft/simulator types feed the rating dropdown, with id_lookup posted back as
            // the value and lookup_value shown as the text.
            List<MstLookupViewModel> MstAirSimType = MstLookupDAL.GetAirSimTypeList();

            ViewBag.airsimtypedrop = new SelectList(MstAirSimType, "id_lookup", "lookup_value");
            // Both skill values are looked up for the chosen SOP type and handed to the view as
            // they are returned.
            ViewBag.SKILL01 = MstMappingSkillLessTimeDAL.GetMinDateBySopTypeAndSkill(id_sop_type, "SKILL01");
            ViewBag.SKILL04 = MstMappingSkillLessTimeDAL.GetMinDateBySopTypeAndSkill(id_sop_type, "SKILL04");
            ViewBag.sop_type = id_sop_type;
            ViewBag.HasLicenseMedicalCertificateHistory = true;
            // The size limit is read from the parameter table on every request, so a change to
            // MAX_FILE_UPLOAD_SIZE takes effect without a restart.
            ViewBag.DocUploadFileSize = MstParameterDAL.GetDataById("MAX_FILE_UPLOAD_SIZE").param_value;

            // Lists the applicant's earlier licenses for lookup "LC04" so the applicant can pick
            // the current license number, which the POST stores as id_trx_license_old.
            ViewBag.LicenseNoDrop = new SelectList(MstLookupDAL.GetHisLicTypeByIdApplicanLicType(id_applicant, "LC04"), "id_lookup", "lookup_value");

            return View(Model);
        }

        // Save IRCPL form
        [HttpPost, CustomAuthorize]
        [ValidateAntiForgeryToken]
        [AcceptVerbs(HttpVerbs.Post)]
        public ActionResult Register(IRCPLRegisterFormViewModel model)
        {
            // When validation fails nothing is written and the user is still sent to Home, with no
            // error shown on the form.
            if (ModelState.IsValid)
            {
                // All rows below are only queued in this context and committed together by the
                // single SaveChanges, so the license, its history, ratings, certificates and
                // documents are saved as one unit or not at all.
                using (var dbtributton = new DbEntities())
                {
                    // The new license key is a lower-case GUID string, and every child row below
                    // reuses it as its foreign key.
                    string id_trx_license = System.Guid.NewGuid().ToString();
                    // INSERT Trx_License
                    dbtributton.t_trx_license.Add(new t_trx_license()
                    {
                        id_trx_license = id_trx_license,
                        id_license_category = model.id_license_category,
                        id_license_type = model.id_license_type,
                        id_sop_type = model.id_sop_type,
                        id_applicant = model.id_applicant,
                        radio_phone_no = model.radio_phone_no,
                        total_flying_hours = model.total_flying_hours,
                        license_no = model.license_no,
                        notes = "",
                        id_wf_status = WorkflowStatus.NEW,
                        is_draft = true,
                        is_active = true,
                        created_by = User.Identity.Name,
                        created_date = DateTime.Now,
                        updated_by = User.Identity.Name,
                        updated_date = DateTime.Now
                    });
                    // INSERT Trx_License_history Pertama kali
                    dbtributton.t_trx_license_his.Add(new t_trx_license_his()
                    {
                        id_trx_license_his = Guid.NewGuid(),
                        id_trx_license = id_trx_license,
                        id_trx_license_old = model.CurrentLicenseNo,
                        is_active = true,
                        created_by = User.Identity.Name,
                        created_date = DateTime.Now,
                        updated_by = User.Identity.Name,
                        updated_date = DateTime.Now
                    });

                    // Shared by the ratings and certificates loops and reset for each row from
                    // that row's posted id.
                    bool? ishistory;
                    ishistory = null;
                    // INSERT Trx_License_Instrument_Rating
                    foreach (var item in model.TrxLicInstrumentRatingViewModel)
                    {
                        // A posted row that already carries an id was carried over from an earlier
                        // license, so it is stored as history. A row typed fresh on the form has a
                        // null id and becomes non-history. Example: two rows with ids null and
                        // "A1" get is_history false and true.
                        ishistory = item.id_trx_lic_instrument_rating == null ? false : true;
                        dbtributton.t_trx_lic_instrument_rating.Add(new t_trx_lic_instrument_rating()
                        {
                            id_trx_lic_instrument_rating = Guid.NewGuid().ToString(),
                            id_trx_license = id_trx_license,
                            id_air_sim_type = item.id_air_sim_type,
                            checked_date = item.checked_date,
                            expired_date = item.expired_date,
                            is_active = true,
                            is_history = ishistory,
                            created_by = User.Identity.Name,
                            created_date = DateTime.Now,
                            updated_by = User.Identity.Name,
                            updated_date = DateTime.Now
                        });
                    }

                    // INSERT Trx_License_Medical_Certificate
                    if (model.TrxLicMedicalCertificateViewModel != null)
                    {
                        // Each certificate gets a new key whatever id was posted; the posted id
                        // only decides is_history.
                        foreach (var item in model.TrxLicMedicalCertificateViewModel)
                        {
                            // Same rule as the ratings: a non-null posted id marks the copied
                            // certificate as history.
                            ishistory = item.id_trx_lic_med_certi == null ? false : true;
                            dbtributton.t_trx_lic_medical_certificate.Add(new t_trx_lic_medical_certificate()
                            {
                                id_trx_lic_med_certi = Guid.NewGuid().ToString(),
                                id_trx_license = id_trx_license,
                                med_certi_no = item.med_certi_no,
                                from_date = item.from_date,
                                until_date = item.until_date,
                                is_history = ishistory,
                                is_active = item.is_active,
                                created_by = User.Identity.Name,
                                created_date = DateTime.Now,
                                updated_by = User.Identity.Name,
                                updated_date = DateTime.Now
                            });
                        }
                    }

                    //INSERT Trx_Uploaded_Document
                    int i = 0;
                    // The counter i keeps the document entry and its file field in step, so the
                    // order of MstDocUploadViewModel must match the order of the upload inputs on
                    // the form.
                    foreach (var item in model.MstDocUploadViewModel)
                    {
                        // File inputs are named by index, so the third document is read from the
                        // field "[2].File". A missing field gives null, and the row is then saved
                        // with whatever name and data the model already held.
                        HttpPostedFileBase file = Request.Files["[" + i + "].File"];
                        if (file != null)
                        {
                            // The file name and extension are taken from the uploaded file, but
                            // doc_file_size below still comes from the posted model, not from
                            // ContentLength.
                            model.MstDocUploadViewModel[i].doc_file_name = file.FileName;
                            using (var binaryReader = new System.IO.BinaryReader(file.InputStream))
                            {
                                model.MstDocUploadViewModel[i].doc_file_extension = Path.GetExtension(model.MstDocUploadViewModel[i].doc_file_name);
                                // Reads exactly ContentLength bytes into memory, so the whole file
                                // is stored in the database row.
                                model.MstDocUploadViewModel[i].doc_file_data = binaryReader.ReadBytes(file.ContentLength);
                            }
                        }

                        // One uploaded-document row is queued for every required document, whether
                        // or not a file came with it.
                        t_trx_uploaded_document TrxUploadedDocument = new t_trx_uploaded_document
                        {
                            id_trx_uploaded_doc = System.Guid.NewGuid().ToString().ToUpper(),
                            id_trx_license = id_trx_license,
                            id_doc_category = model.MstDocUploadViewModel[i].id_doc_category,
                            doc_file_name = model.MstDocUploadViewModel[i].doc_file_name,
                            doc_file_extension = model.MstDocUploadViewModel[i].doc_file_extension,
                            doc_file_data = model.MstDocUploadViewModel[i].doc_file_data,
                            doc_file_size = model.MstDocUploadViewModel[i].doc_file_size,
                            is_satisfied = model.MstDocUploadViewModel[i].is_satisfied,
                            is_active = true,
                            created_by = User.Identity.Name,
                            created_date = DateTime.Now,
                            updated_by = User.Identity.Name,
                            updated_date = DateTime.Now
                        };
                        // Only queued here; the insert happens at the SaveChanges below.
                        dbtributton.t_trx_uploaded_document.Add(TrxUploadedDocument);
                        i++;
                    }

                    // The catch rethrows unchanged, so a database failure reaches the MVC error
                    // handling and the redirect below is not reached.
                    try
                    {
                        dbtributton.SaveChanges();
                    }
                    catch (System.Exception)
                    {
                        throw;
                    }
                }
            }
            // Reached after a successful save and also when validation failed, so both cases end
            // on the Home page.
            return RedirectToAction("Index", "Home");
        }

        /// <summary>
        /// Gathers everything an approval page shows for one license and one workflow item. The
        /// license must be loaded first because the applicant is found through its id_applicant and
        /// the skill dates through its id_sop_type. Besides returning the model, it writes four
        /// ViewBag entries that every caller's view relies on.
        /// </summary>
        private IRCPLApprovalViewModel GetLicenseDetailBySnAndIdTrxLicense(string sn, string id_trx_license)
        {
            var model = new IRCPLApprovalViewModel();

            model.SerialNumber = sn;
            // If no license matches the id, later lines that read its fields throw
            // NullReferenceException.
            model.TrxLicenseViewModel = TrxLicenseDAL.GetTrxLicenseById(id_trx_license);
            model.Applicant = MstApplicantDAL.GetApplicantById(model.TrxLicenseViewModel.id_applicant);
            model.TrxLicMedicalCertificateViewModel = TrxLicMedicalCertificateDAL.GetListTrxLicMedicalCertificateByLicenseId(id_trx_license);
            model.TrxLicInstrumentRatingViewModel = TrxLicInstrumentRatingDAL.GetListTrxLicInstrumentRatingWithJoinByLicenseId(id_trx_license);
            model.TrxLicenseNotesViewModel = TrxLicenseNotesDAL.GetListTrxLicenseNotesByLicenseId(id_trx_license);
            // The workflow item is looked up by serial number, not by license, so the sn passed in
            // decides which work item the POST actions will act on.
            model.TrxWfViewModel = TrxWfDAL.GetTrxWfBySn(sn);
            // Documents come from the stored upload rows joined with their categories, not from
            // the master list Register uses, so each entry carries its id_trx_uploaded_doc for the
            // approval POST to match on.
            model.MstDocUploadViewModel = TrxUploadedDocumentDAL.GetListTrxUploadedDocumentByLicenseIdWithJoin(id_trx_license);

            // Same parameter lookup as in Register; the approval view uses it for its upload
            // inputs.
            ViewBag.DocUploadFileSize = MstParameterDAL.GetDataById("MAX_FILE_UPLOAD_SIZE").param_value;

            // Prefills the license-scan upload section used at ACT05 with the license id and
            // number.
            model.TrxLicenseUploadViewModel = new TrxLicenseUploadViewModel
            {
                id_trx_license = id_trx_license,
                license_no = model.TrxLicenseViewModel.license_no,
            };

            // The license number is placed in ViewBag as well as on the model for the view's own
            // use.
            ViewBag.License_no = model.TrxLicenseViewModel.license_no;
            // Skill values depend on the stored license's SOP type, so they match what Register
            // showed when the form was filled in.
            ViewBag.SKILL01 = MstMappingSkillLessTimeDAL.GetMinDateBySopTypeAndSkill(model.TrxLicenseViewModel.id_sop_type, "SKILL01");
            ViewBag.SKILL04 = MstMappingSkillLessTimeDAL.GetMinDateBySopTypeAndSkill(model.TrxLicenseViewModel.id_sop_type, "SKILL04");

            return model;
        }

        /// <summary>
        /// Fills the dropdowns shared by the approval and revise views; each call builds fresh
        /// lists from the lookup tables.
        /// </summary>
        private void InitiateData()
        {
            List<MstLookupViewModel> MstAirSimType = MstLookupDAL.GetAirSimTypeList();
            // The same air/sim type list is exposed under two ViewBag names, airsimtypedrop here
            // and AircraftOrSIM below.
            ViewBag.airsimtypedrop = new SelectList(MstAirSimType, "id_lookup", "lookup_value");

            // Uses lookup_value as both the posted value and the shown text, unlike the other two
            // lists, which post id_lookup.
            ViewBag.PositionOrPIC = new SelectList(MstLookupDAL.GetLookupListByGroup("Position / PIC"), "lookup_value", "lookup_value");

            // Queries the air/sim type list a second time instead of reusing MstAirSimType; both
            // lists hold the same items.
            ViewBag.AircraftOrSIM = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");
        }


        #region APPROVE ACT01
        /// <summary>
        /// First approval activity: the reviewer checks the documents and can edit rating and
        /// certificate dates before approving or asking for a revision.
        /// </summary>
        [CustomAuthorize]
        public ActionResult ApprovalAct01(string p_sn, string p_id_trx_license)
        {
            IRCPLApprovalViewModel model = new IRCPLApprovalViewModel();
            // Dropdowns must be in ViewBag before the view renders the rating rows.
            InitiateData();

            ViewBag.Logs = true;
            ViewBag.UploadDocumentForm = true;
            ViewBag.activity_id = "ACT01";
            // Passes approve, no reject, and revise to the action builder, so this page gets
            // approve and revise buttons and no reject button.
            ViewBag.WFActions = WorkflowAction.GetWFActions(true, false, true);

            // Loads the full license detail and sets the shared ViewBag values used by the
            // Approval view.
            model = GetLicenseDetailBySnAndIdTrxLicense(p_sn, p_id_trx_license);
            model.wf_activity_name = "ACT01";
            // Set after the model is loaded because the medical class list depends on the
            // license's SOP type, with med_certi_no as the posted value.
            ViewBag.MedicalClass = new SelectList(TrxLicMedicalCertificateDAL.GetListMedicalClassByIdSopType(model.TrxLicenseViewModel.id_sop_type), "med_certi_no", "med_certi_name");

            return View("Approval", model);
        }

        /// <summary>
        /// Saves the ACT01 decision. The workflow service is called first; the database is touched
        /// only when it reports success.
        /// </summary>
        [HttpPost, CustomAuthorize]
        [ValidateAntiForgeryToken]
        [AcceptVerbs(HttpVerbs.Post)]
        public ActionResult ApprovalAct01(IRCPLApprovalViewModel model)
        {
            // An invalid model skips the workflow call and all writes and goes straight to Home.
            if (ModelState.IsValid)
            {
                bool btn_approved, btn_rejected, btn_revise;
                // The pressed button is known only by which submit name is in the form, so one of
                // action_Y, action_N or action_R is expected to be present.
                btn_approved = Request.Form["action_Y"] != null;
                btn_rejected = Request.Form["action_N"] != null;
                btn_revise = Request.Form["action_R"] != null;

                // Takes the code of the first action GetWFActions returns for these flags; with
                // only revise pressed this is the revise code, and with nothing pressed the result
                // may be null.
                string action = WorkflowAction.GetWFActions(btn_approved, btn_rejected, btn_revise).Select(a => a.kode).FirstOrDefault();

                string id_state_temp;
                id_state_temp = null;

                // Approval keeps the current license status; only a revision request marks the
                // license REVISED here.
                if (btn_revise)
                {
                    id_state_temp = WorkflowStatus.REVISED;
                }

                // Starts as "0" so any reply other than "1" counts as failure and skips the
                // database writes.
                string result_wf = "0";
                try
                {
                    // The third argument is the application code kept in Session; if the session
                    // has no "appCode", null is passed.
                    result_wf = Services.ServiceInterface.DoActionWorkflow(action, model.TrxWfViewModel.sn, Session["appCode"] as string);
                }
                catch (Exception)
                {
                    // Any exception from the workflow service ends the request on the error page,
                    // before any database change.
                    return RedirectToAction("InternalError", "Error");
                }

                // Only the string "1" counts as success; any other reply leaves the database
                // untouched and still redirects to Home.
                if (result_wf == "1")
                {
                    // The workflow step has already been taken at this point, so a failure in
                    // SaveChanges below leaves the work item moved while the license rows stay as
                    // they were.
                    using (var dbtributton = new DbEntities())
                    {
                        // The license row is loaded only for a revision; an approval leaves its
                        // status as it was.
                        if (btn_revise)
                        {
                            // Throws NullReferenceException if the posted license id matches no
                            // row.
                            t_trx_license trx_license = dbtributton.t_trx_license.Where(x => x.id_trx_license == model.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                            trx_license.id_wf_status = id_state_temp;
                            trx_license.updated_by = User.Identity.Name;
                            trx_license.updated_date = DateTime.Now;
                        }

                        // Ratings are optional on this post; a null list skips the updates.
                        if (model.TrxLicInstrumentRatingViewModel != null)
                        {
                            foreach (var item in model.TrxLicInstrumentRatingViewModel)
                            {
                                // Each posted rating is matched by its stored id, and only the two
                                // dates and the audit fields change.
                                t_trx_lic_instrument_rating trx_lic_instrument_rating = dbtributton.t_trx_lic_instrument_rating.Where(x => x.id_trx_lic_instrument_rating == item.id_trx_lic_instrument_rating).FirstOrDefault();
                                // Posted ratings that match no stored row are skipped rather than
                                // inserted.
                                if (trx_lic_instrument_rating != null)
                                {
                                    trx_lic_instrument_rating.checked_date = item.checked_date;
                                    trx_lic_instrument_rating.expired_date = item.expired_date;
                                    trx_lic_instrument_rating.updated_by = User.Identity.Name;
                                    trx_lic_instrument_rating.updated_date = DateTime.Now;
                                }
                            }
                        }

                        // Unlike the ratings, the certificate list and each matched row are used
                        // without a null check, so the form must post every certificate with a
                        // valid id.
                        foreach (var item in model.TrxLicMedicalCertificateViewModel)
                        {
                            // Certificate number and dates are overwritten with the reviewer's
                            // values.
                            t_trx_lic_medical_certificate trx_lic_med = dbtributton.t_trx_lic_medical_certificate.Where(a => a.id_trx_lic_med_certi == item.id_trx_lic_med_certi).FirstOrDefault();
                            trx_lic_med.med_certi_no = item.med_certi_no;
                            trx_lic_med.from_date = item.from_date;
                            trx_lic_med.until_date = item.until_date;
                            trx_lic_med.updated_date = DateTime.Now;
                            trx_lic_med.updated_by = User.Identity.Name;
                        }

                        // Goes through every stored document of the license, not just the posted
                        // ones, so a document missing from the post still gets a decision written.
                        int i = 0;
                        // The DAL reads the stored documents separately; the rows changed below
                        // are loaded again from this context so their changes are tracked.
                        List<TrxUploadedDocumentViewModel> TrxUploadedDocument = TrxUploadedDocumentDAL.GetListTrxUploadedDocumentByLicenseId(model.TrxLicenseViewModel.id_trx_license);
                        foreach (var doc in TrxUploadedDocument)
                        {
                            // Looks up the posted decision for this stored document. With no
                            // posted match FirstOrDefault yields null, so is_satisfied is cleared
                            // to null. Example: a posted list holding only doc "D1" leaves doc
                            // "D2" with is_satisfied null.
                            bool? is_satisfied = (model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).Select(a => a.is_satisfied)).FirstOrDefault();
                            // The remark is looked up the same way; no match gives null.
                            string doc_remark = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).Select(a => a.doc_remark).FirstOrDefault();

                            // Loaded by id in this context so the assignments below are saved by
                            // SaveChanges.
                            t_trx_uploaded_document trx_doc = dbtributton.t_trx_uploaded_document.Where(x => x.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).FirstOrDefault();
                            trx_doc.is_satisfied = is_satisfied;
                            trx_doc.updated_by = User.Identity.Name;
                            trx_doc.updated_date = DateTime.Now;

                            // A remark row is added only when a remark was posted; an empty string
                            // still counts and is saved as a remark.
                            if (doc_remark != null)
                            {
                                dbtributton.t_trx_uploaded_document_remarks.Add(new t_trx_uploaded_document_remarks()
                                {
                                    id_trx_uploaded_doc_remarks = Guid.NewGuid().ToString().ToUpper(),
                                    id_trx_uploaded_doc = doc.id_trx_uploaded_doc,
                                    doc_remark = doc_remark,
                                    is_active = true,
                                    created_by = User.Identity.Name,
                                    created_date = DateTime.Now
                                });
                            }
                            i++;
                        }

                        // Each decision appends a note tied to the workflow serial number, so the
                        // notes table keeps one entry per action with the reviewer's text.
                        dbtributton.t_trx_license_notes.Add(new t_trx_license_notes()
                        {
                            id_trx_lic_notes = System.Guid.NewGuid().ToString().ToUpper(),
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

                        // The revise email is sent only after the commit succeeds; if sending
                        // throws, the data is already saved and the exception is rethrown.
                        try
                        {
                            dbtributton.SaveChanges();

                            // Only a revision request emails the applicant; an approval sends
                            // nothing at this step.
                            if (btn_revise)
                            {
                                SendEmailRevise(model);
                            }
                        }
                        catch (System.Exception)
                        {
                            throw;
                        }
                    }
                }
            }
            // Every path except a workflow exception ends on Home, so success and skipped saves
            // look the same to the user.
            return RedirectToAction("Index", "Home");
        }
        #endregion


        #region APPROVE ACT02
        /// <summary>
        /// Second approval activity: a review of the documents with remark history shown, and
        /// approve or revise buttons.
        /// </summary>
        [CustomAuthorize]
        public ActionResult ApprovalAct02(string p_sn, string p_id_trx_license)
        {
            InitiateData();
            IRCPLApprovalViewModel model = new IRCPLApprovalViewModel();

            ViewBag.Logs = true;
            ViewBag.UploadDocumentForm = true;
            // Shows the earlier document remarks, which ACT01 hides.
            ViewBag.RemarkLog = true;
            // Same button set as ACT01: approve and revise, no reject.
            ViewBag.WFActions = WorkflowAction.GetWFActions(true, false, true);

            // The model loaded here carries the stored document ids that the POST matches
            // decisions against.
            model = GetLicenseDetailBySnAndIdTrxLicense(p_sn, p_id_trx_license);

            model.wf_activity_name = "ACT02";

            return View("Approval", model);
        }

        /// <summary>
        /// Saves the ACT02 decision the same way ACT01 does, but without editing ratings or
        /// certificates.
        /// </summary>
        [HttpPost, CustomAuthorize]
        [ValidateAntiForgeryToken]
        [AcceptVerbs(HttpVerbs.Post)]
        public ActionResult ApprovalAct02(IRCPLApprovalViewModel model)
        {
            // An invalid model skips both the workflow call and the writes.
            if (ModelState.IsValid)
            {
                bool btn_approved, btn_rejected, btn_revise;
                btn_approved = Request.Form["action_Y"] != null;
                btn_rejected = Request.Form["action_N"] != null;
                btn_revise = Request.Form["action_R"] != null;

                // The pressed submit name decides the workflow action code sent to the service.
                string action = WorkflowAction.GetWFActions(btn_approved, btn_rejected, btn_revise).Select(a => a.kode).FirstOrDefault();

                string id_state_temp;
                id_state_temp = null;
                // As in ACT01, only a revision changes the license status, to REVISED.
                if (btn_revise)
                {
                    id_state_temp = WorkflowStatus.REVISED;
                }

                string result_wf = "0";
                try
                {
                    // The application code comes from Session, as in the other approval actions.
                    result_wf = Services.ServiceInterface.DoActionWorkflow(action, model.TrxWfViewModel.sn, Session["appCode"] as string);
                }
                catch (Exception)
                {
                    return RedirectToAction("InternalError", "Error");
                }

                // The database is only updated after the workflow service reports "1".
                if (result_wf == "1")
                {
                    using (var dbtributton = new DbEntities())
                    {
                        // Approval leaves the license row unchanged; only a revise updates status
                        // and audit fields.
                        if (btn_revise)
                        {
                            t_trx_license trx_license = dbtributton.t_trx_license.Where(x => x.id_trx_license == model.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                            trx_license.id_wf_status = id_state_temp;
                            trx_license.updated_by = User.Identity.Name;
                            trx_license.updated_date = DateTime.Now;
                        }

                        int i = 0;
                        // Every stored document of the license is visited so each gets the
                        // reviewer's current decision.
                        List<TrxUploadedDocumentViewModel> TrxUploadedDocument = TrxUploadedDocumentDAL.GetListTrxUploadedDocumentByLicenseId(model.TrxLicenseViewModel.id_trx_license);
                        foreach (var doc in TrxUploadedDocument)
                        {
                            // A stored document with no posted decision gets is_satisfied set to
                            // null.
                            bool? is_satisfied = (model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).Select(a => a.is_satisfied)).FirstOrDefault();
                            string doc_remark = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).Select(a => a.doc_remark).FirstOrDefault();

                            t_trx_uploaded_document trx_doc = dbtributton.t_trx_uploaded_document.Where(x => x.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).FirstOrDefault();
                            trx_doc.is_satisfied = is_satisfied;
                            trx_doc.updated_by = User.Identity.Name;
                            trx_doc.updated_date = DateTime.Now;

                            // Only posted remarks create remark rows, so the remark log grows by
                            // one entry per remarked document per decision.
                            if (doc_remark != null)
                            {
                                dbtributton.t_trx_uploaded_document_remarks.Add(new t_trx_uploaded_document_remarks()
                                {
                                    id_trx_uploaded_doc_remarks = Guid.NewGuid().ToString().ToUpper(),
                                    id_trx_uploaded_doc = doc.id_trx_uploaded_doc,
                                    doc_remark = doc_remark,
                                    is_active = true,
                                    created_by = User.Identity.Name,
                                    created_date = DateTime.Now
                                });
                            }
                            i++;
                        }

                        // One note per decision, linked to the workflow item through wf_sn.
                        dbtributton.t_trx_license_notes.Add(new t_trx_license_notes()
                        {
                            id_trx_lic_notes = System.Guid.NewGuid().ToString().ToUpper(),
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

                        try
                        {
                            // The revise email follows the commit so it describes documents as
                            // saved.
                            dbtributton.SaveChanges();

                            if (btn_revise)
                            {
                                SendEmailRevise(model);
                            }
                        }
                        catch (System.Exception)
                        {
                            throw;
                        }
                    }
                }
            }
            // Invalid input, a failed workflow reply and success all end on Home.
            return RedirectToAction("Index", "Home");
        }
        #endregion


        #region APPROVE ACT03
        /// <summary>
        /// Third approval activity: the final approve or reject decision. Approval sends the
        /// license on to printing.
        /// </summary>
        [CustomAuthorize]
        public ActionResult ApprovalAct03(string p_sn, string p_id_trx_license)
        {
            InitiateData();

            ViewBag.Logs = true;
            ViewBag.UploadDocumentForm = true;
            ViewBag.documentUploadNote = false;
            ViewBag.RemarkLog = false;
            ViewBag.documentUploadStatus = false;

            // Approve and reject are offered, with no revise.
            List<WorkflowAction> WFActions = WorkflowAction.GetWFActions(true, true, false);
            // Relabels the first button; this assumes the builder puts the approve action first in
            // the list.
            WFActions[0].name = "Approved";
            ViewBag.WFActions = WFActions;

            IRCPLApprovalViewModel model = new IRCPLApprovalViewModel();

            // Loads the license detail and the shared ViewBag values for the view.
            model = GetLicenseDetailBySnAndIdTrxLicense(p_sn, p_id_trx_license);
            model.wf_activity_name = "ACT03";

            return View("Approval", model);
        }

        /// <summary>
        /// Saves the ACT03 decision and sets the license status that follows from it.
        /// </summary>
        [HttpPost, CustomAuthorize]
        [ValidateAntiForgeryToken]
        [AcceptVerbs(HttpVerbs.Post)]
        public ActionResult ApprovalAct03(IRCPLApprovalViewModel model)
        {
            if (ModelState.IsValid)
            {
                bool btn_approved, btn_rejected, btn_revise;
                btn_approved = Request.Form["action_Y"] != null;
                btn_rejected = Request.Form["action_N"] != null;
                btn_revise = Request.Form["action_R"] != null;

                string action = WorkflowAction.GetWFActions(btn_approved, btn_rejected, btn_revise).Select(a => a.kode).FirstOrDefault();

                string id_state_temp;
                id_state_temp = null;

                // Approve moves the license to PRINT and reject to REJECTED. If neither button
                // name was posted, id_state_temp stays null and the status column below is set to
                // null.
                if (btn_approved)
                {
                    id_state_temp = WorkflowStatus.PRINT;
                }
                else if (btn_rejected)
                {
                    // A rejection ends the license at REJECTED.
                    id_state_temp = WorkflowStatus.REJECTED;
                }

                string result_wf = "0";
                try
                {
                    result_wf = Services.ServiceInterface.DoActionWorkflow(action, model.TrxWfViewModel.sn, Session["appCode"] as string);
                }
                catch (Exception)
                {
                    return RedirectToAction("InternalError", "Error");
                }

                if (result_wf == "1")
                {
                    using (var dbtributton = new DbEntities())
                    {
                        // The license row is always updated here, unlike ACT01 and ACT02, which
                        // update it only on revise.
                        t_trx_license trx_license = dbtributton.t_trx_license.Where(x => x.id_trx_license == model.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                        // Writes PRINT or REJECTED, as chosen above.
                        trx_license.id_wf_status = id_state_temp;
                        trx_license.updated_by = User.Identity.Name;
                        trx_license.updated_date = DateTime.Now;

                        // The issue date is stamped only on approval, at the moment of the
                        // decision.
                        if (btn_approved)
                        {
                            trx_license.lic_issued_date = DateTime.Now;
                        }

                        int i = 0;
                        // Document decisions are saved the same way as in ACT01 and ACT02.
                        List<TrxUploadedDocumentViewModel> TrxUploadedDocument = TrxUploadedDocumentDAL.GetListTrxUploadedDocumentByLicenseId(model.TrxLicenseViewModel.id_trx_license);
                        foreach (var doc in TrxUploadedDocument)
                        {
                            // No posted match for a stored document gives a null decision.
                            bool? is_satisfied = (model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).Select(a => a.is_satisfied)).FirstOrDefault();
                            string doc_remark = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).Select(a => a.doc_remark).FirstOrDefault();

                            t_trx_uploaded_document trx_doc = dbtributton.t_trx_uploaded_document.Where(x => x.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).FirstOrDefault();
                            trx_doc.is_satisfied = is_satisfied;
                            trx_doc.updated_by = User.Identity.Name;
                            trx_doc.updated_date = DateTime.Now;

                            if (doc_remark != null)
                            {
                                dbtributton.t_trx_uploaded_document_remarks.Add(new t_trx_uploaded_document_remarks()
                                {
                                    id_trx_uploaded_doc_remarks = Guid.NewGuid().ToString().ToUpper(),
                                    id_trx_uploaded_doc = doc.id_trx_uploaded_doc,
                                    doc_remark = doc_remark,
                                    is_active = true,
                                    created_by = User.Identity.Name,
                                    created_date = DateTime.Now
                                });
                            }
                            i++;
                        }

                        // The decision note is recorded with the workflow serial number.
                        dbtributton.t_trx_license_notes.Add(new t_trx_license_notes()
                        {
                            id_trx_lic_notes = System.Guid.NewGuid().ToString().ToUpper(),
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
                        try
                        {
                            // This activity sends no email; only revise decisions in ACT01 and
                            // ACT02 and the finish step in ACT05 do.
                            dbtributton.SaveChanges();
                        }
                        catch (System.Exception)
                        {
                            throw;
                        }
                    }
                }
            }
            return RedirectToAction("Index", "Home");
        }
        #endregion


        #region APPROVE ACT04
        /// <summary>
        /// Fourth activity: the page from which the license is generated and printed; it offers a
        /// single print button.
        /// </summary>
        [CustomAuthorize]
        public ActionResult ApprovalAct04(string p_sn, string p_id_trx_license)
        {
            InitiateData();

            ViewBag.Logs = true;
            ViewBag.RemarkLog = true;
            ViewBag.GenerateLicense = true;
            // Uses the fixed print button instead of the approve/reject/revise builder.
            ViewBag.WFActions = WorkflowAction.GetButtonPrint();

            // Calls the stored procedure in its own short-lived context and disposes it before the
            // detail is loaded.
            using (DbEntities db = new DbEntities())
            {
                // Runs before the detail is loaded so the page shows rows as the procedure leaves
                // them; the arguments pass the license id with true and false flags, and its
                // effect lies in the database.
                db.sp_set_active_by_ishistory(p_id_trx_license, true, false);
            }

            IRCPLApprovalViewModel model = new IRCPLApprovalViewModel();

            // Reads the license after the procedure, so its changes show on this page.
            model = GetLicenseDetailBySnAndIdTrxLicense(p_sn, p_id_trx_license);
            model.wf_activity_name = "ACT04";

            return View("Approval", model);

        }

        /// <summary>
        /// Confirms printing: moves the workflow forward and marks the license SCAN.
        /// </summary>
        [HttpPost, CustomAuthorize]
        [ValidateAntiForgeryToken]
        [AcceptVerbs(HttpVerbs.Post)]
        public ActionResult ApprovalAct04(IRCPLApprovalViewModel model)
        {
            if (ModelState.IsValid)
            {
                // Both values are SCAN; the workflow call below passes its own fixed action code.
                string action = WorkflowStatus.SCAN;
                string id_state_temp = WorkflowStatus.SCAN;

                string result_wf = "0";
                try
                {
                    // Always sends "Y", because printing has no choice of outcome.
                    result_wf = Services.ServiceInterface.DoActionWorkflow("Y", model.TrxWfViewModel.sn, Session["appCode"] as string);
                }
                catch (Exception)
                {
                    return RedirectToAction("InternalError", "Error");
                }

                // Status and note are written only after the workflow service returns "1".
                if (result_wf == "1")
                {
                    using (var dbtributton = new DbEntities())
                    {
                        // Throws NullReferenceException if the posted license id matches no row.
                        t_trx_license trx_license = dbtributton.t_trx_license.Where(x => x.id_trx_license == model.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                        trx_license.id_wf_status = id_state_temp;
                        trx_license.updated_by = User.Identity.Name;
                        trx_license.updated_date = DateTime.Now;

                        // The print step also leaves a note with the reviewer's text.
                        dbtributton.t_trx_license_notes.Add(new t_trx_license_notes()
                        {
                            id_trx_lic_notes = System.Guid.NewGuid().ToString().ToUpper(),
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

                        try
                        {
                            dbtributton.SaveChanges();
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
        #endregion


        #region APPROVE ACT05
        /// <summary>
        /// Fifth activity: upload of the scanned license and the finish button.
        /// </summary>
        [CustomAuthorize]
        public ActionResult ApprovalAct05(string p_sn, string p_id_trx_license)
        {
            InitiateData();

            ViewBag.Logs = true;
            // Turns on the scan upload section that uses the TrxLicenseUploadViewModel prefilled
            // by the helper.
            ViewBag.UploadLicenseScan = true;
            // Uses the fixed finish button set.
            ViewBag.WFActions = WorkflowAction.GetButtonFinish();

            IRCPLApprovalViewModel model = new IRCPLApprovalViewModel();

            model = GetLicenseDetailBySnAndIdTrxLicense(p_sn, p_id_trx_license);
            model.wf_activity_name = "ACT05";

            return View("Approval", model);

        }

        /// <summary>
        /// Finishes the license: advances the workflow, marks it FINISHED, stores the uploaded scan
        /// and emails the user.
        /// </summary>
        [HttpPost, CustomAuthorize]
        [ValidateAntiForgeryToken]
        [AcceptVerbs(HttpVerbs.Post)]
        public ActionResult ApprovalAct05(IRCPLApprovalViewModel model)
        {
            if (ModelState.IsValid)
            {
                // The workflow call below sends "Y"; FINISHED is only written to the license row.
                string action = WorkflowStatus.FINISHED;
                string id_state_temp = WorkflowStatus.FINISHED;

                string result_wf = "0";
                try
                {
                    // One fixed action, since finishing has no choice of outcome.
                    result_wf = Services.ServiceInterface.DoActionWorkflow("Y", model.TrxWfViewModel.sn, Session["appCode"] as string);
                }
                catch (Exception)
                {
                    return RedirectToAction("InternalError", "Error");
                }

                if (result_wf == "1")
                {
                    using (var dbtributton = new DbEntities())
                    {
                        t_trx_license trx_license = dbtributton.t_trx_license.Where(x => x.id_trx_license == model.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                        trx_license.id_wf_status = id_state_temp;
                        trx_license.updated_by = User.Identity.Name;
                        trx_license.updated_date = DateTime.Now;

                        dbtributton.t_trx_license_notes.Add(new t_trx_license_notes()
                        {
                            id_trx_lic_notes = System.Guid.NewGuid().ToString().ToUpper(),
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

                        // Keep the name and bytes of the chosen upload for the insert below.
                        string FileName = "";
                        byte[] buffer = null;
                        // Enumerating Request.Files yields the input names, so each name is used
                        // to fetch its file.
                        foreach (string inputTagName in Request.Files)
                        {
                            HttpPostedFileBase file = Request.Files[inputTagName];
                            // The first non-null file is stored and the loop stops, so extra files
                            // in the same post are ignored.
                            if (file != null)
                            {
                                FileName = file.FileName;
                                using (var binaryReader = new System.IO.BinaryReader(file.InputStream))
                                {
                                    // The whole scan is read into memory and saved in the database
                                    // row.
                                    buffer = binaryReader.ReadBytes(file.ContentLength);
                                }

                                // Extension and size come from the posted upload model, not from
                                // the file; only the name and bytes come from the file itself.
                                dbtributton.t_trx_license_upload.Add(new t_trx_license_upload()
                                {
                                    id_trx_license_upload = Guid.NewGuid(),
                                    id_trx_license = model.TrxLicenseViewModel.id_trx_license,
                                    doc_file_name = FileName,
                                    doc_file_extension = model.TrxLicenseUploadViewModel.doc_file_extension,
                                    doc_file_data = buffer,
                                    doc_file_size = model.TrxLicenseUploadViewModel.doc_file_size,
                                    is_active = true,
                                    created_by = User.Identity.Name,
                                    created_date = DateTime.Now,
                                    updated_by = User.Identity.Name,
                                    updated_date = DateTime.Now
                                });
                                // Stops after the first stored file so at most one scan row is
                                // added per post.
                                break;
                            }
                        }

                        // The completion email is sent only after the commit succeeds; a mail
                        // failure is rethrown after the data is saved.
                        try
                        {
                            dbtributton.SaveChanges();
                            // Sends the email built from the posted model, which includes a link
                            // to the license PDF report.
                            SendEmail(model);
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
        #endregion


        #region APPROVE ACT06
        /// <summary>
        /// Sixth activity: delivery of the license, with the registration number check and who
        /// received it.
        /// </summary>
        [CustomAuthorize]
        public ActionResult ApprovalAct06(string p_sn, string p_id_trx_license)
        {
            InitiateData();

            ViewBag.Logs = true;
            // Uses the fixed delivered button set.
            ViewBag.WFActions = WorkflowAction.GetButtonDelivered();
            // Turns on the registration number check section of the Approval view.
            ViewBag.CheckingRegNo = true;

            IRCPLApprovalViewModel model = new IRCPLApprovalViewModel();

            model = GetLicenseDetailBySnAndIdTrxLicense(p_sn, p_id_trx_license);
            model.wf_activity_name = "ACT06";

            return View("Approval", model);
        }

        /// <summary>
        /// Records delivery: advances the workflow, marks the license DELIVERED and stores who
        /// received it.
        /// </summary>
        [HttpPost, CustomAuthorize]
        [ValidateAntiForgeryToken]
        [AcceptVerbs(HttpVerbs.Post)]
        public ActionResult ApprovalAct06(IRCPLApprovalViewModel model)
        {
            if (ModelState.IsValid)
            {
                // The workflow call below sends "Y"; DELIVERED is only written to the license row.
                string action = WorkflowStatus.DELIVERED;
                string id_state_temp = WorkflowStatus.DELIVERED;

                string result_wf = "0";
                try
                {
                    // Only the single confirm action exists at this step.
                    result_wf = Services.ServiceInterface.DoActionWorkflow("Y", model.TrxWfViewModel.sn, Session["appCode"] as string);
                }
                catch (Exception)
                {
                    return RedirectToAction("InternalError", "Error");
                }

                if (result_wf == "1")
                {
                    using (var dbtributton = new DbEntities())
                    {
                        // Status, receiver name and ID card are written to the same row in one
                        // save.
                        t_trx_license trx_license = dbtributton.t_trx_license.Where(x => x.id_trx_license == model.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                        trx_license.id_wf_status = id_state_temp;
                        trx_license.updated_by = User.Identity.Name;
                        trx_license.updated_date = DateTime.Now;
                        // Receiver details come straight from the form and overwrite any stored
                        // values.
                        trx_license.accepted_by = model.TrxLicenseViewModel.accepted_by;
                        trx_license.id_card_accepted = model.TrxLicenseViewModel.id_card_accepted;

                        dbtributton.t_trx_license_notes.Add(new t_trx_license_notes()
                        {
                            id_trx_lic_notes = System.Guid.NewGuid().ToString().ToUpper(),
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
                        try
                        {
                            // This step writes the note and the delivery data without sending
                            // email.
                            dbtributton.SaveChanges();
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
        #endregion


        #region Revise
        /// <summary>
        /// Applicant page for a license sent back for revision; it shows the same detail model as
        /// the approval pages, without activity flags.
        /// </summary>
        [CustomAuthorize]
        public ActionResult Revise(string p_sn, string p_id_trx_license)
        {
            InitiateData();
            // Only the helper's ViewBag values and the dropdowns are set; no buttons or section
            // flags are added.
            var model = GetLicenseDetailBySnAndIdTrxLicense(p_sn, p_id_trx_license);

            return View(model);
        }

        /// <summary>
        /// Saves the applicant's corrections and returns the license to INPROGRESS.
        /// </summary>
        [CustomAuthorize]
        [ValidateAntiForgeryToken]
        [AcceptVerbs(HttpVerbs.Post)]
        [HttpPost]
        public ActionResult Revise(IRCPLApprovalViewModel model)
        {
            // An invalid model exits early, so the workflow is not touched and nothing is saved.
            if (!ModelState.IsValid)
            {
                return RedirectToAction("Index", "Home");
            }

            string result_wf = "0";
            try
            {
                // Unlike the approval actions, the third argument is the signed-in user name
                // rather than Session["appCode"].
                result_wf = Services.ServiceInterface.DoActionWorkflow("Y", model.TrxWfViewModel.sn, User.Identity.Name);
            }
            catch (Exception)
            {
                return RedirectToAction("InternalError", "Error");
            }

            // Corrections are saved only after the workflow service accepts the resubmission.
            if (result_wf == "1")
            {
                if (ModelState.IsValid)
                {
                    using (var dbtributton = new DbEntities())
                    {
                        t_trx_license trx_license = dbtributton.t_trx_license.Where(x => x.id_trx_license == model.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                        // Puts the license back in progress for the next review.
                        trx_license.id_wf_status = WorkflowStatus.INPROGRESS;
                        trx_license.updated_by = User.Identity.Name;
                        trx_license.updated_date = DateTime.Now;

                        // Every posted certificate must match a stored row; an unknown id makes
                        // the lookup return null and the assignment throw.
                        foreach (var medical in model.TrxLicMedicalCertificateViewModel)
                        {
                            t_trx_lic_medical_certificate trx_lic_med = dbtributton.t_trx_lic_medical_certificate.Where(a => a.id_trx_lic_med_certi == medical.id_trx_lic_med_certi).FirstOrDefault();
                            trx_lic_med.med_certi_no = medical.med_certi_no;
                            trx_lic_med.from_date = medical.from_date;
                            trx_lic_med.until_date = medical.until_date;
                            trx_lic_med.updated_date = DateTime.Now;
                            trx_lic_med.updated_by = User.Identity.Name;
                        }

                        // Ratings are updated including the aircraft/sim type, which the ACT01
                        // review cannot change.
                        foreach (var instrument in model.TrxLicInstrumentRatingViewModel)
                        {
                            t_trx_lic_instrument_rating trx_lic_instrument_rating = dbtributton.t_trx_lic_instrument_rating.Where(x => x.id_trx_lic_instrument_rating == instrument.id_trx_lic_instrument_rating).FirstOrDefault();
                            trx_lic_instrument_rating.id_air_sim_type = instrument.id_air_sim_type;
                            trx_lic_instrument_rating.checked_date = instrument.checked_date;
                            trx_lic_instrument_rating.expired_date = instrument.expired_date;
                            trx_lic_instrument_rating.updated_date = DateTime.Now;
                            trx_lic_instrument_rating.updated_by = User.Identity.Name;
                        }

                        // The index i pairs each document entry with its "[i].File" upload field,
                        // as in Register.
                        int i = 0;
                        foreach (var item in model.MstDocUploadViewModel)
                        {
                            // Finds the first posted entry with the same category as entry i; when
                            // categories are unique this is entry i itself.
                            model.OldUploadedDocument = model.MstDocUploadViewModel.Where(a => a.id_doc_category == model.MstDocUploadViewModel[i].id_doc_category).FirstOrDefault();

                            // Only documents the reviewer marked not satisfied take a new file;
                            // true or null leaves the stored file alone.
                            if (model.OldUploadedDocument.is_satisfied == false)
                            {
                                // The same "[i].File" naming as Register, so the form must keep
                                // the documents in the same order.
                                HttpPostedFileBase file = Request.Files["[" + i + "].File"];
                                // A missing or empty upload keeps the old stored file.
                                if (file != null && file.ContentLength > 0)
                                {
                                    model.MstDocUploadViewModel[i].doc_file_name = file.FileName;
                                    using (var binaryReader = new System.IO.BinaryReader(file.InputStream))
                                    {
                                        model.MstDocUploadViewModel[i].doc_file_data = binaryReader.ReadBytes(file.ContentLength);
                                    }
                                    // The stored row is found through the id of the matched entry
                                    // and overwritten in place, so the earlier file is not kept.
                                    t_trx_uploaded_document doc = dbtributton.t_trx_uploaded_document.Where(x => x.id_trx_uploaded_doc == model.OldUploadedDocument.id_trx_uploaded_doc).FirstOrDefault();
                                    doc.updated_by = User.Identity.Name;
                                    doc.updated_date = DateTime.Now;
                                    doc.doc_file_name = model.MstDocUploadViewModel[i].doc_file_name;
                                    // Extension and size are taken from the posted model, not from
                                    // the new file.
                                    doc.doc_file_extension = model.MstDocUploadViewModel[i].doc_file_extension;
                                    doc.doc_file_data = model.MstDocUploadViewModel[i].doc_file_data;
                                    doc.doc_file_size = model.MstDocUploadViewModel[i].doc_file_size;
                                }
                            }
                            i++;
                        }

                        // The resubmission leaves a note tied to the workflow item like every
                        // approval step.
                        dbtributton.t_trx_license_notes.Add(new t_trx_license_notes()
                        {
                            id_trx_lic_notes = System.Guid.NewGuid().ToString().ToUpper(),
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
                        try
                        {
                            dbtributton.SaveChanges();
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
        #endregion


        #region Send EMAIL
        /// <summary>
        /// Builds the completion email model and passes it to the email DAL, which sends it. Both
        /// "SenderEmail" and "ImagePath" must exist in appSettings, or the ToString calls throw
        /// before anything is sent.
        /// </summary>
        private MstEmailViewModel SendEmail(IRCPLApprovalViewModel model)
        {
            MstEmailViewModel ModelEmail = new MstEmailViewModel();

            ModelEmail.TrxLicense = model.TrxLicenseViewModel;
            ModelEmail.Applicant = model.Applicant;
            // The recipient user is found by the license's created_by, i.e. whoever registered the
            // application.
            ModelEmail.MstUser = MstUserDAL.GetMstUserByUsername(model.TrxLicenseViewModel.created_by);
            ModelEmail.CertificateName = MstLookupDAL.GetLookupAbbrByIdLookup(model.TrxLicenseViewModel.id_license_type);
            // Sender address and image path are read from configuration on each call.
            ModelEmail.SenderEmail = System.Configuration.ConfigurationManager.AppSettings["SenderEmail"].ToString();
            ModelEmail.ImagePath = System.Configuration.ConfigurationManager.AppSettings["ImagePath"].ToString();
            // Builds an absolute link using the current request scheme, so the emailed PDF address
            // matches how the site was reached.
            ModelEmail.PdfPath = Url.Action("GetPDFReport", "Reports", new { id_trx_license = model.TrxLicenseViewModel.id_trx_license }, Request.Url.Scheme).ToString();

            // Hands off to the DAL; the returned model only reports what was sent.
            MstEmailDAL.DeliveredEmailToUser(ModelEmail);
            return ModelEmail;
        }

        /// <summary>
        /// Builds the revision email: the same fields as SendEmail plus the documents to redo and a
        /// login link. Called only after a revise decision is saved, so the document query sees the
        /// new decisions and remarks.
        /// </summary>
        private MstEmailViewModel SendEmailRevise(IRCPLApprovalViewModel model)
        {
            MstEmailViewModel ModelEmail = new MstEmailViewModel();

            ModelEmail.TrxLicense = model.TrxLicenseViewModel;
            ModelEmail.Applicant = model.Applicant;
            // The document list is read from the database after SaveChanges, so it reflects the
            // decisions just saved.
            ModelEmail.MstDocUploadViewModel = TrxUploadedDocumentDAL.GetDocUploadForEmailRevaise(ModelEmail.TrxLicense.id_trx_license);
            ModelEmail.MstUser = MstUserDAL.GetMstUserByUsername(model.TrxLicenseViewModel.created_by);
            ModelEmail.CertificateName = MstLookupDAL.GetLookupAbbrByIdLookup(model.TrxLicenseViewModel.id_license_type);
            ModelEmail.SenderEmail = System.Configuration.ConfigurationManager.AppSettings["SenderEmail"].ToString();
            ModelEmail.ImagePath = System.Configuration.ConfigurationManager.AppSettings["ImagePath"].ToString();
            ModelEmail.PdfPath = Url.Action("GetPDFReport", "Reports", new { id_trx_license = model.TrxLicenseViewModel.id_trx_license }, Request.Url.Scheme).ToString();
            // An absolute login URL lets the applicant go straight to sign-in from the email.
            ModelEmail.UrlPath = Url.Action("Login", "Account", null, Request.Url.Scheme);

            // Sent through the revise variant of the DAL mail call.
            MstEmailDAL.RevisedEmailToUser(ModelEmail);
            return ModelEmail;
        }
        #endregion
    }
}
