/*
 * Drives a license application through its workflow: an applicant registers a new application
 * based on an earlier license, officers act on it in successive approval stages, and the applicant
 * can resubmit documents a reviewer marked unsatisfied. Each GET action loads the application
 * through GetLicenseRLEDetailBySnAndId, keeps the model in TempData and renders a view. The
 * matching POST reads that TempData entry back and calls the external workflow service with the
 * stored workflow serial number. Only when the service answers "1" does it write the license,
 * document and note changes in one SaveChanges. Status values come from WorkflowStatus, and some
 * stages send a notification email after a successful save.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;
using System.Data;
using System.Data.Entity;
using PELDAREN.ViewModels;
using PELDAREN.DAL;
using PELDAREN.Models;
using PELDAREN.Helpers;
using System.Configuration;
using PELDAREN.Services;


namespace PELDAREN.Web.Controllers
{
    /// <summary>
    /// Each GET/POST pair shares state only through a TempData key (register_data, approval_data or
    /// revise_data). A POST therefore has to follow the GET that filled its key, and the entry is
    /// consumed once the POST reads it.
    /// </summary>
    public class RLEApplicantController : Controller
    {
        #region Views
        /// <summary>
        /// Read-only view of an application. The ViewBag flags show the upload form and the
        /// acceptor name and hide upload status, note creation and the upload note. The shared
        /// Approval view is rendered with activity name ACTV. It stores nothing in TempData, so no
        /// POST in this controller reads its model.
        /// </summary>
        [CustomAuthorize]
        public ActionResult Views(string p_sn, string p_id_trx_license)
        {
            // These flags only control what the Approval view shows; GetLicenseRLEDetailBySnAndId
            // adds IsDisabled and the rating list on top of them.
            ViewBag.documentUploadStatus = false;
            ViewBag.UploadDocumentForm = true;
            ViewBag.documentUploadNote = false;
            ViewBag.CreateNote = false;
            ViewBag.ViewAcceptName = true;

            RLEFormViewModel model = GetLicenseRLEDetailBySnAndId(p_sn, p_id_trx_license);
            // The activity name tells the shared Approval view which stage it is rendering; ACTV
            // is the view-only case.
            model.wf_activity_name = "ACTV";
            return View("Approval", model);
        }
        #endregion

        #region Register
        /// <summary>
        /// Builds the registration form for a new application of the given SOP type. Category and
        /// license type come from the hierarchy lookup for that SOP type, the radio phone number
        /// comes from the applicant record, and the document list comes from lookup tables for the
        /// SOP type.
        /// </summary>
        [CustomAuthorize]
        public ActionResult Register(string id_applicant, string id_sop_type)
        {
            // The hierarchy row is expected to exist for the SOP type, because its category and
            // type ids are read below without a null check.
            MstHierarchyLicenseViewModel mstHierarchyLicenseViewModel = MstHierarchyLicenseDAL.GetDataBySopType(id_sop_type);

            RLEFormViewModel model = new RLEFormViewModel();
            // The applicant record also supplies the radio telephone number copied onto the
            // license a few steps later.
            model.Applicant = MstApplicantDAL.GetApplicantById(id_applicant);
            model.TrxLicenseViewModel = new TrxLicenseViewModel();
            model.TrxLicenseViewModel.id_applicant = id_applicant;
            model.TrxLicenseViewModel.id_license_category = mstHierarchyLicenseViewModel.id_license_category;
            model.TrxLicenseViewModel.id_license_type = mstHierarchyLicenseViewModel.id_license_type;
            model.TrxLicenseViewModel.id_sop_type = id_sop_type;
            model.TrxLicenseViewModel.radio_phone_no = model.Applicant.radio_telephone_number;
            // The display value of the SOP type is looked up by its id so the form can show it
            // next to the hidden id.
            model.TrxLicenseViewModel.id_sop_type_value = MstLookupDAL.GetLookupValueByIdLookup(model.TrxLicenseViewModel.id_sop_type);
            model.MstDocUploadViewModel = MstLookupDAL.GetDocListByLookupId(id_sop_type);
            model.TrxLicExamBasicCertificateViewModel = MstLookupDAL.GetLookupBasicCertificateToTrxBySopType(id_sop_type);
            // One empty rating row is added so the form renders a single input row for aircraft
            // type ratings.
            model.TrxLicAircraftTypeRatingViewModel = new List<TrxLicAircraftTypeRatingViewModel>();
            model.TrxLicAircraftTypeRatingViewModel.Add(new TrxLicAircraftTypeRatingViewModel());
            model.LastExam = new BCIFormViewModel();
            // Finds the applicant's last license for this SOP type and license type. Registration
            // builds on it: its id becomes the old license in the history row and the source of
            // the copied basic certificates.
            model.LastExam.TrxLicenseViewModel = TrxLicenseDAL.GetTheLastMstLicenseToTrxByIdSopTypeAndIdApplicant(model.TrxLicenseViewModel.id_sop_type, model.TrxLicenseViewModel.id_license_type, id_applicant);
            // Without an earlier license there is nothing to build on, so the user is sent to the
            // home page instead of the form.
            if (model.LastExam.TrxLicenseViewModel == null)
            {
                return RedirectToAction("Index", "Home");
            }
            // Replaces the lookup-based certificate list set above with the certificates recorded
            // on the earlier license, so the form shows what the applicant already holds.
            model.TrxLicExamBasicCertificateViewModel = TrxLicBasicCertificateDAL.GetListMstLicExamBasicCertificateToTrxByJoinLookupLicenseId(model.LastExam.TrxLicenseViewModel.id_trx_license);
            // Options for the aircraft rating dropdown, with id_mst_aircraft_type as value and
            // aircraft_type as text.
            ViewBag.ratingdrop = new SelectList(MstLicAircraftTypeRattingDAL.GetMasterAircraftRatingList(), "id_mst_aircraft_type", "aircraft_type");

            // The POST reads LastExam from this entry to find which master certificate rows to
            // copy.
            TempData["register_data"] = model;

            return View(model);
        }

        /// <summary>
        /// Saves the registration as a new draft license. Every row written here carries the same
        /// new license id, and all of them go to the database in the single SaveChanges at the end,
        /// so a failed save stores none of them. An invalid model state skips all writes and simply
        /// redirects home.
        /// </summary>
        [HttpPost]
        [CustomAuthorize]
        [ValidateAntiForgeryToken]
        [AcceptVerbs(HttpVerbs.Post)]
        public ActionResult Register(RLEFormViewModel model)
        {
            // TEMP DATA
            RLEFormViewModel tempResult = TempData["register_data"] as RLEFormViewModel;

            // IF VALID
            if (ModelState.IsValid)
            {
                #region TRX_LICENSE Table to Insert
                // A single context collects every insert of this request, so they are committed
                // together.
                using (var db = new DbEntities())
                {
                    try
                    {
                        // insert to t_trx_license
                        string tempGuid = Guid.NewGuid().ToString().ToUpper();

                        // The new license starts with status NEW, as a draft, with an empty radio
                        // phone, license number and notes and zero flying hours. The posted
                        // aircraft_type_rating text is the only applicant-entered value on it.
                        db.t_trx_license.Add(new t_trx_license()
                        {
                            id_trx_license = tempGuid,
                            id_license_category = model.TrxLicenseViewModel.id_license_category,
                            id_license_type = model.TrxLicenseViewModel.id_license_type,
                            id_sop_type = model.TrxLicenseViewModel.id_sop_type,
                            id_applicant = model.TrxLicenseViewModel.id_applicant,
                            aircraft_type_rating = model.TrxLicenseViewModel.aircraft_type_rating,
                            radio_phone_no = "",
                            total_flying_hours = 0,
                            license_no = "",
                            notes = "",
                            id_wf_status = WorkflowStatus.NEW,
                            is_draft = true,
                            is_active = true,
                            created_by = User.Identity.Name,
                            created_date = DateTime.Now,
                            updated_by = User.Identity.Name,
                            updated_date = DateTime.Now
                        });

                        // Links the new license to the earlier one. The old id comes from the
                        // posted model's LastExam, so the form has to post that id back.
                        db.t_trx_license_his.Add(new t_trx_license_his()
                        {
                            id_trx_license_his = Guid.NewGuid(),
                            id_trx_license = tempGuid,
                            id_trx_license_old = model.LastExam.TrxLicenseViewModel.id_trx_license,
                            is_active = true,
                            created_by = User.Identity.Name,
                            created_date = DateTime.Now,
                            updated_by = User.Identity.Name,
                            updated_date = DateTime.Now
                        });

                        // insert to TRX_LIC_EXAM_BASIC_CERTIFICATE
                        var resultExamBasicCert = db.t_mst_lic_exam_basic_certificate.Where(a => a.id_mst_license == tempResult.LastExam.TrxLicenseViewModel.id_trx_license).ToList();
                        if (resultExamBasicCert != null)
                        {
                            // Each certificate of the earlier license, found through TempData
                            // rather than the form, is copied onto the new license. Its
                            // is_selected flag is kept, while exam date, result, number and
                            // attendance number start as null and is_history is false. This step
                            // depends on the register_data entry still being present.
                            foreach (var tempResultBasic in resultExamBasicCert)
                            {
                                db.t_trx_lic_exam_basic_certificate.Add(new t_trx_lic_exam_basic_certificate()
                                {
                                    id_trx_lic_basic_certificate = Guid.NewGuid().ToString().ToUpper(),
                                    id_trx_license = tempGuid,
                                    id_basic_certificate = tempResultBasic.id_basic_certificate,
                                    is_selected = tempResultBasic.is_selected,
                                    is_history = false,
                                    is_active = true,
                                    exam_date = null,
                                    is_passed = null,
                                    exam_number = null,
                                    exam_attandance_number = null,

                                    created_by = User.Identity.Name,
                                    created_date = DateTime.Now,
                                    updated_by = User.Identity.Name,
                                    updated_date = DateTime.Now
                                });
                            }
                        }

                        // insert to TRX_LIC_AIRCRAFT_TYPE_RATING
                        if (model.TrxLicAircraftTypeRatingViewModel != null)
                        {
                            // Only rating rows with a non-empty name are stored, so the blank row
                            // added by the GET is dropped when left empty. Stored rows are marked
                            // is_history true.
                            foreach (var trxLicAircraftTypeRating in model.TrxLicAircraftTypeRatingViewModel)
                            {
                                if (trxLicAircraftTypeRating.type_rating_name != null && trxLicAircraftTypeRating.type_rating_name != "")
                                {
                                    db.t_trx_lic_aircraft_type_rating.Add(new t_trx_lic_aircraft_type_rating()
                                    {
                                        id_trx_type_rating = Guid.NewGuid().ToString().ToUpper(),
                                        id_trx_license = tempGuid,
                                        id_type_rating = trxLicAircraftTypeRating.id_type_rating,
                                        type_rating_name = trxLicAircraftTypeRating.type_rating_name,
                                        issued_date = trxLicAircraftTypeRating.issued_date,
                                        is_history = true,
                                        is_active = true,
                                        created_by = User.Identity.Name,
                                        created_date = DateTime.Now,
                                        updated_by = User.Identity.Name,
                                        updated_date = DateTime.Now
                                    });
                                }
                            }
                        }

                        // insert to trx_uploaded_doc
                        int i = 0;
                        // Documents are paired with uploaded files by position: entry i reads the
                        // form file named "[i].File", so the third entry reads "[2].File". The
                        // posted list order must match the order the view used when naming its
                        // file inputs.
                        foreach (var doc in model.MstDocUploadViewModel)
                        {
                            HttpPostedFileBase file = Request.Files["[" + i + "].File"];

                            // When no file arrives for an entry, the row below is still built from
                            // whatever name, data and size the form posted for it.
                            if (file != null)
                            {
                                // The client-supplied file name is stored as sent.
                                model.MstDocUploadViewModel[i].doc_file_name = file.FileName;

                                using (var binaryReader = new BinaryReader(file.InputStream))
                                {
                                    // The extension is taken from the client file name with its
                                    // dot and case kept, so "scan.PDF" gives ".PDF".
                                    model.MstDocUploadViewModel[i].doc_file_extension = Path.GetExtension(model.MstDocUploadViewModel[i].doc_file_name);
                                    // Reads exactly ContentLength bytes from the upload into
                                    // memory. The size column below still comes from the posted
                                    // model, not from this count.
                                    model.MstDocUploadViewModel[i].doc_file_data = binaryReader.ReadBytes(file.ContentLength);
                                }
                            }

                            t_trx_uploaded_document docStage = new t_trx_uploaded_document()
                            {
                                id_trx_uploaded_doc = Guid.NewGuid().ToString().ToUpper(),
                                id_trx_license = tempGuid,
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
                            // A row is added for every entry, with or without a file, so each
                            // listed document category has a row under the new license.
                            db.t_trx_uploaded_document.Add(docStage);
                            i++;
                        }

                        // Any exception during the save ends the request with a 404 result instead
                        // of the home redirect.
                        try
                        {
                            // save to database
                            db.SaveChanges();
                        }
                        catch (Exception)
                        {
                            return HttpNotFound();
                        }
                    }
                    finally
                    {
                        db.Dispose();
                    }
                }
                #endregion
            }

            // Reached both after a successful save and when the model state is invalid, so the
            // user sees the same redirect in either case.
            return RedirectToAction("Index", "Home");
        }
        #endregion

        #region ApprovalAct01
        /// <summary>
        /// First review stage (ACT01). The view offers the workflow actions and the upload form.
        /// The loaded model is kept in approval_data for the POST.
        /// </summary>
        [CustomAuthorize]
        public ActionResult ApprovalAct01(string p_sn, string p_id_trx_license)
        {
            ViewBag.UploadDocumentForm = true;
            // The three flags line up with the Y, N and R buttons read in the POST, so this stage
            // offers Y and R but not N.
            ViewBag.WFActions = WorkflowAction.GetWFActions(true, false, true);

            RLEFormViewModel model = GetLicenseRLEDetailBySnAndId(p_sn, p_id_trx_license);
            model.wf_activity_name = "ACT01";
            // The POST reads the workflow serial number and the license id from this stored model.
            TempData["approval_data"] = model;
            return View("Approval", model);
        }

        /// <summary>
        /// Handles the first review. The pressed button decides what happens. R marks the license
        /// REVISED. A tellToUser submission skips the workflow service, records the exam schedule
        /// and emails the applicant. Any other submission records exam results. Document
        /// satisfaction flags and remarks are saved in every case, and a note is added unless
        /// tellToUser was used.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        [CustomAuthorize]
        [AcceptVerbs(HttpVerbs.Post)]
        public ActionResult ApprovalAct01(RLEFormViewModel model)
        {
            // TEMP DATA
            RLEFormViewModel tempResult = TempData["approval_data"] as RLEFormViewModel;
            // Rejects a missing TempData entry and a post for a different license than the one the
            // GET loaded; either case goes to the internal error page.
            if (tempResult == null || tempResult.TrxLicenseViewModel.id_trx_license != model.TrxLicenseViewModel.id_trx_license)
            {
                return RedirectToAction("InternalError", "Error");
            }
            if (ModelState.IsValid)
            {
                // Each submit button posts its own name, so a non-null form value shows which one
                // was pressed.
                bool action_Y = Request.Form["action_Y"] != null;
                bool action_N = Request.Form["action_N"] != null;
                bool action_R = Request.Form["action_R"] != null;
                // tellToUser is a separate submit that notifies the applicant instead of acting on
                // the workflow.
                bool tellToUser = Request.Form["tellToUser"] != null;

                // Only the pressed button's flag is true, so the first kode returned is the action
                // sent to the workflow service.
                string action = WorkflowAction.GetWFActions(action_Y, action_N, action_R).Select(a => a.kode).FirstOrDefault();

                string revisedStatus = null;
                // Only R assigns a status; for Y or N revisedStatus stays null and is never
                // applied.
                if (action_R)
                {
                    revisedStatus = WorkflowStatus.REVISED;
                }

                // Starts as "0", so when tellToUser skips the call, the check below passes on
                // tellToUser alone.
                string resultApi = "0";
                if (!tellToUser)
                {
                    #region GET_WORKFLOW_API
                    try
                    {
                        // The workflow item is identified by the serial number captured in
                        // TempData at GET time, and the application code comes from the session.
                        resultApi = ServiceInterface.DoActionWorkflow(action, tempResult.TrxWfViewModel.sn, Session["appCode"] as string);
                    }
                    catch (Exception)
                    {
                        return RedirectToAction("InternalError", "Error");
                    }
                    #endregion
                }

                // For example, Y pressed with the service answering "1" writes the changes. With
                // an answer of "0" nothing is written and the user is still redirected home.
                // tellToUser with resultApi left at "0" still writes.
                if (resultApi == "1" || tellToUser)
                {
                    #region TRX_LICENSE Table to Update

                    using (var db = new DbEntities())
                    {
                        try
                        {
                            // update to trx_license
                            if (action_R)
                            {
                                var resultTrxLicense = db.t_trx_license.Where(x => x.id_trx_license == model.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                                // The license row is expected to exist, because it is modified
                                // without a null check.
                                resultTrxLicense.id_wf_status = revisedStatus;
                                resultTrxLicense.updated_by = User.Identity.Name;
                                resultTrxLicense.updated_date = DateTime.Now;
                            }

                            // update to t_trx_lic_exam_basic_certificate
                            if (model.TrxLicExamBasicCertificateViewModel != null)
                            {
                                foreach (TrxLicExamBasicCertificateViewModel basic in model.TrxLicExamBasicCertificateViewModel)
                                {
                                    // Only selected certificates are touched. Each receives the
                                    // same values from the model, since the form carries a single
                                    // exam date, place and result rather than one set per
                                    // certificate.
                                    if (basic.is_selected)
                                    {
                                        var resultBasic = db.t_trx_lic_exam_basic_certificate.Where(a => a.id_trx_lic_basic_certificate == basic.id_trx_lic_basic_certificate).FirstOrDefault();
                                        if (resultBasic != null)
                                        {
                                            // tellToUser records the exam schedule (date and
                                            // place); any other submission records the outcome
                                            // (passed flag, exam number and total score).
                                            if (tellToUser)
                                            {
                                                resultBasic.exam_date = model.exam_date;
                                                resultBasic.exam_place = model.exam_place;

                                            }
                                            else
                                            {
                                                resultBasic.is_passed = model.is_passed;
                                                resultBasic.exam_number = model.exam_number;
                                                resultBasic.total_score = model.total_score;
                                            }
                                            resultBasic.updated_by = User.Identity.Name;
                                            resultBasic.updated_date = DateTime.Now;
                                        }
                                    }
                                }
                            }

                            int i = 0;
                            // The stored document list drives the loop, and each row is reloaded
                            // through db so the change is tracked by the context that saves it. A
                            // document missing from the posted list gets the default satisfaction
                            // value of its type and no remark.
                            var listDoc = TrxUploadedDocumentDAL.GetListTrxUploadedDocumentByLicenseId(tempResult.TrxLicenseViewModel.id_trx_license);
                            foreach (var doc in listDoc)
                            {
                                // Satisfaction and remark are matched by document id, not by
                                // position, so the posted order does not matter here.
                                var isSatisfied = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).Select(a => a.is_satisfied).FirstOrDefault();
                                var docRemark = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).Select(a => a.doc_remark).FirstOrDefault();

                                var resultDoc = db.t_trx_uploaded_document.Where(x => x.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).FirstOrDefault();
                                resultDoc.is_satisfied = isSatisfied;
                                resultDoc.updated_by = User.Identity.Name;
                                resultDoc.updated_date = DateTime.Now;

                                // A remark row is appended only when the form sent a remark for
                                // the document. Nothing here removes earlier remarks, so they
                                // accumulate per document.
                                if (docRemark != null)
                                {
                                    db.t_trx_uploaded_document_remarks.Add(new t_trx_uploaded_document_remarks()
                                    {
                                        id_trx_uploaded_doc_remarks = Guid.NewGuid().ToString().ToUpper(),
                                        id_trx_uploaded_doc = doc.id_trx_uploaded_doc,
                                        doc_remark = docRemark,
                                        is_active = true,

                                        created_by = User.Identity.Name,
                                        created_date = DateTime.Now
                                    });

                                }
                                i++;
                            }

                            // insert notes
                            if (!tellToUser)
                            {
                                db.t_trx_license_notes.Add(new t_trx_license_notes()
                                {
                                    id_trx_lic_notes = Guid.NewGuid().ToString().ToUpper(),
                                    id_trx_license = tempResult.TrxLicenseViewModel.id_trx_license,
                                    wf_sn = tempResult.TrxWfViewModel.sn,
                                    notes = model.Notes,
                                    is_draft = false,
                                    is_active = true,

                                    created_by = User.Identity.Name,
                                    created_date = DateTime.Now,
                                    updated_by = User.Identity.Name,
                                    updated_date = DateTime.Now
                                });
                            }

                            try
                            {
                                // save to database
                                db.SaveChanges();

                                // Emails go out only after the save succeeds. Revise takes
                                // precedence when both R and tellToUser were posted, and the other
                                // actions send nothing.
                                if (action_R)
                                    SendEmailRevise(model);
                                else if (tellToUser)
                                    SendEmailTellUser(model);
                            }
                            catch (Exception)
                            {
                                // Reached when either the save or the email throws. If only the
                                // email failed, the saved changes stay in the database.
                                return HttpNotFound();
                            }
                        }
                        finally
                        {
                            db.Dispose();
                        }
                    }

                    #endregion
                }
            }

            return RedirectToAction("Index", "Home");
        }
        #endregion

        #region ApprovalAct02
        /// <summary>
        /// Second review stage (ACT02). It offers the first two actions, relabels the first one as
        /// Approved, and shows the remark log with the upload form.
        /// </summary>
        [CustomAuthorize]
        public ActionResult ApprovalAct02(string p_sn, string p_id_trx_license)
        {
            ViewBag.UploadDocumentForm = true;
            ViewBag.RemarkLog = true;
            ViewBag.documentUploadStatus = false;

            List<WorkflowAction> listWfAction = WorkflowAction.GetWFActions(true, true, false);
            // Only the display name of the first action changes; the kode posted back is not
            // affected.
            listWfAction[0].name = "Approved";
            ViewBag.WFActions = listWfAction;

            RLEFormViewModel model = GetLicenseRLEDetailBySnAndId(p_sn, p_id_trx_license);
            model.wf_activity_name = "ACT02";
            // Overwrites any approval_data left by another stage, so the POST always sees this
            // page's license.
            TempData["approval_data"] = model;

            return View("Approval", model);
        }

        /// <summary>
        /// Applies the second review decision. N sets REJECTED, while Y sets PRINT and stamps the
        /// issue date. The workflow call must return "1" before the license, the documents and the
        /// note are written.
        /// </summary>
        [HttpPost]
        [CustomAuthorize]
        [ValidateAntiForgeryToken]
        [AcceptVerbs(HttpVerbs.Post)]
        public ActionResult ApprovalAct02(RLEFormViewModel model)
        {
            // TEMP DATA
            RLEFormViewModel tempResult = TempData["approval_data"] as RLEFormViewModel;
            if (tempResult == null || tempResult.TrxLicenseViewModel.id_trx_license != model.TrxLicenseViewModel.id_trx_license)
            {
                return RedirectToAction("InternalError", "Error");
            }
            if (ModelState.IsValid)
            {
                // Uses the same button-name convention as the first review. The GET offered no R
                // action here, though the form value is still read.
                bool action_Y = Request.Form["action_Y"] != null;
                bool action_N = Request.Form["action_N"] != null;
                bool action_R = Request.Form["action_R"] != null;
                string action = WorkflowAction.GetWFActions(action_Y, action_N, action_R).Select(a => a.kode).FirstOrDefault();

                string status = null;
                // N is checked first, so it wins if both names were posted. With neither, status
                // stays null and is written to the license as null.
                if (action_N)
                {
                    status = WorkflowStatus.REJECTED;
                }
                else if (action_Y)
                {
                    status = WorkflowStatus.PRINT;
                }

                #region GET_WORKFLOW_API
                string resultApi = "0";
                try
                {
                    resultApi = ServiceInterface.DoActionWorkflow(action, tempResult.TrxWfViewModel.sn, Session["appCode"] as string);
                }
                catch (Exception)
                {
                    return RedirectToAction("InternalError", "Error");
                }
                #endregion

                // Any other reply from the service skips the database update but still ends in the
                // home redirect.
                if (resultApi == "1")
                {
                    #region TRX_LICENSE Table to Update

                    using (var db = new DbEntities())
                    {
                        try
                        {
                            // update to trx_license
                            var resultTrxLicense = db.t_trx_license.Where(x => x.id_trx_license == tempResult.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                            resultTrxLicense.id_wf_status = status;
                            resultTrxLicense.updated_by = User.Identity.Name;
                            resultTrxLicense.updated_date = DateTime.Now;
                            if (action_Y)
                            {
                                // The issue date is the moment of approval, in server local time.
                                resultTrxLicense.lic_issued_date = DateTime.Now;
                            }

                            // update to trx_uploaded_doc
                            int i = 0;
                            // Same per-document update as the first review: the stored list
                            // supplies the ids, and the posted list supplies satisfaction and
                            // remark by id.
                            var listDoc = TrxUploadedDocumentDAL.GetListTrxUploadedDocumentByLicenseId(tempResult.TrxLicenseViewModel.id_trx_license);
                            foreach (var doc in listDoc)
                            {
                                var isSatisfied = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).Select(a => a.is_satisfied).FirstOrDefault();
                                var docRemark = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).Select(a => a.doc_remark).FirstOrDefault();

                                var resultDoc = db.t_trx_uploaded_document.Where(x => x.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).FirstOrDefault();
                                resultDoc.is_satisfied = isSatisfied;
                                resultDoc.updated_by = User.Identity.Name;
                                resultDoc.updated_date = DateTime.Now;

                                if (docRemark != null)
                                {
                                    db.t_trx_uploaded_document_remarks.Add(new t_trx_uploaded_document_remarks()
                                    {
                                        id_trx_uploaded_doc_remarks = Guid.NewGuid().ToString().ToUpper(),
                                        id_trx_uploaded_doc = doc.id_trx_uploaded_doc,
                                        doc_remark = docRemark,
                                        is_active = true,

                                        created_by = User.Identity.Name,
                                        created_date = DateTime.Now
                                    });
                                }
                                i++;
                            }

                            // insert notes
                            db.t_trx_license_notes.Add(new t_trx_license_notes()
                            {
                                id_trx_lic_notes = Guid.NewGuid().ToString().ToUpper(),
                                id_trx_license = tempResult.TrxLicenseViewModel.id_trx_license,
                                wf_sn = tempResult.TrxWfViewModel.sn,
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
                                // save to database
                                db.SaveChanges();
                            }
                            catch (Exception)
                            {
                                return HttpNotFound();
                            }
                        }
                        finally
                        {
                            db.Dispose();
                        }
                    }

                    #endregion
                }
            }

            return RedirectToAction("Index", "Home");
        }
        #endregion

        #region ApprovalAct04
        /// <summary>
        /// Generation stage (ACT04). The view shows the remark log and the license generation
        /// controls.
        /// </summary>
        [CustomAuthorize]
        public ActionResult ApprovalAct04(string p_sn, string p_id_trx_license)
        {
            ViewBag.RemarkLog = true;
            ViewBag.GenerateLicense = true;

            using (var db = new DbEntities())
            {
                // The stored procedure runs with the license id before the details are loaded, so
                // the model built next reflects whatever rows it changes. It runs on every GET of
                // this page.
                db.sp_set_active_by_ishistory(p_id_trx_license, true, false);
            }

            RLEFormViewModel model = GetLicenseRLEDetailBySnAndId(p_sn, p_id_trx_license);
            model.wf_activity_name = "ACT04";
            // Kept for the POST, which takes the workflow serial number and the license id from
            // it.
            TempData["approval_data"] = model;

            return View("Approval", model);
        }

        /// <summary>
        /// Confirms generation. It always sends action Y to the workflow service and, on "1", moves
        /// the license to SCAN and records the note.
        /// </summary>
        [HttpPost]
        [CustomAuthorize]
        [ValidateAntiForgeryToken]
        [AcceptVerbsAttribute(HttpVerbs.Post)]
        public ActionResult ApprovalAct04(RLEFormViewModel model)
        {
            // TEMP DATA
            RLEFormViewModel tempResult = TempData["approval_data"] as RLEFormViewModel;
            if (tempResult == null || tempResult.TrxLicenseViewModel.id_trx_license != model.TrxLicenseViewModel.id_trx_license)
            {
                return RedirectToAction("InternalError", "Error");
            }
            if (ModelState.IsValid)
            {
                string status = status = WorkflowStatus.SCAN;

                #region GET_WORKFLOW_API
                string resultApi = "0";
                try
                {
                    // The action is fixed to Y because this stage offers no choice.
                    resultApi = ServiceInterface.DoActionWorkflow("Y", tempResult.TrxWfViewModel.sn, Session["appCode"] as string);
                }
                catch (Exception)
                {
                    return RedirectToAction("InternalError", "Error");
                }
                #endregion

                // Any other answer leaves the database untouched.
                if (resultApi == "1")
                {
                    #region TRX_LICENSE Table to Update

                    using (var db = new DbEntities())
                    {
                        try
                        {
                            // update to trx_license
                            var resultTrxLicense = db.t_trx_license.Where(x => x.id_trx_license == tempResult.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                            resultTrxLicense.id_wf_status = status;
                            resultTrxLicense.updated_by = User.Identity.Name;
                            resultTrxLicense.updated_date = DateTime.Now;

                            // insert notes
                            db.t_trx_license_notes.Add(new t_trx_license_notes()
                            {
                                id_trx_lic_notes = Guid.NewGuid().ToString().ToUpper(),
                                id_trx_license = tempResult.TrxLicenseViewModel.id_trx_license,
                                wf_sn = tempResult.TrxWfViewModel.sn,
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
                                // save to database
                                db.SaveChanges();
                            }
                            catch (Exception)
                            {
                                return HttpNotFound();
                            }
                        }
                        finally
                        {
                            db.Dispose();
                        }
                    }

                    #endregion
                }
            }

            return RedirectToAction("Index", "Home");
        }
        #endregion

        #region ApprovalAct05
        /// <summary>
        /// Scan upload stage (ACT05). The view shows the license scan upload field.
        /// </summary>
        [CustomAuthorize]
        public ActionResult ApprovalAct05(string p_sn, string p_id_trx_license)
        {
            ViewBag.UploadLicenseScan = true;

            RLEFormViewModel model = GetLicenseRLEDetailBySnAndId(p_sn, p_id_trx_license);
            model.wf_activity_name = "ACT05";
            TempData["approval_data"] = model;

            return View("Approval", model);
        }

        /// <summary>
        /// Always sends Y. On success it marks the license DELIVERED, stores the uploaded scan if
        /// one was sent, saves, and then emails the applicant with a link to the PDF report.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        [AcceptVerbsAttribute(HttpVerbs.Post)]
        [CustomAuthorize]
        public ActionResult ApprovalAct05(RLEFormViewModel model)
        {
            // TEMP DATA
            RLEFormViewModel tempResult = TempData["approval_data"] as RLEFormViewModel;
            if (tempResult == null || tempResult.TrxLicenseViewModel.id_trx_license != model.TrxLicenseViewModel.id_trx_license)
            {
                return RedirectToAction("InternalError", "Error");
            }
            if (ModelState.IsValid)
            {
                string status = status = WorkflowStatus.DELIVERED;

                #region GET_WORKFLOW_API
                string resultApi = "0";
                try
                {
                    resultApi = ServiceInterface.DoActionWorkflow("Y", tempResult.TrxWfViewModel.sn, Session["appCode"] as string);
                }
                catch (Exception)
                {
                    return RedirectToAction("InternalError", "Error");
                }
                #endregion

                #region TRX_LICENSE Table to Update
                if (resultApi == "1")
                {
                    using (var db = new DbEntities())
                    {
                        try
                        {
                            // update to trx_license
                            var resultTrxLicense = db.t_trx_license.Where(x => x.id_trx_license == tempResult.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                            resultTrxLicense.id_wf_status = status;
                            resultTrxLicense.updated_by = User.Identity.Name;
                            resultTrxLicense.updated_date = DateTime.Now;

                            // insert notes
                            db.t_trx_license_notes.Add(new t_trx_license_notes()
                            {
                                id_trx_lic_notes = Guid.NewGuid().ToString().ToUpper(),
                                id_trx_license = tempResult.TrxLicenseViewModel.id_trx_license,
                                wf_sn = tempResult.TrxWfViewModel.sn,
                                notes = model.Notes,
                                is_draft = false,
                                is_active = true,

                                created_by = User.Identity.Name,
                                created_date = DateTime.Now,
                                updated_by = User.Identity.Name,
                                updated_date = DateTime.Now
                            });

                            // insert to TRX_LICENSE_UPLOAD
                            {
                                // The scan input is named after the nested model property,
                                // separate from the per-document "[i].File" inputs.
                                HttpPostedFileBase file = Request.Files["TrxLicenseUploadViewModel.File"];

                                // An absent or empty file stores no upload row; the status change
                                // and the note are still saved.
                                if (file != null && file.ContentLength > 0)
                                {
                                    model.TrxLicenseUploadViewModel.doc_file_name = file.FileName;

                                    using (var binaryReader = new BinaryReader(file.InputStream))
                                    {
                                        // Extension and size for the upload row come from the
                                        // posted model, not from the file read here.
                                        model.TrxLicenseUploadViewModel.doc_file_data = binaryReader.ReadBytes(file.ContentLength);
                                    }

                                    // then, save it...
                                    db.t_trx_license_upload.Add(new t_trx_license_upload()
                                    {
                                        id_trx_license_upload = Guid.NewGuid(),
                                        id_trx_license = resultTrxLicense.id_trx_license,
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
                            }

                            // save to database
                            try
                            {
                                db.SaveChanges();
                                // The email is sent only after SaveChanges returns. If it throws,
                                // the request ends with a 404 although the data is already stored.
                                SendEmail(model);
                            }
                            catch (Exception)
                            {
                                return HttpNotFound();
                            }
                        }
                        finally
                        {
                            db.Dispose();
                        }
                    }
                }
                #endregion
            }

            return RedirectToAction("Index", "Home");
        }
        #endregion

        #region ApprovalAct06
        /// <summary>
        /// Handover stage (ACT06). The view shows the registration number check.
        /// </summary>
        [CustomAuthorize]
        public ActionResult ApprovalAct06(string p_sn, string p_id_trx_license)
        {
            ViewBag.CheckingRegNo = true;
            RLEFormViewModel model = GetLicenseRLEDetailBySnAndId(p_sn, p_id_trx_license);
            model.wf_activity_name = "ACT06";
            TempData["approval_data"] = model;

            return View("Approval", model);
        }

        /// <summary>
        /// Sends Y and, on success, records DELIVERED together with who accepted the license and
        /// their ID card, plus the note.
        /// </summary>
        [HttpPost]
        [CustomAuthorize]
        [ValidateAntiForgeryToken]
        [AcceptVerbsAttribute(HttpVerbs.Post)]
        public ActionResult ApprovalAct06(RLEFormViewModel model)
        {
            // TEMP DATA
            RLEFormViewModel tempResult = TempData["approval_data"] as RLEFormViewModel;
            if (tempResult == null || tempResult.TrxLicenseViewModel.id_trx_license != model.TrxLicenseViewModel.id_trx_license)
            {
                return RedirectToAction("InternalError", "Error");
            }
            if (ModelState.IsValid)
            {
                // Same DELIVERED status as the scan stage; this stage adds the acceptance details.
                string status = status = WorkflowStatus.DELIVERED;

                #region GET_WORKFLOW_API
                string resultApi = "0";
                try
                {
                    resultApi = ServiceInterface.DoActionWorkflow("Y", tempResult.TrxWfViewModel.sn, Session["appCode"] as string);
                }
                catch (Exception)
                {
                    return RedirectToAction("InternalError", "Error");
                }
                #endregion

                #region TRX_LICENSE Table to Update
                if (resultApi == "1")
                {
                    using (var db = new DbEntities())
                    {
                        try
                        {
                            // update to trx_license
                            var resultTrxLicense = db.t_trx_license.Where(x => x.id_trx_license == tempResult.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                            resultTrxLicense.id_wf_status = status;
                            resultTrxLicense.updated_by = User.Identity.Name;
                            resultTrxLicense.updated_date = DateTime.Now;

                            // update accepted by and accepted card
                            resultTrxLicense.accepted_by = model.TrxLicenseViewModel.accepted_by;
                            // Both acceptance values are taken directly from the posted form.
                            resultTrxLicense.id_card_accepted = model.TrxLicenseViewModel.id_card_accepted;

                            // insert notes
                            db.t_trx_license_notes.Add(new t_trx_license_notes()
                            {
                                id_trx_lic_notes = Guid.NewGuid().ToString().ToUpper(),
                                id_trx_license = tempResult.TrxLicenseViewModel.id_trx_license,
                                wf_sn = tempResult.TrxWfViewModel.sn,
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
                                // save to database
                                db.SaveChanges();
                            }
                            catch (Exception)
                            {
                                return HttpNotFound();
                            }
                        }
                        finally
                        {
                            db.Dispose();
                        }
                    }
                }
                #endregion
            }

            return RedirectToAction("Index", "Home");
        }
        #endregion

        #region Approval
        /// <summary>
        /// Builds the full view model for a license and workflow item; every stage page and Revise
        /// use it. The license must exist, because its applicant id is read right away. Exam fields
        /// come from the first selected basic certificate. It also sets ViewBag.IsDisabled to true
        /// and fills the rating dropdown, so a caller that wants an editable form must override
        /// IsDisabled afterwards.
        /// </summary>
        [NonAction]
        private RLEFormViewModel GetLicenseRLEDetailBySnAndId(string sn, string id_trx_license)
        {
            var model = new RLEFormViewModel();
            model.TrxLicenseViewModel = TrxLicenseDAL.GetTrxLicenseById(id_trx_license);
            model.Applicant = MstApplicantDAL.GetApplicantById(model.TrxLicenseViewModel.id_applicant);
            model.TrxLicenseNotesViewModel = TrxLicenseNotesDAL.GetListTrxLicenseNotesByLicenseId(id_trx_license);
            model.TrxLicAircraftTypeRatingViewModel = TrxLicAircraftTypeRatingDAL.GetListTrxLicAircraftTypeRatingByLicenseId(id_trx_license);
            // This workflow record supplies the serial number that each POST passes back to the
            // workflow service.
            model.TrxWfViewModel = TrxWfDAL.GetTrxWfBySn(sn);
            model.MstDocUploadViewModel = TrxUploadedDocumentDAL.GetListTrxUploadedDocumentByLicenseIdWithJoin(id_trx_license);
            model.TrxLicenseUploadViewModel = new TrxLicenseUploadViewModel();
            model.TrxLicExamBasicCertificateViewModel = TrxLicBasicCertificateDAL.GetListTrxLicExamBasicCertificateByJoinLookupLicenseId(id_trx_license);
            // For example, certificates [A unselected, B selected, C selected] give B's exam date.
            // The same first-selected rule applies to all six exam fields, and with none selected
            // each takes its default value.
            model.exam_date = model.TrxLicExamBasicCertificateViewModel.Where(a => a.is_selected == true).Select(a => a.exam_date).FirstOrDefault();
            model.exam_place = model.TrxLicExamBasicCertificateViewModel.Where(a => a.is_selected == true).Select(a => a.exam_place).FirstOrDefault();
            model.is_passed = model.TrxLicExamBasicCertificateViewModel.Where(a => a.is_selected == true).Select(a => a.is_passed).FirstOrDefault();
            model.total_score = model.TrxLicExamBasicCertificateViewModel.Where(a => a.is_selected == true).Select(a => a.total_score).FirstOrDefault();
            model.exam_number = model.TrxLicExamBasicCertificateViewModel.Where(a => a.is_selected == true).Select(a => a.exam_number).FirstOrDefault();
            model.exam_attandance_number = model.TrxLicExamBasicCertificateViewModel.Where(a => a.is_selected == true).Select(a => a.exam_attandance_number).FirstOrDefault();

            ViewBag.IsDisabled = true;
            ViewBag.ratingdrop = new SelectList(MstLicAircraftTypeRattingDAL.GetMasterAircraftRatingList(), "id_mst_aircraft_type", "aircraft_type");
            return model;
        }
        #endregion

        #region Revise
        /// <summary>
        /// Lets the applicant correct a returned application. It loads the same detail model and
        /// then enables editing.
        /// </summary>
        [CustomAuthorize]
        public ActionResult Revise(string p_sn, string p_id_trx_license)
        {
            RLEFormViewModel model = GetLicenseRLEDetailBySnAndId(p_sn, p_id_trx_license);
            // Must come after the loader call, which sets IsDisabled to true.
            ViewBag.IsDisabled = false;
            // The POST reads the workflow serial number, the license id and the stored document
            // states from this entry. It compares no posted id against them.
            TempData["revise_data"] = model;

            return View(model);
        }

        /// <summary>
        /// Resubmits a revised application. On a "1" reply and a valid model it sets INPROGRESS,
        /// updates the rating text, replaces files for documents marked unsatisfied, and adds a
        /// note.
        /// </summary>
        [HttpPost]
        [CustomAuthorize]
        [ValidateAntiForgeryToken]
        [AcceptVerbsAttribute(HttpVerbs.Post)]
        public ActionResult Revise(RLEFormViewModel model)
        {
            // TEMP DATA
            RLEFormViewModel tempResult = TempData["revise_data"] as RLEFormViewModel;

            #region GET_WORKFLOW_API
            string resultApi = "0";
            try
            {
                // Passes the user name where the approval stages pass the session application
                // code.
                resultApi = ServiceInterface.DoActionWorkflow("Y", tempResult.TrxWfViewModel.sn, User.Identity.Name);
            }
            catch (Exception)
            {
                return RedirectToAction("InternalError", "Error");
            }
            #endregion

            if (resultApi == "1")
            {
                // The model state is checked only after the workflow call. With an invalid model
                // the call has still been made, but nothing is written here.
                if (ModelState.IsValid)
                {
                    #region TRX_LICENSE Table to Update

                    using (var db = new DbEntities())
                    {
                        try
                        {
                            // update to trx_license
                            var resultTrxLicense = db.t_trx_license.Where(x => x.id_trx_license == tempResult.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                            // Resubmission puts the license back to INPROGRESS and takes the
                            // edited rating text from the form.
                            resultTrxLicense.id_wf_status = WorkflowStatus.INPROGRESS;
                            resultTrxLicense.aircraft_type_rating = model.TrxLicenseViewModel.aircraft_type_rating;
                            resultTrxLicense.updated_by = User.Identity.Name;
                            resultTrxLicense.updated_date = DateTime.Now;

                            // update trx_uploaded_doc
                            int i = 0;
                            // Walks the posted documents by index, so i matches both the list
                            // position and the "[i].File" input name.
                            foreach (var doc in model.MstDocUploadViewModel)
                            {
                                // Finds the state captured at GET time. The posted document must
                                // exist there, because its is_satisfied value is read next.
                                var OldUploadedDocument = tempResult.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == model.MstDocUploadViewModel[i].id_trx_uploaded_doc).FirstOrDefault();

                                // Only documents the reviewer left unsatisfied accept a
                                // replacement; satisfied ones are skipped even if a file was
                                // posted.
                                if (OldUploadedDocument.is_satisfied == false)
                                {
                                    // save new file
                                    HttpPostedFileBase file = Request.Files["[" + i + "].File"];

                                    if (file != null)
                                    {
                                        model.MstDocUploadViewModel[i].doc_file_name = file.FileName;

                                        using (var binaryReader = new BinaryReader(file.InputStream))
                                        {
                                            model.MstDocUploadViewModel[i].doc_file_data = binaryReader.ReadBytes(file.ContentLength);
                                        }
                                    }

                                    // update t_trx_uploaded_doc
                                    var tempResultUploadedDocument = db.t_trx_uploaded_document.Where(x => x.id_trx_uploaded_doc == OldUploadedDocument.id_trx_uploaded_doc).FirstOrDefault();
                                    // The audit fields change even when no new file was sent.
                                    tempResultUploadedDocument.updated_by = User.Identity.Name;
                                    tempResultUploadedDocument.updated_date = DateTime.Now;

                                    // File columns are overwritten only for a non-empty upload.
                                    // Name and data come from the file, while extension and size
                                    // come from the posted model.
                                    if (file != null && file.ContentLength > 0)
                                    {
                                        tempResultUploadedDocument.doc_file_name = model.MstDocUploadViewModel[i].doc_file_name;
                                        tempResultUploadedDocument.doc_file_extension = model.MstDocUploadViewModel[i].doc_file_extension;
                                        tempResultUploadedDocument.doc_file_data = model.MstDocUploadViewModel[i].doc_file_data;
                                        tempResultUploadedDocument.doc_file_size = model.MstDocUploadViewModel[i].doc_file_size;
                                    }
                                }

                                i++;
                            }

                            // insert notes
                            db.t_trx_license_notes.Add(new t_trx_license_notes()
                            {
                                id_trx_lic_notes = Guid.NewGuid().ToString().ToUpper(),
                                id_trx_license = tempResult.TrxLicenseViewModel.id_trx_license,
                                wf_sn = tempResult.TrxWfViewModel.sn,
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
                                // save to database
                                db.SaveChanges();
                            }
                            catch (Exception)
                            {
                                return HttpNotFound();
                            }
                        }
                        finally
                        {
                            db.Dispose();
                        }
                    }
                    #endregion
                }
            }

            return RedirectToAction("Index", "Home");
        }
        #endregion

        #region SendEmail
        /// <summary>
        /// Builds the delivery email and hands it to the email DAL. It combines the license, the
        /// applicant, the user who created the license, the certificate abbreviation for the
        /// license type, sender and image settings, and an absolute link to the PDF report.
        /// </summary>
        [NonAction]
        private MstEmailViewModel SendEmail(RLEFormViewModel model)
        {
            MstEmailViewModel mstEmailViewModel = new MstEmailViewModel();
            mstEmailViewModel.TrxLicense = model.TrxLicenseViewModel;
            mstEmailViewModel.Applicant = model.Applicant;

            // Recipient details come from the record of the user who created the license.
            mstEmailViewModel.MstUser = MstUserDAL.GetMstUserByUsername(model.TrxLicenseViewModel.created_by);
            mstEmailViewModel.CertificateName = MstLookupDAL.GetLookupAbbrByIdLookup(model.TrxLicenseViewModel.id_license_type);
            // Both the SenderEmail and ImagePath app settings must be configured for this to
            // complete.
            mstEmailViewModel.SenderEmail = ConfigurationManager.AppSettings["SenderEmail"].ToString();
            mstEmailViewModel.ImagePath = ConfigurationManager.AppSettings["ImagePath"].ToString();
            // Passing Request.Url.Scheme makes Url.Action return an absolute URL, so the link
            // works outside the site; the id route value is the license id.
            mstEmailViewModel.PdfPath = Url.Action("GetPDFReport", "Reports", new { id = model.TrxLicenseViewModel.id_trx_license }, Request.Url.Scheme).ToString();

            // This method only assembles the data; sending is done by the DAL.
            MstEmailDAL.DeliveredEmailToUser(mstEmailViewModel);
            return mstEmailViewModel;
        }
        #endregion

        #region SendEmailTellUser
        /// <summary>
        /// Builds the exam scheduling email. Besides the common fields, it loads the current user's
        /// record and the license's basic certificate data. It turns the exam date, number and
        /// attendance number into strings and passes them with a fixed location to the email DAL.
        /// </summary>
        [NonAction]
        private MstEmailViewModel SendEmailTellUser(RLEFormViewModel model)
        {
            MstEmailViewModel mstEmailViewModel = new MstEmailViewModel();
            mstEmailViewModel.TrxLicense = model.TrxLicenseViewModel;
            mstEmailViewModel.Applicant = model.Applicant;

            mstEmailViewModel.MstUser = MstUserDAL.GetMstUserByUsername(model.TrxLicenseViewModel.created_by);
            mstEmailViewModel.CertificateName = MstLookupDAL.GetLookupAbbrByIdLookup(model.TrxLicenseViewModel.id_license_type);
            mstEmailViewModel.SenderEmail = ConfigurationManager.AppSettings["SenderEmail"].ToString();
            mstEmailViewModel.ImagePath = ConfigurationManager.AppSettings["ImagePath"].ToString();

            // The current user's record is passed separately from the license creator's record set
            // above.
            MstUserViewModel currentMstUserViewModel = MstUserDAL.GetMstUserByUsername(User.Identity.Name);
            // Reads the certificate data from the database after the save, so it sees the exam
            // date just stored by ApprovalAct01.
            TrxLicExamBasicCertificateViewModel basicCertData = TrxLicBasicCertificateDAL.GetTrxLicExamBasicCertificateByJoinLookupLicenseId(model.TrxLicenseViewModel.id_trx_license);
            // A null value becomes an empty string; otherwise the default ToString format of the
            // current culture is used. The same rule applies to the two numbers below.
            string examDate = (basicCertData.exam_date == null) ? string.Empty : basicCertData.exam_date.ToString();
            string location = "Example Office Tower, Floor 3";
            string number = (basicCertData.exam_number == null) ? string.Empty : basicCertData.exam_number.ToString();
            string attNumber = (basicCertData.exam_attandance_number == null) ? string.Empty : basicCertData.exam_attandance_number.ToString();

            MstEmailDAL.TellToUserBCE(mstEmailViewModel, currentMstUserViewModel, examDate, location, number, attNumber);
            return mstEmailViewModel;
        }
        #endregion

        #region SendEmailRevise
        /// <summary>
        /// Builds the revise email. Besides the PDF link, it adds the license's document list and a
        /// login link, then hands everything to the revise email DAL.
        /// </summary>
        [NonAction]
        private MstEmailViewModel SendEmailRevise(RLEFormViewModel model)
        {
            MstEmailViewModel mstEmailViewModel = new MstEmailViewModel();
            mstEmailViewModel.TrxLicense = model.TrxLicenseViewModel;
            mstEmailViewModel.Applicant = model.Applicant;
            // The document list comes from a dedicated DAL query. It is read after the save, so it
            // reflects the satisfaction flags just stored.
            mstEmailViewModel.MstDocUploadViewModel = TrxUploadedDocumentDAL.GetDocUploadForEmailRevaise(mstEmailViewModel.TrxLicense.id_trx_license);

            mstEmailViewModel.MstUser = MstUserDAL.GetMstUserByUsername(model.TrxLicenseViewModel.created_by);
            mstEmailViewModel.CertificateName = MstLookupDAL.GetLookupAbbrByIdLookup(model.TrxLicenseViewModel.id_license_type);
            mstEmailViewModel.SenderEmail = ConfigurationManager.AppSettings["SenderEmail"].ToString();
            mstEmailViewModel.ImagePath = ConfigurationManager.AppSettings["ImagePath"].ToString();

            mstEmailViewModel.PdfPath = Url.Action("GetPDFReport", "Reports", new { id = model.TrxLicenseViewModel.id_trx_license }, Request.Url.Scheme).ToString();
            // Absolute login URL for the applicant; the null route values add no query string.
            mstEmailViewModel.UrlPath = Url.Action("Login", "Account", null, Request.Url.Scheme);

            MstEmailDAL.RevisedEmailToUser(mstEmailViewModel);
            return mstEmailViewModel;
        }

        #endregion


    }
}
