namespace PELDAREN.Helpers
{
    /// <summary>
    /// Value and text fields of a SelectList built from MstLookupViewModel rows.
    /// </summary>
    public static class LookupConstants
    {
        public const string ID_LOOKUP = "id_lookup";
        public const string LOOKUP_VALUE = "lookup_value";
    }
}
