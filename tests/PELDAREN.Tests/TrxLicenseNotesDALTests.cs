/*
 * Sets up one licence with a registration number, two workflow steps and three notes. It then
 * checks that TrxLicenseNotesDAL lists a registration's active notes in date order, each with the
 * action and activity of the step its wf_sn names. It also checks that the lookup by licence and
 * step serial finds the one note on that step.
 */
using System;
using System.Linq;
using PELDAREN.DAL;
using PELDAREN.Models;
using Xunit;

namespace PELDAREN.Tests
{
    public class TrxLicenseNotesDALTests
    {
        [Fact]
        public void TrackingListsTheActiveNotesOfARegistrationWithTheActionOfTheirStep()
        {
            // The step serials end with the licence GUID, so each run's steps stay apart from
            // earlier runs.
            string licence = Guid.NewGuid().ToString(), regNo = "REG-" + licence, verify = "SN1" + licence, evaluate = "SN2" + licence;
            using (var db = new DbEntities())
            {
                db.t_trx_license.Add(new t_trx_license { id_trx_license = licence, reg_no = regNo });
                db.t_trx_wf.Add(new t_trx_wf { sn = verify, id_tx = licence, activity_name = "Verify", action_name = "Y", created_dt = new DateTime(2024, 4, 1) });
                db.t_trx_wf.Add(new t_trx_wf { sn = evaluate, id_tx = licence, activity_name = "Evaluate", action_name = "R", created_dt = new DateTime(2024, 4, 2) });
                Action<string, string, bool, int> note = (sn, text, active, day) => db.t_trx_license_notes.Add(new t_trx_license_notes
                {
                    id_trx_lic_notes = Guid.NewGuid().ToString(), id_trx_license = licence, wf_sn = sn, notes = text, is_active = active, created_date = new DateTime(2024, 4, day)
                });
                note(evaluate, "fix the photo", true, 2);
                note(verify, "complete", true, 1);
                // This note is inactive and has the latest date; it must not appear, which leaves
                // two notes.
                note(verify, "draft", false, 3);
                db.SaveChanges();
            }

            var list = TrxLicenseNotesDAL.GetListTrxLicenseNotesByRegNo(regNo);

            // The notes were added evaluate first, but they come back day 1 then day 2, so the
            // order follows the dates, not the insert order.
            Assert.Equal(new[] { "complete", "fix the photo" }, list.Select(a => a.notes));
            // log_type is the action_name of each note's step: Y for the verify step, R for the
            // evaluate step.
            Assert.Equal(new[] { "Y", "R" }, list.Select(a => a.log_type));
            Assert.Equal("Evaluate", list[1].activity_name);
            // The call is awaited through Result, and exactly one active note sits on the evaluate
            // step.
            Assert.Single(TrxLicenseNotesDAL.GetTrxLicenseNotesById(licence, evaluate).Result);
        }
    }
}
