// Stand-in for Microsoft.AspNet.Identity.Owin.SignInStatus (package Microsoft.AspNet.Identity.Owin).
namespace Microsoft.AspNet.Identity.Owin
{
    public enum SignInStatus
    {
        Success,
        LockedOut,
        RequiresVerification,
        Failure
    }
}
