// Stand-in for Microsoft.AspNet.Identity.EntityFramework.IdentityRole<TKey, TUserRole> (package
// Microsoft.AspNet.Identity.EntityFramework): a role row and its user links.
using System.Collections.Generic;

namespace Microsoft.AspNet.Identity.EntityFramework
{
    public class IdentityRole<TKey, TUserRole> where TUserRole : IdentityUserRole<TKey>
    {
        public IdentityRole()
        {
            Users = new List<TUserRole>();
        }

        public TKey Id { get; set; }

        public string Name { get; set; }

        public ICollection<TUserRole> Users { get; private set; }
    }
}
