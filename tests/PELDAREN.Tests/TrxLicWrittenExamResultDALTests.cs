/*
 * Checks that the written exam list has one row per active subject mapped to the SOP type, ordered
 * by order_data, with the application's result joined in where one exists. A subject with no
 * result for the application gets a null result id and a result_value of 0. With a null licence
 * id, every row is blank.
 */
using System;
using System.Linq;
using PELDAREN.DAL;
using PELDAREN.Models;
using Xunit;

namespace PELDAREN.Tests
{
    public class TrxLicWrittenExamResultDALTests
    {
        static string NewId() { return Guid.NewGuid().ToString(); }

        [Fact]
        public void EverySubjectOfTheSopTypeIsListedWithTheApplicationsResult()
        {
            string sop = NewId(), lic = NewId(), result = NewId();
            using (var db = new DbEntities())
            {
                db.t_mst_mapping_sop_subject.Add(new t_mst_mapping_sop_subject { id_mapping_sop_subject = NewId(), id_sop_type = sop, id_subject = "AIRLAW", order_data = 2, is_active = true });
                db.t_mst_mapping_sop_subject.Add(new t_mst_mapping_sop_subject { id_mapping_sop_subject = NewId(), id_sop_type = sop, id_subject = "METEO", order_data = 1, is_active = true });
                // An inactive subject, which is left out of the list.
                db.t_mst_mapping_sop_subject.Add(new t_mst_mapping_sop_subject { id_mapping_sop_subject = NewId(), id_sop_type = sop, id_subject = "RETIRED", order_data = 3, is_active = false });
                db.t_trx_lic_written_exam_result.Add(new t_trx_lic_written_exam_result { id_trx_lic_exam_result = result, id_trx_license = lic, id_subject = "AIRLAW", result_value = 85, is_active = true });
                // A METEO result of another application, which must not be joined.
                db.t_trx_lic_written_exam_result.Add(new t_trx_lic_written_exam_result { id_trx_lic_exam_result = NewId(), id_trx_license = NewId(), id_subject = "METEO", result_value = 40, is_active = true });
                db.SaveChanges();
            }

            var list = TrxLicWrittenExamResultDAL.GetListTrxLicWrittenExamResultWithJoinByIdSopType(sop, lic);
            // A null licence id matches no result.
            var blank = TrxLicWrittenExamResultDAL.GetListTrxLicWrittenExamResultWithJoinByIdSopType(sop, null);

            // METEO (order 1) comes before AIRLAW (order 2), even though it was added second.
            Assert.Equal(new[] { "METEO", "AIRLAW" }, list.Select(x => x.id_subject).ToArray());
            Assert.Null(list[0].id_trx_lic_exam_result);
            // The missing result shows as 0, not null.
            Assert.Equal(0, list[0].result_value);
            Assert.Equal(result, list[1].id_trx_lic_exam_result);
            Assert.Equal(85, list[1].result_value);
            Assert.All(blank, x => Assert.Null(x.id_trx_lic_exam_result));
        }
    }
}
