/*
 * Stores one uploaded file as raw bytes with its name, extension and size, tied to a license and a
 * lookup entry, with satisfied and active flags and audit fields.
 */
using System;

namespace PELDAREN.Models
{
    public class t_mst_uploaded_document
    {
        public string id_mst_uploaded_doc { get; set; }
        public string id_mst_license { get; set; }
        public string id_doc_category { get; set; }
        public string doc_file_name { get; set; }
        public string doc_file_extension { get; set; }
        /// <summary>
        /// The whole file content is held in memory, and nothing here keeps doc_file_size in step
        /// with this array's length.
        /// </summary>
        public byte[] doc_file_data { get; set; }
        public Nullable<int> doc_file_size { get; set; }
        /// <summary>
        /// Null here is a separate state from false.
        /// </summary>
        public Nullable<bool> is_satisfied { get; set; }
        public Nullable<bool> is_active { get; set; }
        public string created_by { get; set; }
        public Nullable<System.DateTime> created_date { get; set; }
        public string updated_by { get; set; }
        public Nullable<System.DateTime> updated_date { get; set; }
    
        public virtual t_mst_license t_mst_license { get; set; }
        public virtual t_mst_lookup t_mst_lookup { get; set; }
    }
}
