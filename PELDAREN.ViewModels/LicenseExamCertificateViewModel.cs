using System;

namespace PELDAREN.ViewModels
{
    /// <summary>
    /// license_date is nullable, so a missing date stays null rather than MinValue.
    /// </summary>
    public class LicenseExamCertificateViewModel
    {
        public DateTime? license_date { get; set; }
    }
}
