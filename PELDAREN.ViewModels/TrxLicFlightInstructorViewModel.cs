using System;

namespace PELDAREN.ViewModels
{
    /// <summary>
    /// Validity runs from valid_from_date to valid_until_date, and either may be null.
    /// </summary>
    public class TrxLicFlightInstructorViewModel
    {
        public string id_trx_lic_flight_instructor { get; set; }
        public string category_code { get; set; }
        public string cfi_number { get; set; }
        public DateTime? valid_from_date { get; set; }
        public DateTime? valid_until_date { get; set; }
    }
}
