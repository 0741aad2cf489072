/*
 * Holds one EPC row: license and SOP type ids, a level, exam and expiry dates, history and active
 * flags, audit stamps, and a resolved SOP type value.
 */
namespace PELDAREN.Models
{
    using System;
    
    public class sp_get_license_epc_Result
    {
        public string id_trx_lic_epc { get; set; }
        public string id_trx_license { get; set; }
        public string id_sop_type { get; set; }
        /// <summary>
        /// level is a non-nullable short, so it cannot hold null and defaults to zero when unset.
        /// </summary>
        public short level { get; set; }
        public Nullable<System.DateTime> date_of_exam { get; set; }
        public Nullable<System.DateTime> expiry_date { get; set; }
        public Nullable<bool> is_history { get; set; }
        public Nullable<bool> is_active { get; set; }
        public string created_by { get; set; }
        public Nullable<System.DateTime> created_date { get; set; }
        public string updated_by { get; set; }
        public Nullable<System.DateTime> updated_date { get; set; }
        /// <summary>
        /// Sits beside id_sop_type, so a display needs no separate lookup.
        /// </summary>
        public string id_sop_type_value { get; set; }
    }
}
