/*
 * Carries one exam report row: candidate, organisation, procedure, exam session and result flags.
 * There are only auto-properties, so every nullable field below reaches callers as is.
 */
using System;

namespace PELDAREN.Models
{
    public class sp_select_exam_reports_Result
    {
        public string id_trx_license { get; set; }
        public string fullname { get; set; }
        public string id_org { get; set; }
        public string org_name { get; set; }
        public string job_name { get; set; }
        public string id_sop_type { get; set; }
        public string id_wf_status { get; set; }
        public string sop_name { get; set; }
        /// <summary>
        /// Nullable, so null (no result) is distinct from false (failed); a test like "is_pass ==
        /// true" treats both as not passed.
        /// </summary>
        public Nullable<bool> is_pass { get; set; }
        /// <summary>
        /// Nullable; null when no exam date is set.
        /// </summary>
        public Nullable<System.DateTime> exam_date { get; set; }
        public string place_exam { get; set; }
        public string Email { get; set; }
        public string group_name { get; set; }
        public string id_group_exam { get; set; }
        /// <summary>
        /// Also nullable, three-state like is_pass.
        /// </summary>
        public Nullable<bool> is_finish { get; set; }
        public string sn { get; set; }
        public string dest_user { get; set; }
        public string created_by { get; set; }
        public string exam_attandance_number { get; set; }
    }
}
