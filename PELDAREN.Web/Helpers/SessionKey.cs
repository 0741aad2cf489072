namespace PELDAREN.Helpers
{
    /// <summary>
    /// Session keys set at sign-in and on the profile page.
    /// </summary>
    public static class SessionKey
    {
        /// <summary>The year the signed-in user works in (set at sign-in).</summary>
        public const string WorkingPeriod = "WorkingPeriod";

        /// <summary>The role code of the signed-in user's profile (set by MyProfile).</summary>
        public const string LoggedUserRole = "LoggedUserRole";
    }
}
