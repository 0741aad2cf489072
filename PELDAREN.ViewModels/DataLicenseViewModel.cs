using System;

namespace PELDAREN.ViewModels
{
    /// <summary>
    /// Both dates are nullable, so either may be absent on its own.
    /// </summary>
    public class DataLicenseViewModel
    {
        public DateTime? InvoiceDate { get; set; }
        public DateTime? CreateDate { get; set; }
    }
}
