/*
 * Reads lookup-style reference data (sidebar statuses, document categories, exam grades, aircraft
 * document mappings, product and category types, manufacturers) and maps it into view models. Each
 * method opens its own DbEntities context, queries a table or stored procedure, and finishes the
 * query before returning. The Task-returning methods do their database work synchronously on the
 * calling thread and hand back an already-completed task. The only exception is the Confluent
 * category list, which runs on the thread pool.
 */
using PELDAREN.Models;
using PELDAREN.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Data.Entity.Core.Objects;

namespace PELDAREN.DAL
{
    public partial class MstLookupDAL
    {
        #region MstLookupService Sidebar
        /// <summary>
        /// Runs the sidebar stored procedure for the given type. It copies each row into a view
        /// model whose lookup_group is the type argument, then sorts the rows in memory, since
        /// ObjectResult is enumerated through LINQ to Objects.
        /// </summary>
        public static Task<List<MstLookupViewModel>> GetLookupSidebar(string type)
        {
            List<MstLookupViewModel> results = new List<MstLookupViewModel>();

            using (DbEntities db = new DbEntities())
            {
                ObjectResult<sp_get_lookup_sidebar_Result> spresult = db.sp_get_lookup_sidebar(type);

                results = spresult.Select(a => new MstLookupViewModel()
                {
                    id_lookup = a.id_lookup,
                    lookup_value = a.lookup_value,
                    lookup_group = type,
                    is_last_update = a.is_last_update,
                }).OrderBy(a => a.lookup_order).ToList();
            }

            // The list is fully built before this point, so the returned task is already complete
            // when the caller receives it.
            TaskCompletionSource<List<MstLookupViewModel>> tcs = new TaskCompletionSource<List<MstLookupViewModel>>();
            tcs.SetResult(results);
            return tcs.Task;
        }

        /// <summary>
        /// Follows the same steps as GetLookupSidebar but calls the internal sidebar stored
        /// procedure.
        /// </summary>
        public static Task<List<MstLookupViewModel>> GetLookupSidebarInternal(string type)
        {
            List<MstLookupViewModel> results = new List<MstLookupViewModel>();

            using (DbEntities db = new DbEntities())
            {
                ObjectResult<sp_get_lookup_sidebar_internal_Result> spresult = db.sp_get_lookup_sidebar_internal(type);

                results = spresult.Select(a => new MstLookupViewModel()
                {
                    id_lookup = a.id_lookup,
                    lookup_value = a.lookup_value,
                    lookup_group = type,
                    is_last_update = a.is_last_update,
                }).OrderBy(a => a.lookup_order).ToList();
            }

            TaskCompletionSource<List<MstLookupViewModel>> tcs = new TaskCompletionSource<List<MstLookupViewModel>>();
            tcs.SetResult(results);
            return tcs.Task;
        }

        /// <summary>
        /// The workflow statuses of the user's sidebar, in sidebar order; id_lookup is the status id.
        /// </summary>
        public static List<MstLookupViewModel> GetListSidebarByUsername(string username)
        {
            // The username is passed as the type argument. Reading .Result does not block or
            // deadlock here, because the task is already complete when it is returned.
            return GetLookupSidebar(username).Result;
        }

        /// <summary>
        /// Passes the username as the type argument to the internal sidebar query. The task is
        /// already complete, so .Result returns at once.
        /// </summary>
        public static List<MstLookupViewModel> GetListSidebarInternalByUsername(string username)
        {
            return GetLookupSidebarInternal(username).Result;
        }
        #endregion

        #region Confluent Document Category
        /// <summary>
        /// Returns only the names of active categories. The query runs inside Task.Run, so it
        /// executes on a thread-pool thread and leaves the caller free.
        /// </summary>
        public static async Task<List<string>> GetDocCategoryConfluentDDL()
        {
            return await Task.Run(() =>
            {
                return new DbEntities().t_mst_doc_category_confluent_ddl.Where(a => a.is_active.Value == true).Select(b => b.doc_category_confluent_name).ToList();
            });
        }
        #endregion

