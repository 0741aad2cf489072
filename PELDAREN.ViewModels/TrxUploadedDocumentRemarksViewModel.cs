/*
 * Holds one text remark on an uploaded document, referenced by id_trx_uploaded_doc, with creation
 * audit fields only.
 */
using System;

namespace PELDAREN.ViewModels
{
    public class TrxUploadedDocumentRemarksViewModel
    {
        public string id_trx_uploaded_doc_remarks { get; set; }
        public string id_trx_uploaded_doc { get; set; }
        public string doc_remark { get; set; }
        public Boolean? is_active { get; set; }
        public string created_by { get; set; }
        public DateTime? created_date { get; set; }
    }
}
