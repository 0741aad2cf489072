/*
 * Shows a Phase 2 approval page for an organization and records the approval decision. The GET
 * action loads the organization, merges its certification lookup rows with the saved certification
 * records, and loads its documents and notes into a view where most sections are read-only. The
 * POST action moves the organization to phase 3. It copies each posted document's satisfied flag
 * onto the stored row and adds a remark row per matched document plus one note. All of this is
 * written in a single SaveChanges call. On failure it re-renders the GET view with an error;
 * otherwise it redirects to the Home index.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using PELDAREN.Helpers;
using Newtonsoft.Json;
using PELDAREN.ViewModels;
using PELDAREN.DAL;
using PELDAREN.Models;
using PELDAREN.Services;

namespace PELDAREN.Web.Controllers
{
    public partial class PAOCOrganizationController : Controller
    {

        #region ======================================== Approval ======================================
        /// <summary>
        /// Assessment Approval
        /// </summary>
        [CustomAuthorize]
        public ActionResult ApprovalAct25(string p_id_trx_org)
        {
            // The same category is passed to both certification queries, so the two lists can be
            // matched on id_lookup below.
            string lookup_category = "APPLET02";
            var model = GetPAOCOrganizationDataPhase2(p_id_trx_org);

            var ListOfCertifiedDoc = TrxOrganizationDocCertificationDAL.GetListTrxOrganizationDocCertificationByOrgIdWithJoin(p_id_trx_org, lookup_category);
            // This list comes from the organization's SOP type rather than its id, so it can
            // contain lookup entries that have no saved record yet.
            var ListofLookupCertifiedDoc = TrxOrganizationDocCertificationDAL.GetListTrxOrganizationDocCertificationByLookupId(model.TrxOrganizationViewModel.id_sop_type, lookup_category);

            //add ID if exists
            foreach (var item in ListofLookupCertifiedDoc)
            {
                // Matching is by id_lookup only; if several saved records share one, the first is
                // used, and unmatched lookup items keep their values unchanged.
                var existing = ListOfCertifiedDoc.Where(o => o.id_lookup == item.id_lookup).FirstOrDefault();
                if (existing != null)
                {
                    item.id_trx_org_doc_certification = existing.id_trx_org_doc_certification;
                    item.id_trx_org = existing.id_trx_org;
                    item.id_phase = existing.id_phase;
                }
            }
            // Documents are limited to the organization's current phase and the given upload
            // category.
            model.ListOfTrxOrganizationDoc = TrxOrganizationDocumentDAL.GetListTrxOrganizationDocumentByOrgIdWithJoin(p_id_trx_org, model.TrxOrganizationViewModel.id_phase, "UPDOC02");
            model.ListOfTrxOrganizationNotes = TrxOrganizationNotesDAL.GetListTrxOrganizationNotesByOrgId(p_id_trx_org);
            model.ListOfTrxOrganizationDocCertification = ListofLookupCertifiedDoc;

            // These flags tell the shared view to lock the data sections and show only the
            // approval letter form.
            ViewBag.IsInformationDisable = true;
            ViewBag.IsAirlineTypeDetailDisable = true;
            ViewBag.IsAircraftTypeModelDisable = true;
            ViewBag.IsFormalApplicationLetterDisable = true;
            ViewBag.IsOrganizationManagementDisable = true;
            ViewBag.IsApprovalLetterFormVisible = true;
            ViewBag.Title = "Phase 2 - Approval Publishing Aircraft Operator Certificate";

            return View("ApprovalPhase2", model);
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        [CustomAuthorize]
        [AcceptVerbs(HttpVerbs.Post)]
        public ActionResult ApprovalAct25(PAOCOrganizationViewModel model)
        {
            // When the model state is invalid nothing is saved and control falls through to the
            // redirect at the end.
            if (ModelState.IsValid)
            {
                if (ModelState.IsValid)
                {
                    using (var context = new DbEntities())
                    {
                        var trxOrgId = model.TrxOrganizationViewModel.id_trx_org;

                        //move to phase 3
                        var organization = context.t_trx_organization.Where(x => x.id_trx_org == trxOrgId).FirstOrDefault();
                     
                        // Changes to this tracked entity are written only when SaveChanges runs
                        // below, together with the document and note changes.
                        organization.id_phase = PhaseStatus.PHASE3;
                        organization.updated_by = User.Identity.Name;
                        organization.updated_date = DateTime.Now;

                        // The stored document list is read for the posted phase and used only for
                        // its ids; each row is reloaded through this context at the next lookup so
                        // its changes are tracked.
                        var dbListofTrxOrganizationDoc = TrxOrganizationDocumentDAL.GetListTrxOrganizationDocumentByOrgId(trxOrgId, model.TrxOrganizationViewModel.id_phase);
                        foreach (var doc in dbListofTrxOrganizationDoc)
                        {
                            // Posted documents with no stored row are ignored, and stored
                            // documents missing from the post are left unchanged.
                            var viewDoc = model.ListOfTrxOrganizationDoc.Where(o => o.id_trx_org_doc == doc.id_trx_org_doc).FirstOrDefault();
                            if (viewDoc != null)
                            {
                                var is_satisfied = viewDoc.is_satisfied;
                                var doc_remark = viewDoc.doc_remark;

                                var document = context.t_trx_organization_doc.Where(x => x.id_trx_org_doc == doc.id_trx_org_doc).FirstOrDefault();
                                document.is_satisfied = is_satisfied;
                                document.updated_by = User.Identity.Name;
                                document.updated_date = DateTime.Now;

                                // A new remark row is added on every approval instead of updating
                                // an old one, so remarks build up per document.
                                t_trx_organization_doc_remark p_indDetail = new t_trx_organization_doc_remark()
                                {
                                    id_trx_org_doc_remaks = Guid.NewGuid().ToString().ToUpper(),
                                    id_trx_org_doc = doc.id_trx_org_doc,
                                    doc_remark = doc_remark,
                                    is_active = true,
                                    created_by = User.Identity.Name,
                                    created_date = DateTime.Now
                                };

                                context.t_trx_organization_doc_remark.Add(p_indDetail);

                            }
                        }

                        //insert notes
                        t_trx_organization_notes p_orgNotes = new t_trx_organization_notes()
                        {
                            id_trx_org_notes = Guid.NewGuid().ToString().ToUpper(),
                            id_trx_org = trxOrgId,
                            notes = model.Notes,
                            is_draft = false,
                            is_active = true,
                            created_by = User.Identity.Name,
                            created_date = DateTime.Now,
                            updated_by = User.Identity.Name,
                            updated_date = DateTime.Now
                        };

                        // The note is saved as final, not draft, with the posted notes text.
                        context.t_trx_organization_notes.Add(p_orgNotes);


                        // One SaveChanges commits the phase change, document flags, remarks and
                        // note together, so a failure leaves none of them stored.
                        try
                        {

                            // If saving throws, the approval page is shown again with an error
                            // instead of redirecting as if the save succeeded.
                            context.SaveChanges();

                        }
                        catch (Exception)
                        {
                            ModelState.AddModelError(string.Empty, "The approval could not be saved. Please try again.");
                            // Calling the GET action reloads everything from the database, so the
                            // page shows stored values, not the posted edits, along with this
                            // model error.
                            return ApprovalAct25(trxOrgId);
                        }
                    }
                }
            }
            // Reached after a successful save and also when the model state was invalid.
            return RedirectToAction("Index", "Home");
        }
        #endregion

    }
}
