using PELDAREN.Models;
using PELDAREN.ViewModels;
using System.Collections.Generic;
using System.Linq;

namespace PELDAREN.DAL
{
    public class TrxLicWrittenExamResultDAL
    {
        /// <summary>
        /// One row per active exam subject of the SOP type, in the mapping's order, with the result the
        /// application id_trx_license holds for it. A subject without a result has no result id and
        /// the value 0, so the forms insert it; one with a result keeps its id, so they update it.
        /// </summary>
        public static List<TrxLicWrittenExamResultViewModel> GetListTrxLicWrittenExamResultWithJoinByIdSopType(string id_sop_type, string id_trx_license)
        {
            List<TrxLicWrittenExamResultViewModel> list = new List<TrxLicWrittenExamResultViewModel>();
            using (var db = new DbEntities())
            {
                var results = db.t_trx_lic_written_exam_result.Where(r => r.id_trx_license == id_trx_license && r.is_active);
                list = (from s in db.t_mst_mapping_sop_subject
                        join r in results on s.id_subject equals r.id_subject into rs
                        from r in rs.DefaultIfEmpty()
                        where s.id_sop_type == id_sop_type && s.is_active == true
                        orderby s.order_data
                        select new TrxLicWrittenExamResultViewModel
                        {
                            id_trx_lic_exam_result = r.id_trx_lic_exam_result,
                            id_subject = s.id_subject,
                            result_value = (short?)r.result_value ?? (short)0
                        }).ToList();
            }
            return list;
        }
    }
}
