/*
 * Runs phase 3 of an aircraft operator certificate application. Register3 shows the phase-3 upload
 * form over the organization's phase-2 data, then saves one document row per listed category, with
 * any uploaded file stored inline. ApprovalAct31 shows those documents with the organization's
 * notes for review, then records a satisfied flag and a remark for each reviewed document, plus
 * one note for the submission. Each POST stages all its changes on a single DbEntities context and
 * commits them with one SaveChanges call, then redirects to Home whether or not the model was
 * valid.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using PELDAREN.ViewModels;
using PELDAREN.DAL;
using PELDAREN.Helpers;
using PELDAREN.Models;
using System.Transactions;
using System.Data.SqlClient;
using System.Data;
using System.IO;
using System.Web.UI;

namespace PELDAREN.Web.Controllers
{
    public partial class PAOCOrganizationController : Controller
    {
        #region angkutan udara niaga

        //initial publishing - phase 3
        [CustomAuthorize]
        public ActionResult Register3(string p_id_trx_org)
        {
            #region look up doc
            // Owner lookup id that is paired with "UPDOC03" to select which document categories
            // the upload form lists.
            string id_doc_owner = "OL01";
            #endregion


            // Reuses the phase-2 organization data, then replaces its document list with the
            // phase-3 categories.
            PAOCOrganizationViewModel model = GetPAOCOrganizationDataPhase2(p_id_trx_org);
            model.ListOfMstOrganizationDocument = TrxOrganizationDocumentDAL.GetListTrxOrganizationDocumentByLookupId(id_doc_owner, "UPDOC03");

            // The view reads these flags to make the earlier sections read-only and to hide the
            // approval letter form.
            ViewBag.IsInformationDisable = true;
            ViewBag.IsAirlineTypeDetailDisable = true;
            ViewBag.IsAircraftTypeModelDisable = true;
            ViewBag.IsFormalApplicationLetterDisable = true;
            ViewBag.IsOrganizationManagementDisable = true;
            ViewBag.IsApprovalLetterFormVisible = false;
            ViewBag.Title = "Phase 3 - Initial Publishing Aircraft Operator Certificate";

            return View("RegisterPhase3", model);
        }

        /// <summary>
        /// Pairs each posted document entry with the uploaded file at the same position and inserts
        /// one t_trx_organization_doc row per entry.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        [CustomAuthorize]
        public ActionResult Register3(PAOCOrganizationViewModel model)
        {
            // An invalid model saves nothing but still falls through to the Home redirect, so no
            // validation error is shown.
            if (ModelState.IsValid)
            {
                using (DbEntities context = new DbEntities())
                {

                    #region save reference

                    #region document
                    // The counter tracks the loop position, so the file key and the list index
                    // both point at the current entry; the third entry, for example, reads the
                    // file posted as "[2].File".
                    int i = 0;
                    i = 0;
                    foreach (var doc in model.ListOfMstOrganizationDocument)
                    {
                        HttpPostedFileBase fileDoc = Request.Files["[" + i + "].File"];
                        // Without a file for this index, the row is still inserted, using whatever
                        // file fields the posted entry already carried.
                        if (fileDoc != null)
                        {
                            model.ListOfMstOrganizationDocument[i].doc_file_name = fileDoc.FileName;
                            using (var fileReader = new BinaryReader(fileDoc.InputStream))
                            {
                                // The whole upload is read into memory by its declared length and
                                // stored in the row as bytes.
                                model.ListOfMstOrganizationDocument[i].doc_file_data = fileReader.ReadBytes(fileDoc.ContentLength);
                                model.ListOfMstOrganizationDocument[i].doc_file_size = fileDoc.ContentLength;
                                // FileInfo.Extension keeps the leading dot, so "report.pdf" gives
                                // ".pdf"; an empty name gives an empty extension.
                                model.ListOfMstOrganizationDocument[i].doc_file_extension = string.IsNullOrEmpty(model.ListOfMstOrganizationDocument[i].doc_file_name) ? string.Empty : new FileInfo(model.ListOfMstOrganizationDocument[i].doc_file_name).Extension;
                            }
                        }
                        //save data
                        context.t_trx_organization_doc.Add(new t_trx_organization_doc()
                        {
                            id_trx_org_doc = Guid.NewGuid().ToString(),
                            id_trx_org = model.TrxOrganizationViewModel.id_trx_org,
                            id_phase = model.TrxOrganizationViewModel.id_phase,
                            id_doc_category = model.ListOfMstOrganizationDocument[i].id_doc_category,
                            doc_file_name = model.ListOfMstOrganizationDocument[i].doc_file_name,
                            doc_file_extension = model.ListOfMstOrganizationDocument[i].doc_file_extension,
                            doc_file_data = model.ListOfMstOrganizationDocument[i].doc_file_data,
                            doc_file_size = model.ListOfMstOrganizationDocument[i].doc_file_size,
                            is_active = true,
                            created_by = User.Identity.Name,
                            created_date = DateTime.Now,
                            updated_by = User.Identity.Name,
                            updated_date = DateTime.Now,
                        });

                        // Advanced at the end of each pass so the next pass lines up with the next
                        // list element.
                        i++;
                    }
                    #endregion

                    try
                    {
                        // All inserted document rows are written in this single call; any
                        // exception propagates to the caller unchanged.
                        context.SaveChanges();
                    }
                    catch (Exception ex)
                    { throw; }
                    #endregion
                }
            }

            return RedirectToAction("Index", "Home");
        }
        #endregion

        #region approval act 31
        /// <summary>
        /// Loads the current phase's documents and the organization's notes so a reviewer can mark
        /// each document.
        /// </summary>
        [CustomAuthorize]
        public ActionResult ApprovalAct31(string p_id_trx_org)
        {
            PAOCOrganizationViewModel model = GetPAOCOrganizationDataPhase2(p_id_trx_org);
            // Limited to this organization, its current phase and the "UPDOC03" category group.
            model.ListOfTrxOrganizationDoc = TrxOrganizationDocumentDAL.GetListTrxOrganizationDocumentByOrgIdWithJoin(p_id_trx_org, model.TrxOrganizationViewModel.id_phase, "UPDOC03");
            model.ListOfTrxOrganizationNotes = TrxOrganizationNotesDAL.GetListTrxOrganizationNotesByOrgId(p_id_trx_org);

            ViewBag.IsInformationDisable = true;
            ViewBag.IsAirlineTypeDetailDisable = true;
            ViewBag.IsAircraftTypeModelDisable = true;
            ViewBag.IsFormalApplicationLetterDisable = true;
            ViewBag.IsOrganizationManagementDisable = true;
            ViewBag.IsApprovalLetterFormVisible = false;
            ViewBag.Title = "Phase 3 - Register Publishing Aircraft Operator Certificate";

            return View("ApprovalPhase3", model);
        }

        /// <summary>
        /// Applies the reviewer's per-document decisions and adds a new note row for this review.
        /// </summary>
        [HttpPost]
        [CustomAuthorize]
        [AcceptVerbs(HttpVerbs.Post)]
        [ValidateAntiForgeryToken]
        public ActionResult ApprovalAct31(PAOCOrganizationViewModel model)
        {
            if (ModelState.IsValid)
            {
                using (DbEntities context = new DbEntities())
                {
                    #region save reference

                    #region approval notes
                    // Walks the stored documents for this organization and phase; any stored
                    // document missing from the posted list is left unchanged.
                    foreach (var doc in TrxOrganizationDocumentDAL.GetListTrxOrganizationDocumentByOrgId(model.TrxOrganizationViewModel.id_trx_org, model.TrxOrganizationViewModel.id_phase))
                    {
                        // Matched by document id; if the id appears more than once in the post,
                        // the first match wins.
                        TrxOrganizationDocViewModel docApproval = model.ListOfTrxOrganizationDoc.Where(x => x.id_trx_org_doc == doc.id_trx_org_doc).FirstOrDefault();
                        if (docApproval != null)
                        {
                            // Nullable, so a document the reviewer left unanswered is stored as
                            // null rather than false.
                            bool? is_satisfied = docApproval.is_satisfied;
                            string doc_remark = docApproval.doc_remark;

                            //update data
                            var data = context.t_trx_organization_doc.Where(x => x.id_trx_org_doc == doc.id_trx_org_doc).FirstOrDefault();
                            // The row is tracked by the context, so these edits are written when
                            // SaveChanges runs.
                            data.is_satisfied = is_satisfied;
                            data.updated_by = User.Identity.Name;
                            // Each review adds a new remark row instead of overwriting earlier
                            // ones, which keeps a history per document.
                            data.updated_date = DateTime.Now;

                            //insert remark
                            context.t_trx_organization_doc_remark.Add(new t_trx_organization_doc_remark()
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
                    #endregion

                    #region organization noties
                    // Exactly one note row is added per submission, however many documents
                    // matched; it is stored as final, not as a draft.
                    context.t_trx_organization_notes.Add(new t_trx_organization_notes()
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
                    #endregion

                    #endregion

                    try
                    {
                        // Writes the flag updates, the remarks and the note together in one call.
                        context.SaveChanges();
                    }
                    catch (Exception ex)
                    { throw; }

                }
            }

            // Reached for both valid and invalid posts.
            return RedirectToAction("Index", "Home");
        }
        #endregion
    }
}
