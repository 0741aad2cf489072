namespace PELDAREN.Helpers
{
    public static class Common
    {
        /// <summary>
        /// Agency ids of the user directory (SIAC): this application's, and the ministry's (MPU) that every user
        /// also belongs to. A signed-in user's "AgID" claim lists them.
        /// </summary>
        public static class SiacAgencies
        {
            public const string PELDAREN = "PELDAREN";
            public const string MPU = "MPU";
        }
    }
}
