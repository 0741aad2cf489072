namespace PELDAREN.Helpers
{
    /// <summary>
    /// SOP types (id_sop_type) the approval pages treat apart.
    /// </summary>
    public static class SOPTypeStatus
    {
        /// <summary>PPL for aircraft category; its approval page shows the radio phone field.</summary>
        public const string PPL_ACAT_AIRCRAFT = "WL03";
    }
}
