namespace PELDAREN.Helpers
{
    /// <summary>
    /// Workflow activity codes an approval page is opened for (wf_activity_name).
    /// </summary>
    public static class WorkflowActivityType
    {
        public const string ACT02_WFAT02 = "ACT02";
    }
}
