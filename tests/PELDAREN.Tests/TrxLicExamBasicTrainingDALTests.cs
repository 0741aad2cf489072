/*
 * Checks that an applicant's trainings of one type are taken from the applicant's newest
 * application in the given licence category. Training builds an active row for a licence, a
 * training type and a school. The seeded rows spread over two categories, two applications in one
 * category and two training types, so just one row passes all three filters.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using PELDAREN.DAL;
using PELDAREN.Helpers;
using PELDAREN.Models;
using Xunit;

namespace PELDAREN.Tests
{
    public class TrxLicExamBasicTrainingDALTests
    {
        static string NewId() { return Guid.NewGuid().ToString(); }

        /// <summary>
        /// Active training row with a fresh key for the given licence, type and school.
        /// </summary>
        static t_trx_lic_exam_basic_training Training(string lic, string type, string school)
        {
            return new t_trx_lic_exam_basic_training { id_trx_exam_basic_training = NewId(), id_trx_license = lic, id_type_basic_training = type, name_of_school = school, is_active = true };
        }

        [Fact]
        public async Task TrainingsOfOneTypeComeFromTheApplicantsLatestApplicationOfTheCategory()
        {
            string applicant = NewId(), first = NewId(), second = NewId(), other = NewId();
            using (var db = new DbEntities())
            {
                db.t_trx_license.Add(new t_trx_license { id_trx_license = first, id_applicant = applicant, id_license_category = "CAT-AMEL", created_date = new DateTime(2021, 1, 1) });
                db.t_trx_license.Add(new t_trx_license { id_trx_license = second, id_applicant = applicant, id_license_category = "CAT-AMEL", created_date = new DateTime(2023, 1, 1) });
                // other is the newest application but belongs to another category, so it must not
                // be chosen.
                db.t_trx_license.Add(new t_trx_license { id_trx_license = other, id_applicant = applicant, id_license_category = "CAT-PILOT", created_date = new DateTime(2024, 1, 1) });
                // Old School belongs to the older application of the category, so it is dropped.
                db.t_trx_lic_exam_basic_training.Add(Training(first, ExamTrainingType.BasicKnowladge, "Old School"));
                db.t_trx_lic_exam_basic_training.Add(Training(second, ExamTrainingType.BasicKnowladge, "New School"));
                // A Recurrent row on the chosen application, which the type filter drops.
                db.t_trx_lic_exam_basic_training.Add(Training(second, ExamTrainingType.Recurrent, "Recurrent School"));
                db.t_trx_lic_exam_basic_training.Add(Training(other, ExamTrainingType.BasicKnowladge, "Pilot School"));
                db.SaveChanges();
            }

            var list = await TrxLicExamBasicTrainingDAL.GetDataByIdApplicantAndLicenseCategoryAsync(applicant, "CAT-AMEL", ExamTrainingType.BasicKnowladge);

            // Single also proves that no other row survives the filters.
            Assert.Equal("New School", list.Single().name_of_school);
        }
    }
}
