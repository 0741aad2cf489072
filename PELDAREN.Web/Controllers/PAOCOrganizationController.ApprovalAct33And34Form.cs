/*
 * Loads an organization's phase-3 review data into the shared ApprovalPhase3 view, and records a
 * reviewer's verdict on each document. Both GET actions start from GetPAOCOrganizationDataPhase2
 * and then set three lists on the view model: certification documents filtered by a job-aid code,
 * uploaded documents filtered by an upload code and the organization's phase, and notes. The POST
 * action walks the documents stored for the organization and phase and applies the matching posted
 * verdicts. It also adds one note and commits everything with a single SaveChanges before
 * redirecting home.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;

using PELDAREN.Helpers;
using PELDAREN.Models;
using PELDAREN.ViewModels;
using PELDAREN.DAL;
using PELDAREN.Services;


using System.Web.UI;

using Owin;
using PELDAREN.Web;
using Microsoft.Owin.Security;
using System.Data.Entity;
using System.Data.SqlClient;






namespace PELDAREN.Web.Controllers
{
    public partial class PAOCOrganizationController : Controller
    {

        [CustomAuthorize]
        public ActionResult ApprovalAct33(string p_id_trx_org)
        {

            // This job-aid code filters the certification list; ApprovalAct34 uses the same code.
            string _ListOfJobAidCode = "JOBAID03";


            // TrxOrganizationViewModel.id_phase on this result is read at the next document query,
            // so the phase-2 loader must fill it before the lists are set.
            PAOCOrganizationViewModel _ajukanPermohonan = GetPAOCOrganizationDataPhase2(p_id_trx_org);
            var _listDocumentsDoc33 = TrxOrganizationDocCertificationDAL.GetListTrxOrganizationDocCertificationByOrgIdWithJoin(p_id_trx_org, _ListOfJobAidCode);

            // Documents are filtered by the "UPDOC03" code and by the phase of the loaded
            // organization, so a different phase yields a different list.
            _ajukanPermohonan.ListOfTrxOrganizationDoc = TrxOrganizationDocumentDAL.GetListTrxOrganizationDocumentByOrgIdWithJoin(p_id_trx_org, _ajukanPermohonan.TrxOrganizationViewModel.id_phase, "UPDOC03");
            _ajukanPermohonan.ListOfTrxOrganizationNotes = TrxOrganizationNotesDAL.GetListTrxOrganizationNotesByOrgId(p_id_trx_org);

            _ajukanPermohonan.ListOfTrxOrganizationDocCertification = _listDocumentsDoc33;

            // The ApprovalPhase3 view reads these flags; only the document compliance form is
            // flagged visible, and the other sections are flagged disabled.
            ViewBag.IsInformationDisable = true;
            ViewBag.IsAirlineTypeDetailDisable = true;
            ViewBag.IsAircraftTypeModelDisable = true;
            ViewBag.IsFormalApplicationLetterDisable = true;
            ViewBag.IsOrganizationManagementDisable = true;
            ViewBag.IsDocumentCompliancePhaseFormVisible = true;
            ViewBag.Title = "Phase 3 - Approval Publishing Aircraft Operator Certificate";

            return View("ApprovalPhase3", _ajukanPermohonan);

        }

        /// <summary>
        /// When ModelState is invalid nothing is written, yet the action still redirects to Home,
        /// so the user does not see the validation errors.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        [CustomAuthorize]
        [AcceptVerbs(HttpVerbs.Post)]
        public ActionResult ApprovalAct33(PELDAREN.ViewModels.PAOCOrganizationViewModel model)
        {


            if (ModelState.IsValid)
            {
                if (ModelState.IsValid)
                {
                    // One context tracks every update and insert below, so the single SaveChanges
                    // call commits them together.
                    using (DbEntities _db = new DbEntities())
                    {
                        // The loop is driven by the stored documents, not by the posted list. For
                        // example, with stored ids A and B and posted entries B and C, only B is
                        // updated; C is ignored and A is left unchanged.
                        var listOfTrxOrgDoc = TrxOrganizationDocumentDAL.GetListTrxOrganizationDocumentByOrgId(model.TrxOrganizationViewModel.id_trx_org, model.TrxOrganizationViewModel.id_phase);
                        foreach (var doc in listOfTrxOrgDoc)
                        {

                            // The posted ListOfTrxOrganizationDoc must be non-null, because Where
                            // is called on it for every stored document.
                            var _existingDoc = model.ListOfTrxOrganizationDoc
                                                     .Where(x => x.id_trx_org_doc == doc.id_trx_org_doc)
                                                     .FirstOrDefault();

                            if (_existingDoc != null)
                            {

                                var _is_satisfied = _existingDoc.is_satisfied;
                                var _doc_remark = _existingDoc.doc_remark;

                                // The row is fetched again through _db, so setting its fields
                                // marks it as modified in this context's change tracking.
                                var _doc = _db.t_trx_organization_doc
                                           .Where(x => x.id_trx_org_doc == doc.id_trx_org_doc).FirstOrDefault();
                                _doc.is_satisfied = _is_satisfied;
                                _doc.updated_by = User.Identity.Name;
                                _doc.updated_date = DateTime.Now;

                                // Each verdict adds a new remark row instead of editing an earlier
                                // one, so remarks build up over successive reviews; the key is an
                                // upper-case GUID string.
                                _db.t_trx_organization_doc_remark.Add
                                (
                                    new t_trx_organization_doc_remark
                                    {
                                        id_trx_org_doc_remaks = Guid.NewGuid().ToString().ToUpper(),
                                        id_trx_org_doc = doc.id_trx_org_doc,
                                        doc_remark = _doc_remark,
                                        is_active = true,
                                        created_by = User.Identity.Name,
                                        created_date = DateTime.Now
                                    }

                                );
                            }
                        }

                        // A note is added on every valid post, even when no posted document
                        // matched; it is stored as final with is_draft set to false.
                        _db.t_trx_organization_notes.Add
                          (
                                new t_trx_organization_notes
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

                                }
                         );
                        // The exception is rethrown unchanged, so a failed save surfaces to the
                        // caller and none of this request's changes are kept.
                        try
                        {
                            _db.SaveChanges();
                        }
                        catch (Exception)
                        {
                            throw;
                        }
                    }

                }
            }

            return RedirectToAction("Index", "Home");

        }

        /// <summary>
        /// In the code shown, this action loads exactly the same data, flags and title as the
        /// ApprovalAct33 GET and renders the same view.
        /// </summary>
        [CustomAuthorize]
        public ActionResult ApprovalAct34(string p_id_trx_org)
        {

            string _ListOfJobAidCode = "JOBAID03"; 


            PAOCOrganizationViewModel _ajukanPermohonan = GetPAOCOrganizationDataPhase2(p_id_trx_org);
            var _listDocumentsDoc33 = TrxOrganizationDocCertificationDAL.GetListTrxOrganizationDocCertificationByOrgIdWithJoin(p_id_trx_org, _ListOfJobAidCode);

            _ajukanPermohonan.ListOfTrxOrganizationDoc = TrxOrganizationDocumentDAL.GetListTrxOrganizationDocumentByOrgIdWithJoin(p_id_trx_org, _ajukanPermohonan.TrxOrganizationViewModel.id_phase, "UPDOC03");
            _ajukanPermohonan.ListOfTrxOrganizationNotes = TrxOrganizationNotesDAL.GetListTrxOrganizationNotesByOrgId(p_id_trx_org);

            _ajukanPermohonan.ListOfTrxOrganizationDocCertification = _listDocumentsDoc33;

            ViewBag.IsInformationDisable = true;
            ViewBag.IsAirlineTypeDetailDisable = true;
            ViewBag.IsAircraftTypeModelDisable = true;
            ViewBag.IsFormalApplicationLetterDisable = true;
            ViewBag.IsOrganizationManagementDisable = true;
            ViewBag.IsDocumentCompliancePhaseFormVisible = true;
            ViewBag.Title = "Phase 3 - Approval Publishing Aircraft Operator Certificate";

            return View("ApprovalPhase3", _ajukanPermohonan);

        }

        
    }
}
