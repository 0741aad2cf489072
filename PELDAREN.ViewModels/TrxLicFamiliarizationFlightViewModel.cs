using System;

namespace PELDAREN.ViewModels
{
    /// <summary>
    /// The rating id and group type are strings. Both dates are nullable.
    /// </summary>
    public class TrxLicFamiliarizationFlightViewModel
    {
        public string id_trx_familiarization_flight { get; set; }
        public string id_rating { get; set; }
        public string group_type_rating { get; set; }
        public DateTime? recurrent_date { get; set; }
        public DateTime? expired_date { get; set; }
    }
}
