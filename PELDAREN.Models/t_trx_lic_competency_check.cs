/*
 * Holds a competency check on a license, with id_ratting, id_air_sim_type, check and expiry dates,
 * a rating string, history and active flags, audit fields and a reference to the license.
 */
namespace PELDAREN.Models
{
    using System;
    using System.Collections.Generic;
    
    public partial class t_trx_lic_competency_check
    {
        public string id_trx_lic_competency_check { get; set; }
        /// <summary>
        /// id_ratting holds an id while rating holds a separate string, so both are set
        /// independently and can disagree.
        /// </summary>
        public string id_ratting { get; set; }
        public string id_trx_license { get; set; }
        public string id_air_sim_type { get; set; }
        public Nullable<System.DateTime> checked_date { get; set; }
        /// <summary>
        /// Comparing a null expired_date with a date using C# lifted operators gives false, so such
        /// rows never count as expired in that comparison.
        /// </summary>
        public Nullable<System.DateTime> expired_date { get; set; }
        public string rating { get; set; }
        public Nullable<bool> is_history { get; set; }
        public Nullable<bool> is_active { get; set; }
        public string created_by { get; set; }
        public Nullable<System.DateTime> created_date { get; set; }
        public string updated_by { get; set; }
        public Nullable<System.DateTime> updated_date { get; set; }
    
        public virtual t_trx_license t_trx_license { get; set; }
    }
}
