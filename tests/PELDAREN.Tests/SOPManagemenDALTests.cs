/*
 * Checks SOPManagemenDAL.GetAllData against a small seeded hierarchy. Category rows link to
 * licence-type rows, and those link to SOP-type rows. Each of these points at a lookup row whose
 * value is "name " plus its id. Fresh GUID keys keep these rows apart from others in the shared
 * database, which is why the unfiltered list is checked with Contains and DoesNotContain rather
 * than exact equality.
 */
using System;
using System.Linq;
using PELDAREN.DAL;
using PELDAREN.Models;
using Xunit;

namespace PELDAREN.Tests
{
    public class SOPManagemenDALTests
    {
        /// <summary>
        /// Fresh GUID text for each key, so rows left by earlier runs do not collide with this
        /// run's rows.
        /// </summary>
        static string NewId() { return Guid.NewGuid().ToString(); }

        [Fact]
        public void SopListNarrowsByCategoryAndLicenceTypeAndSkipsInactiveSopTypes()
        {
            // Lookup ids for two categories, two licence types, three active SOP types and one SOP
            // type (off) that is linked only inactively.
            string cat1 = NewId(), cat2 = NewId(), lt1 = NewId(), lt2 = NewId(), sop1 = NewId(), sop2 = NewId(), sop3 = NewId(), off = NewId();
            // Ids of the linking rows. Each hlc row ties a category, and each hlt row ties a
            // licence type to one of those category rows.
            string hlc1 = NewId(), hlc2 = NewId(), hlt1 = NewId(), hlt2 = NewId(), hlt3 = NewId();
            using (var db = new DbEntities())
            {
                foreach (var id in new[] { cat1, cat2, lt1, lt2, sop1, sop2, sop3, off })
                    db.t_mst_lookup.Add(new t_mst_lookup { id_lookup = id, lookup_value = "name " + id, is_active = true });
                db.t_mst_hl_license_category.Add(new t_mst_hl_license_category { id_hl_lic_category = hlc1, id_license_category = cat1, is_active = true });
                db.t_mst_hl_license_category.Add(new t_mst_hl_license_category { id_hl_lic_category = hlc2, id_license_category = cat2, is_active = true });
                db.t_mst_hl_license_type.Add(new t_mst_hl_license_type { id_hl_lic_type = hlt1, id_hl_lic_category = hlc1, id_license_type = lt1, is_active = true });
                db.t_mst_hl_license_type.Add(new t_mst_hl_license_type { id_hl_lic_type = hlt2, id_hl_lic_category = hlc1, id_license_type = lt2, is_active = true });
                // lt1 sits under both categories, so only the category filter keeps sop3 out of
                // the cat1 results.
                db.t_mst_hl_license_type.Add(new t_mst_hl_license_type { id_hl_lic_type = hlt3, id_hl_lic_category = hlc2, id_license_type = lt1, is_active = true });
                db.t_mst_hl_sop_type.Add(new t_mst_hl_sop_type { id_hl_sop_type = NewId(), id_hl_lic_type = hlt1, id_sop_type = sop1, is_active = true });
                db.t_mst_hl_sop_type.Add(new t_mst_hl_sop_type { id_hl_sop_type = NewId(), id_hl_lic_type = hlt2, id_sop_type = sop2, is_active = true });
                db.t_mst_hl_sop_type.Add(new t_mst_hl_sop_type { id_hl_sop_type = NewId(), id_hl_lic_type = hlt3, id_sop_type = sop3, is_active = true });
                // Inactive link from hlt1 to off. Its licence type and category are active, yet it
                // must not be listed.
                db.t_mst_hl_sop_type.Add(new t_mst_hl_sop_type { id_hl_sop_type = NewId(), id_hl_lic_type = hlt1, id_sop_type = off, is_active = false });
                db.SaveChanges();
            }

            // An empty licence type applies only the category filter: cat1 reaches hlt1 and hlt2,
            // giving sop1 and sop2.
            var byCategory = SOPManagemenDAL.GetAllData(cat1, "");
            // With no arguments nothing is narrowed, so the list spans every category in the
            // database.
            var all = SOPManagemenDAL.GetAllData().Select(x => x.id_sop_type).ToList();

            // Both sides are ordered because the row order of the DAL is not what is being
            // checked.
            Assert.Equal(new[] { sop1, sop2 }.OrderBy(x => x), byCategory.Select(x => x.id_sop_type).OrderBy(x => x));
            // license_type_value is the lookup value of the licence type, which is lt2 for sop2.
            Assert.Equal("name " + lt2, byCategory.Single(x => x.id_sop_type == sop2).license_type_value);
            // cat1 with lt1 reaches only hlt1. hlt3 also carries lt1, but it sits under cat2, so
            // sop3 is left out.
            Assert.Equal(new[] { sop1 }, SOPManagemenDAL.GetAllData(cat1, lt1).Select(x => x.id_sop_type).ToArray());
            Assert.Contains(sop3, all);
            Assert.DoesNotContain(off, all);
        }
    }
}
