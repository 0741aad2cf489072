using System.Security.Claims;

namespace PELDAREN.Helpers
{
    /// <summary>
    /// Claim types read from the signed-in identity.
    /// </summary>
    public static class RoleClaimType
    {
        /// <summary>The role claim: its value selects the menu of the user.</summary>
        public const string MenuSetting = ClaimTypes.Role;
    }
}
