namespace PELDAREN.Helpers
{
    /// <summary>
    /// Workflow status of a licence, organisation or aircraft record (id_wf_status). The values are
    /// the id_lookup codes of the "workflow status" lookup group, which the worklists and their
    /// sidebar counts read.
    /// </summary>
    public static class WorkflowStatus
    {
        public const string NEW = "WFS01";
        public const string INPROGRESS = "WFS02";
        public const string REVISED = "WFS03";
        public const string REJECTED = "WFS04";
        public const string PRINT = "WFS05";
        public const string SCAN = "WFS06";
        public const string FINISHED = "WFS07";
        public const string DELIVERED = "WFS08";
        public const string APPROVED_REVISE = "WFS09";
    }
}
