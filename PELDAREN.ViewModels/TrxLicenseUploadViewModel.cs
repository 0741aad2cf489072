/*
 * Holds an uploaded license document with file name, extension, raw bytes, size and audit fields.
 * Its key is a Guid, unlike the string ids in the other view models.
 */
using System;

namespace PELDAREN.ViewModels
{
    public class TrxLicenseUploadViewModel
    {
        public Guid id_trx_license_upload { get; set; }
        public string id_trx_license { get; set; }
        public string license_no { get; set; }
        public string doc_file_name { get; set; }
        public string doc_file_extension { get; set; }
        public byte[] doc_file_data { get; set; }
        /// <summary>
        /// The size is stored apart from doc_file_data, and nothing here checks it against the byte
        /// length.
        /// </summary>
        public int? doc_file_size { get; set; }
        public bool? is_active { get; set; }
        public string created_by { get; set; }
        public DateTime? created_date { get; set; }
        public string updated_by { get; set; }
        public DateTime? updated_date { get; set; }
    }
}
