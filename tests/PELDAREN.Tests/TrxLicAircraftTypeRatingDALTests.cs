/*
 * Checks two reads of aircraft type ratings. For an application, only active rating rows come
 * back, each carrying the SOP type of its licence. For a new application, ratings are copied from
 * the applicant's latest issued licence that has any ratings, not from the latest licence overall.
 * A second lookup narrows the applicant's master licences by SOP type.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using PELDAREN.DAL;
using PELDAREN.Models;
using Xunit;

namespace PELDAREN.Tests
{
    public class TrxLicAircraftTypeRatingDALTests
    {
        static string NewId() { return Guid.NewGuid().ToString(); }

        [Fact]
        public void AnApplicationShowsItsActiveRatingsWithItsSopType()
        {
            string lic = NewId(), kept = NewId();
            using (var db = new DbEntities())
            {
                db.t_trx_license.Add(new t_trx_license { id_trx_license = lic, id_sop_type = "SOP-CPL" });
                // The active A320 row is the only one expected back.
                db.t_trx_lic_aircraft_type_rating.Add(new t_trx_lic_aircraft_type_rating { id_trx_type_rating = kept, id_trx_license = lic, type_rating_name = "A320", is_active = true });
                // This inactive B737 row must be filtered out.
                db.t_trx_lic_aircraft_type_rating.Add(new t_trx_lic_aircraft_type_rating { id_trx_type_rating = NewId(), id_trx_license = lic, type_rating_name = "B737", is_active = false });
                db.SaveChanges();
            }

            // Single fails if the inactive row also comes back.
            var row = TrxLicAircraftTypeRatingDAL.GetListTrxLicAircraftTypeRatingByLicenseId(lic).Single();

            Assert.Equal(kept, row.id_trx_type_rating);
            Assert.Equal("SOP-CPL", row.id_sop_type);
        }

        [Fact]
        public async Task ANewApplicationStartsFromTheLatestIssuedLicenceThatHasRatings()
        {
            string applicant = NewId(), older = NewId(), newer = NewId(), newest = NewId(), rating = NewId();
            using (var db = new DbEntities())
            {
                db.t_mst_license.Add(new t_mst_license { id_mst_license = older, id_applicant = applicant, id_sop_type = "SOP-PPL", created_date = new DateTime(2020, 1, 1) });
                // newer is the one licence here with a transaction licence id, and it is expected
                // on the copied row.
                db.t_mst_license.Add(new t_mst_license { id_mst_license = newer, id_applicant = applicant, id_sop_type = "SOP-CPL", id_trx_license = "TRX-CPL", created_date = new DateTime(2022, 1, 1) });
                // newest is the latest licence but has no ratings, so the copy has to come from
                // newer.
                db.t_mst_license.Add(new t_mst_license { id_mst_license = newest, id_applicant = applicant, id_sop_type = "SOP-RAD", created_date = new DateTime(2024, 1, 1) });
                db.t_mst_lic_aircraft_type_rating.Add(new t_mst_lic_aircraft_type_rating { id_mst_type_rating = NewId(), id_mst_license = older, type_rating_name = "C172" });
                db.t_mst_lic_aircraft_type_rating.Add(new t_mst_lic_aircraft_type_rating { id_mst_type_rating = rating, id_mst_license = newer, type_rating_name = "A320" });
                db.SaveChanges();
            }

            // Single proves that only newer's rating is copied and that older's C172 is left out.
            var row = TrxLicAircraftTypeRatingDAL.GetDataByLicenseIdToTrxTypeRatingByApplicantId(applicant).Single();
            // Narrowed to SOP-PPL, only older matches, so its C172 rating is the one returned.
            var bySop = await TrxLicAircraftTypeRatingDAL.GetDataBySopTypeAndApplicantIdToTrxTypeRatingAsync("SOP-PPL", applicant);

            Assert.Equal(rating, row.id_trx_type_rating);
            Assert.Equal("TRX-CPL", row.id_trx_license);
            // The copied row is marked as history, and it points at the transaction licence behind
            // newer.
            Assert.True(row.is_history);
            Assert.Equal("C172", bySop.Single().type_rating_name);
        }
    }
}
