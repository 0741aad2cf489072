// Stand-in for Microsoft.AspNet.Identity.DefaultAuthenticationTypes (package Microsoft.AspNet.Identity.Core).
namespace Microsoft.AspNet.Identity
{
    public static class DefaultAuthenticationTypes
    {
        /// <summary>The authentication type of the signed-in user's identity and of its cookie.</summary>
        public const string ApplicationCookie = "ApplicationCookie";
    }
}
