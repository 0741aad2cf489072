/*
 * Handles the phase 4 steps of an organization's certificate process: the applicant's document
 * upload, and two approval actions where reviewers judge documents, record remarks, log
 * demonstration jobs and attach certification files. Each POST action opens its own DbEntities
 * context, queues new or changed rows, and commits them with a single SaveChanges call, so Entity
 * Framework writes all of that request's rows together or none of them. The GET actions build a
 * PAOCOrganizationViewModel through helper and DAL calls and render the shared "ApprovalPhase4"
 * view, using ViewBag flags to shape it. Each POST action ends with a redirect to Home/Index.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data.Entity;
using System.IO;
using System.Linq;
using System.ComponentModel.DataAnnotations;
using System.Web;
using System.Web.Security;
using System.Web.Mvc;
using System.Web.Mvc.Html;
using System.Drawing.Printing;
using System.Security.Claims;
using Microsoft.Owin.Security;
using PELDAREN.Models;
using PELDAREN.DAL;
using PELDAREN.Web;
using PELDAREN.Helpers;
using PELDAREN.Services;
using PELDAREN.ViewModels;

namespace PELDAREN.Web.Controllers
{
    public partial class PAOCOrganizationController : Controller
    {
        /// <summary>
        /// Stores one phase-4 document row for every entry in ListOfMstOrganizationDocument,
        /// filling in file bytes when a file was posted for that entry's position.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        [CustomAuthorize]
        public ActionResult Register4(PAOCOrganizationViewModel model)
        {
            // If validation fails, nothing is written and the method falls through to the same
            // redirect used after a successful save.
            if (ModelState.IsValid)
            {
                using (DbEntities db = new DbEntities())
                {
                    // counter is the list position, used to pair each entry with its posted file
                    // and to index back into the model list.
                    int counter = 0;
                    String p_phase = PhaseStatus.PHASE4;
                    string p_id_trx_org = model.TrxOrganizationViewModel.id_trx_org;
                    counter = 0;
                    // The loop variable is not used; every access goes through the counter index
                    // instead.
                    foreach (var doc in model.ListOfMstOrganizationDocument)
                    {
                        // Files are looked up by position, so the third entry (counter 2) reads
                        // Request.Files["[2].File"]; an absent key yields null.
                        HttpPostedFileBase file = Request.Files["[" + counter + "].File"];
                        // Without a posted file the row is still added, carrying whatever file
                        // name, data and size the model already held for that entry.
                        if (file != null)
                        {
                            model.ListOfMstOrganizationDocument[counter].doc_file_name = file.FileName;
                            using (var binaryReader = new BinaryReader(file.InputStream))
                            {
                                // Reads exactly ContentLength bytes, and the stored size is that
                                // same length.
                                model.ListOfMstOrganizationDocument[counter].doc_file_data = binaryReader.ReadBytes(file.ContentLength);
                                model.ListOfMstOrganizationDocument[counter].doc_file_size = file.ContentLength;
                                // FileInfo.Extension keeps the dot, so "report.pdf" gives ".pdf";
                                // a name without a dot gives an empty string.
                                model.ListOfMstOrganizationDocument[counter].doc_file_extension = String.IsNullOrEmpty(model.ListOfMstOrganizationDocument[counter].doc_file_name) ? string.Empty : (new FileInfo(model.ListOfMstOrganizationDocument[counter].doc_file_name)).Extension;
                            }
                        }

                        // The key is a new GUID in the default lower-case string form, unlike the
                        // upper-cased keys used for remarks and notes.
                        db.t_trx_organization_doc.Add(new t_trx_organization_doc
                        {
                            id_trx_org_doc = System.Guid.NewGuid().ToString(),
                            id_trx_org = p_id_trx_org,
                            id_phase = p_phase,
                            id_doc_category = model.ListOfMstOrganizationDocument[counter].id_doc_category,
                            doc_file_name = model.ListOfMstOrganizationDocument[counter].doc_file_name,
                            doc_file_extension = model.ListOfMstOrganizationDocument[counter].doc_file_extension,
                            doc_file_data = model.ListOfMstOrganizationDocument[counter].doc_file_data,
                            doc_file_size = model.ListOfMstOrganizationDocument[counter].doc_file_size,
                            is_active = true,
                            created_by = User.Identity.Name,
                            created_date = DateTime.Now,
                            updated_by = User.Identity.Name,
                            updated_date = DateTime.Now   
                        });

                        counter = counter + 1;
                    }

                    // The catch only rethrows, so a failed save propagates out of the action, and
                    // the using block still disposes the context.
                    try
                    {
                        db.SaveChanges();
                    }
                    catch (Exception)
                    {
                        throw;
                    }
                }
            }

            return RedirectToAction("Index", "Home");
        }

        /// <summary>
        /// Loads the phase-1 organization data, then that organization's documents in category
        /// "UPDOC0401" for its current phase, and all of its notes.
        /// </summary>
        [CustomAuthorize]
        public ActionResult ApprovalAct41(string p_id_trx_org)
        {
            PAOCOrganizationViewModel model = new PAOCOrganizationViewModel();
            model = GetPAOCOrganizationDataPhase1(p_id_trx_org);
            // The phase id comes from the model returned by the previous call, so the two calls
            // must stay in this order.
            model.ListOfTrxOrganizationDoc = TrxOrganizationDocumentDAL.GetListTrxOrganizationDocumentByOrgIdWithJoin(p_id_trx_org, model.TrxOrganizationViewModel.id_phase, "UPDOC0401");

            model.ListOfTrxOrganizationNotes = TrxOrganizationNotesDAL.GetListTrxOrganizationNotesByOrgId(p_id_trx_org);
            // These flags are read by the ApprovalPhase4 view; the three Is...Disable names cover
            // the information, airline type and aircraft type sections.
            ViewBag.IsInformationDisable = true;
            ViewBag.IsAirlineTypeDetailDisable = true;
            ViewBag.IsAircraftTypeModelDisable = true;
            ViewBag.isStatisfied = true;
            ViewBag.Title = "Phase 4 - Approval Publishing Aircraft Operator Certificate"; 
            return View("ApprovalPhase4", model);
        }

        /// <summary>
        /// For each stored document of the organization's phase that also appears in the posted
        /// list, copies the reviewer's satisfied flag onto the stored row and appends a remark,
        /// then adds one note for the whole submission.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        [CustomAuthorize]
        [AcceptVerbs(HttpVerbs.Post)]
        public ActionResult ApprovalAct41(PAOCOrganizationViewModel model)
        {
            if (ModelState.IsValid)
            {
                using (DbEntities db = new DbEntities())
                {
                    // The stored list drives the loop, so posted entries whose id is not among the
                    // stored documents for this phase are ignored.
                    List<TrxOrganizationDocViewModel> listofTrxOrgDoc = TrxOrganizationDocumentDAL.GetListTrxOrganizationDocumentByOrgId(model.TrxOrganizationViewModel.id_trx_org,
                                                                                                                         model.TrxOrganizationViewModel.id_phase);
                    foreach (var doc in listofTrxOrgDoc)
                    {
                        // Posted entries are matched by id_trx_org_doc; if the form carries the
                        // same id twice, only the first is used.
                        TrxOrganizationDocViewModel modelTrxOrgDoc = model.ListOfTrxOrganizationDoc.Where(m => m.id_trx_org_doc == doc.id_trx_org_doc).FirstOrDefault();

                        if (modelTrxOrgDoc != null)
                        {
                            // is_satisfied is nullable, so a null posted value is written as null
                            // onto the stored row.
                            bool? isStatisfied = modelTrxOrgDoc.is_satisfied;
                            string docRemark = modelTrxOrgDoc.doc_remark;

                            // The row is expected to exist, since its id came from the DAL list
                            // above; the entity is tracked, so the changes below are written by
                            // SaveChanges.
                            t_trx_organization_doc vdoc = db.t_trx_organization_doc.Where(x => x.id_trx_org_doc == modelTrxOrgDoc.id_trx_org_doc).FirstOrDefault<t_trx_organization_doc>();
                            vdoc.is_satisfied = isStatisfied;
                            vdoc.updated_by = User.Identity.Name;
                            vdoc.updated_date = DateTime.Now;

                            // A new remark row is added on every approval post rather than
                            // replacing an earlier one, so remarks build up per document; the
                            // remark text may be null.
                            db.t_trx_organization_doc_remark.Add(new t_trx_organization_doc_remark
                            {
                                id_trx_org_doc_remaks = System.Guid.NewGuid().ToString().ToUpper(),
                                id_trx_org_doc = modelTrxOrgDoc.id_trx_org_doc,
                                doc_remark = docRemark,
                                is_active = true,
                                created_by = User.Identity.Name,
                                created_date = DateTime.Now
                            });

                        }
                    }

                    // One non-draft note is added per submission, even when Notes is empty.
                    db.t_trx_organization_notes.Add(new t_trx_organization_notes
                    {
                        id_trx_org_notes = System.Guid.NewGuid().ToString().ToUpper(),
                        id_trx_org = model.TrxOrganizationViewModel.id_trx_org,
                        notes = model.Notes,
                        is_draft = false,
                        is_active = true,
                        created_by = User.Identity.Name,
                        created_date = DateTime.Now,
                        updated_by = User.Identity.Name,
                        updated_date = DateTime.Now
                    });

                    // Document updates, remarks and the note are committed together in this one
                    // call.
                    try
                    {
                        db.SaveChanges();
                    }
                    catch (Exception)
                    {
                        throw;
                    }
                }
            }

            return RedirectToAction("Index", "Home");
        }

        /// <summary>
        /// Loads the organization through GetPAOCOrganizationDataPhase4 with phase "OL01" and
        /// document category "UPDOC0402", then adds the job-aid lookup rows the reviewer fills in.
        /// </summary>
        [CustomAuthorize]
        public ActionResult ApprovalAct42(string p_id_trx_org)
        {
            string p_id_phase = "OL01";
            String[] docName = {"UPDOC0402" };
            string p_id_trx_org1 = p_id_trx_org;
            PAOCOrganizationViewModel model = new PAOCOrganizationViewModel();
            model = GetPAOCOrganizationDataPhase4(p_id_trx_org1, p_id_phase, docName);
            model.ListJobAidApproval = TrxOrganizationJobAidDAL.GetLookUpForApprovalPhase4();

            ViewBag.IsInformationDisable = true;
            ViewBag.IsAirlineTypeDetailDisable = true;
            ViewBag.IsAircraftTypeModelDisable = true;
            // Alongside the disabled sections, these flags ask the view to show the certification
            // team form and the job-aid demonstration part.
            ViewBag.IsCertificationTeamDesignatedFormVisible = true;
            ViewBag.isJobAidDemontration = true;
            ViewBag.Title = "Phase 4 - Approval Publishing Aircraft Operator Certificate";
            return View("ApprovalPhase4", model);
        }
        
        /// <summary>
        /// Saves completed job-aid demonstration rows, any certification files uploaded, and one
        /// note, all under PhaseStatus.PHASE4.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        [CustomAuthorize]
        [AcceptVerbs(HttpVerbs.Post)]
        public ActionResult ApprovalAct42(PAOCOrganizationViewModel model)
        {
            if (ModelState.IsValid)
            {
                using (DbEntities db = new DbEntities())
                {
                    // The null check lets a form post with no job-aid rows at all.
                    if (model.ListJobAidApproval != null)
                    {
                        foreach (var item in model.ListJobAidApproval)
                        {
                            // A row is stored only when cpm, reference document and completion
                            // date are all filled in; partly filled rows are skipped without any
                            // message.
                            if (item.cpm != null && item.reference_document != null && item.date_completed != null)
                            {
                                // Rows are written with is_history set to true and the phase from
                                // PhaseStatus.PHASE4, not the "OL01" used when loading the page.
                                db.t_trx_organization_demontration_job.Add(new t_trx_organization_demontration_job
                                {
                                    id_trx_org = model.TrxOrganizationViewModel.id_trx_org,
                                    id_trx_organization_dem_job = System.Guid.NewGuid().ToString().ToUpper(),
                                    id_phase = PhaseStatus.PHASE4,
                                    id_subject_demonstration = item.id_subject_demontration,
                                    complete_date = item.date_completed,
                                    refference_document = item.reference_document,
                                    cpm = item.cpm,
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

                    // The form key here carries the list name, so the first entry reads
                    // "ListOfTrxOrganizationDocCertification[0].File".
                    int counter = 0;
                    foreach (var doc in model.ListOfTrxOrganizationDocCertification)
                    {
                        HttpPostedFileBase file = Request.Files["ListOfTrxOrganizationDocCertification[" + counter + "].File"];
                        if (file != null)
                        {
                            // Unlike Register4, an entry with no file or an empty file name adds
                            // no row at all.
                            if (!String.IsNullOrEmpty(file.FileName))
                            {
                                model.ListOfTrxOrganizationDocCertification[counter].doc_file_name = file.FileName;
                                using (var binaryReader = new BinaryReader(file.InputStream))
                                {
                                    model.ListOfTrxOrganizationDocCertification[counter].doc_file_data = binaryReader.ReadBytes(file.ContentLength);
                                    model.ListOfTrxOrganizationDocCertification[counter].doc_file_size = file.ContentLength;
                                    // Same extension rule as in Register4: "cert.pdf" gives
                                    // ".pdf", a name with no dot gives an empty string.
                                    model.ListOfTrxOrganizationDocCertification[counter].doc_file_extension = String.IsNullOrEmpty(model.ListOfTrxOrganizationDocCertification[counter].doc_file_name) ? string.Empty : (new FileInfo(model.ListOfTrxOrganizationDocCertification[counter].doc_file_name)).Extension;
                                }

                                db.t_trx_organization_doc_certification.Add(new t_trx_organization_doc_certification
                                {
                                    id_trx_org_doc_certification = System.Guid.NewGuid().ToString(),
                                    id_trx_org = model.TrxOrganizationViewModel.id_trx_org,
                                    id_phase = PhaseStatus.PHASE4,
                                    id_doc_category = model.ListOfTrxOrganizationDocCertification[counter].id_doc_category,
                                    doc_file_name = model.ListOfTrxOrganizationDocCertification[counter].doc_file_name,
                                    doc_file_extension = model.ListOfTrxOrganizationDocCertification[counter].doc_file_extension,
                                    doc_file_data = model.ListOfTrxOrganizationDocCertification[counter].doc_file_data,
                                    doc_file_size = model.ListOfTrxOrganizationDocCertification[counter].doc_file_size,
                                    is_active = true,
                                    created_by = User.Identity.Name,
                                    created_date = DateTime.Now,
                                    updated_by = User.Identity.Name,
                                    updated_date = DateTime.Now
                                });
                            }
                        }
                        // The counter advances for every entry, including skipped ones, so the
                        // indices stay aligned with the posted form keys.
                        counter = counter + 1;
                    }

                    // One non-draft note is recorded per submission, as in ApprovalAct41.
                    db.t_trx_organization_notes.Add(new t_trx_organization_notes
                    {
                        id_trx_org_notes = System.Guid.NewGuid().ToString().ToUpper(),
                        id_trx_org = model.TrxOrganizationViewModel.id_trx_org,
                        notes = model.Notes,
                        is_draft = false,
                        is_active = true,
                        created_by = User.Identity.Name,
                        created_date = DateTime.Now,
                        updated_by = User.Identity.Name,
                        updated_date = DateTime.Now
                    });

                    // Demonstration jobs, certification files and the note are committed together;
                    // any exception is rethrown unchanged.
                    try
                    {
                        db.SaveChanges();
                    }
                    catch (Exception)
                    {
                        throw;
                    }
                }
            }

            return RedirectToAction("Index", "Home");
        }
    }
}
