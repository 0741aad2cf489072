using System;

namespace PELDAREN.ViewModels
{
    /// <summary>
    /// level is a nullable short, and both dates may also be null.
    /// </summary>
    public class TrxLicEpcViewModel
    {
        public string id_trx_lic_epc { get; set; }
        public short? level { get; set; }
        public DateTime? date_of_exam { get; set; }
        public DateTime? expiry_date { get; set; }
    }
}
