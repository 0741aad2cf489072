/*
 * Holds the same file, license, category, flag and audit fields as t_trx_uploaded_document. It
 * lacks is_doc_revised and has no references to a license, lookup or remarks, so related data must
 * be found through the id strings.
 */
namespace PELDAREN.Models
{
    using System;
    
    public class t_trx_uploaded_document_technical
    {
        public string id_trx_uploaded_doc { get; set; }
        public string id_trx_license { get; set; }
        public string id_doc_category { get; set; }
        public string doc_file_name { get; set; }
        public string doc_file_extension { get; set; }
        public byte[] doc_file_data { get; set; }
        public Nullable<int> doc_file_size { get; set; }
        /// <summary>
        /// Nullable, so an unset value reads as null rather than false.
        /// </summary>
        public Nullable<bool> is_satisfied { get; set; }
        public Nullable<bool> is_active { get; set; }
        public string created_by { get; set; }
        public Nullable<System.DateTime> created_date { get; set; }
        public string updated_by { get; set; }
        public Nullable<System.DateTime> updated_date { get; set; }
    }
}
