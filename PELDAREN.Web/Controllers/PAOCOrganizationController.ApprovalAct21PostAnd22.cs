/*
 * Records approval decisions on an organization's certificate application, and builds the phase 2
 * approval page. ApprovalAct21 (POST) stores a verification result for each document the reviewer
 * marked, then adds one note. The ApprovalAct22 GET loads the organization's phase 2 data and
 * fills the certification list for its SOP type with any certification records already saved.
 * ApprovalAct22 (POST) repeats the document verification and then inserts or replaces uploaded
 * certification files. Each POST stages all of its changes in one DbEntities context and writes
 * them with a single SaveChanges call.
 */
namespace PELDAREN.Web.Controllers
{
  using System;
  using System.Collections.Generic;
  using System.IO;
  using System.Linq;
  using System.Web;
  using System.Web.Mvc;
  using PELDAREN.ViewModels;
  using PELDAREN.DAL;
  using PELDAREN.Helpers;
  using PELDAREN.Models;
  using PELDAREN.Services;
  using System.Data.Entity;
  using System.Data;

  public partial class PAOCOrganizationController : Controller
  {
    /// <summary>
    /// Saves the reviewer's document verification and note for the organization's current phase,
    /// then returns to the home page.
    /// </summary>
    [CustomAuthorize]
    [ValidateAntiForgeryToken]
    [HttpPost]
    [AcceptVerbs(HttpVerbs.Post)]
    public ActionResult ApprovalAct21(PAOCOrganizationViewModel model)
    {
      // When validation fails, nothing is read or written.
      if (ModelState.IsValid)
      {
          using (DbEntities dbEntities = new DbEntities())
          {
              // The stored document list for this organization and phase drives the loop. Posted
              // items whose ids are not in it are ignored, and stored documents that were not
              // posted are left unchanged.
              List<TrxOrganizationDocViewModel> listOfOrgDoc = TrxOrganizationDocumentDAL.GetListTrxOrganizationDocumentByOrgId(model.TrxOrganizationViewModel.id_trx_org, model.TrxOrganizationViewModel.id_phase);

              foreach (var doc in listOfOrgDoc)
              {
                  // Items are matched by id_trx_org_doc, and if the same id was posted twice, only
                  // the first one is used.
                  var itmSel = model.ListOfTrxOrganizationDoc.Where(x => x.id_trx_org_doc == doc.id_trx_org_doc)
                                                      .FirstOrDefault();

                  if (itmSel != null)
                  {
                      bool? isSatisfied = itmSel.is_satisfied;
                      string docRemark = itmSel.doc_remark;

                      // The row is loaded through the same context, so the changes below are
                      // tracked and written by the single SaveChanges at the end.
                      t_trx_organization_doc dbTblToUpdate = dbEntities.t_trx_organization_doc.Where(x => x.id_trx_org_doc == doc.id_trx_org_doc)
                                                                                             .FirstOrDefault();
                      dbTblToUpdate.is_satisfied = isSatisfied;
                      dbTblToUpdate.updated_by = User.Identity.Name;
                      dbTblToUpdate.updated_date = DateTime.Now;


                      // Each verification adds a new remark row instead of overwriting an earlier
                      // one, so remarks build up across reviews. A row is added even when
                      // doc_remark is empty.
                      dbEntities.t_trx_organization_doc_remark.Add(new t_trx_organization_doc_remark
                      {
                          id_trx_org_doc_remaks = Guid.NewGuid().ToString().ToUpper(),
                          id_trx_org_doc = doc.id_trx_org_doc,
                          doc_remark = docRemark,
                          is_active = true,
                          created_by = User.Identity.Name,
                          created_date = DateTime.Now
                      });
                  }
              }

              // One note row is added per submission, whether or not Notes has text.
              dbEntities.t_trx_organization_notes.Add(new t_trx_organization_notes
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

              // All staged updates and inserts are committed here together. On failure, the
              // exception propagates to the caller and the context is disposed.
              try
              {
                  dbEntities.SaveChanges();
              }
              catch (Exception ex)
              { throw; }
          }
      }

      // The redirect happens after a successful save and also when the model was invalid.
      return RedirectToAction("Index", "Home");
    }

    /// <summary>
    /// Builds the phase 2 approval page for one organization, combining its saved data, its
    /// documents, its notes and its certification slots.
    /// </summary>
    [CustomAuthorize]
    public ActionResult ApprovalAct22(string p_id_trx_org)
    {
      // The same category code is passed to both certification queries, so saved records and
      // category slots come from one report category.
      string lkpReportCategory = "APPLET02";

      PAOCOrganizationViewModel viewModel = GetPAOCOrganizationDataPhase2(p_id_trx_org);
      var listOfOrgDocCertification = TrxOrganizationDocCertificationDAL.GetListTrxOrganizationDocCertificationByOrgIdWithJoin(p_id_trx_org, lkpReportCategory);

      // Returns one slot per document category defined for the organization's SOP type. These
      // slots are what the view shows and what the POST later receives back.
      var listOfDocCategCert = TrxOrganizationDocCertificationDAL.GetListTrxOrganizationDocCertificationByLookupId(viewModel.TrxOrganizationViewModel.id_sop_type, lkpReportCategory);
      foreach (var item in listOfDocCategCert)
      {
        // The first saved record with the same id_doc_category is matched. Example: if a slot's
        // category has a saved record R, the slot takes R's id, organization and phase. Slots with
        // no match keep the ids the lookup returned.
        var itmSel = listOfOrgDocCertification.Where(x => (x.id_doc_category == item.id_doc_category))
                                              .FirstOrDefault();

        if (itmSel != null)
        {
          // The copied id is what the POST checks to choose an update over an insert.
          item.id_trx_org_doc_certification = itmSel.id_trx_org_doc_certification;
          item.id_trx_org = itmSel.id_trx_org;
          item.id_phase = itmSel.id_phase;
        }
      }
      viewModel.ListOfTrxOrganizationDoc = TrxOrganizationDocumentDAL.GetListTrxOrganizationDocumentByOrgIdWithJoin(p_id_trx_org, viewModel.TrxOrganizationViewModel.id_phase, "UPDOC02");
      viewModel.ListOfTrxOrganizationNotes = TrxOrganizationNotesDAL.GetListTrxOrganizationNotesByOrgId(p_id_trx_org);
      viewModel.ListOfTrxOrganizationDocCertification = listOfDocCategCert;

      // Chained assignment: all seven flags are set to true.
      ViewBag.IsInformationDisable =
      ViewBag.IsAirlineTypeDetailDisable =
      ViewBag.IsAircraftTypeModelDisable =
                                   ViewBag.IsFormalApplicationLetterDisable =
                                   ViewBag.IsOrganizationManagementDisable =
                                   ViewBag.IsApprovalLetterFormVisible =
                                   ViewBag.IsDocCertificationFileUploadVisible = true;
      ViewBag.Title = "Phase 2 - Approval Publishing Aircraft Operator Certificate";

      // The view name is given explicitly because it differs from the action name.
      return View("ApprovalPhase2", viewModel);
    }

    /// <summary>
    /// Saves document verification and certification file uploads for phase 2, then returns to the
    /// home page.
    /// </summary>
    [CustomAuthorize]
    [ValidateAntiForgeryToken]
    [HttpPost]
    [AcceptVerbs(HttpVerbs.Post)]
    public ActionResult ApprovalAct22(PAOCOrganizationViewModel model)
    {
      if (ModelState.IsValid)
      {
        if (ModelState.IsValid)
        {
          using (DbEntities dbEntities = new DbEntities())
          {
            #region record documentation verification
            // Same verification step as ApprovalAct21: the stored list for org and phase drives
            // the loop, is_satisfied is updated in place, and a new remark row is appended for
            // each matched document.
            List<TrxOrganizationDocViewModel> listOfOrgDoc = TrxOrganizationDocumentDAL.GetListTrxOrganizationDocumentByOrgId(model.TrxOrganizationViewModel.id_trx_org, model.TrxOrganizationViewModel.id_phase);

            foreach (var doc in listOfOrgDoc)
            {
              var itmSel = model.ListOfTrxOrganizationDoc.Where(x => x.id_trx_org_doc == doc.id_trx_org_doc)
                                                         .FirstOrDefault();

              if (itmSel != null)
              {
                bool? isSatisfied = itmSel.is_satisfied;
                string docRemark = itmSel.doc_remark;

                t_trx_organization_doc dbTblToUpdate = dbEntities.t_trx_organization_doc.Where(x => x.id_trx_org_doc == doc.id_trx_org_doc)
                                                                                        .FirstOrDefault();
                dbTblToUpdate.is_satisfied = isSatisfied;
                dbTblToUpdate.updated_by = User.Identity.Name;
                dbTblToUpdate.updated_date = DateTime.Now;


                dbEntities.t_trx_organization_doc_remark.Add(new t_trx_organization_doc_remark
                {
                  id_trx_org_doc_remaks = Guid.NewGuid().ToString().ToUpper(),
                  id_trx_org_doc = doc.id_trx_org_doc,
                  doc_remark = docRemark,
                  is_active = true,
                  created_by = User.Identity.Name,
                  created_date = DateTime.Now
                });
              }
            }
            #endregion

            #region Record Organization Doc Certification
            // The position in the posted list selects the upload field, so files are matched by
            // position and not by id. Example: the third slot reads Request.Files["[2].File"].
            var index = 0;
            foreach (TrxOrganizationDocCertificationViewModel item in model.ListOfTrxOrganizationDocCertification)
            {
              HttpPostedFileBase file = Request.Files[String.Format("[{0}].File", index)];
              // Slots with no file, or with an empty file name, are skipped and keep any file
              // already stored.
              if (file != null)
              {
                if (!String.IsNullOrEmpty(file.FileName))
                {
                  var orgDocCertificationId = model.ListOfTrxOrganizationDocCertification[index].id_trx_org_doc_certification;
                  model.ListOfTrxOrganizationDocCertification[index].doc_file_name = file.FileName;
                  // The whole upload is read into memory as ContentLength bytes and stored in the
                  // database row.
                  using (var binaryReader = new BinaryReader(file.InputStream))
                  {
                    model.ListOfTrxOrganizationDocCertification[index].doc_file_data = binaryReader.ReadBytes(file.ContentLength);
                    model.ListOfTrxOrganizationDocCertification[index].doc_file_size = file.ContentLength;
                    // The extension includes the dot. Example: "report.pdf" gives ".pdf".
                    model.ListOfTrxOrganizationDocCertification[index].doc_file_extension = String.IsNullOrEmpty(model.ListOfTrxOrganizationDocCertification[index].doc_file_name) ? String.Empty : new FileInfo(model.ListOfTrxOrganizationDocCertification[index].doc_file_name).Extension;
                  }
                  // An empty id means no certification was saved for this category, so a new row
                  // is created with a fresh Guid.
                  if (string.IsNullOrEmpty(orgDocCertificationId))
                  {
                    // Insert
                    dbEntities.t_trx_organization_doc_certification.Add(new t_trx_organization_doc_certification
                    {
                      id_trx_org_doc_certification = Guid.NewGuid().ToString(),
                      id_trx_org = model.TrxOrganizationViewModel.id_trx_org,
                      id_phase = model.TrxOrganizationViewModel.id_phase,
                      id_doc_category = model.ListOfTrxOrganizationDocCertification[index].id_doc_category,
                      doc_file_name = model.ListOfTrxOrganizationDocCertification[index].doc_file_name,
                      doc_file_extension = model.ListOfTrxOrganizationDocCertification[index].doc_file_extension,
                      doc_file_data = model.ListOfTrxOrganizationDocCertification[index].doc_file_data,
                      doc_file_size = model.ListOfTrxOrganizationDocCertification[index].doc_file_size,
                      is_active = true,
                      created_by = User.Identity.Name,
                      created_date = DateTime.Now,
                      updated_by = User.Identity.Name,
                      updated_date = DateTime.Now
                    });
                  }
                  else
                  {
                    // Update
                    var orgId = model.TrxOrganizationViewModel.id_trx_org;
                    // Both the certification id and the organization must match. If a posted id
                    // belongs to another organization, nothing is found, and the null check skips
                    // the update.
                    var dbTblToUpdate = dbEntities.t_trx_organization_doc_certification.Where(x => x.id_trx_org_doc_certification == orgDocCertificationId && x.id_trx_org == orgId)
                                                                                                    .FirstOrDefault();
                    if (dbTblToUpdate != null)
                    {
                      dbTblToUpdate.doc_file_name = model.ListOfTrxOrganizationDocCertification[index].doc_file_name;
                      dbTblToUpdate.doc_file_extension = model.ListOfTrxOrganizationDocCertification[index].doc_file_extension;
                      dbTblToUpdate.doc_file_data = model.ListOfTrxOrganizationDocCertification[index].doc_file_data;
                      dbTblToUpdate.doc_file_size = model.ListOfTrxOrganizationDocCertification[index].doc_file_size;
                      dbTblToUpdate.updated_by = User.Identity.Name;
                      dbTblToUpdate.updated_date = DateTime.Now;
                    }
                  }
                }
              }

              // The index advances for every slot, including skipped ones, so it stays in line
              // with the file field names.
              index++;
            }
            #endregion
            // As in ApprovalAct21, one note row is added per submission.
            dbEntities.t_trx_organization_notes.Add(new t_trx_organization_notes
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

            // Verification updates, remark rows, certification inserts and updates, and the note
            // are all written together by this one call.
            try
            {
              dbEntities.SaveChanges();
            }
            catch (Exception ex)
            { throw; }
          }
        }
      }

      // Reached after a successful save and also when the model was invalid.
      return RedirectToAction("Index", "Home");
    }
  }
}
