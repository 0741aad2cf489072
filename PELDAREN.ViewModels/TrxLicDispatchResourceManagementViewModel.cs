using System;

namespace PELDAREN.ViewModels
{
    /// <summary>
    /// Both dates are nullable, and either may be missing on its own.
    /// </summary>
    public class TrxLicDispatchResourceManagementViewModel
    {
        public string id_trx_dispatch_rsc_mgt { get; set; }
        public DateTime? recurrent_date { get; set; }
        public DateTime? expired_date { get; set; }
    }
}
