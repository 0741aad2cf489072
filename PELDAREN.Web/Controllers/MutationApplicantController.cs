/*
 * Handles requests to move an applicant from one organisation to another. The requesting
 * organisation, taken from the session key "orgId", registers or resubmits a mutation record with
 * two uploaded documents, and a reviewer approves it or sends it back. Register and Resubmit set
 * id_wf_status to INPROGRESS, and Approval sets it from the submit button pressed; an approval
 * also runs the completion stored procedure. The Internal and External lists and their JSON
 * versions all go through one private helper, which calls the list stored procedure, sorts by a
 * property name through reflection and cuts out one page.
 */
using PELDAREN.DAL;
using PELDAREN.Helpers;
using PELDAREN.Models;
using PELDAREN.ViewModels;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Web;
using System.Web.Mvc;

namespace PELDAREN.Web.Controllers
{
    /// <summary>
    /// Actions that query the database directly open their own DbEntities in a using block, so a
    /// context never outlives one action and nothing is kept on the controller between requests.
    /// Register and Resubmit treat the session value "orgId" as the destination organisation of a
    /// move.
    /// </summary>
    public class MutationApplicantController : Controller
    {
        /// <summary>
        /// Builds the empty request form for the session's organisation, joining it to its type
        /// lookup so the form can show the destination's name and type name. When no organisation
        /// row matches, FirstOrDefault leaves V null and the view receives a null model.
        /// </summary>
        [CustomAuthorize]
        public async Task<ActionResult> Register()
        {
            // This instance is always replaced by the query result below, so it never reaches the
            // view.
            MutationApplicant V = new MutationApplicant();
            string id_org = Session["orgId"] as string;

            using (var entities = new DbEntities())
            {
                V = (from o in entities.t_mst_organization
                     where o.id_org == id_org
                     join ot in entities.t_mst_lookup on o.id_org_type equals ot.id_lookup
                     select new MutationApplicant()
                     {
                         new_id_org = o.id_org,
                         new_id_org_name = o.org_name,
                         new_id_org_type = o.id_org_type,
                         new_id_org_type_name = ot.lookup_value
                     }).FirstOrDefault();

            }

            // Only the organisation type list is filled here; the previous-organisation list
            // starts with no options because its entries depend on an organisation type the user
            // has not chosen yet.
            ViewBag.OrgType = new SelectList(await ApplicantManageDAL.GetLookupByGroupAsync("organization type"), "id_lookup", "lookup_value");
            ViewBag.DocUploadFileSize = MstParameterDAL.GetDataById("MAX_FILE_UPLOAD_SIZE").param_value;
            ViewBag.IdOrg = new SelectList(string.Empty, "Value", "Text");
            ViewBag.SubTitle = "Register";

            return View(V);
        }

