/*
 * Takes a license application from registration through a multi-step approval workflow. Register
 * builds a new license record and its child rows (medical certificate, ratings, PPC, instrument
 * rating, uploaded documents) and saves them together. The ApprovalActNN and Revise pairs show the
 * shared Approval or Revise view for a workflow item. On post they first ask
 * ServiceInterface.DoActionWorkflow to move the workflow serial number on, and write database
 * changes only when it returns "1". The approval and revise GET actions call InitiateData for
 * drop-downs and GetLicenseDetailBySnAndIdTrxLicense, which builds the view model and also fills
 * ViewBag and ViewData; each approval and revise post adds a notes row tied to the serial number.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using PELDAREN.Models;
using PELDAREN.ViewModels;
using PELDAREN.Helpers;
using PELDAREN.DAL;
using PELDAREN.Services;
using System.Configuration;

namespace PELDAREN.Web.Controllers
{
    /// <summary>
    /// MVC controller whose actions all carry CustomAuthorize. GET actions prepare ViewBag flags
    /// and lists for the views. POST actions check the anti-forgery token and end by redirecting to
    /// Home/Index. The exception is a workflow call that throws, which sends the user to
    /// Error/InternalError.
    /// </summary>
    public class CTRPApplicantController : Controller
    {
        //IndexApprover
        [CustomAuthorize]
        public ActionResult Views(string p_sn, string p_id_trx_license)
        {
            // Sets the same ViewBag flags the Approval view reads, with the upload status and note
            // flags off and the acceptor name shown. No WFActions list is set, unlike the
            // ApprovalActNN pages.
            ViewBag.documentUploadStatus = false;
            ViewBag.UploadDocumentForm = true;
            ViewBag.documentUploadNote = false;
            ViewBag.CreateNote = false;
            ViewBag.ViewAcceptName = true;
            InitiateData();
            // Runs after InitiateData. The helper also sets ViewBag.License_no and the three SKILL
            // entries of ViewData as a side effect.
            CTRPApprovalViewModel model = GetLicenseDetailBySnAndIdTrxLicense(p_sn, p_id_trx_license);
            // ACTV is this page's activity name; the approval pages set ACT01 to ACT06 instead.
            model.wf_activity_name = "ACTV";
            // Renders the shared Approval view, the same one every ApprovalActNN GET uses.
            return View("Approval", model);
        }

        // GET: CTRPApplicant/Register
        [CustomAuthorize]
        public ActionResult Register(string id_applicant, string id_sop_type)
        {
            // Builds an empty registration form for one applicant and SOP type. The category,
            // license type and SOP type are copied from the hierarchy record found by id_sop_type,
            // not taken from the request. The document checklist is loaded by that record's
            // id_sop_type.
            CTRPRegisterFormViewModel vm = new CTRPRegisterFormViewModel();

            //TrxLicenseViewModel
            MstHierarchyLicenseViewModel licenseHierarchy = MstHierarchyLicenseDAL.GetDataBySopType(id_sop_type);
            vm.id_applicant = id_applicant;
            vm.id_license_category = licenseHierarchy.id_license_category;
            vm.id_license_type = licenseHierarchy.id_license_type;
            vm.id_sop_type = licenseHierarchy.id_sop_type;

            //MstUploadViewModel
            vm.MstDocUploadViewModel = MstLookupDAL.GetDocListByLookupId(licenseHierarchy.id_sop_type);

            //MstApplicantViewModel
            vm.Applicant = MstApplicantDAL.GetApplicantById(id_applicant);

            //OtherModel
            vm.TrxLicMedicalCertificateViewModel = new TrxLicMedicalCertificateViewModel();
            // The type rating and PPC lists each start with one blank entry, so the form has one
            // row of each to begin with.
            vm.TrxLicAircraftTypeRatingViewModel = new List<TrxLicAircraftTypeRatingViewModel>();
            vm.TrxLicAircraftTypeRatingViewModel.Add(new TrxLicAircraftTypeRatingViewModel());
            vm.TrxLicPpcViewModel = new List<TrxLicPpcViewModel>();
            vm.TrxLicPpcViewModel.Add(new TrxLicPpcViewModel());

            //DropDownList
            ViewBag.aircraft_category_rating = MstLookupDAL.GetAircraftClassRattingList();
            // Only the three lookup ids LC02, LC04 and LC06 are offered as license types.
            // InitiateData applies the same filter, so the two lists stay in step only if both are
            // edited together.
            ViewBag.LicenseTypeDrop = new SelectList(MstLookupDAL.GetLicenseTypeList().Where(a => a.id_lookup == "LC02" || a.id_lookup == "LC04" || a.id_lookup == "LC06"), "id_lookup", "lookup_value");
            // License numbers come from the applicant's history, filtered by the license type
            // taken from the hierarchy record.
            ViewBag.LicenseNoDrop = new SelectList(MstLookupDAL.GetHisLicTypeByIdApplicanLicType(id_applicant, licenseHierarchy.id_license_type), "id_lookup", "lookup_value");
            // Uses the overload of GetMasterAircraftRatingList that takes the applicant;
            // InitiateData calls it with no applicant.
            ViewBag.ratingdrop = new SelectList(MstLicAircraftTypeRattingDAL.GetMasterAircraftRatingList(id_applicant), "id_mst_aircraft_type", "aircraft_type");
            // AircraftOrSIM and airsimtypedrop are built from the same lookup list, each under its
            // own ViewBag key.
            ViewBag.AircraftOrSIM = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");
            ViewBag.airsimtypedrop = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");
            // Both value and text of this list are lookup_value, so the value the form posts is
            // the display text, not a lookup id.
            ViewBag.PositionOrPIC = new SelectList(MstLookupDAL.GetLookupListByGroup("Position / PIC"), "lookup_value", "lookup_value");
            // Set as the string "False" rather than a bool.
            ViewBag.IsInstrumentRatingReadOnly = "False";
            //Untuk Doc File Size
            ViewBag.DocUploadFileSize = MstParameterDAL.GetDataById("MAX_FILE_UPLOAD_SIZE").param_value;

            //Untuk set min date
            ViewData["SKILL01"] = MstMappingSkillLessTimeDAL.GetMinDateBySopTypeAndSkill(id_sop_type, "SKILL01");
            // Each SKILL code gets its own minimum date for this SOP type.
            // GetLicenseDetailBySnAndIdTrxLicense fills the same three keys, using the stored
            // license's id_sop_type.
            ViewData["SKILL03"] = MstMappingSkillLessTimeDAL.GetMinDateBySopTypeAndSkill(id_sop_type, "SKILL03");
            ViewData["SKILL09"] = MstMappingSkillLessTimeDAL.GetMinDateBySopTypeAndSkill(id_sop_type, "SKILL09");
            return View(vm);
        }

        // POST: CTRPApplicant/Register
        [CustomAuthorize]
        [HttpPost]
        [AcceptVerbs(HttpVerbs.Post)]
        [ValidateAntiForgeryToken]
        public ActionResult Register(CTRPRegisterFormViewModel model)
        {
            // Only a valid model is saved. An invalid one is dropped without redisplaying the
            // form, and the user is still sent to Home/Index.
            if (ModelState.IsValid)
            {
                // Every row below is added to one context and written by the single SaveChanges at
                // the end. The rows are stored together or, if that call throws, none of them are.
                using (DbEntities db = new DbEntities())
                {
                    //Save Trx_License
                    string id_trx_license = Guid.NewGuid().ToString().ToUpper();
                    // The new license id is an upper-case GUID string, reused as the foreign key
                    // of every child row. The license starts as a draft with status NEW and empty
                    // notes; both created and updated stamps take the current user and time. The
                    // history row links the new license to model.CurrentLicenseNo as
                    // id_trx_license_old, which the detail helper later follows to find the old
                    // license's type. The medical certificate view model is dereferenced, so it
                    // must be posted.
                    db.t_trx_license.Add(new t_trx_license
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

                    //Save Trx_License_His
                    db.t_trx_license_his.Add(new t_trx_license_his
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

                    //Save Medical_Certificate
                    db.t_trx_lic_medical_certificate.Add(new t_trx_lic_medical_certificate
                    {
                        id_trx_lic_med_certi = Guid.NewGuid().ToString().ToUpper(),
                        id_trx_license = id_trx_license,
                        med_certi_no = model.TrxLicMedicalCertificateViewModel.med_certi_no,
                        from_date = model.TrxLicMedicalCertificateViewModel.from_date,
                        until_date = model.TrxLicMedicalCertificateViewModel.until_date,
                        is_history = false,
                        is_active = true,
                        created_by = User.Identity.Name,
                        created_date = DateTime.Now,
                        updated_by = User.Identity.Name,
                        updated_date = DateTime.Now
                    });

                    //Save Category_Rating
                    foreach (var item in model.TrxLicAircraftCategoryRatingViewModel)
                    {
                        // Only category ratings whose class_ratting is exactly "ME-LAND" are
                        // stored; every other posted entry is skipped. This loop, like the ones
                        // after it, needs its posted list to be non-null, because foreach over
                        // null throws.
                        if (item.class_ratting == "ME-LAND")
                        {
                            // Stored with is_history false, whereas type rating, PPC and
                            // instrument rows copy is_history from the posted item.
                            db.t_trx_lic_aircraft_category_rating.Add(new t_trx_lic_aircraft_category_rating
                            {
                                id_trx_category_rating = Guid.NewGuid().ToString().ToUpper(),
                                id_trx_license = id_trx_license,
                                id_class_rating = item.id_class_rating,
                                is_history = false,
                                is_active = true,
                                created_by = User.Identity.Name,
                                created_date = DateTime.Now,
                                updated_by = User.Identity.Name,
                                updated_date = DateTime.Now
                            });
                        }
                    }

                    //Save Aircraft_Type_Rating
                    foreach (var item in model.TrxLicAircraftTypeRatingViewModel)
                    {
                        // Every posted type rating entry is stored, blank ones included, since no
                        // entry is filtered out.
                        db.t_trx_lic_aircraft_type_rating.Add(new t_trx_lic_aircraft_type_rating
                        {
                            id_trx_type_rating = Guid.NewGuid().ToString().ToUpper(),
                            id_trx_license = id_trx_license,
                            id_type_rating = item.id_type_rating,
                            type_rating_name = item.type_rating_name,
                            issued_date = item.issued_date,
                            is_history = item.is_history,
                            is_active = true,
                            created_by = User.Identity.Name,
                            created_date = DateTime.Now,
                            updated_by = User.Identity.Name,
                            updated_date = DateTime.Now
                        });
                    }

                    //Save PPC
                    foreach (var item in model.TrxLicPpcViewModel)
                    {
                        // PPC ids are lower-case GUID strings, unlike the upper-cased ids used for
                        // most other tables here. Code that compares ids as strings should not
                        // assume one case.
                        db.t_trx_lic_ppc.Add(new t_trx_lic_ppc
                        {
                            id_trx_license = id_trx_license,
                            id_trx_lic_ppc = Guid.NewGuid().ToString(),
                            id_ppc_type_rating = item.id_ppc_type_rating,
                            ppc_type_rating = item.ppc_type_rating,
                            id_air_sim_type = item.id_air_sim_type,
                            checked_date = item.checked_date,
                            expired_date = item.expired_date,
                            ppc_pic = item.ppc_pic,
                            is_active = true,
                            is_history = item.is_history,
                            created_by = User.Identity.Name,
                            created_date = DateTime.Now,
                            updated_by = User.Identity.Name,
                            updated_date = DateTime.Now
                        });
                    }

                    //Save Instrument_Rating
                    foreach (var item in model.TrxLicInstrumentRatingViewModel)
                    {
                        // Instrument rating rows follow the PPC pattern: lower-case GUID id,
                        // is_history from the form, and no type rating fields.
                        db.t_trx_lic_instrument_rating.Add(new t_trx_lic_instrument_rating
                        {
                            id_trx_lic_instrument_rating = Guid.NewGuid().ToString(),
                            id_trx_license = id_trx_license,
                            id_air_sim_type = item.id_air_sim_type,
                            checked_date = item.checked_date,
                            expired_date = item.expired_date,
                            is_active = true,
                            is_history = item.is_history,
                            created_by = User.Identity.Name,
                            created_date = DateTime.Now,
                            updated_by = User.Identity.Name,
                            updated_date = DateTime.Now
                        });
                    }

                    //Save Uploaded_Document
                    var k = 0;
                    // Documents are matched to uploaded files by position: entry k reads the
                    // multipart field "[k].File". For example, the third entry (k = 2) reads
                    // "[2].File". k goes up once per entry whether or not a file arrived, so the
                    // form's field indexes must follow the list order.
                    foreach (var item in model.MstDocUploadViewModel)
                    {
                        HttpPostedFileBase file = Request.Files["[" + k + "].File"];
                        // With no file, the entry keeps whatever name, extension and data were
                        // posted with the model, and a document row is still added.
                        if (file != null)
                        {
                            model.MstDocUploadViewModel[k].doc_file_name = file.FileName;
                            using (var reader = new System.IO.BinaryReader(file.InputStream))
                            {
                                // The extension includes the leading dot: "cert.pdf" gives ".pdf",
                                // and a name with no dot gives an empty extension.
                                model.MstDocUploadViewModel[k].doc_file_extension = System.IO.Path.GetExtension(model.MstDocUploadViewModel[k].doc_file_name);
                                // Reads ContentLength bytes, so the whole file is held in memory
                                // until the save.
                                model.MstDocUploadViewModel[k].doc_file_data = reader.ReadBytes(file.ContentLength);
                            }
                        }

                        // doc_file_size and is_satisfied come from the posted model, not from the
                        // file, so the stored size is whatever the form sent.
                        t_trx_uploaded_document savedItem = new t_trx_uploaded_document
                        {
                            id_trx_uploaded_doc = Guid.NewGuid().ToString().ToUpper(),
                            id_trx_license = id_trx_license,
                            id_doc_category = model.MstDocUploadViewModel[k].id_doc_category,
                            doc_file_name = model.MstDocUploadViewModel[k].doc_file_name,
                            doc_file_extension = model.MstDocUploadViewModel[k].doc_file_extension,
                            doc_file_data = model.MstDocUploadViewModel[k].doc_file_data,
                            doc_file_size = model.MstDocUploadViewModel[k].doc_file_size,
                            is_satisfied = model.MstDocUploadViewModel[k].is_satisfied,
                            is_active = true,
                            created_by = User.Identity.Name,
                            created_date = DateTime.Now,
                            updated_by = User.Identity.Name,
                            updated_date = DateTime.Now
                        };
                        db.t_trx_uploaded_document.Add(savedItem);

                        k++;
                    }

                    // A save failure is rethrown unchanged and surfaces as an unhandled exception
                    // instead of reaching the redirect below.
                    try { db.SaveChanges(); }
                    catch (Exception ex) { throw; }
                }
            }
            return RedirectToAction("Index", "Home");
        }


        #region ApprovalController

        /// <summary>
        /// Builds the Approval/Revise view model from separate DAL reads keyed by the license id,
        /// plus the workflow record keyed by the serial number sn. TrxLicenseViewModel is
        /// dereferenced for the applicant and license number, so an id with no license throws here.
        /// As a side effect it writes ViewBag.License_no and the SKILL01/03/09 ViewData entries, so
        /// callers need not set them.
        /// </summary>
        private CTRPApprovalViewModel GetLicenseDetailBySnAndIdTrxLicense(string sn, string id_trx_license)
        {
            CTRPApprovalViewModel model = new CTRPApprovalViewModel();
            model.TrxLicenseViewModel = TrxLicenseDAL.GetTrxLicenseById(id_trx_license);
            TrxLicenseHisViewModel licenseHis = TrxLicenseHisDAL.GetDataByIdTrxLicense(id_trx_license); // mendapatkan dokumen license old
            // When a history row exists, LicenseType comes from the old license it points to;
            // otherwise LicenseType keeps its default. licenseMst is dereferenced, so the old id
            // must resolve to a master license.
            if (licenseHis != null)
            {
                MstLicenseViewModel licenseMst = MstLicenseDAL.GetDataByLicenseId(licenseHis.id_trx_license_old);
                model.LicenseType = licenseMst.id_license_type;
            }
            model.Applicant = MstApplicantDAL.GetApplicantById(model.TrxLicenseViewModel.id_applicant);
            model.TrxLicMedicalCertificateViewModel = TrxLicMedicalCertificateDAL.GetTrxLicMedicalCertificateByLicenseId(id_trx_license);
            model.TrxLicAircraftTypeRatingViewModel = TrxLicAircraftTypeRatingDAL.GetListTrxLicAircraftTypeRatingByLicenseId(id_trx_license);
            model.TrxLicPpcViewModel = TrxLicPpcDAL.GetListTrxLicPpcByLicenseId(id_trx_license);
            model.TrxLicenseNotesViewModel = TrxLicenseNotesDAL.GetListTrxLicenseNotesByLicenseId(id_trx_license);
            // This is the only read that uses sn; every other read here uses id_trx_license.
            model.TrxWfViewModel = TrxWfDAL.GetTrxWfBySn(sn);
            // The approval posts match posted document entries back to stored documents by
            // id_trx_uploaded_doc.
            model.MstDocUploadViewModel = TrxUploadedDocumentDAL.GetListTrxUploadedDocumentByLicenseIdWithJoin(id_trx_license);
            // Pre-filled with the license id and number. ApprovalAct05's post later reads
            // doc_file_extension and doc_file_size from this object as posted back.
            model.TrxLicenseUploadViewModel = new TrxLicenseUploadViewModel
            {
                id_trx_license = id_trx_license,
                license_no = model.TrxLicenseViewModel.license_no
            };
            ViewBag.License_no = model.TrxLicenseViewModel.license_no;
            // Minimum dates per SKILL code for the stored license's SOP type, mirroring the
            // Register GET.
            ViewData["SKILL01"] = MstMappingSkillLessTimeDAL.GetMinDateBySopTypeAndSkill(model.TrxLicenseViewModel.id_sop_type, "SKILL01");
            ViewData["SKILL03"] = MstMappingSkillLessTimeDAL.GetMinDateBySopTypeAndSkill(model.TrxLicenseViewModel.id_sop_type, "SKILL03");
            ViewData["SKILL09"] = MstMappingSkillLessTimeDAL.GetMinDateBySopTypeAndSkill(model.TrxLicenseViewModel.id_sop_type, "SKILL09");
            return model;
        }

        /// <summary>
        /// Fills the upload size limit and the drop-down lists the Approval and Revise views use;
        /// every approval and revise GET calls it. Unlike Register, the aircraft rating list here
        /// is not narrowed to one applicant.
        /// </summary>
        private void InitiateData()
        {
            //Untuk Doc File Size
            ViewBag.DocUploadFileSize = MstParameterDAL.GetDataById("MAX_FILE_UPLOAD_SIZE").param_value;
            // Same three-id license type filter as in Register.
            ViewBag.LicenseTypeDrop = new SelectList(MstLookupDAL.GetLicenseTypeList().Where(a => a.id_lookup == "LC02" || a.id_lookup == "LC04" || a.id_lookup == "LC06"), "id_lookup", "lookup_value");
            ViewBag.AircraftOrSIM = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");
            ViewBag.PositionOrPIC = new SelectList(MstLookupDAL.GetLookupListByGroup("Position / PIC"), "lookup_value", "lookup_value");
            ViewBag.ratingdrop = new SelectList(MstLicAircraftTypeRattingDAL.GetMasterAircraftRatingList(), "id_mst_aircraft_type", "aircraft_type");
        }

        //Action For Revise - Queue To Applicant
        [CustomAuthorize]
        public ActionResult ApprovalAct01(string p_sn, string p_id_trx_license)
        {
            // Offers the Y and R buttons: the flags true, false, true follow the Y, N, R order
            // that the post passes to GetWFActions. ACT01 is recorded in both ViewBag.activity_id
            // and the model. ViewBag.sop_type is read from the loaded license, so it is set only
            // after the model is built.
            InitiateData(); //ViewBag Data
            ViewBag.Logs = true;
            ViewBag.UploadDocumentForm = true;
            ViewBag.activity_id = "ACT01";
            ViewBag.WFActions = WorkflowAction.GetWFActions(true, false, true);
            CTRPApprovalViewModel model = GetLicenseDetailBySnAndIdTrxLicense(p_sn, p_id_trx_license);
            model.wf_activity_name = "ACT01";
            ViewBag.sop_type = model.TrxLicenseViewModel.id_sop_type;
            return View("Approval", model);
        }

        /// <summary>
        /// Reads which button was posted, then runs the workflow action. Only when the result is
        /// "1" does it update the database in one SaveChanges and, for R, send the revise email. A
        /// workflow exception goes to Error/InternalError before any database change. Any result
        /// other than "1" skips the database and still redirects home.
        /// </summary>
        [CustomAuthorize]
        [HttpPost]
        [AcceptVerbsAttribute(HttpVerbs.Post)]
        [ValidateAntiForgeryToken]
        public ActionResult ApprovalAct01(CTRPApprovalViewModel model)
        {
            if (ModelState.IsValid)
            {
                // Cek Action
                bool Y = Request.Form["action_Y"] != null ? true : false;
                // Each flag is true when its submit button's name is present in the form.
                bool N = Request.Form["action_N"] != null ? true : false;
                bool R = Request.Form["action_R"] != null ? true : false;
                // The action key is the kode of the first entry GetWFActions returns for these
                // flags.
                string actionkey = WorkflowAction.GetWFActions(Y, N, R).Select(a => a.kode).FirstOrDefault();
                string feedback = null;
                // Only the revise button sets a new status; on Y, feedback stays null and the
                // license status is left unchanged below.
                if (R)
                {
                    feedback = WorkflowStatus.REVISED;
                }
                string result = "0";

                //Action Workflow
                try
                {
                    // The third argument is the session's appCode; the as-cast gives null when the
                    // entry is missing or not a string.
                    result = ServiceInterface.DoActionWorkflow(actionkey, model.TrxWfViewModel.sn, Session["appCode"] as string);
                }
                catch (Exception ex)
                {
                    // The exception is discarded and the user goes to the error page; nothing in
                    // the database has changed yet.
                    return RedirectToAction("InternalError", "Error");
                }

                // The workflow call has already run. The rows below are written only after it
                // reports "1", and an exception while writing them does not undo the workflow
                // step.
                if (result == "1") //jika workflow side tidak ada error
                {
                    // Disposed in the finally block, so the context is released on both success
                    // and exception.
                    DbEntities db = new DbEntities();
                    try
                    {
                        if (R)//jika di wf revise, maka set flag di trx_lic sebagai revise
                        {
                            // The license id from the form must exist, because the FirstOrDefault
                            // result is dereferenced at once.
                            var app = db.t_trx_license.Where(x => x.id_trx_license == model.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                            app.id_wf_status = feedback;
                            app.updated_by = User.Identity.Name;
                            app.updated_date = DateTime.Now;
                        }

                        //Save ke Document Remarks
                        int j = 0;
                        // Stored documents drive the loop. A posted entry with no stored
                        // counterpart is ignored. A stored document missing from the post gets
                        // is_satisfied null and no remark, since FirstOrDefault yields null for
                        // both.
                        var listTrxDocUploadRemark = TrxUploadedDocumentDAL.GetListTrxUploadedDocumentByLicenseId(model.TrxLicenseViewModel.id_trx_license);
                        foreach (var doc in listTrxDocUploadRemark)
                        {
                            // For example, a posted entry with id X, is_satisfied false and
                            // doc_remark "blurry" sets stored document X to false and adds one
                            // remark row "blurry".
                            bool? is_satisfied = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).Select(a => a.is_satisfied).FirstOrDefault();
                            string doc_remark = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).Select(a => a.doc_remark).FirstOrDefault();

                            // Changes are made on the entity loaded through this context so that
                            // SaveChanges writes them; the stored document must exist or the next
                            // assignment throws.
                            t_trx_uploaded_document trx_uploaded_document = db.t_trx_uploaded_document.Where(x => x.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).FirstOrDefault();
                            trx_uploaded_document.is_satisfied = is_satisfied;
                            trx_uploaded_document.updated_by = User.Identity.Name;
                            trx_uploaded_document.updated_date = DateTime.Now;

                            // A remark row is added for any non-null remark, an empty string
                            // included; remark rows carry only created stamps.
                            if (doc_remark != null)
                            {
                                db.t_trx_uploaded_document_remarks.Add(new t_trx_uploaded_document_remarks
                                {
                                    id_trx_uploaded_doc_remarks = Guid.NewGuid().ToString().ToUpper(),
                                    id_trx_uploaded_doc = doc.id_trx_uploaded_doc,
                                    doc_remark = doc_remark,
                                    is_active = true,
                                    created_by = User.Identity.Name,
                                    created_date = DateTime.Now,
                                });
                            }

                            j++;
                        }

                        //Save TrxLicenseNotes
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

                        //Save Database
                        try
                        {
                            // The revise email goes out only after the save succeeds, so a failed
                            // save sends nothing. If the email throws, the data is already stored
                            // and the exception propagates.
                            db.SaveChanges();
                            if (R)//jika di wf revise, maka set flag di trx_lic sebagai revise
                            {
                                SendEmailRevise(model);
                            }
                        } catch (Exception ex) { throw; }
                    }
                    finally
                    {
                        if (db != null) { db.Dispose(); }
                    }
                }
            }
            return RedirectToAction("Index", "Home");
        }

        /// <summary>
        /// Same Y and R buttons as ACT01, with the remark log shown; unlike ACT01 it sets neither
        /// activity_id nor sop_type in ViewBag.
        /// </summary>
        [CustomAuthorize]
        public ActionResult ApprovalAct02(string p_sn, string p_id_trx_license)
        {
            InitiateData(); //ViewBag Data
            ViewBag.Logs = true;
            ViewBag.UploadDocumentForm = true;
            ViewBag.RemarkLog = true;
            ViewBag.WFActions = WorkflowAction.GetWFActions(true, false, true);
            CTRPApprovalViewModel model = GetLicenseDetailBySnAndIdTrxLicense(p_sn, p_id_trx_license);
            model.wf_activity_name = "ACT02";
            return View("Approval", model);
        }

        /// <summary>
        /// Same sequence as ApprovalAct01's post. The workflow action runs first. On result "1" it
        /// applies REVISED for R, records each document's satisfaction and remark, adds a notes
        /// row, saves once, and sends the revise email for R.
        /// </summary>
        [CustomAuthorize]
        [HttpPost]
        [AcceptVerbsAttribute(HttpVerbs.Post)]
        [ValidateAntiForgeryToken]
        public ActionResult ApprovalAct02(CTRPApprovalViewModel model)
        {
            if (ModelState.IsValid)
            {
                // Cek Action
                bool Y = Request.Form["action_Y"] != null ? true : false;
                bool N = Request.Form["action_N"] != null ? true : false;
                bool R = Request.Form["action_R"] != null ? true : false;
                string actionkey = WorkflowAction.GetWFActions(Y, N, R).Select(a => a.kode).FirstOrDefault();
                string feedback = null;
                if (R)
                {
                    feedback = WorkflowStatus.REVISED;
                }
                string result = "0";

                //Action Workflow
                try
                {
                    result = ServiceInterface.DoActionWorkflow(actionkey, model.TrxWfViewModel.sn, Session["appCode"] as string);
                }
                catch (Exception ex)
                {
                    return RedirectToAction("InternalError", "Error");
                }

                // Any result other than "1" leaves the database untouched and still redirects
                // home.
                if (result == "1") //jika workflow side tidak ada error
                {
                    DbEntities db = new DbEntities();
                    try
                    {
                        if (R)//jika di wf revise, maka set flag di trx_lic sebagai revise
                        {
                            var app = db.t_trx_license.Where(x => x.id_trx_license == model.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                            app.id_wf_status = feedback;
                            app.updated_by = User.Identity.Name;
                            app.updated_date = DateTime.Now;
                        }

                        //Save ke Document Remarks
                        int j = 0;
                        // Same matching rule as ACT01: a stored document missing from the post
                        // gets is_satisfied null.
                        var listTrxDocUploadRemark = TrxUploadedDocumentDAL.GetListTrxUploadedDocumentByLicenseId(model.TrxLicenseViewModel.id_trx_license);
                        foreach (var doc in listTrxDocUploadRemark)
                        {
                            bool? is_satisfied = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).Select(a => a.is_satisfied).FirstOrDefault();
                            string doc_remark = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).Select(a => a.doc_remark).FirstOrDefault();

                            t_trx_uploaded_document trx_uploaded_document = db.t_trx_uploaded_document.Where(x => x.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).FirstOrDefault();
                            trx_uploaded_document.is_satisfied = is_satisfied;
                            trx_uploaded_document.updated_by = User.Identity.Name;
                            trx_uploaded_document.updated_date = DateTime.Now;

                            if (doc_remark != null)
                            {
                                db.t_trx_uploaded_document_remarks.Add(new t_trx_uploaded_document_remarks
                                {
                                    id_trx_uploaded_doc_remarks = Guid.NewGuid().ToString().ToUpper(),
                                    id_trx_uploaded_doc = doc.id_trx_uploaded_doc,
                                    doc_remark = doc_remark,
                                    is_active = true,
                                    created_by = User.Identity.Name,
                                    created_date = DateTime.Now,
                                });
                            }

                            j++;
                        }

                        //Save TrxLicenseNotes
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

                        //Save Database
                        try
                        {
                            db.SaveChanges();
                            if (R)//jika di wf revise, maka set flag di trx_lic sebagai revise
                            {
                                SendEmailRevise(model);
                            }
                        } catch (Exception ex) { throw; }
                    }
                    finally
                    {
                        if (db != null) { db.Dispose(); }
                    }
                }
            }
            return RedirectToAction("Index", "Home");
        }

        /// <summary>
        /// Offers Y and N with no revise button, and relabels the first action "Approved", which
        /// needs GetWFActions to return at least one entry. The upload status, note and remark-log
        /// flags are off.
        /// </summary>
        [CustomAuthorize]
        public ActionResult ApprovalAct03(string p_sn, string p_id_trx_license)
        {
            InitiateData(); //ViewBag Data
            ViewBag.Logs = true;
            ViewBag.UploadDocumentForm = true;
            ViewBag.documentUploadNote = false;
            ViewBag.RemarkLog = false;
            ViewBag.documentUploadStatus = false;
            var list = WorkflowAction.GetWFActions(true, true, false);
            list[0].name = "Approved";
            ViewBag.WFActions = list;
            CTRPApprovalViewModel model = GetLicenseDetailBySnAndIdTrxLicense(p_sn, p_id_trx_license);
            model.wf_activity_name = "ACT03";
            return View("Approval", model);
        }

        /// <summary>
        /// Y writes status PRINT and stamps lic_issued_date; N writes REJECTED. Unlike ACT01 and
        /// ACT02, the license row is always updated, so if neither Y nor N was posted, id_wf_status
        /// is written as null.
        /// </summary>
        [CustomAuthorize]
        [HttpPost]
        [AcceptVerbsAttribute(HttpVerbs.Post)]
        [ValidateAntiForgeryToken]
        public ActionResult ApprovalAct03(CTRPApprovalViewModel model)
        {
            if (ModelState.IsValid)
            {
                // Cek Action
                bool Y = Request.Form["action_Y"] != null ? true : false;
                bool N = Request.Form["action_N"] != null ? true : false;
                bool R = Request.Form["action_R"] != null ? true : false;
                string actionkey = WorkflowAction.GetWFActions(Y, N, R).Select(a => a.kode).FirstOrDefault();
                string feedback = null;
                if (Y)
                {
                    feedback = WorkflowStatus.PRINT;
                }
                else if (N)
                {
                    feedback = WorkflowStatus.REJECTED;
                }
                var result = "0";

                //Action Workflow
                try
                {
                    result = ServiceInterface.DoActionWorkflow(actionkey, model.TrxWfViewModel.sn, Session["appCode"] as string);
                }
                catch (Exception ex)
                {
                    return RedirectToAction("InternalError", "Error");
                }

                if (result == "1") //jika workflow side tidak ada error
                {
                    DbEntities db = new DbEntities();
                    try
                    {
                        var app = db.t_trx_license.Where(x => x.id_trx_license == model.TrxLicenseViewModel.id_trx_license).FirstOrDefault();

                        app.id_wf_status = feedback;
                        app.updated_by = User.Identity.Name;
                        app.updated_date = DateTime.Now;
                        if (Y)
                        {
                            // The issue date is the server's local time at approval, set only on
                            // Y.
                            app.lic_issued_date = DateTime.Now;
                        }

                        //Save ke Document Remarks
                        int j = 0;
                        // Document satisfaction and remarks are recorded as in the earlier steps;
                        // no email is sent at this step.
                        var listTrxDocUploadRemark = TrxUploadedDocumentDAL.GetListTrxUploadedDocumentByLicenseId(model.TrxLicenseViewModel.id_trx_license);
                        foreach (var doc in listTrxDocUploadRemark)
                        {
                            bool? is_satisfied = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).Select(a => a.is_satisfied).FirstOrDefault();
                            string doc_remark = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).Select(a => a.doc_remark).FirstOrDefault();
                            t_trx_uploaded_document trx_uploaded_document = db.t_trx_uploaded_document.Where(x => x.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).FirstOrDefault();
                            trx_uploaded_document.is_satisfied = is_satisfied;
                            trx_uploaded_document.updated_by = User.Identity.Name;
                            trx_uploaded_document.updated_date = DateTime.Now;

                            if (doc_remark != null)
                            {
                                db.t_trx_uploaded_document_remarks.Add(new t_trx_uploaded_document_remarks
                                {
                                    id_trx_uploaded_doc_remarks = Guid.NewGuid().ToString().ToUpper(),
                                    id_trx_uploaded_doc = doc.id_trx_uploaded_doc,
                                    doc_remark = doc_remark,
                                    is_active = true,
                                    created_by = User.Identity.Name,
                                    created_date = DateTime.Now,
                                });
                            }

                            j++;
                        }

                        //Save TrxLicenseNotes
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

                        //Save Database
                        try { db.SaveChanges(); } catch (Exception ex) { throw; }
                    }
                    finally
                    {
                        if (db != null) { db.Dispose(); }
                    }
                }
            }
            return RedirectToAction("Index", "Home");
        }

        //Action For Change to Scanned
        [CustomAuthorize]
        public ActionResult ApprovalAct04(string p_sn, string p_id_trx_license)
        {
            //ViewBag Data
            InitiateData();
            // Only the print button is offered, and the remark log is shown.
            ViewBag.Logs = true;
            ViewBag.RemarkLog = true;
            ViewBag.WFActions = WorkflowAction.GetButtonPrint();
            // The stored procedure runs on every GET before the details load, with the license id
            // and the flags true, false, so the loaded lists reflect its changes. Reopening the
            // page runs it again.
            DbEntities db = new DbEntities();
            try
            {
                db.sp_set_active_by_ishistory(p_id_trx_license, true, false);
            }
            finally
            {
                if (db != null) { db.Dispose(); }
            }
            CTRPApprovalViewModel model = GetLicenseDetailBySnAndIdTrxLicense(p_sn, p_id_trx_license);
            model.wf_activity_name = "ACT04";
            return View("Approval", model);
        }

        /// <summary>
        /// No button flags are read: the workflow always gets action "Y". When it returns "1", the
        /// license status becomes SCAN and a notes row is added.
        /// </summary>
        [CustomAuthorize]
        [HttpPost]
        [AcceptVerbsAttribute(HttpVerbs.Post)]
        [ValidateAntiForgeryToken]
        public ActionResult ApprovalAct04(CTRPApprovalViewModel model)
        {
            if (ModelState.IsValid)
            {
                // Cek Action
                var feedback = WorkflowStatus.SCAN;
                var result = "0";

                //Action Workflow
                try
                {
                    result = ServiceInterface.DoActionWorkflow("Y", model.TrxWfViewModel.sn, Session["appCode"] as string);
                }
                catch (Exception ex)
                {
                    return RedirectToAction("InternalError", "Error");
                }

                if (result == "1") //jika workflow side tidak ada error
                {
                    DbEntities db = new DbEntities();
                    try
                    {
                        //Update Workflow
                        var app = db.t_trx_license.Where(x => x.id_trx_license == model.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                        // SCAN replaces whatever status the license had before.
                        app.id_wf_status = feedback;
                        app.updated_by = User.Identity.Name;
                        app.updated_date = DateTime.Now;

                        //Save TrxLicenseNotes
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

                        //Save Database
                        try { db.SaveChanges(); } catch (Exception ex) { throw; }
                    }
                    finally
                    {
                        if (db != null) { db.Dispose(); }
                    }
                }
            }
            return RedirectToAction("Index", "Home");
        }

        //Action For Change to Finish
        [CustomAuthorize]
        public ActionResult ApprovalAct05(string p_sn, string p_id_trx_license)
        {
            // Shows the license scan upload and offers only the finish button.
            InitiateData(); //ViewBag Data
            ViewBag.Logs = true;
            ViewBag.UploadLicenseScan = true;
            ViewBag.WFActions = WorkflowAction.GetButtonFinish();
            CTRPApprovalViewModel model = GetLicenseDetailBySnAndIdTrxLicense(p_sn, p_id_trx_license);
            model.wf_activity_name = "ACT05";
            return View("Approval", model);
        }

        /// <summary>
        /// Moves the workflow with "Y". On result "1" it sets status FINISHED, adds a notes row,
        /// stores at most one uploaded license file, saves once and then sends the notification
        /// through SendEmail.
        /// </summary>
        [CustomAuthorize]
        [HttpPost]
        [AcceptVerbsAttribute(HttpVerbs.Post)]
        [ValidateAntiForgeryToken]
        public ActionResult ApprovalAct05(CTRPApprovalViewModel model)
        {
            if (ModelState.IsValid)
            {
                // Cek Action
                var feedback = WorkflowStatus.FINISHED;
                var result = "0";

                //Action Workflow
                try
                {
                    result = ServiceInterface.DoActionWorkflow("Y", model.TrxWfViewModel.sn, Session["appCode"] as string);
                }
                catch (Exception ex)
                {
                    return RedirectToAction("InternalError", "Error");
                }

                if (result == "1") //jika workflow side tidak ada error
                {
                    DbEntities db = new DbEntities();
                    try
                    {
                        //Update Workflow
                        var app = db.t_trx_license.Where(x => x.id_trx_license == model.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                        app.id_wf_status = feedback;
                        app.updated_by = User.Identity.Name;
                        app.updated_date = DateTime.Now;

                        //Save TrxLicenseNotes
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

                        //Save Uploaded Document
                        var file_name = "";
                        // Request.Files is enumerated by field name. The first non-null file is
                        // stored and the loop breaks, so any further files are ignored; with no
                        // files, no upload row is added.
                        byte[] file_data = null;
                        foreach (string doc in Request.Files)
                        {
                            HttpPostedFileBase file = Request.Files[doc];
                            if (file != null)
                            {
                                file_name = file.FileName;
                                using (var reader = new System.IO.BinaryReader(file.InputStream))
                                {
                                    // The name and bytes come from the upload, but the extension
                                    // and size stored with them come from
                                    // TrxLicenseUploadViewModel as posted.
                                    file_data = reader.ReadBytes(file.ContentLength);
                                }

                                //Save License_Upload
                                db.t_trx_license_upload.Add(new t_trx_license_upload
                                {
                                    id_trx_license_upload = Guid.NewGuid(),
                                    id_trx_license = model.TrxLicenseViewModel.id_trx_license,
                                    doc_file_name = file_name,
                                    doc_file_extension = model.TrxLicenseUploadViewModel.doc_file_extension,
                                    doc_file_data = file_data,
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

                        //Save Database
                        try
                        {
                            // SendEmail runs only after a successful save. If it throws, the data
                            // stays saved and the exception propagates.
                            db.SaveChanges();
                            SendEmail(model);
                        }
                        catch (Exception ex)
                        {
                            throw;
                        }
                    }
                    finally
                    {
                        if (db != null) { db.Dispose(); }
                    }
                }
            }
            return RedirectToAction("Index", "Home");
        }

        //Action For Change to Delivered
        [CustomAuthorize]
        public ActionResult ApprovalAct06(string p_sn, string p_id_trx_license)
        {
            // Offers only the delivered button, with CheckingRegNo turned on for the view.
            InitiateData(); //ViewBag Data
            ViewBag.Logs = true;
            ViewBag.WFActions = WorkflowAction.GetButtonDelivered();
            ViewBag.CheckingRegNo = true;
            CTRPApprovalViewModel model = GetLicenseDetailBySnAndIdTrxLicense(p_sn, p_id_trx_license);
            model.wf_activity_name = "ACT06";
            return View("Approval", model);
        }

        /// <summary>
        /// On result "1" it sets status DELIVERED and copies accepted_by and id_card_accepted from
        /// the posted TrxLicenseViewModel. These overwrite the stored values, and an empty form
        /// field binds to null and is written as null.
        /// </summary>
        [CustomAuthorize]
        [HttpPost]
        [AcceptVerbsAttribute(HttpVerbs.Post)]
        [ValidateAntiForgeryToken]
        public ActionResult ApprovalAct06(CTRPApprovalViewModel model)
        {
            if (ModelState.IsValid)
            {
                var feedback = WorkflowStatus.DELIVERED;
                var result = "0";

                // Action Workflow
                try
                {
                    result = ServiceInterface.DoActionWorkflow("Y", model.TrxWfViewModel.sn, Session["appCode"] as string);
                }
                catch (Exception ex)
                {
                    return RedirectToAction("InternalError", "Error");
                }

                if (result == "1") //aksi hak akses berhasil
                {
                    DbEntities db = new DbEntities();
                    try
                    {
                        //Update Workflow
                        var app = db.t_trx_license.Where(x => x.id_trx_license == model.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                        app.id_wf_status = feedback;
                        app.updated_by = User.Identity.Name;
                        app.updated_date = DateTime.Now;
                        // Both acceptance fields are taken straight from the form, not looked up.
                        app.accepted_by = model.TrxLicenseViewModel.accepted_by;
                        app.id_card_accepted = model.TrxLicenseViewModel.id_card_accepted;

                        //Save TrxLicenseNotes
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

                        //Save Database
                        try { db.SaveChanges(); } catch (Exception ex) { throw; }
                    }
                    finally
                    {
                        if (db != null) { db.Dispose(); }
                    }
                }
            }
            return RedirectToAction("Index", "Home");
        }

        #endregion

        #region RevisePage

        /// <summary>
        /// Renders the Revise view rather than Approval, with the same details and drop-downs. No
        /// activity name or button list is set.
        /// </summary>
        [CustomAuthorize]
        public ActionResult Revise(string p_sn, string p_id_trx_license)
        {
            InitiateData(); //ViewBag Data
            CTRPApprovalViewModel model = GetLicenseDetailBySnAndIdTrxLicense(p_sn, p_id_trx_license);
            return View(model);
        }

        /// <summary>
        /// Returns home at once on an invalid model. Otherwise it runs workflow action "Y" and, on
        /// result "1", sets the license back to INPROGRESS. It then overwrites the medical
        /// certificate, type ratings, PPC rows and documents marked not satisfied with the posted
        /// values, and adds a notes row, all in one save.
        /// </summary>
        [CustomAuthorize]
        [HttpPost]
        [AcceptVerbsAttribute(HttpVerbs.Post)]
        [ValidateAntiForgeryToken]
        public ActionResult Revise(CTRPApprovalViewModel model)
        {
            if (!ModelState.IsValid)
            {
                return RedirectToAction("Index", "Home");
            }

            var result = "0";
            try
            {
                // Passes User.Identity.Name as the third argument, where the approval posts pass
                // Session["appCode"].
                result = ServiceInterface.DoActionWorkflow("Y", model.TrxWfViewModel.sn, User.Identity.Name);
            }
            catch (Exception ex)
            {
                return RedirectToAction("InternalError", "Error");
            }

            if (result == "1") //aksi hak akses berhasil
            {
            if (ModelState.IsValid)
            {
                    DbEntities db = new DbEntities();
                    try
                    {
                        //Update Workflow
                        var savedTrxLicense = db.t_trx_license.Where(x => x.id_trx_license == model.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                        // INPROGRESS is written no matter which status the license held before.
                        savedTrxLicense.id_wf_status = WorkflowStatus.INPROGRESS;
                        savedTrxLicense.updated_by = User.Identity.Name;
                        savedTrxLicense.updated_date = DateTime.Now;

                        //Update Medical_Certificate
                        var savedMedicalCertificate = db.t_trx_lic_medical_certificate.Where(x => x.id_trx_lic_med_certi == model.TrxLicMedicalCertificateViewModel.id_trx_lic_med_certi).FirstOrDefault();
                        // The certificate is updated only if its posted id matches a stored row;
                        // otherwise it is skipped without error.
                        if (savedMedicalCertificate != null)
                        {
                            savedMedicalCertificate.med_certi_no = model.TrxLicMedicalCertificateViewModel.med_certi_no;
                            savedMedicalCertificate.from_date = model.TrxLicMedicalCertificateViewModel.from_date;
                            savedMedicalCertificate.until_date = model.TrxLicMedicalCertificateViewModel.until_date;
                            savedMedicalCertificate.updated_date = DateTime.Now;
                            savedMedicalCertificate.updated_by = User.Identity.Name;
                        }

                        //Update Aircraft_Type_Rating
                        foreach (var item in model.TrxLicAircraftTypeRatingViewModel)
                        {
                            // Edits existing rows only, never adds new ones. Each posted type
                            // rating must match a stored row by id_trx_type_rating, since the
                            // result is dereferenced. This list must also be non-null, unlike the
                            // PPC list, which is checked first.
                            var savedTypeRating = db.t_trx_lic_aircraft_type_rating.Where(x => x.id_trx_type_rating == item.id_trx_type_rating).FirstOrDefault();
                            savedTypeRating.id_type_rating = item.id_type_rating;
                            savedTypeRating.type_rating_name = item.type_rating_name;
                            savedTypeRating.issued_date = item.issued_date;
                            savedTypeRating.updated_by = User.Identity.Name;
                            savedTypeRating.updated_date = DateTime.Now;
                        }

                        //Save PPC
                        if (model.TrxLicPpcViewModel != null)
                        foreach (var item in model.TrxLicPpcViewModel)
                        {
                            // Same edit-only rule for PPC rows: each posted id_trx_lic_ppc must
                            // already exist.
                            var savedPpc = db.t_trx_lic_ppc.Where(x => x.id_trx_lic_ppc == item.id_trx_lic_ppc).FirstOrDefault();
                            savedPpc.id_ppc_type_rating = item.id_ppc_type_rating;
                            savedPpc.ppc_type_rating = item.ppc_type_rating;
                            savedPpc.id_air_sim_type = item.id_air_sim_type;
                            savedPpc.checked_date = item.checked_date;
                            savedPpc.expired_date = item.expired_date;
                            savedPpc.ppc_pic = item.ppc_pic;
                            savedPpc.updated_by = User.Identity.Name;
                            savedPpc.updated_date = DateTime.Now;
                        }

                        //Save For Uploaded Document
                        var i = 0;
                        // i tracks item's position, so entry i pairs with the file field
                        // "[i].File" as in Register. OldUploadedDocument is the first posted entry
                        // with the same id_doc_category as entry i, which is entry i itself when
                        // categories are distinct.
                        foreach (var item in model.MstDocUploadViewModel)
                        {
                            //Get from model
                            var OldUploadedDocument = model.MstDocUploadViewModel.Where(a => a.id_doc_category == model.MstDocUploadViewModel[i].id_doc_category).FirstOrDefault();

                            //Cek jika tidak satisfied dan tambah dokumen baru
                            if (OldUploadedDocument.is_satisfied == false && OldUploadedDocument.is_satisfied != null)
                            {

                                    // Only documents explicitly marked not satisfied (is_satisfied
                                    // false, not null or true) take a replacement file. For
                                    // example, an entry flagged false with a file in "[1].File"
                                    // replaces the stored file, while one flagged true keeps it.
                                    HttpPostedFileBase file = Request.Files["[" + i + "].File"];
                                    if (file != null)
                                    {
                                        model.MstDocUploadViewModel[i].doc_file_name = file.FileName;
                                        using (var reader = new System.IO.BinaryReader(file.InputStream))
                                        {
                                            model.MstDocUploadViewModel[i].doc_file_data = reader.ReadBytes(file.ContentLength);
                                        }
                                    }

                                    // The stored row is found by OldUploadedDocument's id and must
                                    // exist. Its updated stamps change even when no file was sent.
                                    var savedDocument = db.t_trx_uploaded_document.Where(x => x.id_trx_uploaded_doc == OldUploadedDocument.id_trx_uploaded_doc).FirstOrDefault();
                                    savedDocument.updated_by = User.Identity.Name;
                                    savedDocument.updated_date = DateTime.Now;
                                    // Content is replaced only for a non-empty file. The name and
                                    // bytes come from the upload; the extension and size come from
                                    // the posted model.
                                    if (file != null && file.ContentLength > 0)
                                    {
                                        savedDocument.doc_file_name = model.MstDocUploadViewModel[i].doc_file_name;
                                        savedDocument.doc_file_extension = model.MstDocUploadViewModel[i].doc_file_extension;
                                        savedDocument.doc_file_data = model.MstDocUploadViewModel[i].doc_file_data;
                                        savedDocument.doc_file_size = model.MstDocUploadViewModel[i].doc_file_size;
                                    }
                            }
                            i = i + 1;
                        }

                        //Save TrxLicenseNotes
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

                        //Save Database
                        try { db.SaveChanges(); } catch (Exception ex) { throw; }
                    }
                    finally
                    {
                        if (db != null) { db.Dispose(); }
                    }
                }
            }
            return RedirectToAction("Index", "Home");
        }


        #endregion

        #region Email

        /// <summary>
        /// Builds the finish notification from the posted model and hands it to
        /// MstEmailDAL.DeliveredEmailToUser. The user record is looked up by the license's
        /// created_by, so the posted model must carry it. SenderEmail and ImagePath must exist in
        /// appSettings: AppSettings.Get returns null for a missing key, and the ToString call then
        /// throws.
        /// </summary>
        private MstEmailViewModel SendEmail(CTRPApprovalViewModel model)
        {
            var Notification = new MstEmailViewModel();
            Notification.TrxLicense = model.TrxLicenseViewModel;
            Notification.Applicant = model.Applicant;
            Notification.MstUser = MstUserDAL.GetMstUserByUsername(model.TrxLicenseViewModel.created_by);
            Notification.CertificateName = MstLookupDAL.GetLookupAbbrByIdLookup(model.TrxLicenseViewModel.id_license_type);

            Notification.SenderEmail = System.Configuration.ConfigurationManager.AppSettings.Get("SenderEmail").ToString();
            Notification.ImagePath = System.Configuration.ConfigurationManager.AppSettings.Get("ImagePath").ToString();
            // An absolute link to Reports/GetPDFReport for this license, using the current
            // request's scheme, such as http or https.
            Notification.PdfPath = Url.Action("GetPDFReport", "Reports", new { id = model.TrxLicenseViewModel.id_trx_license }, Request.Url.Scheme);

            MstEmailDAL.DeliveredEmailToUser(Notification);
            return Notification;
        }

        /// <summary>
        /// Same as SendEmail, plus the document list from GetDocUploadForEmailRevaise and an
        /// absolute Account/Login link, delivered through RevisedEmailToUser. It is called after
        /// SaveChanges, so any database read it makes sees that request's saved changes.
        /// </summary>
        private MstEmailViewModel SendEmailRevise(CTRPApprovalViewModel model)
        {
            var Notification = new MstEmailViewModel();
            Notification.TrxLicense = model.TrxLicenseViewModel;
            Notification.Applicant = model.Applicant;
            Notification.MstDocUploadViewModel = TrxUploadedDocumentDAL.GetDocUploadForEmailRevaise(Notification.TrxLicense.id_trx_license);
            Notification.MstUser = MstUserDAL.GetMstUserByUsername(model.TrxLicenseViewModel.created_by);
            Notification.CertificateName = MstLookupDAL.GetLookupAbbrByIdLookup(model.TrxLicenseViewModel.id_license_type);

            Notification.SenderEmail = System.Configuration.ConfigurationManager.AppSettings.Get("SenderEmail").ToString();
            Notification.ImagePath = System.Configuration.ConfigurationManager.AppSettings.Get("ImagePath").ToString();
            Notification.PdfPath = Url.Action("GetPDFReport", "Reports", new { id = model.TrxLicenseViewModel.id_trx_license }, Request.Url.Scheme);
            // Only the revise email carries this login link.
            Notification.UrlPath = Url.Action("Login", "Account", null, Request.Url.Scheme);

            MstEmailDAL.RevisedEmailToUser(Notification);
            return Notification;
        }

        #endregion

    }
}
