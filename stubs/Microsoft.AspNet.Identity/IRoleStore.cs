// Stand-in for Microsoft.AspNet.Identity.IRoleStore<TRole, TKey> (package Microsoft.AspNet.Identity.Core): the roles
// RoleManager queries.
using System;
using System.Linq;

namespace Microsoft.AspNet.Identity
{
    public interface IRoleStore<TRole, in TKey> : IDisposable where TRole : class
    {
        IQueryable<TRole> Roles { get; }
    }
}
