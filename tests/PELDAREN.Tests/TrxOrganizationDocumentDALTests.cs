/*
 * Maps three document categories to one SOP type across groups UPDOC01 and UPDOC02. It stores
 * documents for an organisation in phases PH01 and PH02 and adds two remarks to one document. It
 * then checks what TrxOrganizationDocumentDAL returns for one phase and group: rows in mapping
 * order, each labelled from the category lookup and carrying its newest remark. It also checks the
 * mapping-only list of a group and the phase-only document count.
 */
using System;
using System.Linq;
using PELDAREN.DAL;
using PELDAREN.Models;
using Xunit;

namespace PELDAREN.Tests
{
    public class TrxOrganizationDocumentDALTests
    {
        static string NewId() { return Guid.NewGuid().ToString(); }

        /// <summary>
        /// Builds an active, mandatory mapping row. The group goes in custom_filter and the
        /// position in doc_order.
        /// </summary>
        static t_mst_mapping_sop_document Map(string sop, string category, string group, int order)
        {
            return new t_mst_mapping_sop_document { id_mapping_sop_document = NewId(), id_sop_type = sop, id_doc_category = category, custom_filter = group, doc_order = order, is_mandatory = true, is_active = true };
        }

        /// <summary>
        /// Builds an active document row for one organisation, category and phase.
        /// </summary>
        static t_trx_organization_doc Doc(string id, string org, string category, string phase)
        {
            return new t_trx_organization_doc { id_trx_org_doc = id, id_trx_org = org, id_doc_category = category, id_phase = phase, is_active = true };
        }

        [Fact]
        public void PhaseDocumentsOfOneGroupComeInMappingOrderWithTheirLatestRemark()
        {
            string org = NewId(), sop = NewId(), c1 = NewId(), c2 = NewId(), c3 = NewId(), d1 = NewId(), d2 = NewId();
            using (var db = new DbEntities())
            {
                db.t_mst_lookup.Add(new t_mst_lookup { id_lookup = c1, lookup_value = "Company profile", is_active = true });
                db.t_mst_lookup.Add(new t_mst_lookup { id_lookup = c2, lookup_value = "Letter of intent", is_active = true });
                db.t_mst_lookup.Add(new t_mst_lookup { id_lookup = c3, lookup_value = "Manual", is_active = true });
                // In UPDOC01, c1 has order 2 and c2 has order 1. So c2 must come first even though
                // it is added second.
                db.t_mst_mapping_sop_document.Add(Map(sop, c1, "UPDOC01", 2));
                db.t_mst_mapping_sop_document.Add(Map(sop, c2, "UPDOC01", 1));
                // c3 belongs to UPDOC02, so the UPDOC01 queries leave it out.
                db.t_mst_mapping_sop_document.Add(Map(sop, c3, "UPDOC02", 1));
                db.t_trx_organization.Add(new t_trx_organization { id_trx_org = org, id_sop_type = sop, id_phase = "PH01" });
                db.t_trx_organization_doc.Add(Doc(d1, org, c1, "PH01"));
                db.t_trx_organization_doc.Add(Doc(d2, org, c2, "PH01"));
                db.t_trx_organization_doc.Add(Doc(NewId(), org, c3, "PH01"));
                // This c1 document is in phase PH02, so the PH01 queries leave it out.
                db.t_trx_organization_doc.Add(Doc(NewId(), org, c1, "PH02"));
                db.t_trx_organization_doc_remark.Add(new t_trx_organization_doc_remark { id_trx_org_doc_remaks = NewId(), id_trx_org_doc = d1, doc_remark = "blurred", created_date = new DateTime(2024, 1, 1) });
                // d1 now has two remarks; the February one is the newest.
                db.t_trx_organization_doc_remark.Add(new t_trx_organization_doc_remark { id_trx_org_doc_remaks = NewId(), id_trx_org_doc = d1, doc_remark = "readable now", created_date = new DateTime(2024, 2, 1) });
                db.SaveChanges();
            }

            var docs = TrxOrganizationDocumentDAL.GetListTrxOrganizationDocumentByOrgIdWithJoin(org, "PH01", "UPDOC01");

            // d2 then d1 follows doc_order 1 then 2, not the insert order.
            Assert.Equal(new[] { d2, d1 }, docs.Select(x => x.id_trx_org_doc).ToArray());
            // label_name comes from the lookup_value of the document's category.
            Assert.Equal("Letter of intent", docs[0].label_name);
            // Of d1's two remarks, the one with the later created_date is returned.
            Assert.Equal("readable now", docs[1].doc_remark_log);
            // This list comes from the mapping rows alone, in doc_order: c2, then c1.
            Assert.Equal(new[] { c2, c1 }, TrxOrganizationDocumentDAL.GetListTrxOrganizationDocumentByLookupId(sop, "UPDOC01").Select(x => x.id_doc_category).ToArray());
            // With no group filter, PH01 holds three documents (c1, c2 and c3); the PH02 one is
            // excluded.
            Assert.Equal(3, TrxOrganizationDocumentDAL.GetListTrxOrganizationDocumentByOrgId(org, "PH01").Count);
        }
    }
}
