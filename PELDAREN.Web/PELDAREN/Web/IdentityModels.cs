/*
 * Binds ASP.NET Identity to the application's own user, role, login, user-role and claim entity
 * types, keyed by Guid and stored through UserContext. The Create factories build each manager
 * from the per-request OWIN context, and the sign-in manager reuses the AppUserManager already
 * registered there. The role manager adds lookups between role names and ids.
 */
using System;
using System.Security.Claims;
using System.Threading.Tasks;
using Microsoft.AspNet.Identity;
using Microsoft.AspNet.Identity.EntityFramework;
using Microsoft.AspNet.Identity.Owin;
using Microsoft.Owin;
using Microsoft.Owin.Security;
using PELDAREN.ViewModels;
using PELDAREN.Models;
using System.Linq;
using System.Linq.Expressions;
namespace PELDAREN.Web
{
    #region Configure Identity
    public class AppUserStore : UserStore<MstUser, MstRole, Guid, MstUserLogin, MstUserRole,
        MstUserClaim>
    {
        public AppUserStore(UserContext context)
            : base(context)
        {
        }
    }

    public class AppRoleStore : RoleStore<MstRole, Guid, MstUserRole>
    {
        public AppRoleStore(UserContext context)
            : base(context)
        {
        }
    }

    public class ApplicationSignInManager : SignInManager<MstUser, Guid>
    {
        public ApplicationSignInManager(AppUserManager userManager, IAuthenticationManager authenticationManager)
            : base(userManager, authenticationManager) { }

        public override Task<ClaimsIdentity> CreateUserIdentityAsync(MstUser user)
        {
            // The cast holds because the only constructor accepts an AppUserManager.
            return user.GenerateUserIdentityAsync((AppUserManager)UserManager);
        }

        public static ApplicationSignInManager Create(IdentityFactoryOptions<ApplicationSignInManager> options, IOwinContext context)
        {
            // Depends on an AppUserManager already registered in the same OWIN context.
            return new ApplicationSignInManager(context.GetUserManager<AppUserManager>(), context.Authentication);
        }
    }

    // Configure the RoleManager used in the application. RoleManager is defined in the ASP.NET Identity core assembly
    public class AppRoleManager : RoleManager<MstRole, Guid>
    {
        public AppRoleManager(IRoleStore<MstRole, Guid> store)
            : base(store)
        {
        }

        public static AppRoleManager Create(IdentityFactoryOptions<AppRoleManager> options, IOwinContext context)
        {
            // The store uses the UserContext held in the OWIN context, so the role manager shares
            // the request's database context.
            var manager = new AppRoleManager(new AppRoleStore(context.Get<UserContext>()));
            return manager;
        }

        public Guid GetRoleIdByName(string role_name)
        {
            // Gives Guid.Empty when no role has that name.
            return Roles.Where(r => r.Name == role_name).Select(r => r.Id).FirstOrDefault();
        }

        public string GetRoleNameById(Guid role_id)
        {
            // Gives null when no role has that id.
            return Roles.Where(r => r.Id == role_id).Select(r => r.Name).FirstOrDefault();
        }
    }

    #endregion

}
