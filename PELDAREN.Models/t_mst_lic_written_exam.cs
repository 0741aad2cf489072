/*
 * Carries one written-exam record linked to a license, with medical validity dates, flight hours,
 * an already-held license, a score, a grade, a pass flag, exam details and audit stamps. No value
 * is computed or checked here, so the score, grade and pass flag agree only if the code that sets
 * them keeps them so.
 */
using System;

namespace PELDAREN.Models
{
    public partial class t_mst_lic_written_exam
    {
        public string id_mst_lic_written_exam  { get; set; }
        public string id_mst_license  { get; set; }
        public Nullable<DateTime> medical_valid_from_date  { get; set; }
        public Nullable<DateTime> medical_valid_to_date  { get; set; }
        public Nullable<int> total_flight_hour  { get; set; }
        public Nullable<bool> is_have_license  { get; set; }
        public string license_name  { get; set; }
        public string license_number  { get; set; }
        public Nullable<short> total_score  { get; set; }
        public string grade_score  { get; set; }
        /// <summary>
        /// Null is a third state, distinct from false.
        /// </summary>
        public Nullable<bool> is_pass  { get; set; }
        public Nullable<bool> is_active  { get; set; }
        public string created_by  { get; set; }
        public Nullable<DateTime> created_date  { get; set; }
        public string updated_by  { get; set; }
        public Nullable<DateTime> updated_date  { get; set; }
        public Nullable<DateTime> date_exam  { get; set; }
        public string place_exam  { get; set; }
        public string note_exam  { get; set; }
        public Nullable<int> exam_number  { get; set; }
    
        public virtual t_mst_license t_mst_license { get; set; }
    }
}
