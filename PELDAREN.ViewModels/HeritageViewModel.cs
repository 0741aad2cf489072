namespace PELDAREN.ViewModels
{
    /// <summary>
    /// Initialised inline, so a new instance already holds an empty report.
    /// </summary>
    public class HeritageViewModel
    {
        public TrxLicenseReportViewModel TrxLicenseHeritageReportViewModel { get; set; } = new TrxLicenseReportViewModel();
    }
}
