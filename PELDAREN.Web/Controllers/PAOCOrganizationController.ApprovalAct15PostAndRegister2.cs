/*
 * Moves an organization transaction record into phase 2 and captures the records that phase needs.
 * ApprovalAct15 marks the record as phase 2, stores each reviewed document's satisfied flag, adds
 * a remark row per matched document and adds a note. The two Register2 actions show and then save
 * the phase 2 form: an application letter with an optional uploaded file, management entries, and
 * one document row per required-document slot. ApprovalAct21 loads the phase 2 data, its documents
 * and its notes for the approval view. Each POST action queues all rows on one context and writes
 * them with a single SaveChanges.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Transactions;
using PELDAREN.Models;
using PELDAREN.ViewModels;
using PELDAREN.Helpers;
using PELDAREN.DAL;
using PELDAREN.Services;
using System.IO;
using System.Web.Script.Serialization;

namespace PELDAREN.Web.Controllers
{
    public partial class PAOCOrganizationController : Controller
    {
        [CustomAuthorize]
        [HttpPost]
        [AcceptVerbs(HttpVerbs.Post)]
        [ValidateAntiForgeryToken]
        public ActionResult ApprovalAct15(PAOCOrganizationViewModel model)
        {
            // When validation fails nothing is written, and the action still falls through to the
            // same redirect as a successful save.
            if (ModelState.IsValid)
            {
                // One context holds every change below, so the phase update, document updates,
                // remarks and note are committed together by the single SaveChanges call.
                using (DbEntities db = new DbEntities())
                {
                    String trxOrgId = model.TrxOrganizationViewModel.id_trx_org;

                    //update trx PAOC org
                    t_trx_organization oldTrxPAOCOrganization = db.t_trx_organization.Where(x => x.id_trx_org == trxOrgId).FirstOrDefault();
                    // The phase moves to PHASE2 here, while the documents below are looked up by
                    // the phase posted in the form, which is the phase the record had when it was
                    // reviewed.
                    oldTrxPAOCOrganization.id_phase = PhaseStatus.PHASE2;
                    oldTrxPAOCOrganization.updated_by = User.Identity.Name;
                    oldTrxPAOCOrganization.updated_date = DateTime.Now;

                    //update trx organization doc
                    List<TrxOrganizationDocViewModel> tempoNewListOfTrxOrganizationDocViewModel = TrxOrganizationDocumentDAL.GetListTrxOrganizationDocumentByOrgId(trxOrgId, model.TrxOrganizationViewModel.id_phase);
                    //iterate with old TrxOrganizationDocViewModel
                    foreach (var item in tempoNewListOfTrxOrganizationDocViewModel)
                    {
                        // Only documents that exist in the database list and also appear in the
                        // posted list are updated. Posted entries with unknown ids are ignored,
                        // and database documents missing from the post are left unchanged.
                        TrxOrganizationDocViewModel newTrxOrganizationDocViewModel = model.ListOfTrxOrganizationDoc.Where(x => x.id_trx_org_doc == item.id_trx_org_doc).FirstOrDefault();
                        if (newTrxOrganizationDocViewModel != null)
                        {
                            // The posted values are copied out first, then applied to the tracked
                            // entity loaded from this context so the change is saved by
                            // SaveChanges.
                            bool? tempIsSatisfied = newTrxOrganizationDocViewModel.is_satisfied;
                            string tempDocRemark = newTrxOrganizationDocViewModel.doc_remark;
                            t_trx_organization_doc newTrxOrgDocModel = db.t_trx_organization_doc.Where(x => x.id_trx_org_doc == item.id_trx_org_doc).FirstOrDefault();
                            newTrxOrgDocModel.is_satisfied = tempIsSatisfied;
                            newTrxOrgDocModel.updated_by = User.Identity.Name;
                            newTrxOrgDocModel.updated_date = DateTime.Now;

                            // A new remark row is added on every approval pass instead of editing
                            // an existing one, so remarks build up per document, even when the
                            // posted remark is empty.
                            t_trx_organization_doc_remark newTrxOrgDocRemarkModel = new t_trx_organization_doc_remark();
                            // Ids are generated GUID strings, upper-cased here, e.g. a value of
                            // the form "3F2A…-…".
                            newTrxOrgDocRemarkModel.id_trx_org_doc_remaks = Guid.NewGuid().ToString().ToUpper();
                            newTrxOrgDocRemarkModel.id_trx_org_doc = item.id_trx_org_doc;
                            newTrxOrgDocRemarkModel.doc_remark = tempDocRemark;
                            newTrxOrgDocRemarkModel.is_active = true;
                            newTrxOrgDocRemarkModel.created_by = User.Identity.Name;
                            newTrxOrgDocRemarkModel.created_date = DateTime.Now;
                            db.t_trx_organization_doc_remark.Add(newTrxOrgDocRemarkModel);
                        }
                    }

                    //add trx organization notes
                    t_trx_organization_notes newTrxPAOCNotesModel = new t_trx_organization_notes();
                    // Each approval adds exactly one non-draft note for the record.
                    newTrxPAOCNotesModel.id_trx_org_notes = Guid.NewGuid().ToString().ToUpper();
                    newTrxPAOCNotesModel.id_trx_org = trxOrgId;
                    newTrxPAOCNotesModel.notes = model.Notes;
                    newTrxPAOCNotesModel.is_draft = false;
                    newTrxPAOCNotesModel.is_active = true;
                    newTrxPAOCNotesModel.created_by = User.Identity.Name;
                    newTrxPAOCNotesModel.created_date = DateTime.Now;
                    newTrxPAOCNotesModel.updated_by = User.Identity.Name;
                    newTrxPAOCNotesModel.updated_date = DateTime.Now;
                    db.t_trx_organization_notes.Add(newTrxPAOCNotesModel);

                    try
                    {
                        db.SaveChanges();
                    }
                    catch (Exception)
                    {
                        // The exception is rethrown unchanged; the using block still disposes the
                        // context, and nothing from this request is committed.
                        throw;
                    }

                }
            }

            return RedirectToAction("Index", "Home");
        }

        [CustomAuthorize]
        public ActionResult Register2(string p_id_trx_org)
        {
            // These two lookup keys select which required-document slots the form shows; the POST
            // builds one document row per slot in this list.
            string maintOrgStaffGroup = "OL01";
            PAOCOrganizationViewModel newPAOCOrganizationViewModel = GetPAOCOrganizationDataPhase1(p_id_trx_org);
            // The letter and its management list start empty so the view can bind to them without
            // null checks.
            newPAOCOrganizationViewModel.TrxOrganizationAppLetterViewModel = new TrxOrganizationAppLetterViewModel();
            newPAOCOrganizationViewModel.TrxOrganizationAppLetterViewModel.ListOfTrxOrganizationManagement = new List<TrxOrganizationManagementViewModel>();
            newPAOCOrganizationViewModel.ListOfMstOrganizationDocument = TrxOrganizationDocumentDAL.GetListTrxOrganizationDocumentByLookupId(maintOrgStaffGroup, "UPDOC02");
            // Views read these flags; the phase 1 sections they refer to are shown but not
            // editable on this form.
            ViewBag.IsInformationDisable = true;
            ViewBag.IsAirlineTypeDetailDisable = true;
            ViewBag.IsAircraftTypeModelDisable = true;

            ViewBag.Title = "Phase 2 - Initial Publishing Aircraft Operator Certificate";
            
            // The view name differs from the action name, so it is given explicitly.
            return View("RegisterPhase2", newPAOCOrganizationViewModel);
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        [CustomAuthorize]
        public ActionResult Register2(PAOCOrganizationViewModel model)
        {
            if (ModelState.IsValid)
            {
                using (DbEntities db = new DbEntities())
                {
                    Int32 counter = 0;
                    String phaseId = PhaseStatus.PHASE2;
                    String trxOrgId = model.TrxOrganizationViewModel.id_trx_org;
                    // Defaults used when no letter file is posted: an empty byte array, an empty
                    // name and extension, and a size of -1.
                    Byte[] tempAOCFile = new Byte[] { };
                    String tempAOCFilename = String.Empty;
                    String tempAOCFileExtension = String.Empty;
                    Int32 tempAOCFileSize = -1;
                    // The key must match the form field name the view renders for the letter file
                    // input.
                    HttpPostedFileBase tempAOCFileUpload = Request.Files["TrxOrganizationAppLetterViewModel.file_name_AOC"];
                    if (tempAOCFileUpload != null)
                    {
                        tempAOCFilename = tempAOCFileUpload.FileName;
                        using (BinaryReader reader = new BinaryReader(tempAOCFileUpload.InputStream))
                        {
                            // ContentLength sets how many bytes are read, so the stored size and
                            // the data length agree.
                            tempAOCFile = reader.ReadBytes(tempAOCFileUpload.ContentLength);
                            tempAOCFileSize = tempAOCFileUpload.ContentLength;
                            // Extension includes the dot, e.g. "letter.pdf" gives ".pdf". A field
                            // posted with no file chosen has an empty name, which leaves the
                            // extension empty.
                            tempAOCFileExtension = String.IsNullOrEmpty(tempAOCFilename) ? string.Empty : new FileInfo(tempAOCFilename).Extension;
                        }
                    }

                    t_trx_organization_app_letter trxPAOCAppLetterModel = new t_trx_organization_app_letter();
                    // Every submission inserts a new active, non-history letter row; existing
                    // letter rows are not touched.
                    trxPAOCAppLetterModel.id_trx_org_app_letter = Guid.NewGuid().ToString().ToUpper();
                    trxPAOCAppLetterModel.id_trx_org = trxOrgId;
                    trxPAOCAppLetterModel.id_phase = phaseId;
                    trxPAOCAppLetterModel.file_AOC = tempAOCFile;
                    trxPAOCAppLetterModel.file_name_AOC = tempAOCFilename;
                    trxPAOCAppLetterModel.file_extension_AOC = tempAOCFileExtension;
                    trxPAOCAppLetterModel.file_size_AOC = tempAOCFileSize;
                    trxPAOCAppLetterModel.official_name = model.TrxOrganizationAppLetterViewModel.official_name;
                    trxPAOCAppLetterModel.email_address = model.TrxOrganizationAppLetterViewModel.email_address;
                    trxPAOCAppLetterModel.primary_operating_base = model.TrxOrganizationAppLetterViewModel.primary_operating_base;
                    trxPAOCAppLetterModel.nature_porposed_operation = model.TrxOrganizationAppLetterViewModel.nature_porposed_operation;
                    trxPAOCAppLetterModel.desire_date_for_operation = model.TrxOrganizationAppLetterViewModel.desire_date_for_operation;
                    trxPAOCAppLetterModel.is_history = false;
                    trxPAOCAppLetterModel.is_active = true;
                    trxPAOCAppLetterModel.created_by = User.Identity.Name;
                    trxPAOCAppLetterModel.created_date = DateTime.Now;
                    trxPAOCAppLetterModel.updated_by = User.Identity.Name;
                    trxPAOCAppLetterModel.updated_date = DateTime.Now;
                    db.t_trx_organization_app_letter.Add(trxPAOCAppLetterModel);

                    
                    //add trx management list
                    if (model.TrxOrganizationAppLetterViewModel.ListOfTrxOrganizationManagement != null)
                    {
                        // The counter skips the entry at index 0, so only entries from index 1 on
                        // with a non-empty position id are saved. For example, entries [A, B, C]
                        // with B lacking a position save only C.
                        counter = 0;
                        foreach (var item in model.TrxOrganizationAppLetterViewModel.ListOfTrxOrganizationManagement)
                        {
                            if (!string.IsNullOrEmpty(item.id_personal_position) && counter > 0)
                            {
                                t_trx_organization_management trxPAOCManagementModel = new t_trx_organization_management();
                                // Unlike the remark and note ids above, this id is not
                                // upper-cased.
                                trxPAOCManagementModel.id_trx_organization_man_personal = Guid.NewGuid().ToString();
                                trxPAOCManagementModel.id_trx_org = trxOrgId;
                                trxPAOCManagementModel.id_phase = phaseId;
                                trxPAOCManagementModel.id_personal_position = item.id_personal_position;
                                trxPAOCManagementModel.personal_name = item.personal_name;
                                trxPAOCManagementModel.personal_description = item.personal_description;
                                trxPAOCManagementModel.is_history = false;
                                trxPAOCManagementModel.is_active = true;
                                trxPAOCManagementModel.created_by = User.Identity.Name;
                                trxPAOCManagementModel.created_date = DateTime.Now;
                                trxPAOCManagementModel.updated_by = User.Identity.Name;
                                trxPAOCManagementModel.updated_date = DateTime.Now;
                                db.t_trx_organization_management.Add(trxPAOCManagementModel);
                                
                            }
                            counter++;
                        }
                    }
                    
                    //add trx required document
                    counter = 0;
                    // The counter is both the list index and the "[n].File" upload key, so the
                    // list order must match the field indices in the form. For example, the third
                    // slot uses counter 2 and reads "[2].File".
                    foreach (MstOrganizationDocumentViewModel item in model.ListOfMstOrganizationDocument)
                    {
                        //read a file from browse
                        tempAOCFileUpload = Request.Files["[" + counter + "].File"];
                        if (tempAOCFileUpload != null)
                        {
                            // File data is written back into the posted model entry, so the row
                            // built below takes either the upload or whatever that entry already
                            // carried.
                            model.ListOfMstOrganizationDocument[counter].doc_file_name = tempAOCFileUpload.FileName;
                            using (BinaryReader reader = new BinaryReader(tempAOCFileUpload.InputStream))
                            {
                                model.ListOfMstOrganizationDocument[counter].doc_file_data = reader.ReadBytes(tempAOCFileUpload.ContentLength);
                                model.ListOfMstOrganizationDocument[counter].doc_file_size = tempAOCFileUpload.ContentLength;
                                model.ListOfMstOrganizationDocument[counter].doc_file_extension = String.IsNullOrEmpty(model.ListOfMstOrganizationDocument[counter].doc_file_name) ? string.Empty : new FileInfo(model.ListOfMstOrganizationDocument[counter].doc_file_name).Extension;
                            }
                        }
                        
                        // A document row is added for every slot, with or without an uploaded
                        // file.
                        t_trx_organization_doc newTrxPAOCDocModel = new t_trx_organization_doc();
                        newTrxPAOCDocModel.id_trx_org_doc = Guid.NewGuid().ToString();
                        newTrxPAOCDocModel.id_trx_org = trxOrgId;
                        newTrxPAOCDocModel.id_phase = phaseId;
                        // Indexing by counter reads the same entry as item, because counter
                        // advances once per iteration.
                        newTrxPAOCDocModel.id_doc_category = model.ListOfMstOrganizationDocument[counter].id_doc_category;
                        newTrxPAOCDocModel.doc_file_name = model.ListOfMstOrganizationDocument[counter].doc_file_name;
                        newTrxPAOCDocModel.doc_file_extension = model.ListOfMstOrganizationDocument[counter].doc_file_extension;
                        newTrxPAOCDocModel.doc_file_data = model.ListOfMstOrganizationDocument[counter].doc_file_data;
                        newTrxPAOCDocModel.doc_file_size = model.ListOfMstOrganizationDocument[counter].doc_file_size;
                        newTrxPAOCDocModel.is_active = true;
                        newTrxPAOCDocModel.created_by = User.Identity.Name;
                        newTrxPAOCDocModel.created_date = DateTime.Now;
                        newTrxPAOCDocModel.updated_by = User.Identity.Name;
                        newTrxPAOCDocModel.updated_date = DateTime.Now;
                        db.t_trx_organization_doc.Add(newTrxPAOCDocModel);

                        counter++;
                    }

                    try
                    {
                        // Letter, management and document rows are committed together; a failure
                        // rethrows and leaves none of them saved.
                        db.SaveChanges();
                    }
                    catch (Exception)
                    {
                        throw;
                    }

                }
            }

            // Reached after a successful save and also when validation fails.
            return RedirectToAction("Index", "Home");
        }

        [CustomAuthorize]
        public ActionResult ApprovalAct21(string p_id_trx_org)
        {
            // Document rows are filtered by the record's current phase and the same "UPDOC02" key
            // that Register2 uses for its slots, so this view lists the documents uploaded there.
            PAOCOrganizationViewModel newPAOCOrganizationViewModel = GetPAOCOrganizationDataPhase2(p_id_trx_org);
            
            newPAOCOrganizationViewModel.ListOfTrxOrganizationDoc = TrxOrganizationDocumentDAL.GetListTrxOrganizationDocumentByOrgIdWithJoin(p_id_trx_org, newPAOCOrganizationViewModel.TrxOrganizationViewModel.id_phase, "UPDOC02");
            // Notes are loaded by record id only, so notes added in earlier approvals, such as
            // ApprovalAct15, appear here too.
            newPAOCOrganizationViewModel.ListOfTrxOrganizationNotes = TrxOrganizationNotesDAL.GetListTrxOrganizationNotesByOrgId(p_id_trx_org);

            ViewBag.IsInformationDisable = true;
            ViewBag.IsAirlineTypeDetailDisable = true;
            ViewBag.IsAircraftTypeModelDisable = true;
            // Beyond the flags Register2 sets, the application letter and management sections are
            // also locked, because this view is for approval rather than editing.
            ViewBag.IsFormalApplicationLetterDisable = true;
            ViewBag.IsOrganizationManagementDisable = true;
            ViewBag.Title = "Phase 2 - Approval Publishing Aircraft Operator Certificate";

            return View("ApprovalPhase2", newPAOCOrganizationViewModel);

        }

    }
}
