/*
 * Holds one user's document record: its number, name and raw file bytes, an active flag, audit
 * fields, and references to one user object and one lookup object.
 */
namespace PELDAREN.Models
{
    using System;
    
    public class t_mst_user_doc
    {
        public string id_user_doc { get; set; }
        public string id_user { get; set; }
        public string id_doc_category { get; set; }
        public string user_doc_no { get; set; }
        public string user_doc_name { get; set; }
        /// <summary>
        /// The raw file contents. This is null when unset.
        /// </summary>
        public byte[] user_doc_file { get; set; }
        public Nullable<bool> is_active { get; set; }
        public string created_by { get; set; }
        public Nullable<System.DateTime> created_date { get; set; }
        public string updated_by { get; set; }
        public Nullable<System.DateTime> updated_date { get; set; }
    
        public virtual t_mst_lookup t_mst_lookup { get; set; }
        public virtual t_mst_user t_mst_user { get; set; }
    }
}
