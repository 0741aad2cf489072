/*
 * Maps two document categories to a licence's SOP type and uploads files for them, plus two
 * uploads of a third category that has no lookup or mapping. It then checks what
 * TrxUploadedDocumentDAL returns: the mapped slots in order, with label, mandatory flag and file
 * data. It also checks the single lookup that finds the unmapped upload, and the plain count of
 * active uploads.
 */
using System;
using System.Linq;
using PELDAREN.DAL;
using PELDAREN.Models;
using Xunit;

namespace PELDAREN.Tests
{
    public class TrxUploadedDocumentDALTests
    {
        static string NewId() { return Guid.NewGuid().ToString(); }

        [Fact]
        public void ALicencesDocumentsFillTheSlotsOfItsSopTypeAndAnAttachedMemoStandsApart()
        {
            string licence = NewId(), sop = NewId(), photo = NewId(), medical = NewId(), memo = NewId();
            using (var db = new DbEntities())
            {
                db.t_trx_license.Add(new t_trx_license { id_trx_license = licence, id_sop_type = sop });
                db.t_mst_lookup.Add(new t_mst_lookup { id_lookup = photo, lookup_group = "doc category", lookup_value = "Photo" });
                db.t_mst_lookup.Add(new t_mst_lookup { id_lookup = medical, lookup_group = "doc category", lookup_value = "Medical" });
                // Photo is mandatory with order 2; Medical has order 1 and is not flagged
                // mandatory.
                db.t_mst_mapping_sop_document.Add(new t_mst_mapping_sop_document { id_mapping_sop_document = NewId(), id_sop_type = sop, id_doc_category = photo, doc_order = 2, is_mandatory = true, is_active = true });
                db.t_mst_mapping_sop_document.Add(new t_mst_mapping_sop_document { id_mapping_sop_document = NewId(), id_sop_type = sop, id_doc_category = medical, doc_order = 1, is_active = true });
                // The id is the category plus the day, so every upload is distinct and the test
                // can predict the memo's id.
                Action<string, bool, int> upload = (category, active, day) => db.t_trx_uploaded_document.Add(new t_trx_uploaded_document
                {
                    id_trx_uploaded_doc = category + day, id_trx_license = licence, id_doc_category = category,
                    doc_file_name = category + ".pdf", doc_file_data = new byte[] { 1, 2 }, is_active = active, created_date = new DateTime(2024, 3, day)
                });
                upload(photo, true, 1);
                upload(medical, true, 2);
                upload(memo, true, 3);
                // The second memo upload is inactive, so only the day-3 memo counts.
                upload(memo, false, 4);
                db.SaveChanges();
            }

            var slots = TrxUploadedDocumentDAL.GetListTrxUploadedDocumentByLicenseIdWithJoin(licence);
            // Slots follow doc_order: Medical (1) comes before Photo (2).
            Assert.Equal(new[] { "Medical", "Photo" }, slots.Select(a => a.label_name));
            // The second slot is Photo, the mandatory one.
            Assert.True(slots[1].is_mandatory);
            // The uploaded bytes are carried into the slot.
            Assert.Equal(new byte[] { 1, 2 }, slots[0].doc_file_data);
            // The memo category has no mapping for this SOP type, and this lookup returns the
            // active memo upload (day 3), not the inactive day-4 one.
            Assert.Equal(memo + 3, TrxUploadedDocumentDAL.GetTrxUploadedDocumentByLicenseIdWithJoin(licence).id_trx_uploaded_doc);
            // Of the four uploads, three are active; the inactive memo is not counted.
            Assert.Equal(3, TrxUploadedDocumentDAL.GetListTrxUploadedDocumentByLicenseId(licence).Count);
            // A licence with no uploads gives null.
            Assert.Null(TrxUploadedDocumentDAL.GetTrxUploadedDocumentByLicenseIdWithJoin(NewId()));
        }
    }
}
