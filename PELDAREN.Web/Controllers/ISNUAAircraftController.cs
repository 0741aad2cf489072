/*
 * Handles the ISNU new-aircraft form and its first approval step. The GET Register action builds a
 * view model from the session organization, the license lookup for the given SOP type and the
 * required document list. The POST Register adds one aircraft row, its document rows and one
 * details row under a shared key, then writes them in one SaveChanges call. ApprovalAct01 shows
 * that record through GetDataDetails and, on post, updates the document checklist, adds notes,
 * remarks and approval rows, saves, and then advances the workflow item. TempData keys
 * "register_data" and "detail_data" carry the last-built model from one request to the next, so a
 * post that fails validation can redisplay organization and document data without querying them
 * again.
 */
using PELDAREN.DAL;
using PELDAREN.Helpers;
using PELDAREN.Models;
using PELDAREN.ViewModels;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using System.Web.Mvc;

namespace PELDAREN.Web.Controllers
{    
    /// <summary>
    /// Controller for registering an aircraft and handling its ACT01 approval; each public action
    /// carries CustomAuthorize, and all of them expect Session["orgId"] to hold the user's
    /// organization id.
    /// </summary>
    public class ISNUAAircraftController : Controller
    {
        // FORM 1. ISNU UNTUK PESAWAT BARU (NEW AIRCRAFT)

        /// <summary>
        /// UPLOAD FORM - ISNU AIRCRAFT
        /// </summary>
        /// <param name="id_sop_type">ID Sop Type</param>
        [CustomAuthorize]
        public async System.Threading.Tasks.Task<ActionResult> Register(string id_sop_type)
        {
            // Any exception is rethrown unchanged, so failures surface to the normal MVC error
            // handling rather than being turned into a view.
            try
            {
                // The model starts empty and is filled piece by piece; nothing here writes to the
                // database.
                ISNUAViewModel model = new ISNUAViewModel();
                // The hierarchy lookup for the SOP type supplies the license type id and the
                // display names for both the license type and the SOP type.
                var lookup_data = MstHierarchyLicenseDAL.GetDataBySopType(id_sop_type);
                // The organization id comes from session, not from the request, so the form always
                // shows the logged-in user's organization.
                var orgId = Session["orgId"] as string;

                // GET ORGANIZATION DATA
                model.MstOrganizationViewModel = MstOrganizationDAL.GetOrganizationById(orgId);

                // GET DATA FOR VIEW (Combo 'Manufacturer', 'PPOU Type', etc)
                model.TrxAircraftViewModel = new TrxAircraftViewModel();
                // The SOP type and license type go into the aircraft view model so they post back
                // with the form and end up on the new t_trx_aircraft row.
                model.TrxAircraftViewModel.id_sop_type_aircraft = id_sop_type;
                // Only the display names are shown; the ids are what the POST stores.
                model.TrxAircraftViewModel.id_license_type_aircraft_name = lookup_data.id_license_type_value;
                model.TrxAircraftViewModel.id_sop_type_aircraft_name = lookup_data.id_sop_type_value;
                model.TrxAircraftViewModel.id_license_type_aircraft = lookup_data.id_license_type;

                // GET AIRCRAFT DOC REQUIREMENT (FORM C)
                model.TrxAircraftDocViewModel = await MstLookupDAL.GetAircraftDocListByLookupId(id_sop_type);

                // The other-documents list is seeded with one empty entry so the view has a first
                // row to render; the POST loops over whatever entries come back.
                model.TrxAircraftOtherDocViewModel = new List<TrxAircraftOtherDocViewModel>();
                model.TrxAircraftOtherDocViewModel.Add(new TrxAircraftOtherDocViewModel());

                // Each dropdown uses id_lookup as the posted value and lookup_value as the visible
                // text; ViewBag lasts only for this request, so the POST reloads these lists
                // itself.
                ViewBag.product_type = new SelectList(await MstLookupDAL.GetAircraftProductType(), "id_lookup", "lookup_value");
                ViewBag.category_type = new SelectList(await MstLookupDAL.GetAircraftCategoryType(), "id_lookup", "lookup_value");
                ViewBag.manufacturer = new SelectList(await MstLookupDAL.GetManufacturer(), "id_lookup", "lookup_value");

                // ADDED TEMPDATA
                TempData["register_data"] = model;

                // The same model was put into TempData under "register_data"; the POST reads it
                // back to restore the organization and document list when validation fails.
                return View(model);
            }
            catch (Exception)
            {
                // Rethrowing with a bare throw keeps the original stack trace.
                throw;
            }
        }

