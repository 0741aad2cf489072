using System;

namespace PELDAREN.ViewModels
{
    /// <summary>
    /// The rating id and its text sit together. Both dates are nullable.
    /// </summary>
    public class TrxLicRecurrentTypeOfAircraftViewModel
    {
        public string id_trx_recurrent_type { get; set; }
        public string id_rating { get; set; }
        public string rating { get; set; }
        public DateTime? checked_date { get; set; }
        public DateTime? expired_date { get; set; }
    }
}
