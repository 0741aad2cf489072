/*
 * Tests MstLicenseDAL lookups over seeded master licences: listing an applicant's earlier licences
 * when a renewal is applied for, and finding the licence number that an application's history row
 * points to.
 */
using System;
using System.Linq;
using PELDAREN.DAL;
using PELDAREN.Models;
using Xunit;

namespace PELDAREN.Tests
{
    public class MstLicenseDALTests
    {
        static string NewId() { return Guid.NewGuid().ToString(); }

        [Fact]
        public void OldLicencesAreTheApplicantsActiveOnesOfTheTypeTheSopTypeBelongsToLatestFirst()
        {
            // FEL (LC07): initial WL12, renewal WL16 (seed.sql); a renewal finds the licence its initial issued.
            string applicant = NewId();
            using (var db = new DbEntities())
            {
                // Each licence id is its number plus the applicant id, so ids are unique per run;
                // day sets created_date in January 2024 and drives the expected order.
                Action<string, string, string, bool, int> add = (no, type, s, active, day) => db.t_mst_license.Add(new t_mst_license
                {
                    id_mst_license = no + applicant, id_applicant = applicant, id_license_type = type, id_sop_type = s,
                    license_no = no, is_active = active, created_date = new DateTime(2024, 1, day)
                });
                add("N1", "LC07", "WL12", true, 1);
                add("N2", "LC07", "WL12", true, 3);
                add("N3", "LC07", "WL16", true, 2);
                // N4 is inactive and N5 belongs to another licence type; neither may appear.
                add("N4", "LC07", "WL12", false, 4);
                add("N5", "LC08", "WL18", true, 5);
                db.SaveChanges();
            }

            // The lookup value is the licence number, newest first: N2 (3 Jan), N3 (2 Jan), N1 (1
            // Jan). Licences of both SOP types of LC07 are included.
            Assert.Equal(new[] { "N2", "N3", "N1" }, MstLicenseDAL.GetOldLicenseByIdApplicanAndLicenseType(applicant, "LC07", "WL16").Select(a => a.lookup_value));
            Assert.Equal("N2" + applicant, MstLicenseDAL.GetOldLicenseByIdApplicanAndLicenseType(applicant, "LC07", "WL16")[0].id_lookup);
            // Given only WL16, the renewal lookup returns the same three licences, so the licence
            // type is reached from the SOP type.
            Assert.Equal(new[] { "N2", "N3", "N1" }, MstLicenseDAL.GetOldLicenseRenewalByIdApplicanAndSopType(applicant, "WL16").Select(a => a.lookup_value));
            // An applicant with no licences gets an empty list, even with a null SOP type.
            Assert.Empty(MstLicenseDAL.GetOldLicenseByIdApplicanAndLicenseType(NewId(), "LC07", null));
        }

        [Fact]
        public void AnApplicationsLicenceNumberIsThatOfTheLicenceItsHistoryNames()
        {
            string application = NewId(), licence = NewId();
            using (var db = new DbEntities())
            {
                db.t_mst_license.Add(new t_mst_license { id_mst_license = licence, license_no = "CPL-77", is_active = true });
                db.t_trx_license_his.Add(new t_trx_license_his { id_trx_license_his = Guid.NewGuid(), id_trx_license = application, id_trx_license_old = licence });
                db.SaveChanges();
            }

            // The number comes from the master licence that the history row's id_trx_license_old
            // names.
            Assert.Equal("CPL-77", MstLicenseDAL.GetLicenseNoByTrxLicenseId(application));
            // An application with no history row gives an empty string, not null.
            Assert.Equal("", MstLicenseDAL.GetLicenseNoByTrxLicenseId(NewId()));
        }
    }
}
