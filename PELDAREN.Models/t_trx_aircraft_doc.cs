/*
 * Stores one file for an aircraft transaction under a document category: the raw bytes, extension,
 * name and size, a satisfied flag, an active flag, audit fields and a reference to the
 * transaction.
 */
namespace PELDAREN.Models
{
    using System;
    using System.Collections.Generic;
    
    public partial class t_trx_aircraft_doc
    {
        public string id_trx_aircraft_doc { get; set; }
        public string id_doc_category { get; set; }
        public string id_trx_aircraft { get; set; }
        /// <summary>
        /// The whole file content sits in this array, so each instance holding it keeps the full
        /// file in memory.
        /// </summary>
        public byte[] doc_file_data { get; set; }
        public string doc_file_extension { get; set; }
        public string doc_file_name { get; set; }
        /// <summary>
        /// Kept apart from doc_file_data, so nothing here forces it to equal the array's Length.
        /// </summary>
        public Nullable<long> doc_file_size { get; set; }
        public Nullable<bool> is_satisfied { get; set; }
        public Nullable<bool> is_active { get; set; }
        public string created_by { get; set; }
        public Nullable<System.DateTime> created_date { get; set; }
        public string updated_by { get; set; }
        public Nullable<System.DateTime> updated_date { get; set; }
    
        public virtual t_trx_aircraft t_trx_aircraft { get; set; }
    }
}
