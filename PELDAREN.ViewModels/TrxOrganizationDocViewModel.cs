/*
 * Describes one document slot for an organization transaction and phase: whether it is mandatory
 * or satisfied, its label, filter and order, and its remarks, without holding file data.
 */
using System;

namespace PELDAREN.ViewModels
{
    public class TrxOrganizationDocViewModel
    {
        public string id_trx_org_doc { get; set; }
        public string id_trx_org { get; set; }
        public string id_phase { get; set; }
        public string id_doc_category { get; set; }
        public Nullable<bool> is_satisfied { get; set; }
        public string label_name { get; set; }
        public string custom_filter { get; set; }
        public int order_doc { get; set; }
        public bool is_mandatory { get; set; }
        public string doc_remark { get; set; }
        public string doc_remark_log { get; set; }
    }
}