        /// <summary>
        /// POST UPLOAD FORM - ISNU AIRCRAFT
        /// </summary>
        /// <returns>Redirect to index page</returns>
        [CustomAuthorize]
        [HttpPost]
        [ValidateAntiForgeryToken]
        public async System.Threading.Tasks.Task<ActionResult> Register(ISNUAViewModel model)
        {
            // TempData is read before validation because reading marks the entry for removal; the
            // failure path below writes it back so a later post can use it again.
            var register_data = TempData["register_data"] as ISNUAViewModel;

            // When validation fails, nothing is saved and the code drops through to rebuild the
            // form.
            if (ModelState.IsValid)
			{
				using (var db = new DbEntities())
				{
					try
					{
                        // One uppercase GUID string is the aircraft key and also the foreign key
                        // on every document, other-document and details row added below, so all of
                        // them are linked before anything is saved.
                        var primaryKeyId = Guid.NewGuid().ToString().ToUpper();
                        // The organization id is again taken from session, not from posted data.
                        var orgId = Session["orgId"] as string;

                        // SAVE TRANSACT AIRCRAFT
                        db.t_trx_aircraft.Add(new t_trx_aircraft()
                        {
                            id_trx_aircraft = primaryKeyId,
                            id_org = orgId,
                            id_license_type_aircraft = model.TrxAircraftViewModel.id_license_type_aircraft,
                            id_sop_type_aircraft = model.TrxAircraftViewModel.id_sop_type_aircraft,
                            id_manufacturer = model.TrxAircraftViewModel.id_manufacturer,
                            id_product_type = model.TrxAircraftViewModel.id_product_type,
                            id_category_type = model.TrxAircraftViewModel.id_category_type,
                            type_name = model.TrxAircraftViewModel.type_name,
                            aircraft_registration_number = null,
                            aircraft_deliveri_code = null,
                            aircraft_number = null,
                            aircarft_notes = model.TrxAircraftViewModel.aircarft_notes,
                            date_of_applicant = DateTime.Now,
                            date_of_issuance = DateTime.Now,
                            date_of_revision = DateTime.Now,
                            expire_date = null,
                            id_wf_status = WorkflowStatus.NEW,
                            is_draft = true,
                            is_active = true,
                            approved_code = null,
                            approved_by = null,
                            created_by = User.Identity.Name,
                            created_date = DateTime.Now,
                            updated_by = User.Identity.Name,
                            updated_date = DateTime.Now
                        });

                        // SAVE TRANSACT AIRCRAFT FILES
                        int idx = 0;
                        // Required documents are matched to uploads by position: the entry at
                        // index idx reads the file posted under the key "[idx].File".
                        foreach (var item in model.TrxAircraftDocViewModel)
                        {
                            // When no file was posted under that key, the document row keeps
                            // whatever file name and data the form sent back.
                            var uploadFile = Request.Files["[" + idx + "].File"];
                            if (uploadFile != null)
                            {
                                // Only the name and bytes come from the upload; extension and size
                                // are still copied from the posted model fields further down.
                                model.TrxAircraftDocViewModel[idx].doc_file_name = uploadFile.FileName; // filename
                                using (var br = new System.IO.BinaryReader(uploadFile.InputStream))
                                {
                                    // ReadBytes asks for exactly ContentLength bytes, so the whole
                                    // upload is held in memory and stored in the row.
                                    model.TrxAircraftDocViewModel[idx].doc_file_data = br.ReadBytes(uploadFile.ContentLength); // bytearray
                                }
                            }

                            // Each required document gets its own GUID key and keeps the
                            // is_satisfied value posted with it.
                            var trxAircraftDoc = new t_trx_aircraft_doc()
                            {
                                id_trx_aircraft_doc = Guid.NewGuid().ToString().ToUpper(),
                                id_trx_aircraft = primaryKeyId,
                                id_doc_category = model.TrxAircraftDocViewModel[idx].id_doc_category,
                                doc_file_name = model.TrxAircraftDocViewModel[idx].doc_file_name,
                                doc_file_extension = model.TrxAircraftDocViewModel[idx].doc_file_extension,
                                doc_file_data = model.TrxAircraftDocViewModel[idx].doc_file_data,
                                doc_file_size = model.TrxAircraftDocViewModel[idx].doc_file_size,
                                is_satisfied = model.TrxAircraftDocViewModel[idx].is_satisfied,
                                is_active = true,
                                created_by = User.Identity.Name,
                                created_date = DateTime.Now,
                                updated_by = User.Identity.Name,
                                updated_date = DateTime.Now
                            };
                            db.t_trx_aircraft_doc.Add(trxAircraftDoc);

                            // After the loop, idx equals the number of required documents, and the
                            // next loop starts its file keys from that number.
                            idx = idx + 1;
                        }

                        // SAVE TRANSACT AIRCRAFT OTHER FILES
                        int idx2 = 0;
                        // Other documents have no is_satisfied flag and are stored in their own
                        // table.
                        foreach (var item in model.TrxAircraftOtherDocViewModel)
                        {
                            // Other-document files are numbered after the required ones; with 3
                            // required documents and 2 others, the others read "[3].File" and
                            // "[4].File".
                            var uploadFile = Request.Files["[" + (idx + idx2) + "].File"];
                            if (uploadFile != null)
                            {
                                model.TrxAircraftOtherDocViewModel[idx2].doc_file_name = uploadFile.FileName; // filename
                                using (var br = new System.IO.BinaryReader(uploadFile.InputStream))
                                {
                                    model.TrxAircraftOtherDocViewModel[idx2].doc_file_data = br.ReadBytes(uploadFile.ContentLength); // bytearray
                                }
                            }

                            // Fields are taken from the posted other-document entry, updated with
                            // the upload's name and bytes when a file was present.
                            var trxAircraftOtherDoc = new t_trx_aircraft_doc_other()
                            {
                                id_trx_aircraft_doc_other = Guid.NewGuid().ToString().ToUpper(),
                                id_trx_aircraft = primaryKeyId,
                                id_doc_category = model.TrxAircraftOtherDocViewModel[idx2].id_doc_category,
                                doc_file_name = model.TrxAircraftOtherDocViewModel[idx2].doc_file_name,
                                doc_file_extension = model.TrxAircraftOtherDocViewModel[idx2].doc_file_extension,
                                doc_file_data = model.TrxAircraftOtherDocViewModel[idx2].doc_file_data,
                                doc_file_size = model.TrxAircraftOtherDocViewModel[idx2].doc_file_size,
                                is_active = true,
                                created_by = User.Identity.Name,
                                created_date = DateTime.Now,
                                updated_by = User.Identity.Name,
                                updated_date = DateTime.Now
                            };
                            // The row is only added to the context here; it is written by the
                            // SaveChanges call below.
                            db.t_trx_aircraft_doc_other.Add(trxAircraftOtherDoc);

                            // idx2 moves in step with the other-documents list so each entry lines
                            // up with its file key.
                            idx2 = idx2 + 1;
                        }
                        
                        // SAVE TO TABEL DETAIL
                        db.t_trx_aircraft_details.Add(new t_trx_aircraft_details()
                        {
                            id_trx_aircraft_details = Guid.NewGuid().ToString().ToUpper(),
                            id_trx_aircraft = primaryKeyId,
                            engine_manufacture_name = model.MstAircraftDetailsViewModel.EngManName,
                            engine_type_manufacture_name = model.MstAircraftDetailsViewModel.EngTypManName,
                            total_engine = model.MstAircraftDetailsViewModel.TotEng,
                            propeller_manufacture = model.MstAircraftDetailsViewModel.PropMan,
                            propeller_type_manufacture_name = model.MstAircraftDetailsViewModel.PropTypManName,
                            propeller_number = model.MstAircraftDetailsViewModel.NumProp,
                            powerplan_manufacture = model.MstAircraftDetailsViewModel.PowMan,
                            number_of_seats = model.MstAircraftDetailsViewModel.NumOfSeat,
                            min_amount_pilot = model.MstAircraftDetailsViewModel.MinAmPilot,
                            flight_endurance = model.MstAircraftDetailsViewModel.FlyEnd,
                            max_takeoff_weight = model.MstAircraftDetailsViewModel.MTOW,
                            max_landing_weight = model.MstAircraftDetailsViewModel.MLW,
                            aircraft_description = model.MstAircraftDetailsViewModel.AirDesc,
                            state_operating_his_ownership = model.MstAircraftDetailsViewModel.StateOPHis,
                            total_passanger = model.MstAircraftDetailsViewModel.TotPass,
                            aircraft_weight = model.MstAircraftDetailsViewModel.Weight,
                            total_flight_hours = model.MstAircraftDetailsViewModel.TotFlightHrs,
                            is_active = true,
                            created_by = User.Identity.Name,
                            created_date = DateTime.Now,
                            updated_by = null,
                            updated_date = null
                        });

                        // This single SaveChanges writes the aircraft, all document rows and the
                        // details row together; nothing above touches the database.
                        db.SaveChanges();
                        // After a successful save, the user is sent to Home/IndexAircraft instead
                        // of seeing this form again.
                        return RedirectToAction("IndexAircraft", "Home");
					}
					catch (Exception)
					{
						// Save errors are rethrown, so the invalid-model redisplay below is
						// reached only when validation fails.
						throw;
					}
				}
			}

            // The dropdown lists are reloaded because ViewBag from the GET request no longer
            // exists.
            ViewBag.product_type = new SelectList(await MstLookupDAL.GetAircraftProductType(), "id_lookup", "lookup_value");
            ViewBag.category_type = new SelectList(await MstLookupDAL.GetAircraftCategoryType(), "id_lookup", "lookup_value");
            ViewBag.manufacturer = new SelectList(await MstLookupDAL.GetManufacturer(), "id_lookup", "lookup_value");
            
            // SET COMBO LOOKUP DAGAIN
            model.MstOrganizationViewModel = register_data != null ? register_data.MstOrganizationViewModel : MstOrganizationDAL.GetOrganizationById(Session["orgId"] as string);
            // The organization and required-document list come from TempData when present;
            // otherwise they are queried again using the posted SOP type.
            model.TrxAircraftDocViewModel = register_data != null ? register_data.TrxAircraftDocViewModel : await MstLookupDAL.GetAircraftDocListByLookupId(model.TrxAircraftViewModel.id_sop_type_aircraft);
            
			// Storing the rebuilt model again lets the next post of this form restore the same
			// data.
			TempData["register_data"] = model;
            return View(model);
        }