        /// <summary>
        /// Adds a new mutation record with a fresh Guid key and INPROGRESS status, then redirects
        /// to the requester's External list. The destination id_org_new always comes from the
        /// session and never from the form, so any new_id_org value posted with the model is
        /// ignored.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        [CustomAuthorize]
        public async Task<ActionResult> Register(MutationApplicant model)
        {
            HttpPostedFileBase file;
            string id_org = Session["orgId"] as string;
            if (ModelState.IsValid)
            {
                using (DbEntities entities = new DbEntities())
                {
                    // Each document is read in full into the model before the entity is built;
                    // when the request has no part with that name, the model field is left as it
                    // is. Disposing the BinaryReader also closes the upload stream, which is not
                    // read again.
                    file = Request.Files["last_license_doc_file"];
                    if (file != null)
                    {
                        using (BinaryReader reader = new BinaryReader(file.InputStream))
                        {
                            // ReadBytes with ContentLength takes the whole upload; a part with no
                            // content yields a zero-length array, which is stored as it is.
                            model.last_license_doc = reader.ReadBytes(file.ContentLength);
                        }
                    }

                    file = Request.Files["letter_recruitment_file"];
                    if (file != null)
                    {
                        using (BinaryReader reader = new BinaryReader(file.InputStream))
                        {
                            model.letter_recruitment = reader.ReadBytes(file.ContentLength);
                        }
                    }

                    // actived_date, created_date and updated_date each take their own
                    // DateTime.Now, so they can differ by a few ticks; created_by and updated_by
                    // both get the current login name.
                    entities.t_trx_applicant_mutation.Add(new t_trx_applicant_mutation
                    {
                        id_trx_mutation = Guid.NewGuid(),
                        applicant_name = model.applicant_name,
                        id_applicant = model.id_applicant,
                        id_org_old = model.old_id_org,
                        id_org_new = id_org,
                        actived_date = DateTime.Now,
                        id_last_mst_license = model.id_last_mst_license,
                        last_license_number = model.last_license_number,
                        last_license_doc = model.last_license_doc,
                        letter_recruitment = model.letter_recruitment,
                        id_wf_status = WorkflowStatus.INPROGRESS,
                        is_active = true,
                        created_by = User.Identity.Name,
                        created_date = System.DateTime.Now,
                        updated_by = User.Identity.Name,
                        updated_date = System.DateTime.Now
                    });
                    // Any failure while saving is answered with a 404 rather than the form,
                    // whatever its cause, so the entered data is not shown again.
                    try
                    {
                        await entities.SaveChangesAsync();
                        return RedirectToAction("External", "MutationApplicant");
                    }
                    catch (Exception ex)
                    {
                        return HttpNotFound();
                    }
                }
            }

            // Reached only when model validation fails. The lists are rebuilt because ViewBag does
            // not survive between requests. This time the previous-organisation list is filled for
            // the type posted in old_id_org_type, so it matches the user's earlier choice.
            ViewBag.OrgType = new SelectList(await ApplicantManageDAL.GetLookupByGroupAsync("organization type"), "id_lookup", "lookup_value");
            ViewBag.IdOrg = new SelectList(await MstOrganizationDAL.GetDataByType(model.old_id_org_type), "id_lookup", "lookup_value");
            ViewBag.DocUploadFileSize = MstParameterDAL.GetDataById("MAX_FILE_UPLOAD_SIZE").param_value;
            ViewBag.SubTitle = "Register";

            return View(model);
        }

        /// <summary>
        /// Loads a mutation record into the edit form. The query returns the record only when its
        /// id_org_new equals the session organisation, because that pair is part of the join key.
        /// Any exception, including ToString on a missing "orgId" session value, ends in the catch
        /// below.
        /// </summary>
        [CustomAuthorize]
        // GET: Resubmit
        public async Task<ActionResult> Resubmit(Guid id_trx_mutation)
        {
            try
            {
                MutationApplicant model = new MutationApplicant();
                var trx = new { id_trx_mutation = id_trx_mutation };
                // EF cannot translate the Session indexer inside the query: read it first.
                string new_id_org = Session["orgId"].ToString();

                using (var entities = new DbEntities())
                {
                    // The composite join ties each organisation row to the record through
                    // id_org_old and requires the record's id_org_new to equal the session
                    // organisation, so a record belonging to another destination yields no row.
                    // The left join to t_mst_license keeps the record when its license id has no
                    // match; l itself is not projected.
                    model = (from o in entities.t_mst_organization
                             join ot in entities.t_mst_lookup on o.id_org_type equals ot.id_lookup
                             join al in entities.t_trx_applicant_mutation on new { old_id_org = o.id_org, new_id_org = new_id_org } equals new { old_id_org = al.id_org_old, new_id_org = al.id_org_new }
                             join l in entities.t_mst_license on al.id_last_mst_license equals l.id_mst_license into ls
                             from l in ls.DefaultIfEmpty()
                             where al.id_trx_mutation == trx.id_trx_mutation
                             select new MutationApplicant()
                             {
                                 new_id_org = o.id_org,
                                 new_id_org_name = o.org_name,
                                 new_id_org_type = o.id_org_type,
                                 new_id_org_type_name = ot.lookup_value,
                                 old_id_org_type = o.id_org_type,
                                 id_applicant = al.id_applicant,
                                 id_trx_mutation = al.id_trx_mutation,
                                 applicant_name = al.applicant_name,
                                 old_id_org = al.id_org_old,
                                 actived_date = al.actived_date,
                                 id_last_mst_license = al.id_last_mst_license,
                                 last_license_number = al.last_license_number,
                                 id_wf_status = al.id_wf_status,
                                 is_active = true,
                                 created_by = al.created_by,
                                 created_date = al.created_date,
                                 updated_by = al.updated_by,
                                 updated_date = al.updated_date
                             }).FirstOrDefault();
                }
                ViewBag.OrgType = new SelectList(await ApplicantManageDAL.GetLookupByGroupAsync("organization type"), "id_lookup", "lookup_value");
                // old_id_org is passed as the selected value so the drop-down opens on the stored
                // previous organisation. When no record matched, model is null here, and the
                // dereference throws into the catch below.
                ViewBag.IdOrg = new SelectList(await MstOrganizationDAL.GetDataByType(model.old_id_org_type), "id_lookup", "lookup_value", model.old_id_org);
                ViewBag.DocUploadFileSize = MstParameterDAL.GetDataById("MAX_FILE_UPLOAD_SIZE").param_value;
                ViewBag.SubTitle = "Resubmit";
                return View(model);
            }
            catch (Exception ex)
            {
                // Any error while loading, such as a missing session value or a record not found,
                // falls back to the Index view with no model.
                return View("Index");
            }
        }

