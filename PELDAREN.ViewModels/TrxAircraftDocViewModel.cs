/*
 * Describes one document slot for an aircraft record: its label, order, mandatory and satisfied
 * flags and remarks. It also holds the uploaded file's name, extension, bytes and size.
 */
using System;

namespace PELDAREN.ViewModels
{
    public class TrxAircraftDocViewModel
    {
        public string id_sop_type { get; set; }
        public string label_name { get; set; }
        public string custom_filter { get; set; }
        public string doc_remark { get; set; }
        public string doc_remark_log { get; set; }
        public Nullable<bool> is_mandatory { get; set; }
        public Nullable<int> doc_order { get; set; }
        public string id_trx_aircraft_doc { get; set; }
        public string id_trx_aircraft { get; set; }
        public string id_doc_category { get; set; }
        public string doc_file_name { get; set; }
        public string doc_file_extension { get; set; }
        /// <summary>
        /// The whole file content is held in memory. doc_file_size is set separately, and nothing
        /// here keeps it equal to the array length.
        /// </summary>
        public byte[] doc_file_data { get; set; }
        public Nullable<long> doc_file_size { get; set; }
        public Nullable<bool> is_satisfied { get; set; }
        public Nullable<bool> is_active { get; set; }
        public string created_by { get; set; }
        public Nullable<System.DateTime> created_date { get; set; }
        public string updated_by { get; set; }
        public Nullable<System.DateTime> updated_date { get; set; }
    }
}