        /// <summary>
        /// APPROVAL FORM - ISNU AIRCRAFT
        /// </summary>
        /// <returns>ApprovalAct01 page</returns>
        [CustomAuthorize]
        public async System.Threading.Tasks.Task<ActionResult> ApprovalAct01(string p_sn, string p_id_trx_aircraft)
        {
            // The GET only reads data; any exception is rethrown unchanged.
            try
            {
                // These ViewBag flags switch on the logs and document-upload parts of the shared
                // Approval view.
                ViewBag.Logs = true;
                ViewBag.UploadDocumentForm = true;
                // The flags follow the same yes/no/revised order the POST uses, so this screen
                // offers the yes and revised actions but not no.
                ViewBag.WFActions = WorkflowAction.GetWFActions(true, false, true);
                // The aircraft-or-simulator dropdown is filled from a lookup list.
                ViewBag.AircraftOrSIM = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");

                // GET USED DATA AIRCRAFT (LICENSE TYPE; OPERATING, POSSESSING & PROPRIETORSHIP LICENSE)
                ISNUAViewModel model = await GetDataDetails(p_sn, p_id_trx_aircraft);

                // TW SESSION WORKFLOW PARAM
                model.wf_activity_name = "ACT01";

                // ACT01 is recorded in the model so the shared "Approval" view and its post know
                // which workflow step is being handled.
                return View("Approval", model);
            }
            catch (Exception)
            {
                // Errors from GetDataDetails or the lookups are rethrown here.
                throw;
            }
        }

