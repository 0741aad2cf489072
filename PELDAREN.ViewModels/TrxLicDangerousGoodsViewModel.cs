using System;

namespace PELDAREN.ViewModels
{
    /// <summary>
    /// Both dates are nullable, and either may be missing on its own.
    /// </summary>
    public class TrxLicDangerousGoodsViewModel
    {
        public string id_trx_dangerous_goods { get; set; }
        public DateTime? recurrent_date { get; set; }
        public DateTime? expired_date { get; set; }
    }
}
