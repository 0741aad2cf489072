/*
 * Checks that a renewal's history row links it to the previous application, whose licence number
 * is then read. It also checks that the history row itself can be read by the renewal's id.
 */
using System;
using PELDAREN.DAL;
using PELDAREN.Models;
using Xunit;

namespace PELDAREN.Tests
{
    public class TrxLicenseHisDALTests
    {
        [Fact]
        public void RenewalFindsItsHistoryRowAndThePreviousLicenceNumber()
        {
            string renewal = Guid.NewGuid().ToString(), previous = Guid.NewGuid().ToString();
            var his = Guid.NewGuid();
            using (var db = new DbEntities())
            {
                db.t_trx_license.Add(new t_trx_license { id_trx_license = previous, license_no = "CPL-0042" });
                db.t_trx_license.Add(new t_trx_license { id_trx_license = renewal });
                // The history row points from the renewal back to previous.
                db.t_trx_license_his.Add(new t_trx_license_his { id_trx_license_his = his, id_trx_license = renewal, id_trx_license_old = previous, is_active = true });
                db.SaveChanges();
            }

            // The number comes from the application that the history row points back to.
            Assert.Equal("CPL-0042", TrxLicenseHisDAL.GetLicenNoByIdTrxLicense(renewal));
            // previous has no history row of its own, so the number is an empty string rather than
            // null.
            Assert.Equal("", TrxLicenseHisDAL.GetLicenNoByIdTrxLicense(previous));
            // The row is found by the renewal's id, not by the old licence id.
            var row = TrxLicenseHisDAL.GetDataByIdTrxLicense(renewal);
            Assert.Equal(his, row.id_trx_license_his);
            Assert.Equal(previous, row.id_trx_license_old);
        }
    }
}
