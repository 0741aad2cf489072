// Stand-in for Microsoft.AspNet.Identity.RoleManager<TRole, TKey> (package Microsoft.AspNet.Identity.Core).
using System;
using System.Linq;

namespace Microsoft.AspNet.Identity
{
    public class RoleManager<TRole, TKey> : IDisposable where TRole : class
    {
        public RoleManager(IRoleStore<TRole, TKey> store)
        {
            if (store == null)
                throw new ArgumentNullException("store");
            Store = store;
        }

        protected IRoleStore<TRole, TKey> Store { get; private set; }

        public IQueryable<TRole> Roles
        {
            get { return Store.Roles; }
        }

        public void Dispose()
        {
            // Each call disposes the store; the library's only the first.
            Store.Dispose();
        }
    }
}
