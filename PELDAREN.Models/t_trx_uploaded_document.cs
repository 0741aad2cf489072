/*
 * Holds one uploaded document record. It carries the file bytes, name, extension and size, and
 * string ids tying it to a license and a category. It also has nullable status flags, audit
 * fields, and references to its license, lookup entry and remarks.
 */
using System;
using System.Collections.Generic;

namespace PELDAREN.Models
{
    public class t_trx_uploaded_document
    {
        public t_trx_uploaded_document()
        {
            // An empty set lets callers add remarks to a new document without a null check, though
            // the public setter can still replace it.
            this.t_trx_uploaded_document_remarks = new HashSet<t_trx_uploaded_document_remarks>();
        }

        public string id_trx_uploaded_doc { get; set; }
        public string id_trx_license { get; set; }
        public string id_doc_category { get; set; }
        public string doc_file_name { get; set; }
        public string doc_file_extension { get; set; }
        public byte[] doc_file_data { get; set; }
        public Nullable<int> doc_file_size { get; set; }
        public Nullable<bool> is_satisfied { get; set; }
        public Nullable<bool> is_active { get; set; }
        public string created_by { get; set; }
        public Nullable<System.DateTime> created_date { get; set; }
        public string updated_by { get; set; }
        public Nullable<System.DateTime> updated_date { get; set; }
        public Nullable<bool> is_doc_revised { get; set; }
    
        public virtual t_mst_lookup t_mst_lookup { get; set; }
        public virtual t_trx_license t_trx_license { get; set; }
        public virtual ICollection<t_trx_uploaded_document_remarks> t_trx_uploaded_document_remarks { get; set; }
    }
}
