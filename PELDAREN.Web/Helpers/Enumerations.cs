namespace PELDAREN.Helpers
{
    public static class Enumerations
    {
        /// <summary>
        /// Roles (t_mst_role.role_name) whose approval pages show the licence as their own.
        /// </summary>
        public static class Role
        {
            public const string KABID = "KABID";
            public const string ADMIN = "ADMIN";
        }
    }
}
