using System.Security.Claims;

namespace PELDAREN.Helpers
{
    public static class ClaimsIdentityExtensions
    {
        /// <summary>The value of the first claim of the type, or null when there is none.</summary>
        public static string GetClaimValue(this ClaimsIdentity identity, string claimType)
        {
            Claim claim = identity.FindFirst(claimType);
            return claim == null ? null : claim.Value;
        }
    }
}
