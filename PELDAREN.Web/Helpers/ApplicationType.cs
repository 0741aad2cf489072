namespace PELDAREN.Helpers
{
    /// <summary>
    /// Kind of application of a licence (id_app_type): a new licence or the renewal of one.
    /// </summary>
    public static class ApplicationType
    {
        public const string NEW = "APT01";
    }
}
