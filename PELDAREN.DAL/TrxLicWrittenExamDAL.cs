/*
 * Reads the written exam record of a licence application: medical validity, flight hours, any
 * licence already held, and the exam score and result. One query in its own DbEntities context
 * returns the active row with the newest created_date, or null when there is none.
 */
using PELDAREN.Models;
using PELDAREN.ViewModels;
using System.Linq;

namespace PELDAREN.DAL
{
    public class TrxLicWrittenExamDAL
    {
        /// <summary>
        /// The latest active written exam of a licence application; null when it has none.
        /// </summary>
        public static TrxLicWrittenExamViewModel GetTrxLicWrittenExamByLicenseId(string id_trx_license)
        {
            TrxLicWrittenExamViewModel item = null;
            using (var db = new DbEntities())
            {
                // Ordering by created_date descending makes a re-entered exam replace the earlier
                // one. FirstOrDefault runs the projection before db is disposed.
                item = db.t_trx_lic_written_exam.Where(a => a.id_trx_license == id_trx_license && a.is_active == true)
                    .OrderByDescending(a => a.created_date).Select(a => new TrxLicWrittenExamViewModel
                    {
                        id_trx_lic_written_exam = a.id_trx_lic_written_exam,
                        medical_valid_from_date = a.medical_valid_from_date,
                        medical_valid_to_date = a.medical_valid_to_date,
                        total_flight_hour = a.total_flight_hour,
                        is_have_license = a.is_have_license,
                        license_name = a.license_name,
                        license_number = a.license_number,
                        total_score = a.total_score,
                        grade_score = a.grade_score,
                        is_pass = a.is_pass,
                        date_exam = a.date_exam,
                        place_exam = a.place_exam,
                        note_exam = a.note_exam,
                        exam_number = a.exam_number
                    }).FirstOrDefault();
            }
            return item;
        }
    }
}
