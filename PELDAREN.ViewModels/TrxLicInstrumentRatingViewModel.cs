using System;

namespace PELDAREN.ViewModels
{
    /// <summary>
    /// Carries is_history both as a nullable bool and as a separate string, is_history_value.
    /// Neither one is derived from the other here.
    /// </summary>
    public class TrxLicInstrumentRatingViewModel
    {
        public string id_trx_lic_instrument_rating { get; set; }
        public string id_air_sim_type { get; set; }
        public string id_sop_type { get; set; }
        public DateTime? checked_date { get; set; }
        public DateTime? expired_date { get; set; }
        public bool? is_history { get; set; }
        public string is_history_value { get; set; }
    }
}
