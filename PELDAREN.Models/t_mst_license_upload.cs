/*
 * Stores one uploaded document for a license: name, extension, raw bytes and size, with a nullable
 * active flag, audit fields and a reference to the license.
 */
namespace PELDAREN.Models
{
    using System;
    using System.Collections.Generic;
    
    public partial class t_mst_license_upload
    {
        public string id_mst_license_upload { get; set; }
        public string id_mst_license { get; set; }
        public string doc_file_name { get; set; }
        public string doc_file_extension { get; set; }
        /// <summary>
        /// The file bytes live in the row itself, and doc_file_size below is a separate nullable
        /// int, so nothing here keeps it equal to doc_file_data.Length.
        /// </summary>
        public byte[] doc_file_data { get; set; }
        public Nullable<int> doc_file_size { get; set; }
        public Nullable<bool> is_active { get; set; }
        public string created_by { get; set; }
        public Nullable<System.DateTime> created_date { get; set; }
        public string updated_by { get; set; }
        public Nullable<System.DateTime> updated_date { get; set; }
    
        public virtual t_mst_license t_mst_license { get; set; }
    }
}
