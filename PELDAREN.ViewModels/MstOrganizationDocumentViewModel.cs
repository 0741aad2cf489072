/*
 * Carries one document attached to an organization record, including the raw file bytes with their
 * name, extension and size. It also holds a label, a mandatory flag and an ordering number for the
 * document.
 */
using System;

namespace PELDAREN.ViewModels
{
    public class MstOrganizationDocumentViewModel
    {
        public string id_trx_org_doc { get; set; }
        public string id_trx_org { get; set; }
        public string id_phase { get; set; }
        public string id_doc_category { get; set; }
        public string doc_file_name { get; set; }
        public string doc_file_extension { get; set; }
        public byte[] doc_file_data { get; set; }
        /// <summary>
        /// Stored apart from doc_file_data and nullable, so nothing ties it to the array's length.
        /// </summary>
        public Nullable<long> doc_file_size { get; set; }
        public Nullable<bool> is_active { get; set; }
        public string created_by { get; set; }
        public Nullable<System.DateTime> created_date { get; set; }
        public string updated_by { get; set; }
        public Nullable<System.DateTime> updated_date { get; set; }
        public string label_name { get; set; }
        public bool is_mandatory { get; set; }
        public int order_doc { get; set; }
    }
}
