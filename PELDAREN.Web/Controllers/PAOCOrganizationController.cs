/*
 * Runs phase 1 of the aircraft operator certificate process: opening and saving the applicant's
 * registration, then the reviewer's approval screens. Register1 GET builds an empty form with
 * lookup lists and the required documents of the "UPDOC01" group. Register1 POST creates a draft
 * organization in phase 1 with status "ACT11", linked to one initial certificate row, airline and
 * aircraft type rows and one document row per listed document. ApprovalAct11 shows those documents
 * and notes read-only, and its POST records a result and a remark per document plus one note. Each
 * POST adds all its rows to one context and commits them with a single SaveChanges, then redirects
 * home.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Data.Entity;
using PELDAREN.Helpers;
using PELDAREN.Services;
using PELDAREN.ViewModels;
using PELDAREN.DAL;
using PELDAREN.Models;


namespace PELDAREN.Web.Controllers
{
    public partial class PAOCOrganizationController : Controller
    {
        #region Phase 1

        [CustomAuthorize]
        public ActionResult Register1(string id_org_certificate, string id_org_type, string id_sop_type, string title_sop_type)
        {
            // The SOP type and page title are set here whatever the request passed; the SOP type
            // goes into the view model so the form posts it back and Register1 POST stores it on
            // the organization.
            id_sop_type = "OL01";
            title_sop_type = "Phase 1 - Initial Publishing Aircraft Operator Certificate";

            PAOCOrganizationViewModel viewModel = new PAOCOrganizationViewModel();

            viewModel.TrxOrganizationViewModel = new TrxOrganizationViewModel();
            viewModel.TrxOrganizationViewModel.id_sop_type = id_sop_type;
            viewModel.TrxOrganizationInitialCerViewModel = new TrxOrganizationInitialCerViewModel();
            // The operation types are passed as the raw lookup list, while the airline types below
            // are wrapped in a SelectList whose value is id_lookup and whose text is lookup_value.
            viewModel.TrxOrganizationInitialCerViewModel.ListOfPorposeTypeOperation = MstLookupDAL.GetLookupListByGroup("operation type");
            viewModel.TrxOrganizationInitialCerViewModel.ListOfAirlinesType = new SelectList(MstLookupDAL.GetLookupListByGroup("airlines type"), "id_lookup", "lookup_value"); ;
            // Empty lists rather than null let the view render the airline and aircraft type rows
            // before any are added.
            viewModel.TrxOrganizationInitialCerViewModel.ListOfTrxOrganizationAirlineType = new List<TrxOrganizationAirlineTypeViewModel>();
            viewModel.TrxOrganizationInitialCerViewModel.ListOfTrxOrganizationAircraftType = new List<TrxOrganizationAircraftTypeViewModel>();
            // The documents offered here come from the same "UPDOC01" group that ApprovalAct11
            // later filters on, so what is uploaded now is what the reviewer sees.
            viewModel.ListOfMstOrganizationDocument = TrxOrganizationDocumentDAL.GetListTrxOrganizationDocumentByLookupId(id_sop_type, "UPDOC01");

            ViewBag.Title = title_sop_type;

            return View("RegisterPhase1", viewModel);
        }

        [CustomAuthorize]
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult Register1(PAOCOrganizationViewModel model)
        {
            // An invalid model skips every insert and still reaches the redirect below, so nothing
            // is saved and no errors are shown on the form.
            if (ModelState.IsValid)
            {
                using (DbEntities db = new DbEntities())
                {
                    int index = 0;

                    // set id_sop_type and default id_wf_status for phase 1
                    var id_wf_status = "ACT11";
                    // The phase is stamped on the organization and on each document row, so later
                    // approval steps can load documents by organization and phase.
                    var id_phase = PhaseStatus.PHASE1;

                    // save organization data
                    var id_trx_org = Guid.NewGuid().ToString().ToUpper();
                    // The new upper-case id is the foreign key of every child row added below; all
                    // rows share this context, so the one SaveChanges commits them together.
                    db.t_trx_organization.Add(new t_trx_organization
                    {
                        id_trx_org = id_trx_org,
                        id_org_parent = model.TrxOrganizationViewModel.id_org_parent,
                        id_org_certificate = model.TrxOrganizationViewModel.id_org_certificate,
                        id_org_type = model.TrxOrganizationViewModel.id_org_type,
                        id_sop_type = model.TrxOrganizationViewModel.id_sop_type,
                        id_phase = id_phase,
                        id_country = model.TrxOrganizationViewModel.id_country,
                        id_wf_status = id_wf_status,
                        is_draft = true,
                        is_active = true,
                        created_by = User.Identity.Name,
                        created_date = DateTime.Now,
                        updated_by = User.Identity.Name,
                        updated_date = DateTime.Now,
                    });

                    // save organization initial cerificate data
                    db.t_trx_organization_initial_cer.Add(new t_trx_organization_initial_cer
                    {
                        id_trx_org_initial_cer = Guid.NewGuid().ToString().ToUpper(),
                        id_trx_org = id_trx_org,
                        porpose_startup_date = Convert.ToDateTime(model.TrxOrganizationInitialCerViewModel.porpose_startup_date),
                        porpose_type_operation = model.TrxOrganizationInitialCerViewModel.porpose_type_operation,
                        id_airline_type = model.TrxOrganizationInitialCerViewModel.id_airline_type,
                        main_base = model.TrxOrganizationInitialCerViewModel.main_base,
                        is_active = true,
                        created_by = User.Identity.Name,
                        created_date = DateTime.Now,
                        updated_by = User.Identity.Name,
                        updated_date = DateTime.Now,
                    });

                    // The type lists may be absent from the post, so each is checked for null
                    // before it is walked.
                    if (model.TrxOrganizationInitialCerViewModel.ListOfTrxOrganizationAirlineType != null)
                    {
                        // The index counts every posted row, empty ones included, and the row at
                        // position 0 is never stored; with rows ["", "A", "B"], only "A" and "B"
                        // are added.
                        index = 0;
                        foreach (var data in model.TrxOrganizationInitialCerViewModel.ListOfTrxOrganizationAirlineType)
                        {
                            // Rows with no airline type chosen are skipped but still advance the
                            // index.
                            if (!String.IsNullOrEmpty(data.id_airline_type))
                            {
                                if (index > 0)
                                {
                                    db.t_trx_organization_airline_type.Add(new t_trx_organization_airline_type
                                    {
                                        id_trx_org_airline_type = Guid.NewGuid().ToString(),
                                        id_trx_org = id_trx_org,
                                        id_airline_type = data.id_airline_type,
                                        is_history = false,
                                        is_active = true,
                                        created_by = User.Identity.Name,
                                        created_date = DateTime.Now,
                                        updated_by = User.Identity.Name,
                                        updated_date = DateTime.Now
                                    });
                                }
                            }

                            index += 1;
                        }
                    }

                    // The aircraft type rows follow the same rule as airline types: empty entries
                    // and the row at position 0 are not stored.
                    if (model.TrxOrganizationInitialCerViewModel.ListOfTrxOrganizationAircraftType != null)
                    {
                        index = 0;
                        foreach (var data in model.TrxOrganizationInitialCerViewModel.ListOfTrxOrganizationAircraftType)
                        {
                            if (!String.IsNullOrEmpty(data.id_aircraft_type))
                            {
                                if (index > 0)
                                {
                                    db.t_trx_organization_aircraft_type.Add(new t_trx_organization_aircraft_type
                                    {
                                        id_trx_org_aircraft_type = Guid.NewGuid().ToString(),
                                        id_trx_org = id_trx_org,
                                        id_aircraft_type = data.id_aircraft_type,
                                        is_active = true,
                                        created_by = User.Identity.Name,
                                        created_date = DateTime.Now,
                                        updated_by = User.Identity.Name,
                                        updated_date = DateTime.Now
                                    });
                                }
                            }

                            index += 1;
                        }
                    }

                    //save organization doc
                    index = 0;
                    // This loop has no null check, so the posted document list must be present;
                    // the index keeps each document aligned with its upload field.
                    foreach (var document in model.ListOfMstOrganizationDocument)
                    {
                        // Files are looked up by a key built from the position, so the document at
                        // index 2 reads the part named "[2].File".
                        HttpPostedFileBase file = Request.Files["[" + index + "].File"];
                        // With no file part under that key, the document row is still added, using
                        // whatever file fields the model posted.
                        if (file != null)
                        {
                            model.ListOfMstOrganizationDocument[index].doc_file_name = file.FileName;

                            using (var binaryReader = new BinaryReader(file.InputStream))
                            {
                                // ReadBytes with ContentLength pulls the whole upload into memory
                                // and stores it on the model entry, which the insert below then
                                // copies.
                                model.ListOfMstOrganizationDocument[index].doc_file_data = binaryReader.ReadBytes(file.ContentLength);

                                model.ListOfMstOrganizationDocument[index].doc_file_size = (Int64)file.ContentLength;
                                // FileInfo.Extension keeps the leading dot, so "report.pdf" gives
                                // ".pdf"; a name with no dot gives an empty string.
                                model.ListOfMstOrganizationDocument[index].doc_file_extension = string.IsNullOrEmpty(model.ListOfMstOrganizationDocument[index].doc_file_name) ? string.Empty : new FileInfo(model.ListOfMstOrganizationDocument[index].doc_file_name).Extension;
                            }
                        }

                        db.t_trx_organization_doc.Add(new t_trx_organization_doc
                        {
                            id_trx_org_doc = Guid.NewGuid().ToString(),
                            id_trx_org = id_trx_org,
                            id_phase = id_phase,
                            id_doc_category = model.ListOfMstOrganizationDocument[index].id_doc_category,
                            doc_file_name = model.ListOfMstOrganizationDocument[index].doc_file_name,
                            doc_file_extension = model.ListOfMstOrganizationDocument[index].doc_file_extension,
                            doc_file_data = model.ListOfMstOrganizationDocument[index].doc_file_data,
                            doc_file_size = model.ListOfMstOrganizationDocument[index].doc_file_size,
                            is_active = true,
                            created_by = User.Identity.Name,
                            created_date = DateTime.Now,
                            updated_by = User.Identity.Name,
                            updated_date = DateTime.Now
                        });

                        index += 1;
                    }

                    // The catch only rethrows, keeping the original stack trace; a failed save
                    // leaves nothing stored because no row is committed before it.
                    try
                    {
                        db.SaveChanges();
                    }
                    catch (Exception)
                    {
                        throw;
                    }
                }
            }

            return RedirectToAction("Index", "Home");
        }

        [CustomAuthorize]
        public ActionResult ApprovalAct11(string p_id_trx_org)
        {
            // The phase 1 loader fills the organization details whose phase is then used to filter
            // the documents.
            PAOCOrganizationViewModel viewModel = GetPAOCOrganizationDataPhase1(p_id_trx_org);

            // Documents are filtered by the organization's stored phase and the "UPDOC01" group
            // uploaded in Register1.
            viewModel.ListOfTrxOrganizationDoc = TrxOrganizationDocumentDAL.GetListTrxOrganizationDocumentByOrgIdWithJoin(p_id_trx_org, viewModel.TrxOrganizationViewModel.id_phase, "UPDOC01");
            // All notes of the organization are shown, so the reviewer sees the notes of every
            // earlier pass.
            viewModel.ListOfTrxOrganizationNotes = TrxOrganizationNotesDAL.GetListTrxOrganizationNotesByOrgId(p_id_trx_org);

            // Menginformasikan di _StepOrgInfoApproval.cshtml untuk tidak menampilkan tombol reject berikut notesnya
            ViewBag.IsInformationDisable = true;

            // Menginformasikan di _TrxOrganizationInitialCerReadOnly.cshtml untuk tidak menampilkan tombol tambah airline type
            ViewBag.IsAirlineTypeDetailDisable = true;

            // Menginformasikan di _TrxOrganizationInitialCerReadOnly.cshtml untuk tidak menampilkan tombol tambah airaircraft type
            ViewBag.IsAircraftTypeModelDisable = true;

            ViewBag.Title = "Phase 1 - Approval Publishing Aircraft Operator Certificate";

            return View("ApprovalPhase1", viewModel);
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        [CustomAuthorize]
        [AcceptVerbs(HttpVerbs.Post)]
        public ActionResult ApprovalAct11(PAOCOrganizationViewModel model)
        {
            if (ModelState.IsValid)
            {
                using (DbEntities db = new DbEntities())
                {
                    // The stored documents come through the DAL and serve only to pick which ids
                    // to update; the changes themselves go through the context opened above.
                    var listOfTrxOrganizationDocViewModel = TrxOrganizationDocumentDAL.GetListTrxOrganizationDocumentByOrgId(model.TrxOrganizationViewModel.id_trx_org, model.TrxOrganizationViewModel.id_phase);
                    foreach (var doc in listOfTrxOrganizationDocViewModel)
                    {
                        // Posted entries whose id matches no stored document of this organization
                        // and phase are ignored.
                        var selectedTrxOrganizationDocViewModel = model.ListOfTrxOrganizationDoc.Where(x => x.id_trx_org_doc == doc.id_trx_org_doc).FirstOrDefault();
                        // A stored document with no posted entry keeps its current result and gets
                        // no new remark.
                        if (selectedTrxOrganizationDocViewModel != null)
                        {
                            var is_satisfied = selectedTrxOrganizationDocViewModel.is_satisfied;
                            var doc_remark = selectedTrxOrganizationDocViewModel.doc_remark;

                            // select first data by selected data id
                            var trxOrganizationDoc = db.t_trx_organization_doc.Where(x => x.id_trx_org_doc == doc.id_trx_org_doc).FirstOrDefault();
                            // update proccess
                            trxOrganizationDoc.is_satisfied = is_satisfied;
                            // Records the reviewer as the last editor of the document.
                            trxOrganizationDoc.updated_by = User.Identity.Name;
                            trxOrganizationDoc.updated_date = DateTime.Now;

                            // add trx org docs remark
                            db.t_trx_organization_doc_remark.Add(new t_trx_organization_doc_remark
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

                    // One note is added per submission even when Notes is empty.
                    db.t_trx_organization_notes.Add(new t_trx_organization_notes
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
                        // Results, remarks and the note are committed together by this one call.
                        db.SaveChanges();
                    }
                    catch (Exception)
                    {
                        throw;
                    }
                }
            }

            // The home page is reached both after saving and when the model was invalid.
            return RedirectToAction("Index", "Home");
        }

        [CustomAuthorize]
        public ActionResult ApprovalAct12(string p_id_trx_org)
        {
            PAOCOrganizationViewModel viewModel = GetPAOCOrganizationDataPhase1(p_id_trx_org);

            // The certification team list starts empty so the team form enabled below opens with
            // no members.
            viewModel.ListOfTrxOrganizationCertificationTeam = new List<TrxOrganizationCertificationTeamViewModel>();
            // This step shows the same phase-filtered "UPDOC01" documents as ApprovalAct11.
            viewModel.ListOfTrxOrganizationDoc = TrxOrganizationDocumentDAL.GetListTrxOrganizationDocumentByOrgIdWithJoin(p_id_trx_org, viewModel.TrxOrganizationViewModel.id_phase, "UPDOC01");
            viewModel.ListOfTrxOrganizationNotes = TrxOrganizationNotesDAL.GetListTrxOrganizationNotesByOrgId(p_id_trx_org);

            ViewBag.IsInformationDisable = true;
            ViewBag.IsAirlineTypeDetailDisable = true;
            ViewBag.IsAircraftTypeModelDisable = true;
            // Showing the certification team form is the only view setting that differs from
            // ApprovalAct11.
            ViewBag.IsCertificationTeamDesignatedFormVisible = true;

            ViewBag.Title = "Phase 1 - Approval Publishing Aircraft Operator Certificate";

            return View("ApprovalPhase1", viewModel);
        }

        #endregion Phase 1
    }
}
