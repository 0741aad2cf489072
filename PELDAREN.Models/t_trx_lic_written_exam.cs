/*
 * Holds one written-exam record for a license transaction: medical validity window, flight hours,
 * any prior license held, score, grade and pass flag, history and active flags, audit stamps, and
 * the exam's date, place, note and number.
 */
using System;

namespace PELDAREN.Models
{
    public class t_trx_lic_written_exam
    {
        public string id_trx_lic_written_exam { get; set; }
        public string id_trx_license { get; set; }
        /// <summary>
        /// Nullable, so a record can be saved before medical dates are known; nothing here checks
        /// this date against medical_valid_to_date.
        /// </summary>
        public Nullable<System.DateTime> medical_valid_from_date { get; set; }
        public string exam_attandance_number { get; set; }
        public Nullable<System.DateTime> medical_valid_to_date { get; set; }
        public Nullable<int> total_flight_hour { get; set; }
        public Nullable<bool> is_have_license { get; set; }
        public string license_name { get; set; }
        public string license_number { get; set; }
        public Nullable<short> total_score { get; set; }
        public string grade_score { get; set; }
        public Nullable<bool> is_pass { get; set; }
        public Nullable<bool> is_history { get; set; }
        public Nullable<bool> is_active { get; set; }
        public string created_by { get; set; }
        public Nullable<System.DateTime> created_date { get; set; }
        public string updated_by { get; set; }
        public Nullable<System.DateTime> updated_date { get; set; }
        public Nullable<System.DateTime> date_exam { get; set; }
        public string place_exam { get; set; }
        public string note_exam { get; set; }
        public Nullable<int> exam_number { get; set; }
    
        /// <summary>
        /// Reference to the parent license; nothing in this class keeps it consistent with
        /// id_trx_license.
        /// </summary>
        public virtual t_trx_license t_trx_license { get; set; }
    }
}
