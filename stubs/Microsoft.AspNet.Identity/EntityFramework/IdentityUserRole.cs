// Stand-in for Microsoft.AspNet.Identity.EntityFramework.IdentityUserRole<TKey> (package
// Microsoft.AspNet.Identity.EntityFramework): a user's membership of a role; the two ids are its key.
namespace Microsoft.AspNet.Identity.EntityFramework
{
    public class IdentityUserRole<TKey>
    {
        public TKey UserId { get; set; }

        public TKey RoleId { get; set; }
    }
}
