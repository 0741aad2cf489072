/*
 * Tests MstApplicantDAL's list and paged queries over applicants seeded under a fresh organisation
 * id. Each test adds rows with is_active true, null and false, plus one in another organisation,
 * so the results show which rows count.
 */
using System;
using System.Linq;
using PELDAREN.DAL;
using PELDAREN.Models;
using Xunit;

namespace PELDAREN.Tests
{
    public class MstApplicantDALTests
    {
        /// <summary>
        /// Builds an applicant with a new id; the fixed birth date of 5 March 1990 is what the date
        /// text check relies on.
        /// </summary>
        static t_mst_applicant Applicant(string org, string name, bool? active)
        {
            return new t_mst_applicant { id_applicant = Guid.NewGuid().ToString(), id_org = org, fullname = name, is_active = active, birth_date = new DateTime(1990, 3, 5) };
        }

        [Fact]
        public void ApplicantListKeepsTheOrganisationsActiveApplicantsWhoseNameMatches()
        {
            string org = Guid.NewGuid().ToString();
            using (var db = new DbEntities())
            {
                db.t_mst_applicant.Add(Applicant(org, "Budi Santoso", true));
                // is_active is null here, yet this applicant is expected in the results, so only
                // false excludes a row.
                db.t_mst_applicant.Add(Applicant(org, "Andi Budiman", null));
                db.t_mst_applicant.Add(Applicant(org, "Citra Lestari", true));
                db.t_mst_applicant.Add(Applicant(org, "Budi Retired", false));
                db.t_mst_applicant.Add(Applicant(Guid.NewGuid().ToString(), "Budi Elsewhere", true));
                db.SaveChanges();
            }

            var found = MstApplicantDAL.GetAllApplicant("Budi", org);

            // "Budi" also matches inside "Andi Budiman"; the expected order is alphabetical by
            // full name, and "Budi Retired" (inactive) and "Budi Elsewhere" (other organisation)
            // are left out.
            Assert.Equal(new[] { "Andi Budiman", "Budi Santoso" }, found.Select(x => x.full_name).ToArray());
            // The date text has the form dd-MMM-yyyy: 5 March 1990 gives "05-Mar-1990".
            Assert.Equal("05-Mar-1990", found[0].date_of_birth_text);
            // With a null name every non-false row of the organisation comes back: Budi Santoso,
            // Andi Budiman and Citra Lestari.
            Assert.Equal(3, MstApplicantDAL.GetAllApplicant(null, org).Count);
        }

        [Fact]
        public void ApplicantPagesCountTheActiveApplicantsTheyList()
        {
            string org = Guid.NewGuid().ToString();
            using (var db = new DbEntities())
            {
                db.t_mst_applicant.Add(Applicant(org, "Budi Santoso", true));
                db.t_mst_applicant.Add(Applicant(org, "Andi Budiman", null));
                db.t_mst_applicant.Add(Applicant(org, "Budi Retired", false));
                db.SaveChanges();
            }

            int total;
            // The out total counts the same two rows the page lists; the row with is_active false
            // is left out of both.
            Assert.Equal(2, MstApplicantDAL.GetAllData(org, out total, 10, 1).Count);
            Assert.Equal(2, total);
        }
    }
}
