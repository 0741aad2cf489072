// Stand-in for Microsoft.AspNet.Identity.UserManager<TUser, TKey> (package Microsoft.AspNet.Identity.Core): creates
// and changes users through the store, hashes and checks passwords, adds claims and roles, counts failed sign-ins and
// builds the claims identity of a signed-in user (id, name, identity provider, roles and the user's stored claims).
// A user needs a user name that no other user has; a password needs at least 6 characters, and
// changing it needs the current one.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Security.Claims;
using System.Text;
using System.Threading.Tasks;
using System.Web.Security;

namespace Microsoft.AspNet.Identity
{
    public class UserManager<TUser, TKey> : IDisposable where TUser : class, IUser<TKey> where TKey : IEquatable<TKey>
    {
        public UserManager(IUserStore<TUser, TKey> store)
        {
            if (store == null)
                throw new ArgumentNullException("store");
            Store = store;
            PasswordHasher = new PasswordHasher();
            MaxFailedAccessAttemptsBeforeLockout = 5;
            DefaultAccountLockoutTimeSpan = TimeSpan.FromMinutes(5);
        }

        protected internal IUserStore<TUser, TKey> Store { get; set; }

        public PasswordHasher PasswordHasher { get; set; }

        public int MaxFailedAccessAttemptsBeforeLockout { get; set; }

        public TimeSpan DefaultAccountLockoutTimeSpan { get; set; }

        /// <summary>
        /// The library also turns lockout on for a new user when UserLockoutEnabledByDefault is
        /// set; this stub has no such setting, so lockout stays as the user object has it.
        /// </summary>
        public virtual async Task<IdentityResult> CreateAsync(TUser user)
        {
            var result = await ValidateUserAsync(user);
            if (!result.Succeeded)
                return result;
            var stamps = Store as IUserSecurityStampStore<TUser, TKey>;
            if (stamps != null)
                await stamps.SetSecurityStampAsync(user, Guid.NewGuid().ToString());
            await Store.CreateAsync(user);
            return IdentityResult.Success;
        }

        public virtual async Task<IdentityResult> CreateAsync(TUser user, string password)
        {
            // A null password fails here; the library throws ArgumentNullException.
            if (password == null || password.Length < 6)
                return IdentityResult.Failed("Passwords must be at least 6 characters.");
            await Part<IUserPasswordStore<TUser, TKey>>().SetPasswordHashAsync(user, PasswordHasher.HashPassword(password));
            return await CreateAsync(user);
        }

        public virtual async Task<IdentityResult> UpdateAsync(TUser user)
        {
            var result = await ValidateUserAsync(user);
            if (!result.Succeeded)
                return result;
            await Store.UpdateAsync(user);
            return IdentityResult.Success;
        }

        public virtual Task<TUser> FindByIdAsync(TKey userId)
        {
            return Store.FindByIdAsync(userId);
        }

        public virtual Task<TUser> FindByNameAsync(string userName)
        {
            return Store.FindByNameAsync(userName);
        }

        public virtual Task<TUser> FindByEmailAsync(string email)
        {
            return Part<IUserEmailStore<TUser, TKey>>().FindByEmailAsync(email);
        }

        public virtual async Task<bool> CheckPasswordAsync(TUser user, string password)
        {
            if (user == null)
                return false;
            string hash = await Part<IUserPasswordStore<TUser, TKey>>().GetPasswordHashAsync(user);
            return PasswordHasher.VerifyHashedPassword(hash, password) == PasswordVerificationResult.Success;
        }

        public virtual async Task<IdentityResult> ChangePasswordAsync(TKey userId, string currentPassword, string newPassword)
        {
            var user = await FindOrThrowAsync(userId);
            if (!await CheckPasswordAsync(user, currentPassword))
                return IdentityResult.Failed("Incorrect password.");
            if (newPassword == null || newPassword.Length < 6)
                return IdentityResult.Failed("Passwords must be at least 6 characters.");
            // The library gives the user a new security stamp after a password change; this stub
            // keeps the old one.
            await Part<IUserPasswordStore<TUser, TKey>>().SetPasswordHashAsync(user, PasswordHasher.HashPassword(newPassword));
            return await UpdateAsync(user);
        }

        public virtual async Task<IdentityResult> AddClaimAsync(TKey userId, Claim claim)
        {
            var user = await FindOrThrowAsync(userId);
            await Part<IUserClaimStore<TUser, TKey>>().AddClaimAsync(user, claim);
            return await UpdateAsync(user);
        }

        public virtual async Task<IdentityResult> AddToRoleAsync(TKey userId, string role)
        {
            var user = await FindOrThrowAsync(userId);
            var roles = Part<IUserRoleStore<TUser, TKey>>();
            if ((await roles.GetRolesAsync(user)).Contains(role))
                return IdentityResult.Failed("User already in role.");
            await roles.AddToRoleAsync(user, role);
            return await UpdateAsync(user);
        }

