/*
 * Runs a license application through a staged approval workflow. Register saves a new draft
 * license with its instrument ratings, medical certificates and checklist documents. Each
 * ApprovalActNN pair then renders one review stage and records the decision for it. Every decision
 * POST first calls ServiceInterface.DoActionWorkflow with the workflow serial number, and it opens
 * a DbEntities context to change status, documents or certificates only when that call returns
 * "1". The GET actions call InitiateData and GetLicenseDetailBySnAndIdTrxLicense, which fill
 * ViewBag and build the shared approval model, before returning a view. Revise and the two email
 * helpers cover resubmission after a revise decision and notification of the license creator.
 */
using PELDAREN.Helpers;
using PELDAREN.Models;
using PELDAREN.Services;
using PELDAREN.ViewModels;
using PELDAREN.DAL;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace PELDAREN.Web.Controllers
{
    /// <summary>
    /// Keeps no fields of its own. Each request takes its state from the posted model,
    /// Request.Form, Request.Files, Session["appCode"] and User.Identity.Name, and every POST ends
    /// with a redirect to Home/Index.
    /// </summary>
    public class IRPPLApplicantController : Controller
    {
        // GET: IRPPLApplicant
        public ActionResult Views(string p_sn, string p_id_trx_license)
        {
            // Runs before the model is built because it puts the dropdown lists and the upload
            // size limit into ViewBag, and the view reads them from there.
            InitiateData();

            // These ViewBag flags switch sections of the shared template on or off. A flag the
            // action does not set arrives in the view as null.
            ViewBag.documentUploadStatus = false;
            ViewBag.UploadDocumentForm = true;
            ViewBag.documentUploadNote = false;
            ViewBag.ViewAcceptName = true;

            // Loads the license, applicant, certificates, ratings, notes, workflow item and
            // documents. As a side effect it also sets ViewBag.License_no and the two skill dates.
            IRPPLApprovalViewModel model = GetLicenseDetailBySnAndIdTrxLicense(p_sn, p_id_trx_license);
            // Tells the shared template which stage it is showing. The "ACTV" code is used as it
            // stands.
            model.wf_activity_name = "ACTV";
            return View("View", model);
        }

        /// <summary>
        /// Builds an empty registration form for one applicant and one SOP type. The hierarchy row
        /// found for id_sop_type supplies the category, type and SOP ids, and the document
        /// checklist is the lookup list for that SOP type.
        /// </summary>
        [CustomAuthorize]
        public ActionResult Register(string id_applicant, string id_sop_type)
        {
            IRPPLRegisterFormViewModel model = new IRPPLRegisterFormViewModel();
            // The result is read right away on the next lines, so id_sop_type must match an
            // existing hierarchy row.
            MstHierarchyLicenseViewModel mstHierarchy = MstHierarchyLicenseDAL.GetDataBySopType(id_sop_type);

            model.id_applicant = id_applicant;
            model.id_license_category = mstHierarchy.id_license_category;
            model.id_license_type = mstHierarchy.id_license_type;
            model.id_sop_type = mstHierarchy.id_sop_type;
            // Gives one checklist entry per required document. The POST pairs entry i with the
            // file field "[i].File", so the view must render the inputs in this same order.
            model.MstDocUploadViewModel = MstLookupDAL.GetDocListByLookupId(mstHierarchy.id_sop_type);
            model.Applicant = MstApplicantDAL.GetApplicantById(id_applicant);

            // Seeds exactly one blank instrument rating so the form opens with one set of rating
            // inputs ready to fill.
            model.TrxLicInstrumentRatingViewModel = new List<TrxLicInstrumentRatingViewModel>();
            model.TrxLicInstrumentRatingViewModel.Add(new TrxLicInstrumentRatingViewModel());

            model.TrxLicMedicalCertificateViewModel = new List<TrxLicMedicalCertificateViewModel>();

            foreach (var item in model.TrxLicMedicalCertificateViewModel)
            {
                item.med_certi_no = "SECOND";
            }

            List<MstLookupViewModel> mstAirSim = MstLookupDAL.GetAirSimTypeList();

            // Minimum dates for the two skill codes under this SOP type, passed to the view under
            // the skill code names.
            ViewBag.SKILL04 = MstMappingSkillLessTimeDAL.GetMinDateBySopTypeAndSkill(id_sop_type, "SKILL04");
            ViewBag.SKILL01 = MstMappingSkillLessTimeDAL.GetMinDateBySopTypeAndSkill(id_sop_type, "SKILL01");
            // The upload size limit comes from the parameter table as its stored string. The
            // "MAX_FILE_UPLOAD_SIZE" row must exist, because param_value is read from the result
            // directly.
            ViewBag.DocUploadFileSize = MstParameterDAL.GetDataById("MAX_FILE_UPLOAD_SIZE").param_value;
            // The dropdown posts id_lookup as the value and shows lookup_value as the text.
            ViewBag.airsimtypedrop = new SelectList(mstAirSim, "id_lookup", "lookup_value");
            // Lists this applicant's earlier licenses found for the "LC02" lookup code, with the
            // same value and text columns as the aircraft dropdown.
            ViewBag.LicenseNoDrop = new SelectList(MstLookupDAL.GetHisLicTypeByIdApplicanLicType(id_applicant, "LC02"), "id_lookup", "lookup_value");
            ViewBag.sop_type = id_sop_type;
            // Always true in this action, so the view shows the medical certificate history
            // section when registering.
            ViewBag.HasLicenseMedicalCertificateHistory = true;

            return View(model);
        }

        /// <summary>
        /// Saves a new draft license and all of its child rows in one SaveChanges: the license with
        /// status NEW and is_draft true, one history row, one row per posted rating and
        /// certificate, and one row per checklist entry. When ModelState is invalid nothing is
        /// written, and the user is still redirected.
        /// </summary>
        [AcceptVerbs(HttpVerbs.Post)]
        [HttpPost]
        [CustomAuthorize]
        [ValidateAntiForgeryToken]
        public ActionResult Register(IRPPLRegisterFormViewModel model)
        {
            if (ModelState.IsValid)
            {
                using (DbEntities db = new DbEntities())
                {
                    // One GUID string keys the license and is copied into every child row. This
                    // lets the rows join on it before anything reaches the database.
                    string id_trx_license = Guid.NewGuid().ToString();

                    t_trx_license item = new t_trx_license()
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
                    };

                    // The history row links the new license to model.CurrentLicenseNo exactly as
                    // posted. Unlike the other ids in this method, its own key is a Guid value,
                    // not a string.
                    t_trx_license_his itemhis = new t_trx_license_his()
                    {
                        id_trx_license_his = Guid.NewGuid(),
                        id_trx_license = id_trx_license,
                        id_trx_license_old = model.CurrentLicenseNo,
                        is_active = true,
                        created_by = User.Identity.Name,
                        created_date = DateTime.Now,
                        updated_by = User.Identity.Name,
                        updated_date = DateTime.Now
                    };

                    // Add only stages the rows. Nothing is written until SaveChanges, so an
                    // exception anywhere before the save leaves no partial license in the
                    // database.
                    db.t_trx_license.Add(item);
                    db.t_trx_license_his.Add(itemhis);

                    // This loop has no null check, so the form must post the instrument rating
                    // collection. Each posted rating becomes a new row with a fresh id, whatever
                    // id it carried.
                    foreach (var instrumentRating in model.TrxLicInstrumentRatingViewModel)
                    {
                        t_trx_lic_instrument_rating ir = new t_trx_lic_instrument_rating()
                        {
                            id_trx_lic_instrument_rating = Guid.NewGuid().ToString(),
                            id_trx_license = id_trx_license,
                            id_air_sim_type = instrumentRating.id_air_sim_type,
                            checked_date = instrumentRating.checked_date,
                            expired_date = instrumentRating.expired_date,
                            is_active = true,
                            created_by = User.Identity.Name,
                            created_date = DateTime.Now,
                            updated_by = User.Identity.Name,
                            updated_date = DateTime.Now
                        };

                        db.t_trx_lic_instrument_rating.Add(ir);
                    }

                    bool bflag = false;
                    // Certificates are optional. A form that posts none still saves the license,
                    // just with no certificate rows.
                    if(model.TrxLicMedicalCertificateViewModel != null)
                    {
                        foreach (var medical in model.TrxLicMedicalCertificateViewModel)
                        {
                            // bflag is set again for every row, so the flag never carries over
                            // from one row to the next. Example: rows [with id, without id] give
                            // is_history true and then false.
                            bflag = medical.id_trx_lic_med_certi != null ? true : false;

                            // Each certificate gets a fresh id even when it was posted with one.
                            // is_active is copied from the posted row rather than forced to true
                            // as on the other rows.
                            t_trx_lic_medical_certificate lc = new t_trx_lic_medical_certificate()
                            {
                                id_trx_lic_med_certi = Guid.NewGuid().ToString(),
                                id_trx_license = id_trx_license,
                                med_certi_no = medical.med_certi_no,
                                from_date = medical.from_date,
                                until_date = medical.until_date,
                                is_history = bflag,
                                is_active = medical.is_active,
                                created_by = User.Identity.Name,
                                created_date = DateTime.Now,
                                updated_by = User.Identity.Name,
                                updated_date = DateTime.Now
                            };

                            db.t_trx_lic_medical_certificate.Add(lc);
                        }
                    }

                    // The index ties each checklist entry to its file field. Entry 0 reads
                    // "[0].File" and entry 2 reads "[2].File".
                    var i = 0;
                    foreach (var mdoc in model.MstDocUploadViewModel)
                    {
                        // Request.Files returns null when no input with this name was posted.
                        var file = Request.Files["[" + i + "].File"];

                        // With no file, the document row is still added, using whatever name and
                        // data came with the posted entry. So every checklist entry produces
                        // exactly one row.
                        if (file != null)
                        {
                            model.MstDocUploadViewModel[i].doc_file_name = file.FileName;
                            using (var binaryReader = new BinaryReader(file.InputStream))
                            {
                                // Path.GetExtension keeps the dot and returns an empty string when
                                // the name has none. For example, "scan.pdf" gives ".pdf".
                                model.MstDocUploadViewModel[i].doc_file_extension = Path.GetExtension(model.MstDocUploadViewModel[i].doc_file_name);
                                // Reads exactly ContentLength bytes into memory, so the whole file
                                // is stored in the row itself.
                                model.MstDocUploadViewModel[i].doc_file_data = binaryReader.ReadBytes(file.ContentLength);
                            }
                        }

                        // The id is an upper-case GUID string. doc_file_size and is_satisfied are
                        // copied from the posted entry, not worked out from the uploaded file.
                        var uploadDoc = new t_trx_uploaded_document()
                        {
                            id_trx_uploaded_doc = Guid.NewGuid().ToString().ToUpper(),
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

                        db.t_trx_uploaded_document.Add(uploadDoc);
                        i++;
                    }

                    try
                    {
                        // One SaveChanges commits the license and all its child rows together. The
                        // bare throw rethrows the exception with its original stack trace.
                        db.SaveChanges();
                    }
                    catch (Exception ex)
                    {
                        throw;
                    }
                }
            }

            // Reached both after a save and when validation failed, so both outcomes end at the
            // same page.
            return RedirectToAction("Index", "Home");
        }
        #region ApprovalAct01
        /// <summary>
        /// Builds the approval model. The license is read first because its id_applicant,
        /// id_sop_type and license_no drive the later lookups, while the other lists are keyed by
        /// the license id and the workflow item by the serial number. It also writes ViewBag, so
        /// only controller actions that render a view should call it.
        /// </summary>
        private IRPPLApprovalViewModel GetLicenseDetailBySnAndIdTrxLicense(string sn, string id_trx_license)
        {
            IRPPLApprovalViewModel model = new IRPPLApprovalViewModel();

            model.SerialNumber = sn;
            // Later lines read this result without a null check, so id_trx_license must name an
            // existing license.
            model.TrxLicenseViewModel = TrxLicenseDAL.GetTrxLicenseById(id_trx_license);
            model.Applicant = MstApplicantDAL.GetApplicantById(model.TrxLicenseViewModel.id_applicant);
            model.TrxLicMedicalCertificateViewModel = TrxLicMedicalCertificateDAL.GetListTrxLicMedicalCertificateByLicenseId(id_trx_license);
            model.TrxLicInstrumentRatingViewModel = TrxLicInstrumentRatingDAL.GetListTrxLicInstrumentRatingWithJoinByLicenseId(id_trx_license);
            model.TrxLicenseNotesViewModel = TrxLicenseNotesDAL.GetListTrxLicenseNotesByLicenseId(id_trx_license);
            // The workflow item's sn is posted back by every decision form and passed to
            // DoActionWorkflow, so the view must keep it in the form.
            model.TrxWfViewModel = TrxWfDAL.GetTrxWfBySn(sn);
            // Loads the documents with their join columns. The approval POSTs match posted entries
            // back to stored rows by id_trx_uploaded_doc, not by position.
            model.MstDocUploadViewModel = TrxUploadedDocumentDAL.GetListTrxUploadedDocumentByLicenseIdWithJoin(id_trx_license);
            // Seeds the scan-upload section with the license id and number. The ACT05 POST reads
            // its doc_file_extension and doc_file_size back from this object.
            model.TrxLicenseUploadViewModel = new TrxLicenseUploadViewModel()
            {
                id_trx_license = id_trx_license,
                license_no = model.TrxLicenseViewModel.license_no
            };

            ViewBag.License_no = model.TrxLicenseViewModel.license_no;
            ViewBag.SKILL04 = MstMappingSkillLessTimeDAL.GetMinDateBySopTypeAndSkill(model.TrxLicenseViewModel.id_sop_type, "SKILL04");
            ViewBag.SKILL01 = MstMappingSkillLessTimeDAL.GetMinDateBySopTypeAndSkill(model.TrxLicenseViewModel.id_sop_type, "SKILL01");

            return model;
        }

        /// <summary>
        /// Fills the dropdowns that the stage views share. The aircraft/simulator lookup is read
        /// twice and offered under two ViewBag keys, both using id_lookup as the value.
        /// PositionOrPIC uses lookup_value as both value and text, so the posted value is the shown
        /// text.
        /// </summary>
        private void InitiateData()
        {
            List<MstLookupViewModel> mstAirSim = MstLookupDAL.GetAirSimTypeList();

            ViewBag.DocUploadFileSize = MstParameterDAL.GetDataById("MAX_FILE_UPLOAD_SIZE").param_value;
            ViewBag.airsimtypedrop = new SelectList(mstAirSim, "id_lookup", "lookup_value");
            ViewBag.PositionOrPIC = new SelectList(MstLookupDAL.GetLookupListByGroup("Position / PIC"), "lookup_value", "lookup_value");
            ViewBag.AircraftOrSIM = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");
        }

        /// <summary>
        /// First review stage. The flags (true, false, true) follow the POST's order of Y, N, R, so
        /// the reviewer is offered approve and revise but not reject. This is the only stage that
        /// also loads the medical class dropdown.
        /// </summary>
        [CustomAuthorize]
        public ActionResult ApprovalAct01(string p_sn, string p_id_trx_license)
        {
            InitiateData();

            ViewBag.Logs = true;
            ViewBag.UploadDocumentForm = true;

            ViewBag.WFActions = WorkflowAction.GetWFActions(true, false, true);

            IRPPLApprovalViewModel model = GetLicenseDetailBySnAndIdTrxLicense(p_sn, p_id_trx_license);
            model.wf_activity_name = "ACT01";
            // The medical class list depends on the license's SOP type. It posts med_certi_no,
            // which the POST then writes back to each certificate.
            ViewBag.MedicalClass = new SelectList(TrxLicMedicalCertificateDAL.GetListMedicalClassByIdSopType(model.TrxLicenseViewModel.id_sop_type), "med_certi_no", "med_certi_name");

            return View("Approval", model);
        }

        /// <summary>
        /// Records the first review decision. It moves the external workflow on, then updates
        /// ratings, certificates, document verdicts, any remarks and a note in one save. The revise
        /// email goes out only after that save succeeds.
        /// </summary>
        [AcceptVerbs(HttpVerbs.Post)]
        [HttpPost]
        [ValidateAntiForgeryToken]
        [CustomAuthorize]
        public ActionResult ApprovalAct01(IRPPLApprovalViewModel model)
        {
            if (ModelState.IsValid)
            {
                // Each button submits under its own field name, so only the clicked one appears in
                // Request.Form. For example, the revise button gives (false, false, true).
                bool action_Y = Request.Form["action_Y"] != null ? true : false;
                bool action_N = Request.Form["action_N"] != null ? true : false;
                bool action_R = Request.Form["action_R"] != null ? true : false;
                // The kode of the first returned action is the workflow command. It is null when
                // no button field was posted.
                string wf_kode_action = WorkflowAction.GetWFActions(action_Y, action_N, action_R).Select(a => a.kode).FirstOrDefault();

                string id_status = null;
                // Only revise changes the license status at this stage. Approval leaves
                // id_wf_status unchanged and only moves the workflow on.
                if (action_R == true) { id_status = WorkflowStatus.REVISED; }

                // The external workflow is called before any database work. Any answer other than
                // "1" skips all database changes, and the request still redirects.
                string result = ServiceInterface.DoActionWorkflow(wf_kode_action, model.TrxWfViewModel.sn, Session["appCode"] as string);

                if (result == "1")
                {
                    using (DbEntities db = new DbEntities())
                    {
                        //Update License from Approval
                        if (action_R == true)
                        {
                            // The license must exist, because the result is written to without a
                            // null check.
                            t_trx_license trx_license = db.t_trx_license.Where(x => x.id_trx_license == model.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                            trx_license.id_wf_status = id_status; //Status Revised to APC
                            trx_license.updated_by = User.Identity.Name;
                            trx_license.updated_date = DateTime.Now;
                        }

                        // Ratings are updated only when the list was posted and a row with the
                        // posted id exists. Unknown ids are skipped without error.
                        if (model.TrxLicInstrumentRatingViewModel != null)
                        {
                            //Update Data Instrument Rating
                            foreach (var item in model.TrxLicInstrumentRatingViewModel)
                            {
                                t_trx_lic_instrument_rating instrumentrating = db.t_trx_lic_instrument_rating.Where(x => x.id_trx_lic_instrument_rating == item.id_trx_lic_instrument_rating).FirstOrDefault();

                                if (instrumentrating != null)
                                {
                                    instrumentrating.checked_date = item.checked_date;
                                    instrumentrating.expired_date = item.expired_date;
                                    instrumentrating.updated_by = User.Identity.Name;
                                    instrumentrating.updated_date = DateTime.Now;
                                }
                            }
                        }

                        //Update Data Medical Certificate
                        foreach (var item in model.TrxLicMedicalCertificateViewModel)
                        {
                            // Unlike ratings, certificates are iterated with no null check on the
                            // list or on the row found. So the list must be posted, and every
                            // posted id must exist.
                            t_trx_lic_medical_certificate medical = db.t_trx_lic_medical_certificate.Where(a => a.id_trx_lic_med_certi == item.id_trx_lic_med_certi).FirstOrDefault();

                            medical.med_certi_no = item.med_certi_no;
                            medical.from_date = item.from_date;
                            medical.until_date = item.until_date;
                            medical.updated_by = User.Identity.Name;
                            medical.updated_date = DateTime.Now;
                        }

                        //Update Uploaded Document
                        int i = 0;
                        // Loops over the documents stored for the license, not the posted list, so
                        // every stored document gets a verdict. A stored document missing from the
                        // post gets null, the default for bool?. Example: stored A and B, with
                        // only A posted as true, gives A true and B null.
                        List<TrxUploadedDocumentViewModel> tudvm = TrxUploadedDocumentDAL.GetListTrxUploadedDocumentByLicenseId(model.TrxLicenseViewModel.id_trx_license);

                        foreach (var doc in tudvm)
                        {
                            // Two separate searches of the posted list by the same id, one for the
                            // verdict and one for the remark.
                            bool? is_satisfied = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).Select(a => a.is_satisfied).FirstOrDefault();
                            string doc_remark = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).Select(a => a.doc_remark).FirstOrDefault();
                            // The document came from the same license a moment earlier, so this
                            // lookup is expected to find it before its fields are set.
                            t_trx_uploaded_document item = db.t_trx_uploaded_document.Where(x => x.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).FirstOrDefault();

                            item.is_satisfied = is_satisfied;
                            item.updated_by = User.Identity.Name;
                            item.updated_date = DateTime.Now;

                            // MVC's default binding turns an empty text box into null, so only
                            // filled-in remarks add a remark row. Earlier remarks are kept,
                            // because each one gets a new row.
                            if (doc_remark != null)
                            {
                                db.t_trx_uploaded_document_remarks.Add(new t_trx_uploaded_document_remarks()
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

                        // Every decision adds one note row, tied to the workflow serial number,
                        // holding the reviewer's Notes text.
                        db.t_trx_license_notes.Add(new t_trx_license_notes()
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

                        try
                        {
                            // The revise email is sent only after the commit succeeds, so the
                            // document list it queries already has the new verdicts. An email
                            // failure still propagates to the caller.
                            db.SaveChanges();
                            if (action_R == true)
                            {
                                SendEmailRevise(model);
                            }
                        }
                        catch (Exception ex)
                        {
                            throw;
                        }
                    }
                }
            }

            return RedirectToAction("Index", "Home");
        }
        #endregion

        #region ApprovalAct02
        /// <summary>
        /// Second review stage with the same approve-or-revise choice. It also turns on the remark
        /// log and does not load the medical class dropdown.
        /// </summary>
        [CustomAuthorize]
        public ActionResult ApprovalAct02(string p_sn, string p_id_trx_license)
        {
            InitiateData();

            ViewBag.Logs = true;
            ViewBag.UploadDocumentForm = true;
            ViewBag.RemarkLog = true;
            ViewBag.WFActions = WorkflowAction.GetWFActions(true, false, true);

            IRPPLApprovalViewModel model = GetLicenseDetailBySnAndIdTrxLicense(p_sn, p_id_trx_license);
            model.wf_activity_name = "ACT02";

            return View("Approval", model);
        }

        /// <summary>
        /// Same flow as the first review, except that certificates and instrument ratings are not
        /// touched. Only the revise status, the document verdicts, any remarks and the note are
        /// saved.
        /// </summary>
        [AcceptVerbs(HttpVerbs.Post)]
        [ValidateAntiForgeryToken]
        [HttpPost]
        [CustomAuthorize]
        public ActionResult ApprovalAct02(IRPPLApprovalViewModel model)
        {
            if (ModelState.IsValid)
            {
                // The clicked button is read from its field name in the same way as in the first
                // review.
                bool action_Y = Request.Form["action_Y"] != null ? true : false;
                bool action_N = Request.Form["action_N"] != null ? true : false;
                bool action_R = Request.Form["action_R"] != null ? true : false;
                string wf_kode_action = WorkflowAction.GetWFActions(action_Y, action_N, action_R).Select(a => a.kode).FirstOrDefault();

                string id_status = null;
                if (action_R == true) { id_status = WorkflowStatus.REVISED; }

                // Called through the full namespace, but it is the same DoActionWorkflow that the
                // other actions use.
                string result = PELDAREN.Services.ServiceInterface.DoActionWorkflow(wf_kode_action, model.TrxWfViewModel.sn, Session["appCode"] as string);

                if (result == "1")
                {
                    using (DbEntities db = new DbEntities())
                    {
                        //Update License from Approval
                        if (action_R == true)
                        {
                            // Runs only for revise. Approval at this stage leaves id_wf_status as
                            // it was.
                            t_trx_license trx_license = db.t_trx_license.Where(x => x.id_trx_license == model.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                            trx_license.id_wf_status = id_status; //Status Revised to APC
                            trx_license.updated_by = User.Identity.Name;
                            trx_license.updated_date = DateTime.Now;
                        }

                        //Update Uploaded Document
                        int i = 0;
                        // As in the first review, every stored document gets the posted verdict
                        // for its id, or null when that id was not posted.
                        List<TrxUploadedDocumentViewModel> tudvm = TrxUploadedDocumentDAL.GetListTrxUploadedDocumentByLicenseId(model.TrxLicenseViewModel.id_trx_license);

                        foreach (var doc in tudvm)
                        {
                            bool? is_satisfied = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).Select(a => a.is_satisfied).FirstOrDefault();
                            string doc_remark = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).Select(a => a.doc_remark).FirstOrDefault();

                            t_trx_uploaded_document item = db.t_trx_uploaded_document.Where(x => x.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).FirstOrDefault();

                            item.is_satisfied = is_satisfied;
                            item.updated_by = User.Identity.Name;
                            item.updated_date = DateTime.Now;

                            // Only non-null remarks add a row.
                            if (doc_remark != null)
                            {
                                db.t_trx_uploaded_document_remarks.Add(new t_trx_uploaded_document_remarks()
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

                        // Adds the decision note for this stage.
                        db.t_trx_license_notes.Add(new t_trx_license_notes()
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

                        try
                        {
                            // Saves first, then sends the revise email only for a revise decision.
                            db.SaveChanges();
                            if (action_R == true)
                            {
                                SendEmailRevise(model);
                            }
                        }
                        catch (Exception ex)
                        {
                            throw;
                        }
                    }
                }
            }

            return RedirectToAction("Index","Home");
        }
        #endregion

        #region ApprovalAct03
        /// <summary>
        /// Approval-or-reject stage with no revise option. The first returned action's name is
        /// changed to "Approved" for display only, and its kode stays as it was. Upload status,
        /// upload notes and the remark log are turned off.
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
            // The flags (true, true, false) offer the approve and reject buttons, following the Y,
            // N, R order.
            List<WorkflowAction> actions = WorkflowAction.GetWFActions(true,true,false);
            actions[0].name = "Approved";

            ViewBag.WFActions = actions;

            IRPPLApprovalViewModel model = GetLicenseDetailBySnAndIdTrxLicense(p_sn, p_id_trx_license);
            model.wf_activity_name = "ACT03";

            return View("Approval", model);
        }

        /// <summary>
        /// Records the final approve-or-reject decision. It sets the license status, stamps the
        /// issued date on approval, and saves document verdicts, remarks and a note together.
        /// </summary>
        [AcceptVerbs(HttpVerbs.Post)]
        [HttpPost]
        [ValidateAntiForgeryToken]
        [CustomAuthorize]
        public ActionResult ApprovalAct03(IRPPLApprovalViewModel model)
        {
            if (ModelState.IsValid)
            {
                bool action_Y = Request.Form["action_Y"] != null ? true : false;
                bool action_N = Request.Form["action_N"] != null ? true : false;
                bool action_R = Request.Form["action_R"] != null ? true : false;
                string wf_kode_action = WorkflowAction.GetWFActions(action_Y, action_N, action_R).Select(a => a.kode).FirstOrDefault();

                string id_status = null;
                // Approve maps to PRINT and reject maps to REJECTED. If neither field was posted,
                // id_status stays null and that null is written to the license below.
                if (action_Y == true) { id_status = WorkflowStatus.PRINT; }
                else if (action_N == true) { id_status = WorkflowStatus.REJECTED; }

                string result = PELDAREN.Services.ServiceInterface.DoActionWorkflow(wf_kode_action, model.TrxWfViewModel.sn, Session["appCode"] as string);

                if (result == "1")
                {
                    using (DbEntities db = new DbEntities())
                    {
                        // Unlike the first two stages, the status is set whatever the decision
                        // was.
                        t_trx_license trx_license = db.t_trx_license.Where(x => x.id_trx_license == model.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                        trx_license.id_wf_status = id_status;
                        trx_license.updated_by = User.Identity.Name;
                        trx_license.updated_date = DateTime.Now;

                        //Set Tanggal Sertifikat
                        if (action_Y == true)
                        {
                            // The issued date is stamped only on approval, at the moment of the
                            // decision.
                            trx_license.lic_issued_date = DateTime.Now;
                        }

                        //Update Uploaded Document
                        int i = 0;
                        // Same verdict handling as the earlier stages: every stored document takes
                        // the posted value for its id, or null.
                        List<TrxUploadedDocumentViewModel> tudvm = TrxUploadedDocumentDAL.GetListTrxUploadedDocumentByLicenseId(model.TrxLicenseViewModel.id_trx_license);

                        foreach (var doc in tudvm)
                        {
                            bool? is_satisfied = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).Select(a => a.is_satisfied).FirstOrDefault();
                            string doc_remark = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).Select(a => a.doc_remark).FirstOrDefault();

                            t_trx_uploaded_document item = db.t_trx_uploaded_document.Where(x => x.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).FirstOrDefault();

                            item.is_satisfied = is_satisfied;
                            item.updated_by = User.Identity.Name;
                            item.updated_date = DateTime.Now;

                            if (doc_remark != null)
                            {
                                db.t_trx_uploaded_document_remarks.Add(new t_trx_uploaded_document_remarks()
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

                        // Adds the decision note for this stage.
                        db.t_trx_license_notes.Add(new t_trx_license_notes()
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

                        try
                        {
                            // No email is sent at this stage, whichever way the decision went.
                            db.SaveChanges();
                        }
                        catch (Exception ex)
                        {
                            throw;
                        }
                    }
                }
            }

            return RedirectToAction("Index", "Home");
        }
        #endregion

        #region ApprovalAct04
        /// <summary>
        /// Print stage. It shows the print button and the generate-license section, and it runs a
        /// stored procedure on every page load before reading the model.
        /// </summary>
        [CustomAuthorize]
        public ActionResult ApprovalAct04(string p_sn, string p_id_trx_license)
        {
            InitiateData();

            ViewBag.Logs = true;
            ViewBag.RemarkLog = true;
            ViewBag.GenerateLicense = true;
            // Replaces the usual Y/N/R buttons with a single print action.
            ViewBag.WFActions = WorkflowAction.GetButtonPrint();

            //Update License Set Active Or No
            using (DbEntities db = new DbEntities())
            {
                // Passes the license id with true and false. It runs in its own context before the
                // model is loaded, so the view shows the data after the procedure has run.
                db.sp_set_active_by_ishistory(p_id_trx_license, true, false);
            }

            IRPPLApprovalViewModel model = GetLicenseDetailBySnAndIdTrxLicense(p_sn, p_id_trx_license);
            model.wf_activity_name = "ACT04";

            return View("Approval", model);
        }

        /// <summary>
        /// Finishes the print stage. It ignores which button was posted, always sends "Y" to the
        /// workflow, and on "1" sets the status to SCAN and adds a note.
        /// </summary>
        [AcceptVerbs(HttpVerbs.Post)]
        [HttpPost]
        [ValidateAntiForgeryToken]
        [CustomAuthorize]
        public ActionResult ApprovalAct04(IRPPLApprovalViewModel model)
        {
            if (ModelState.IsValid)
            {
                string id_status = id_status = WorkflowStatus.SCAN;

                // The command is fixed to "Y", so there is no reject or revise path at this stage.
                string result = ServiceInterface.DoActionWorkflow("Y", model.TrxWfViewModel.sn, Session["appCode"] as string);

                if (result == "1")
                {
                    using (DbEntities db = new DbEntities())
                    {
                        // The posted license id must match an existing row, because the result is
                        // written to directly.
                        t_trx_license trx_license = db.t_trx_license.Where(x => x.id_trx_license == model.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                        trx_license.id_wf_status = id_status;
                        trx_license.updated_by = User.Identity.Name;
                        trx_license.updated_date = DateTime.Now;

                        db.t_trx_license_notes.Add(new t_trx_license_notes()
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

                        try
                        {
                            // Commits the status change and the note together.
                            db.SaveChanges();
                        }
                        catch (Exception ex)
                        {
                            throw;
                        }

                    }
                }
            }

            return RedirectToAction("Index", "Home");
        }
        #endregion

        #region ApprovalAct05
        /// <summary>
        /// Scan-upload stage. It turns on the license scan upload section and shows a finish
        /// button.
        /// </summary>
        [CustomAuthorize]
        public ActionResult ApprovalAct05(string p_sn, string p_id_trx_license)
        {
            InitiateData();

            ViewBag.Logs = true;
            ViewBag.UploadLicenseScan = true;

            ViewBag.WFActions = WorkflowAction.GetButtonFinish();

            IRPPLApprovalViewModel model = GetLicenseDetailBySnAndIdTrxLicense(p_sn, p_id_trx_license);
            model.wf_activity_name = "ACT05";

            return View("Approval", model);
        }

        /// <summary>
        /// Completes the license. On "1" it sets FINISHED, adds a note, stores one uploaded scan,
        /// and after the commit emails the license creator.
        /// </summary>
        [AcceptVerbs(HttpVerbs.Post)]
        [HttpPost]
        [ValidateAntiForgeryToken]
        [CustomAuthorize]
        public ActionResult ApprovalAct05(IRPPLApprovalViewModel model)
        {
            if (ModelState.IsValid)
            {
                // The status is fixed for this stage, like the fixed "Y" workflow command below
                // it.
                string id_status = id_status = WorkflowStatus.FINISHED;

                string result = ServiceInterface.DoActionWorkflow("Y", model.TrxWfViewModel.sn, Session["appCode"] as string);
                if (result == "1")
                {
                    using (DbEntities db = new DbEntities())
                    {
                        t_trx_license trx_license = db.t_trx_license.Where(x => x.id_trx_license == model.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                        trx_license.id_wf_status = id_status;
                        trx_license.updated_by = User.Identity.Name;
                        trx_license.updated_date = DateTime.Now;

                        db.t_trx_license_notes.Add(new t_trx_license_notes()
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

                        string upload_file_name = "";
                        byte[] DocByte = null;
                        // Enumerating Request.Files yields the form field names. The first field
                        // whose file is non-null is stored, and break stops the loop, so at most
                        // one scan row is added.
                        foreach (string file in Request.Files)
                        {
                            var uploadedFile = Request.Files[file];

                            if (uploadedFile != null)
                            {
                                upload_file_name = uploadedFile.FileName;
                                using (var binaryReader = new BinaryReader(uploadedFile.InputStream))
                                {
                                    // Reads the whole scan into memory so it can be stored in the
                                    // row.
                                    DocByte = binaryReader.ReadBytes(uploadedFile.ContentLength);
                                }

                                // The file name and bytes come from the upload itself. The
                                // extension and size come from the posted
                                // TrxLicenseUploadViewModel rather than from the file.
                                db.t_trx_license_upload.Add(new t_trx_license_upload()
                                {
                                    id_trx_license_upload = Guid.NewGuid(),
                                    id_trx_license = model.TrxLicenseViewModel.id_trx_license,
                                    doc_file_name = upload_file_name,
                                    doc_file_extension = model.TrxLicenseUploadViewModel.doc_file_extension,
                                    doc_file_data = DocByte,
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

                        try
                        {
                            db.SaveChanges();
                            // The email is sent only after the commit. If it throws, the license
                            // stays FINISHED in the database and the exception still reaches the
                            // caller.
                            SendEmail(model);
                        }
                        catch (Exception ex)
                        {
                            throw;
                        }

                    }
                }
            }

            return RedirectToAction("Index", "Home");
        }
        #endregion

        #region ApprovalAct06
        /// <summary>
        /// Delivery stage. It shows the delivered button and the registration-number check section.
        /// </summary>
        [CustomAuthorize]
        public ActionResult ApprovalAct06(string p_sn, string p_id_trx_license)
        {
            InitiateData();

            ViewBag.Logs = true;
            ViewBag.WFActions = WorkflowAction.GetButtonDelivered();
            ViewBag.CheckingRegNo = true;

            IRPPLApprovalViewModel model = GetLicenseDetailBySnAndIdTrxLicense(p_sn, p_id_trx_license);
            model.wf_activity_name = "ACT06";

            return View("Approval", model);
        }

        /// <summary>
        /// Records the delivery. It sets DELIVERED and saves who accepted the license and their ID
        /// card value, as posted.
        /// </summary>
        [AcceptVerbs(HttpVerbs.Post)]
        [HttpPost]
        [ValidateAntiForgeryToken]
        [CustomAuthorize]
        public ActionResult ApprovalAct06(IRPPLApprovalViewModel model)
        {
            if (ModelState.IsValid)
            {
                string id_status = id_status = WorkflowStatus.DELIVERED;

                // The command is fixed to "Y", like the other single-button stages.
                string result = ServiceInterface.DoActionWorkflow("Y", model.TrxWfViewModel.sn, Session["appCode"] as string);
                if (result == "1")
                {
                    using (DbEntities db = new DbEntities())
                    {
                        t_trx_license trx_license = db.t_trx_license.Where(x => x.id_trx_license == model.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                        trx_license.id_wf_status = id_status;
                        trx_license.updated_by = User.Identity.Name;
                        trx_license.updated_date = DateTime.Now;
                        // accepted_by and id_card_accepted are copied from the posted license
                        // fields without further checks here.
                        trx_license.accepted_by = model.TrxLicenseViewModel.accepted_by;
                        trx_license.id_card_accepted = model.TrxLicenseViewModel.id_card_accepted;

                        db.t_trx_license_notes.Add(new t_trx_license_notes()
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

                        try
                        {
                            // Commits the delivery fields and the note together.
                            db.SaveChanges();
                        }
                        catch (Exception ex)
                        {
                            throw;
                        }
                    }
                }
            }

            return RedirectToAction("Index", "Home");
        }
        #endregion

        #region Revise Aplicant
        /// <summary>
        /// Resubmission page. It reuses the approval model but sets no wf_activity_name and renders
        /// its own Revise view.
        /// </summary>
        [CustomAuthorize]
        public ActionResult Revise(string p_sn, string p_id_trx_license)
        {
            InitiateData();

            IRPPLApprovalViewModel model = GetLicenseDetailBySnAndIdTrxLicense(p_sn, p_id_trx_license);
            return View(model);
        }

        /// <summary>
        /// Saves a resubmission. It moves the workflow on with "Y", sets INPROGRESS, writes back
        /// the edited certificates and ratings, replaces the files of documents judged not
        /// satisfied, and adds a note.
        /// </summary>
        [AcceptVerbs(HttpVerbs.Post)]
        [HttpPost]
        [ValidateAntiForgeryToken]
        [CustomAuthorize]
        public ActionResult Revise(IRPPLApprovalViewModel model)
        {
            if (!ModelState.IsValid)
            {
                return RedirectToAction("Index", "Home");
            }

            // The third argument is the user name here, where the approval actions pass
            // Session["appCode"].
            string result = ServiceInterface.DoActionWorkflow("Y", model.TrxWfViewModel.sn, User.Identity.Name);
            if (result == "1")
            {
                if (ModelState.IsValid)
                {
                    using (DbEntities db = new DbEntities())
                    {
                        t_trx_license trx_license = db.t_trx_license.Where(x => x.id_trx_license == model.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                        // Moves the license back into progress so it re-enters review.
                        trx_license.id_wf_status = WorkflowStatus.INPROGRESS;
                        trx_license.updated_by = User.Identity.Name;
                        trx_license.updated_date = DateTime.Now;

                        // Both lists are iterated without null checks, and every posted id must
                        // match an existing row, because the rows found are written to directly.
                        foreach (TrxLicMedicalCertificateViewModel medical in model.TrxLicMedicalCertificateViewModel)
                        {
                            t_trx_lic_medical_certificate lc = db.t_trx_lic_medical_certificate.Where(x => x.id_trx_lic_med_certi == medical.id_trx_lic_med_certi).FirstOrDefault();

                            lc.med_certi_no = medical.med_certi_no;
                            lc.from_date = medical.from_date;
                            lc.until_date = medical.until_date;
                            lc.updated_date = DateTime.Now;
                            lc.updated_by = User.Identity.Name;
                        }

                        foreach (TrxLicInstrumentRatingViewModel instrument in model.TrxLicInstrumentRatingViewModel)
                        {
                            t_trx_lic_instrument_rating alt = db.t_trx_lic_instrument_rating.Where(x => x.id_trx_lic_instrument_rating == instrument.id_trx_lic_instrument_rating).FirstOrDefault();

                            // Unlike the reviewer stage, the applicant may also change the
                            // aircraft or simulator type here.
                            alt.id_air_sim_type = instrument.id_air_sim_type;
                            alt.checked_date = instrument.checked_date;
                            alt.expired_date = instrument.expired_date;
                            alt.updated_date = DateTime.Now;
                            alt.updated_by = User.Identity.Name;
                        }

                        // The index pairs posted entry i with the file field "[i].File", as in
                        // Register.
                        var i = 0;
                        foreach (var datamdoc in model.MstDocUploadViewModel)
                        {
                            // Takes the first posted entry with entry i's document category. With
                            // unique categories that is entry i itself. Example: categories [X, Y,
                            // X] make entry 2 resolve to entry 0, so entry 0's verdict and id are
                            // used.
                            var OldUploadedDocument = model.MstDocUploadViewModel.Where(a => a.id_doc_category == model.MstDocUploadViewModel[i].id_doc_category).FirstOrDefault();
                            // Only an explicit false counts. Entries that are satisfied or have no
                            // verdict (null) are left alone, and no file is read for them.
                            if (OldUploadedDocument.is_satisfied == false)
                            {
                                // Request.Files returns null when no input with this name was
                                // posted.
                                var file = Request.Files["[" + i + "].File"];
                                if (file != null)
                                {
                                    model.MstDocUploadViewModel[i].doc_file_name = file.FileName;
                                    using (var binaryReader = new BinaryReader(file.InputStream))
                                    {
                                        model.MstDocUploadViewModel[i].doc_file_data = binaryReader.ReadBytes(file.ContentLength);
                                    }
                                }

                                // The database row is found through the matched entry's id. Its
                                // update stamp changes even when no new file arrives.
                                t_trx_uploaded_document uploaded_document = db.t_trx_uploaded_document.Where(a => a.id_trx_uploaded_doc == OldUploadedDocument.id_trx_uploaded_doc).FirstOrDefault();
                                uploaded_document.updated_by = User.Identity.Name;
                                uploaded_document.updated_date = DateTime.Now;
                                // Content is replaced only by a non-empty file. The extension and
                                // size are taken from the posted entry as sent, not worked out
                                // from the file as Register does.
                                if (file != null && file.ContentLength > 0)
                                {
                                    uploaded_document.doc_file_name = model.MstDocUploadViewModel[i].doc_file_name;
                                    uploaded_document.doc_file_extension = model.MstDocUploadViewModel[i].doc_file_extension;
                                    uploaded_document.doc_file_data = model.MstDocUploadViewModel[i].doc_file_data;
                                    uploaded_document.doc_file_size = model.MstDocUploadViewModel[i].doc_file_size;
                                }
                            }

                            i++;
                        }

                        // Adds a note for the resubmission, tied to the same workflow serial
                        // number.
                        db.t_trx_license_notes.Add(new t_trx_license_notes()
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

                        try
                        {
                            db.SaveChanges();
                        }
                        catch (Exception ex)
                        {
                            throw;
                        }
                    }
                }
            }

            return RedirectToAction("Index", "Home");
        }
        #endregion

        #region EmailMethod
        /// <summary>
        /// Builds the completion email model and hands it to MstEmailDAL for delivery. The
        /// recipient data comes from the user who created the license, found by its created_by
        /// name. The returned model is not used by its caller.
        /// </summary>
        private MstEmailViewModel SendEmail(IRPPLApprovalViewModel model)
        {
            MstEmailViewModel emailViewModel = new MstEmailViewModel();
            emailViewModel.TrxLicense = model.TrxLicenseViewModel;
            emailViewModel.Applicant = model.Applicant;
            // Looks up the creator by the license's created_by, so the email goes to whoever
            // registered it.
            emailViewModel.MstUser = MstUserDAL.GetMstUserByUsername(model.TrxLicenseViewModel.created_by);
            emailViewModel.CertificateName = MstLookupDAL.GetLookupAbbrByIdLookup(model.TrxLicenseViewModel.id_license_type);
            // The AppSettings indexer returns null for a missing key, so ToString throws unless
            // both SenderEmail and ImagePath are configured.
            emailViewModel.SenderEmail = System.Configuration.ConfigurationManager.AppSettings["SenderEmail"].ToString();
            emailViewModel.ImagePath = System.Configuration.ConfigurationManager.AppSettings["ImagePath"].ToString();
            // Passing Request.Url.Scheme makes Url.Action return an absolute URL, which the link
            // needs because it is opened from an email, outside the site.
            emailViewModel.PdfPath = Url.Action("GetPDFReport", "Reports", new { id_trx_license = model.TrxLicenseViewModel.id_trx_license }, Request.Url.Scheme).ToString();

            MstEmailDAL.DeliveredEmailToUser(emailViewModel);
            return emailViewModel;

        }

        /// <summary>
        /// Revise variant of the email. It adds the license's document list for the revise message
        /// and a login link, so the recipient can return and resubmit.
        /// </summary>
        private MstEmailViewModel SendEmailRevise(IRPPLApprovalViewModel model)
        {
            MstEmailViewModel emailViewModel = new MstEmailViewModel();
            emailViewModel.TrxLicense = model.TrxLicenseViewModel;
            emailViewModel.Applicant = model.Applicant;
            // Queried after the approval save, so the list reflects the verdicts that were just
            // committed.
            emailViewModel.MstDocUploadViewModel = TrxUploadedDocumentDAL.GetDocUploadForEmailRevaise(emailViewModel.TrxLicense.id_trx_license);
            emailViewModel.MstUser = MstUserDAL.GetMstUserByUsername(model.TrxLicenseViewModel.created_by);
            emailViewModel.CertificateName = MstLookupDAL.GetLookupAbbrByIdLookup(model.TrxLicenseViewModel.id_license_type);
            emailViewModel.SenderEmail = System.Configuration.ConfigurationManager.AppSettings["SenderEmail"].ToString();
            emailViewModel.ImagePath = System.Configuration.ConfigurationManager.AppSettings["ImagePath"].ToString();
            emailViewModel.PdfPath = Url.Action("GetPDFReport", "Reports", new { id_trx_license = model.TrxLicenseViewModel.id_trx_license }, Request.Url.Scheme).ToString();
            // Absolute link to Account/Login, built with the current request's scheme.
            emailViewModel.UrlPath = Url.Action("Login", "Account", null, Request.Url.Scheme);

            MstEmailDAL.RevisedEmailToUser(emailViewModel);
            return emailViewModel;
        }
        #endregion

    }
}
