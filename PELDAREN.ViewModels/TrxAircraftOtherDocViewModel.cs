/*
 * Holds one extra file attached to an aircraft record. It has the same file and audit fields as
 * TrxAircraftDocViewModel but none of its slot fields, such as label, order or flags.
 */
using System;

namespace PELDAREN.ViewModels
{
    public class TrxAircraftOtherDocViewModel
    {
        public string id_trx_aircraft_doc_other { get; set; }
        public string id_trx_aircraft { get; set; }
        public string id_doc_category { get; set; }
        public string doc_file_name { get; set; }
        public string doc_file_extension { get; set; }
        public byte[] doc_file_data { get; set; }
        /// <summary>
        /// Stored apart from doc_file_data and not derived from it.
        /// </summary>
        public Nullable<long> doc_file_size { get; set; }
        public Nullable<bool> is_active { get; set; }
        public string created_by { get; set; }
        public Nullable<System.DateTime> created_date { get; set; }
        public string updated_by { get; set; }
        public Nullable<System.DateTime> updated_date { get; set; }
    }
}