        /// <summary>
        /// Updates an existing record in place rather than adding one. The lookup requires
        /// id_org_new to equal the session organisation, so only the destination organisation can
        /// change a record, and an unknown id gives 404. The status returns to INPROGRESS, the same
        /// as a fresh registration, while created_by and created_date stay untouched.
        /// </summary>
        [CustomAuthorize]
        [HttpPost]
        [ValidateAntiForgeryToken]
        public async Task<ActionResult> Resubmit(MutationApplicant model)
        {
            string id_org = Session["orgId"] as string;
            if (ModelState.IsValid)
            {
                using (DbEntities entities = new DbEntities())
                {
                    t_trx_applicant_mutation t = entities.t_trx_applicant_mutation.Where(a => a.id_trx_mutation == model.id_trx_mutation && a.id_org_new == id_org).FirstOrDefault();
                    if (t == null) return HttpNotFound();
                    t.applicant_name = model.applicant_name;
                    t.id_org_old = model.old_id_org;
                    t.id_org_new = id_org;
                    t.id_last_mst_license = model.id_last_mst_license;
                    t.last_license_number = model.last_license_number;
                    t.id_wf_status = WorkflowStatus.INPROGRESS;
                    t.updated_by = User.Identity.Name;
                    t.updated_date = System.DateTime.Now;

                    HttpPostedFileBase file;

                    // A file part with an empty FileName is skipped. Leaving a file input blank
                    // therefore keeps the document already stored instead of overwriting it.
                    file = Request.Files["last_license_doc_file"];
                    if (file != null)
                    {
                        if (file.FileName != "")
                        {
                            using (BinaryReader reader = new BinaryReader(file.InputStream))
                            {
                                t.last_license_doc = reader.ReadBytes(file.ContentLength);
                            }
                        }
                    }

                    file = Request.Files["letter_recruitment_file"];
                    if (file != null)
                    {
                        if (file.FileName != "")
                        {
                            using (BinaryReader reader = new BinaryReader(file.InputStream))
                            {
                                t.letter_recruitment = reader.ReadBytes(file.ContentLength);
                            }
                        }
                    }

                    try
                    {
                        await entities.SaveChangesAsync();
                        return RedirectToAction("External", "MutationApplicant");
                    }
                    catch (Exception ex)
                    {
                        return HttpNotFound();
                    }
                }
            }
            ViewBag.OrgType = new SelectList(await ApplicantManageDAL.GetLookupByGroupAsync("organization type"), "id_lookup", "lookup_value");
            ViewBag.IdOrg = new SelectList(await MstOrganizationDAL.GetDataByType(model.old_id_org_type), "id_lookup", "lookup_value");
            ViewBag.SubTitle = "Resubmit";
            return View(model);
        }

