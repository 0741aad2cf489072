/*
 * Handles the Phase 4 approval screens for an organization record: two GET actions build the
 * shared "ApprovalPhase4" view, and two POST actions save what the approver submitted.
 * ApprovalAct43 saves certification files uploaded against the posted document list. ApprovalAct44
 * copies satisfied flags onto stored documents and adds a remark row for each matched document.
 * Both POST actions add one non-draft note, commit through a single DbEntities context with one
 * SaveChanges call, and then redirect to Home/Index. The form state the GET actions render is what
 * the POST actions read back, including the posted document lists and the organization id and
 * phase.
 */
using PELDAREN.DAL;
using PELDAREN.Models;
using PELDAREN.Services;
using PELDAREN.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Web.Security;
using PELDAREN.Helpers;

namespace PELDAREN.Web.Controllers
{

    public partial class PAOCOrganizationController : Controller
    {
        /// <summary>
        /// Builds the view model for the "OL01" phase and the two listed document categories. Job
        /// aid approval data is then loaded for this organization, and the view is rendered with
        /// the information, airline and aircraft sections disabled.
        /// </summary>
        [CustomAuthorize]
        public ActionResult ApprovalAct43(String p_id_trx_org)
        {
            String shared_var_phase = "OL01";
            PAOCOrganizationViewModel vm = GetPAOCOrganizationDataPhase4(p_id_trx_org, shared_var_phase, new string[] { "UPDOC0402", "UPDOC0403" });
            // This uses per-organization job aid data, while ApprovalAct44 loads a general lookup
            // instead.
            vm.ListJobAidApproval = TrxOrganizationJobAidDAL.GetJobAidApprovalData4(p_id_trx_org);

            ViewBag.IsInformationDisable = true;
            ViewBag.IsAirlineTypeDetailDisable = true;
            ViewBag.IsAircraftTypeModelDisable = true;
            ViewBag.IsCertificationTeamDesignatedFormVisible = true;
            ViewBag.isJobAidDemontration = true;
            ViewBag.Title = "Phase 4 - Approval Publishing Aircraft Operator Certificate";
            return View("ApprovalPhase4", vm);
        }