        public virtual async Task<IList<string>> GetRolesAsync(TKey userId)
        {
            return await Part<IUserRoleStore<TUser, TKey>>().GetRolesAsync(await FindOrThrowAsync(userId));
        }

        /// <summary>
        /// A token for the user's e-mail confirmation link: the time, the user id and the user's security stamp,
        /// protected with the site's machine key.
        /// </summary>
        public virtual async Task<string> GenerateEmailConfirmationTokenAsync(TKey userId)
        {
            // The library's method makes the token with UserTokenProvider and throws
            // NotSupportedException when none is set; this stub needs none and protects its own
            // data with the machine key.
            var user = await FindOrThrowAsync(userId);
            string stamp = await Part<IUserSecurityStampStore<TUser, TKey>>().GetSecurityStampAsync(user);
            var data = Encoding.UTF8.GetBytes(DateTime.UtcNow.Ticks + "|" + userId + "|" + stamp);
            return Convert.ToBase64String(MachineKey.Protect(data, "EmailConfirmation"));
        }

        public virtual async Task<ClaimsIdentity> CreateIdentityAsync(TUser user, string authenticationType)
        {
            var identity = new ClaimsIdentity(authenticationType);
            identity.AddClaim(new Claim(ClaimTypes.NameIdentifier, Convert.ToString(user.Id, CultureInfo.InvariantCulture)));
            identity.AddClaim(new Claim(ClaimTypes.Name, user.UserName));
            // MVC's anti-forgery tokens of a signed-in user need the id and the identity provider.
            identity.AddClaim(new Claim("http://schemas.microsoft.com/accesscontrolservice/2010/07/claims/identityprovider", "ASP.NET Identity"));
            // The library's ClaimsIdentityFactory also adds a security stamp claim when the store
            // keeps stamps; this stub adds none.
            if (Store is IUserRoleStore<TUser, TKey>)
                foreach (string role in await GetRolesAsync(user.Id))
                    identity.AddClaim(new Claim(ClaimTypes.Role, role));
            var claims = Store as IUserClaimStore<TUser, TKey>;
            if (claims != null)
                identity.AddClaims(await claims.GetClaimsAsync(user));
            return identity;
        }

        public virtual async Task<bool> IsLockedOutAsync(TKey userId)
        {
            var user = await FindOrThrowAsync(userId);
            var lockout = Part<IUserLockoutStore<TUser, TKey>>();
            return await lockout.GetLockoutEnabledAsync(user) && await lockout.GetLockoutEndDateAsync(user) > DateTimeOffset.UtcNow;
        }

        /// <summary>
        /// Counts a failed sign-in; the failure that reaches MaxFailedAccessAttemptsBeforeLockout locks the user out
        /// for DefaultAccountLockoutTimeSpan and starts the count again.
        /// </summary>
        public virtual async Task<IdentityResult> AccessFailedAsync(TKey userId)
        {
            var user = await FindOrThrowAsync(userId);
            var lockout = Part<IUserLockoutStore<TUser, TKey>>();
            if (await lockout.IncrementAccessFailedCountAsync(user) >= MaxFailedAccessAttemptsBeforeLockout)
            {
                await lockout.SetLockoutEndDateAsync(user, DateTimeOffset.UtcNow.Add(DefaultAccountLockoutTimeSpan));
                await lockout.ResetAccessFailedCountAsync(user);
            }
            return await UpdateAsync(user);
        }

        public virtual async Task<IdentityResult> ResetAccessFailedCountAsync(TKey userId)
        {
            var user = await FindOrThrowAsync(userId);
            await Part<IUserLockoutStore<TUser, TKey>>().ResetAccessFailedCountAsync(user);
            return await UpdateAsync(user);
        }

        public void Dispose()
        {
            Store.Dispose();
        }

        /// <summary>
        /// Only an empty name and a name taken by another user fail here; the library's default
        /// UserValidator also refuses names that are not alphanumeric.
        /// </summary>
        private async Task<IdentityResult> ValidateUserAsync(TUser user)
        {
            if (string.IsNullOrWhiteSpace(user.UserName))
                return IdentityResult.Failed("Name cannot be null or empty.");
            var owner = await FindByNameAsync(user.UserName);
            if (owner != null && !owner.Id.Equals(user.Id))
                return IdentityResult.Failed("Name " + user.UserName + " is already taken.");
            return IdentityResult.Success;
        }

        private async Task<TUser> FindOrThrowAsync(TKey userId)
        {
            var user = await FindByIdAsync(userId);
            if (user == null)
                throw new InvalidOperationException("UserId not found.");
            return user;
        }

        private TPart Part<TPart>() where TPart : class
        {
            var part = Store as TPart;
            if (part == null)
                throw new NotSupportedException("The user store does not implement " + typeof(TPart).Name + ".");
            return part;
        }
    }
}
