/*
 * Checks basic-certificate exam reads. For an application, the single read returns the selected
 * exam row with the certificate's name joined from the lookup table, while the list returns both
 * active rows whether selected or not. For an issued licence, master exam rows come back as
 * transaction rows. Each takes its attendance number from the application's row for the same
 * certificate, found through the master licence's transaction licence id.
 */
using System;
using System.Linq;
using PELDAREN.DAL;
using PELDAREN.Models;
using Xunit;

namespace PELDAREN.Tests
{
    public class TrxLicBasicCertificateDALTests
    {
        static string NewId() { return Guid.NewGuid().ToString(); }

        [Fact]
        public void TheSelectedExamIsTheApplicationsExam()
        {
            string lic = NewId(), cert = NewId();
            using (var db = new DbEntities())
            {
                db.t_mst_lookup.Add(new t_mst_lookup { id_lookup = cert, lookup_group = "basic certificate", lookup_value = "Module 7", lookup_abbr = "M7", is_active = true });
                // An unselected row whose certificate has no lookup row. It still counts in the
                // list of two.
                db.t_trx_lic_exam_basic_certificate.Add(new t_trx_lic_exam_basic_certificate { id_trx_lic_basic_certificate = NewId(), id_trx_license = lic, id_basic_certificate = NewId(), is_selected = false, exam_number = "E-1", is_active = true });
                db.t_trx_lic_exam_basic_certificate.Add(new t_trx_lic_exam_basic_certificate { id_trx_lic_basic_certificate = NewId(), id_trx_license = lic, id_basic_certificate = cert, is_selected = true, exam_number = "E-2", is_active = true });
                db.SaveChanges();
            }

            // Picks the is_selected row, which is E-2.
            var selected = TrxLicBasicCertificateDAL.GetTrxLicExamBasicCertificateByJoinLookupLicenseId(lic);

            Assert.Equal("E-2", selected.exam_number);
            // id_basic_certificate_value is the lookup_value of the certificate id.
            Assert.Equal("Module 7", selected.id_basic_certificate_value);
            Assert.Equal(2, TrxLicBasicCertificateDAL.GetListTrxLicExamBasicCertificateByJoinLookupLicenseId(lic).Count);
        }

        [Fact]
        public void AnIssuedLicencesExamsKeepTheAttendanceNumberOfTheirApplication()
        {
            string trx = NewId(), mst = NewId(), cert = NewId();
            using (var db = new DbEntities())
            {
                // The master licence records which application it came from.
                db.t_mst_license.Add(new t_mst_license { id_mst_license = mst, id_trx_license = trx });
                db.t_mst_lic_exam_basic_certificate.Add(new t_mst_lic_exam_basic_certificate { id_mst_lic_basic_certificate = NewId(), id_mst_license = mst, id_basic_certificate = cert, is_selected = true, exam_number = "E-9" });
                // The application row, matched by certificate id, supplies only the attendance
                // number, and the other fields come from the master row.
                db.t_trx_lic_exam_basic_certificate.Add(new t_trx_lic_exam_basic_certificate { id_trx_lic_basic_certificate = NewId(), id_trx_license = trx, id_basic_certificate = cert, exam_attandance_number = "ATT-77", is_active = true });
                db.SaveChanges();
            }

            var row = TrxLicBasicCertificateDAL.GetListMstLicExamBasicCertificateToTrxByJoinLookupLicenseId(mst).Single();

            Assert.Equal("E-9", row.exam_number);
            Assert.Equal("ATT-77", row.exam_attandance_number);
            Assert.True(row.is_selected);
        }
    }
}