        /// <summary>
        /// Records a reviewer's decision. The record is found by id alone, and the posted
        /// id_applicant replaces the stored one. If the form has an "Approved" key, that key wins
        /// over "Revised", giving FINISHED or REVISED. With neither key, idStatus stays null and
        /// null is written as the status.
        /// </summary>
        [CustomAuthorize]
        [HttpPost]
        [ValidateAntiForgeryToken]
        public async Task<ActionResult> Approval(MutationApplicant model)
        {
            string id_org = Session["orgId"] as string;
            if (ModelState.IsValid)
            {
                using (DbEntities entities = new DbEntities())
                {
                    t_trx_applicant_mutation t = entities.t_trx_applicant_mutation.Where(a => a.id_trx_mutation == model.id_trx_mutation).FirstOrDefault();
                    // The buttons are detected by presence only, and their posted values are not
                    // examined. For example, a form that posts Approved with an empty value still
                    // gives approved = true.
                    bool approved = Request.Form["Approved"] == null ? false : true;
                    bool revised = Request.Form["Revised"] == null ? false : true;
                    string idStatus = null;
                    if (approved)
                    {
                        idStatus = WorkflowStatus.FINISHED;
                    }
                    else if (revised)
                    {
                        idStatus = WorkflowStatus.REVISED;
                    }
                    t.id_wf_status = idStatus;
                    t.id_applicant = model.id_applicant;
                    t.updated_by = User.Identity.Name;
                    t.updated_date = System.DateTime.Now;
                    // The completion procedure runs only for approvals, and only after
                    // SaveChangesAsync has written FINISHED. If the procedure throws, the status
                    // change is already saved, but the caller still receives a 404.
                    try
                    {
                        await entities.SaveChangesAsync();
                        if (approved)
                        {
                            entities.sp_mutaion_applicant_complete(model.id_trx_mutation);
                        }
                        return RedirectToAction("Internal", "MutationApplicant");
                    }
                    catch (Exception ex)
                    {
                        return HttpNotFound();
                    }
                }
            }
            return View(model);
        }

        /// <summary>
        /// Returns the id of the first license whose license_no equals the given number, as JSON
        /// allowed over GET. For a number with no row, FirstOrDefault gives null, which is replaced
        /// by "", so the response is always a string.
        /// </summary>
        public JsonResult CheckLicenseNumberIsExists(string license_no)
        {
            string id = "";
            using (var _db = new DbEntities())
            {
                id = _db.t_mst_license.Where(a => a.license_no == license_no).Select(a => a.id_mst_license).FirstOrDefault();
            }

            if (id == null)
            {
                id = "";
            }

            return Json(id, JsonRequestBehavior.AllowGet);
        }

