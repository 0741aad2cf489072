// Stand-in for Microsoft.AspNet.Identity.PasswordVerificationResult (package Microsoft.AspNet.Identity.Core).
namespace Microsoft.AspNet.Identity
{
    public enum PasswordVerificationResult
    {
        Failed = 0,
        Success = 1
    }
}
