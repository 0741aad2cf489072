/*
 * Exercises DbEntities with a separate context for each step, so every read comes from the
 * database rather than from objects a context already tracks. One test takes a t_trx_log row
 * through insert, update, delete and a final existence check. The other saves a user with two
 * claim rows and expects database-generated keys written back onto the objects, plus the claims
 * collection filled when the user is found again.
 */
using System;
using System.Linq;
using PELDAREN.Models;
using Xunit;

namespace PELDAREN.Tests
{
    public class DbEntitiesTests
    {
        [Fact]
        public void SaveChangesInsertsUpdatesAndDeletes()
        {
            var id = Guid.NewGuid().ToString();
            using (var db = new DbEntities())
            {
                db.t_trx_log.Add(new t_trx_log { id = id, id_tx = "TX1", origin_table = "t_trx_license", message = "created", created_dt = new DateTime(2024, 5, 6, 7, 8, 9) });
                db.SaveChanges();
            }
            using (var db = new DbEntities())
            {
                var log = db.t_trx_log.Single(x => x.id == id);
                // Comparing the full DateTime checks that the value, down to the seconds, survives
                // the round trip.
                Assert.Equal(new DateTime(2024, 5, 6, 7, 8, 9), log.created_dt);
                log.message = "updated";
                db.SaveChanges();
            }
            using (var db = new DbEntities())
            {
                var log = db.t_trx_log.Find(id);
                Assert.Equal("updated", log.message);
                db.t_trx_log.Remove(log);
                db.SaveChanges();
            }
            using (var db = new DbEntities())
                Assert.False(db.t_trx_log.Any(x => x.id == id));
        }

        [Fact]
        public void InsertTakesTheKeyTheDatabaseGenerates()
        {
            var user = new t_mst_user_login { Id = Guid.NewGuid(), UserName = "claims@example.org", is_active = true };
            var first = new t_mst_maping_user_claim { UserId = user.Id, ClaimType = "Org", ClaimValue = "-" };
            var second = new t_mst_maping_user_claim { UserId = user.Id, ClaimType = "SA", ClaimValue = "false" };
            using (var db = new DbEntities())
            {
                db.t_mst_user_login.Add(user);
                db.t_mst_maping_user_claim.Add(first);
                db.t_mst_maping_user_claim.Add(second);
                db.SaveChanges();
            }

            Assert.True(first.Id > 0);
            // Both claims are added in this order and saved in one SaveChanges, so consecutive
            // identity values are expected, e.g. 41 for the first and 42 for the second.
            Assert.Equal(first.Id + 1, second.Id);
            using (var db = new DbEntities())
                Assert.Equal(2, db.t_mst_user_login.Find(user.Id).t_mst_maping_user_claim.Count);
        }
    }
}
