namespace PELDAREN.ViewModels
{
    /// <summary>
    /// All six counts are nullable ints, so a missing count stays null rather than 0.
    /// </summary>
    public class TrxLicenseReportViewModel
    {
        public int? plan_appt_worker { get; set; }
        public int? actual_appt_worker { get; set; }
        public int? total_ip4tka_approved { get; set; }
        public int? total_ip4tka_realized { get; set; }
        public int? actual_ip4tka { get; set; }
        public int? actual_permanent_position { get; set; }
    }
}
