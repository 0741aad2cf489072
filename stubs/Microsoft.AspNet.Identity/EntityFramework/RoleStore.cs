// Stand-in for Microsoft.AspNet.Identity.EntityFramework.RoleStore<TRole, TKey, TUserRole> (package
// Microsoft.AspNet.Identity.EntityFramework): the roles of an EF6 context. The context belongs to whoever made it, so
// disposing the store leaves it open.
using System;
using System.Data.Entity;
using System.Linq;

namespace Microsoft.AspNet.Identity.EntityFramework
{
    public class RoleStore<TRole, TKey, TUserRole> : IRoleStore<TRole, TKey>
        where TRole : IdentityRole<TKey, TUserRole>, new()
        where TUserRole : IdentityUserRole<TKey>, new()
    {
        public RoleStore(DbContext context)
        {
            if (context == null)
                throw new ArgumentNullException("context");
            Context = context;
        }

        public DbContext Context { get; private set; }

        public IQueryable<TRole> Roles
        {
            get { return Context.Set<TRole>(); }
        }

        public void Dispose()
        {
        }
    }
}
