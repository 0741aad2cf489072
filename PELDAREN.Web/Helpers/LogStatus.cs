namespace PELDAREN.Helpers
{
    /// <summary>
    /// Values written to t_trx_log. The message holds the activity and the workflow result
    /// separated by "|||", which the log list (AJAXController.GetLoggingList) splits again.
    /// </summary>
    public static class LogStatus
    {
        public const string LOGTYPE = "WORKFLOW";
        public const string SUCCESS = "SUCCESS";

        public const string CREATED = "Created";
        public const string UPDATED = "Updated";

        public const string APPROVED = "Approved";
        public const string REVISED = "Revised";
        public const string REJECTED = "Rejected";
        public const string PRINT = "Print";
        public const string SCAN = "Scan";
        public const string FINISHED = "Finished";
        public const string DELIVERED = "Delivered";

        public static string MessageFormat(string activity, string workflow)
        {
            return activity + "|||" + workflow;
        }
    }
}
