namespace PELDAREN.Helpers
{
    /// <summary>
    /// Approval step an opinion was given in, as kept in the opinion history; the codes are those
    /// of the workflow activities (ACT01...), with a third digit for the parts of a step.
    /// </summary>
    public static class TrxActionLogType
    {
        public const string Act01 = "ACT01";
        public const string Act03 = "ACT03";
        public const string Act04 = "ACT04";
        public const string Act061 = "ACT061";
        public const string Act062 = "ACT062";
        public const string Act071 = "ACT071";
        public const string Act072 = "ACT072";
        public const string Act09 = "ACT09";
    }
}
