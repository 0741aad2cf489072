/*
 * Describes one certification document for an organization transaction, phase and document
 * category, with the file bytes and metadata plus label, filter and ordering settings used for
 * display.
 */
using System;

namespace PELDAREN.ViewModels
{
    public class TrxOrganizationDocCertificationViewModel
    {
        public string id_trx_org_doc_certification { get; set; }
        public string id_trx_org { get; set; }
        public string id_phase { get; set; }
        public string id_doc_category { get; set; }
        public string doc_file_name { get; set; }
        public string doc_file_extension { get; set; }
        public byte[] doc_file_data { get; set; }
        public Nullable<long> doc_file_size { get; set; }
        public string label_name { get; set; }
        public string custom_filter { get; set; }
        /// <summary>
        /// A non-nullable int, so it is 0 when not set.
        /// </summary>
        public int order_doc { get; set; }
        public string is_visible { get; set; }
        public string id_lookup { get; set; }
    }
}
