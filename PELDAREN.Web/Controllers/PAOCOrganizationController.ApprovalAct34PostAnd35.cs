/*
 * Handles the approval steps of the operator certificate workflow and the start of the phase 4
 * registration. Both POST actions take the list of stored documents for the posted organization
 * and phase from the data layer. They then copy each matching posted satisfied flag onto its
 * document row, add a remark row per matched document and one note for the organization, and save
 * everything through a single DbEntities context. The POST ApprovalAct35 also moves the
 * organization to phase 4 in that same save. The GET actions only load view models and set ViewBag
 * flags for the ApprovalPhase3 and RegisterPhase4 views.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using PELDAREN.DAL;
using PELDAREN.Models;
using PELDAREN.ViewModels;
using PELDAREN.Helpers;

namespace PELDAREN.Web.Controllers
{
    public partial class PAOCOrganizationController : Controller
    {
        #region Publishing Aircraft Operator Certificate Process - Approval Part
        /// <summary>
        /// Records a reviewer's decision on each document and a note, without changing the
        /// organization's phase.
        /// </summary>
        [HttpPost]
        [AcceptVerbs(HttpVerbs.Post)]
        [ValidateAntiForgeryToken]
        [CustomAuthorize]
        public ActionResult ApprovalAct34(PAOCOrganizationViewModel model)
        {
            if (ModelState.IsValid)
            {
                if (ModelState.IsValid)
                {

                    // One context spans all edits below, so every tracked change is written by the
                    // single SaveChanges call at the end.
                    using (DbEntities dbEntities = new DbEntities())
                    {

                        // The stored list, not the posted list, decides which documents are
                        // visited, so posted entries whose id is not in this list are ignored.
                        List<TrxOrganizationDocViewModel> trxOrgDocList = TrxOrganizationDocumentDAL.GetListTrxOrganizationDocumentByOrgId(model.TrxOrganizationViewModel.id_trx_org, model.TrxOrganizationViewModel.id_phase);

                        foreach (var doc in trxOrgDocList)
                        {
                            // Posted entries are matched by document id; if the form posts the
                            // same id twice, only the first entry is used.
                            var data = model.ListOfTrxOrganizationDoc.Where(x => x.id_trx_org_doc == doc.id_trx_org_doc).FirstOrDefault();
                            // Documents with no posted entry keep their stored flag and get no
                            // remark row.
                            if (data != null)
                            {
                                bool? result = data.is_satisfied;
                                string docRemarks = data.doc_remark;

                                // The row is read through this context so that the assignments
                                // below are tracked and saved.
                                t_trx_organization_doc trxOrgDoc = dbEntities.t_trx_organization_doc.Where(x => x.id_trx_org_doc == doc.id_trx_org_doc).FirstOrDefault();
                                trxOrgDoc.is_satisfied = result;
                                trxOrgDoc.updated_by = User.Identity.Name;
                                trxOrgDoc.updated_date = DateTime.Now;

                                // A new remark row is added on every submission, even when the
                                // remark text is empty, so earlier remarks stay as history; keys
                                // are upper-cased GUID strings.
                                dbEntities.t_trx_organization_doc_remark.Add(new t_trx_organization_doc_remark()
                                {
                                    id_trx_org_doc_remaks = Guid.NewGuid().ToString().ToUpper(),
                                    id_trx_org_doc = doc.id_trx_org_doc,
                                    doc_remark = docRemarks,
                                    is_active = true,
                                    created_by = User.Identity.Name,
                                    created_date = DateTime.Now
                                });
                            }
                        }

                        // Exactly one non-draft note is added per submission, whether or not any
                        // document matched.
                        dbEntities.t_trx_organization_notes.Add(new t_trx_organization_notes()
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
                            // The catch rethrows unchanged, so a failed save surfaces as an error
                            // and the redirect below is not reached.
                            dbEntities.SaveChanges();
                        }
                        catch (Exception e)
                        {
                            throw;
                        }
                    }
                }
            }
            // Returns to the home page after a successful save and also when the model was invalid.
            return RedirectToAction("Index", "Home");
        }

        //get: approval  phase 3
        [CustomAuthorize]
        public ActionResult ApprovalAct35(string p_id_trx_org)
        {
            // Lookup id passed unchanged to the certification query below.
            string lookupId = "JOBAID03";

            // Base organization data comes from the phase 2 loader; the lists that follow are set
            // on top of it.
            PAOCOrganizationViewModel paocVm = GetPAOCOrganizationDataPhase2(p_id_trx_org);
            List<TrxOrganizationDocCertificationViewModel> orgDocCertList = TrxOrganizationDocCertificationDAL.GetListTrxOrganizationDocCertificationByOrgIdWithJoin(p_id_trx_org, lookupId);
            
            // The phase used for the document query is the one stored on the loaded organization.
            paocVm.ListOfTrxOrganizationDoc = TrxOrganizationDocumentDAL.GetListTrxOrganizationDocumentByOrgIdWithJoin(p_id_trx_org, paocVm.TrxOrganizationViewModel.id_phase, "UPDOC03");
            paocVm.ListOfTrxOrganizationNotes = TrxOrganizationNotesDAL.GetListTrxOrganizationNotesByOrgId(p_id_trx_org);
            paocVm.ListOfTrxOrganizationDocCertification = orgDocCertList;

            // The view reads these flags to show the earlier sections as read-only.
            ViewBag.IsInformationDisable = true;
            ViewBag.IsAirlineTypeDetailDisable = true;
            ViewBag.IsAircraftTypeModelDisable = true;
            ViewBag.IsFormalApplicationLetterDisable = true;
            ViewBag.IsOrganizationManagementDisable = true;

            ViewBag.IsDocumentCompliancePhaseFormVisible = false;

            ViewBag.Title = "Phase 3 - Approval Publishing Aircraft Operator Certificate";

            // The named view is given explicitly because it differs from the action name.
            return View("ApprovalPhase3", paocVm);

        }

        /// <summary>
        /// Final approval of phase 3: it repeats the per-document and note updates of ApprovalAct34
        /// and also advances the organization.
        /// </summary>
        [AcceptVerbs(HttpVerbs.Post)]
        [ValidateAntiForgeryToken]
        [CustomAuthorize]
        [HttpPost]
        public ActionResult ApprovalAct35(PAOCOrganizationViewModel model)
        {
            if (ModelState.IsValid)
            {
                if (ModelState.IsValid)
                {

                    using (DbEntities dbEntities = new DbEntities())
                    {

                        // The organization row is loaded in the same context so its phase change
                        // is saved together with the document updates.
                        t_trx_organization trxOrg = dbEntities.t_trx_organization.Where(x => x.id_trx_org == model.TrxOrganizationViewModel.id_trx_org).FirstOrDefault();
                        // Setting PHASE4 here is what moves the organization past phase 3
                        // approval.
                        trxOrg.id_phase = PhaseStatus.PHASE4;
                        trxOrg.updated_by = User.Identity.Name;
                        trxOrg.updated_date = DateTime.Now;

                        // Documents are selected by the phase posted in the model, not by the new
                        // PHASE4 value just assigned.
                        List<TrxOrganizationDocViewModel> trxOrgDocList = TrxOrganizationDocumentDAL.GetListTrxOrganizationDocumentByOrgId(model.TrxOrganizationViewModel.id_trx_org, model.TrxOrganizationViewModel.id_phase);

                        foreach (var doc in trxOrgDocList)
                        {
                            var data = model.ListOfTrxOrganizationDoc.Where(x => x.id_trx_org_doc == doc.id_trx_org_doc).FirstOrDefault();
                            if (data != null)
                            {
                                bool? result = data.is_satisfied;
                                string docRemarks = data.doc_remark;

                                t_trx_organization_doc trxOrgDoc = dbEntities.t_trx_organization_doc.Where(x => x.id_trx_org_doc == doc.id_trx_org_doc).FirstOrDefault();
                                trxOrgDoc.is_satisfied = result;
                                trxOrgDoc.updated_by = User.Identity.Name;
                                trxOrgDoc.updated_date = DateTime.Now;

                                dbEntities.t_trx_organization_doc_remark.Add(new t_trx_organization_doc_remark()
                                {
                                    id_trx_org_doc_remaks = Guid.NewGuid().ToString().ToUpper(),
                                    id_trx_org_doc = doc.id_trx_org_doc,
                                    doc_remark = docRemarks,
                                    is_active = true,
                                    created_by = User.Identity.Name,
                                    created_date = DateTime.Now
                                });
                            }
                        }

                        // As in ApprovalAct34, one note is added per submission.
                        dbEntities.t_trx_organization_notes.Add(new t_trx_organization_notes()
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
                            // The phase change, flag updates, remark rows and note are committed
                            // by this single call.
                            dbEntities.SaveChanges();
                        }
                        catch (Exception e)
                        {
                            throw;
                        }
                    }
                }
            }
            // Returns to the home page after a successful save and also when the model was invalid.
            return RedirectToAction("Index", "Home");

        }
        #endregion

        /// <summary>
        /// Opens the phase 4 registration form for an existing organization.
        /// </summary>
        [CustomAuthorize]
        public ActionResult Register4(string p_id_trx_org)
        {
            string lookupId = "OL01";

            PAOCOrganizationViewModel paocVm = new PAOCOrganizationViewModel();
            // The instance created on the previous line is replaced by the phase 1 loader's
            // result.
            paocVm = GetPAOCOrganizationDataPhase1(p_id_trx_org);

            // The document list for phase 4 upload is taken by lookup id together with a second
            // code, not by organization id.
            paocVm.ListOfMstOrganizationDocument = TrxOrganizationDocumentDAL.GetListTrxOrganizationDocumentByLookupId(lookupId, "UPDOC0401");

            // Only the information, airline type and aircraft type sections are made read-only
            // here.
            ViewBag.IsInformationDisable = true;
            ViewBag.IsAirlineTypeDetailDisable = true;
            ViewBag.IsAircraftTypeModelDisable = true;

            ViewBag.Title = "Phase 4 - Initial Publishing Aircraft Operator Certificate";

            return View("RegisterPhase4", paocVm);
        }
    }
}
