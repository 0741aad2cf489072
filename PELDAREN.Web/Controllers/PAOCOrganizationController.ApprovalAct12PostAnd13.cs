/*
 * Records reviewer decisions for two approval steps of an organization's certification workflow,
 * using one Entity Framework context per POST request. Both POST actions load the organization's
 * stored documents for the current phase through TrxOrganizationDocumentDAL and match them by id
 * against the posted list. For each match they update the satisfied flag, append a remark row, add
 * a notes row, and commit everything with a single SaveChanges. ApprovalAct12 also records
 * certification team members, while the ApprovalAct13 POST stores uploaded certification files.
 * The ApprovalAct13 GET builds the model those files are posted from and renders the shared
 * ApprovalPhase1 view.
 */
using PELDAREN.DAL;
using PELDAREN.Helpers;
using PELDAREN.Models;
using PELDAREN.Services;
using PELDAREN.ViewModels;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace PELDAREN.Web.Controllers
{
    public partial class PAOCOrganizationController : Controller
    {
        [CustomAuthorize]
        [HttpPost]
        [ValidateAntiForgeryToken]
        [AcceptVerbs(HttpVerbs.Post)]
        public ActionResult ApprovalAct12(PAOCOrganizationViewModel model)
        {
            // When validation fails, nothing is written and the action still redirects home rather
            // than redisplaying the form.
            if (ModelState.IsValid)
            {
                using (DbEntities db = new DbEntities())
                {
                    // The stored list, not the posted one, drives the loop, so posted entries
                    // whose id is not among this organization's documents for the phase are
                    // ignored.
                    List<TrxOrganizationDocViewModel> listOfOrgDoc = TrxOrganizationDocumentDAL
                        .GetListTrxOrganizationDocumentByOrgId(model.TrxOrganizationViewModel.id_trx_org, 
                        model.TrxOrganizationViewModel.id_phase);

                    foreach (var doc in listOfOrgDoc)
                    {
                        // The posted list must be present, because Where on a null source throws
                        // ArgumentNullException. If two posted entries share an id, FirstOrDefault
                        // uses only the first.
                        var item = model.ListOfTrxOrganizationDoc.Where(x => 
                        x.id_trx_org_doc == doc.id_trx_org_doc).FirstOrDefault();
                        if (item != null)
                        {
                            bool? is_satisfied = item.is_satisfied;
                            string doc_remark = item.doc_remark;
                            // The row is loaded through this context so that the change tracker
                            // sees the assignments below and SaveChanges writes them as an update.
                            var t_trx_organization_doc = db.t_trx_organization_doc
                                .Where(x => x.id_trx_org_doc == doc.id_trx_org_doc).FirstOrDefault();

                            t_trx_organization_doc.is_satisfied = is_satisfied;
                            t_trx_organization_doc.updated_by = User.Identity.Name;
                            t_trx_organization_doc.updated_date = DateTime.Now;

                            // Each review appends a new remark row instead of editing an existing
                            // one, so remarks build up per document. The key is an upper-cased
                            // GUID string.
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

                    if (model.ListOfTrxOrganizationCertificationTeam != null)
                    {
                        // i counts positions in the posted team list, including entries that are
                        // skipped.
                        int i = 0;
                        foreach (var team in model.ListOfTrxOrganizationCertificationTeam)
                        {
                            // The entry at index 0 is never inserted, and entries missing a user
                            // or position are skipped, while i still advances. Example: with [A,
                            // B, C] all filled, B is saved with is_approval true and C with false.
                            // If B's user were empty, no saved row would have is_approval true.
                            if (!string.IsNullOrEmpty(team.id_user_cer_team) &&
                                !string.IsNullOrEmpty(team.id_position_cer_team) && i > 0)
                            {
                                // This key is a GUID string that is not upper-cased, unlike the
                                // remark and notes keys.
                                db.t_trx_organization_cer_team.Add(new t_trx_organization_cer_team
                                {
                                    id_trx_organization_cer_team = Guid.NewGuid().ToString(),
                                    id_trx_org = model.TrxOrganizationViewModel.id_trx_org,
                                    id_user_cer_team = team.id_user_cer_team,
                                    id_position_cer_team = team.id_position_cer_team,
                                    speciality = team.speciality,
                                    is_approval = (i == 1) ? true : false,
                                    is_history = false,
                                    is_active = true,
                                    created_by = User.Identity.Name,
                                    created_date = DateTime.Now,
                                    updated_by = User.Identity.Name,
                                    updated_date = DateTime.Now,
                                });
                            }

                            i++;
                        }
                    }

                    // A notes row is added on every valid submit, even when Notes is empty.
                    // is_draft false marks it as a submitted note rather than a draft.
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
                        updated_date = DateTime.Now
                    });

                    try
                    {
                        // All changes above are saved in one SaveChanges call, so they commit
                        // together or not at all. Any failure is passed on to the caller and the
                        // user is not redirected home.
                        db.SaveChanges();
                    }
                    catch (Exception)
                    {
                        throw;
                    }
                }
            }

            // Both the success path and the invalid-model path end here, so the caller gets the
            // same redirect either way.
            return RedirectToAction("Index", "Home");
        }

        /// <summary>
        /// Builds the phase-1 approval page with the job-aid certification checklist that the
        /// ApprovalAct13 POST below receives.
        /// </summary>
        [CustomAuthorize]
        public ActionResult ApprovalAct13(string p_id_trx_org)
        {
            // The same code is passed to both certification queries so that the stored records and
            // the expected categories come from the same document type.
            var idSopType = "JOBAID01";

            // The returned TrxOrganizationViewModel supplies the SOP type and the phase used by
            // the queries below.
            var data = GetPAOCOrganizationDataPhase1(p_id_trx_org);
            var listDocCert = TrxOrganizationDocCertificationDAL.GetListTrxOrganizationDocCertificationByOrgIdWithJoin(
                p_id_trx_org, idSopType);
            // listCompare holds the categories expected for the organization's SOP type. It
            // becomes the displayed list, so every expected category is shown even when nothing
            // has been uploaded for it.
            var listCompare = TrxOrganizationDocCertificationDAL.
                GetListTrxOrganizationDocCertificationByLookupId(data.TrxOrganizationViewModel.id_sop_type, idSopType);

            foreach (var item in listCompare)
            {
                // Each expected category takes its ids from the first stored record in the same
                // category. Example: if category X already has an upload, its item gets that
                // record's id, so the POST updates it instead of inserting. Unmatched items keep
                // the ids the lookup query returned.
                var itemCertOrg = listDocCert.Where(x => x.id_doc_category == item.id_doc_category).FirstOrDefault();
                if (itemCertOrg != null)
                {
                    item.id_trx_org_doc_certification = itemCertOrg.id_trx_org_doc_certification;
                    item.id_trx_org = itemCertOrg.id_trx_org;
                    item.id_phase = itemCertOrg.id_phase;
                }
            }

            // Documents for the organization's current phase, filtered by the given lookup code,
            // fill the satisfied and remark section that the POST reads back.
            data.ListOfTrxOrganizationDoc = TrxOrganizationDocumentDAL
                .GetListTrxOrganizationDocumentByOrgIdWithJoin(p_id_trx_org, data.TrxOrganizationViewModel.id_phase, "UPDOC01");

            data.ListOfTrxOrganizationNotes = TrxOrganizationNotesDAL.GetListTrxOrganizationNotesByOrgId(p_id_trx_org);
            data.ListOfTrxOrganizationDocCertification = listCompare;

            // These flags make the organization information sections read-only and show the
            // job-aid upload form in the shared view.
            ViewBag.IsInformationDisable = true;
            ViewBag.IsAirlineTypeDetailDisable = true;
            ViewBag.IsAircraftTypeModelDisable = true;
            ViewBag.IsJobAidDocumentFormVisible = true;
            ViewBag.Title = "Phase 1 - Approval Publishing Aircraft Operator Certificate";

            // ApprovalPhase1 is shared with other steps, and the Title set above identifies this
            // one.
            return View("ApprovalPhase1", data);
        }

        [CustomAuthorize]
        [HttpPost]
        [ValidateAntiForgeryToken]
        [AcceptVerbs(HttpVerbs.Post)]
        public ActionResult ApprovalAct13(PAOCOrganizationViewModel model)
        {
            if (ModelState.IsValid)
            {
                using (DbEntities db = new DbEntities())
                {
                    List<TrxOrganizationDocViewModel> listOfOrgDoc = TrxOrganizationDocumentDAL
                        .GetListTrxOrganizationDocumentByOrgId(model.TrxOrganizationViewModel.id_trx_org,
                        model.TrxOrganizationViewModel.id_phase);

                    foreach (var doc in listOfOrgDoc)
                    {
                        var item = model.ListOfTrxOrganizationDoc.Where(x =>
                        x.id_trx_org_doc == doc.id_trx_org_doc).FirstOrDefault();
                        if (item != null)
                        {
                            bool? is_satisfied = item.is_satisfied;
                            string doc_remark = item.doc_remark;
                            var t_trx_organization_doc = db.t_trx_organization_doc
                                .Where(x => x.id_trx_org_doc == doc.id_trx_org_doc).FirstOrDefault();

                            t_trx_organization_doc.is_satisfied = is_satisfied;
                            t_trx_organization_doc.updated_by = User.Identity.Name;
                            t_trx_organization_doc.updated_date = DateTime.Now;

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

                    // j pairs each certification entry with the uploaded file named "[j].File".
                    // The file inputs must therefore be named by list index, in the same order as
                    // the entries.
                    int j = 0;
                    // The certification list must be posted, because foreach over a null list
                    // throws NullReferenceException.
                    foreach (var docCert in model.ListOfTrxOrganizationDocCertification)
                    {
                        HttpPostedFileBase filebase = Request.Files["[" + j + "].File"];
                        // Entries without a file, or with an empty file name, are left unchanged,
                        // and j still advances so later entries stay aligned.
                        if (filebase != null)
                        {
                            if (!string.IsNullOrEmpty(filebase.FileName))
                            {
                                model.ListOfTrxOrganizationDocCertification[j].doc_file_name = filebase.FileName;
                                // ReadBytes reads ContentLength bytes from the upload stream, and
                                // disposing the reader also closes that stream.
                                using (BinaryReader br = new BinaryReader(filebase.InputStream))
                                {
                                    model.ListOfTrxOrganizationDocCertification[j].doc_file_data = br.ReadBytes(filebase.ContentLength);
                                    model.ListOfTrxOrganizationDocCertification[j].doc_file_size = filebase.ContentLength;
                                    // FileInfo.Extension includes the leading dot, so "report.pdf"
                                    // gives ".pdf". A name with no dot gives an empty string.
                                    model.ListOfTrxOrganizationDocCertification[j].doc_file_extension =
                                        string.IsNullOrEmpty(model.ListOfTrxOrganizationDocCertification[j].doc_file_name) ?
                                        string.Empty : new FileInfo(model.ListOfTrxOrganizationDocCertification[j].doc_file_name).Extension;
                                }

                                // An empty id means the category had no stored record when the GET
                                // merged the lists, so a new row is inserted. Otherwise the
                                // existing row is updated.
                                string orgDocCertificationId = model.ListOfTrxOrganizationDocCertification[j].id_trx_org_doc_certification;
                                if (string.IsNullOrEmpty(orgDocCertificationId))
                                {
                                    db.t_trx_organization_doc_certification.Add(new t_trx_organization_doc_certification
                                    {
                                        id_trx_org_doc_certification = Guid.NewGuid().ToString(),
                                        id_trx_org = model.TrxOrganizationViewModel.id_trx_org,
                                        id_phase = model.TrxOrganizationViewModel.id_phase,
                                        id_doc_category = model.ListOfTrxOrganizationDocCertification[j].id_doc_category,
                                        doc_file_name = model.ListOfTrxOrganizationDocCertification[j].doc_file_name,
                                        doc_file_extension = model.ListOfTrxOrganizationDocCertification[j].doc_file_extension,
                                        doc_file_data = model.ListOfTrxOrganizationDocCertification[j].doc_file_data,
                                        doc_file_size = model.ListOfTrxOrganizationDocCertification[j].doc_file_size,
                                        is_active = true,
                                        created_by = User.Identity.Name,
                                        created_date = DateTime.Now,
                                        updated_by = User.Identity.Name,
                                        updated_date = DateTime.Now
                                    });
                                }
                                else
                                {
                                    string orgId = model.TrxOrganizationViewModel.id_trx_org;
                                    // The lookup also requires the row to belong to the posted
                                    // organization. An id from another organization finds nothing,
                                    // and that entry's file is not saved.
                                    var t_trx_organization_doc_certification = db.t_trx_organization_doc_certification
                                        .Where(x => x.id_trx_org_doc_certification == orgDocCertificationId &&
                                            x.id_trx_org == orgId).FirstOrDefault();
                                    // When no row matches, the entry is skipped and no new row is
                                    // created in its place.
                                    if (t_trx_organization_doc_certification != null)
                                    {
                                        t_trx_organization_doc_certification.doc_file_name = model.ListOfTrxOrganizationDocCertification[j].doc_file_name;
                                        t_trx_organization_doc_certification.doc_file_extension = model.ListOfTrxOrganizationDocCertification[j].doc_file_extension;
                                        t_trx_organization_doc_certification.doc_file_data = model.ListOfTrxOrganizationDocCertification[j].doc_file_data;
                                        t_trx_organization_doc_certification.doc_file_size = model.ListOfTrxOrganizationDocCertification[j].doc_file_size;
                                        t_trx_organization_doc_certification.updated_by = User.Identity.Name;
                                        t_trx_organization_doc_certification.updated_date = DateTime.Now;
                                    }
                                }
                            }
                        }

                        j++;
                    }

                    // The note is added even when no file was uploaded, so a submit with only a
                    // note still records it.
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
                        updated_date = DateTime.Now
                    });

                    try
                    {
                        // A single commit writes the document flags, remarks, certification files
                        // and note together, so a failure in any of them saves none.
                        db.SaveChanges();
                    }
                    catch (Exception)
                    {
                        throw;
                    }
                }
            }

            // The redirect happens only after the commit succeeds, because an exception from
            // SaveChanges propagates before this point.
            return RedirectToAction("Index", "Home");
        }
    }
}
