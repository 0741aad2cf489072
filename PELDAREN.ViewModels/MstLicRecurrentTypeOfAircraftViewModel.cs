/*
 * Holds a recurrent type-of-aircraft entry on a license, with the rating, check and expiry dates,
 * an is_history flag kept beside is_active, and audit fields. No data annotations are applied, so
 * the values show without set labels or formats.
 */
using System;

namespace PELDAREN.ViewModels
{
    public class MstLicRecurrentTypeOfAircraftViewModel
    {
        public string id_trx_recurrent_type { get; set; }
        public string id_trx_license { get; set; }
        public string id_ratting { get; set; }
        public string id_air_sim_type { get; set; }
        public string rating { get; set; }
        public DateTime? checked_date { get; set; }
        public DateTime? expired_date { get; set; }
        public bool? is_history { get; set; }
        public bool? is_active { get; set; }
        public string created_by { get; set; }
        public DateTime? created_date { get; set; }
        public string updated_by { get; set; }
        public DateTime? updated_date { get; set; }
    }
}
