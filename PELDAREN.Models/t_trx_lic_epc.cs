/*
 * Holds an epc record on a license: license type and id_sop_type ids, a short level, exam and
 * expiry dates, an active flag, audit fields and a reference to the license; unlike
 * t_trx_lic_epc_technical, it has no is_history.
 */
namespace PELDAREN.Models
{
    using System;
    using System.Collections.Generic;
    
    public partial class t_trx_lic_epc
    {
        public string id_trx_lic_epc { get; set; }
        public string id_license_type { get; set; }
        public string id_sop_type { get; set; }
        public string id_trx_license { get; set; }
        /// <summary>
        /// A nullable short, so a level can be null or any value from -32768 to 32767; no range is
        /// enforced here.
        /// </summary>
        public Nullable<short> level { get; set; }
        public Nullable<System.DateTime> date_of_exam { get; set; }
        /// <summary>
        /// Named expiry_date here, while most license records shown use expired_date.
        /// </summary>
        public Nullable<System.DateTime> expiry_date { get; set; }
        public Nullable<bool> is_active { get; set; }
        public string created_by { get; set; }
        public Nullable<System.DateTime> created_date { get; set; }
        public string updated_by { get; set; }
        public Nullable<System.DateTime> updated_date { get; set; }
    
        public virtual t_trx_license t_trx_license { get; set; }
    }
}