        /// <summary>
        /// APPROVAL FORM - ISNU AIRCRAFT POST
        /// </summary>
        /// <returns>ApprovalAct01 page</returns>
        [CustomAuthorize]
        [HttpPost]
        [ValidateAntiForgeryToken]
        public async System.Threading.Tasks.Task<ActionResult> ApprovalAct01(ISNUAViewModel model)
        {
            // REQUIRED VIEWBAG STRUCT => {wf_encryption, wf_activity}.js
            var detail_data = TempData["detail_data"] as ISNUAViewModel;

            // On an invalid model, nothing is saved and the code drops through to redisplay the
            // view.
            if (ModelState.IsValid)
            {
                // A submit button's name is present in the form only when that button was clicked,
                // so these three flags show which action the user chose.
                var yes = (Request.Form["action_Y"] == null) ? false : true;
                var no = (Request.Form["action_N"] == null) ? false : true;
                var revised = (Request.Form["action_R"] == null) ? false : true;

                // DETERMINE ACTION WORKFLOW
                var wf_actions = WorkflowAction.GetWFActions(yes, no, revised);
                // Only the first action code returned is used; it is passed to the workflow
                // service after the save.
                string wf_action_kode = wf_actions.Select(a => a.kode).FirstOrDefault();
                // The status is set only for a revision; for yes or no, id_wf_status on the
                // aircraft is left unchanged.
                string wf_status = null;
                
                // DETERMINE STATUS AFTER FINAL ACTION
                if (revised)
                    wf_status = WorkflowStatus.REVISED;

                // Every change below goes into one context and is written by the single
                // SaveChangesAsync call further down.
                using (var db = new DbEntities())
                {
                    // SAVE TO DATABASE (ISNU AIRCRAFT)
                    var isnuAircraft = db.t_trx_aircraft.Where(x => x.id_trx_aircraft == model.TrxAircraftViewModel.id_trx_aircraft).FirstOrDefault();
                    // approved_code is copied straight from the form for the aircraft id that was
                    // posted back.
                    isnuAircraft.approved_code = model.TrxAircraftViewModel.approved_code;
                    // approved_by is the id_user of the first approval entry whose group_code
                    // equals approved_code; it becomes null if the list is null or nothing
                    // matches.
                    isnuAircraft.approved_by = model.MstMappingAircraftApprovalDtlViewModel?.Where(x => x.group_code == model.TrxAircraftViewModel.approved_code).Select(x => x.TrxAircraftApprovalViewModel.id_user).FirstOrDefault();
                    if (revised)
                        isnuAircraft.id_wf_status = wf_status;
                    // The updated_by and updated_date values mark the aircraft row as changed by
                    // this user.
                    isnuAircraft.updated_by = User.Identity.Name;
                    isnuAircraft.updated_date = DateTime.Now;

                    // UPDATE DOCUMENT CHECKLIST
                    var trxAircraftDocViewModel = await TrxAircraftDocDAL.GetListTrxAircraftDocByIdAircraft(model.TrxAircraftViewModel.id_trx_aircraft);
                    // The loop runs over the documents stored for this aircraft rather than the
                    // posted list, so each stored document is updated even if the form left it
                    // out.
                    int idx = 0;
                    // If no posted entry has a document's id, is_satisfied falls back to the
                    // default value of its type and doc_remark to null.
                    foreach (var doc in trxAircraftDocViewModel)
                    {
                        // GET CHECK STATUS
                        var is_satisfied = model.TrxAircraftDocViewModel.Where(a => a.id_trx_aircraft_doc == doc.id_trx_aircraft_doc).Select(a => a.is_satisfied).FirstOrDefault();
                        // The remark is matched by document id in the same way as the check
                        // status.
                        var doc_remark = model.TrxAircraftDocViewModel.Where(a => a.id_trx_aircraft_doc == doc.id_trx_aircraft_doc).Select(a => a.doc_remark).FirstOrDefault();

                        // UPDATE CHECK STATUS
                        var aircraftDoc = db.t_trx_aircraft_doc.Where(x => x.id_trx_aircraft_doc == doc.id_trx_aircraft_doc).FirstOrDefault();
                        // The check status is written to the tracked entity fetched just above, so
                        // the save picks up the change.
                        aircraftDoc.is_satisfied = is_satisfied;
                        aircraftDoc.updated_by = User.Identity.Name;
                        aircraftDoc.updated_date = DateTime.Now;

                        // ADD COMMENT
                        if (doc_remark != null)
                        {
                            // A remark is added as a new row each time, so earlier remarks on the
                            // same document are kept.
                            db.t_trx_aircraft_doc_remark.Add(new t_trx_aircraft_doc_remark()
                            {
                                id_trx_aircraft_doc_remarks = Guid.NewGuid().ToString().ToUpper(),
                                id_trx_aircraft_doc = doc.id_trx_aircraft_doc,
                                doc_remark = doc_remark,
                                is_active = true,
                                created_by = User.Identity.Name,
                                created_date = DateTime.Now
                            });
                        }

                        // idx is counted but not used to match documents; matching is by id.
                        idx = idx + 1;
                    }

                    // SAVE TO DATABASE (NOTES)
                    db.t_trx_aircraft_notes.Add(new t_trx_aircraft_notes()
                    {
                        id_trx_aircraft_notes = Guid.NewGuid().ToString().ToUpper(),
                        id_trx_aircraft = model.TrxAircraftViewModel.id_trx_aircraft,
                        wf_sn = model.TrxWfViewModel.sn,
                        notes = model.notes,
                        is_draft = false,
                        is_active = true,
                        created_by = User.Identity.Name,
                        created_date = DateTime.Now,
                        updated_by = User.Identity.Name,
                        updated_date = DateTime.Now
                    });

                    // SAVE TO TABEL APPROVAL STATUS
                    if (model.MstMappingAircraftApprovalDtlViewModel != null)
                    {
                        // Each posted approval entry is either added or updated, depending on
                        // whether it already has a key.
                        foreach (var item in model.MstMappingAircraftApprovalDtlViewModel)
                        {
                            // Every entry, new or existing, is set to the status "unread".
                            var aircraft_approval = new t_trx_aircraft_approval()
                            {
                                id_trx_aircraft_approval = item.TrxAircraftApprovalViewModel.id_trx_aircraft_approval,
                                id_trx_aircraft = model.TrxAircraftViewModel.id_trx_aircraft,
                                id_approval_group = item.id_approval_group,
                                id_approval_status = "unread",
                                id_user = item.TrxAircraftApprovalViewModel.id_user,
                                is_active = true,
                                created_by = User.Identity.Name,
                                created_date = DateTime.Now,
                                updated_by = User.Identity.Name,
                                updated_date = DateTime.Now
                            };

                            // A null or empty key means this approval has no row yet.
                            if (aircraft_approval.id_trx_aircraft_approval == null || aircraft_approval.id_trx_aircraft_approval == "")
                            {
                                // A new uppercase GUID is created only for added rows; existing
                                // rows keep their key.
                                aircraft_approval.id_trx_aircraft_approval = Guid.NewGuid().ToString().ToUpper();
                                db.t_trx_aircraft_approval.Add(aircraft_approval);
                            }
                            else
                            {
                                // Existing rows are loaded and changed in place, so only group,
                                // status, user and the update fields are overwritten.
                                var isnuAircraftApproval = db.t_trx_aircraft_approval.Where(a => a.id_trx_aircraft_approval == aircraft_approval.id_trx_aircraft_approval).FirstOrDefault();
                                isnuAircraftApproval.id_approval_group = aircraft_approval.id_approval_group;
                                isnuAircraftApproval.id_approval_status = aircraft_approval.id_approval_status;
                                isnuAircraftApproval.id_user = aircraft_approval.id_user;
                                isnuAircraftApproval.updated_by = User.Identity.Name;
                                isnuAircraftApproval.updated_date = DateTime.Now;
                            }
                        }
                    }

                    // The workflow call sits inside the same try as the save, so a failure in
                    // either one reaches the same catch.
                    try
                    {
                        // The database is written first, and the workflow item is advanced only if
                        // the save succeeds; a workflow failure afterwards leaves the saved
                        // changes in place.
                        await db.SaveChangesAsync();
                        // The workflow service gets the action code, the workflow serial number
                        // and the application code from Session["appCode"].
                        PELDAREN.Services.ServiceInterface.DoActionWorkflow(wf_action_kode, model.TrxWfViewModel.sn, Session["appCode"] as string);
                        // After the save and the workflow call both succeed, the user goes to
                        // Home/Index.
                        return RedirectToAction("Index", "Home");
                    }
                    catch (Exception)
                    {
                        // Any exception from the save or the workflow call ends in a 404 response
                        // rather than the approval view.
                        return HttpNotFound();
                    }
                }
            }

            // These lines run only when validation fails; the dropdowns are rebuilt for the
            // redisplay.
            ViewBag.product_type = new SelectList(await MstLookupDAL.GetAircraftProductType(), "id_lookup", "lookup_value");
            ViewBag.category_type = new SelectList(await MstLookupDAL.GetAircraftCategoryType(), "id_lookup", "lookup_value");
            ViewBag.manufacturer = new SelectList(await MstLookupDAL.GetManufacturer(), "id_lookup", "lookup_value");

            // SET COMBO LOOKUP DAGAIN
            if (detail_data == null)
                detail_data = await GetDataDetails(model.TrxWfViewModel.sn, model.TrxAircraftViewModel.id_trx_aircraft);
            // detail_data comes from TempData when present; otherwise GetDataDetails reloads it
            // from the posted serial number and aircraft id.
            model.MstOrganizationViewModel = detail_data.MstOrganizationViewModel;
            // The posted document list is replaced with the stored one, so checklist values
            // entered on the failed post are not shown again.
            model.TrxAircraftDocViewModel = detail_data.TrxAircraftDocViewModel;
            model.MstMappingAircraftApprovalViewModel = detail_data.MstMappingAircraftApprovalViewModel;

            // ADDED TEMPDATA
            TempData["detail_data"] = model;
            // The model is stored in TempData again and rendered with the same shared Approval
            // view.
            return View("Approval", model);
        }

