/*
 * Holds one uploaded license file, keyed by a Guid and tied to a license id and number, with its
 * name, extension, bytes, size and audit fields.
 */
using System;

namespace PELDAREN.ViewModels
{
    public class MstLicenseUploadViewModel
    {
        public System.Guid id_mst_license_upload { get; set; }
        public string id_mst_license { get; set; }
        public string license_no { get; set; }
        public string doc_file_name { get; set; }
        public string doc_file_extension { get; set; }
        public byte[] doc_file_data { get; set; }
        /// <summary>
        /// The size is stored apart from doc_file_data and may be null.
        /// </summary>
        public Nullable<int> doc_file_size { get; set; }
        public Nullable<bool> is_active { get; set; }
        public string created_by { get; set; }
        public Nullable<System.DateTime> created_date { get; set; }
        public string updated_by { get; set; }
        public Nullable<System.DateTime> updated_date { get; set; }

    }
}
