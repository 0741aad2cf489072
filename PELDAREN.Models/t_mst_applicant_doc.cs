/*
 * Stores one document attached to an applicant: its category, number, name and file bytes, with an
 * active flag and audit stamps.
 */
namespace PELDAREN.Models
{
    using System;
    
    public class t_mst_applicant_doc
    {
        public string id_applicant_doc { get; set; }
        /// <summary>
        /// Holds the same key as the t_mst_applicant reference below and links the document to its
        /// applicant.
        /// </summary>
        public string id_applicant { get; set; }
        public string id_doc_category { get; set; }
        public string doc_no { get; set; }
        public string applicant_doc_name { get; set; }
        /// <summary>
        /// The file content is held in memory as a byte array.
        /// </summary>
        public byte[] applicant_doc_file { get; set; }
        public Nullable<bool> is_active { get; set; }
        public string created_by { get; set; }
        public Nullable<System.DateTime> created_date { get; set; }
        public string updated_by { get; set; }
        public Nullable<System.DateTime> updated_date { get; set; }
    
        public virtual t_mst_applicant t_mst_applicant { get; set; }
        public virtual t_mst_lookup t_mst_lookup { get; set; }
    }
}
