/*
 * Runs a license application through registration, a chain of approval activities, revision,
 * printing, scanning and delivery. GET actions fill dropdowns through InitiateData, load the
 * license and its related records through GetLicenseDetailBySnAndIdTrxLicense (keyed by a workflow
 * serial number and a license id), set ViewBag flags and render a view, mostly the shared
 * "Approval" view with an activity code on the model. The approval and revise POST actions first
 * call ServiceInterface.DoActionWorkflow with the serial number posted back in TrxWfViewModel.sn.
 * Only when it answers "1" do they open one DbEntities context, change the license status,
 * document verdicts, remarks and a note row, and commit with a single SaveChanges. Any emails are
 * sent only after that save returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using PELDAREN.Helpers;
using PELDAREN.ViewModels;
using PELDAREN.DAL;
using System.IO;
using System.Configuration;
using PELDAREN.Models;
using PELDAREN.Services;

namespace PELDAREN.Web.Controllers
{
    /// <summary>
    /// Holds no fields. State passes from one step to the next only through the database, the
    /// workflow service, ViewBag/ViewData and the session entry "appCode". Every public action
    /// carries CustomAuthorize.
    /// </summary>
    public class CCRPApplicantController : Controller
    {
        /// <summary>
        /// Read-only display of a license. No ViewBag.WFActions is set here, unlike the approval
        /// GETs. The flags below switch off the upload status, the document notes and note
        /// creation, and switch on the acceptor name, for the Approval view to read.
        /// </summary>
        [CustomAuthorize]
        public ActionResult Views(string p_sn, string p_id_trx_license)
        {
            ViewBag.documentUploadStatus = false;
            ViewBag.UploadDocumentForm = true;
            ViewBag.documentUploadNote = false;
            ViewBag.CreateNote = false;
            ViewBag.ViewAcceptName = true;
            // The dropdowns must be in ViewBag before the view renders.
            // GetLicenseDetailBySnAndIdTrxLicense adds more ViewBag and ViewData entries of its
            // own.
            InitiateData();
            var registerForm = GetLicenseDetailBySnAndIdTrxLicense(p_sn, p_id_trx_license);
            // The Approval view is shared by every step, so the activity code on the model marks
            // which one is shown: here "ACTV", and "ACT01" to "ACT06" in the approval actions.
            registerForm.wf_activity_name = "ACTV";
            return View("Approval",registerForm);
        }

        /// <summary>
        /// Builds an empty form for a new application of the given SOP type for an existing
        /// applicant. Nothing is written to the database here.
        /// </summary>
        [CustomAuthorize]
        public ActionResult Register(string id_applicant, string id_sop_type)
        {
            // The license category and type are not chosen by the user; they come from this
            // hierarchy row for the SOP type. The lookup has to return a row, because its fields
            // are read directly below.
            MstHierarchyLicenseViewModel mstHierarchyLicense = MstHierarchyLicenseDAL.GetDataBySopType(id_sop_type);
            CCRPRegisterFormViewModel registerForm = new CCRPRegisterFormViewModel();
            // This id only travels with the form. The POST action generates its own id for the new
            // license rather than reading this one.
            registerForm.id_trx_license = Guid.NewGuid().ToString().ToUpper();
            registerForm.id_applicant = id_applicant;
            registerForm.id_license_category = mstHierarchyLicense.id_license_category;
            registerForm.id_license_type = mstHierarchyLicense.id_license_type;
            registerForm.id_sop_type = id_sop_type;
            registerForm.Applicant = MstApplicantDAL.GetApplicantById(id_applicant);
            ViewBag.aircraft_category_rating = MstLookupDAL.GetAircraftClassRattingList();
            // Both row lists start empty, so the form opens with no rating rows and no PPC rows.
            registerForm.TrxLicAircraftCategoryRatingViewModel = new List<TrxLicAircraftCategoryRatingViewModel>();
            registerForm.TrxLicPpcViewModel = new List<TrxLicPpcViewModel>();
            // These document slots decide what the POST stores. The POST walks the posted files
            // with a counter and writes the nth file into the nth entry of this list, so the file
            // inputs must appear in the same order as these entries.
            registerForm.MstDocUploadViewModel = MstLookupDAL.GetDocListByLookupId(id_sop_type);
            // The parameter value is passed to the view as it is stored, without being parsed.
            // Revise sends the same value to its own view.
            ViewBag.DocUploadFileSize = MstParameterDAL.GetDataById("MAX_FILE_UPLOAD_SIZE").param_value;
            // Only the three lookup ids LC02, LC04 and LC06 are kept from the full license type
            // list. InitiateData builds the same filtered list.
            ViewBag.LicenseTypeDrop = new SelectList(MstLookupDAL.GetLicenseTypeList().Where(a=>a.id_lookup == "LC02" || a.id_lookup == "LC04" || a.id_lookup == "LC06"), "id_lookup", "lookup_value");  //License Type Category
            // This lists the applicant's earlier licenses of the type the hierarchy row gives. It
            // filters by that license type, not by the SOP type.
            ViewBag.LicenseNoDrop = new SelectList(MstLookupDAL.GetHisLicTypeByIdApplicanLicType(id_applicant, mstHierarchyLicense.id_license_type), "id_lookup", "lookup_value");
            ViewBag.airsimtypedrop = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value"); //DF Type Of AircraftSIM
            // Both the value and the text are lookup_value. The stored PPC position is therefore
            // the display text itself, not a lookup id.
            ViewBag.PositionOrPIC = new SelectList(MstLookupDAL.GetLookupListByGroup("Position / PIC"), "lookup_value", "lookup_value"); //DF Position Or PIC
            // These minimum dates for the skill codes SKILL02 and SKILL03 go to the view through
            // ViewData. GetLicenseDetailBySnAndIdTrxLicense sets the same keys for the approval
            // screens.
            ViewData["SKILL02"] = MstMappingSkillLessTimeDAL.GetMinDateBySopTypeAndSkill(id_sop_type, "SKILL02");
            ViewData["SKILL03"] = MstMappingSkillLessTimeDAL.GetMinDateBySopTypeAndSkill(id_sop_type, "SKILL03");
            return View(registerForm);
        }

        /// <summary>
        /// Saves a new application in one go. It adds the license row (draft, status NEW), one
        /// history row, one row per rating, one row per PPC entry and one row per posted file, then
        /// commits them with a single SaveChanges, so they are stored together or not at all. When
        /// ModelState is invalid nothing is written and the user is still redirected to Home.
        /// </summary>
        [CustomAuthorize]
        [HttpPost]
        [ValidateAntiForgeryToken]
        [AcceptVerbs(HttpVerbs.Post)]
        public ActionResult Register(CCRPRegisterFormViewModel model)
        {
            // The workflow service is not called here. The new license starts with status NEW and
            // is_draft true, and later steps take it over.
            if (ModelState.IsValid)
            {
                using (DbEntities context = new DbEntities())
                {
                    // One upper-case GUID string serves as the key of the new license and as the
                    // foreign key of every child row added below.
                    var id_trx_license_var = Guid.NewGuid().ToString().ToUpper();

                    context.t_trx_license.Add(new t_trx_license
                    {
                        id_trx_license = id_trx_license_var,
                        id_license_category = model.id_license_category,
                        id_license_type = model.id_license_type,
                        id_sop_type = model.id_sop_type,
                        id_applicant = model.id_applicant,
                        radio_phone_no = model.radio_phone_no,
                        total_flying_hours = model.total_flying_hours,
                        aircraft_category_rating= model.aircraft_category_rating,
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
                    // This links the new license to an earlier one: id_trx_license_old takes the
                    // posted CurrentLicenseNo. Its own key is a Guid value, not an upper-case
                    // string like the other keys here.
                    context.t_trx_license_his.Add(new t_trx_license_his
                    {
                        id_trx_license_his = Guid.NewGuid(),
                        id_trx_license = id_trx_license_var,
                        id_trx_license_old = model.CurrentLicenseNo,
                        is_active = true,
                        created_by = User.Identity.Name,
                        created_date = DateTime.Now,
                        updated_by = User.Identity.Name,
                        updated_date = DateTime.Now
                    });

                    //Insert T_TRX_LIC_AIRCRAFT_CATEGORY_RATING
                    foreach (var item in model.TrxLicAircraftCategoryRatingViewModel)
                    {
                        // Each posted rating becomes a fresh row with a new id and is_history
                        // false, whatever id it carried on the form.
                        context.t_trx_lic_aircraft_category_rating.Add(new t_trx_lic_aircraft_category_rating
                        {
                            id_trx_category_rating = Guid.NewGuid().ToString().ToUpper(),
                            id_trx_license = id_trx_license_var,
                            id_class_rating = item.id_class_rating,
                            issued_date = item.issued_date,
                            is_history = false,
                            is_active = true,
                            created_by = User.Identity.Name,
                            created_date = DateTime.Now,
                            updated_by = User.Identity.Name,
                            updated_date = DateTime.Now
                        });
                    }

                    //Insert t_trx_lic_ppc
                    bool? is_history = null;
                    // is_history is assigned afresh for every row, so no value carries over from
                    // the previous iteration. It stays null only when the list is empty, and then
                    // it is never used.
                    foreach (var item in model.TrxLicPpcViewModel)
                    {
                        // A posted row that already carried an id is stored with is_history true,
                        // and a blank one with false. For example, id "" gives false, while any
                        // non-empty id gives true. In both cases the row gets a new id below.
                        is_history = (String.IsNullOrEmpty(item.id_trx_lic_ppc) ? false : true);

                        // checked_date and expired_date are both stamped with the current time
                        // here; the posted item's own dates are not read.
                        context.t_trx_lic_ppc.Add(new t_trx_lic_ppc
                        {
                            id_trx_license = id_trx_license_var,
                            id_trx_lic_ppc = Guid.NewGuid().ToString().ToUpper(),
                            ppc_type_rating = item.ppc_type_rating,
                            id_air_sim_type = item.id_air_sim_type,
                            id_ppc_type_rating = item.id_ppc_type_rating,
                            checked_date = DateTime.Now,
                            expired_date = DateTime.Now,
                            ppc_pic = item.ppc_pic,
                            is_active = true,
                            is_history = is_history,
                            created_by = User.Identity.Name,
                            created_date = DateTime.Now,
                            updated_by = User.Identity.Name,
                            updated_date = DateTime.Now
                        });
                    }

                    //Insert t_trx_uploaded_document
                    var i = 0;
                    // Request.Files is enumerated by its keys, and the counter i pairs each key
                    // with MstDocUploadViewModel[i]. That list needs at least as many entries as
                    // there are file inputs, or the index runs past its end.
                    HttpPostedFileBase file;
                    foreach (string item in Request.Files)
                    {
                        // Every file input posts a part, even one left empty. When the entry does
                        // come back null, the document row is still added with whatever name and
                        // data the form posted for that slot.
                        file = Request.Files[item];
                        if (file != null) 
                        {
                            model.MstDocUploadViewModel[i].doc_file_name = file.FileName;
                            // The whole upload is read into memory. ContentLength gives the byte
                            // count to read.
                            BinaryReader br = new BinaryReader(file.InputStream);
                            try
                            {
                                // The extension is taken from the client file name, for example
                                // "scan.pdf" gives ".pdf". It is empty when the name has no
                                // extension.
                                model.MstDocUploadViewModel[i].doc_file_extension = Path.GetExtension(model.MstDocUploadViewModel[i].doc_file_name);
                                model.MstDocUploadViewModel[i].doc_file_data = br.ReadBytes(file.ContentLength);
                            }
                            finally
                            {
                                // Disposing the BinaryReader also closes the request's input
                                // stream. That is harmless here because the bytes have already
                                // been read.
                                br.Dispose();
                            }                            
                        }

                        // doc_file_size is copied from the posted model and is not measured from
                        // the file. is_satisfied starts as null; the approval steps later set a
                        // verdict.
                        context.t_trx_uploaded_document.Add(new t_trx_uploaded_document
                        {
                            id_trx_uploaded_doc = Guid.NewGuid().ToString().ToUpper(),
                            id_trx_license = id_trx_license_var,
                            id_doc_category = model.MstDocUploadViewModel[i].id_doc_category,
                            doc_file_name = model.MstDocUploadViewModel[i].doc_file_name,
                            doc_file_extension = model.MstDocUploadViewModel[i].doc_file_extension,
                            doc_file_data = model.MstDocUploadViewModel[i].doc_file_data,
                            doc_file_size = model.MstDocUploadViewModel[i].doc_file_size,
                            is_satisfied = null,
                            is_active = true,
                            created_by = User.Identity.Name,
                            created_date = DateTime.Now,
                            updated_by = User.Identity.Name,
                            updated_date = DateTime.Now
                        });
                        // The counter moves on once per file key, whether or not a file was
                        // present, so the slots stay lined up with the inputs.
                        i++;
                    }
                    // The catch rethrows the exception unchanged. Nothing is committed, and the
                    // redirect below is not reached.
                    try
                    {
                        context.SaveChanges();
                    }
                    catch (Exception ex)
                    {
                        throw;
                    }
                }
            }
            return RedirectToAction("Index", "Home");
        }

        /// <summary>
        /// Builds the model behind the Approval and Revise views. It also writes ViewBag and
        /// ViewData entries as a side effect, so it must be called from an action before the view
        /// is returned. The license row has to exist, because its fields are read without a null
        /// check.
        /// </summary>
        private CCRPApprovalViewModel GetLicenseDetailBySnAndIdTrxLicense(string sn, string id_trx_license)
        {
            CCRPApprovalViewModel ccrpApproval = new CCRPApprovalViewModel();
            ccrpApproval.TrxLicenseViewModel = TrxLicenseDAL.GetTrxLicenseById(id_trx_license);
            // A history row only exists for applications that were registered with a link to an
            // earlier license. When one is found, that earlier license has to exist in the master
            // table, since its type is read straight away. Without a history row, LicenseType
            // stays unset.
            TrxLicenseHisViewModel trxLicenseHis = TrxLicenseHisDAL.GetDataByIdTrxLicense(id_trx_license);
            MstLicenseViewModel mstLicense;
            if (trxLicenseHis != null)
            {
                mstLicense = MstLicenseDAL.GetDataByLicenseId(trxLicenseHis.id_trx_license_old);
                ccrpApproval.LicenseType = mstLicense.id_license_type;
            }
            // The applicant is found through the license row, not from a request parameter.
            ccrpApproval.Applicant = MstApplicantDAL.GetApplicantById(ccrpApproval.TrxLicenseViewModel.id_applicant);

            ViewBag.aircraft_category_rating = MstLookupDAL.GetAircraftClassRattingList();
            // Ratings and PPC rows are loaded joined with their lookup values for display. Their
            // ids are what Revise later posts back to locate the rows it updates.
            ccrpApproval.TrxLicAircraftCategoryRatingViewModel = TrxLicAircraftCategoryRatingDAL.GetListTrxLicAircraftCategoryRatingWithJoinLookupByLicenseId(id_trx_license);
            ccrpApproval.TrxLicPpcViewModel = TrxLicPpcDAL.GetListTrxLicPpcJoinLookupByLicenseId(id_trx_license);
            ccrpApproval.TrxLicenseNotesViewModel = TrxLicenseNotesDAL.GetListTrxLicenseNotesByLicenseId(id_trx_license);
            // The workflow item is found by serial number. Each POST sends that same number back
            // through TrxWfViewModel.sn to DoActionWorkflow and into the note row.
            ccrpApproval.TrxWfViewModel = TrxWfDAL.GetTrxWfBySn(sn);
            // Each entry carries id_trx_uploaded_doc. The approval POSTs match the reviewer's
            // verdicts by that id, and Revise matches by position and category.
            ccrpApproval.MstDocUploadViewModel = TrxUploadedDocumentDAL.GetListTrxUploadedDocumentByLicenseIdWithJoin(id_trx_license);
            // The upload sub-model is pre-filled with the license id and number. ApprovalAct05
            // reads the extension and size from it when storing the scanned license.
            ccrpApproval.TrxLicenseUploadViewModel = new TrxLicenseUploadViewModel
            {
                id_trx_license = id_trx_license,
                license_no = ccrpApproval.TrxLicenseViewModel.license_no
            };
            ViewBag.License_no = ccrpApproval.TrxLicenseViewModel.license_no;
            ViewData["SKILL02"] = MstMappingSkillLessTimeDAL.GetMinDateBySopTypeAndSkill(ccrpApproval.TrxLicenseViewModel.id_sop_type, "SKILL02");
            ViewData["SKILL03"] = MstMappingSkillLessTimeDAL.GetMinDateBySopTypeAndSkill(ccrpApproval.TrxLicenseViewModel.id_sop_type, "SKILL03");
            return ccrpApproval;
        }

        /// <summary>
        /// Fills the three dropdowns that the approval and revise views share. The aircraft/SIM
        /// list is stored under AircraftOrSIM here, while Register stores the same list under
        /// airsimtypedrop, so each view reads its own key.
        /// </summary>
        private void InitiateData()
        {
            ViewBag.LicenseTypeDrop = new SelectList(MstLookupDAL.GetLicenseTypeList().Where(a => a.id_lookup == "LC02" || a.id_lookup == "LC04" || a.id_lookup == "LC06"), "id_lookup", "lookup_value");  //License Type Category
            ViewBag.AircraftOrSIM = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value"); //DF Type Of AircraftSIM
            ViewBag.PositionOrPIC = new SelectList(MstLookupDAL.GetLookupListByGroup("Position / PIC"), "lookup_value", "lookup_value"); //DF Position Or PIC
        }

        /// <summary>
        /// First review step. It shows the logs and the document form. The flags true, false, true
        /// go to GetWFActions in the same Y, N, R order that the POST reads the buttons.
        /// </summary>
        [CustomAuthorize]
        public ActionResult ApprovalAct01(string p_sn, string p_id_trx_license)
        {
            InitiateData();
            ViewBag.Logs = true;
            ViewBag.UploadDocumentForm = true;
            ViewBag.WFActions = WorkflowAction.GetWFActions(true, false, true);
            var registerForm = GetLicenseDetailBySnAndIdTrxLicense(p_sn, p_id_trx_license);
            registerForm.wf_activity_name = "ACT01";
            return View("Approval", registerForm);
        }

        /// <summary>
        /// Order matters here. The workflow service is asked to act first, and the database is
        /// touched only after it answers "1". Then the license is marked REVISED when R was
        /// pressed, each stored document gets the reviewer's verdict, a remark row is added for
        /// each non-null remark, and a note row is appended, all in one SaveChanges.
        /// </summary>
        [ValidateAntiForgeryToken]
        [HttpPost]
        [AcceptVerbs(HttpVerbs.Post), CustomAuthorize]
        public ActionResult ApprovalAct01(CCRPApprovalViewModel model)
        {
            if (ModelState.IsValid)
            {
                // A submit button is posted only when it is the one clicked. So the presence of
                // its name shows which of Y, N or R the reviewer chose.
                bool btn_Y = (Request.Form["action_Y"] != null) ? true : false;
                bool btn_N = (Request.Form["action_N"] != null) ? true : false;
                bool btn_R = (Request.Form["action_R"] != null) ? true : false;
                // The workflow action code is the kode of the first action GetWFActions returns
                // for the clicked button, which is the same helper the GET used to build those
                // buttons.
                string action = WorkflowAction.GetWFActions(btn_Y, btn_N, btn_R).Select(a => a.kode).FirstOrDefault();

                // Only a revise changes the license status in this step. On Y the license row is
                // not loaded at all, so its status stays as it was.
                string id_wf_status = null;
                if (btn_R)
                {
                    id_wf_status = WorkflowStatus.REVISED;
                }

                // rs starts at "0". Every path that does not get "1" back from the service leaves
                // the database unchanged.
                string rs = "0";
                try
                {
                    //call wf
                    rs = ServiceInterface.DoActionWorkflow(action, model.TrxWfViewModel.sn, Session["appCode"] as string);
                }
                catch (Exception e)
                {
                    // Any exception from the service leads to the error page before anything is
                    // written.
                    return RedirectToAction("InternalError", "Error");
                }

                // Only the exact reply "1" counts as success. Any other reply skips all writes,
                // yet the user still lands on Home with no message.
                if (rs == "1")
                {
                    using (DbEntities context = new DbEntities())
                    {
                        if (btn_R)
                        {
                            t_trx_license t_Lic = context.t_trx_license.Where(x => x.id_trx_license == model.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                            t_Lic.id_wf_status = id_wf_status;
                            t_Lic.updated_by = User.Identity.Name;
                            t_Lic.updated_date = DateTime.Now;
                        }

                        var i = 0;
                        // The document list comes from the DAL, outside this context. Each row is
                        // then loaded again by id inside the context so that its changes are
                        // tracked and saved.
                        List<TrxUploadedDocumentViewModel> doc_list = TrxUploadedDocumentDAL.GetListTrxUploadedDocumentByLicenseId(model.TrxLicenseViewModel.id_trx_license);
                        foreach (var doc in doc_list)
                        {
                            // The verdict and remark are matched by document id. A stored document
                            // that has no matching posted entry gets a null is_satisfied, which
                            // clears any earlier verdict.
                            bool? is_satisfied = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).Select(a => a.is_satisfied).FirstOrDefault();
                            string doc_remark = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).Select(a => a.doc_remark).FirstOrDefault();
                            //Update t_trx_upload
                            t_trx_uploaded_document t_trx_update = context.t_trx_uploaded_document.Where(x => x.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).FirstOrDefault();
                            t_trx_update.is_satisfied = is_satisfied;
                            t_trx_update.updated_by = User.Identity.Name;
                            t_trx_update.updated_date = DateTime.Now;
                            //Insert doc_remark
                            if (doc_remark != null)
                            {
                                // Remarks are appended, never overwritten. Each step that posts a
                                // remark adds a new row, so the history of remarks stays
                                // available.
                                context.t_trx_uploaded_document_remarks.Add(new t_trx_uploaded_document_remarks
                                {
                                    id_trx_uploaded_doc_remarks = Guid.NewGuid().ToString().ToUpper(),
                                    id_trx_uploaded_doc = doc.id_trx_uploaded_doc,
                                    doc_remark = doc_remark,
                                    is_active = true,
                                    created_by = User.Identity.Name,
                                    created_date = DateTime.Now,
                                });
                            }
                            i++;
                        }

                        //Insert Hostory Notes
                        context.t_trx_license_notes.Add(new t_trx_license_notes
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

                        // The license, document and remark changes and the note row added above
                        // all commit in this one SaveChanges. The revise email goes out only after
                        // the save returns.
                        try
                        {
                            context.SaveChanges();
                            if (btn_R == true)//Send email Revise
                            {
                                // The email builder reads created_by, id_license_type and
                                // Applicant from the posted model. Those values must therefore be
                                // posted back from the Approval view.
                                SendEmailRevise(model);
                            }
                        }
                        catch (Exception ex)
                        {
                            // Any exception rethrown here, including one from the email after the
                            // data was already committed, propagates instead of redirecting.
                            throw;
                        }
                    }
                }
            }
            return RedirectToAction("Index", "Home");
        }

        /// <summary>
        /// Second review step. It differs from the first only by also showing the remark log. It
        /// offers the same Y and R buttons and sets activity code "ACT02".
        /// </summary>
        [CustomAuthorize]
        public ActionResult ApprovalAct02(string p_sn, string p_id_trx_license)
        {
            InitiateData();
            ViewBag.Logs = true;
            ViewBag.UploadDocumentForm = true;
            ViewBag.RemarkLog = true;
            ViewBag.WFActions = WorkflowAction.GetWFActions(true, false, true);
            var registerForm = GetLicenseDetailBySnAndIdTrxLicense(p_sn, p_id_trx_license);
            registerForm.wf_activity_name = "ACT02";
            return View("Approval", registerForm);
        }


        /// <summary>
        /// Handles the second review step in the same way as ApprovalAct01: the workflow call comes
        /// first, then, on "1", the revise status, document verdicts, remarks and note, saved
        /// together.
        /// </summary>
        [CustomAuthorize]
        [ValidateAntiForgeryToken]
        [HttpPost]
        [AcceptVerbsAttribute(HttpVerbs.Post)]
        public ActionResult ApprovalAct02(CCRPApprovalViewModel model)
        {
            if (ModelState.IsValid)
            {
                bool btn_Y = (Request.Form["action_Y"] != null) ? true : false;
                bool btn_N = (Request.Form["action_N"] != null) ? true : false;
                bool btn_R = (Request.Form["action_R"] != null) ? true : false;
                string action = WorkflowAction.GetWFActions(btn_Y, btn_N, btn_R).Select(a => a.kode).FirstOrDefault();

                string id_wf_status = null;
                // As in the first step, only R changes the license status, which becomes REVISED.
                if (btn_R)
                {
                    id_wf_status = WorkflowStatus.REVISED;
                }

                string rs = "0";
                try
                {
                    //call wf
                    rs = ServiceInterface.DoActionWorkflow(action, model.TrxWfViewModel.sn, Session["appCode"] as string);
                }
                catch (Exception e)
                {
                    return RedirectToAction("InternalError", "Error");
                }

                // Nothing below runs unless the service replied "1". Only then are any rows
                // written.
                if (rs == "1")
                {
                    using (DbEntities context = new DbEntities())
                    {
                        if (btn_R)
                        {
                            t_trx_license t_Lic = context.t_trx_license.Where(x => x.id_trx_license == model.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                            t_Lic.id_wf_status = id_wf_status;
                            t_Lic.updated_by = User.Identity.Name;
                            t_Lic.updated_date = DateTime.Now;
                        }

                        var i = 0;
                        List<TrxUploadedDocumentViewModel> doc_list = TrxUploadedDocumentDAL.GetListTrxUploadedDocumentByLicenseId(model.TrxLicenseViewModel.id_trx_license);
                        // A stored document that is missing from the posted list has its verdict
                        // reset to null here too.
                        foreach (var doc in doc_list)
                        {
                            bool? is_satisfied = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).Select(a => a.is_satisfied).FirstOrDefault();
                            string doc_remark = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).Select(a => a.doc_remark).FirstOrDefault();
                            //Update t_trx_upload
                            t_trx_uploaded_document t_trx_update = context.t_trx_uploaded_document.Where(x => x.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).FirstOrDefault();
                            t_trx_update.is_satisfied = is_satisfied;
                            t_trx_update.updated_by = User.Identity.Name;
                            t_trx_update.updated_date = DateTime.Now;
                            //Insert doc_remark
                            if (doc_remark != null)
                            {
                                context.t_trx_uploaded_document_remarks.Add(new t_trx_uploaded_document_remarks
                                {
                                    id_trx_uploaded_doc_remarks = Guid.NewGuid().ToString().ToUpper(),
                                    id_trx_uploaded_doc = doc.id_trx_uploaded_doc,
                                    doc_remark = doc_remark,
                                    is_active = true,
                                    created_by = User.Identity.Name,
                                    created_date = DateTime.Now,
                                });
                            }
                            i++;
                        }

                        //Insert Hostory Notes
                        context.t_trx_license_notes.Add(new t_trx_license_notes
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
                            // The revise email is sent only after the save succeeds, and only when
                            // the reviewer pressed R.
                            context.SaveChanges();
                            if (btn_R == true)//Send email Revise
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

        /// <summary>
        /// Final decision step. It offers Y and N, hides the document notes, the remark log and the
        /// upload status, and renames the first action to "Approved". The rename assumes the first
        /// entry returned is the Y action.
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

            var wfActions = WorkflowAction.GetWFActions(true, true, false);
            wfActions[0].name = "Approved";
            ViewBag.WFActions = wfActions;

            var registerForm = GetLicenseDetailBySnAndIdTrxLicense(p_sn, p_id_trx_license);
            registerForm.wf_activity_name = "ACT03";
            return View("Approval", registerForm);
        }


        /// <summary>
        /// Records the final decision. Unlike the earlier steps, the license row is always loaded
        /// and given a new status. Documents are reviewed and a note is appended exactly as before.
        /// No email is sent from this step.
        /// </summary>
        [ValidateAntiForgeryToken]
        [CustomAuthorize]
        [AcceptVerbsAttribute(HttpVerbs.Post)]
        [HttpPost]
        public ActionResult ApprovalAct03(CCRPApprovalViewModel model)
        {
            if (ModelState.IsValid)
            {
                bool btn_Y = (Request.Form["action_Y"] != null) ? true : false;
                bool btn_N = (Request.Form["action_N"] != null) ? true : false;
                bool btn_R = (Request.Form["action_R"] != null) ? true : false;
                string action = WorkflowAction.GetWFActions(btn_Y, btn_N, btn_R).Select(a => a.kode).FirstOrDefault();

                string id_wf_status = null;
                // Y moves the license to PRINT and N to REJECTED. If neither name is posted, the
                // status is written as null.
                if (btn_Y)
                {
                    id_wf_status = WorkflowStatus.PRINT;
                }
                else if (btn_N)
                {
                    id_wf_status = WorkflowStatus.REJECTED;
                }

                string rs = "0";
                try
                {
                    //call wf
                    rs = ServiceInterface.DoActionWorkflow(action, model.TrxWfViewModel.sn, Session["appCode"] as string);
                }
                catch (Exception e)
                {
                    return RedirectToAction("InternalError", "Error");
                }


                if (rs == "1")
                {
                    using (DbEntities context = new DbEntities())
                    {
                        t_trx_license t_Lic = context.t_trx_license.Where(x => x.id_trx_license == model.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                        t_Lic.id_wf_status = id_wf_status;
                        t_Lic.updated_by = User.Identity.Name;
                        t_Lic.updated_date = DateTime.Now;
                        if (btn_Y)
                        {
                            // The issue date is set only on approval, and it is set at the moment
                            // the change is saved.
                            t_Lic.lic_issued_date = DateTime.Now;
                        }

                        var i = 0;
                        List<TrxUploadedDocumentViewModel> doc_list = TrxUploadedDocumentDAL.GetListTrxUploadedDocumentByLicenseId(model.TrxLicenseViewModel.id_trx_license);
                        foreach (var doc in doc_list)
                        {
                            bool? is_satisfied = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).Select(a => a.is_satisfied).FirstOrDefault();
                            string doc_remark = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).Select(a => a.doc_remark).FirstOrDefault();
                            //Update t_trx_upload
                            t_trx_uploaded_document t_trx_update = context.t_trx_uploaded_document.Where(x => x.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).FirstOrDefault();
                            t_trx_update.is_satisfied = is_satisfied;
                            t_trx_update.updated_by = User.Identity.Name;
                            t_trx_update.updated_date = DateTime.Now;
                            //Insert doc_remark
                            if (doc_remark != null)
                            {
                                context.t_trx_uploaded_document_remarks.Add(new t_trx_uploaded_document_remarks
                                {
                                    id_trx_uploaded_doc_remarks = Guid.NewGuid().ToString().ToUpper(),
                                    id_trx_uploaded_doc = doc.id_trx_uploaded_doc,
                                    doc_remark = doc_remark,
                                    is_active = true,
                                    created_by = User.Identity.Name,
                                    created_date = DateTime.Now,
                                });
                            }
                            i++;
                        }

                        //Insert Hostory Notes
                        context.t_trx_license_notes.Add(new t_trx_license_notes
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
                            context.SaveChanges();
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

        /// <summary>
        /// Print step. It shows only the print button and sets activity code "ACT04".
        /// </summary>
        [CustomAuthorize]
        public ActionResult ApprovalAct04(string p_sn, string p_id_trx_license)
        {
            InitiateData();
            ViewBag.Logs = true;
            ViewBag.RemarkLog = true;
            ViewBag.WFActions = WorkflowAction.GetButtonPrint();

            using (DbEntities context = new DbEntities())
            {
                // This stored procedure runs and takes effect at once on every GET of this page,
                // before the details are loaded. Simply opening the page therefore changes data,
                // and the details shown already reflect that change.
                context.sp_set_active_by_ishistory(p_id_trx_license, true, false);
            }

            var registerForm = GetLicenseDetailBySnAndIdTrxLicense(p_sn, p_id_trx_license);
            registerForm.wf_activity_name = "ACT04";
            return View("Approval", registerForm);
        }

        /// <summary>
        /// Moves a printed license on to SCAN. The button is not inspected: the service is always
        /// sent "Y". Only the status and a note row are written.
        /// </summary>
        [ValidateAntiForgeryToken]
        [CustomAuthorize]
        [HttpPost]
        [AcceptVerbsAttribute(HttpVerbs.Post)]
        public ActionResult ApprovalAct04(CCRPApprovalViewModel model)
        {
            if (ModelState.IsValid)
            {
                string id_wf_status = id_wf_status = WorkflowStatus.SCAN;
                string rs = "0";
                try
                {
                    //call wf
                    rs = ServiceInterface.DoActionWorkflow("Y", model.TrxWfViewModel.sn, Session["appCode"] as string);
                }
                catch (Exception e)
                {
                    return RedirectToAction("InternalError", "Error");
                }
                
                if (rs == "1")
                {
                    using (DbEntities context = new DbEntities())
                    {
                        t_trx_license t_Lic = context.t_trx_license.Where(x => x.id_trx_license == model.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                        t_Lic.id_wf_status = id_wf_status;
                        t_Lic.updated_by = User.Identity.Name;
                        t_Lic.updated_date = DateTime.Now;

                        //Insert Hostory Notes
                        context.t_trx_license_notes.Add(new t_trx_license_notes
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
                            context.SaveChanges();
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

        /// <summary>
        /// Scan step. It shows the license scan upload and a finish button.
        /// </summary>
        [CustomAuthorize]
        public ActionResult ApprovalAct05(string p_sn, string p_id_trx_license)
        {
            InitiateData();
            ViewBag.Logs = true;
            ViewBag.UploadLicenseScan = true;
            ViewBag.WFActions = WorkflowAction.GetButtonFinish();
            var registerForm = GetLicenseDetailBySnAndIdTrxLicense(p_sn, p_id_trx_license);
            registerForm.wf_activity_name = "ACT05";
            return View("Approval", registerForm);
        }

        /// <summary>
        /// Finishes the license. The service is always sent "Y". On "1" the status becomes
        /// FINISHED, a note is added, at most one scanned file is stored, and after the save the
        /// delivery email is sent.
        /// </summary>
        [ValidateAntiForgeryToken]
        [AcceptVerbsAttribute(HttpVerbs.Post)]
        [HttpPost]
        [CustomAuthorize]
        public ActionResult ApprovalAct05(CCRPApprovalViewModel model)
        {
            if (ModelState.IsValid)
            {
                string id_wf_status = id_wf_status = WorkflowStatus.FINISHED;
                string rs = "0";
                try
                {
                    //call wf
                    rs = ServiceInterface.DoActionWorkflow("Y", model.TrxWfViewModel.sn, Session["appCode"] as string);
                }
                catch (Exception e)
                {
                    return RedirectToAction("InternalError", "Error");
                }

                
                if (rs == "1")
                {
                    using (DbEntities context = new DbEntities())
                    {
                        t_trx_license t_Lic = context.t_trx_license.Where(x => x.id_trx_license == model.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                        t_Lic.id_wf_status = id_wf_status;
                        t_Lic.updated_by = User.Identity.Name;
                        t_Lic.updated_date = DateTime.Now;

                        //Insert Hostory Notes
                        context.t_trx_license_notes.Add(new t_trx_license_notes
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

                        // Both locals are always assigned before use, because the upload row is
                        // only added inside the non-null branch.
                        string filename = "";
                        Byte[] doc_file_data = null;
                        // The loop stops at the first non-null file. So at most one scan row is
                        // stored, and none when no file part was posted.
                        foreach (string item in Request.Files)
                        {
                            var file = Request.Files[item];
                            if (file != null)
                            {
                                filename = file.FileName;
                                BinaryReader br = new BinaryReader(file.InputStream);
                                try
                                {
                                    doc_file_data = br.ReadBytes(file.ContentLength);
                                }
                                finally
                                {
                                    br.Dispose();
                                }   

                            // The name and bytes come from the file, while the extension and size
                            // come from the posted TrxLicenseUploadViewModel. Its key is a Guid
                            // value.
                            context.t_trx_license_upload.Add(new t_trx_license_upload
                            {
                                id_trx_license_upload = Guid.NewGuid(),
                                id_trx_license = model.TrxLicenseViewModel.id_trx_license,
                                doc_file_name = filename,
                                doc_file_extension = model.TrxLicenseUploadViewModel.doc_file_extension,
                                doc_file_data = doc_file_data,
                                doc_file_size = model.TrxLicenseUploadViewModel.doc_file_size,
                                is_active = true ,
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
                            context.SaveChanges();
                            // The email goes out only after the save returns. An exception from it
                            // is rethrown, but the data is already committed.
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

        /// <summary>
        /// Delivery step. It shows the delivered button and turns on CheckingRegNo for the view.
        /// </summary>
        [CustomAuthorize]
        public ActionResult ApprovalAct06(string p_sn, string p_id_trx_license)
        {
            InitiateData();
            ViewBag.Logs = true;
            ViewBag.WFActions = WorkflowAction.GetButtonDelivered();
            ViewBag.CheckingRegNo = true;
            var registerForm = GetLicenseDetailBySnAndIdTrxLicense(p_sn, p_id_trx_license);
            registerForm.wf_activity_name = "ACT06";
            return View("Approval", registerForm);
        }

        /// <summary>
        /// Records delivery. The service is always sent "Y". On "1" the license becomes DELIVERED,
        /// stores the acceptor's name and ID card value from the posted model, and gets a note.
        /// </summary>
        [ValidateAntiForgeryToken]
        [CustomAuthorize]
        [AcceptVerbsAttribute(HttpVerbs.Post)]
        [HttpPost]
        public ActionResult ApprovalAct06(CCRPApprovalViewModel model)
        {
            if (ModelState.IsValid)
            {
                string id_wf_status = id_wf_status = WorkflowStatus.DELIVERED;
                string rs = "0";
                try
                {
                    //call wf
                    rs = ServiceInterface.DoActionWorkflow("Y", model.TrxWfViewModel.sn, Session["appCode"] as string);
                }
                catch (Exception e)
                {
                    return RedirectToAction("InternalError", "Error");
                }

                
                if (rs == "1")
                {
                    using (DbEntities context = new DbEntities())
                    {
                        t_trx_license t_Lic = context.t_trx_license.Where(x => x.id_trx_license == model.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                        t_Lic.id_wf_status = id_wf_status;
                        t_Lic.updated_by = User.Identity.Name;
                        t_Lic.updated_date = DateTime.Now;
                        t_Lic.accepted_by = model.TrxLicenseViewModel.accepted_by;
                        t_Lic.id_card_accepted = model.TrxLicenseViewModel.id_card_accepted;

                        //Insert Hostory Notes
                        context.t_trx_license_notes.Add(new t_trx_license_notes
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
                            context.SaveChanges();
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

        /// <summary>
        /// Lets the applicant correct a license sent back for revision. No activity code is set,
        /// and the Revise view gets the maximum upload size.
        /// </summary>
        [CustomAuthorize]
        public ActionResult Revise(string p_sn, string p_id_trx_license)
        {
            InitiateData();
            var registerForm = GetLicenseDetailBySnAndIdTrxLicense(p_sn, p_id_trx_license);
            ViewBag.DocUploadFileSize = MstParameterDAL.GetDataById("MAX_FILE_UPLOAD_SIZE").param_value;
            return View(registerForm);
        }

        /// <summary>
        /// Applies the applicant's corrections. An invalid model returns to Home before the
        /// workflow is called. After "1" from the service, it sets the status to INPROGRESS and
        /// updates flying hours, ratings and PPC rows. It replaces the files of documents that were
        /// marked unsatisfied, appends a note, and commits once.
        /// </summary>
        [ValidateAntiForgeryToken]
        [CustomAuthorize]
        [AcceptVerbsAttribute(HttpVerbs.Post)]
        [HttpPost]
        public ActionResult Revise(CCRPApprovalViewModel model)
        {
            if (!ModelState.IsValid)
            {
                return RedirectToAction("Index", "Home");
            }

            string rs = "0";
            try
            {
                //call wf
                rs = ServiceInterface.DoActionWorkflow("Y", model.TrxWfViewModel.sn, User.Identity.Name);
            }
            catch (Exception e)
            {
                return RedirectToAction("InternalError", "Error");
            }
            if (rs == "1")
            {
                if (ModelState.IsValid)
                {
                    using (DbEntities context = new DbEntities())
                    {
                        // Each Where(...).FirstOrDefault() runs its own query, but the context
                        // hands back the same tracked entity every time. All four assignments
                        // therefore land on one row, and SaveChanges writes them together.
                        context. t_trx_license .Where(x => x.id_trx_license == model.TrxLicenseViewModel.id_trx_license).FirstOrDefault().id_wf_status = WorkflowStatus.INPROGRESS;
                        context.t_trx_license.Where(x => x.id_trx_license == model.TrxLicenseViewModel.id_trx_license).FirstOrDefault().updated_by = User.Identity.Name;
                        context.t_trx_license.Where(x => x.id_trx_license == model.TrxLicenseViewModel.id_trx_license).FirstOrDefault().updated_date = DateTime.Now;

                        context.t_trx_license.Where(x => x.id_trx_license == model.TrxLicenseViewModel.id_trx_license).FirstOrDefault().total_flying_hours = model.TrxLicenseViewModel.total_flying_hours;

                        // Both lists may be null when the form posts no rows; the null checks skip
                        // the loop in that case. Only existing rows are updated here, and no new
                        // rating or PPC rows are created.
                        if (model.TrxLicAircraftCategoryRatingViewModel != null)
                        foreach (var item in model.TrxLicAircraftCategoryRatingViewModel)
                        {
                            // The lookup returns the first posted item with the same id, so the
                            // stored row updated is the one whose id was posted. If two posted
                            // items share an id, both write to that row in turn and the later
                            // one's values win.
                            var oldData = model.TrxLicAircraftCategoryRatingViewModel.Where(a => a.id_trx_category_rating == item.id_trx_category_rating).FirstOrDefault();
                            context.t_trx_lic_aircraft_category_rating.Where(x => x.id_trx_category_rating == oldData.id_trx_category_rating).FirstOrDefault().id_class_rating = item.id_class_rating;
                            context.t_trx_lic_aircraft_category_rating.Where(x => x.id_trx_category_rating == oldData.id_trx_category_rating).FirstOrDefault().issued_date = item.issued_date;
                            context.t_trx_lic_aircraft_category_rating.Where(x => x.id_trx_category_rating == oldData.id_trx_category_rating).FirstOrDefault().updated_by = User.Identity.Name;
                            context.t_trx_lic_aircraft_category_rating.Where(x => x.id_trx_category_rating == oldData.id_trx_category_rating).FirstOrDefault().updated_date = DateTime.Now;
                        }

                        if (model.TrxLicPpcViewModel != null)
                        foreach (var item in model.TrxLicPpcViewModel)
                        {
                            // Unlike Register, the checked and expired dates here come from the
                            // posted row.
                            var oldPPC = model.TrxLicPpcViewModel.Where(a => a.id_trx_lic_ppc == item.id_trx_lic_ppc).FirstOrDefault();
                            context.t_trx_lic_ppc.Where(x => x.id_trx_lic_ppc == oldPPC.id_trx_lic_ppc).FirstOrDefault().ppc_type_rating = item.ppc_type_rating;
                            context.t_trx_lic_ppc.Where(x => x.id_trx_lic_ppc == oldPPC.id_trx_lic_ppc).FirstOrDefault().id_air_sim_type = item.id_air_sim_type;
                            context.t_trx_lic_ppc.Where(x => x.id_trx_lic_ppc == oldPPC.id_trx_lic_ppc).FirstOrDefault().checked_date = item.checked_date;
                            context.t_trx_lic_ppc.Where(x => x.id_trx_lic_ppc == oldPPC.id_trx_lic_ppc).FirstOrDefault().expired_date = item.expired_date;
                            context.t_trx_lic_ppc.Where(x => x.id_trx_lic_ppc == oldPPC.id_trx_lic_ppc).FirstOrDefault().ppc_pic = item.ppc_pic;
                            context.t_trx_lic_ppc.Where(x => x.id_trx_lic_ppc == oldPPC.id_trx_lic_ppc).FirstOrDefault().updated_by = User.Identity.Name;
                            context.t_trx_lic_ppc.Where(x => x.id_trx_lic_ppc == oldPPC.id_trx_lic_ppc).FirstOrDefault().updated_date = DateTime.Now;
                        }

                        var i = 0;
                        foreach (var doc in model.MstDocUploadViewModel)
                        {
                            // The entry found is the first posted one with the same category as
                            // position i. For example, if entries 0 and 1 share a category, the
                            // check for position 1 uses entry 0's verdict and document id.
                            var OldUploadedDocument = model.MstDocUploadViewModel.Where(a => a.id_doc_category == model.MstDocUploadViewModel[i].id_doc_category).FirstOrDefault();
                            // Only documents with a verdict of false are replaced. Those still
                            // null (unreviewed) or true are left alone.
                            if (OldUploadedDocument.is_satisfied == false && OldUploadedDocument.is_satisfied != null)
                            {                                
                                // The file is looked up by position, for example "[0].File" or
                                // "[2].File", so the inputs must be numbered in the same order as
                                // MstDocUploadViewModel.
                                var file = Request.Files["[" + i + "].File"];
                                if (file != null)
                                {
                                    model.MstDocUploadViewModel[i].doc_file_name = file.FileName;
                                    BinaryReader br = new BinaryReader(file.InputStream);
                                    try
                                    {
                                        model.MstDocUploadViewModel[i].doc_file_data = br.ReadBytes(file.ContentLength);
                                    }
                                    finally
                                    {
                                        br.Dispose();
                                    }                                    
                                }

                                // The updated_by and updated_date fields are stamped for every
                                // rejected document, even when no new file was sent.
                                context.t_trx_uploaded_document.Where(x => x.id_trx_uploaded_doc == OldUploadedDocument.id_trx_uploaded_doc).FirstOrDefault().updated_by = User.Identity.Name;
                                context.t_trx_uploaded_document.Where(x => x.id_trx_uploaded_doc == OldUploadedDocument.id_trx_uploaded_doc).FirstOrDefault().updated_date = DateTime.Now;
                                // Content is replaced only when a non-empty file arrived. The
                                // extension and size come from the posted model, not from the
                                // file.
                                if (file != null && file.ContentLength > 0)
                                {
                                    context.t_trx_uploaded_document.Where(x => x.id_trx_uploaded_doc == OldUploadedDocument.id_trx_uploaded_doc).FirstOrDefault().doc_file_name = model.MstDocUploadViewModel[i].doc_file_name;
                                    context.t_trx_uploaded_document.Where(x => x.id_trx_uploaded_doc == OldUploadedDocument.id_trx_uploaded_doc).FirstOrDefault().doc_file_extension = model.MstDocUploadViewModel[i].doc_file_extension;
                                    context.t_trx_uploaded_document.Where(x => x.id_trx_uploaded_doc == OldUploadedDocument.id_trx_uploaded_doc).FirstOrDefault().doc_file_data = model.MstDocUploadViewModel[i].doc_file_data;
                                    context.t_trx_uploaded_document.Where(x => x.id_trx_uploaded_doc == OldUploadedDocument.id_trx_uploaded_doc).FirstOrDefault().doc_file_size = model.MstDocUploadViewModel[i].doc_file_size;
                                }
                            }
                            i++;
                        }

                        //Insert Hostory Notes
                        context.t_trx_license_notes.Add(new t_trx_license_notes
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

                        // All the revision changes and the note commit together. No email is sent
                        // from this step.
                        try
                        {
                            context.SaveChanges();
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

        /// <summary>
        /// Builds the delivery email model and hands it to MstEmailDAL.DeliveredEmailToUser. The
        /// license and applicant come from the posted model, and the user record is found from the
        /// license's created_by. The SenderEmail and ImagePath app settings must both exist,
        /// because ToString is called on them. The caller ignores the returned model.
        /// </summary>
        private MstEmailViewModel SendEmail(CCRPApprovalViewModel model)
        {
            MstEmailViewModel Email = new MstEmailViewModel();
            Email.TrxLicense = model.TrxLicenseViewModel;
            Email.Applicant = model.Applicant;
            Email.MstUser = MstUserDAL.GetMstUserByUsername(model.TrxLicenseViewModel.created_by);
            Email.CertificateName = MstLookupDAL.GetLookupAbbrByIdLookup(model.TrxLicenseViewModel.id_license_type);
            Email.SenderEmail = ConfigurationManager.AppSettings["SenderEmail"].ToString();
            Email.ImagePath = ConfigurationManager.AppSettings["ImagePath"].ToString();
            // The PDF link is built as an absolute URL using the current request's scheme, so it
            // still works when opened from an email outside the site.
            Email.PdfPath = Url.Action("GetPDFReport", "Reports", new { id_trx_license = model.TrxLicenseViewModel.id_trx_license }, Request.Url.Scheme).ToString();		
            MstEmailDAL.DeliveredEmailToUser(Email);
            return Email;
        }

        /// <summary>
        /// Builds the revise email like SendEmail, with two additions: the list of documents to
        /// resend, loaded by license id, and an absolute link to the login page. It is handed to
        /// MstEmailDAL.RevisedEmailToUser, and the returned model is ignored by its callers.
        /// </summary>
        private MstEmailViewModel SendEmailRevise(CCRPApprovalViewModel model)
        {
            MstEmailViewModel Email = new MstEmailViewModel();
            Email.TrxLicense = model.TrxLicenseViewModel;
            Email.Applicant = model.Applicant;
            Email.MstDocUploadViewModel = TrxUploadedDocumentDAL.GetDocUploadForEmailRevaise(Email.TrxLicense.id_trx_license);
            Email.MstUser = MstUserDAL.GetMstUserByUsername(model.TrxLicenseViewModel.created_by);
            Email.CertificateName = MstLookupDAL.GetLookupAbbrByIdLookup(model.TrxLicenseViewModel.id_license_type);
            Email.SenderEmail = ConfigurationManager.AppSettings["SenderEmail"].ToString();
            Email.ImagePath = ConfigurationManager.AppSettings["ImagePath"].ToString();
            Email.PdfPath = Url.Action("GetPDFReport", "Reports", new { id_trx_license = model.TrxLicenseViewModel.id_trx_license }, Request.Url.Scheme).ToString();		
            Email.UrlPath = Url.Action("Login", "Account", null, Request.Url.Scheme);
            MstEmailDAL.RevisedEmailToUser(Email);
            return Email;
        }
    }
}
