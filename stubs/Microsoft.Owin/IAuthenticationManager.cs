// Stand-in for Microsoft.Owin.Security.IAuthenticationManager (package Microsoft.Owin): signs identities in and out
// of the cookies registered with UseCookieAuthentication.
using System.Security.Claims;

namespace Microsoft.Owin.Security
{
    public interface IAuthenticationManager
    {
        ClaimsPrincipal User { get; }

        void SignIn(params ClaimsIdentity[] identities);

        void SignIn(AuthenticationProperties properties, params ClaimsIdentity[] identities);

        void SignOut(params string[] authenticationTypes);
    }
}
