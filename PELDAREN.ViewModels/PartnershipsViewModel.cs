namespace PELDAREN.ViewModels
{
    /// <summary>
    /// Initialised inline, so a new instance already holds an empty report.
    /// </summary>
    public class PartnershipsViewModel
    {
        public TrxLicenseReportViewModel TrxLicensePartnershipsReportViewModel { get; set; } = new TrxLicenseReportViewModel();
    }
}
