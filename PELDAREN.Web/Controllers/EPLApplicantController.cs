/*
 * Moves one license application through its life. An applicant registers a draft with exam rows
 * and supporting files, then staff move it through numbered workflow steps. Each step's GET loads
 * the same detail model through GetLicenseDetailBySnAndIdTrxLicense, keyed by a workflow serial
 * number and the license id, and renders the shared Approval view. Each POST first asks the
 * external workflow service to act on that serial number and writes to the database only when the
 * service answers "1". It then updates the license status, document verdicts and a notes row in
 * one SaveChanges. Revisions and the finished license trigger emails built from the same model.
 */
using PELDAREN.DAL;
using PELDAREN.Helpers;
using PELDAREN.Models;
using PELDAREN.ViewModels;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace PELDAREN.Web.Controllers
{
    /// <summary>
    /// Actions come in GET/POST pairs that share a name. The GET sets ViewBag flags and a list of
    /// workflow buttons that are passed to the view. The matching POST performs that workflow step
    /// and always ends with a redirect.
    /// </summary>
    public class EPLApplicantController : Controller
    {
        #region Views
        /// <summary>
        /// Read-only entry point for a license and workflow item. No ViewBag.WFActions list is set
        /// here, unlike the numbered steps.
        /// </summary>
        [CustomAuthorize]
        public ActionResult Views(string p_sn, string p_id_trx_license)
        {
            // The document status, upload note and note-entry flags are turned off, while the
            // upload form and accepted-by name flags are turned on, before the model is loaded.
            ViewBag.documentUploadStatus = false;
            ViewBag.UploadDocumentForm = true;
            ViewBag.documentUploadNote = false;
            ViewBag.CreateNote = false;
            ViewBag.ViewAcceptName = true;

            // p_sn is the workflow serial number and p_id_trx_license is the license key. Both are
            // handed unchanged to the shared loader.
            EPLApprovalViewModel model = GetLicenseDetailBySnAndIdTrxLicense(p_sn, p_id_trx_license);
            // ACTV is the activity name used only by this read-only action. The numbered steps set
            // ACT01 to ACT05.
            model.wf_activity_name = "ACTV";

            return View("Approval", model);
        }
        #endregion

        #region User
        /// <summary>
        /// GET for a new application. id_sop_type selects the license hierarchy, and id_applicant
        /// is copied straight onto the form model.
        /// </summary>
        [CustomAuthorize]
        public ActionResult Register(string id_applicant, string id_sop_type)
        {
            EPLRegisterFormViewModel model = new EPLRegisterFormViewModel();
            TrxLicEpcViewModel TrxLicEpcViewModel = new TrxLicEpcViewModel();
            // The license category, license type and SOP type ids on the form all come from this
            // lookup, so the values posted back are the ones read here.
            MstHierarchyLicenseViewModel MstHierarchyLicenseViewModel = MstHierarchyLicenseDAL.GetDataBySopType(id_sop_type);

            model.id_applicant = id_applicant;
            model.id_license_category = MstHierarchyLicenseViewModel.id_license_category;
            model.id_license_type = MstHierarchyLicenseViewModel.id_license_type;
            model.id_sop_type = MstHierarchyLicenseViewModel.id_sop_type;
            // The required-document list is keyed by SOP type. Its order fixes the index i that
            // the POST uses to pair each entry with the file field named "[i].File".
            model.MstDocUploadViewModel = MstLookupDAL.GetDocListByLookupId(MstHierarchyLicenseViewModel.id_sop_type);
            model.Applicant = MstApplicantDAL.GetApplicantById(id_applicant);
            model.TrxLicEpcViewModel = new List<TrxLicEpcViewModel>();
            // One exam row is seeded so the form starts with a row. Its expiry defaults to six
            // months after server time. AddMonths clamps to the last day of a shorter month, so a
            // start on the 31st lands on the 30th or earlier.
            model.TrxLicEpcViewModel.Add(new TrxLicEpcViewModel { expiry_date = DateTime.Now.AddMonths(6) });

            List<MstLookupViewModel> ListMstLookupViewModel = MstLookupDAL.GetLevel();

            // The maximum upload size is read from the parameter table as its raw string value and
            // handed to the view as stored.
            ViewBag.DocUploadFileSize = MstParameterDAL.GetDataById("MAX_FILE_UPLOAD_SIZE").param_value;
            // Exam-level choices for the drop-down use id_lookup as the value and lookup_value as
            // the text. The POST rebuilds this list when it re-renders the form.
            ViewBag.lavel = new SelectList(ListMstLookupViewModel, "id_lookup", "lookup_value");

            // The minimum date for skill SKILL10 under this SOP type is read from the skill
            // mapping table and passed to the view through ViewData.
            ViewData["SKILL10"] = MstMappingSkillLessTimeDAL.GetMinDateBySopTypeAndSkill(id_sop_type, "SKILL10");

            return View(model);
        }

        /// <summary>
        /// Creates the license, its exam rows and its document rows from the posted form. On
        /// success it redirects home; otherwise it shows the form again.
        /// </summary>
        [CustomAuthorize]
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult Register(EPLRegisterFormViewModel model)
        {
            TrxLicEpcViewModel TrxLicEpcViewModel = new TrxLicEpcViewModel();

            // When validation fails nothing is written, and control falls through to re-render the
            // form with the posted model.
            if (ModelState.IsValid)
            {
                // The license, exam and document rows are all added to one context, so the single
                // SaveChanges below commits them together or not at all.
                using (var context = new DbEntities())
                {
                    //t_trx_license
                    var id_trx_license = Guid.NewGuid().ToString();
                    // The new license starts as a draft with status NEW. The GUID string generated
                    // above is reused as the foreign key on every child row below.
                    context.t_trx_license.Add(new t_trx_license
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

                    //t_trx_lic_epc
                    foreach (var item in model.TrxLicEpcViewModel)
                    {
                        // Adds one exam row per posted entry, each with its own GUID. Only SOP
                        // type and license type are copied from the parent; category is not.
                        context.t_trx_lic_epc.Add(new t_trx_lic_epc
                        {
                            id_trx_lic_epc = Guid.NewGuid().ToString(),
                            id_trx_license = id_trx_license,
                            id_sop_type = model.id_sop_type,
                            id_license_type = model.id_license_type,
                            level = item.level,
                            date_of_exam = item.date_of_exam,
                            expiry_date = item.expiry_date,
                            is_active = true,
                            created_by = User.Identity.Name,
                            created_date = DateTime.Now,
                            updated_by = User.Identity.Name,
                            updated_date = DateTime.Now
                        });
                    }

                    //Add new file to model
                    int i = 0;
                    // Documents are paired with uploads by position. Entry 0 reads the field
                    // "[0].File", entry 1 reads "[1].File", and so on. The posted list must
                    // therefore keep the order the GET rendered.
                    foreach (var item in model.MstDocUploadViewModel)
                    {
                        // When no field with that name was posted, the indexer returns null, and
                        // the entry keeps whatever name, extension and bytes came with the model.
                        var file = Request.Files["[" + i + "].File"];
                        if (file != null)
                        {
                            // The extension is taken from the client's file name. For example,
                            // "scan.PDF" gives ".PDF" with its case kept.
                            model.MstDocUploadViewModel[i].doc_file_name = file.FileName;
                            using (var reader = new BinaryReader(file.InputStream))
                            {
                                model.MstDocUploadViewModel[i].doc_file_extension = Path.GetExtension(model.MstDocUploadViewModel[i].doc_file_name);
                                // ContentLength bytes are read from the upload stream. The size
                                // stored below comes from the model's doc_file_size, not from this
                                // length.
                                model.MstDocUploadViewModel[i].doc_file_data = reader.ReadBytes(file.ContentLength);
                            }
                        }

                        // A document row is added for every listed entry, whether or not a file
                        // was posted, and each row gets an upper-case GUID key.
                        var t_trx_uploaded_document = new t_trx_uploaded_document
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

                        context.t_trx_uploaded_document.Add(t_trx_uploaded_document);

                        // i advances once per entry, so it stays in step with the foreach for the
                        // index-based lookups above.
                        i = i + 1;
                    }

                    // Any exception from the save becomes a model error carrying its message. The
                    // form then re-renders with the posted data instead of redirecting.
                    try
                    {
                        context.SaveChanges();
                        return RedirectToAction("Index", "Home");
                    }
                    catch (Exception e)
                    {
                        ModelState.AddModelError("", e.Message);
                    }
                }
            }


            // The level list is rebuilt because ViewBag does not carry over between requests. The
            // upload size and SKILL10 values that the GET sets are not rebuilt here.
            List<MstLookupViewModel> ListMstLookupViewModel = MstLookupDAL.GetLevel();
            ViewBag.lavel = new SelectList(ListMstLookupViewModel, "id_lookup", "lookup_value");

            return View(model);
        }
        #endregion

        #region APPROVAL

        /// <summary>
        /// Loads everything the Approval and Revise views show for one license and one workflow
        /// item. The license is read first because the applicant lookup needs its id_applicant and
        /// the upload model copies its license_no. Documents come from a joined query, while the
        /// POST handlers re-read them by license id with a plain query. ViewBag.License_no and
        /// ViewData SKILL10 are set as side effects, so callers depend on it running in their own
        /// request.
        /// </summary>
        private EPLApprovalViewModel GetLicenseDetailBySnAndIdTrxLicense(string sn, string id_trx_license)
        {
            EPLApprovalViewModel model = new EPLApprovalViewModel();
            model.SerialNumber = sn;

            /*get detail data*/
            model.TrxLicenseViewModel = TrxLicenseDAL.GetTrxLicenseById(id_trx_license);
            model.Applicant = MstApplicantDAL.GetApplicantById(model.TrxLicenseViewModel.id_applicant);
            model.TrxLicEpcViewModel = TrxLicEpcDAL.GetListTrxLicEpcByLicenseId(id_trx_license);
            // Workflow data is fetched by serial number. Every POST reads sn back from
            // TrxWfViewModel, so the view must post it.
            model.TrxWfViewModel = TrxWfDAL.GetTrxWfBySn(sn);
            model.MstDocUploadViewModel = TrxUploadedDocumentDAL.GetListTrxUploadedDocumentByLicenseIdWithJoin(id_trx_license);
            model.TrxLicenseNotesViewModel = TrxLicenseNotesDAL.GetListTrxLicenseNotesByLicenseId(id_trx_license);
            // This model is seeded with only the license id and number. The ACT05 POST reads
            // doc_file_extension and doc_file_size from it when storing the scanned license.
            model.TrxLicenseUploadViewModel = new TrxLicenseUploadViewModel { id_trx_license = id_trx_license, license_no = model.TrxLicenseViewModel.license_no };
            /*get detail data*/            

            ViewBag.License_no = model.TrxLicenseViewModel.license_no;
            // SKILL10 is looked up with the license's own SOP type, the same way the Register GET
            // does with its query value.
            ViewData["SKILL10"] = MstMappingSkillLessTimeDAL.GetMinDateBySopTypeAndSkill(model.TrxLicenseViewModel.id_sop_type, "SKILL10");
            return model;
        }

        private void InitiateData()
        {
        }

        #region ACT01 "Verify Document"
        /// <summary>
        /// GET for the document verification step. WorkflowAction.GetWFActions takes the flags in
        /// Y, N, R order, matching the POST, so (true, false, true) offers the Y and R actions.
        /// </summary>
        [CustomAuthorize]
        public ActionResult ApprovalAct01(string p_sn, string p_id_trx_license)
        {
            InitiateData();
            ViewBag.Logs = true;
            ViewBag.UploadDocumentForm = true;
            ViewBag.WFActions = WorkflowAction.GetWFActions(true, false, true);
            
            var model = GetLicenseDetailBySnAndIdTrxLicense(p_sn, p_id_trx_license);
            model.wf_activity_name = "ACT01";

            // Only this step passes the SOP type to the view on its own.
            ViewBag.sop_type = model.TrxLicenseViewModel.id_sop_type;

            return View("Approval", model);
        }

        /// <summary>
        /// Verification POST. It turns the pressed button into an action code, calls the workflow
        /// service, and on success stores document verdicts, remarks, a notes row and, for a
        /// revision, the REVISED status and an email.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        [AcceptVerbs(HttpVerbs.Post)]
        [CustomAuthorize]
        public ActionResult ApprovalAct01(EPLApprovalViewModel model)
        {
            // When validation fails nothing is called or saved, and the user is still redirected
            // home.
            if (ModelState.IsValid)
            {
                //get action workflow
                bool action_Y = Request.Form["action_Y"] != null;
                bool action_N = Request.Form["action_N"] != null;
                bool action_R = Request.Form["action_R"] != null;

                // The same helper that builds the buttons maps the pressed flags to a list. The
                // first entry's kode is the action code sent to the workflow service.
                string action = WorkflowAction.GetWFActions(action_Y, action_N, action_R).Select(a => a.kode).FirstOrDefault();

                string id_wf_status = null;

                //REVISED
                if (action_R == true)
                {
                    // Only a revision changes the license status in this step. Approving leaves
                    // the stored id_wf_status as it was.
                    id_wf_status = WorkflowStatus.REVISED;
                }

                string msg = "0";
                try
                {
                    // The workflow service acts on the item with this sn using the session's
                    // appCode. Any exception ends on the error page before the database is
                    // touched.
                    msg = Services.ServiceInterface.DoActionWorkflow(action, model.TrxWfViewModel.sn, Session["appCode"] as string);
                }
                catch (Exception e)
                {
                    return RedirectToAction("InternalError", "Error");
                }

                // Only the reply "1" counts as success. Any other reply skips every database write
                // and still redirects home.
                if (msg == "1")
                {
                    #region eksekusi_SP
                    using (var context = new DbEntities())
                    {
                        if (action_R == true)
                        {
                            // The license is loaded through the context so the change is tracked
                            // and written by the SaveChanges further down.
                            var t_trx_license = context.t_trx_license.Where(x => x.id_trx_license == model.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                            t_trx_license.id_wf_status = id_wf_status;
                            t_trx_license.updated_by = User.Identity.Name;
                            t_trx_license.updated_date = DateTime.Now;
                        }

                        int i = 0;
                        // Stored documents are read by license id rather than taken from the post,
                        // so only rows belonging to this license are updated.
                        List<TrxUploadedDocumentViewModel> TrxUploadedDocumentViewModel = TrxUploadedDocumentDAL.GetListTrxUploadedDocumentByLicenseId(model.TrxLicenseViewModel.id_trx_license);
                        foreach (var doc in TrxUploadedDocumentViewModel)
                        {
                            // The posted verdict is matched by document id. A stored document with
                            // no posted entry gets null for both verdict and remark, which
                            // overwrites any earlier verdict with null.
                            bool? is_satisfied = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).Select(a => a.is_satisfied).FirstOrDefault();
                            string doc_remark = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).Select(a => a.doc_remark).FirstOrDefault();

                            t_trx_uploaded_document t_trx_uploaded_document = context.t_trx_uploaded_document.Where(x => x.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).FirstOrDefault();
                            t_trx_uploaded_document.is_satisfied = is_satisfied;
                            t_trx_uploaded_document.updated_by = User.Identity.Name;
                            t_trx_uploaded_document.updated_date = DateTime.Now;

                            // A remark row is appended only when remark text was posted. Earlier
                            // remarks stay, so each document builds a remark history.
                            if (doc_remark != null)
                            {
                                context.t_trx_uploaded_document_remarks.Add(new t_trx_uploaded_document_remarks
                                {
                                    id_trx_uploaded_doc_remarks = Guid.NewGuid().ToString().ToUpper(),
                                    id_trx_uploaded_doc = doc.id_trx_uploaded_doc,
                                    doc_remark = doc_remark,
                                    is_active = true,
                                    created_by = User.Identity.Name,
                                    created_date = DateTime.Now
                                });
                            }

                            i = i + 1;
                        }

                        // Every successful step adds one notes row tied to the serial number, even
                        // when Notes is empty.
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
                            // The revision email goes out only after the save succeeds. An
                            // exception from the email is caught by the same handler and shows the
                            // error page, although the changes are already committed.
                            context.SaveChanges();
                            if (action_R == true)
                            {
                                SendEmailRevise(model);
                            }
                        }
                        catch (Exception e)
                        {
                            return RedirectToAction("InternalError", "Error");
                        }
                    }
                    #endregion
                }
            }

            return RedirectToAction("Index", "Home");
        }
        #endregion

        #region ACT02 "Check ATPL"
        /// <summary>
        /// GET for the ATPL check. It offers the same Y and R actions as ACT01 and also passes the
        /// RemarkLog flag.
        /// </summary>
        [CustomAuthorize]
        public ActionResult ApprovalAct02(string p_sn, string p_id_trx_license)
        {
            InitiateData();
            ViewBag.Logs = true;
            ViewBag.UploadDocumentForm = true;
            ViewBag.RemarkLog = true;
            ViewBag.WFActions = WorkflowAction.GetWFActions(true, false, true);

            var model = GetLicenseDetailBySnAndIdTrxLicense(p_sn, p_id_trx_license);

            model.wf_activity_name = "ACT02";

            return View("Approval", model);
        }

        /// <summary>
        /// This POST runs the same sequence as ACT01, line for line: button flags to action code,
        /// workflow call, and on "1" the optional REVISED status, document verdicts and remarks, a
        /// notes row and the revision email.
        /// </summary>
        [ValidateAntiForgeryToken]
        [AcceptVerbs(HttpVerbs.Post)]
        [HttpPost]
        [CustomAuthorize]
        public ActionResult ApprovalAct02(EPLApprovalViewModel model)
        {
            if (ModelState.IsValid)
            {
                //get action workflow
                bool action_Y = Request.Form["action_Y"] != null;
                bool action_N = Request.Form["action_N"] != null;
                // Only the presence of the button name matters. The value posted with it is not
                // read.
                bool action_R = Request.Form["action_R"] != null;

                string action = WorkflowAction.GetWFActions(action_Y, action_N, action_R).Select(a => a.kode).FirstOrDefault();

                string id_wf_status = null;

                //REVISED
                if (action_R == true)
                {
                    id_wf_status = WorkflowStatus.REVISED;
                }
              
                string msg = "0";

                try
                {
                    // The serial number and appCode come from the posted model and the session, as
                    // in ACT01.
                    msg = Services.ServiceInterface.DoActionWorkflow(action, model.TrxWfViewModel.sn, Session["appCode"] as string);
                }
                catch (Exception e)
                {
                    return RedirectToAction("InternalError", "Error");
                }

                // A reply other than "1" leaves the database untouched, and the user still goes
                // home.
                if (msg == "1")
                {
                    #region eksekusi_SP
                    using (var context = new DbEntities())
                    {
                        if (action_R == true)
                        {
                            var t_trx_license = context.t_trx_license.Where(x => x.id_trx_license == model.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                            t_trx_license.id_wf_status = id_wf_status;
                            t_trx_license.updated_by = User.Identity.Name;
                            t_trx_license.updated_date = DateTime.Now;
                        }

                        int i = 0;
                        List<TrxUploadedDocumentViewModel> TrxUploadedDocumentViewModel = TrxUploadedDocumentDAL.GetListTrxUploadedDocumentByLicenseId(model.TrxLicenseViewModel.id_trx_license);
                        foreach (var doc in TrxUploadedDocumentViewModel)
                        {
                            // As in ACT01, a stored document missing from the post has its verdict
                            // set to null.
                            bool? is_satisfied = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).Select(a => a.is_satisfied).FirstOrDefault();
                            string doc_remark = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).Select(a => a.doc_remark).FirstOrDefault();

                            t_trx_uploaded_document t_trx_uploaded_document = context.t_trx_uploaded_document.Where(x => x.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).FirstOrDefault();
                            t_trx_uploaded_document.is_satisfied = is_satisfied;
                            t_trx_uploaded_document.updated_by = User.Identity.Name;
                            t_trx_uploaded_document.updated_date = DateTime.Now;

                            if (doc_remark != null)
                            {
                                context.t_trx_uploaded_document_remarks.Add(new t_trx_uploaded_document_remarks
                                {
                                    id_trx_uploaded_doc_remarks = Guid.NewGuid().ToString().ToUpper(),
                                    id_trx_uploaded_doc = doc.id_trx_uploaded_doc,
                                    doc_remark = doc_remark,
                                    is_active = true,
                                    created_by = User.Identity.Name,
                                    created_date = DateTime.Now
                                });
                            }

                            i = i + 1;
                        }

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
                            // The email is sent only for a revision and only after the commit.
                            if (action_R == true)
                            {
                                SendEmailRevise(model);
                            }
                        }
                        catch (Exception e)
                        {
                            return RedirectToAction("InternalError", "Error");
                        }
                    }
                    #endregion
                }
            }

            return RedirectToAction("Index", "Home");
        }
        #endregion

        #region ACT03 "Print License"
        /// <summary>
        /// GET for the print step. The flags (true, true, false) offer Y and N. The first entry is
        /// renamed "Approved" before the list goes to the view, so index 0 must exist.
        /// </summary>
        [CustomAuthorize]
        public ActionResult ApprovalAct03(string p_sn, string p_id_trx_license)
        {
            InitiateData();
            ViewBag.Logs = true;
            ViewBag.UploadDocumentForm = true;
            ViewBag.documentUploadNote = false;
            // Remarks and the document status column are switched off for this step, while logs
            // and the upload form stay on.
            ViewBag.RemarkLog = false;
            ViewBag.documentUploadStatus = false;

            List<WorkflowAction> WorkflowAction = Helpers.WorkflowAction.GetWFActions(true, true, false);
            WorkflowAction[0].name = "Approved";

            ViewBag.WFActions = WorkflowAction;

            var model = GetLicenseDetailBySnAndIdTrxLicense(p_sn, p_id_trx_license);
            model.wf_activity_name = "ACT03";

            return View("Approval", model);
        }

        /// <summary>
        /// Print POST. It records approval as PRINT with an issue date, or rejection as REJECTED,
        /// along with document verdicts and a notes row. No email is sent.
        /// </summary>
        [HttpPost]
        [AcceptVerbs(HttpVerbs.Post)]
        [ValidateAntiForgeryToken]
        [CustomAuthorize]
        public ActionResult ApprovalAct03(EPLApprovalViewModel model)
        {
            if (ModelState.IsValid)
            {
                //get action workflow
                bool action_Y = Request.Form["action_Y"] != null;
                bool action_N = Request.Form["action_N"] != null;
                bool action_R = Request.Form["action_R"] != null;

                string action = WorkflowAction.GetWFActions(action_Y, action_N, action_R).Select(a => a.kode).FirstOrDefault();

                string id_wf_status = null;
                // Y marks the license PRINT and N marks it REJECTED. If neither name is posted,
                // id_wf_status stays null, and null is what gets written below.
                if (action_Y == true)
                {
                    id_wf_status = WorkflowStatus.PRINT;
                }

                //REJECTED
                else if (action_N == true)
                {
                    id_wf_status = WorkflowStatus.REJECTED;
                }

                string msg = "0";
                try
                {
                    msg = Services.ServiceInterface.DoActionWorkflow(action, model.TrxWfViewModel.sn, Session["appCode"] as string);
                }
                catch (Exception e)
                {
                    return RedirectToAction("InternalError", "Error");
                }

                if (msg == "1")
                {
                    #region eksekusi_SP
                    using (var context = new DbEntities())
                    {
                        // Unlike ACT01 and ACT02, this step writes the status on every successful
                        // action, not only on revision.
                        var t_trx_license = context.t_trx_license.Where(x => x.id_trx_license == model.TrxLicenseViewModel.id_trx_license).FirstOrDefault();

                        t_trx_license.id_wf_status = id_wf_status;
                        t_trx_license.updated_by = User.Identity.Name;
                        t_trx_license.updated_date = DateTime.Now;

                        //Update Tanggal License Issued
                        if (action_Y == true)
                        {
                            // The issue date is stamped only on approval, using server time.
                            t_trx_license.lic_issued_date = DateTime.Now;
                        }

                        int i = 0;
                        List<TrxUploadedDocumentViewModel> TrxUploadedDocumentViewModel = TrxUploadedDocumentDAL.GetListTrxUploadedDocumentByLicenseId(model.TrxLicenseViewModel.id_trx_license);
                        foreach (var doc in TrxUploadedDocumentViewModel)
                        {
                            // Document verdicts and remarks are stored the same way as in the
                            // earlier steps, keyed by document id.
                            bool? is_satisfied = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).Select(a => a.is_satisfied).FirstOrDefault();
                            string doc_remark = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).Select(a => a.doc_remark).FirstOrDefault();

                            t_trx_uploaded_document t_trx_uploaded_document = context.t_trx_uploaded_document.Where(x => x.id_trx_uploaded_doc == doc.id_trx_uploaded_doc).FirstOrDefault();
                            t_trx_uploaded_document.is_satisfied = is_satisfied;
                            t_trx_uploaded_document.updated_by = User.Identity.Name;
                            t_trx_uploaded_document.updated_date = DateTime.Now;

                            if (doc_remark != null)
                            {
                                context.t_trx_uploaded_document_remarks.Add(new t_trx_uploaded_document_remarks
                                {
                                    id_trx_uploaded_doc_remarks = Guid.NewGuid().ToString().ToUpper(),
                                    id_trx_uploaded_doc = doc.id_trx_uploaded_doc,
                                    doc_remark = doc_remark,
                                    is_active = true,
                                    created_by = User.Identity.Name,
                                    created_date = DateTime.Now
                                });
                            }


                            i = i + 1;
                        }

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
                            // Save errors in this step lead to the error page, as in ACT01 and
                            // ACT02.
                            context.SaveChanges();
                        }
                        catch (Exception e)
                        {
                            return RedirectToAction("InternalError", "Error");
                        }
                    }
                    #endregion
                }
            }

            return RedirectToAction("Index", "Home");
        }
        #endregion

        #region ACT04 "Scan License"
        /// <summary>
        /// GET for the scan step. The print button comes from GetButtonPrint, and the remark log is
        /// passed on.
        /// </summary>
        [CustomAuthorize]
        public ActionResult ApprovalAct04(string p_sn, string p_id_trx_license)
        {
            InitiateData();
            ViewBag.Logs = true;
            ViewBag.RemarkLog = true;
            ViewBag.WFActions = WorkflowAction.GetButtonPrint();

            using (var context = new DbEntities())
            {
                // The stored procedure runs with the license id and the flags true and false in
                // its own short-lived context, which is disposed before the details are loaded. It
                // runs on every visit to this page, not on the POST.
                context.sp_set_active_by_ishistory(p_id_trx_license, true, false);
            }

            var model = GetLicenseDetailBySnAndIdTrxLicense(p_sn, p_id_trx_license);

            model.wf_activity_name = "ACT04";

            return View("Approval", model);
        }

        /// <summary>
        /// Scan POST. The only action is Y, so no button flags are read. On success the license
        /// status becomes SCAN and a notes row is added.
        /// </summary>
        [HttpPost]
        [CustomAuthorize]
        [ValidateAntiForgeryToken]
        [AcceptVerbs(HttpVerbs.Post)]
        public ActionResult ApprovalAct04(EPLApprovalViewModel model)
        {
            if (ModelState.IsValid)
            {
                //press button "Y" Scan
                var id_wf_status = WorkflowStatus.SCAN;

                string msg = "0";
                try
                {
                    // The action code is fixed to "Y", whatever button the form posted.
                    msg = Services.ServiceInterface.DoActionWorkflow("Y", model.TrxWfViewModel.sn, Session["appCode"] as string);
                }
                catch (Exception e)
                {
                    return RedirectToAction("InternalError", "Error");
                }

                if (msg == "1")
                {
                    #region eksekusi_SP
                    using (var context = new DbEntities())
                    {
                        var t_trx_license = context.t_trx_license.Where(x => x.id_trx_license == model.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                        t_trx_license.id_wf_status = id_wf_status;
                        t_trx_license.updated_by = User.Identity.Name;
                        t_trx_license.updated_date = DateTime.Now;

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
                            // Save errors here are rethrown instead of being sent to the error
                            // page as in ACT01 to ACT03.
                            context.SaveChanges();
                        }
                        catch (Exception e)
                        {
                            throw;
                        }
                    }
                    #endregion
                }
            }

            return RedirectToAction("Index", "Home");
        }
        #endregion

        #region ACT05 "Upload License"
        /// <summary>
        /// GET for uploading the scanned license. It passes the UploadLicenseScan flag, and the
        /// finish button comes from GetButtonFinish.
        /// </summary>
        [CustomAuthorize]
        public ActionResult ApprovalAct05(string p_sn, string p_id_trx_license)
        {
            InitiateData();
            ViewBag.Logs = true;
            ViewBag.UploadLicenseScan = true;
            ViewBag.WFActions = WorkflowAction.GetButtonFinish();

            var model = GetLicenseDetailBySnAndIdTrxLicense(p_sn, p_id_trx_license);
            model.wf_activity_name = "ACT05";            

            return View("Approval", model);
        }

        /// <summary>
        /// Finish POST. After the workflow call it marks the license FINISHED, stores the scanned
        /// file and emails the applicant.
        /// </summary>
        [CustomAuthorize]
        [HttpPost]
        [ValidateAntiForgeryToken]
        [AcceptVerbs(HttpVerbs.Post)]
        public ActionResult ApprovalAct05(EPLApprovalViewModel model)
        {
            if (ModelState.IsValid)
            {
                //press button "Y" Finish
                var id_wf_status = WorkflowStatus.FINISHED;

                string msg = "0";
                try
                {
                    // Like ACT04, this step always sends "Y".
                    msg = Services.ServiceInterface.DoActionWorkflow("Y", model.TrxWfViewModel.sn, Session["appCode"] as string);
                }
                catch (Exception e)
                {
                    return RedirectToAction("InternalError", "Error");
                }

                if (msg == "1")
                {
                    #region eksekusi_SP
                    using (var context = new DbEntities())
                    {
                        var t_trx_license = context.t_trx_license.Where(x => x.id_trx_license == model.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                        t_trx_license.id_wf_status = id_wf_status;
                        t_trx_license.updated_by = User.Identity.Name;
                        t_trx_license.updated_date = DateTime.Now;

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

                        string filename = "";
                        byte[] photo = null;

                        // Request.Files is enumerated by field name. The first file with content
                        // is stored and the loop stops, so later files are not read. For example,
                        // fields a (empty) and b (200 bytes) store only b.
                        foreach (string fileName in Request.Files)
                        {
                            HttpPostedFileBase file = Request.Files[fileName];
                            if (file != null && file.ContentLength > 0)
                            {
                                filename = file.FileName;
                                using (var reader = new BinaryReader(file.InputStream))
                                {
                                    photo = reader.ReadBytes(file.ContentLength);
                                }

                                // The file name and bytes come from the upload, but the extension
                                // and size come from the posted TrxLicenseUploadViewModel. The key
                                // is a Guid value, not an upper-case string as in the other
                                // tables.
                                context.t_trx_license_upload.Add(new t_trx_license_upload
                                {
                                    id_trx_license_upload = Guid.NewGuid(),
                                    id_trx_license = model.TrxLicenseViewModel.id_trx_license,
                                    doc_file_name = filename,
                                    doc_file_extension = model.TrxLicenseUploadViewModel.doc_file_extension,
                                    doc_file_data = photo,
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
                            context.SaveChanges();
                            // SendEmail runs only after a successful save. Because of the rethrow,
                            // an email failure surfaces as an unhandled exception after the data
                            // is committed.
                            SendEmail(model);
                        }
                        catch (Exception e)
                        {
                            throw;
                        }
                    }
                    #endregion
                }
            }


            return RedirectToAction("Index", "Home");
        }
        #endregion

        #region ACT06 "Deliver License"
        /// <summary>
        /// GET for the delivery step. The CheckingRegNo flag is passed, and GetButtonDelivered
        /// supplies the action.
        /// </summary>
        [CustomAuthorize]
        public ActionResult ApprovalAct06(string p_sn, string p_id_trx_license)
        {
            InitiateData();
            ViewBag.Logs = true;
            ViewBag.WFActions = WorkflowAction.GetButtonDelivered();
            ViewBag.CheckingRegNo = true;

            var model = GetLicenseDetailBySnAndIdTrxLicense(p_sn, p_id_trx_license);
            model.wf_activity_name = "ACT05";

            return View("Approval", model);
        }

        /// <summary>
        /// Delivery POST. It sends "Y" to the workflow service and on success marks the license
        /// DELIVERED.
        /// </summary>
        [HttpPost]
        [CustomAuthorize]
        [ValidateAntiForgeryToken]
        [AcceptVerbs(HttpVerbs.Post)]
        public ActionResult ApprovalAct06(EPLApprovalViewModel model)
        {
            if (ModelState.IsValid)
            {
                var id_wf_status = WorkflowStatus.DELIVERED;

                string msg = "0";
                try
                {
                    msg = Services.ServiceInterface.DoActionWorkflow("Y", model.TrxWfViewModel.sn, Session["appCode"] as string);
                }
                catch (Exception e)
                {

                    return RedirectToAction("InternalError", "Error");
                }

                if (msg == "1")
                {
                    #region eksekusi_SP
                    using (var context = new DbEntities())
                    {
                        var t_trx_license = context.t_trx_license.Where(x => x.id_trx_license == model.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                        t_trx_license.id_wf_status = id_wf_status;
                        t_trx_license.updated_by = User.Identity.Name;
                        t_trx_license.updated_date = DateTime.Now;

                        // Apart from the notes, the recipient's name and id card are the only form
                        // values this step writes to the license.
                        t_trx_license.accepted_by = model.TrxLicenseViewModel.accepted_by;
                        t_trx_license.id_card_accepted = model.TrxLicenseViewModel.id_card_accepted;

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
                        catch (Exception e)
                        {
                            // As in ACT04 and ACT05, save errors are rethrown.
                            throw;
                        }
                    }
                    #endregion
                }
            }

            return RedirectToAction("Index", "Home");
        }
        #endregion

        #region Revised
        /// <summary>
        /// GET for the applicant's revision form. It reuses the approval loader and passes the
        /// upload size limit as Register does.
        /// </summary>
        [CustomAuthorize]
        public ActionResult Revise(string p_sn, string p_id_trx_license)
        {
            InitiateData();
            ViewBag.DocUploadFileSize = MstParameterDAL.GetDataById("MAX_FILE_UPLOAD_SIZE").param_value;

            var model = GetLicenseDetailBySnAndIdTrxLicense(p_sn, p_id_trx_license);

            return View(model);
        }

        /// <summary>
        /// Revision POST. The workflow call comes before the model check and passes the signed-in
        /// user name as its third argument. When the reply is "1" and the model is valid, the
        /// license returns to INPROGRESS.
        /// </summary>
        [HttpPost]
        [CustomAuthorize]
        [AcceptVerbs(HttpVerbs.Post)]
        [ValidateAntiForgeryToken]
        public ActionResult Revise(EPLApprovalViewModel model)
        {
            string msg = "0";
            try
            {
                msg = Services.ServiceInterface.DoActionWorkflow("Y", model.TrxWfViewModel.sn, User.Identity.Name);
            }
            catch (Exception e)
            {
                return RedirectToAction("InternalError", "Error");
            }

            if (msg == "1")
            {
                if (ModelState.IsValid)
                {
                    using (var context = new DbEntities())
                    {

                        #region update
                        var t_trx_license = context.t_trx_license.Where(x => x.id_trx_license == model.TrxLicenseViewModel.id_trx_license).FirstOrDefault();
                        t_trx_license.id_wf_status = WorkflowStatus.INPROGRESS;
                        t_trx_license.updated_by = User.Identity.Name;
                        t_trx_license.updated_date = DateTime.Now;

                        // Each posted exam row updates the stored row with the same id. Rows are
                        // matched only by id, and none are added or removed.
                        foreach (var epc in model.TrxLicEpcViewModel)
                        {
                            var t_trx_lic_epc = context.t_trx_lic_epc.Where(x => x.id_trx_lic_epc == epc.id_trx_lic_epc).FirstOrDefault();
                            t_trx_lic_epc.level = epc.level;
                            t_trx_lic_epc.date_of_exam = epc.date_of_exam;
                            t_trx_lic_epc.expiry_date = epc.expiry_date;
                            t_trx_lic_epc.updated_date = DateTime.Now;
                            t_trx_lic_epc.updated_by = User.Identity.Name;
                        }

                        #region update t_trx_uploaded_document
                        int i = 0;
                        foreach (var item in model.MstDocUploadViewModel)
                        {
                            // OldUploadedDocument is the first posted entry whose id equals entry
                            // i's id. With unique ids, that is entry i itself.
                            var OldUploadedDocument = model.MstDocUploadViewModel.Where(a => a.id_trx_uploaded_doc == model.MstDocUploadViewModel[i].id_trx_uploaded_doc).FirstOrDefault();

                            // Only entries marked not satisfied (false) are replaced; true and
                            // null are both skipped. For example, verdicts [true, false, null]
                            // update only entry 1, which reads the field "[1].File".
                            if (OldUploadedDocument.is_satisfied != true && OldUploadedDocument.is_satisfied != null)
                            {
                                //Add new file to model
                                var file = Request.Files["[" + i + "].File"];
                                // When no file is posted, the stored row is still overwritten
                                // below with whatever name, extension, data and size the model
                                // carries for that entry.
                                if (file != null)
                                {
                                    model.MstDocUploadViewModel[i].doc_file_name = file.FileName;
                                    using (var reader = new BinaryReader(file.InputStream))
                                    {
                                        model.MstDocUploadViewModel[i].doc_file_extension = Path.GetExtension(model.MstDocUploadViewModel[i].doc_file_name);
                                        model.MstDocUploadViewModel[i].doc_file_data = reader.ReadBytes(file.ContentLength);
                                    }
                                }

                                //update t_trx_uploaded_document
                                var t_trx_uploaded_document = context.t_trx_uploaded_document.Where(x => x.id_trx_uploaded_doc == OldUploadedDocument.id_trx_uploaded_doc).FirstOrDefault();
                                // The stored row is looked up by the matched entry's id and loaded
                                // through the context, so the edits below are tracked for
                                // SaveChanges.
                                t_trx_uploaded_document.updated_by = User.Identity.Name;
                                t_trx_uploaded_document.updated_date = DateTime.Now;
                                t_trx_uploaded_document.doc_file_name = model.MstDocUploadViewModel[i].doc_file_name;
                                t_trx_uploaded_document.doc_file_extension = model.MstDocUploadViewModel[i].doc_file_extension;
                                t_trx_uploaded_document.doc_file_data = model.MstDocUploadViewModel[i].doc_file_data;
                                // The size is copied from the posted model, not from the uploaded
                                // file's length.
                                t_trx_uploaded_document.doc_file_size = model.MstDocUploadViewModel[i].doc_file_size;

                            }
                            i = i + 1;
                        }
                        #endregion

                        // Every revision submit adds a notes row, as the approval steps do.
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
                        #endregion

                        try
                        {
                            // All edits from this request are committed in this one call, and
                            // errors are rethrown.
                            context.SaveChanges();
                        }
                        catch (Exception e)
                        {
                            throw;
                        }
                    }
                }
            }

            return RedirectToAction("Index", "Home");
        }

        #endregion

        #endregion APPROVAL     

        #region EMAIL
        /// <summary>
        /// Builds and hands off the email model for a finished license. The creating user is looked
        /// up by created_by and the certificate abbreviation by license type. The sender address
        /// and image path come from appSettings; a missing key makes ToString throw before
        /// MstEmailDAL is called. PdfPath is an absolute link to Reports/GetPDFReport for this
        /// license, built with the current request's scheme.
        /// </summary>
        MstEmailViewModel SendEmail(EPLApprovalViewModel model)
        {
            MstEmailViewModel MstEmailViewModel = new MstEmailViewModel();
            MstEmailViewModel.TrxLicense = model.TrxLicenseViewModel;
            MstEmailViewModel.Applicant = model.Applicant;
            MstEmailViewModel.MstUser = MstUserDAL.GetMstUserByUsername(model.TrxLicenseViewModel.created_by);
            MstEmailViewModel.CertificateName = MstLookupDAL.GetLookupAbbrByIdLookup(model.TrxLicenseViewModel.id_license_type);
            MstEmailViewModel.SenderEmail = System.Configuration.ConfigurationManager.AppSettings["SenderEmail"].ToString();
            MstEmailViewModel.ImagePath = System.Configuration.ConfigurationManager.AppSettings["ImagePath"].ToString();
            // Passing a protocol makes Url.Action return an absolute URL rather than a relative
            // path. This relies on being called inside a request.
            MstEmailViewModel.PdfPath = Url.Action("GetPDFReport", "Reports", new { id_trx_license = model.TrxLicenseViewModel.id_trx_license }, Request.Url.Scheme).ToString();

            MstEmailDAL.DeliveredEmailToUser(MstEmailViewModel);

            return MstEmailViewModel;
        }

        /// <summary>
        /// Builds the same email model as SendEmail, plus the documents returned by
        /// GetDocUploadForEmailRevaise for this license and an absolute link to Account/Login. It
        /// is called from ACT01 and ACT02 only after the revision has been saved, so the document
        /// query runs after the new verdicts are committed.
        /// </summary>
        MstEmailViewModel SendEmailRevise(EPLApprovalViewModel model)
        {
            MstEmailViewModel MstEmailViewModel = new MstEmailViewModel();
            MstEmailViewModel.TrxLicense = model.TrxLicenseViewModel;
            MstEmailViewModel.Applicant = model.Applicant;
            MstEmailViewModel.MstDocUploadViewModel = TrxUploadedDocumentDAL.GetDocUploadForEmailRevaise(MstEmailViewModel.TrxLicense.id_trx_license);
            MstEmailViewModel.MstUser = MstUserDAL.GetMstUserByUsername(model.TrxLicenseViewModel.created_by);
            MstEmailViewModel.CertificateName = MstLookupDAL.GetLookupAbbrByIdLookup(model.TrxLicenseViewModel.id_license_type);
            MstEmailViewModel.SenderEmail = System.Configuration.ConfigurationManager.AppSettings["SenderEmail"].ToString();
            MstEmailViewModel.ImagePath = System.Configuration.ConfigurationManager.AppSettings["ImagePath"].ToString();
            MstEmailViewModel.PdfPath = Url.Action("GetPDFReport", "Reports", new { id_trx_license = model.TrxLicenseViewModel.id_trx_license }, Request.Url.Scheme).ToString();
            // The login link uses the request scheme too, so it points back at the host that
            // served this request.
            MstEmailViewModel.UrlPath = Url.Action("Login", "Account", null, Request.Url.Scheme).ToString();

            MstEmailDAL.RevisedEmailToUser(MstEmailViewModel);

            return MstEmailViewModel;
        }
        #endregion
    }
}
