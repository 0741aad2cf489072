/*
 * Plain property bag for one applicant record covering identity, personal details, physical
 * traits, payment status and invoice fields; it has no behaviour, so any validation or formatting
 * is up to the code that fills or reads it.
 */
namespace PELDAREN.Models
{
    using System;
    
    public class sp_get_applicant_by_id_Result
    {
        public string id_applicant { get; set; }
        public string registration_no { get; set; }
        public string nik { get; set; }
        public string identity_type { get; set; }
        public string fullname { get; set; }
        public string address { get; set; }
        public string job_name { get; set; }
        public string country_name { get; set; }
        public string org_name { get; set; }
        public string val_hair_color { get; set; }
        public string val_eyes_color { get; set; }
        public string val_gender { get; set; }
        /// <summary>
        /// Weight and height are strings, so arithmetic or numeric sorting needs parsing first.
        /// </summary>
        public string weight { get; set; }
        public string height { get; set; }
        public Nullable<System.DateTime> birth_date { get; set; }
        public string payment_status { get; set; }
        public string invoice_no { get; set; }
        /// <summary>
        /// expire_date is text, while birth_date is a nullable DateTime, so parse it before
        /// comparing dates.
        /// </summary>
        public string expire_date { get; set; }
    }
}
