/*
 * Checks that the PPC rows of a master licence come back as transaction rows marked as history,
 * and only when the applicant given owns that licence.
 */
using System;
using PELDAREN.DAL;
using PELDAREN.Models;
using Xunit;

namespace PELDAREN.Tests
{
    public class MstLicPpcDALTests
    {
        static string NewId() { return Guid.NewGuid().ToString(); }

        [Fact]
        public void AnIssuedLicencesChecksAreGivenOnlyToItsApplicantAsHistory()
        {
            string applicant = NewId(), mst = NewId(), ppc = NewId();
            using (var db = new DbEntities())
            {
                db.t_mst_license.Add(new t_mst_license { id_mst_license = mst, id_applicant = applicant });
                db.t_mst_lic_ppc.Add(new t_mst_lic_ppc { id_mst_lic_ppc = ppc, id_mst_license = mst, ppc_type_rating = "A320" });
                db.SaveChanges();
            }

            var mine = MstLicPpcDAL.GetDataByLicenseIdAndIdApplicantToTrx(mst, applicant);

            // The transaction row takes the master row's id as its id_trx_lic_ppc.
            Assert.Equal(ppc, Assert.Single(mine).id_trx_lic_ppc);
            Assert.True(mine[0].is_history);
            // An applicant who doesn't own the licence gets an empty list.
            Assert.Empty(MstLicPpcDAL.GetDataByLicenseIdAndIdApplicantToTrx(mst, NewId()));
        }
    }
}
