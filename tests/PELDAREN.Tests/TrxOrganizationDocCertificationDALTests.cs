/*
 * Maps three certificate categories to one SOP type: two in group JOBAID01 and one in group
 * UPDOC0402. It stores certificates on an organisation for the first and third categories. It then
 * checks four TrxOrganizationDocCertificationDAL queries: the expected categories of a group, the
 * stored certificates of a group, and the two variants that take several groups.
 */
using System;
using System.Linq;
using PELDAREN.DAL;
using PELDAREN.Models;
using Xunit;

namespace PELDAREN.Tests
{
    public class TrxOrganizationDocCertificationDALTests
    {
        static string NewId() { return Guid.NewGuid().ToString(); }

        [Fact]
        public void ExpectedCertificatesComeFromTheGroupsAndStoredOnesOnlyFromTheirGroup()
        {
            string org = NewId(), sop = NewId(), k1 = NewId(), k2 = NewId(), k3 = NewId(), stored = NewId();
            using (var db = new DbEntities())
            {
                int order = 0;
                // Each pair holds a category id and its group. The counter gives lookup values
                // "certificate 0" to "certificate 2" and, after the increment, doc_order values 1
                // to 3.
                foreach (var pair in new[] { new[] { k1, "JOBAID01" }, new[] { k2, "JOBAID01" }, new[] { k3, "UPDOC0402" } })
                {
                    db.t_mst_lookup.Add(new t_mst_lookup { id_lookup = pair[0], lookup_value = "certificate " + order, is_active = true });
                    db.t_mst_mapping_sop_document.Add(new t_mst_mapping_sop_document { id_mapping_sop_document = NewId(), id_sop_type = sop, id_doc_category = pair[0], custom_filter = pair[1], doc_order = ++order, is_active = true });
                }
                db.t_trx_organization.Add(new t_trx_organization { id_trx_org = org, id_sop_type = sop });
                // Only k1 of group JOBAID01 gets a stored certificate; k2 stays without one.
                db.t_trx_organization_doc_certification.Add(new t_trx_organization_doc_certification { id_trx_org_doc_certification = stored, id_trx_org = org, id_doc_category = k1, id_phase = "PH01", doc_file_name = "a.pdf", is_active = true });
                db.t_trx_organization_doc_certification.Add(new t_trx_organization_doc_certification { id_trx_org_doc_certification = NewId(), id_trx_org = org, id_doc_category = k3, id_phase = "PH04", is_active = true });
                db.SaveChanges();
            }

            // The expected list still includes k2, which has nothing stored, in doc_order 1 then
            // 2.
            Assert.Equal(new[] { k1, k2 }, TrxOrganizationDocCertificationDAL.GetListTrxOrganizationDocCertificationByLookupId(sop, "JOBAID01").Select(x => x.id_lookup).ToArray());
            // Only k1's row comes back; the k3 row belongs to group UPDOC0402.
            Assert.Equal(new[] { stored }, TrxOrganizationDocCertificationDAL.GetListTrxOrganizationDocCertificationByOrgIdWithJoin(org, "JOBAID01").Select(x => x.id_trx_org_doc_certification).ToArray());
            // Asking for both groups gives all three mapped categories.
            Assert.Equal(3, TrxOrganizationDocCertificationDAL.GetListTrxOrganizationDocCertificationByLookupIdDynamic(org, sop, new[] { "JOBAID01", "UPDOC0402" }).Count);
            // Across both groups there are two stored certificates, k1 and k3.
            Assert.Equal(2, TrxOrganizationDocCertificationDAL.GetListTrxOrganizationDocCertificationByOrgIdWithJoinDynamic(org, new[] { "JOBAID01", "UPDOC0402" }).Count);
        }
    }
}
