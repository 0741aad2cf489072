/*
 * Checks that instrument rating rows of an application return is_history as the text TRUE or
 * FALSE, the form the forms post back. Each row also carries the SOP type of its licence.
 */
using System;
using System.Linq;
using PELDAREN.DAL;
using PELDAREN.Models;
using Xunit;

namespace PELDAREN.Tests
{
    public class TrxLicInstrumentRatingDALTests
    {
        static string NewId() { return Guid.NewGuid().ToString(); }

        [Fact]
        public void TheHistoryFlagIsGivenAsTheTextTheFormsPostBack()
        {
            string lic = NewId();
            using (var db = new DbEntities())
            {
                db.t_trx_license.Add(new t_trx_license { id_trx_license = lic, id_sop_type = "SOP-IR" });
                // The history row has the earlier checked date.
                db.t_trx_lic_instrument_rating.Add(new t_trx_lic_instrument_rating { id_trx_lic_instrument_rating = NewId(), id_trx_license = lic, is_history = true, is_active = true, checked_date = new DateTime(2020, 1, 1) });
                db.t_trx_lic_instrument_rating.Add(new t_trx_lic_instrument_rating { id_trx_lic_instrument_rating = NewId(), id_trx_license = lic, is_history = false, is_active = true, checked_date = new DateTime(2022, 1, 1) });
                db.SaveChanges();
            }

            var list = TrxLicInstrumentRatingDAL.GetListTrxLicInstrumentRatingWithJoinByLicenseId(lic);

            // Order is asserted too: the history row, checked earlier, comes first.
            Assert.Equal(new[] { "TRUE", "FALSE" }, list.Select(x => x.is_history_value).ToArray());
            // id_sop_type is taken from the licence, not from the rating rows.
            Assert.All(list, x => Assert.Equal("SOP-IR", x.id_sop_type));
        }
    }
}
