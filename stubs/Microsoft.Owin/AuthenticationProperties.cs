// Stand-in for Microsoft.Owin.Security.AuthenticationProperties (package Microsoft.Owin): IsPersistent makes the
// sign-in cookie outlive the browser session.
namespace Microsoft.Owin.Security
{
    public class AuthenticationProperties
    {
        public bool IsPersistent { get; set; }
    }
}
