/*
 * Attaches a text remark to an aircraft document by its id_trx_aircraft_doc string, with an active
 * flag and creation fields only, so remarks carry no update fields.
 */
namespace PELDAREN.Models
{
    using System;
    
    public partial class t_trx_aircraft_doc_remark
    {
        public string id_trx_aircraft_doc_remarks { get; set; }
        public string id_trx_aircraft_doc { get; set; }
        public string doc_remark { get; set; }
        public Nullable<bool> is_active { get; set; }
        public string created_by { get; set; }
        public Nullable<System.DateTime> created_date { get; set; }
    }
}
