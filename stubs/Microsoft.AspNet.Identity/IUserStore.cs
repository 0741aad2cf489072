// Stand-in for the user store interfaces of Microsoft.AspNet.Identity.Core: IUserStore (keep and find users) and the
// parts UserManager asks for when it needs them (passwords, security stamps, e-mail, claims, roles, lockout).
using System;
using System.Collections.Generic;
using System.Security.Claims;
using System.Threading.Tasks;

namespace Microsoft.AspNet.Identity
{
    /// <summary>
    /// The library's IUserStore also has DeleteAsync; this one has none.
    /// </summary>
    public interface IUserStore<TUser, in TKey> : IDisposable where TUser : class, IUser<TKey>
    {
        Task CreateAsync(TUser user);

        Task UpdateAsync(TUser user);

        Task<TUser> FindByIdAsync(TKey userId);

        Task<TUser> FindByNameAsync(string userName);
    }

    public interface IUserPasswordStore<TUser, in TKey> : IUserStore<TUser, TKey> where TUser : class, IUser<TKey>
    {
        Task SetPasswordHashAsync(TUser user, string passwordHash);

        Task<string> GetPasswordHashAsync(TUser user);
    }

    public interface IUserSecurityStampStore<TUser, in TKey> : IUserStore<TUser, TKey> where TUser : class, IUser<TKey>
    {
        Task SetSecurityStampAsync(TUser user, string stamp);

        Task<string> GetSecurityStampAsync(TUser user);
    }

    /// <summary>
    /// The library's IUserEmailStore also sets, reads and confirms the e-mail; this one only finds
    /// users by it.
    /// </summary>
    public interface IUserEmailStore<TUser, in TKey> : IUserStore<TUser, TKey> where TUser : class, IUser<TKey>
    {
        Task<TUser> FindByEmailAsync(string email);
    }

    public interface IUserClaimStore<TUser, in TKey> : IUserStore<TUser, TKey> where TUser : class, IUser<TKey>
    {
        Task<IList<Claim>> GetClaimsAsync(TUser user);

        Task AddClaimAsync(TUser user, Claim claim);
    }

    public interface IUserRoleStore<TUser, in TKey> : IUserStore<TUser, TKey> where TUser : class, IUser<TKey>
    {
        Task AddToRoleAsync(TUser user, string roleName);

        Task<IList<string>> GetRolesAsync(TUser user);
    }

    public interface IUserLockoutStore<TUser, in TKey> : IUserStore<TUser, TKey> where TUser : class, IUser<TKey>
    {
        Task<bool> GetLockoutEnabledAsync(TUser user);

        Task<DateTimeOffset> GetLockoutEndDateAsync(TUser user);

        Task SetLockoutEndDateAsync(TUser user, DateTimeOffset lockoutEnd);

        Task<int> IncrementAccessFailedCountAsync(TUser user);

        Task ResetAccessFailedCountAsync(TUser user);
    }
}
