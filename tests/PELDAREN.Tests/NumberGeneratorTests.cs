/*
 * Exercises the database's number generators through the DAL and the stored procedures: licence,
 * TAC and LOA numbers, yearly registration numbers, invoice numbers, radio-telephone numbers and
 * exam attendance numbers. Each test seeds its own rows under fresh upper-case Guid ids. It then
 * checks each number's format, checks that two calls draw two different numbers and, where the
 * number is stored, checks that asking again returns it.
 */
using System;
using System.Linq;
using PELDAREN.DAL;
using PELDAREN.Models;
using Xunit;

namespace PELDAREN.Tests
{
    // The number generators of functions.sql over the seeded sequences (seed.sql), called as the code calls them.
    public class NumberGeneratorTests
    {
        static string NewId() { return Guid.NewGuid().ToString().ToUpper(); }

        /// <summary>
        /// Adds a draft, active transaction licence at status WFS01 to the caller's context without
        /// saving it; the caller's SaveChanges writes it. Returns the new id.
        /// </summary>
        static string License(DbEntities db, string type, string sop, string applicant = null)
        {
            string id = NewId();
            db.t_trx_license.Add(new t_trx_license { id_trx_license = id, id_license_type = type, id_sop_type = sop, id_applicant = applicant,
                id_wf_status = "WFS01", is_draft = true, is_active = true, created_date = DateTime.Now });
            return id;
        }

        /// <summary>
        /// Both numbers must match the pattern and differ, which shows that each call took a fresh
        /// value from its sequence.
        /// </summary>
        static void TwoDifferent(string first, string second, string pattern)
        {
            Assert.Matches(pattern, first);
            Assert.Matches(pattern, second);
            Assert.NotEqual(first, second);
        }

        [Fact]
        public void LicenceTacAndLoaNumbersFollowTheSequenceOfTheLicenceType()
        {
            string ppl, other, tac, loa, baseLicence = NewId(), history = NewId();
            using (var db = new DbEntities())
            {
                // The two LC02 licences draw from one sequence: their numbers share the PPL-
                // prefix and differ.
                ppl = License(db, "LC02", "WL03");
                other = License(db, "LC02", "WL03");
                tac = License(db, "LC14", "WL23");
                // The TAC licence has a TAC row of type TAC01, and its number is expected with the
                // TAC-PPL- prefix.
                db.t_trx_lic_tac.Add(new t_trx_lic_tac { id_trx_lic_tac = NewId(), id_trx_license = tac, id_license_type = "TAC01", is_active = true });
                loa = License(db, "LC13", "WL24");
                // The history row names this base licence; the LOA number ends with its number,
                // e.g. LOA-nnnnnn/CPL-000123.
                db.t_mst_license.Add(new t_mst_license { id_mst_license = baseLicence, license_no = "CPL-000123", is_active = true });
                db.t_mst_license_his.Add(new t_mst_license_his { id_mst_license_his = history, id_mst_license = baseLicence, is_active = true });
                db.SaveChanges();
            }

            string number = MstLicenseSequenceNumberDAL.GetGenerateLicenseNumber(ppl);
            TwoDifferent(number, MstLicenseSequenceNumberDAL.GetGenerateLicenseNumber(other), "^PPL-[0-9]{6}$");
            // The licence is issued with its number (and a delivery code, and its master licence): asked again, it keeps it.
            Assert.Equal(number, MstLicenseSequenceNumberDAL.GetGenerateLicenseNumber(ppl));
            using (var db = new DbEntities())
            {
                Assert.NotNull(db.t_trx_license.Find(ppl).delivery_code);
                // The master licence created for ppl carries the same number as the transaction
                // licence.
                Assert.Equal(number, db.t_mst_license.Single(a => a.id_trx_license == ppl).license_no);
            }
            Assert.Matches("^TAC-PPL-[0-9]{6}$", MstLicenseSequenceNumberDAL.GetGenerateTACLicenseNumber(tac));
            // Two calls with the same licence and history row give two different numbers, so an
            // LOA number is not kept between calls as a licence number is.
            TwoDifferent(MstLicenseSequenceNumberDAL.GetGenerateLOALicenseNumber(loa, history), MstLicenseSequenceNumberDAL.GetGenerateLOALicenseNumber(loa, history), "^LOA-[0-9]{6}/CPL-000123$");
            // A licence whose type has no sequence gets the DAL's blank.
            Assert.Equal(" ", MstLicenseSequenceNumberDAL.GetGenerateLicenseNumber(NewId()));
        }

