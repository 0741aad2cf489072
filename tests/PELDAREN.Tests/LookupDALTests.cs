/*
 * Seeds t_mst_lookup rows and the licence hierarchy tables directly, then checks the queries of
 * MstAircraftCertDAL and MstLookupDAL against them. Each fixture mixes matching rows with rows
 * that differ in one respect only: an inactive flag, another lookup group, another applicant or an
 * inactive link. Each assertion therefore shows which filter a query applies. The first test uses
 * fixed ids, and the others use fresh GUIDs for every key.
 */
using System;
using System.Linq;
using PELDAREN.DAL;
using PELDAREN.Models;
using Xunit;

namespace PELDAREN.Tests
{
    public class LookupDALTests
    {
        static string NewId() { return Guid.NewGuid().ToString(); }

        /// <summary>
        /// Builds a lookup row with no abbreviation. Rows that need lookup_abbr are created inline
        /// instead.
        /// </summary>
        static t_mst_lookup Lookup(string id, string group, string value, bool active)
        {
            return new t_mst_lookup { id_lookup = id, lookup_group = group, lookup_value = value, is_active = active };
        }

        [Fact]
        public void AircraftCertificatesAreTheActiveOnesOfTheirGroupInIdOrder()
        {
            using (var db = new DbEntities())
            {
                // ACERT2 is added before ACERT1, so the order asserted below has to come from
                // sorting on id_lookup rather than from insert order.
                db.t_mst_lookup.Add(Lookup("ACERT2", "Aircraft Certificate", "Airworthiness", true));
                db.t_mst_lookup.Add(Lookup("ACERT1", "Aircraft Certificate", "Registration", true));
                // ACERT3 is inactive and ACERT0 belongs to another group, so neither may appear in
                // the list.
                db.t_mst_lookup.Add(Lookup("ACERT3", "Aircraft Certificate", "Noise", false));
                db.t_mst_lookup.Add(Lookup("ACERT0", "Aircraft Category", "Aeroplane", true));
                db.SaveChanges();
            }

            var list = MstAircraftCertDAL.GetListAircraftCert();

            Assert.Equal(new[] { "ACERT1", "ACERT2" }, list.Select(x => x.id_lookup).ToArray());
            Assert.Equal("Registration", list[0].lookup_value);
        }

        [Fact]
        public void LicenceHistoryJoinsLicencesToTheirActiveLicenceType()
        {
            string applicant = NewId(), type = NewId(), retired = NewId();
            using (var db = new DbEntities())
            {
                db.t_mst_lookup.Add(Lookup(type, "License Type", "PPL", true));
                db.t_mst_lookup.Add(Lookup(retired, "License Type", "Old", false));
                db.t_mst_license.Add(new t_mst_license { id_mst_license = NewId(), id_applicant = applicant, id_license_type = type, license_no = "PPL-1" });
                db.t_mst_license.Add(new t_mst_license { id_mst_license = NewId(), id_applicant = applicant, id_license_type = retired, license_no = "OLD-1" });
                // A second applicant's licence of the same type checks that results are limited to
                // the given applicant.
                db.t_mst_license.Add(new t_mst_license { id_mst_license = NewId(), id_applicant = NewId(), id_license_type = type, license_no = "PPL-2" });
                db.SaveChanges();
            }

            // The first query returns the applicant's licence types as lookups. The second returns
            // the licence numbers of one type in lookup_value.
            var types = MstLookupDAL.GetHisLicTypeByIdApplican(applicant);
            var numbers = MstLookupDAL.GetHisLicTypeByIdApplicanLicType(applicant, type);

            Assert.Equal("PPL", types.Single().lookup_value);
            Assert.Equal("PPL-1", numbers.Single().lookup_value);
            // A licence of the retired type exists, but its type lookup is inactive, so the join
            // drops it.
            Assert.Empty(MstLookupDAL.GetHisLicTypeByIdApplicanLicType(applicant, retired));
        }

