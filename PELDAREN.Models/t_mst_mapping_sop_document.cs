/*
 * Links a document category to an id_sop_type with an optional order, a mandatory flag, a
 * custom_filter string, an active flag, audit fields and two lookup references.
 */
namespace PELDAREN.Models
{
    using System;
    using System.Collections.Generic;
    
    public partial class t_mst_mapping_sop_document
    {
        public string id_mapping_sop_document { get; set; }
        public string id_sop_type { get; set; }
        public string id_doc_category { get; set; }
        public Nullable<int> doc_order { get; set; }
        /// <summary>
        /// Nullable, so null sits apart from both true and false; a check like is_mandatory == true
        /// treats null as not mandatory.
        /// </summary>
        public Nullable<bool> is_mandatory { get; set; }
        public string custom_filter { get; set; }
        public Nullable<bool> is_active { get; set; }
        public string created_by { get; set; }
        public Nullable<System.DateTime> created_date { get; set; }
        public string updated_by { get; set; }
        public Nullable<System.DateTime> updated_date { get; set; }
    
        public virtual t_mst_lookup t_mst_lookup { get; set; }
        public virtual t_mst_lookup t_mst_lookup1 { get; set; }
    }
}