        [Fact]
        public void CheckedOutApplicationsKeepTheirYearlyRegistrationNumber()
        {
            string first, second, aircraft = NewId(), organisation = NewId();
            using (var db = new DbEntities())
            {
                // Two personnel licences, one aircraft and one organisation, all drafts, each get
                // a REG- number of the current year.
                first = License(db, "LC02", "WL03");
                second = License(db, "LC02", "WL03");
                db.t_trx_aircraft.Add(new t_trx_aircraft { id_trx_aircraft = aircraft, is_draft = true, is_active = true });
                db.t_trx_organization.Add(new t_trx_organization { id_trx_org = organisation, is_draft = true, is_active = true });
                db.SaveChanges();
            }
            // The patterns take the year from the clock, as the procedures' numbers are expected
            // to.
            string year = DateTime.Now.Year.ToString();

            using (var db = new DbEntities())
            {
                TwoDifferent(db.sp_generate_reg_personil_number(first).FirstOrDefault(), db.sp_generate_reg_personil_number(second).FirstOrDefault(), "^REG-P-" + year + "-[0-9]{5}$");
                // The aircraft and the organisation are each asked twice with the same id, and
                // still draw two different numbers.
                TwoDifferent(db.sp_generate_reg_aircraft_number(aircraft).FirstOrDefault(), db.sp_generate_reg_aircraft_number(aircraft).FirstOrDefault(), "^REG-A-" + year + "-[0-9]{5}$");
                TwoDifferent(db.sp_generate_reg_organization_number(organisation).FirstOrDefault(), db.sp_generate_reg_organization_number(organisation).FirstOrDefault(), "^REG-O-" + year + "-[0-9]{5}$");
            }
            // A new context reads back the registration numbers that the procedures wrote to each
            // row; only the prefix is checked.
            using (var db = new DbEntities())
            {
                Assert.Matches("^REG-P-", db.t_trx_license.Find(first).reg_no);
                Assert.Matches("^REG-A-", db.t_trx_aircraft.Find(aircraft).aircraft_registration_number);
                Assert.Matches("^REG-O-", db.t_trx_organization.Find(organisation).registration_number);
            }
        }

        [Fact]
        public void InvoiceNumbersCarryTheOrganisationOfTheUserWhoChecksOut()
        {
            // The organisation code is "O" plus the first five characters of the organisation id,
            // and the user name is built from the same id, so both are unique per run.
            string org = NewId(), code = "O" + org.Substring(0, 5), userName = org + "@example.org";
            var login = Guid.NewGuid();
            using (var db = new DbEntities())
            {
                db.t_mst_organization.Add(new t_mst_organization { id_org = org, org_code = code, org_name = "Air " + code, is_active = true });
                db.t_mst_user_login.Add(new t_mst_user_login { Id = login, UserName = userName, is_active = true });
                db.t_mst_user.Add(new t_mst_user { id_user = NewId(), id_login = login, id_org = org, is_active = true });
                db.SaveChanges();
            }

            using (var db = new DbEntities())
            {
                // Without a user the number is INV- and six digits; by user name the code of the
                // user's organisation sits in the middle, so an organisation id starting "ABCDE"
                // gives INV-OABCDE- and six digits.
                TwoDifferent(db.sp_generate_new_invoice_number().FirstOrDefault(), db.sp_generate_new_invoice_number().FirstOrDefault(), "^INV-[0-9]{6}$");
                TwoDifferent(db.sp_generate_new_invoice_number_by_username(userName).FirstOrDefault(),
                    db.sp_generate_new_invoice_number_by_username(userName).FirstOrDefault(), "^INV-" + code + "-[0-9]{6}$");
            }
        }

        [Fact]
        public void ApplicantsGetOneRadioNumberAndExamsTheAttendanceNumbersOfTheirDay()
        {
            // Both written exams fall on 6 May 2031, and the count below is expected to start at
            // 001, so that day must hold no other exam rows.
            string alice = NewId(), bob = NewId(), first, second, sop = "WL" + NewId().Substring(0, 6);
            var examDay = new DateTime(2031, 5, 6);
            using (var db = new DbEntities())
            {
                db.t_mst_applicant.Add(new t_mst_applicant { id_applicant = alice, fullname = "Alice", is_active = true });
                db.t_mst_applicant.Add(new t_mst_applicant { id_applicant = bob, fullname = "Bob", is_active = true });
                first = License(db, "LC02", sop, alice);
                second = License(db, "LC02", sop, bob);
                foreach (var id in new[] { first, second })
                    db.t_trx_lic_written_exam.Add(new t_trx_lic_written_exam { id_trx_lic_written_exam = NewId(), id_trx_license = id, date_exam = examDay, is_active = true });
                db.SaveChanges();
            }

            using (var db = new DbEntities())
            {
                // A radio number is seven digits, and each applicant gets a different one.
                string aliceRadio = db.sp_generate_new_radio_number(alice, "0000000").FirstOrDefault();
                TwoDifferent(aliceRadio, db.sp_generate_new_radio_number(bob, "0000000").FirstOrDefault(), "^[0-9]{7}$");
                // The approval steps call it again for the same applicant: the number stays.
                Assert.Equal(aliceRadio, db.sp_generate_new_radio_number(alice, "0000000").FirstOrDefault());
                // The number is stored on the applicant row, and that is why the repeated call
                // returns it.
                Assert.Equal(aliceRadio, db.t_mst_applicant.Find(alice).radio_telephone_number);

                // The attendance number is the exam date as yyyyMMdd, a dash and a three-digit
                // counter; before any number is issued for the day, the next one is 001.
                Assert.Equal("20310506-001", db.sp_count_data_exam_and__attendant_number(first, examDay).FirstOrDefault());
                // The two exams take 001 and 002 in either order; after them the count gives 003.
                TwoDifferent(db.sp_generate_new_Attendant_Number(first, "000").FirstOrDefault(), db.sp_generate_new_Attendant_Number(second, "000").FirstOrDefault(), "^20310506-00[12]$");
                Assert.Equal("20310506-003", db.sp_count_data_exam_and__attendant_number(first, examDay).FirstOrDefault());
            }
        }
    }
}
