/*
 * Serves the third-phase approval screen for one organization transaction and saves what the
 * reviewer submits from it, as part of the controller class. The GET action builds the view model
 * from the organization's phase data, its compliance documents, its certification rows and its
 * notes, then sets flags that lock the earlier sections and show the review and upload parts. The
 * POST action stages changes on one database context: each matched document's satisfied status
 * plus a remark log row, any uploaded certification file (inserted or replacing a stored one), and
 * a new note. It then saves them all at once and redirects to the home page.
 */
using PELDAREN.DAL;
using PELDAREN.Helpers;
using PELDAREN.Models;
using PELDAREN.ViewModels;
using System;
using System.Data.Entity;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace PELDAREN.Web.Controllers
{
    public partial class PAOCOrganizationController : Controller
    {

        /// <summary>
        /// Loads the screen for the organization transaction whose id is passed in; nothing is
        /// written here.
        /// </summary>
        [CustomAuthorize]
        public ActionResult ApprovalAct32(string p_id_trx_org)
        {
            // The base view model supplies the id_phase and id_sop_type that the document and
            // certification lookups below are keyed on.
            var organizationViewModel = GetPAOCOrganizationDataPhase2(p_id_trx_org);

            organizationViewModel.ListOfTrxOrganizationDoc = TrxOrganizationDocumentDAL.GetListTrxOrganizationDocumentByOrgIdWithJoin(p_id_trx_org, 
                organizationViewModel.TrxOrganizationViewModel.id_phase, "UPDOC03");

            // The certification rows come from the job-aid list for this SOP type, so each
            // expected certification has a row whether or not a file is stored yet. A row with a
            // stored file of the same id_lookup gets that file's id, so a new upload replaces it.
            organizationViewModel.ListOfTrxOrganizationDocCertification = TrxOrganizationDocCertificationDAL.GetListTrxOrganizationDocCertificationByLookupId(
                organizationViewModel.TrxOrganizationViewModel.id_sop_type, "JOBAID03");
            var storedDocCertification = TrxOrganizationDocCertificationDAL.GetListTrxOrganizationDocCertificationByOrgIdWithJoin(p_id_trx_org, "JOBAID03");
            foreach (var item in organizationViewModel.ListOfTrxOrganizationDocCertification)
            {
                // If several stored files share one id_lookup, only the first found is linked to
                // the row.
                var stored = storedDocCertification.Where(x => x.id_lookup == item.id_lookup).FirstOrDefault();
                if (stored != null)
                {
                    item.id_trx_org_doc_certification = stored.id_trx_org_doc_certification;
                    item.id_trx_org = stored.id_trx_org;
                    item.id_phase = stored.id_phase;
                }
            }

            // The note history is loaded without a phase filter, so notes from every phase of this
            // organization are shown.
            organizationViewModel.ListOfTrxOrganizationNotes = TrxOrganizationNotesDAL.GetListTrxOrganizationNotesByOrgId(p_id_trx_org);

            // The organization details, type, aircraft, application letter and management sections
            // are shown read-only, while the compliance form and the certification upload stay
            // usable.
            ViewBag.IsInformationDisable = true;
            ViewBag.IsAirlineTypeDetailDisable = true;
            ViewBag.IsAircraftTypeModelDisable = true;
            ViewBag.IsFormalApplicationLetterDisable = true;
            ViewBag.IsOrganizationManagementDisable = true;
            ViewBag.IsDocumentCompliancePhaseFormVisible = true;
            ViewBag.IsDocCertificationFileUploadVisible = true;
            ViewBag.Title = "Phase 3 - Register Publishing Aircraft Operator Certificate";

            // The shared ApprovalPhase3 view renders the model, with the title and flags above
            // deciding what it shows.
            return View("ApprovalPhase3", organizationViewModel);
        }

        /// <summary>
        /// Takes the whole posted screen; document rows, certification rows and uploaded files are
        /// matched back to stored rows by id or by list position.
        /// </summary>
        [AcceptVerbs(HttpVerbs.Post)]
        [CustomAuthorize]
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult ApprovalAct32(PAOCOrganizationViewModel model)
        {
            // When validation fails, nothing is staged or saved and the request falls through to
            // the same redirect as a successful save.
            if (ModelState.IsValid)
            {
                using (DbEntities db = new DbEntities())
                {
                    // The stored documents for this organization and phase drive the loop, so
                    // posted rows whose id is not in this list are ignored, and stored rows with
                    // no posted match are left unchanged.
                    var listOfTrxOrgDoc = TrxOrganizationDocumentDAL.GetListTrxOrganizationDocumentByOrgId(model.TrxOrganizationViewModel.id_trx_org, model.TrxOrganizationViewModel.id_phase);

                    foreach (var doc in listOfTrxOrgDoc)
                    {
                        // Matching is by id_trx_org_doc, so the posted list may be in any order.
                        var doc2 = model.ListOfTrxOrganizationDoc.Where(p => p.id_trx_org_doc == doc.id_trx_org_doc).FirstOrDefault();

                        if (doc2 != null)
                        {
                            var is_satisfied = doc2.is_satisfied;
                            var doc_remark = doc2.doc_remark;

                            // The entity is loaded through this context so that the changes below
                            // are tracked and written by the single save at the end.
                            var trxorgdoc = db.t_trx_organization_doc.Where(x => x.id_trx_org_doc == doc.id_trx_org_doc).FirstOrDefault();

                            // Every matched document gets a new remark row on each submission,
                            // even when the status and remark are unchanged, so the remark table
                            // grows into a history.
                            trxorgdoc.is_satisfied = is_satisfied;
                            trxorgdoc.updated_by = User.Identity.Name;
                            trxorgdoc.updated_date = DateTime.Now;

                            //Add to log
                            db.t_trx_organization_doc_remark.Add(new t_trx_organization_doc_remark()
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

                    #region Upload File
                    // The counter ties each certification row to its file input, because files are
                    // read from the request by position and not by id.
                    var indexDocCertification = 0;
                    foreach (TrxOrganizationDocCertificationViewModel item in model.ListOfTrxOrganizationDocCertification)
                    {
                        // For the third row the key is "[2].File"; the form must post file inputs
                        // in the same order as the certification list or files land on the wrong
                        // row.
                        var postedFile = Request.Files["[" + indexDocCertification + "" + "].File"];

                        if (postedFile != null)
                        {
                            // A file input left empty posts no file name, so that row keeps
                            // whatever file it already has.
                            if (!string.IsNullOrEmpty(postedFile.FileName))
                            {
                                // The id was filled in by the GET action from the stored row with
                                // the same id_lookup; an empty id means this certification has no
                                // stored file yet.
                                var orgDocCertificationId = model.ListOfTrxOrganizationDocCertification[indexDocCertification].id_trx_org_doc_certification;

                                model.ListOfTrxOrganizationDocCertification[indexDocCertification].doc_file_name = postedFile.FileName;

                                using (var binaryReader = new BinaryReader(postedFile.InputStream))
                                {
                                    // ContentLength bytes are read from the upload stream, and the
                                    // same length is stored as the size.
                                    model.ListOfTrxOrganizationDocCertification[indexDocCertification].doc_file_data = binaryReader.ReadBytes(postedFile.ContentLength);
                                    model.ListOfTrxOrganizationDocCertification[indexDocCertification].doc_file_size = postedFile.ContentLength;
                                    // FileInfo.Extension keeps the leading dot, so "permit.pdf"
                                    // yields ".pdf".
                                    model.ListOfTrxOrganizationDocCertification[indexDocCertification].doc_file_extension = string.IsNullOrEmpty(model.ListOfTrxOrganizationDocCertification[indexDocCertification].doc_file_name) ? string.Empty :
                                        new FileInfo(model.ListOfTrxOrganizationDocCertification[indexDocCertification].doc_file_name).Extension;
                                }

                                // With no stored id, a new row is added under the organization and
                                // phase taken from the posted model.
                                if (string.IsNullOrEmpty(orgDocCertificationId))
                                {
                                    //If no document certification exist then insert new

                                    db.t_trx_organization_doc_certification.Add(new t_trx_organization_doc_certification()
                                    {
                                        id_trx_org_doc_certification = Guid.NewGuid().ToString(),
                                        id_trx_org = model.TrxOrganizationViewModel.id_trx_org,
                                        id_phase = model.TrxOrganizationViewModel.id_phase,
                                        id_doc_category = model.ListOfTrxOrganizationDocCertification[indexDocCertification].id_doc_category,
                                        doc_file_name = model.ListOfTrxOrganizationDocCertification[indexDocCertification].doc_file_name,
                                        doc_file_extension = model.ListOfTrxOrganizationDocCertification[indexDocCertification].doc_file_extension,
                                        doc_file_data = model.ListOfTrxOrganizationDocCertification[indexDocCertification].doc_file_data,
                                        doc_file_size = model.ListOfTrxOrganizationDocCertification[indexDocCertification].doc_file_size,
                                        is_active = true,
                                        created_by = User.Identity.Name,
                                        created_date = DateTime.Now,
                                        updated_by = User.Identity.Name,
                                        updated_date = DateTime.Now,
                                    });
                                }
                                else
                                {
                                    //If document certification exist then update

                                    var orgId = model.TrxOrganizationViewModel.id_trx_org;
                                    // The lookup also requires the posted organization id, so a
                                    // posted certification id only updates a row of this
                                    // organization; when nothing matches, the uploaded file is not
                                    // stored.
                                    var orgDocCertification = db.t_trx_organization_doc_certification.Where(x => x.id_trx_org_doc_certification == orgDocCertificationId && x.id_trx_org == orgId).FirstOrDefault();

                                    if (orgDocCertification != null)
                                    {
                                        orgDocCertification.doc_file_name = model.ListOfTrxOrganizationDocCertification[indexDocCertification].doc_file_name;
                                        orgDocCertification.doc_file_extension = model.ListOfTrxOrganizationDocCertification[indexDocCertification].doc_file_extension;
                                        orgDocCertification.doc_file_data = model.ListOfTrxOrganizationDocCertification[indexDocCertification].doc_file_data;
                                        orgDocCertification.doc_file_size = model.ListOfTrxOrganizationDocCertification[indexDocCertification].doc_file_size;
                                        orgDocCertification.updated_by = User.Identity.Name;
                                        orgDocCertification.updated_date = DateTime.Now;
                                    }
                                }
                            }
                        }

                        // The counter moves on for every row, including rows with no file, to keep
                        // each row aligned with its "[index].File" key.
                        indexDocCertification += 1;
                    }

                    #endregion

                    //Add Note
                    db.t_trx_organization_notes.Add(new t_trx_organization_notes()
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

                    try
                    {
                        // Every status change, remark, file and note above is only staged on this
                        // one context, so they are written together in a single save; if it
                        // throws, nothing is stored and the error is passed on to the caller.
                        db.SaveChanges();
                    }
                    catch (Exception) { throw; }
                }
            }

            // The redirect is the same whether the save ran or validation failed, so the user gets
            // no sign of which case happened.
            return RedirectToAction("Index", "Home");
        }
    }
}
