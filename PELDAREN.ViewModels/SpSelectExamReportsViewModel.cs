/*
 * Holds one exam report record: the license, applicant, organization, workflow status, exam
 * result, date and place, plus user fields.
 */
using System;
using System.Web;

namespace PELDAREN.ViewModels
{
    public class SpSelectExamReportsViewModel
    {
        public string id_trx_license { get; set; }
        public string fullname { get; set; }
        public string org_name { get; set; }
        public string id_sop_type { get; set; }
        public string id_wf_status { get; set; }
        public string sop_name { get; set; }
        /// <summary>
        /// is_pass holds the result as a nullable bool and is_pass_value holds it as a string, as
        /// exam_date and exam_date_string do for the date; nothing here keeps either pair in step.
        /// </summary>
        public string is_pass_value { get; set; }
        public bool? is_pass { get; set; }
        public DateTime? exam_date { get; set; }
        public string exam_date_string { get; set; }
        public string attandance_number { get; set; }
        public string place_exam { get; set; }
        public string id_org { get; set; }
        public string Email { get; set; }
        public string job_name { get; set; }

        public string sn { get; set; }

        public string dest_user { get; set; }

        public string created_by { get; set; }



    }
}
