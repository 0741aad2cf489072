/*
 * Checks medical certificate reads for an application. med_certi_no holds a mapping id, and that
 * mapping links the SOP type to a medical-class lookup whose value becomes med_certi_name. The
 * list returns only the active rows. The single read returns the active row valid the longest, and
 * null for an application with no rows.
 */
using System;
using System.Linq;
using PELDAREN.DAL;
using PELDAREN.Models;
using Xunit;

namespace PELDAREN.Tests
{
    public class TrxLicMedicalCertificateDALTests
    {
        static string NewId() { return Guid.NewGuid().ToString(); }

        [Fact]
        public void CertificatesAreNamedByTheirMedicalClassAndTheLongestValidIsTheCurrentOne()
        {
            string lic = NewId(), mapping = NewId(), medClass = NewId(), current = NewId();
            using (var db = new DbEntities())
            {
                db.t_trx_license.Add(new t_trx_license { id_trx_license = lic, id_sop_type = "SOP-ATPL" });
                db.t_mst_lookup.Add(new t_mst_lookup { id_lookup = medClass, lookup_group = "medical class", lookup_value = "Class 1", is_active = true });
                // The mapping ties the licence's SOP type to the Class 1 lookup.
                db.t_mst_mapping_sop_medical_class.Add(new t_mst_mapping_sop_medical_class { id_mst_mapping_sop_medical_class = mapping, id_sop_type = "SOP-ATPL", id_medical_class = medClass });
                db.t_trx_lic_medical_certificate.Add(new t_trx_lic_medical_certificate { id_trx_lic_med_certi = NewId(), id_trx_license = lic, med_certi_no = mapping, until_date = new DateTime(2025, 6, 1), is_active = true });
                db.t_trx_lic_medical_certificate.Add(new t_trx_lic_medical_certificate { id_trx_lic_med_certi = current, id_trx_license = lic, med_certi_no = mapping, until_date = new DateTime(2026, 6, 1), is_active = true });
                // Inactive but with the latest until_date, so both reads must leave it out in
                // favour of current.
                db.t_trx_lic_medical_certificate.Add(new t_trx_lic_medical_certificate { id_trx_lic_med_certi = NewId(), id_trx_license = lic, med_certi_no = mapping, until_date = new DateTime(2030, 1, 1), is_active = false });
                db.SaveChanges();
            }

            var list = TrxLicMedicalCertificateDAL.GetListTrxLicMedicalCertificateByLicenseId(lic);
            var one = TrxLicMedicalCertificateDAL.GetTrxLicMedicalCertificateByLicenseId(lic);

            // Two rows: the inactive one is left out.
            Assert.Equal(2, list.Count);
            Assert.All(list, x => Assert.Equal("Class 1", x.med_certi_name));
            Assert.Equal("SOP-ATPL", list[0].id_sop_type);
            // The 2026 row outlasts the 2025 row among the active ones.
            Assert.Equal(current, one.id_trx_lic_med_certi);
            // A random licence id with no rows gives null rather than an empty object.
            Assert.Null(TrxLicMedicalCertificateDAL.GetTrxLicMedicalCertificateByLicenseId(NewId()));
        }
    }
}
