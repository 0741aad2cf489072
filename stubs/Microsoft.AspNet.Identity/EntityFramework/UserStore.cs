// Stand-in for Microsoft.AspNet.Identity.EntityFramework.UserStore<TUser, TRole, TKey, TUserLogin, TUserRole,
// TUserClaim> (package Microsoft.AspNet.Identity.EntityFramework): users, their password hashes, stamps, claims, roles
// and lockout kept through an EF6 context. User names, e-mail addresses and role names match without regard to case.
// Create and update save at once; claims and roles are added to the context and saved by the next update.
// The context belongs to whoever made it (per request: the OWIN context), so disposing the store leaves it open.
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Linq.Expressions;
using System.Security.Claims;
using System.Threading.Tasks;

namespace Microsoft.AspNet.Identity.EntityFramework
{
    /// <summary>
    /// Unlike the library's UserStore, this one implements no store of logins, phone numbers or
    /// two-factor settings, nor IQueryableUserStore.
    /// </summary>
    public class UserStore<TUser, TRole, TKey, TUserLogin, TUserRole, TUserClaim> :
        IUserPasswordStore<TUser, TKey>, IUserSecurityStampStore<TUser, TKey>, IUserEmailStore<TUser, TKey>,
        IUserClaimStore<TUser, TKey>, IUserRoleStore<TUser, TKey>, IUserLockoutStore<TUser, TKey>
        where TUser : IdentityUser<TKey, TUserLogin, TUserRole, TUserClaim>
        where TRole : IdentityRole<TKey, TUserRole>
        where TKey : IEquatable<TKey>
        where TUserLogin : IdentityUserLogin<TKey>, new()
        where TUserRole : IdentityUserRole<TKey>, new()
        where TUserClaim : IdentityUserClaim<TKey>, new()
    {
        public UserStore(DbContext context)
        {
            if (context == null)
                throw new ArgumentNullException("context");
            Context = context;
        }

        public DbContext Context { get; private set; }

        private DbSet<TUser> Users
        {
            get { return Context.Set<TUser>(); }
        }

        public Task CreateAsync(TUser user)
        {
            Users.Add(user);
            return Context.SaveChangesAsync();
        }

        public Task UpdateAsync(TUser user)
        {
            var entry = Context.Entry(user);
            if (entry.State == EntityState.Detached)
                entry.State = EntityState.Modified;
            return Context.SaveChangesAsync();
        }

        public Task<TUser> FindByIdAsync(TKey userId)
        {
            return Users.FindAsync(userId);
        }

        public Task<TUser> FindByNameAsync(string userName)
        {
            string name = userName.ToUpper();
            return Users.FirstOrDefaultAsync(u => u.UserName.ToUpper() == name);
        }

        public Task<TUser> FindByEmailAsync(string email)
        {
            string address = email.ToUpper();
            return Users.FirstOrDefaultAsync(u => u.Email.ToUpper() == address);
        }

        /// <summary>
        /// A null user gives a NullReferenceException here and in the other user methods, where the
        /// library throws ArgumentNullException.
        /// </summary>
        public Task SetPasswordHashAsync(TUser user, string passwordHash)
        {
            user.PasswordHash = passwordHash;
            return Task.FromResult(0);
        }

        public Task<string> GetPasswordHashAsync(TUser user)
        {
            return Task.FromResult(user.PasswordHash);
        }

        public Task SetSecurityStampAsync(TUser user, string stamp)
        {
            user.SecurityStamp = stamp;
            return Task.FromResult(0);
        }

        public Task<string> GetSecurityStampAsync(TUser user)
        {
            return Task.FromResult(user.SecurityStamp);
        }

        public async Task<IList<Claim>> GetClaimsAsync(TUser user)
        {
            var rows = await Context.Set<TUserClaim>().Where(Is<TUserClaim>(c => c.UserId, user.Id)).ToListAsync();
            return rows.Select(c => new Claim(c.ClaimType, c.ClaimValue)).ToList();
        }

        public Task AddClaimAsync(TUser user, Claim claim)
        {
            Context.Set<TUserClaim>().Add(new TUserClaim { UserId = user.Id, ClaimType = claim.Type, ClaimValue = claim.Value });
            return Task.FromResult(0);
        }

        public async Task AddToRoleAsync(TUser user, string roleName)
        {
            string name = roleName.ToUpper();
            var role = await Context.Set<TRole>().FirstOrDefaultAsync(r => r.Name.ToUpper() == name);
            if (role == null)
                throw new InvalidOperationException("Role " + roleName + " does not exist.");
            Context.Set<TUserRole>().Add(new TUserRole { UserId = user.Id, RoleId = role.Id });
        }

        public async Task<IList<string>> GetRolesAsync(TUser user)
        {
            var names = from userRole in Context.Set<TUserRole>().Where(Is<TUserRole>(r => r.UserId, user.Id))
                        join role in Context.Set<TRole>() on userRole.RoleId equals role.Id
                        select role.Name;
            return await names.ToListAsync();
        }

        public Task<bool> GetLockoutEnabledAsync(TUser user)
        {
            return Task.FromResult(user.LockoutEnabled);
        }

        public Task<DateTimeOffset> GetLockoutEndDateAsync(TUser user)
        {
            return Task.FromResult(user.LockoutEndDateUtc.HasValue
                ? new DateTimeOffset(DateTime.SpecifyKind(user.LockoutEndDateUtc.Value, DateTimeKind.Utc))
                : default(DateTimeOffset));
        }

        public Task SetLockoutEndDateAsync(TUser user, DateTimeOffset lockoutEnd)
        {
            // DateTimeOffset.MinValue is stored as that date here; the library stores null for it.
            user.LockoutEndDateUtc = lockoutEnd.UtcDateTime;
            return Task.FromResult(0);
        }

        public Task<int> IncrementAccessFailedCountAsync(TUser user)
        {
            user.AccessFailedCount++;
            return Task.FromResult(user.AccessFailedCount);
        }

        public Task ResetAccessFailedCountAsync(TUser user)
        {
            user.AccessFailedCount = 0;
            return Task.FromResult(0);
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// key == value for a generic key type; the value is read from a holder object so that EF sends it as a
        /// parameter.
        /// </summary>
        private static Expression<Func<T, bool>> Is<T>(Expression<Func<T, TKey>> key, TKey value)
        {
            var holder = Expression.Field(Expression.Constant(new KeyHolder { Value = value }), "Value");
            return Expression.Lambda<Func<T, bool>>(Expression.Equal(key.Body, holder), key.Parameters);
        }

        private sealed class KeyHolder
        {
            public TKey Value;
        }
    }
}