        // The applicants of the organisation a move is requested from (the request form's applicant list).
        [CustomAuthorize]
        public JsonResult GetApplicantByOrg(string id_org)
        {
            return Json(MstApplicantDAL.GetAllApplicant("", id_org), JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Loads the header fields shown with a document preview. The organisation names come
        /// through the navigation properties t_mst_organization (old) and t_mst_organization1
        /// (new), and the status text comes through t_mst_lookup. doc_type is passed to the partial
        /// view through ViewBag unchanged. An unknown id gives a null model.
        /// </summary>
        [CustomAuthorize]
        public ActionResult GetMutationByTrx(Guid id_trx_mutation, string doc_type)
        {
            MutationApplicant model = new MutationApplicant();
            using (var _db = new DbEntities())
            {
                model = _db.t_trx_applicant_mutation.Where(a => a.id_trx_mutation == id_trx_mutation).Select(a => new MutationApplicant
                {
                    id_trx_mutation = a.id_trx_mutation,
                    applicant_name = a.applicant_name,
                    old_id_org_name = a.t_mst_organization.org_name,
                    new_id_org_name = a.t_mst_organization1.org_name,
                    last_license_number = a.last_license_number,
                    id_wf_status_value = a.t_mst_lookup.lookup_value
                }).FirstOrDefault();
                ViewBag.doc_type = doc_type;
            }

            return View("_PreviewDocUploadById", model);
        }

        /// <summary>
        /// Sends one stored document of a mutation record. Guid.Parse throws FormatException on a
        /// malformed id. A doc_type of "last_license_doc" selects the license document; any other
        /// value, null included, selects the recruitment letter. Both are sent as image/jpg
        /// whatever was uploaded. When no record exists the action returns null, which MVC turns
        /// into an empty response.
        /// </summary>
        public FileContentResult PreviewDocument(string id_trx_mutation, string doc_type)
        {
            t_trx_applicant_mutation t = new t_trx_applicant_mutation();
            var id_mutation = Guid.Parse(id_trx_mutation);
            using (var _db = new DbEntities())
            {
                t = _db.t_trx_applicant_mutation.Where(a => a.id_trx_mutation == id_mutation).FirstOrDefault();
            }

            if (t != null)
            {
                if (doc_type == "last_license_doc")
                {
                    return File(t.last_license_doc, "image/jpg");
                }
                else
                {
                    return File(t.letter_recruitment, "image/jpg");
                }
            }
            else
            {
                return null;
            }

        }
        /// <summary>
        /// The reviewers' list: records with status INPROGRESS and an empty creator filter.
        /// IsInternal is set here and not in External, so the shared Index view can tell the two
        /// lists apart.
        /// </summary>
        [CustomAuthorize]
        //GET: Internal
        public async Task<ActionResult> Internal(int page = 1, int pageSize = 10, string srcValue = "", string propertyOrder = "created_date", bool isDescending = true)
        {
            int totalRow;
            List<MutationApplicant> model = await GetListMutationApplicantByStatus(out totalRow, page, pageSize, WorkflowStatus.INPROGRESS, srcValue, "", propertyOrder, isDescending);
            ViewBag.Pagination = Pagination.CreateLink(page, totalRow, pageSize);
            ViewBag.srcValue = srcValue;
            ViewBag.TotalRow = totalRow;
            ViewBag.IsInternal = true;
            return View("Index", model);
        }

        /// <summary>
        /// Runs the same query and builds the same pagination link as Internal, returning the rows,
        /// the total and the pagination markup in one JSON object.
        /// </summary>
        [CustomAuthorize]
        public async Task<JsonResult> GetListInternalJson(int page = 1, int pageSize = 10, string srcValue = "", string propertyOrder = "created_date", bool isDescending = true)
        {
            int totalRow;
            List<MutationApplicant> dataMutationApplicant = await GetListMutationApplicantByStatus(out totalRow, page, pageSize, WorkflowStatus.INPROGRESS, srcValue, "", propertyOrder, isDescending);
            string pagination = Pagination.CreateLink(page, totalRow, pageSize);
            var jsonData = new
            {
                dataMutationApplicant = dataMutationApplicant,
                totalRow = totalRow,
                pagination = pagination,
            };

            return Json(jsonData, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// The requester's own list: the status filter is empty, and the creator filter is the
        /// current login name, the same value Register stores in created_by.
        /// </summary>
        [CustomAuthorize]
        //GET: External
        public async Task<ActionResult> External(int page = 1, int pageSize = 10, string srcValue = "", string propertyOrder = "created_date", bool isDescending = true)
        {
            int totalRow;
            List<MutationApplicant> model = await GetListMutationApplicantByStatus(out totalRow, page, pageSize, "", srcValue, User.Identity.Name, propertyOrder, isDescending);
            ViewBag.Pagination = Pagination.CreateLink(page, totalRow, pageSize);
            ViewBag.srcValue = srcValue;
            ViewBag.TotalRow = totalRow;
            return View("Index", model);
        }

        /// <summary>
        /// JSON counterpart of External, with the same filters and the same shape as
        /// GetListInternalJson.
        /// </summary>
        [CustomAuthorize]
        public async Task<JsonResult> GetListExternalJson(int page = 1, int pageSize = 10, string srcValue = "", string propertyOrder = "created_date", bool isDescending = true)
        {
            int totalRow;
            List<MutationApplicant> dataMutationApplicant = await GetListMutationApplicantByStatus(out totalRow, page, pageSize, "", srcValue, User.Identity.Name, propertyOrder, isDescending);
            string pagination = Pagination.CreateLink(page, totalRow, pageSize);
            var jsonData = new
            {
                dataMutationApplicant = dataMutationApplicant,
                totalRow = totalRow,
                pagination = pagination,
            };
            return Json(jsonData, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Does all its work synchronously and returns the result as an already completed task
        /// through TaskCompletionSource, because an async method cannot have the out parameter
        /// totalRow; the callers' awaits therefore return at once. The stored procedure runs twice,
        /// once to count every matching row and once to fetch the rows.
        /// </summary>
        private Task<List<MutationApplicant>> GetListMutationApplicantByStatus(out int totalRow, int page, int pageSize, string id_wf_status = "", string srcValue = "", string createdBy = "", string propertyOrder = "created_date", bool isDescending = true)
        {
            var taskCompletionSource = new TaskCompletionSource<List<MutationApplicant>>();
            List<MutationApplicant> Data = new List<MutationApplicant>();
            // propertyOrder must name a public property of MutationApplicant exactly, case
            // included. Otherwise propertyInfo is null and the sort throws as soon as a row needs
            // a key; with an empty result the key selector never runs.
            var propertyInfo = typeof(MutationApplicant).GetProperty(propertyOrder);

            using (var _db = new DbEntities())
            {
                // Count enumerates every row the procedure returns, so totalRow covers all pages;
                // the callers pass it to Pagination.CreateLink.
                totalRow = _db.sp_get_mutation_applicant_list(id_wf_status, createdBy, srcValue).Select(a => a.id_trx_mutation).Count();
                if (isDescending == true)
                {
                    // The sort key is read by reflection with GetValue, so sorting runs in memory
                    // on the projected objects; the whole result is sorted before Skip and Take
                    // cut out the page. For example, page 3 with pageSize 10 skips 20 rows and
                    // returns rows 21 to 30. A page below 1 gives a negative Skip, which LINQ
                    // treats as 0, so it returns the first page.
                    Data = _db.sp_get_mutation_applicant_list(id_wf_status, createdBy, srcValue)
                        .Select(a => new MutationApplicant()
                        {
                            id_trx_mutation = a.id_trx_mutation,
                            applicant_name = a.applicant_name,
                            id_applicant = a.id_applicant,
                            old_id_org = a.id_org_old,
                            old_id_org_name = a.id_org_old_value,
                            old_id_org_type = a.id_org_old_type,
                            old_id_org_type_name = a.id_org_old_type_value,
                            new_id_org = a.id_org_new,
                            new_id_org_name = a.id_org_new_value,
                            new_id_org_type = a.id_org_new_type,
                            new_id_org_type_name = a.id_org_new_type_value,
                            id_last_mst_license = a.id_last_mst_license,
                            last_license_number = a.last_license_number,
                            actived_date = a.actived_date,
                            id_wf_status = a.id_wf_status,
                            id_wf_status_value = a.id_wf_status_value,
                            is_active = true,
                            created_by = a.created_by,
                            created_date = a.created_date,
                            updated_by = a.updated_by,
                            updated_date = a.updated_date
                        })
                        .OrderByDescending(a => propertyInfo.GetValue(a, null)).Skip((page - 1) * pageSize).Take(pageSize)
                        .ToList();
                }
                else
                {
                    // This branch repeats the projection above and differs only in OrderBy versus
                    // OrderByDescending, so any change to the mapped fields must be made in both
                    // branches.
                    Data = _db.sp_get_mutation_applicant_list(id_wf_status, createdBy, srcValue)
                        .Select(a => new MutationApplicant()
                        {
                            id_trx_mutation = a.id_trx_mutation,
                            applicant_name = a.applicant_name,
                            id_applicant = a.id_applicant,
                            old_id_org = a.id_org_old,
                            old_id_org_name = a.id_org_old_value,
                            old_id_org_type = a.id_org_old_type,
                            old_id_org_type_name = a.id_org_old_type_value,
                            new_id_org = a.id_org_new,
                            new_id_org_name = a.id_org_new_value,
                            new_id_org_type = a.id_org_new_type,
                            new_id_org_type_name = a.id_org_new_type_value,
                            id_last_mst_license = a.id_last_mst_license,
                            last_license_number = a.last_license_number,
                            actived_date = a.actived_date,
                            id_wf_status = a.id_wf_status,
                            id_wf_status_value = a.id_wf_status_value,
                            is_active = true,
                            created_by = a.created_by,
                            created_date = a.created_date,
                            updated_by = a.updated_by,
                            updated_date = a.updated_date
                        })
                        .OrderBy(a => propertyInfo.GetValue(a, null)).Skip((page - 1) * pageSize).Take(pageSize)
                        .ToList();
                }

                // created_date_string is filled after paging, so DateHelper.Display runs only for
                // the at most pageSize rows being returned.
                foreach (var item in Data)
                {
                    item.created_date_string = DateHelper.Display(item.created_date);
                }
            }


            // SetResult completes the task before it is returned, so the caller's await finds the
            // list already there.
            taskCompletionSource.SetResult(Data);
            return taskCompletionSource.Task;
        }
    }
}
