/*
 * Checks reads of master licences for an applicant and licence type, and the lookup of an
 * applicant's written exam application. The first test seeds four master licences on consecutive
 * days, with a repeated number and one inactive row. It then checks the last-issued pick, the full
 * list, a list with one row per licence number, and the last exam found by number. The second test
 * reaches the WTI application through the mapping from licence type to SOP type.
 */
using System;
using System.Linq;
using PELDAREN.DAL;
using PELDAREN.Models;
using Xunit;

namespace PELDAREN.Tests
{
    public class TrxLicenseDALTests
    {
        static string NewId() { return Guid.NewGuid().ToString(); }

        [Fact]
        public void TheLastIssuedLicenceIsTheNewestActiveOneOfTheTypeAndTheListHoldsEachNumberOnce()
        {
            // B-1 was issued under another SOP type of the licence type (an earlier exam).
            string applicant = NewId(), type = NewId(), sop = NewId();
            using (var db = new DbEntities())
            {
                // add seeds a master licence for this applicant and type, on the given day of the
                // same month.
                Action<string, string, bool, int, string> add = (id, no, active, day, s) => db.t_mst_license.Add(new t_mst_license
                {
                    id_mst_license = id, id_applicant = applicant, id_license_type = type, id_sop_type = s,
                    license_no = no, is_active = active, created_date = new DateTime(2024, 2, day)
                });
                add(applicant + "1", "A-1", true, 1, sop);
                add(applicant + "2", "B-1", true, 2, NewId());
                add(applicant + "3", "A-1", true, 3, sop);
                // The latest row, but inactive, so it is not picked as the last issued.
                add(applicant + "4", "C-1", false, 4, sop);
                db.SaveChanges();
            }

            // The newest active row with the SOP type is the third one, and its id comes back as
            // id_trx_license.
            var last = TrxLicenseDAL.GetTheLastMstLicenseToTrxByIdSopTypeAndIdApplicant(sop, type, applicant);
            Assert.Equal(applicant + "3", last.id_trx_license);
            // The full list holds three of the four seeded rows.
            Assert.Equal(3, TrxLicenseDAL.GetListMstLicenseToTrxByIdSopTypeAndIdApplicant(sop, type, applicant).Count);
            // One row per licence number, newest first. A-1 appears through its later row, and B-1
            // follows even though its SOP type differs.
            Assert.Equal(new[] { applicant + "3", applicant + "2" },
                TrxLicenseDAL.GetTheLastMstLicenseToTrxByIdSopTypeAndIdApplicantList(sop, type, applicant).Select(a => a.id_mst_license));
            // An applicant with no licences gives null, not an empty list.
            Assert.Null(TrxLicenseDAL.GetTheLastMstLicenseToTrxByIdSopTypeAndIdApplicantList(sop, type, NewId()));
            // Finds by licence number, and .Result blocks on the async call.
            Assert.Equal("B-1", TrxLicenseDAL.GetLastExamByIdApplicantAndLicenseTypeAsync(applicant, type, "B-1").Result.TrxLicenseViewModel.license_no);
        }

        [Fact]
        public void TheWrittenExamLicenceIsTheApplicantsOneOfAWtiSopTypeMappedToTheLicenceType()
        {
            string applicant = NewId(), cpl = NewId(), wtiSop = NewId(), main = NewId(), wti = NewId();
            using (var db = new DbEntities())
            {
                db.t_mst_mapping_licensetype_wti.Add(new t_mst_mapping_licensetype_wti { id_mapping_licensetype_wti = NewId(), id_license_type = cpl, id_sop_type = wtiSop, is_active = true });
                // main carries the licence type that the mapping starts from.
                db.t_trx_license_technical.Add(new t_trx_license_technical { id_trx_license = main, id_applicant = applicant, id_license_type = cpl, license_no = "CPL-5" });
                db.t_trx_license_technical.Add(new t_trx_license_technical { id_trx_license = wti, id_applicant = applicant, id_sop_type = wtiSop });
                // Another applicant's row with the same WTI SOP type, which must be ignored.
                db.t_trx_license_technical.Add(new t_trx_license_technical { id_trx_license = NewId(), id_applicant = NewId(), id_sop_type = wtiSop });
                db.SaveChanges();
            }

            // main's licence type maps to wtiSop, and the applicant's row with that SOP type is
            // wti.
            Assert.Equal(wti, TrxLicenseDAL.GetWTILicenseTechnicalByLicenseID(main).id_trx_license);
            // wti has no licence type, so no mapping matches and the result is null.
            Assert.Null(TrxLicenseDAL.GetWTILicenseTechnicalByLicenseID(wti));
        }
    }
}
