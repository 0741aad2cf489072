// Stand-in for Microsoft.AspNet.Identity.EntityFramework.IdentityUserLogin<TKey> (package
// Microsoft.AspNet.Identity.EntityFramework): a user's external login; provider, key and user id are its key.
namespace Microsoft.AspNet.Identity.EntityFramework
{
    public class IdentityUserLogin<TKey>
    {
        public string LoginProvider { get; set; }

        public string ProviderKey { get; set; }

        public TKey UserId { get; set; }
    }
}
