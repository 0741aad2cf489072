/*
 * Loads the data for the phase 4 approval screen of an organization transaction, records its
 * approval, and serves JSON lookup lists for the screen's dropdowns. The GET ApprovalAct45 builds
 * its model through GetPAOCOrganizationDataPhase4, which starts from
 * GetPAOCOrganizationDataPhase1, then adds job aids, documents and ViewBag flags for the
 * ApprovalPhase4 view. The POST ApprovalAct45 moves the transaction to PHASE5, copies each posted
 * document's satisfied flag onto the stored row, adds a remark per matched document and one note,
 * and writes all of it through one context and one SaveChanges. GetPAOCOrganizationDataPhase2 also
 * extends the phase 1 data, adding the application letter and management list.
 */
using PELDAREN.DAL;
using PELDAREN.DAL.TRX;
using PELDAREN.Helpers;
using PELDAREN.Models;
using PELDAREN.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace PELDAREN.Web.Controllers
{
    public partial class PAOCOrganizationController : Controller //END OF PHASE 4
    {
        [CustomAuthorize]
        public ActionResult ApprovalAct45(string p_id_trx_org) //IF SATISFY ACT 45 PROCEED TO APPROVAL
        {
            // Passed on as id_sop_type, which reaches only the lookup-based certification document
            // query.
            string idSOPType = "OL01"; //ID TYPE : APPROVAL PHASE 4 - Aircraft Operator Certification

            // The three codes go as custom_filter to both certification document queries inside
            // GetPAOCOrganizationDataPhase4.
            PAOCOrganizationViewModel model = GetPAOCOrganizationDataPhase4(p_id_trx_org, idSOPType, new[] {
                "UPDOC0402",
                "UPDOC0403",
                "UPDOC0404"
            });
            model.ListJobAidApproval = TrxOrganizationJobAidDAL.GetLookUpForApprovalPhase4();
            // The phase comes from the loaded transaction, so documents are read for its current
            // phase; the POST later matches these rows back through ListOfTrxOrganizationDoc by
            // id_trx_org_doc.
            model.ListOfTrxOrganizationDoc = TrxOrganizationDocumentDAL.GetListTrxOrganizationDocumentByOrgIdWithJoin(p_id_trx_org, model.TrxOrganizationViewModel.id_phase, "UPDOC0401");

            // ViewBag entries are looked up by key name, so these names must stay the same as the
            // ones the ApprovalPhase4 view reads.
            ViewBag.IsInformationDisable = true;
            ViewBag.IsAirlineTypeDetailDisable = true;
            ViewBag.IsAircraftTypeModelDisable = true;
            ViewBag.IsCertificationTeamDesignatedFormVisible = true;
            ViewBag.isJobAidDemontration = true;

            ViewBag.Title = "Phase 4 - Approval Publishing Aircraft Operator Certificate";

            return View("ApprovalPhase4", model);
        }

        [HttpPost, ValidateAntiForgeryToken, AcceptVerbs(HttpVerbs.Post)]
        [CustomAuthorize]
        public ActionResult ApprovalAct45(PAOCOrganizationViewModel model)
        {
            // With invalid model state nothing is saved, yet the user is still sent to Home as on
            // success.
            if (ModelState.IsValid)
            {
                using (DbEntities dbContext = new DbEntities())
                {
                    //UPDATE PHASE
                    var trxOrgID = model.TrxOrganizationViewModel.id_trx_org;
                    // If no row has this id, trxOrg is null and the assignment below throws before
                    // anything is saved.
                    t_trx_organization trxOrg = dbContext.t_trx_organization.Where(x => x.id_trx_org == trxOrgID).FirstOrDefault();

                    // These changes are only tracked here; they are written together with the
                    // document updates, remarks and note by the single SaveChanges below.
                    trxOrg.id_phase = PhaseStatus.PHASE5;
                    trxOrg.updated_by = User.Identity.Name;
                    trxOrg.updated_date = DateTime.Now;

                    //UPDATE DOC
                    List<TrxOrganizationDocViewModel> trxOrgAppLetterDocs = TrxOrganizationDocumentDAL.GetListTrxOrganizationDocumentByOrgId(model.TrxOrganizationViewModel.id_trx_org, model.TrxOrganizationViewModel.id_phase);

                    // Documents are read for the posted id_phase, not PHASE5, because changing
                    // trxOrg does not change the model.
                    foreach (var doc in trxOrgAppLetterDocs)
                    {
                        // If ListOfTrxOrganizationDoc is null, Where throws; stored documents with
                        // no posted counterpart are left unchanged.
                        var modelDoc = model.ListOfTrxOrganizationDoc.Where(a => a.id_trx_org_doc == doc.id_trx_org_doc).FirstOrDefault();

                        if (modelDoc != null)
                        {
                            var modelDocResult = modelDoc.is_satisfied;
                            var modelDocRemark = modelDoc.doc_remark;

                            t_trx_organization_doc dbTrxDoc = dbContext.t_trx_organization_doc.Where(x => x.id_trx_org_doc == doc.id_trx_org_doc).FirstOrDefault();
                            dbTrxDoc.is_satisfied = modelDocResult;
                            dbTrxDoc.updated_by = User.Identity.Name;
                            dbTrxDoc.updated_date = DateTime.Now;

                            // A new remark row is added on every submission, even for an empty
                            // remark, so earlier remarks stay in place.
                            dbContext.t_trx_organization_doc_remark.Add(new t_trx_organization_doc_remark
                            {
                                id_trx_org_doc_remaks = System.Guid.NewGuid().ToString().ToUpper(),
                                id_trx_org_doc = doc.id_trx_org_doc,
                                doc_remark = modelDocRemark,
                                is_active = true,
                                created_by = User.Identity.Name,
                                created_date = DateTime.Now
                            });
                        }
                    }

                    //INSERT TO TRANSACTION NOTES
                    dbContext.t_trx_organization_notes.Add(new t_trx_organization_notes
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

                    // The catch rethrows unchanged, so a failed save leaves the using block,
                    // disposes the context and skips the redirect.
                    try
                    {
                        dbContext.SaveChanges();
                    }
                    catch (Exception)
                    {
                        throw;
                    }
                }
            }

            // Reached both after a successful save and when model state is invalid.
            return RedirectToAction("Index", "Home");
        }

        private PAOCOrganizationViewModel GetPAOCOrganizationDataPhase1(string id_trx_org)
        {
            PAOCOrganizationViewModel model = new PAOCOrganizationViewModel();

            model.TrxOrganizationViewModel = TrxOrganizationDAL.GetTrxOrganizationById(id_trx_org);
            // Overwrites the parameter with the id of the loaded record, using string.Empty when
            // that id is null or empty, and the queries below use that value.
            id_trx_org = (string.IsNullOrEmpty(model.TrxOrganizationViewModel.id_trx_org) ? string.Empty : model.TrxOrganizationViewModel.id_trx_org);
            model.TrxOrganizationInitialCerViewModel = TrxOrganizationInitialCerDAL.GetTrxOrganizationInitialCerByOrgId(id_trx_org);

            model.TrxOrganizationInitialCerViewModel.ListOfPorposeTypeOperation = MstLookupDAL.GetLookupListByGroup("operation type");
            // Uses id_lookup as the option value and lookup_value as its text, with the stored
            // id_airline_type preselected.
            model.TrxOrganizationInitialCerViewModel.ListOfAirlinesType = new SelectList(MstLookupDAL.GetLookupListByGroup("airlines type"), "id_lookup", "lookup_value", model.TrxOrganizationInitialCerViewModel.id_airline_type);

            model.TrxOrganizationInitialCerViewModel.ListOfTrxOrganizationAirlineType = TrxOrganizationAirlineTypeDAL.GetTrxOrganizationAirlineTypeByOrgId(id_trx_org);
            model.TrxOrganizationInitialCerViewModel.ListOfTrxOrganizationAircraftType = TrxOrganizationAircraftTypeDAL.GetTrxOrganizationAircraftTypeByOrgId(id_trx_org);

            return model;
        }

        [CustomAuthorize]
        public JsonResult GetAirlinesTypeDetail(string id_airlines_type)
        {
            // The argument is used directly as the lookup group name.
            List<MstLookupViewModel> lookupAirlinesType = MstLookupDAL.GetLookupListByGroup(id_airlines_type);
            return Json(lookupAirlinesType, JsonRequestBehavior.AllowGet);
        }

        [CustomAuthorize]
        public JsonResult GetAircraftTypeModel(string id_airlines_type)
        {
            // The id_airlines_type parameter is not used; the full aircraft rating list is
            // returned for any argument.
            List<MstAircraftTypeViewModel> masteraircraftlist = MstLicAircraftTypeRattingDAL.GetMasterAircraftRatingList();
            return Json(masteraircraftlist, JsonRequestBehavior.AllowGet);
        }

        [CustomAuthorize]
        public JsonResult GetPersonnelCertificationTeam()
        {
            List<MstUserViewModel> lstUserOnlyViewModel = MstUserDAL.GetMstUser();
            return Json(lstUserOnlyViewModel, JsonRequestBehavior.AllowGet);
        }

        [CustomAuthorize]
        public JsonResult GetPositionCertificationTeam(string index_id)
        {
            List<MstLookupViewModel> positionOnlyViewModel;
            // Any value other than "1", including null, becomes "0"; for example "2" yields "0"
            // and so returns the team positions.
            index_id = index_id == "1" ? index_id : "0";
            var allPositionOnlyViewModel = MstLookupDAL.GetLookupListByGroup("Certification Team Designated Position");

            if (index_id == "0")
            {
                // string.Contains is ordinal and case-sensitive, so only values with lowercase
                // "team" go to "0" and all others go to "1".
                positionOnlyViewModel = allPositionOnlyViewModel.Where(x => x.lookup_value.Contains("team")).ToList();
            }
            else
            {
                positionOnlyViewModel = allPositionOnlyViewModel.Where(x => !x.lookup_value.Contains("team")).ToList();
            }

            return Json(positionOnlyViewModel, JsonRequestBehavior.AllowGet);
        }

        private PAOCOrganizationViewModel GetPAOCOrganizationDataPhase2(string id_trx_org)
        {
            // Phase 2 data is phase 1 data plus the application letter and its management list,
            // all loaded for the same id.
            PAOCOrganizationViewModel model = GetPAOCOrganizationDataPhase1(id_trx_org);

            model.TrxOrganizationAppLetterViewModel = TrxOrganizationAppLetterDAL.GetTrxOrganizationAppLetterByOrgId(id_trx_org);
            model.TrxOrganizationAppLetterViewModel.ListOfTrxOrganizationManagement = TrxOrganizationManagementDAL.GetTrxOrganizationManagementByOrgId(id_trx_org);

            return model;
        }

        [CustomAuthorize]
        public JsonResult GetPositionOrganizationManagement()
        {
            List<MstLookupViewModel> lstLookupViewModel = MstLookupDAL.GetLookupListByGroup("position management");
            return Json(lstLookupViewModel, JsonRequestBehavior.AllowGet);
        }

        private PAOCOrganizationViewModel GetPAOCOrganizationDataPhase4(string p_id_trx_org, string id_sop_type, string[] custom_filter)
        {
            PAOCOrganizationViewModel model = new PAOCOrganizationViewModel();

            // The model comes from the phase 1 loader, so phase 4 carries all phase 1 fields.
            model = GetPAOCOrganizationDataPhase1(p_id_trx_org);

            model.ListOfTrxOrganizationNotes = TrxOrganizationNotesDAL.GetListTrxOrganizationNotesByOrgId(p_id_trx_org);
            List<TrxOrganizationDocCertificationViewModel> doc_cer = TrxOrganizationDocCertificationDAL.GetListTrxOrganizationDocCertificationByOrgIdWithJoinDynamic(p_id_trx_org, custom_filter);
            List<TrxOrganizationDocCertificationViewModel> doc_po = TrxOrganizationDocCertificationDAL.GetListTrxOrganizationDocCertificationByLookupIdDynamic(p_id_trx_org, id_sop_type, custom_filter);

            // Each lookup-based document takes the ids and phase of the first certification record
            // with the same id_doc_category; if category C has two records, the first one wins,
            // and a document with no match keeps its own values.
            foreach (var item in doc_po)
            {
                var orgDocCertificationId = doc_cer.Where(x => x.id_doc_category == item.id_doc_category).FirstOrDefault();

                if (orgDocCertificationId != null)
                {
                    item.id_trx_org_doc_certification = orgDocCertificationId.id_trx_org_doc_certification;
                    item.id_trx_org = orgDocCertificationId.id_trx_org;
                    item.id_phase = orgDocCertificationId.id_phase;
                }
            }

            // Only doc_po reaches the model; doc_cer is used only to fill ids into it.
            model.ListOfTrxOrganizationDocCertification = doc_po;

            return model;
        }
    }
}