        /// <summary>
        /// Saves any uploaded certification files and a note when the model is valid. Whether or
        /// not anything was saved, it redirects to Home/Index, so an invalid post is dropped
        /// without showing errors.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        [AcceptVerbs(HttpVerbs.Post)]
        [CustomAuthorize]
        public ActionResult ApprovalAct43(PAOCOrganizationViewModel model)
        {
            if (ModelState.IsValid)
            {
                using (DbEntities db = new DbEntities())
                {
                    // The counter is the position of the current document in the posted list, and
                    // it selects both the list entry and its upload field.
                    int counter = 0;

                    foreach (var doc in model.ListOfTrxOrganizationDocCertification)
                    {
                        // Upload fields are matched to list entries by position through keys such
                        // as "[2].File" for the third entry. The form's field order must therefore
                        // match the list order.
                        var file = Request.Files[("[" + counter + "]" + ".File")];

                        if (file != null)
                        {
                            // An entry with no file, or with an empty file name, is skipped, so
                            // its stored row keeps its earlier file.
                            if (!string.IsNullOrEmpty(file.FileName))
                            {
                                model.ListOfTrxOrganizationDocCertification[counter].doc_file_name = file.FileName;
                                // The whole upload is read into memory as bytes, using
                                // ContentLength as the byte count, and those bytes are stored in
                                // the row.
                                using (var reader = new System.IO.BinaryReader(file.InputStream))
                                {
                                    model.ListOfTrxOrganizationDocCertification[counter].doc_file_data
                                        = reader.ReadBytes(file.ContentLength);

                                    model.ListOfTrxOrganizationDocCertification[counter].doc_file_size
                                        = (long?)file.ContentLength;
                                    // The extension is taken from the client file name through
                                    // FileInfo, so "report.pdf" gives ".pdf", and a name with no
                                    // dot gives an empty string.
                                    model.ListOfTrxOrganizationDocCertification[counter].doc_file_extension
                                        = string.IsNullOrEmpty(model.ListOfTrxOrganizationDocCertification[counter].doc_file_name) ?
                                        string.Empty : (new System.IO.FileInfo(model.ListOfTrxOrganizationDocCertification[counter].doc_file_name)).Extension;
                                }

                                var orgDocCertificationId = model.ListOfTrxOrganizationDocCertification[counter].id_trx_org_doc_certification;

                                // An empty id means the entry has no stored row yet, so a new row
                                // is added with a fresh GUID. Otherwise, the row with that id is
                                // looked up and its file fields are overwritten.
                                if (string.IsNullOrEmpty(orgDocCertificationId))
                                {
                                    // The organization id and phase come from the posted
                                    // TrxOrganizationViewModel, not from the document entry.
                                    db.t_trx_organization_doc_certification.Add(new t_trx_organization_doc_certification
                                    {
                                        id_trx_org_doc_certification = Guid.NewGuid().ToString(),
                                        id_trx_org = model.TrxOrganizationViewModel.id_trx_org,
                                        id_phase = model.TrxOrganizationViewModel.id_phase,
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
                                else
                                {
                                    var record = db.t_trx_organization_doc_certification.Where(x => x.id_trx_org_doc_certification == orgDocCertificationId).FirstOrDefault();
                                    record.doc_file_name = model.ListOfTrxOrganizationDocCertification[counter].doc_file_name;
                                    record.doc_file_extension = model.ListOfTrxOrganizationDocCertification[counter].doc_file_extension;
                                    record.doc_file_data = model.ListOfTrxOrganizationDocCertification[counter].doc_file_data;
                                    record.doc_file_size = model.ListOfTrxOrganizationDocCertification[counter].doc_file_size;
                                    record.updated_by = User.Identity.Name;
                                    record.updated_date = DateTime.Now;
                                }
                            }
                        }

                        counter++;
                    }

                    // A note row is added on every valid post, even when no file was uploaded and
                    // even when Notes is empty.
                    db.t_trx_organization_notes.Add(new t_trx_organization_notes
                    {
                        id_trx_org_notes = Guid.NewGuid().ToString().ToUpper(),
                        id_trx_org = model.TrxOrganizationViewModel.id_trx_org,
                        notes = model.Notes,
                        is_draft = false,
                        is_active = true,
                        created_by = User.Identity.Name,
                        created_date = DateTime.Now,
                        updated_by = User.Identity.Name,
                        updated_date = DateTime.Now,
                    });

                    // Any save failure propagates unchanged to the caller, and the redirect is not
                    // reached in that case.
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
        /// This uses the same view as ApprovalAct43, but it adds a third document category and the
        /// organization's "UPDOC0401" documents for review. It also uses a general job aid lookup.
        /// </summary>
        [CustomAuthorize]
        public ActionResult ApprovalAct44(String p_id_trx_org)
        {
            String shared_var_phase = "OL01";
            PAOCOrganizationViewModel vm = GetPAOCOrganizationDataPhase4(p_id_trx_org, shared_var_phase, new string[] { "UPDOC0402", "UPDOC0403", "UPDOC0404" });
            // The phase comes from the view model just built, so GetPAOCOrganizationDataPhase4
            // must fill TrxOrganizationViewModel before this line runs.
            vm.ListOfTrxOrganizationDoc = TrxOrganizationDocumentDAL.GetListTrxOrganizationDocumentByOrgIdWithJoin(p_id_trx_org, vm.TrxOrganizationViewModel.id_phase, "UPDOC0401");
            vm.ListJobAidApproval = TrxOrganizationJobAidDAL.GetLookUpForApprovalPhase4();

            ViewBag.IsInformationDisable = true;
            ViewBag.IsAirlineTypeDetailDisable = true;
            ViewBag.IsAircraftTypeModelDisable = true;
            ViewBag.IsCertificationTeamDesignatedFormVisible = true;
            ViewBag.isJobAidDemontration = true;
            ViewBag.Title = "Phase 4 - Approval Publishing Aircraft Operator Certificate";
            return View("ApprovalPhase4", vm);
        }

        /// <summary>
        /// Records the approver's satisfied flag and remark for each reviewed document, adds a
        /// note, and then redirects to Home/Index. An invalid model saves nothing.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        [AcceptVerbs(HttpVerbs.Post)]
        [CustomAuthorize]
        public ActionResult ApprovalAct44(PAOCOrganizationViewModel model)
        {
            if (ModelState.IsValid)
            {
                using (DbEntities db = new DbEntities())
                {
                    // Stored documents for the posted organization and phase drive the loop.
                    // Posted entries whose id is not in this list are ignored.
                    List<TrxOrganizationDocViewModel> LstOfTrxOrganizationDoc
                        = TrxOrganizationDocumentDAL.GetListTrxOrganizationDocumentByOrgId(model.TrxOrganizationViewModel.id_trx_org, model.TrxOrganizationViewModel.id_phase);

                    foreach (var doc in LstOfTrxOrganizationDoc)
                    {
                        // Stored and posted documents are matched by id_trx_org_doc. If an id was
                        // posted twice, only the first match is used, and stored documents that
                        // were not posted stay unchanged.
                        var vmdoc = model.ListOfTrxOrganizationDoc.Where(x => x.id_trx_org_doc == doc.id_trx_org_doc).FirstOrDefault();
                        if (vmdoc != null)
                        {
                            bool? isSatisfied = vmdoc.is_satisfied;
                            String doc_remark = vmdoc.doc_remark;

                            // The tracked entity is loaded from this context, so that the change
                            // to is_satisfied is included in the later SaveChanges call.
                            var update_doc = db.t_trx_organization_doc.Where(x => x.id_trx_org_doc == doc.id_trx_org_doc).FirstOrDefault();
                            update_doc.is_satisfied = isSatisfied;
                            update_doc.updated_by = User.Identity.Name;
                            update_doc.updated_date = DateTime.Now;

                            // A new remark row is added for each matched document, even when the
                            // remark is empty, so earlier remarks stay as history and are not
                            // replaced.
                            db.t_trx_organization_doc_remark.Add(new t_trx_organization_doc_remark
                            {
                                id_trx_org_doc_remaks = Guid.NewGuid().ToString().ToUpper(),
                                id_trx_org_doc = doc.id_trx_org_doc,
                                doc_remark = doc_remark,
                                is_active = true,

                                created_by = User.Identity.Name,
                                created_date = DateTime.Now
                            });

                        }
                    }

                    // As in ApprovalAct43, one note row is added on every valid post.
                    db.t_trx_organization_notes.Add(new t_trx_organization_notes
                    {
                        id_trx_org_notes = Guid.NewGuid().ToString().ToUpper(),
                        id_trx_org = model.TrxOrganizationViewModel.id_trx_org,
                        notes = model.Notes,
                        is_draft = false,
                        is_active = true,
                        created_by = User.Identity.Name,
                        created_date = DateTime.Now,
                        updated_by = User.Identity.Name,
                        updated_date = DateTime.Now,
                    });

                    // All document updates, remarks and the note are written by this one
                    // SaveChanges call. A failure is rethrown, so the redirect is skipped.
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
