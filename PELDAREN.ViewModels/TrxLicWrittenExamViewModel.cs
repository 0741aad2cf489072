using System;

namespace PELDAREN.ViewModels
{
    /// <summary>
    /// Exam record together with the applicant's medical validity and flight hours. Its numbers and
    /// flags are nullable. total_score is a short, so it holds at most 32767.
    /// </summary>
    public class TrxLicWrittenExamViewModel
    {
        public string id_trx_lic_written_exam { get; set; }
        public DateTime? medical_valid_from_date { get; set; }
        public DateTime? medical_valid_to_date { get; set; }
        public int? total_flight_hour { get; set; }
        public bool? is_have_license { get; set; }
        public string license_name { get; set; }
        public string license_number { get; set; }
        public short? total_score { get; set; }
        public string grade_score { get; set; }
        public bool? is_pass { get; set; }
        public DateTime? date_exam { get; set; }
        public string place_exam { get; set; }
        public string note_exam { get; set; }
        public int? exam_number { get; set; }
    }
}
