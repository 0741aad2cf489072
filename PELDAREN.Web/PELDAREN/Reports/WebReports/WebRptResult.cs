namespace PELDAREN.Reports.WebReports
{
    /// <summary>
    /// Outcome of a change made through a web report class: Message tells why it failed.
    /// </summary>
    public class WebRptResult
    {
        public bool Success { get; set; }
        public string Message { get; set; }
    }
}
