// Stand-in for Microsoft.AspNet.Identity.UserManagerExtensions (package Microsoft.AspNet.Identity.Core): blocking forms
// of UserManager methods. The work runs on a pool thread, so waiting for it cannot deadlock on the request's context.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Microsoft.AspNet.Identity
{
    public static class UserManagerExtensions
    {
        public static TUser FindByEmail<TUser, TKey>(this UserManager<TUser, TKey> manager, string email)
            where TUser : class, IUser<TKey> where TKey : IEquatable<TKey>
        {
            return Task.Run(() => manager.FindByEmailAsync(email)).GetAwaiter().GetResult();
        }

        public static IList<string> GetRoles<TUser, TKey>(this UserManager<TUser, TKey> manager, TKey userId)
            where TUser : class, IUser<TKey> where TKey : IEquatable<TKey>
        {
            return Task.Run(() => manager.GetRolesAsync(userId)).GetAwaiter().GetResult();
        }
    }
}