        /// <summary>
        /// GET ISNU AIRCRAFT DETAIL DATA
        /// </summary>
        /// <param name="sn">WorkFlow Sequence</param>
        /// <param name="id_trx_aircraft">ID Transaction Aircraft</param>
        /// <returns>Data</returns>
        private async System.Threading.Tasks.Task<ISNUAViewModel> GetDataDetails(string sn, string id_trx_aircraft)
        {
            // The order matters: the aircraft must be loaded before the approval list, because
            // that query uses the aircraft's SOP type together with the aircraft id and the
            // current user name.
            ISNUAViewModel model = new ISNUAViewModel();
            // The organization shown is always the session user's, whatever organization the
            // aircraft belongs to.
            string id_org = Session["orgId"] as string;
            string id_user = Session["orgId"] as string;

            // GET MASTER ORGANIZATION
            model.MstOrganizationViewModel = MstOrganizationDAL.GetOrganizationById(id_org);

            // GET DATA TRANSACTION ISNU AIRCRAFT 
            model.TrxAircraftViewModel = await TrxAircraftDAL.GetTrxAircraftById(id_trx_aircraft);

            // GET DOCUMENT LIST
            model.TrxAircraftDocViewModel = await TrxAircraftDocDAL.GetListTrxAircraftDocByIdTrxAircraftWithJoin(id_trx_aircraft);

            // GET DATA TRANSACTION AIRCRAFT NOTES
            model.TrxAircraftNotesViewModel = await TrxAircraftNotesDAL.GetListTrxAircraftNotesByLicenseId(id_trx_aircraft);

            // GET WORKFLOW DATA
            model.TrxWfViewModel = TrxWfDAL.GetTrxWfBySn(sn);
            
            // GET APPROVAL LIST
            model.MstMappingAircraftApprovalViewModel = await MstMappingAircraftApprovalDAL.GetListMstMappingAircraftApprovalByIdSopAndIdApprovalGroup(model.TrxAircraftViewModel.id_sop_type_aircraft, id_trx_aircraft, User.Identity.Name);
            
            // GET COMBO LOOKUP
            ViewBag.product_type = new SelectList(await MstLookupDAL.GetAircraftProductType(), "id_lookup", "lookup_value");
            // These dropdowns are set as a side effect, so the calling action does not need to
            // fill them for the view.
            ViewBag.category_type = new SelectList(await MstLookupDAL.GetAircraftCategoryType(), "id_lookup", "lookup_value");
            ViewBag.manufacturer = new SelectList(await MstLookupDAL.GetManufacturer(), "id_lookup", "lookup_value");

            // ADDED TEMPDATA
            TempData["detail_data"] = model;
            
            // Before returning, the model is also stored in TempData under "detail_data", so the
            // next approval post can restore the organization, documents and approval list from
            // it.
            return model;
        }
    }
}
