/*
 * Holds one uploaded document row: file name, extension, remark, raw bytes, size, satisfied flag,
 * label and created and updated stamps.
 */
namespace PELDAREN.Models
{
    using System;
    
    public class sp_get_document_revise_email_Result
    {
        public string id_trx_uploaded_doc { get; set; }
        public string id_trx_license { get; set; }
        public string id_doc_category { get; set; }
        public string doc_file_name { get; set; }
        public string doc_file_extension { get; set; }
        public string doc_remark { get; set; }
        /// <summary>
        /// The full byte array is kept in memory in each instance, so loading many rows can be
        /// heavy.
        /// </summary>
        public byte[] doc_file_data { get; set; }
        /// <summary>
        /// Nothing ties this nullable size to the array length, so the two can differ.
        /// </summary>
        public Nullable<int> doc_file_size { get; set; }
        public Nullable<bool> is_satisfied { get; set; }
        public string lookup_value { get; set; }
        public string created_by { get; set; }
        public Nullable<System.DateTime> created_date { get; set; }
        public string updated_by { get; set; }
        public Nullable<System.DateTime> updated_date { get; set; }
    }
}
