using PELDAREN.DAL;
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
        /// <summary>
        /// ASSESSMENT - Action 14: Publish O/PAOC Certificate
        /// </summary>
        /// <param name="p_id_trx_org"></param>
        /// <returns></returns>
        [Helpers.CustomAuthorize]
        public ActionResult ApprovalAct14(string p_id_trx_org)
        {
            // This job aid id selects both the saved certification rows and the lookup rows, so
            // both queries must use the same value for the merge below to line up.
            string _jobAidId = "JOBAID01";

            PAOCOrganizationViewModel vm = new PAOCOrganizationViewModel();
            
            //Get PAOC Phase 1
            vm = GetPAOCOrganizationDataPhase1(p_id_trx_org);

            //Get List Trx Org Doc Certification WITH JOIN with Mst_Lookup
            List<TrxOrganizationDocCertificationViewModel> _tmpTrxOrgDocCerts_PAOC1 = TrxOrganizationDocCertificationDAL.GetListTrxOrganizationDocCertificationByOrgIdWithJoin(p_id_trx_org, _jobAidId);
            //Get Mst_Lookup for SOP Type as PAOC is selected
            List<TrxOrganizationDocCertificationViewModel> _tmpMstLookup_PAOC1 = TrxOrganizationDocCertificationDAL.GetListTrxOrganizationDocCertificationByLookupId(vm.TrxOrganizationViewModel.id_sop_type, _jobAidId);
            foreach (var item in _tmpMstLookup_PAOC1)
            {
                // The certification checklist is built from the lookup rows for the organisation's
                // SOP type, so every checklist item shows even when the organisation has no saved
                // record for it yet. The first saved row with the same id_lookup is used, and any
                // later duplicates are ignored.
                var found = _tmpTrxOrgDocCerts_PAOC1.Where(x => x.id_lookup == item.id_lookup).FirstOrDefault();
                if (found != null)
                {
                    // Only the id, organisation and phase are copied onto the lookup row.
                    // Lookup-side fields such as labels stay as they came from the lookup query,
                    // and unmatched items keep the values that query gave them.
                    item.id_trx_org_doc_certification = found.id_trx_org_doc_certification;
                    item.id_trx_org = found.id_trx_org;
                    item.id_phase = found.id_phase;
                }
            }

            //Get List of Documents for Approval
            vm.ListOfTrxOrganizationDoc = DAL.TrxOrganizationDocumentDAL.GetListTrxOrganizationDocumentByOrgIdWithJoin(p_id_trx_org, vm.TrxOrganizationViewModel.id_phase, "UPDOC01"); //Only Update Document - page 1

            //Get List of Notes Approval PAOC
            vm.ListOfTrxOrganizationNotes = DAL.TrxOrganizationNotesDAL.GetListTrxOrganizationNotesByOrgId(p_id_trx_org);

            //Get List for Document Certification
            vm.ListOfTrxOrganizationDocCertification = _tmpMstLookup_PAOC1;

            //Disable Organization Information not to be changed
            ViewBag.IsInformationDisable = true;

            //Check Enable/Disable Airline Type Details by Permission Product Scope
            ViewBag.IsAirlineTypeDetailDisable = true;

            //Check Enable/Disable Airline Type Model Details by Permission Product Scope
            ViewBag.IsAircraftTypeModelDisable = true;

            //Check Visibilty of Form Job Aid
            ViewBag.IsJobAidDocumentFormVisible = true;

            //set Visible for Document Certification File Upload
            ViewBag.IsDocCertificationFileUploadVisible = false;

            // This action shares the ApprovalPhase1 view with the other approval steps, so the
            // title and the ViewBag flags above decide what this step shows and allows.
            ViewBag.Title = "Phase 1 - Approval Publishing Aircraft Operator Certificate";
            return View("ApprovalPhase1", vm);
        }

        /// <summary>
        /// ASSESSMENT - Action 14: Publish O/PAOC Certificate
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        [Helpers.CustomAuthorize]
        [HttpPost, AcceptVerbs(HttpVerbs.Post), ValidateAntiForgeryToken]
        public ActionResult ApprovalAct14(PAOCOrganizationViewModel model)
        {
            // When the model is invalid, nothing is read or written and the user goes straight to
            // the redirect below.
            if (ModelState.IsValid)
            {
                using (var _ctx = new Models.DbEntities())
                {
                    //Mark for Document Approval
                    List<TrxOrganizationDocViewModel> _tmpTrxDocs = DAL.TrxOrganizationDocumentDAL.GetListTrxOrganizationDocumentByOrgId(model.TrxOrganizationViewModel.id_trx_org, model.TrxOrganizationViewModel.id_phase);

                    foreach (var doc in _tmpTrxDocs)
                    {
                        // Only documents that are stored for this organisation and phase and also
                        // posted back in the form are updated. Posted documents with other ids are
                        // ignored, and stored documents missing from the post stay unchanged.
                        var found = model.ListOfTrxOrganizationDoc.Where(x => x.id_trx_org_doc == doc.id_trx_org_doc).FirstOrDefault();
                        if (found != null)
                        {
                            // A null value is written as posted, so a document the reviewer left
                            // unanswered is stored as null rather than false.
                            bool? tmpIsSatisfied = found.is_satisfied;
                            string tmpRemark = found.doc_remark;
                            var _entities = _ctx.t_trx_organization_doc.Where(x => x.id_trx_org_doc == doc.id_trx_org_doc).FirstOrDefault();
                            _entities.is_satisfied = tmpIsSatisfied;
                            _entities.updated_by = User.Identity.Name;
                            _entities.updated_date = DateTime.Now;

                            //Is Satisfied with Remark
                            _ctx.t_trx_organization_doc_remark.Add(new t_trx_organization_doc_remark()
                            {
                                id_trx_org_doc_remaks = Guid.NewGuid().ToString().ToUpper(),
                                id_trx_org_doc = doc.id_trx_org_doc,
                                doc_remark = tmpRemark,
                                is_active = true,
                                created_by = User.Identity.Name,
                                created_date = DateTime.Now
                            });
                        }
                    }

                    //Save Notes
                    _ctx.t_trx_organization_notes.Add(new t_trx_organization_notes()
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
                        // All document flags, remarks and the note are written in this single
                        // SaveChanges call, so they are stored together or not at all.
                        _ctx.SaveChanges();
                    }
                    catch (Exception)
                    {
                        throw;
                    }
                }

            }

            // The user is sent to the home page on every submit whose save did not fail, whether
            // the model was valid or not.
            return RedirectToAction("Index", "Home");
        }

        /// <summary>
        /// Assessment - Action 15: Publish Accountable Manager/Specify Responsibilities Certificate
        /// </summary>
        /// <param name="p_id_trx_org"></param>
        /// <returns></returns>
        [Helpers.CustomAuthorize]
        public ActionResult ApprovalAct15(string p_id_trx_org)
        {
            // This must be the same job aid id that both certification queries below use, for the
            // same reason as in ApprovalAct14.
            string _jobAidId = "JOBAID01";

            PAOCOrganizationViewModel vm = new PAOCOrganizationViewModel();
            
            //Get PAOC Phase 1
            vm = GetPAOCOrganizationDataPhase1(p_id_trx_org);

            //Get List Trx Org Doc Certification WITH JOIN with Mst_Lookup
            List<TrxOrganizationDocCertificationViewModel> _tmpTrxOrgDocCerts_PAOC1 = TrxOrganizationDocCertificationDAL.GetListTrxOrganizationDocCertificationByOrgIdWithJoin(p_id_trx_org, _jobAidId);
            //Get Mst_Lookup for SOP Type as PAOC is selected
            List<TrxOrganizationDocCertificationViewModel> _tmpMstLookup_PAOC1 = TrxOrganizationDocCertificationDAL.GetListTrxOrganizationDocCertificationByLookupId(vm.TrxOrganizationViewModel.id_sop_type, _jobAidId);
            foreach (var item in _tmpMstLookup_PAOC1)
            {
                // The merge works the same way as in ApprovalAct14: lookup rows drive the
                // checklist, and saved rows only fill in their ids and phase.
                var found = _tmpTrxOrgDocCerts_PAOC1.Where(x => x.id_lookup == item.id_lookup).FirstOrDefault();
                if (found != null)
                {
                    item.id_trx_org_doc_certification = found.id_trx_org_doc_certification;
                    item.id_trx_org = found.id_trx_org;
                    item.id_phase = found.id_phase;
                }
            }

            //Get List of Documents for Approval
            vm.ListOfTrxOrganizationDoc = DAL.TrxOrganizationDocumentDAL.GetListTrxOrganizationDocumentByOrgIdWithJoin(p_id_trx_org, vm.TrxOrganizationViewModel.id_phase, "UPDOC01"); //Only Update Document - page 1

            //Get List of Notes Approval PAOC
            vm.ListOfTrxOrganizationNotes = DAL.TrxOrganizationNotesDAL.GetListTrxOrganizationNotesByOrgId(p_id_trx_org);

            //Get List for Document Certification
            vm.ListOfTrxOrganizationDocCertification = _tmpMstLookup_PAOC1;

            //Disable Organization Information not to be changed
            ViewBag.IsInformationDisable = true;

            //Check Enable/Disable Airline Type Details by Permission Product Scope
            ViewBag.IsAirlineTypeDetailDisable = true;

            //Check Enable/Disable Airline Type Model Details by Permission Product Scope
            ViewBag.IsAircraftTypeModelDisable = true;

            //Check Visibilty of Form Job Aid
            ViewBag.IsJobAidDocumentFormVisible = true;

            //set Visible for Document Certification File Upload
            ViewBag.IsDocCertificationFileUploadVisible = false;

            // This uses the same shared ApprovalPhase1 view and the same read-only flags as
            // ApprovalAct14.
            ViewBag.Title = "Phase 1 - Approval Publishing Aircraft Operator Certificate";
            return View("ApprovalPhase1", vm);
        }
    }
}
