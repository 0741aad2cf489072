/*
 * Checks that the technical note read returns an unsaved note holding only the licence id when
 * none exists, and the stored note once one has been added.
 */
using System;
using PELDAREN.DAL;
using PELDAREN.Models;
using Xunit;

namespace PELDAREN.Tests
{
    public class TrxLicTechnicalNoteDALTests
    {
        [Fact]
        public void AnApplicationWithoutANoteGetsAnEmptyOneForIt()
        {
            string lic = Guid.NewGuid().ToString(), note = Guid.NewGuid().ToString();

            // Read before any note exists for this licence.
            var empty = TrxLicTechnicalNoteDAL.GetTrxLicTechnicalNoteByLicenseId(lic);
            using (var db = new DbEntities())
            {
                db.t_trx_lic_technical_note.Add(new t_trx_lic_technical_note { id_trx_technical_note = note, id_trx_license = lic, technical_notes = "ok", is_active = true });
                db.SaveChanges();
            }

            // The empty note has no key, but it already names the licence it belongs to.
            Assert.Null(empty.id_trx_technical_note);
            Assert.Equal(lic, empty.id_trx_license);
            Assert.Equal(note, TrxLicTechnicalNoteDAL.GetTrxLicTechnicalNoteByLicenseId(lic).id_trx_technical_note);
        }
    }
}
