using System;

namespace PELDAREN.ViewModels
{
    /// <summary>
    /// Both dates are nullable, and either may be missing on its own.
    /// </summary>
    public class TrxLicCrewEmergencyTrainingViewModel
    {
        public string id_trx_emergency_training { get; set; }
        public DateTime? recurrent_date { get; set; }
        public DateTime? expired_date { get; set; }
    }
}
