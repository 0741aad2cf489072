/*
 * Stores one history letter and one current letter for an organisation. It checks that
 * GetTrxOrganizationAppLetterByOrgId returns the current one, and that an unknown organisation
 * gets an empty letter object instead of null.
 */
using System;
using PELDAREN.DAL;
using PELDAREN.Models;
using Xunit;

namespace PELDAREN.Tests
{
    public class TrxOrganizationAppLetterDALTests
    {
        [Fact]
        public void CurrentLetterSkipsHistoryAndAnOrganisationWithoutOneGetsAnEmptyLetter()
        {
            string org = Guid.NewGuid().ToString();
            using (var db = new DbEntities())
            {
                // The history row has the later date (March against January), so picking "New Air"
                // shows the choice rests on is_history, not on the newest date.
                db.t_trx_organization_app_letter.Add(new t_trx_organization_app_letter { id_trx_org_app_letter = Guid.NewGuid().ToString(), id_trx_org = org, official_name = "Old Air", is_history = true, is_active = true, created_date = new DateTime(2024, 3, 1) });
                db.t_trx_organization_app_letter.Add(new t_trx_organization_app_letter { id_trx_org_app_letter = Guid.NewGuid().ToString(), id_trx_org = org, official_name = "New Air", is_history = false, is_active = true, created_date = new DateTime(2024, 1, 1) });
                db.SaveChanges();
            }

            Assert.Equal("New Air", TrxOrganizationAppLetterDAL.GetTrxOrganizationAppLetterByOrgId(org).official_name);
            var none = TrxOrganizationAppLetterDAL.GetTrxOrganizationAppLetterByOrgId(Guid.NewGuid().ToString());
            // An empty letter object comes back with a null id, so callers can read its fields
            // without a null check.
            Assert.Null(none.id_trx_org_app_letter);
        }
    }
}
