/*
 * Checks that a renewal looks up the applicant's newest TAC application of the same licence type,
 * and then reads that application's TAC row by licence id. Each seeded application gets a TAC row
 * whose link names its licence, so the last assertion ties the row to the right application.
 */
using System;
using PELDAREN.DAL;
using PELDAREN.Models;
using Xunit;

namespace PELDAREN.Tests
{
    public class TrxLicTacDALTests
    {
        static string NewId() { return Guid.NewGuid().ToString(); }

        [Fact]
        public void ARenewalStartsFromTheLatestTacOfTheSameLicenceType()
        {
            string applicant = NewId(), older = NewId(), newer = NewId(), otherType = NewId();
            using (var db = new DbEntities())
            {
                db.t_trx_license.Add(new t_trx_license { id_trx_license = older, id_applicant = applicant, id_license_type = "LT-TAC", id_sop_type = "SOP-INIT", created_date = new DateTime(2021, 1, 1) });
                db.t_trx_license.Add(new t_trx_license { id_trx_license = newer, id_applicant = applicant, id_license_type = "LT-TAC", id_sop_type = "SOP-INIT", created_date = new DateTime(2023, 1, 1) });
                // Newest of all, but of another licence type, so it must not be picked.
                db.t_trx_license.Add(new t_trx_license { id_trx_license = otherType, id_applicant = applicant, id_license_type = "LT-OTHER", id_sop_type = "SOP-INIT", created_date = new DateTime(2024, 1, 1) });
                foreach (var lic in new[] { older, newer, otherType })
                    db.t_trx_lic_tac.Add(new t_trx_lic_tac { id_trx_lic_tac = NewId(), id_trx_license = lic, link_tac = "tac-" + lic, is_active = true });
                db.SaveChanges();
            }

            // SOP-RENEW is on none of the rows, so the match rests on the applicant and the
            // licence type.
            var last = TrxLicTacDAL.GetTrxLicenseByIdApplicanAndLicenseType(applicant, "LT-TAC", "SOP-RENEW");

            Assert.Equal(newer, last.id_trx_license);
            // The link "tac-" plus the licence id shows which TAC row was read.
            Assert.Equal("tac-" + newer, TrxLicTacDAL.GetTrxLicTacByLicenseId(last.id_trx_license).link_tac);
        }
    }
}
