using System.Linq;
using System.Web;
using PELDAREN.Models;

namespace PELDAREN.Helpers
{
    public static class SessionLoginHelper
    {
        /// <summary>
        /// Whether the signed-in user of the current request is an external user (an applicant's account,
        /// t_mst_user_login.IdUserType USREX) rather than internal staff (USRIN).
        /// </summary>
        public static bool IsExnternal()
        {
            string username = HttpContext.Current.User.Identity.Name;
            using (DbEntities db = new DbEntities())
                return db.t_mst_user_login.Any(a => a.UserName == username && a.IdUserType == "USREX");
        }
    }
}
