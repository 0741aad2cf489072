/*
 * Stores two log rows for one licence, out of date order, plus one row for another transaction. It
 * then checks what TrxLogDAL returns: only the licence's rows, oldest first, with each message
 * built by LogStatus.MessageFormat split back into its activity and workflow parts, and the date
 * as text.
 */
using System;
using System.Linq;
using PELDAREN.DAL;
using PELDAREN.Helpers;
using PELDAREN.Models;
using Xunit;

namespace PELDAREN.Tests
{
    public class TrxLogDALTests
    {
        [Fact]
        public void LicenceLogComesOldestFirstWithActivityAndWorkflowSplit()
        {
            string licence = Guid.NewGuid().ToString();
            using (var db = new DbEntities())
            {
                db.t_trx_log.Add(new t_trx_log { id = Guid.NewGuid().ToString(), id_tx = licence, message = LogStatus.MessageFormat(LogStatus.UPDATED, LogStatus.APPROVED), created_by = "verifier", created_dt = new DateTime(2024, 4, 2) });
                db.t_trx_log.Add(new t_trx_log { id = Guid.NewGuid().ToString(), id_tx = licence, message = LogStatus.MessageFormat(LogStatus.CREATED, LogStatus.CREATED), created_by = "applicant", created_dt = new DateTime(2024, 4, 1) });
                // This row has a different id_tx and must not show up in the licence's log.
                db.t_trx_log.Add(new t_trx_log { id = Guid.NewGuid().ToString(), id_tx = Guid.NewGuid().ToString(), message = "x|||y", created_dt = new DateTime(2024, 4, 1) });
                db.SaveChanges();
            }

            var log = TrxLogDAL.GetListTrxLogByTrxLicense(licence);

            // The applicant row (1 April) comes before the verifier row (2 April), even though it
            // was added second.
            Assert.Equal(new[] { "applicant", "verifier" }, log.Select(x => x.user_name).ToArray());
            Assert.Equal(LogStatus.UPDATED, log[1].activity);
            Assert.Equal(LogStatus.APPROVED, log[1].workflow);
            // A created_dt of 2 April 2024 is rendered as day-month name-year text.
            Assert.Equal("02-Apr-2024", log[1].date);
        }
    }
}
