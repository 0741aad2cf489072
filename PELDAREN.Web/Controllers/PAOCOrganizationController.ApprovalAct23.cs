/*
 * Shows and records the phase 2 approval step of an organisation's operator certificate
 * application. The GET action loads the organisation data, merges stored certification rows onto
 * the certification lookup list for the organisation's SOP type, and renders the shared
 * ApprovalPhase2 view. The POST action updates each matched document's satisfied flag, adds a
 * remark row per document and one notes row, and writes them all with a single SaveChanges call
 * before redirecting home.
 */
using PELDAREN.DAL;
using PELDAREN.Helpers;
using PELDAREN.Models;
using PELDAREN.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;

namespace PELDAREN.Web.Controllers
{
    public partial class PAOCOrganizationController : Controller
    {
        [CustomAuthorize]
        public ActionResult ApprovalAct23(string p_id_trx_org)
        {
            // The same code filters both certification queries below, so stored rows and lookup
            // entries are matched within one kind of document.
            string _download_user_file = "APPLET02";

            // The returned model must carry TrxOrganizationViewModel, since its id_sop_type and
            // id_phase are read below.
            PAOCOrganizationViewModel model = GetPAOCOrganizationDataPhase2(p_id_trx_org);
            List<TrxOrganizationDocCertificationViewModel> listCert = TrxOrganizationDocCertificationDAL.GetListTrxOrganizationDocCertificationByOrgIdWithJoin(p_id_trx_org, _download_user_file);

            // This lookup list decides which certification items the view shows; stored rows only
            // fill in their ids.
            List<TrxOrganizationDocCertificationViewModel> listCertificationDoc = TrxOrganizationDocCertificationDAL.GetListTrxOrganizationDocCertificationByLookupId(model.TrxOrganizationViewModel.id_sop_type, _download_user_file);
            // If several stored rows share an id_lookup, FirstOrDefault takes the first one in the
            // order the query returned.
            foreach (var item in listCertificationDoc)
            {
                // Items with a stored row of the same id_lookup get id, organisation and phase
                // from that row. Items with no match keep the values from the lookup.
                var certificate = listCert.Where(x => x.id_lookup == item.id_lookup).FirstOrDefault();
                if (certificate != null)
                {
                    item.id_trx_org_doc_certification = certificate.id_trx_org_doc_certification;
                    item.id_trx_org = certificate.id_trx_org;
                    item.id_phase = certificate.id_phase;
                }
            }
            // Documents are limited to the organisation's current phase and the "UPDOC02" code.
            model.ListOfTrxOrganizationDoc = TrxOrganizationDocumentDAL.GetListTrxOrganizationDocumentByOrgIdWithJoin(p_id_trx_org,model.TrxOrganizationViewModel.id_phase, "UPDOC02");
            model.ListOfTrxOrganizationNotes = TrxOrganizationNotesDAL.GetListTrxOrganizationNotesByOrgId(p_id_trx_org);
            model.ListOfTrxOrganizationDocCertification = listCertificationDoc;
            ViewBag.IsInformationDisable = true;
            ViewBag.IsAirlineTypeDetailDisable = true;
            ViewBag.IsAircraftTypeModelDisable = true;
            ViewBag.IsFormalApplicationLetterDisable = true;
            ViewBag.IsOrganizationManagementDisable = true;
            ViewBag.IsApprovalLetterFormVisible = false;
            ViewBag.Title = "Phase 2 - Approval Publishing Aircraft Operator Certificate";
            // The view is named explicitly because it is shared rather than named after this
            // action.
            return View("ApprovalPhase2", model);
        }

        [CustomAuthorize]
        [HttpPost]
        [ValidateAntiForgeryToken]
        [AcceptVerbs(HttpVerbs.Post)]
        public ActionResult ApprovalAct23(PAOCOrganizationViewModel model)
        {
            // When validation fails nothing is written, and the redirect below still runs.
            if (ModelState.IsValid)
            {
                if (ModelState.IsValid)
                {
                    using (DbEntities db = new DbEntities())
                    {
                        // The stored list for this organisation and phase drives the loop: posted
                        // documents not in it are ignored, and stored documents missing from the
                        // post keep their values.
                        List<TrxOrganizationDocViewModel> listOrgDoc = TrxOrganizationDocumentDAL.GetListTrxOrganizationDocumentByOrgId(model.TrxOrganizationViewModel.id_trx_org, model.TrxOrganizationViewModel.id_phase);

                        foreach (var doc in listOrgDoc)
                        {
                            TrxOrganizationDocViewModel org = model.ListOfTrxOrganizationDoc.Where(x => x.id_trx_org_doc == doc.id_trx_org_doc).FirstOrDefault();
                            if (org != null)
                            {
                                bool? tempIsSatisfied = org.is_satisfied;
                                string tempRemark = org.doc_remark;
                                // The entity is loaded through the same context, so its changed
                                // fields are tracked and written by the SaveChanges call below.
                                t_trx_organization_doc td = db.t_trx_organization_doc.Where(x => x.id_trx_org_doc == doc.id_trx_org_doc).FirstOrDefault();
                                td.is_satisfied = tempIsSatisfied;
                                td.updated_by = User.Identity.Name;
                                td.updated_date = DateTime.Now;

                                // A new remark row is added on every submission instead of editing
                                // an earlier one, so remarks accumulate per document, even when
                                // the posted remark is null or empty.
                                db.t_trx_organization_doc_remark.Add(new t_trx_organization_doc_remark()
                                {
                                    id_trx_org_doc_remaks = Guid.NewGuid().ToString().ToUpper(),
                                    id_trx_org_doc = doc.id_trx_org_doc,
                                    doc_remark = tempRemark,
                                    is_active = true,
                                    created_by = User.Identity.Name,
                                    created_date = DateTime.Now
                                });
                            }
                        }

                        // Exactly one notes row is added per submission, marked not draft, with
                        // the posted Notes as given.
                        db.t_trx_organization_notes.Add(new t_trx_organization_notes()
                        {
                            id_trx_org_notes = Guid.NewGuid().ToString().ToUpper(),
                            id_trx_org = model.TrxOrganizationViewModel.id_trx_org,
                            notes = model.Notes,
                            is_draft = false,
                            is_active = true,
                            created_by = User.Identity.Name,
                            created_date= DateTime.Now,
                            updated_by = User.Identity.Name,
                            updated_date = DateTime.Now
                        });
                        try
                        {
                            db.SaveChanges();
                        }
                        catch (Exception)
                        {
                            // The bare throw keeps the original stack trace; a failed save leaves
                            // this action without reaching the redirect.
                            throw;
                        }
                    }
                }
            }
            // The officer is sent home after saving, and also when validation did not succeed.
            return RedirectToAction("Index", "Home");
        }
    }
}
