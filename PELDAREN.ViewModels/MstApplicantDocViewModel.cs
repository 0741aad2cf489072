/*
 * Holds one applicant document record with its ids, document number, name, the whole file as
 * bytes, a nullable active flag and created/updated audit fields.
 */
using System;

namespace PELDAREN.ViewModels
{
    public class MstApplicantDocViewModel
    {
        public string id_applicant_doc { get; set; }
        public string id_applicant { get; set; }
        public string id_doc_category { get; set; }
        public string doc_no { get; set; }
        public string applicant_doc_name { get; set; }
        /// <summary>
        /// The entire file content travels in memory with the record.
        /// </summary>
        public byte[] applicant_doc_file { get; set; }
        public Nullable<bool> is_active { get; set; }
        public string created_by { get; set; }
        public Nullable<System.DateTime> created_date { get; set; }
        public string updated_by { get; set; }
        public Nullable<System.DateTime> updated_date { get; set; }
    }
}
