/*
 * Holds one instrument rating row: license and simulator type ids, checked and expired dates,
 * history and active flags, and created and updated stamps.
 */
namespace PELDAREN.Models
{
    using System;
    
    public class sp_get_license_instrument_rating_Result
    {
        public string id_trx_lic_instrument_rating { get; set; }
        public string id_trx_license { get; set; }
        public string id_air_sim_type { get; set; }
        public Nullable<System.DateTime> checked_date { get; set; }
        /// <summary>
        /// When expired_date is null, the lifted comparison expired_date &lt; DateTime.Now yields
        /// false, so expiry checks skip null rows unless they handle them separately.
        /// </summary>
        public Nullable<System.DateTime> expired_date { get; set; }
        public Nullable<bool> is_history { get; set; }
        public Nullable<bool> is_active { get; set; }
        public string created_by { get; set; }
        public Nullable<System.DateTime> created_date { get; set; }
        public string updated_by { get; set; }
        public Nullable<System.DateTime> updated_date { get; set; }
    }
}
