// Stand-in for Microsoft.AspNet.Identity.Owin.SignInManager<TUser, TKey> (package Microsoft.AspNet.Identity.Owin): signs a
// user in with the claims identity of CreateUserIdentityAsync through the authentication manager (the sign-in cookie),
// or checks a user name and password first. No two-factor sign-in is set up, so RequiresVerification never comes and
// rememberBrowser has nothing to remember.
using System;
using System.Security.Claims;
using System.Threading.Tasks;
using Microsoft.Owin.Security;

namespace Microsoft.AspNet.Identity.Owin
{
    public class SignInManager<TUser, TKey> : IDisposable where TUser : class, IUser<TKey> where TKey : IEquatable<TKey>
    {
        public SignInManager(UserManager<TUser, TKey> userManager, IAuthenticationManager authenticationManager)
        {
            if (userManager == null)
                throw new ArgumentNullException("userManager");
            if (authenticationManager == null)
                throw new ArgumentNullException("authenticationManager");
            UserManager = userManager;
            AuthenticationManager = authenticationManager;
            AuthenticationType = DefaultAuthenticationTypes.ApplicationCookie;
        }

        public string AuthenticationType { get; set; }

        public UserManager<TUser, TKey> UserManager { get; set; }

        public IAuthenticationManager AuthenticationManager { get; set; }

        public virtual Task<ClaimsIdentity> CreateUserIdentityAsync(TUser user)
        {
            return UserManager.CreateIdentityAsync(user, AuthenticationType);
        }

        public virtual async Task SignInAsync(TUser user, bool isPersistent, bool rememberBrowser)
        {
            var identity = await CreateUserIdentityAsync(user);
            AuthenticationManager.SignIn(new AuthenticationProperties { IsPersistent = isPersistent }, identity);
        }

        /// <summary>
        /// Failure for an unknown user or a wrong password, LockedOut while the user is locked out (a wrong password
        /// counts towards a lockout when shouldLockout), else the user is signed in.
        /// </summary>
        public virtual async Task<SignInStatus> PasswordSignInAsync(string userName, string password, bool isPersistent, bool shouldLockout)
        {
            var user = await UserManager.FindByNameAsync(userName);
            if (user == null)
                return SignInStatus.Failure;
            if (await UserManager.IsLockedOutAsync(user.Id))
                return SignInStatus.LockedOut;
            if (await UserManager.CheckPasswordAsync(user, password))
            {
                await UserManager.ResetAccessFailedCountAsync(user.Id);
                await SignInAsync(user, isPersistent, false);
                return SignInStatus.Success;
            }
            if (shouldLockout)
            {
                await UserManager.AccessFailedAsync(user.Id);
                if (await UserManager.IsLockedOutAsync(user.Id))
                    return SignInStatus.LockedOut;
            }
            return SignInStatus.Failure;
        }

        /// <summary>The managers are owned by the OWIN context of the request, which disposes them itself.</summary>
        public void Dispose()
        {
        }
    }
}
