namespace PELDAREN.Helpers
{
    /// <summary>
    /// Phases of an organisation certification (id_phase, a t_mst_lookup id).
    /// </summary>
    public static class PhaseStatus
    {
        public const string PHASE1 = "PH01";
        public const string PHASE2 = "PH02";
        public const string PHASE3 = "PH03";
        public const string PHASE4 = "PH04";
        public const string PHASE5 = "PH05";
    }
}
