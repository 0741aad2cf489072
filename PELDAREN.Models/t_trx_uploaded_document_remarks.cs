/*
 * Holds one remark on an uploaded document: id_trx_uploaded_doc carries the parent's id, and the
 * reference property gives the parent object itself.
 */
using System;

namespace PELDAREN.Models
{
    public class t_trx_uploaded_document_remarks
    {
        public string id_trx_uploaded_doc_remarks { get; set; }
        public string id_trx_uploaded_doc { get; set; }
        public string doc_remark { get; set; }
        public Nullable<bool> is_active { get; set; }
        public string created_by { get; set; }
        public Nullable<System.DateTime> created_date { get; set; }
    
        public virtual t_trx_uploaded_document t_trx_uploaded_document { get; set; }
    }
}
