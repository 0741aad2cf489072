// Stand-in for Microsoft.AspNet.Identity.IdentityExtensions (package Microsoft.AspNet.Identity.Core): the signed-in
// user's id and name, read from the claims UserManager.CreateIdentityAsync put into the identity.
using System.Security.Claims;
using System.Security.Principal;

namespace Microsoft.AspNet.Identity
{
    public static class IdentityExtensions
    {
        public static string GetUserId(this IIdentity identity)
        {
            return Find(identity, ClaimTypes.NameIdentifier);
        }

        public static string GetUserName(this IIdentity identity)
        {
            var claims = identity as ClaimsIdentity;
            return claims == null ? null : Find(claims, claims.NameClaimType);
        }

        private static string Find(IIdentity identity, string type)
        {
            var claim = identity is ClaimsIdentity ? ((ClaimsIdentity)identity).FindFirst(type) : null;
            return claim == null ? null : claim.Value;
        }
    }
}
