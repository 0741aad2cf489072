using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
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

        /// <summary>
        /// The account's roles (t_mst_maping_user_role) and its profile's role (t_mst_user.id_role), which is where
        /// "Add internal user" puts it.
        /// </summary>
        public override async Task<IList<string>> GetRolesAsync(Guid userId)
        {
            var roles = await base.GetRolesAsync(userId);
            using (var db = new DbEntities())
            {
                string profileRole = db.t_mst_user.Where(u => u.id_login == userId).Select(u => u.t_mst_role.Name).FirstOrDefault();
                if (profileRole != null && !roles.Contains(profileRole))
                    roles.Add(profileRole);
            }
            return roles;
        }

        /// <summary>The manager of one request, over the request's UserContext (registered before it).</summary>
        public static AppUserManager Create(IdentityFactoryOptions<AppUserManager> options, IOwinContext context)
        {
            return new AppUserManager(new AppUserStore(context.Get<UserContext>()));
        }
    }
}