        [Fact]
        public void LicenceHierarchyLeadsFromCategoryToTypesToSopTypesAndBack()
        {
            string cat = NewId(), type = NewId(), retired = NewId(), initial = NewId(), renewal = NewId(), dropped = NewId();
            string hlc = NewId(), hlt1 = NewId(), hlt2 = NewId();
            using (var db = new DbEntities())
            {
                db.t_mst_lookup.Add(Lookup(cat, "license category", "Pilot", true));
                db.t_mst_lookup.Add(Lookup(type, "license type", "PPL", true));
                db.t_mst_lookup.Add(Lookup(retired, "license type", "Old", false));
                db.t_mst_lookup.Add(new t_mst_lookup { id_lookup = initial, lookup_group = "sop type", lookup_abbr = "I", lookup_value = "PPL initial", is_active = true });
                db.t_mst_lookup.Add(new t_mst_lookup { id_lookup = renewal, lookup_group = "sop type", lookup_abbr = "R", lookup_value = "PPL renewal", is_active = true });
                db.t_mst_lookup.Add(new t_mst_lookup { id_lookup = dropped, lookup_group = "sop type", lookup_abbr = "I", lookup_value = "PPL dropped", is_active = true });
                db.t_mst_hl_license_category.Add(new t_mst_hl_license_category { id_hl_lic_category = hlc, id_license_category = cat, is_active = true });
                // The same licence type stands twice under the category (SOPPosition adds a row per SOP type).
                db.t_mst_hl_license_type.Add(new t_mst_hl_license_type { id_hl_lic_type = hlt1, id_hl_lic_category = hlc, id_license_type = type, is_active = true });
                db.t_mst_hl_license_type.Add(new t_mst_hl_license_type { id_hl_lic_type = hlt2, id_hl_lic_category = hlc, id_license_type = type, is_active = true });
                db.t_mst_hl_license_type.Add(new t_mst_hl_license_type { id_hl_lic_type = NewId(), id_hl_lic_category = hlc, id_license_type = retired, is_active = true });
                db.t_mst_hl_sop_type.Add(new t_mst_hl_sop_type { id_hl_sop_type = NewId(), id_hl_lic_type = hlt1, id_sop_type = initial, is_active = true });
                db.t_mst_hl_sop_type.Add(new t_mst_hl_sop_type { id_hl_sop_type = NewId(), id_hl_lic_type = hlt2, id_sop_type = renewal, is_active = true });
                db.t_mst_hl_sop_type.Add(new t_mst_hl_sop_type { id_hl_sop_type = NewId(), id_hl_lic_type = hlt2, id_sop_type = dropped, is_active = false });
                db.SaveChanges();
            }

            // Two active hierarchy rows for the same type still yield one result. The retired
            // type's row is dropped because its lookup is inactive.
            Assert.Equal(new[] { type }, MstLookupDAL.GetLicenseTypeByLicenseCategory(cat).Select(x => x.id_lookup).ToArray());
            // SOP types are gathered across both hierarchy rows of the type, and the inactive link
            // to dropped is skipped. The expected sequence is sorted by id, so the query must
            // return its rows in that order.
            Assert.Equal(new[] { initial, renewal }.OrderBy(x => x), MstLookupDAL.GetSOPTypeByLicenseType(type).Select(x => x.id_lookup));
            // Both initial and dropped carry abbreviation I, but only initial is reached through
            // an active link, so it is the one returned.
            Assert.Equal(initial, MstLookupDAL.GetLookupByLookupAbbr("I", type).id_lookup);
            // No SOP type is linked to the retired type, so nothing matches and the result is
            // null.
            Assert.Null(MstLookupDAL.GetLookupByLookupAbbr("I", retired));
            // The reverse walk goes from the type up through its hierarchy rows to the category
            // lookup.
            Assert.Equal(cat, MstLookupDAL.GetLicenseCategoryByLicenseType(type).id_lookup);
        }
    }
}
