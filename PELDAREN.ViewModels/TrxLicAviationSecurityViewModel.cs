using System;

namespace PELDAREN.ViewModels
{
    /// <summary>
    /// Both dates are nullable, and either may be missing on its own.
    /// </summary>
    public class TrxLicAviationSecurityViewModel
    {
        public string id_trx_aviation_security { get; set; }
        public DateTime? recurrent_date { get; set; }
        public DateTime? expired_date { get; set; }
    }
}
