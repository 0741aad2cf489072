/*
 * Stores one document attached to an organization: file name, extension, raw bytes and size, a
 * satisfied flag, an active flag and audit stamps. It also holds references to its organization
 * and its category lookup.
 */
namespace PELDAREN.Models
{
    using System;
    
    public class t_mst_organization_doc
    {
        public string id_org_doc { get; set; }
        public string id_org { get; set; }
        public string id_doc_category { get; set; }
        public string doc_file_name { get; set; }
        public string doc_file_extension { get; set; }
        public byte[] doc_file_data { get; set; }
        /// <summary>
        /// The size is stored apart from doc_file_data, so nothing here ensures it equals the array
        /// length, and null means unset.
        /// </summary>
        public Nullable<long> doc_file_size { get; set; }
        public Nullable<bool> is_satisfied { get; set; }
        public Nullable<bool> is_active { get; set; }
        public string created_by { get; set; }
        public Nullable<System.DateTime> created_date { get; set; }
        public string updated_by { get; set; }
        public Nullable<System.DateTime> updated_date { get; set; }
    
        public virtual t_mst_lookup t_mst_lookup { get; set; }
        public virtual t_mst_organization t_mst_organization { get; set; }
    }
}
