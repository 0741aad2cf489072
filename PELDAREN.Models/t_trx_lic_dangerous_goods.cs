/*
 * Holds a dangerous goods record on a license, with expiry and recurrent dates, history and active
 * flags, audit fields and a reference to the license.
 */
namespace PELDAREN.Models
{
    using System;
    using System.Collections.Generic;
    
    public partial class t_trx_lic_dangerous_goods
    {
        public string id_trx_dangerous_goods { get; set; }
        public string id_trx_license { get; set; }
        public Nullable<System.DateTime> expired_date { get; set; }
        public Nullable<System.DateTime> recurrent_date { get; set; }
        /// <summary>
        /// is_history and is_active are separate nullable flags, so true, false and null are each
        /// possible for both and filters must say how null is treated.
        /// </summary>
        public Nullable<bool> is_history { get; set; }
        public Nullable<bool> is_active { get; set; }
        public string created_by { get; set; }
        public Nullable<System.DateTime> created_date { get; set; }
        public string updated_by { get; set; }
        public Nullable<System.DateTime> updated_date { get; set; }
    
        public virtual t_trx_license t_trx_license { get; set; }
    }
}
