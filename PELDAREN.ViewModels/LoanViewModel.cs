namespace PELDAREN.ViewModels
{
    /// <summary>
    /// Initialised inline, so a new instance already holds an empty report.
    /// </summary>
    public class LoanViewModel
    {
        public TrxLicenseReportViewModel TrxLicenseLoanReportViewModel { get; set; } = new TrxLicenseReportViewModel();
    }
}
