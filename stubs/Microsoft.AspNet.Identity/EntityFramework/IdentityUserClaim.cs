// Stand-in for Microsoft.AspNet.Identity.EntityFramework.IdentityUserClaim<TKey> (package
// Microsoft.AspNet.Identity.EntityFramework): a claim stored for a user; Id is made by the database.
namespace Microsoft.AspNet.Identity.EntityFramework
{
    public class IdentityUserClaim<TKey>
    {
        public int Id { get; set; }

        public TKey UserId { get; set; }

        public string ClaimType { get; set; }

        public string ClaimValue { get; set; }
    }
}
