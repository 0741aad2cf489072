/*
 * Describes a file uploaded for a license under a document category. The file can be held in
 * memory as doc_file_data or be referred to by url_file and file_name_on_disk, with its name,
 * extension, size and order.
 */
using System;

namespace PELDAREN.ViewModels
{
    public class TrxUploadedDocumentViewModel
    {
        public string id_trx_uploaded_doc { get; set; }
        public string id_trx_license { get; set; }
        public string id_doc_category { get; set; }
        public string doc_file_name { get; set; }
        public string doc_file_extension { get; set; }
        /// <summary>
        /// Nullable, so a document without a set position keeps null rather than zero.
        /// </summary>
        public int? order_doc { get; set; }
        /// <summary>
        /// Holds the whole file content in memory when it is filled.
        /// </summary>
        public byte[] doc_file_data { get; set; }
        public int? doc_file_size { get; set; }
        public Boolean? is_satisfied { get; set; }
        public Boolean? is_active { get; set; }
        public string created_by { get; set; }
        public DateTime? created_date { get; set; }
        public string updated_by { get; set; }
        public DateTime? updated_date { get; set; }
        public string url_file { get; set; }
        public string file_name_on_disk { get; set; }
    }
}
