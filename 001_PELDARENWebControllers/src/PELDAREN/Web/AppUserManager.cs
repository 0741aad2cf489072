using System;
using Microsoft.AspNet.Identity;
using Microsoft.AspNet.Identity.Owin;
using Microsoft.Owin;
using PELDAREN.Models;
using PELDAREN.ViewModels;

namespace PELDAREN.Web
{
    /// <summary>
    /// The application's user manager: MstUser accounts with Guid ids, kept in UserContext.
    /// </summary>
    public class AppUserManager : UserManager<MstUser, Guid>
    {
        public AppUserManager(IUserStore<MstUser, Guid> store)
            : base(store)
        {
        }

        /// <summary>The manager of one request, over the request's UserContext (registered before it).</summary>
        public static AppUserManager Create(IdentityFactoryOptions<AppUserManager> options, IOwinContext context)
        {
            return new AppUserManager(new AppUserStore(context.Get<UserContext>()));
        }
    }
}
