/*
 * Checks that an applicant's validation comes from the newest master licence. The id passed is the
 * applicant id. The result carries that licence's state of issue and its transaction licence id,
 * or is null when the applicant has no licence.
 */
using System;
using PELDAREN.DAL;
using PELDAREN.Models;
using Xunit;

namespace PELDAREN.Tests
{
    public class TrxLicValidationDALTests
    {
        static string NewId() { return Guid.NewGuid().ToString(); }

        [Fact]
        public void AnApplicantsValidationIsThatOfTheLatestIssuedLicence()
        {
            string applicant = NewId(), older = NewId(), newer = NewId();
            using (var db = new DbEntities())
            {
                db.t_mst_license.Add(new t_mst_license { id_mst_license = older, id_applicant = applicant, created_date = new DateTime(2020, 1, 1) });
                // The later created date makes newer the licence whose validation is read.
                db.t_mst_license.Add(new t_mst_license { id_mst_license = newer, id_applicant = applicant, id_trx_license = "TRX-NEW", created_date = new DateTime(2023, 1, 1) });
                db.t_mst_lic_validation.Add(new t_mst_lic_validation { id_mst_lic_validation = NewId(), id_mst_license = older, state_of_issue = "Old State" });
                db.t_mst_lic_validation.Add(new t_mst_lic_validation { id_mst_lic_validation = NewId(), id_mst_license = newer, state_of_issue = "New State" });
                db.SaveChanges();
            }

            // Called with the applicant id. newer supplies both the state of issue and the
            // transaction licence id.
            var validation = TrxLicValidationDAL.GetTrxLicValidationByLicenseMstId(applicant);

            Assert.Equal("New State", validation.state_of_issue);
            Assert.Equal("TRX-NEW", validation.id_trx_license);
            // An applicant with no licence gives null.
            Assert.Null(TrxLicValidationDAL.GetTrxLicValidationByLicenseMstId(NewId()));
        }
    }
}
