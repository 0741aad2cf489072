// Stand-in for Microsoft.AspNet.Identity.UserLoginInfo (package Microsoft.AspNet.Identity.Core): an external login of
// a user (provider and the user's key there).
namespace Microsoft.AspNet.Identity
{
    public sealed class UserLoginInfo
    {
        public UserLoginInfo(string loginProvider, string providerKey)
        {
            LoginProvider = loginProvider;
            ProviderKey = providerKey;
        }

        public string LoginProvider { get; set; }

        public string ProviderKey { get; set; }
    }
}