        /// <summary>
        /// Finds the grade whose inclusive band contains the score: a score of 75 matches a band of
        /// 70 to 79, and so does a score of exactly 79. It returns null when no band matches. If
        /// bands overlap, FirstOrDefault picks one without a defined order.
        /// </summary>
        public static MstExamGradeViewModel GetGrade(int score)
        {
            MstExamGradeViewModel result;

            using (DbEntities db = new DbEntities())
            {
                result = db.t_mst_exam_grade.Where(a => score >= a.grade_min && score <= a.grade_max).Select(a => new MstExamGradeViewModel
                {
                    grade_value = a.grade_value,
                    is_pass = a.is_pass,
                }).FirstOrDefault();
            }

            return result;
        }

        public static Task<List<TrxAircraftDocViewModel>> GetAircraftDocListByLookupId(string id_lookup)
        {
            TaskCompletionSource<List<TrxAircraftDocViewModel>> tcs = new TaskCompletionSource<List<TrxAircraftDocViewModel>>();
            List<TrxAircraftDocViewModel> result = new List<TrxAircraftDocViewModel>();

            using (DbEntities db = new DbEntities())
            {
                // Joins lookup rows to the SOP mapping rows by document category and keeps only
                // the active mappings for the requested SOP type. Rows are ordered by doc_order,
                // and a null is_mandatory becomes false and a null doc_order becomes 0.
                result = db.t_mst_lookup
                    .Join(db.t_mst_mapping_sop_document, a => a.id_lookup, b => b.id_doc_category, (a, b) => new { a, b })
                    .Where(h => h.b.id_sop_type == id_lookup && h.b.is_active == true)
                    .OrderBy(c => c.b.doc_order)
                    .Select(h => new TrxAircraftDocViewModel()
                    {
                        id_doc_category = h.a.id_lookup,
                        label_name = h.a.lookup_value,
                        is_mandatory = h.b.is_mandatory ?? false,
                        doc_order = h.b.doc_order ?? 0,
                    }).ToList();
            }

            tcs.SetResult(result);
            return tcs.Task;
        }

        public static Task<List<MstLookupViewModel>> GetAircraftProductType()
        {
            TaskCompletionSource<List<MstLookupViewModel>> tcs = new TaskCompletionSource<List<MstLookupViewModel>>();
            List<MstLookupViewModel> lst = new List<MstLookupViewModel>();
            using (DbEntities db = new DbEntities())
            {
                // Returns the active lookups in the "product aircraft" group, in whatever order
                // the database returns them.
                lst = db.t_mst_lookup.Where(a => a.lookup_group == "product aircraft" && a.is_active == true)
                    .Select(a => new MstLookupViewModel()
                    {
                        id_lookup = a.id_lookup,
                        lookup_value = a.lookup_value
                    }).ToList();
            }
            tcs.SetResult(lst);
            return tcs.Task;
        }
        public static Task<List<MstLookupViewModel>> GetAircraftCategoryType()
        {
            // Wraps the synchronous result of GetLookupListByGroup in a completed task.
            return Task.FromResult(GetLookupListByGroup("category aircraft"));
        }
        public static Task<List<MstLookupViewModel>> GetManufacturer()
        {
            TaskCompletionSource<List<MstLookupViewModel>> tcs = new TaskCompletionSource<List<MstLookupViewModel>>();
            List<MstLookupViewModel> lst = new List<MstLookupViewModel>();
            using (DbEntities db = new DbEntities())
            {
                // Maps every manufacturer row, with no filter, into the lookup view model shape,
                // so id_lookup holds the manufacturer id.
                lst = db.t_mst_manufacturer.Select(a => new MstLookupViewModel()
                {
                    id_lookup = a.id_manufacturer,
                    lookup_value = a.manufacturer_name
                }).ToList();
            }
            tcs.SetResult(lst);
            return tcs.Task;
        }
    }
}
