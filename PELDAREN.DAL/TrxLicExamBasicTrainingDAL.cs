/*
 * Reads an applicant's training rows into TrxLicExamBasicTrainingViewModel lists, taken from
 * either an application or an issued licence. One method lists the active trainings of an
 * application together with the training type's lookup text. An asynchronous method takes one
 * training type, finds the applicant's newest application in a licence category that has active
 * trainings of that type, and returns those trainings. A third finds the applicant's newest issued
 * licence with any trainings and returns them marked as history. Each call opens and disposes its
 * own DbEntities context, and every result is sorted by year_training ascending.
 */
using PELDAREN.Models;
using PELDAREN.ViewModels;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace PELDAREN.DAL
{
    /// <summary>
    /// Trainings of an applicant (basic knowledge, aircraft type, recurrent: ExamTrainingType), with
    /// the training type's lookup value.
    /// </summary>
    public class TrxLicExamBasicTrainingDAL
    {
        /// <summary>
        /// A left join to t_mst_lookup on the training type id keeps a training whose type has no
        /// lookup row, with no lookup value set. The == true comparisons hand the view model a
        /// plain false wherever a flag is not true.
        /// </summary>
        public static List<TrxLicExamBasicTrainingViewModel> GetListTrxLicExamBasicTrainingByJoinLookupLicenseId(string id_trx_license)
        {
            List<TrxLicExamBasicTrainingViewModel> list = new List<TrxLicExamBasicTrainingViewModel>();
            using (var db = new DbEntities())
            {
                list = (from a in db.t_trx_lic_exam_basic_training
                        join b in db.t_mst_lookup on a.id_type_basic_training equals b.id_lookup into bs
                        from b in bs.DefaultIfEmpty()
                        where a.id_trx_license == id_trx_license && a.is_active == true
                        orderby a.year_training
                        select new TrxLicExamBasicTrainingViewModel
                        {
                            id_trx_exam_basic_training = a.id_trx_exam_basic_training,
                            id_trx_license = a.id_trx_license,
                            id_type_basic_training = a.id_type_basic_training,
                            id_type_basic_training_value = b.lookup_value,
                            name_of_school = a.name_of_school,
                            place_of_school = a.place_of_school,
                            duration_training = a.duration_training,
                            year_training = a.year_training,
                            result_training = a.result_training,
                            is_history = a.is_history == true,
                            is_active = a.is_active == true,
                            created_by = a.created_by,
                            created_date = a.created_date,
                            updated_by = a.updated_by,
                            updated_date = a.updated_date
                        }).ToList();
            }
            return list;
        }

        /// <summary>
        /// The trainings of one type on the applicant's most recent application of this licence
        /// category that has trainings of that type.
        /// </summary>
        public static Task<List<TrxLicExamBasicTrainingViewModel>> GetDataByIdApplicantAndLicenseCategoryAsync(string id_applicant, string id_license_category, string id_type_basic_training)
        {
            // Task.Run moves the two blocking queries onto a thread-pool thread; the context is
            // created and disposed inside that work item, so the caller's thread never shares it.
            return Task.Run(() =>
            {
                using (var db = new DbEntities())
                {
                    // rows is only a query definition; it runs twice, once to pick the licence and
                    // once to read that licence's trainings. The type and is_active filters apply
                    // before the newest licence is picked. For example, if the older application A
                    // has active trainings of this type and the newer application B has none, A's
                    // trainings are returned. If rows is empty, the second query is empty too,
                    // whatever last holds.
                    var rows = from a in db.t_trx_lic_exam_basic_training
                               join l in db.t_trx_license on a.id_trx_license equals l.id_trx_license
                               where l.id_applicant == id_applicant && l.id_license_category == id_license_category
                                   && a.id_type_basic_training == id_type_basic_training && a.is_active == true
                               select new { a, l };
                    var last = rows.OrderByDescending(x => x.l.created_date).Select(x => x.l.id_trx_license).FirstOrDefault();
                    // is_active is set to true outright, because every row that passes the filter
                    // is active; the lookup text is not filled in here.
                    return rows.Where(x => x.l.id_trx_license == last).OrderBy(x => x.a.year_training).Select(x => new TrxLicExamBasicTrainingViewModel
                    {
                        id_trx_exam_basic_training = x.a.id_trx_exam_basic_training,
                        id_trx_license = x.a.id_trx_license,
                        id_type_basic_training = x.a.id_type_basic_training,
                        name_of_school = x.a.name_of_school,
                        place_of_school = x.a.place_of_school,
                        duration_training = x.a.duration_training,
                        year_training = x.a.year_training,
                        result_training = x.a.result_training,
                        is_history = x.a.is_history == true,
                        is_active = true,
                        created_by = x.a.created_by,
                        created_date = x.a.created_date,
                        updated_by = x.a.updated_by,
                        updated_date = x.a.updated_date
                    }).ToList();
                }
            });
        }

        /// <summary>
        /// The trainings of the applicant's most recent issued licence that has any, as history rows
        /// (the row id is the issued training's id).
        /// </summary>
        public static List<TrxLicExamBasicTrainingViewModel> GetListMstLicExamBasicTrainingToTrxByJoinLookupIdApplicant(string id_applicant)
        {
            List<TrxLicExamBasicTrainingViewModel> list = new List<TrxLicExamBasicTrainingViewModel>();
            using (var db = new DbEntities())
            {
                // Picks the applicant's newest issued licence by created_date among those with at
                // least one training row, so a newer issued licence without trainings never hides
                // an older one that has them.
                var last = db.t_mst_license.Where(l => l.id_applicant == id_applicant && l.t_mst_lic_exam_basic_training.Any())
                    .OrderByDescending(l => l.created_date).Select(l => l.id_mst_license).FirstOrDefault();
                // The inner join to the licence supplies id_trx_license from the issued licence
                // row. No is_active filter is applied, so inactive issued trainings come back with
                // is_active false, and the audit fields stay unset.
                list = (from l in db.t_mst_license
                        join a in db.t_mst_lic_exam_basic_training on l.id_mst_license equals a.id_mst_license
                        join b in db.t_mst_lookup on a.id_type_basic_training equals b.id_lookup into bs
                        from b in bs.DefaultIfEmpty()
                        where l.id_mst_license == last
                        orderby a.year_training
                        select new TrxLicExamBasicTrainingViewModel
                        {
                            id_trx_exam_basic_training = a.id_mst_exam_basic_training,
                            id_trx_license = l.id_trx_license,
                            id_type_basic_training = a.id_type_basic_training,
                            id_type_basic_training_value = b.lookup_value,
                            name_of_school = a.name_of_school,
                            place_of_school = a.place_of_school,
                            duration_training = a.duration_training,
                            year_training = a.year_training,
                            result_training = a.result_training,
                            is_history = true,
                            is_active = a.is_active == true
                        }).ToList();
            }
            return list;
        }
    }
}
