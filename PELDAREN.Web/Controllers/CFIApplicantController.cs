/*
 * Runs the CFI license request from application to delivery: applicants register or renew,
 * officers move the request through approval activities ACT01 to ACT06, and applicants correct
 * documents that were sent back. Every GET screen after submission loads one shared approval model
 * through GetLicenseDetailBySnAndIdTrxLicense and sets ViewBag flags that decide which parts of
 * the shared Approval view appear. Each approval and revise POST first asks
 * ServiceInterface.DoActionWorkflow to act on the item's workflow serial number. Only when the
 * service answers "1" does it open a DbEntities context, update the license, add a note row and
 * save once. Revise, RenewalRevise and Renewal GETs also put their model in TempData for the next
 * request, and mail goes out after a successful save at ACT05 and after an ACT01 revise.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using PELDAREN.ViewModels;
using PELDAREN.Models;
using System.IO;
using PELDAREN.Services;
using PELDAREN.Helpers;
using PELDAREN.DAL;
using Newtonsoft.Json;
using System.Configuration;

namespace PELDAREN.Web.Controllers
{
    /// <summary>
    /// Every action carries CustomAuthorize, and every POST also requires an anti-forgery token. A
    /// POST that returns normally redirects either to Error/InternalError, when the workflow call
    /// throws, or to Home/Index. That includes the case where ModelState is invalid, so validation
    /// errors are never shown back on the form. Exceptions from SaveChanges are rethrown unchanged
    /// to MVC's error handling.
    /// </summary>
    public class CFIApplicantController : Controller
    {
        /// <summary>
        /// Read-only display of a request: the ACTV activity name set below, together with these
        /// flags, is what the Approval view receives. No workflow action list is placed in ViewBag
        /// here, unlike the ACT screens.
        /// </summary>
        [CustomAuthorize]
        public ActionResult Views(string p_sn, string p_id_trx_license)
        {
            ViewBag.documentUploadStatus = false;
            ViewBag.UploadDocumentForm = true;
            ViewBag.documentUploadNote = false;
            ViewBag.CreateNote = false;
            ViewBag.ViewAcceptName = true;

            // The dropdowns must be in ViewBag before the view renders. The detail loader called
            // next also writes ViewBag.License_no and ViewData["SKILL01"] as a side effect, so
            // both calls must run before View.
            InitiateData();

            // p_sn is the workflow serial number and p_id_trx_license the transaction key. The
            // loader needs both: the transaction id for license data and the serial number for the
            // workflow item.
            CFIApprovalViewModel lvm = GetLicenseDetailBySnAndIdTrxLicense(p_sn, p_id_trx_license);
            lvm.wf_activity_name = "ACTV"; // for view only

            return View("Approval", lvm);
        }

        /// <summary>
        /// Builds an empty registration form for an applicant and SOP type. No rows are written
        /// here: the transaction id is created only in the POST.
        /// </summary>
        [CustomAuthorize]
        public ActionResult Register(string id_applicant, string id_sop_type)
        {
            // pass parameter to model CFIRegisterFormViewModel
            CFIRegisterFormViewModel model = new CFIRegisterFormViewModel();
            // The hierarchy row for the SOP type supplies the category, license type and SOP id.
            // The required-document list is then keyed by that SOP id. Each document's position in
            // this list becomes the index the POST uses to find its file under the form name
            // "[index].File".
            MstHierarchyLicenseViewModel mstHierarchyLicenseViewModel = MstHierarchyLicenseDAL.GetDataBySopType(id_sop_type);
            model.id_applicant = id_applicant;
            model.id_license_category = mstHierarchyLicenseViewModel.id_license_category;
            model.id_license_type = mstHierarchyLicenseViewModel.id_license_type;
            model.id_sop_type = mstHierarchyLicenseViewModel.id_sop_type;
            model.MstDocUploadViewModel = MstLookupDAL.GetDocListByLookupId(mstHierarchyLicenseViewModel.id_sop_type);
            model.Applicant = MstApplicantDAL.GetApplicantById(id_applicant);

            // The size limit is the raw param_value string of MAX_FILE_UPLOAD_SIZE, handed to the
            // view as is. The Revise and Renewal screens read the same parameter.
            ViewBag.DocUploadFileSize = MstParameterDAL.GetDataById("MAX_FILE_UPLOAD_SIZE").param_value;

            // License Type Dropdown
            ViewBag.LicenseTypeDrop = new SelectList(MstLookupDAL.GetLicenseTypeList().Where(a => a.id_lookup == "LC04" || a.id_lookup == "LC06"), "id_lookup", "lookup_value");
            // Lists the applicant's earlier entries for the hierarchy's license type, so the form
            // can point at the license being built upon.
            ViewBag.LicenseNoDrop = new SelectList(MstLookupDAL.GetHisLicTypeByIdApplicanLicType(id_applicant, mstHierarchyLicenseViewModel.id_license_type), "id_lookup", "lookup_value");
            ViewBag.CategoryClass = new SelectList(MstLookupDAL.GetCategoryTypeList(), "id_lookup", "lookup_value");

            ViewBag.sop_type = id_sop_type;

            // Earliest allowed date for skill SKILL01 under this SOP type, read by the view
            // through ViewData. GetLicenseDetailBySnAndIdTrxLicense sets the same key from the
            // stored transaction's SOP type for the approval screens.
            ViewData["SKILL01"] = MstMappingSkillLessTimeDAL.GetMinDateBySopTypeAndSkill(id_sop_type, "SKILL01");

            return View(model);
        }

        /// <summary>
        /// Creates a new draft application from the posted form: one license row, one history row,
        /// one flight instructor row and one uploaded-document row per required document. All are
        /// saved together.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        [CustomAuthorize]
        public ActionResult Register(CFIRegisterFormViewModel model)
        {
            // When validation fails nothing is written and the user still lands on Home Index,
            // just as after a successful save.
            if (ModelState.IsValid)
            {
                using (DbEntities contextOriginal = new DbEntities())
                {
                    // One upper-case GUID string keys the license and links the history row, the
                    // instructor row and every uploaded document to it. The license starts as
                    // status NEW with is_draft true. The history row stores the posted
                    // CurrentLicenseNo as the old id. The instructor row starts with an empty
                    // cfi_number, which ACT01 fills, and is valid from now until two years from
                    // now.
                    string new_id_trx_license = Guid.NewGuid().ToString().ToUpper();
                    // Trx License Insert
                    contextOriginal.t_trx_license.Add(new t_trx_license
                    {
                        id_trx_license = new_id_trx_license,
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

                    // Trx License History Insert
                    contextOriginal.t_trx_license_his.Add(new t_trx_license_his
                    {
                        id_trx_license_his = Guid.NewGuid(),
                        id_trx_license = new_id_trx_license,
                        id_trx_license_old = model.CurrentLicenseNo,
                        is_active = true,
                        created_by = User.Identity.Name,
                        created_date = DateTime.Now,
                        updated_by = User.Identity.Name,
                        updated_date = DateTime.Now
                    });

                    // Trx License Flight Instructor Insert
                    contextOriginal.t_trx_lic_flight_instructor.Add(new t_trx_lic_flight_instructor
                    {
                        id_trx_lic_flight_instructor = Guid.NewGuid().ToString().ToUpper(),
                        id_trx_license = new_id_trx_license,
                        category_code = model.TrxLicFlightInstructorViewModel.category_code,
                        cfi_number = string.Empty,
                        valid_from_date = DateTime.Now,
                        valid_until_date = DateTime.Now.AddYears(2),
                        is_history = false,
                        is_active = true,
                        created_by = User.Identity.Name,
                        created_date = DateTime.Now,
                        updated_by = User.Identity.Name,
                        updated_date = DateTime.Now
                    });

                    // i follows the position in MstDocUploadViewModel so each row is paired with
                    // the file input at the same position. For example, the third document reads
                    // Request.Files["[2].File"]. The reader, file and entity variables are
                    // declared once and reassigned on each pass.
                    int i = 0;
                    HttpPostedFileBase FileData;
                    BinaryReader b;
                    t_trx_uploaded_document new_t_trx_uploaded_document;
                    foreach (MstDocUploadViewModel item in model.MstDocUploadViewModel)
                    {
                        FileData = Request.Files["[" + i + "]" + ".File"];
                        // A missing file does not skip the row: the document record is still
                        // inserted below, carrying whatever file name, extension and data were
                        // posted with the model for that position.
                        if (FileData != null)
                        {
                            model.MstDocUploadViewModel[i].doc_file_name = FileData.FileName;
                            using (b = new BinaryReader(FileData.InputStream))
                            {
                                // The extension is cut from the client file name with its dot and
                                // case kept. For example, "scan.PDF" gives ".PDF".
                                model.MstDocUploadViewModel[i].doc_file_extension = System.IO.Path.GetExtension(model.MstDocUploadViewModel[i].doc_file_name);
                                // ReadBytes takes ContentLength bytes from the upload stream, and
                                // disposing the reader closes that stream too. doc_file_size below
                                // still comes from the posted model, not from this length.
                                model.MstDocUploadViewModel[i].doc_file_data = b.ReadBytes(FileData.ContentLength);
                            }
                        }

                        // Trx Uploaded Document Insert
                        new_t_trx_uploaded_document = new t_trx_uploaded_document
                        {
                            id_trx_uploaded_doc = Guid.NewGuid().ToString().ToUpper(),
                            id_trx_license = new_id_trx_license,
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
                        // Only tracked by the context here. Nothing reaches the database until the
                        // single SaveChanges below.
                        contextOriginal.t_trx_uploaded_document.Add(new_t_trx_uploaded_document);

                        i++;
                    }

                    // Entity Framework writes all rows added above in one SaveChanges call, so
                    // they are committed together. The catch only rethrows, so a failure
                    // propagates as is.
                    try
                    {
                        contextOriginal.SaveChanges();
                    }
                    catch (Exception)
                    {
                        throw;
                    }
                }
            }

            // Reached after a successful save and also after invalid input; both paths look the
            // same to the user.
            return RedirectToAction("Index", "Home");
        }

        /// <summary>
        /// Builds the model shared by every approval, revise and view screen from the transaction
        /// id and workflow serial number. It loads, in order: the transaction, the old license type
        /// and number through the history table, then the applicant, instructor record, medical
        /// certificates, notes, workflow item and uploaded documents. The applicant lookup uses the
        /// transaction's id_applicant, so the transaction must load first. As side effects it sets
        /// ViewBag.License_no and ViewData["SKILL01"], which callers rely on without setting them.
        /// </summary>
        private CFIApprovalViewModel GetLicenseDetailBySnAndIdTrxLicense(string sn, string id_trx_license)
        {
            CFIApprovalViewModel model = new CFIApprovalViewModel();
            MstLicenseViewModel mstLicense = new MstLicenseViewModel();

            // get trx
            model.TrxLicenseViewModel = TrxLicenseDAL.GetTrxLicenseById(id_trx_license);

            //get license type for history
            TrxLicenseHisViewModel trxLicenseHistory = TrxLicenseHisDAL.GetDataByIdTrxLicense(id_trx_license);
            // The old license type and number are filled only when a history row exists for this
            // transaction. Without one, LicenseType and LicenseNoOld stay unset and the view gets
            // nulls.
            if (trxLicenseHistory != null)
            {
                // For SOP type WL34 the history chain is followed one step further. The history of
                // the old transaction is read, and its own old id names the master license.
                // Example: transaction B has history B→A and A has history A→L, so the master
                // license is looked up with L. For any other SOP type it would be looked up with
                // A.
                if (model.TrxLicenseViewModel.id_sop_type == "WL34")
                {
                    TrxLicenseHisViewModel getTrxLicenseHistory = TrxLicenseHisDAL.GetDataByIdTrxLicense(trxLicenseHistory.id_trx_license_old);
                    mstLicense = MstLicenseDAL.GetDataByLicenseId(getTrxLicenseHistory.id_trx_license_old);

                    model.LicenseType = MstLookupDAL.GetLookupValueByIdLookup(mstLicense.id_license_type);
                    model.LicenseNoOld = mstLicense.license_no;
                }
                else
                {
                    // Single hop: the id stored as id_trx_license_old on this transaction's
                    // history row is used directly as the master license id.
                    mstLicense = MstLicenseDAL.GetDataByLicenseId(trxLicenseHistory.id_trx_license_old);

                    // get old license type from StoreProcedure
                    model.LicenseType = MstLookupDAL.GetLookupValueByIdLookup(mstLicense.id_license_type);
                    model.LicenseNoOld = mstLicense.license_no;
                }
            }

            // get trx applicant
            model.Applicant = MstApplicantDAL.GetApplicantById(model.TrxLicenseViewModel.id_applicant);

            // get flight CFI
            model.TrxLicFlightInstructorViewModel = TrxLicFlightInstructorDAL.GetTrxLicFlightInstructorByLicenseId(id_trx_license);

            // get Fly Med Certificate list
            model.TrxLicMedicalCertificateViewModel = TrxLicMedicalCertificateDAL.GetListTrxLicMedicalCertificateByLicenseId(id_trx_license);

            // get Trx License Notes list
            model.TrxLicenseNotesViewModel = TrxLicenseNotesDAL.GetListTrxLicenseNotesByLicenseId(id_trx_license);

            // get Trx WF
            model.TrxWfViewModel = TrxWfDAL.GetTrxWfBySn(sn);

            // get Trx Uploaded Document
            model.MstDocUploadViewModel = TrxUploadedDocumentDAL.GetListTrxUploadedDocumentByLicenseIdWithJoin(id_trx_license);

            // Seeds the license scan upload section with this transaction's id and current license
            // number. The ACT05 POST later reads doc_file_extension and doc_file_size from this
            // sub-model when it stores the scan.
            model.TrxLicenseUploadViewModel = new TrxLicenseUploadViewModel()
            {
                id_trx_license = id_trx_license,
                license_no = model.TrxLicenseViewModel.license_no
            };

            // Also exposed through ViewBag so the view can show the number outside the model.
            ViewBag.License_no = model.TrxLicenseViewModel.license_no;

            // Keyed by the stored transaction's SOP type, mirroring what Register and Renewal set
            // from their query-string SOP type.
            ViewData["SKILL01"] = MstMappingSkillLessTimeDAL.GetMinDateBySopTypeAndSkill(model.TrxLicenseViewModel.id_sop_type, "SKILL01");

            return model;
        }

        /// <summary>
        /// Fills the two dropdowns that the view, approval and revise screens share. License types
        /// are limited to lookup ids LC04 and LC06, and the category list is loaded in full.
        /// Register and Renewal build the same lists inline.
        /// </summary>
        private void InitiateData()
        {
            // License Type Dropdown
            ViewBag.LicenseTypeDrop = new SelectList(MstLookupDAL.GetLicenseTypeList().Where(a => a.id_lookup == "LC04" || a.id_lookup == "LC06"), "id_lookup", "lookup_value");
            // CategoryClass Dropdown
            ViewBag.CategoryClass = new SelectList(MstLookupDAL.GetCategoryTypeList(), "id_lookup", "lookup_value");
        }

        /// <summary>
        /// First review screen. The workflow actions offered are approve and revise, without
        /// reject. It also generates a CFI number for the officer to confirm and loads the medical
        /// class dropdown for the transaction's SOP type.
        /// </summary>
        [CustomAuthorize]
        public ActionResult ApprovalAct01(string p_sn, string p_id_trx_license)
        {
            InitiateData();

            ViewBag.Logs = true;
            ViewBag.UploadDocumentForm = true;
            ViewBag.activity_id = "ACT01";
            ViewBag.WFActions = WorkflowAction.GetWFActions(true, false, true);

            CFIApprovalViewModel lvm = GetLicenseDetailBySnAndIdTrxLicense(p_sn, p_id_trx_license);

            // auto generated CFI number
            string licenseNumber = MstLicenseSequenceNumberDAL.GetGenerateLicenseNumber(p_id_trx_license);
            // The generated number lives only in the view model. It is stored only when the POST
            // sends it back, because itemCfi.cfi_number takes the posted value. Each visit to this
            // page calls the sequence DAL again.
            lvm.TrxLicFlightInstructorViewModel.cfi_number = licenseNumber;

            lvm.wf_activity_name = "ACT01";

            // get medical cert no
            ViewBag.MedicalClass = new SelectList(TrxLicMedicalCertificateDAL.GetListMedicalClassByIdSopType(lvm.TrxLicenseViewModel.id_sop_type), "med_certi_no", "med_certi_name");

            // All ACT screens render the same Approval view; wf_activity_name and the ViewBag
            // flags tell it which step is shown.
            return View("Approval", lvm);
        }

        /// <summary>
        /// Handles the ACT01 decision. It sends the chosen action to the workflow service. On
        /// success it stores the instructor number and validity, each document's satisfied flag and
        /// new remarks, and a note. On revise it also marks the license REVISED and mails the
        /// applicant.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        [CustomAuthorize]
        public ActionResult ApprovalAct01(CFIApprovalViewModel model)
        {
            if (ModelState.IsValid)
            {
                // The pressed submit button is known by which of action_Y, action_N or action_R
                // appears in the form. These flags select the workflow actions, and the kode of
                // the first one returned is sent to the service.
                bool approve = Request.Form["action_Y"] != null ? true : false;
                bool reject = Request.Form["action_N"] != null ? true : false;
                bool revise = Request.Form["action_R"] != null ? true : false;
                string action_kode = WorkflowAction.GetWFActions(approve, reject, revise).Select(a => a.kode).FirstOrDefault();

                //Set document status
                string wf_id_status = null;
                // Only a revise changes the license status here. An approval leaves id_wf_status
                // as it was and just advances the workflow.
                if (revise)
                {
                    wf_id_status = WorkflowStatus.REVISED;
                }

                // Send workflow
                string wf_success = "0";
                // The service is called before any database work, with the serial number and the
                // appCode held in Session. If it throws, the user goes to Error/InternalError with
                // nothing saved. Any answer other than "1" skips every write and returns to Home.
                try { wf_success = ServiceInterface.DoActionWorkflow(action_kode, model.TrxWfViewModel.sn, Session["appCode"] as string); }
                catch (Exception) { return RedirectToAction("InternalError", "Error"); }

                if (wf_success == "1")
                {
                    using (DbEntities contextOriginal = new DbEntities())
                    {
                        // Update Trx license
                        if (revise == true)
                        {
                            // Loaded and changed through the same context, so the update is saved
                            // by the SaveChanges below together with the other changes.
                            t_trx_license item = contextOriginal.t_trx_license.Where(x => x.id_trx_license == model.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                            item.id_wf_status = wf_id_status;
                            item.updated_by = User.Identity.Name;
                            item.updated_date = DateTime.Now;
                        }

                        // Update t_trx_lic_flight_instructor
                        t_trx_lic_flight_instructor itemCfi = contextOriginal.t_trx_lic_flight_instructor.Where(x => x.id_trx_lic_flight_instructor == model.TrxLicFlightInstructorViewModel.id_trx_lic_flight_instructor).FirstOrDefault();
                        // The instructor record is found by the posted instructor id. Its number
                        // and validity dates are replaced by the posted values, which is how the
                        // number generated in the GET is stored.
                        itemCfi.cfi_number = model.TrxLicFlightInstructorViewModel.cfi_number;
                        itemCfi.valid_from_date = model.TrxLicFlightInstructorViewModel.valid_from_date;
                        itemCfi.valid_until_date = model.TrxLicFlightInstructorViewModel.valid_until_date;
                        itemCfi.updated_date = DateTime.Now;
                        itemCfi.updated_by = User.Identity.Name;
                        
                        // Update Document Upload status
                        int i = 0;
                        // The loop list comes from the database, not the form, so each stored
                        // document of this license is visited once. The posted list is searched by
                        // document id for a satisfied flag and a remark. A stored document with no
                        // posted match gets is_satisfied set to null and no remark.
                        List<TrxUploadedDocumentViewModel> doc = TrxUploadedDocumentDAL.GetListTrxUploadedDocumentByLicenseId(model.TrxLicenseViewModel.id_trx_license);
                        foreach (var item in doc)
                        {
                            bool? is_satisfied = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == item.id_trx_uploaded_doc).Select(a => a.is_satisfied).FirstOrDefault();
                            string doc_remark = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == item.id_trx_uploaded_doc).Select(a => a.doc_remark).FirstOrDefault();

                            // The same document is read again inside this context so the change is
                            // tracked; the DAL list above only supplies the ids.
                            t_trx_uploaded_document item_doc_uploaded = contextOriginal.t_trx_uploaded_document.Where(x => x.id_trx_uploaded_doc == item.id_trx_uploaded_doc).FirstOrDefault();
                            item_doc_uploaded.is_satisfied = is_satisfied;
                            item_doc_uploaded.updated_by = User.Identity.Name;
                            item_doc_uploaded.updated_date = DateTime.Now;

                            // insert to Uploaded Doc Remarks
                            if (doc_remark != null)
                            {
                                // A non-null remark is appended as a new row rather than
                                // overwriting an earlier one, so remarks pile up across review
                                // rounds for the same document.
                                contextOriginal.t_trx_uploaded_document_remarks.Add(new t_trx_uploaded_document_remarks
                                {
                                    id_trx_uploaded_doc_remarks = Guid.NewGuid().ToString().ToUpper(),
                                    id_trx_uploaded_doc = item.id_trx_uploaded_doc,
                                    doc_remark = doc_remark,
                                    is_active = true,
                                    created_by = User.Identity.Name,
                                    created_date = DateTime.Now
                                });
                            }

                            i++;
                        }

                        // Insert new license notes
                        contextOriginal.t_trx_license_notes.Add(new t_trx_license_notes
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

                        // The status, instructor, document and note changes are saved together.
                        // The revise mail is sent only after the save returns, so a failed save
                        // sends no mail. If mailing throws, the rows are already stored.
                        try
                        {
                            contextOriginal.SaveChanges();

                            if (revise == true)
                            {
                                // Builds and sends the revise notice, including the document list
                                // and a login link.
                                SendEmailRevise(model);
                            }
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

        /// <summary>
        /// Second review screen. It offers approve and revise, like ACT01, and also turns on the
        /// remark log. It does not generate a CFI number or load the medical class list.
        /// </summary>
        [CustomAuthorize]
        public ActionResult ApprovalAct02(string p_sn, string p_id_trx_license)
        {
            InitiateData();

            ViewBag.Logs = true;
            ViewBag.UploadDocumentForm = true;
            ViewBag.RemarkLog = true;
            ViewBag.WFActions = WorkflowAction.GetWFActions(true, false, true);

            CFIApprovalViewModel lvm = GetLicenseDetailBySnAndIdTrxLicense(p_sn, p_id_trx_license);
            lvm.wf_activity_name = "ACT02";

            return View("Approval", lvm);
        }

        /// <summary>
        /// Follows the ACT01 POST step for step: button flags pick the action, a revise marks the
        /// license REVISED, document flags and remarks are updated, and a note is added. It differs
        /// in that the instructor record is not touched and no mail is sent.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        [CustomAuthorize]
        public ActionResult ApprovalAct02(CFIApprovalViewModel model)
        {
            if (ModelState.IsValid)
            {
                bool approve = Request.Form["action_Y"] != null ? true : false;
                bool reject = Request.Form["action_N"] != null ? true : false;
                bool revise = Request.Form["action_R"] != null ? true : false;
                string action_kode = WorkflowAction.GetWFActions(approve, reject, revise).Select(a => a.kode).FirstOrDefault();

                //Set document status
                string wf_id_status = null;
                if (revise)
                {
                    wf_id_status = WorkflowStatus.REVISED;
                }

                // Send workflow
                string wf_success = "0";
                // Same service call as ACT01. A thrown error leaves the database unchanged, and a
                // result other than "1" skips all writes.
                try { wf_success = ServiceInterface.DoActionWorkflow(action_kode, model.TrxWfViewModel.sn, Session["appCode"] as string); }
                catch (Exception) { return RedirectToAction("InternalError", "Error"); }

                if (wf_success == "1")
                {
                    using (DbEntities contextOriginal = new DbEntities())
                    {
                        // Update Trx license
                        if (revise == true)
                        {
                            t_trx_license item = contextOriginal.t_trx_license.Where(x => x.id_trx_license == model.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                            item.id_wf_status = wf_id_status;
                            item.updated_by = User.Identity.Name;
                            item.updated_date = DateTime.Now;
                        }
                        
                        // Update Document Upload status
                        int i = 0;
                        // The same database-driven matching as in ACT01 applies: stored documents
                        // without a posted match end with is_satisfied null.
                        List<TrxUploadedDocumentViewModel> doc = TrxUploadedDocumentDAL.GetListTrxUploadedDocumentByLicenseId(model.TrxLicenseViewModel.id_trx_license);
                        foreach (var item in doc)
                        {
                            bool? is_satisfied = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == item.id_trx_uploaded_doc).Select(a => a.is_satisfied).FirstOrDefault();
                            string doc_remark = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == item.id_trx_uploaded_doc).Select(a => a.doc_remark).FirstOrDefault();

                            t_trx_uploaded_document item_doc_uploaded = contextOriginal.t_trx_uploaded_document.Where(x => x.id_trx_uploaded_doc == item.id_trx_uploaded_doc).FirstOrDefault();
                            item_doc_uploaded.is_satisfied = is_satisfied;
                            item_doc_uploaded.updated_by = User.Identity.Name;
                            item_doc_uploaded.updated_date = DateTime.Now;

                            // insert to Uploaded Doc Remarks
                            if (doc_remark != null)
                            {
                                contextOriginal.t_trx_uploaded_document_remarks.Add(new t_trx_uploaded_document_remarks
                                {
                                    id_trx_uploaded_doc_remarks = Guid.NewGuid().ToString().ToUpper(),
                                    id_trx_uploaded_doc = item.id_trx_uploaded_doc,
                                    doc_remark = doc_remark,
                                    is_active = true,
                                    created_by = User.Identity.Name,
                                    created_date = DateTime.Now
                                });
                            }

                            i++;
                        }

                        // Insert new license notes
                        contextOriginal.t_trx_license_notes.Add(new t_trx_license_notes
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
                            // One save for the status, document, remark and note changes of this
                            // step.
                            contextOriginal.SaveChanges();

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

        /// <summary>
        /// Final decision screen. It hides the upload status and note columns and the remark log,
        /// and offers approve and reject without revise.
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

            List<WorkflowAction> ls = WorkflowAction.GetWFActions(true, true, false);
            // The first entry returned for approve and reject is relabelled "Approved" before it
            // reaches the view. Indexing [0] expects GetWFActions to return at least one entry.
            ls[0].name = "Approved";
            ViewBag.WFActions = ls;

            CFIApprovalViewModel model = GetLicenseDetailBySnAndIdTrxLicense(p_sn, p_id_trx_license);
            model.wf_activity_name = "ACT03";

            return View("Approval", model);
        }

        /// <summary>
        /// Handles the ACT03 decision. An approval moves the license to PRINT and stamps the issue
        /// date. A rejection moves it to REJECTED. Document flags, remarks and a note are stored as
        /// in the earlier steps.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        [CustomAuthorize]
        public ActionResult ApprovalAct03(CFIApprovalViewModel model)
        {
            if (ModelState.IsValid)
            {
                bool approve = Request.Form["action_Y"] != null ? true : false;
                bool reject = Request.Form["action_N"] != null ? true : false;
                bool revise = Request.Form["action_R"] != null ? true : false;
                string action_kode = WorkflowAction.GetWFActions(approve, reject, revise).Select(a => a.kode).FirstOrDefault();

                //Set document status
                string wf_id_status = null;
                // With neither action_Y nor action_N in the form, wf_id_status stays null, and
                // that null is what gets written to the license below.
                if (approve)
                {
                    wf_id_status = WorkflowStatus.PRINT;
                }
                else if (reject)
                {
                    wf_id_status = WorkflowStatus.REJECTED;
                }

                // Send workflow
                string wf_success = "0";
                try { wf_success = ServiceInterface.DoActionWorkflow(action_kode, model.TrxWfViewModel.sn, Session["appCode"] as string); }
                catch (Exception) { return RedirectToAction("InternalError", "Error"); }

                if (wf_success == "1")
                {
                    using (DbEntities contextOriginal = new DbEntities())
                    {
                        // Update Trx license
                        t_trx_license item = contextOriginal.t_trx_license.Where(x => x.id_trx_license == model.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                        // Unlike ACT01 and ACT02, the license row is updated on every successful
                        // call here, whatever was chosen.
                        item.id_wf_status = wf_id_status;
                        item.updated_by = User.Identity.Name;
                        item.updated_date = DateTime.Now;
                        if (approve)
                        {
                            // The issue date is the server time of this approval request.
                            item.lic_issued_date = DateTime.Now;
                        }

                        // Update Document Upload status
                        int i = 0;
                        // Stored documents are matched by id against the posted list, so one
                        // without a posted entry ends with is_satisfied null.
                        List<TrxUploadedDocumentViewModel> doc = TrxUploadedDocumentDAL.GetListTrxUploadedDocumentByLicenseId(model.TrxLicenseViewModel.id_trx_license);

                        foreach (var item_doc in doc)
                        {
                            bool? is_satisfied = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == item_doc.id_trx_uploaded_doc).Select(a => a.is_satisfied).FirstOrDefault();
                            string doc_remark = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == item_doc.id_trx_uploaded_doc).Select(a => a.doc_remark).FirstOrDefault();

                            t_trx_uploaded_document item_doc_uploaded = contextOriginal.t_trx_uploaded_document.Where(x => x.id_trx_uploaded_doc == item_doc.id_trx_uploaded_doc).FirstOrDefault();
                            item_doc_uploaded.is_satisfied = is_satisfied;
                            item_doc_uploaded.updated_by = User.Identity.Name;
                            item_doc_uploaded.updated_date = DateTime.Now;

                            if (doc_remark != null)
                            {
                                contextOriginal.t_trx_uploaded_document_remarks.Add(new t_trx_uploaded_document_remarks
                                {
                                    id_trx_uploaded_doc_remarks = Guid.NewGuid().ToString().ToUpper(),
                                    id_trx_uploaded_doc = item_doc.id_trx_uploaded_doc,
                                    doc_remark = doc_remark,
                                    is_active = true,
                                    created_by = User.Identity.Name,
                                    created_date = DateTime.Now
                                });
                            }

                            i++;
                        }

                        // Insert new license notes
                        contextOriginal.t_trx_license_notes.Add(new t_trx_license_notes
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
                            // Status, issue date, document flags, remarks and the note are saved
                            // together.
                            contextOriginal.SaveChanges();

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

        /// <summary>
        /// Print step. Only the print button is offered, and the license generation section is
        /// turned on.
        /// </summary>
        [CustomAuthorize]
        public ActionResult ApprovalAct04(string p_sn, string p_id_trx_license)
        {
            InitiateData();

            ViewBag.Logs = true;
            ViewBag.RemarkLog = true;
            ViewBag.GenerateLicense = true;
            ViewBag.WFActions = WorkflowAction.GetButtonPrint();

            // ini untuk tidak bisa duplikat nomor istimewa nya
            using (DbEntities model = new DbEntities())
            {
                // Runs stored procedure sp_set_active_by_ishistory for this transaction with
                // arguments true and false, in a short-lived context. It runs before the details
                // are loaded, on every visit to this page, and its effect is defined in the
                // database procedure.
                model.sp_set_active_by_ishistory(p_id_trx_license, true, false);
            }

            CFIApprovalViewModel lvm = GetLicenseDetailBySnAndIdTrxLicense(p_sn, p_id_trx_license);
            lvm.wf_activity_name = "ACT04";

            return View("Approval", lvm);
        }

        /// <summary>
        /// Confirms printing. It sends "Y" to the workflow service, sets the license to SCAN and
        /// adds a note; no button flags are read.
        /// </summary>
        [CustomAuthorize]
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult ApprovalAct04(CFIApprovalViewModel model)
        {
            if (ModelState.IsValid)
            {
                string wf_id_status;
                // A fixed outcome for this step: status SCAN whenever the model is valid.
                wf_id_status = wf_id_status = WorkflowStatus.SCAN;

                // Send workflow
                string wf_success = "0";
                // The action code is hard-coded to "Y", because the print screen offers only one
                // button.
                try { wf_success = ServiceInterface.DoActionWorkflow("Y", model.TrxWfViewModel.sn, Session["appCode"] as string); }
                catch (Exception) { return RedirectToAction("InternalError", "Error"); }

                if (wf_success == "1")
                {
                    using (DbEntities contextOriginal = new DbEntities())
                    {
                        // Update Trx license
                        var item = contextOriginal.t_trx_license.Where(x => x.id_trx_license == model.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                        // The license is expected to exist; the status is set only after the
                        // workflow service reports "1".
                        item.id_wf_status = wf_id_status;
                        item.updated_by = User.Identity.Name;
                        item.updated_date = DateTime.Now;

                        // Insert new license notes
                        contextOriginal.t_trx_license_notes.Add(new t_trx_license_notes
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
                            contextOriginal.SaveChanges();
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

        /// <summary>
        /// Scan upload step. The license scan upload section and the finish button are shown.
        /// </summary>
        [CustomAuthorize]
        public ActionResult ApprovalAct05(string p_sn, string p_id_trx_license)
        {
            InitiateData();

            ViewBag.Logs = true;
            ViewBag.UploadLicenseScan = true;

            ViewBag.WFActions = WorkflowAction.GetButtonFinish();

            CFIApprovalViewModel lvm = GetLicenseDetailBySnAndIdTrxLicense(p_sn, p_id_trx_license);
            lvm.wf_activity_name = "ACT05";

            return View("Approval", lvm);
        }

        /// <summary>
        /// Finishes the request. It sends "Y" to the workflow service, sets the license to
        /// FINISHED, adds a note, stores the uploaded license scan, and after the save mails the
        /// applicant.
        /// </summary>
        [CustomAuthorize]
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult ApprovalAct05(CFIApprovalViewModel model)
        {
            if (ModelState.IsValid)
            {
                string wf_id_status;
                // A fixed outcome for this step: status FINISHED whenever the model is valid.
                wf_id_status = wf_id_status = WorkflowStatus.FINISHED;

                // Send workflow
                string wf_success = "0";
                try { wf_success = ServiceInterface.DoActionWorkflow("Y", model.TrxWfViewModel.sn, Session["appCode"] as string); } // for other role
                catch (Exception) { return RedirectToAction("InternalError", "Error"); }

                if (wf_success == "1")
                {
                    using (DbEntities contextOriginal = new DbEntities())
                    {
                        // Update Trx license
                        var item = contextOriginal.t_trx_license.Where(x => x.id_trx_license == model.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                        item.id_wf_status = wf_id_status;
                        item.updated_by = User.Identity.Name;
                        item.updated_date = DateTime.Now;

                        // Insert new license notes
                        contextOriginal.t_trx_license_notes.Add(new t_trx_license_notes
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

                        // Upload Licence Scan
                        var UploadLicenseScan = "";
                        // Holds the bytes of the one scan stored below; it stays null if no file
                        // came in.
                        byte[] doc_file_data = null;

                        // Request.Files is walked by field name. The first non-null file is read
                        // and stored as a t_trx_license_upload row, and then the loop stops, so
                        // any later files in the request are not stored. The stored extension and
                        // size come from the posted TrxLicenseUploadViewModel, not from the file
                        // itself.
                        foreach (string file in Request.Files)
                        {
                            var FileData = Request.Files[file];

                            if (FileData != null)
                            {
                                UploadLicenseScan = FileData.FileName;
                                using (BinaryReader b = new BinaryReader(FileData.InputStream))
                                {
                                    doc_file_data = b.ReadBytes(FileData.ContentLength);
                                }
                                contextOriginal.t_trx_license_upload.Add(new t_trx_license_upload
                                {
                                    id_trx_license_upload = Guid.NewGuid(),
                                    id_trx_license = model.TrxLicenseViewModel.id_trx_license,
                                    doc_file_name = UploadLicenseScan,
                                    doc_file_extension = model.TrxLicenseUploadViewModel.doc_file_extension,
                                    doc_file_data = doc_file_data,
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
                            // The status, note and scan are saved together. The completion mail
                            // below runs only after this save returns; if mailing throws, the
                            // saved rows stay and the exception propagates.
                            contextOriginal.SaveChanges();
                            
                            // SEND EMAIL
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

        /// <summary>
        /// Delivery step. The delivered button and the registration number check are shown.
        /// </summary>
        [CustomAuthorize]
        public ActionResult ApprovalAct06(string p_sn, string p_id_trx_license)
        {
            InitiateData();

            ViewBag.Logs = true;
            ViewBag.WFActions = WorkflowAction.GetButtonDelivered();
            ViewBag.CheckingRegNo = true;

            CFIApprovalViewModel lvm = GetLicenseDetailBySnAndIdTrxLicense(p_sn, p_id_trx_license);
            lvm.wf_activity_name = "ACT06";

            return View("Approval", lvm);
        }

        /// <summary>
        /// Records delivery. It sends "Y" to the workflow service, sets the license to DELIVERED,
        /// stores who received it, and adds a note.
        /// </summary>
        [CustomAuthorize]
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult ApprovalAct06(CFIApprovalViewModel model)
        {
            if (ModelState.IsValid)
            {
                string wf_id_status;
                // A fixed outcome for this step: status DELIVERED whenever the model is valid.
                wf_id_status = wf_id_status = WorkflowStatus.DELIVERED;

                // Send workflow
                string wf_success = "0";
                try { wf_success = ServiceInterface.DoActionWorkflow("Y", model.TrxWfViewModel.sn, Session["appCode"] as string); }
                catch (Exception) { return RedirectToAction("InternalError", "Error"); }

                if (wf_success == "1")
                {
                    using (DbEntities contextOriginal = new DbEntities())
                    {
                        // Update Trx license
                        var item = contextOriginal.t_trx_license.Where(x => x.id_trx_license == model.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                        item.id_wf_status = wf_id_status;
                        item.updated_by = User.Identity.Name;
                        item.updated_date = DateTime.Now;
                        // Who collected the license and their identity card number are taken from
                        // the posted transaction model and stored on the license row.
                        item.accepted_by = model.TrxLicenseViewModel.accepted_by;
                        item.id_card_accepted = model.TrxLicenseViewModel.id_card_accepted;

                        // Insert new license notes
                        contextOriginal.t_trx_license_notes.Add(new t_trx_license_notes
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
                            contextOriginal.SaveChanges();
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

        /// <summary>
        /// Applicant screen for correcting a request. It loads the shared detail model under
        /// activity name ACTR and passes the file size limit. The model is also placed in
        /// TempData["revise_data"], which holds it only until it is read in a later request.
        /// </summary>
        [CustomAuthorize]
        public ActionResult Revise(string p_sn, string p_id_trx_license)
        {
            InitiateData();

            CFIApprovalViewModel lvm = GetLicenseDetailBySnAndIdTrxLicense(p_sn, p_id_trx_license);
            lvm.wf_activity_name = "ACTR"; // for view only

            ViewBag.DocUploadFileSize = MstParameterDAL.GetDataById("MAX_FILE_UPLOAD_SIZE").param_value;

            TempData["revise_data"] = lvm;

            return View("Revise", lvm);
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        [CustomAuthorize]
        public ActionResult Revise(CFIApprovalViewModel model)
        {
            // An invalid post returns to Home before the workflow service is called, so neither
            // the workflow nor the database changes.
            if (!ModelState.IsValid)
            {
                return RedirectToAction("Index", "Home");
            }

            CFIApprovalViewModel oldModel = new CFIApprovalViewModel();
            // Reading TempData here uses up the entry that the GET stored.
            oldModel = TempData["revise_data"] as CFIApprovalViewModel;

            string wf_id_status = WorkflowStatus.INPROGRESS;

            // Send workflow
            string wf_success = "0";
            // Unlike the approval steps, this call passes the user name rather than the Session
            // appCode as its third argument, and it always sends "Y".
            try { wf_success = ServiceInterface.DoActionWorkflow("Y", model.TrxWfViewModel.sn, User.Identity.Name); } // for other role
            catch (Exception) { return RedirectToAction("InternalError", "Error"); }

            if (wf_success == "1")
            {
                // insert license
                if (ModelState.IsValid)
                {
                    using (DbEntities contextOriginal = new DbEntities())
                    {
                        // update trx license
                        var item = contextOriginal.t_trx_license.Where(x => x.id_trx_license == model.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                        // The license goes back to INPROGRESS; this is the same value held in
                        // wf_id_status above.
                        item.id_wf_status = WorkflowStatus.INPROGRESS;
                        item.updated_by = User.Identity.Name;
                        item.updated_date = DateTime.Now;

                        // update last date
                        foreach (TrxLicMedicalCertificateViewModel medical in model.TrxLicMedicalCertificateViewModel)
                        {
                            // Each posted medical certificate is matched by its id and overwritten
                            // with the posted number and dates, so every posted certificate must
                            // carry the id of a stored row.
                            var new_medical = contextOriginal.t_trx_lic_medical_certificate.Where(x => x.id_trx_lic_med_certi == medical.id_trx_lic_med_certi).FirstOrDefault();
                            new_medical.med_certi_no = medical.med_certi_no;
                            new_medical.from_date = medical.from_date;
                            new_medical.until_date = medical.until_date;
                            new_medical.updated_date = DateTime.Now;
                            new_medical.updated_by = User.Identity.Name;
                        }


                        // update Upload document
                        int i = 0;
                        foreach (MstDocUploadViewModel item_user_doc in model.MstDocUploadViewModel)
                        {
                            // For position i, the first posted document with the same
                            // id_doc_category is taken. Its stored id and satisfied flag decide
                            // what happens, while the file is still read from "[i].File". When two
                            // entries share a category, the first entry's id is used for both
                            // positions.
                            MstDocUploadViewModel OldUploadedDocument = model.MstDocUploadViewModel.Where(a => a.id_doc_category == model.MstDocUploadViewModel[i].id_doc_category).FirstOrDefault();

                            // Only documents marked as not satisfied (false, not null and not
                            // true) are updated. Example: posted flags [true, false, null] touch
                            // only position 1, whose file is read from "[1].File".
                            if (OldUploadedDocument.is_satisfied == false && OldUploadedDocument.is_satisfied != null)
                            {
                                // Update Upload Doc File
                                HttpPostedFileBase FileData = Request.Files["[" + i + "]" + ".File"];
                                if (FileData != null)
                                {
                                    model.MstDocUploadViewModel[i].doc_file_name = FileData.FileName;
                                    using (BinaryReader b = new BinaryReader(FileData.InputStream))
                                    {
                                        model.MstDocUploadViewModel[i].doc_file_data = b.ReadBytes(FileData.ContentLength);
                                    }
                                }

                                var new_item = contextOriginal.t_trx_uploaded_document.Where(x => x.id_trx_uploaded_doc == OldUploadedDocument.id_trx_uploaded_doc).FirstOrDefault();
                                new_item.updated_by = User.Identity.Name;
                                new_item.updated_date = DateTime.Now;
                                // The file fields are replaced only when a non-empty file came in;
                                // otherwise just the audit fields change. The extension and size
                                // written come from the posted model, because this loop does not
                                // derive them from the file.
                                if (FileData != null && FileData.ContentLength > 0)
                                {
                                    new_item.doc_file_name = model.MstDocUploadViewModel[i].doc_file_name;
                                    new_item.doc_file_extension = model.MstDocUploadViewModel[i].doc_file_extension;
                                    new_item.doc_file_data = model.MstDocUploadViewModel[i].doc_file_data;
                                    new_item.doc_file_size = model.MstDocUploadViewModel[i].doc_file_size; // Fase 2
                                }
                            }

                            i++;
                        }

                        // insert new license notes
                        contextOriginal.t_trx_license_notes.Add(new t_trx_license_notes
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
                            // The status, certificate, document and note changes are saved in one
                            // call.
                            contextOriginal.SaveChanges();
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

        /// <summary>
        /// Builds the completion mail sent after ACT05. The recipient is looked up from the user
        /// who created the transaction (created_by), and the certificate name is the lookup
        /// abbreviation of the license type. The sender address and image path come from
        /// appSettings, where a missing key makes ToString throw. The PDF link is an absolute URL
        /// built with the current request's scheme.
        /// </summary>
        private MstEmailViewModel SendEmail(CFIApprovalViewModel model)
        {
            MstEmailViewModel m = new MstEmailViewModel();
            m.TrxLicense = model.TrxLicenseViewModel;
            m.Applicant = model.Applicant;
            m.MstUser = MstUserDAL.GetMstUserByUsername(model.TrxLicenseViewModel.created_by);
            m.CertificateName = MstLookupDAL.GetLookupAbbrByIdLookup(model.TrxLicenseViewModel.id_license_type);
            m.SenderEmail = ConfigurationManager.AppSettings["SenderEmail"].ToString();
            m.ImagePath = ConfigurationManager.AppSettings["ImagePath"].ToString();
            m.PdfPath = Url.Action("GetPDFReport", "Reports", new { Id = model.TrxLicenseViewModel.id_trx_license }, Request.Url.Scheme).ToString();
            MstEmailDAL.DeliveredEmailToUser(m);
            return m;
        }
        /// <summary>
        /// Builds the revise mail sent after an ACT01 revise save. It uses the same fields as
        /// SendEmail, plus the document list from TrxUploadedDocumentDAL and an absolute login
        /// link, and it goes out through RevisedEmailToUser.
        /// </summary>
        private MstEmailViewModel SendEmailRevise(CFIApprovalViewModel model)
        {
            MstEmailViewModel m = new MstEmailViewModel();
            m.TrxLicense = model.TrxLicenseViewModel;
            m.Applicant = model.Applicant;
            // The documents are fetched by transaction id after the save, so the mail reflects the
            // flags just stored.
            m.MstDocUploadViewModel = TrxUploadedDocumentDAL.GetDocUploadForEmailRevaise(m.TrxLicense.id_trx_license);
            m.MstUser = MstUserDAL.GetMstUserByUsername(model.TrxLicenseViewModel.created_by);
            m.CertificateName = MstLookupDAL.GetLookupAbbrByIdLookup(model.TrxLicenseViewModel.id_license_type);
            m.SenderEmail = ConfigurationManager.AppSettings["SenderEmail"].ToString();
            m.ImagePath = ConfigurationManager.AppSettings["ImagePath"].ToString(); 
            m.PdfPath = Url.Action("GetPDFReport", "Reports", new { Id = model.TrxLicenseViewModel.id_trx_license }, Request.Url.Scheme).ToString();
            m.UrlPath = Url.Action("Login", "Account", null, Request.Url.Scheme);
            MstEmailDAL.RevisedEmailToUser(m);
            return m;
        }
        
        #region Renewal

        /// <summary>
        /// Prepares the renewal form. The new transaction id is created here, in the GET, and comes
        /// back with the posted form, so the POST inserts under that id. The dropdowns, file size
        /// limit and SKILL01 date are set as in Register, plus CFILicenseNo from MstLicenseDAL's
        /// renewal lookup for this applicant and license type.
        /// </summary>
        [CustomAuthorize]
        public ActionResult Renewal(string id_applicant, string id_sop_type)
        {
            // pass parameter to model CFIRenewalFormViewModel
            CFIRenewalFormViewModel lvm = new CFIRenewalFormViewModel();
            MstHierarchyLicenseViewModel mstHierarchyLicenseViewModel = MstHierarchyLicenseDAL.GetDataBySopType(id_sop_type);
            // An upper-case GUID string, in the same format Register creates in its POST.
            lvm.id_trx_license = Guid.NewGuid().ToString().ToUpper();
            lvm.id_applicant = id_applicant;
            lvm.id_license_category = mstHierarchyLicenseViewModel.id_license_category;
            lvm.id_license_type = mstHierarchyLicenseViewModel.id_license_type;
            lvm.id_sop_type = id_sop_type;
            lvm.MstDocUploadViewModel = MstLookupDAL.GetDocListByLookupId(mstHierarchyLicenseViewModel.id_sop_type);
            lvm.TrxLicFlightInstructorViewModel = TrxLicFlightInstructorDAL.GetTrxLicFlightInstructorByLicenseId(lvm.id_trx_license);
            lvm.Applicant = MstApplicantDAL.GetApplicantById(id_applicant);

            // License Type Dropdown
            ViewBag.LicenseTypeDrop = new SelectList(MstLookupDAL.GetLicenseTypeList().Where(a => a.id_lookup == "LC04" || a.id_lookup == "LC06"), "id_lookup", "lookup_value");
            ViewBag.LicenseNoDrop = new SelectList(MstLookupDAL.GetHisLicTypeByIdApplicanLicType(id_applicant, mstHierarchyLicenseViewModel.id_license_type), "id_lookup", "lookup_value");
            ViewBag.CategoryClass = new SelectList(MstLookupDAL.GetCategoryTypeList(), "id_lookup", "lookup_value");
            ViewBag.CFILicenseNo = new SelectList(MstLicenseDAL.GetOldLicenseRenewalByIdApplicanAndLicenseType(id_applicant, mstHierarchyLicenseViewModel.id_license_type), "id_lookup", "lookup_value");
            ViewBag.DocUploadFileSize = MstParameterDAL.GetDataById("MAX_FILE_UPLOAD_SIZE").param_value;

            ViewData["SKILL01"] = MstMappingSkillLessTimeDAL.GetMinDateBySopTypeAndSkill(id_sop_type, "SKILL01");

            // Kept for one following request; the POST reads and uses up this entry.
            TempData["renewal_data"] = lvm;

            return View(lvm);
        }

        /// <summary>
        /// Creates a renewal application under the id made in the GET. It writes the license, a
        /// history row pointing at the old transaction, an instructor row, the posted medical
        /// certificates and one document row per required document, all in one save.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        [CustomAuthorize]
        public ActionResult Renewal(CFIRenewalFormViewModel model)
        {
            // The TempData entry is read before validation, so it is used up whether or not the
            // model is valid.
            CFIRenewalFormViewModel oldModel = new CFIRenewalFormViewModel();
            oldModel = TempData["renewal_data"] as CFIRenewalFormViewModel;

            if (ModelState.IsValid)
            {
                // Everything below goes into one context and is saved once. The new license keeps
                // the old license number as license_no. The instructor row carries that number as
                // cfi_number, valid for one year from now, where Register uses an empty number and
                // two years.
                using (DbEntities contextOriginal = new DbEntities())
                {
                    // get old id for history
                    var query = contextOriginal.t_trx_license.Where(a => a.license_no == model.CFILicenseNo).Select(a => a.id_trx_license);
                    // The old transaction is found by matching license_no against the chosen
                    // CFILicenseNo. The first match returned by the database is used, and no match
                    // leaves the history row's old id null. GetLicenseDetailBySnAndIdTrxLicense
                    // later follows this old id through the history table.
                    string id_trx_license_old = query.FirstOrDefault();

                    // Trx License Insert
                    contextOriginal.t_trx_license.Add(new t_trx_license
                    {
                        id_trx_license = model.id_trx_license,
                        id_license_category = model.id_license_category,
                        id_license_type = model.id_license_type,
                        id_sop_type = model.id_sop_type,
                        id_applicant = model.id_applicant,
                        radio_phone_no = model.radio_phone_no,
                        total_flying_hours = model.total_flying_hours,
                        license_no = model.CFILicenseNo,  // store old lic no for Renewal
                        notes = "",
                        id_wf_status = WorkflowStatus.NEW,
                        is_draft = true,
                        is_active = true,
                        created_by = User.Identity.Name,
                        created_date = DateTime.Now,
                        updated_by = User.Identity.Name,
                        updated_date = DateTime.Now
                    });

                    // Trx License History Insert
                    contextOriginal.t_trx_license_his.Add(new t_trx_license_his
                    {
                        id_trx_license_his = Guid.NewGuid(),
                        id_trx_license = model.id_trx_license,
                        id_trx_license_old = id_trx_license_old,
                        is_active = true,
                        created_by = User.Identity.Name,
                        created_date = DateTime.Now,
                        updated_by = User.Identity.Name,
                        updated_date = DateTime.Now
                    });

                    // Trx License Flight Instructor Insert
                    contextOriginal.t_trx_lic_flight_instructor.Add(new t_trx_lic_flight_instructor
                    {
                        id_trx_lic_flight_instructor = Guid.NewGuid().ToString().ToUpper(),
                        id_trx_license = model.id_trx_license,
                        category_code = model.TrxLicFlightInstructorViewModel.category_code,
                        cfi_number = model.CFILicenseNo,
                        valid_from_date = DateTime.Now,
                        valid_until_date = DateTime.Now.AddYears(1),
                        is_history = false,
                        is_active = true,
                        created_by = User.Identity.Name,
                        created_date = DateTime.Now,
                        updated_by = User.Identity.Name,
                        updated_date = DateTime.Now
                    });

                    // Flight Medical Insert
                    bool? MedHistory = null;
                    // A certificate posted with an existing id counts as history (is_history
                    // true); one with an empty id is new (false). Every certificate gets a fresh
                    // id under the new transaction, so the old transaction's rows are not touched.
                    // Example: one certificate with an id and one without insert two rows, flagged
                    // true and false.
                    foreach (var item in model.TrxLicMedicalCertificateViewModel)
                    {
                        // set value is history
                        // if form create, is_history = 0 else form renewal is_history = 1
                        MedHistory = !string.IsNullOrEmpty(item.id_trx_lic_med_certi) == true ? true : false;

                        contextOriginal.t_trx_lic_medical_certificate.Add(new t_trx_lic_medical_certificate
                        {
                            id_trx_lic_med_certi = Guid.NewGuid().ToString().ToUpper(),
                            id_trx_license = model.id_trx_license,
                            med_certi_no = item.med_certi_no,
                            from_date = item.from_date,
                            until_date = item.until_date,
                            is_history = MedHistory,
                            is_active = true,
                            created_by = User.Identity.Name,
                            created_date = DateTime.Now,
                            updated_by = User.Identity.Name,
                            updated_date = DateTime.Now
                        });
                    }

                    // Trx Uploaded Document Insert
                    int i = 0;
                    HttpPostedFileBase FileData;
                    BinaryReader b;
                    t_trx_uploaded_document new_t_trx_uploaded_document;

                    foreach (var items in model.MstDocUploadViewModel)
                    {
                        // The same position-keyed matching as Register: the document at index i
                        // reads "[i].File", and a row is inserted even when no file was posted.
                        FileData = Request.Files["[" + i + "]" + ".File"];
                        if (FileData != null)
                        {
                            model.MstDocUploadViewModel[i].doc_file_name = FileData.FileName;
                            using (b = new BinaryReader(FileData.InputStream))
                            {
                                // The extension keeps the dot and case of the client file name, as
                                // in Register.
                                model.MstDocUploadViewModel[i].doc_file_extension = System.IO.Path.GetExtension(model.MstDocUploadViewModel[i].doc_file_name);
                                model.MstDocUploadViewModel[i].doc_file_data = b.ReadBytes(FileData.ContentLength);
                            }
                        }

                        new_t_trx_uploaded_document = new t_trx_uploaded_document
                        {
                            id_trx_uploaded_doc = Guid.NewGuid().ToString().ToUpper(),
                            id_trx_license = model.id_trx_license,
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
                        contextOriginal.t_trx_uploaded_document.Add(new_t_trx_uploaded_document);

                        i++;
                    }

                    string wf_success = "";
                    try
                    {
                        // One save for the license, history, instructor, certificates and
                        // documents. On failure the exception message is copied into wf_success
                        // and the exception is rethrown.
                        contextOriginal.SaveChanges();
                    }
                    catch (Exception ex)
                    {
                        wf_success = ex.Message;
                        throw;
                    }
                }
            }

            return RedirectToAction("Index", "Home");
        }
        #endregion

        /// <summary>
        /// Correction screen for a renewal. It loads the data as Revise does but renders
        /// RenewalRevise. The model goes into TempData under the same "revise_data" key that Revise
        /// uses, and this action's POST does not read it.
        /// </summary>
        [CustomAuthorize]
        public ActionResult RenewalRevise(string p_sn, string p_id_trx_license)
        {
            InitiateData();

            CFIApprovalViewModel lvm = GetLicenseDetailBySnAndIdTrxLicense(p_sn, p_id_trx_license);
            lvm.wf_activity_name = "ACTR"; // for view only

            ViewBag.DocUploadFileSize = MstParameterDAL.GetDataById("MAX_FILE_UPLOAD_SIZE").param_value;

            TempData["revise_data"] = lvm;

            return View("RenewalRevise", lvm);
        }

        /// <summary>
        /// Mirrors the Revise POST. It sends "Y" to the workflow service with the user name, sets
        /// the license to INPROGRESS and overwrites the posted medical certificates by id. Files
        /// are replaced only for documents flagged not satisfied, and a note is added.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        [CustomAuthorize]
        public ActionResult RenewalRevise(CFIApprovalViewModel model)
        {
            if (!ModelState.IsValid)
            {
                return RedirectToAction("Index", "Home");
            }

            // Send workflow
            string wf_success = "0";
            // Nothing is written unless this call returns "1"; if it throws, the user goes to
            // Error/InternalError.
            try { wf_success = ServiceInterface.DoActionWorkflow("Y", model.TrxWfViewModel.sn, User.Identity.Name); } // for other role
            catch (Exception) { return RedirectToAction("InternalError", "Error"); }

            if (wf_success == "1")
            {
                if (ModelState.IsValid)
                {
                    using (DbEntities contextOriginal = new DbEntities())
                    {
                        // update trx license
                        var item = contextOriginal.t_trx_license.Where(x => x.id_trx_license == model.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                        item.id_wf_status = WorkflowStatus.INPROGRESS;
                        item.updated_by = User.Identity.Name;
                        item.updated_date = DateTime.Now;

                        // update last date
                        foreach (TrxLicMedicalCertificateViewModel medical in model.TrxLicMedicalCertificateViewModel)
                        {
                            var new_medical = contextOriginal.t_trx_lic_medical_certificate.Where(x => x.id_trx_lic_med_certi == medical.id_trx_lic_med_certi).FirstOrDefault();
                            new_medical.med_certi_no = medical.med_certi_no;
                            new_medical.from_date = medical.from_date;
                            new_medical.until_date = medical.until_date;
                            new_medical.updated_date = DateTime.Now;
                            new_medical.updated_by = User.Identity.Name;
                        }

                        // update Upload document
                        int i = 0;
                        foreach (MstDocUploadViewModel item_user_doc in model.MstDocUploadViewModel)
                        {
                            // The document is picked by category match as in Revise: the first
                            // posted entry with the same id_doc_category supplies the stored id
                            // and flag for position i.
                            MstDocUploadViewModel OldUploadedDocument = model.MstDocUploadViewModel.Where(a => a.id_doc_category == model.MstDocUploadViewModel[i].id_doc_category).FirstOrDefault();

                            if (OldUploadedDocument.is_satisfied == false && OldUploadedDocument.is_satisfied != null)
                            {
                                // Update Upload Doc File
                                HttpPostedFileBase FileData = Request.Files["[" + i + "]" + ".File"];
                                if (FileData != null)
                                {
                                    model.MstDocUploadViewModel[i].doc_file_name = FileData.FileName;
                                    using (BinaryReader b = new BinaryReader(FileData.InputStream))
                                    {
                                        model.MstDocUploadViewModel[i].doc_file_data = b.ReadBytes(FileData.ContentLength);
                                    }
                                }

                                var new_item = contextOriginal.t_trx_uploaded_document.Where(x => x.id_trx_uploaded_doc == OldUploadedDocument.id_trx_uploaded_doc).FirstOrDefault();
                                new_item.updated_by = User.Identity.Name;
                                new_item.updated_date = DateTime.Now;
                                // Without a non-empty file only updated_by and updated_date
                                // change. The extension and size written come from the posted
                                // model.
                                if (FileData != null && FileData.ContentLength > 0)
                                {
                                    new_item.doc_file_name = model.MstDocUploadViewModel[i].doc_file_name;
                                    new_item.doc_file_extension = model.MstDocUploadViewModel[i].doc_file_extension;
                                    new_item.doc_file_data = model.MstDocUploadViewModel[i].doc_file_data;
                                    new_item.doc_file_size = model.MstDocUploadViewModel[i].doc_file_size; // Fase 2
                                }
                            }

                            i++;
                        }

                        // insert new license notes
                        contextOriginal.t_trx_license_notes.Add(new t_trx_license_notes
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
                            // The status, certificate, document and note changes of the renewal
                            // correction are saved together.
                            contextOriginal.SaveChanges();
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
    }
}
