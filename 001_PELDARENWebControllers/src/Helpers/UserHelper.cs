using System.Linq;
using PELDAREN.Models;

namespace PELDAREN.Helpers
{
    public static class UserHelper
    {
        /// <summary>
        /// The id of the signed-in user's account (t_mst_user_login.Id), or null when no account has
        /// that user name.
        /// </summary>
        public static string GetCurrentUserId(string username)
        {
            using (DbEntities db = new DbEntities())
            {
                return db.t_mst_user_login.Where(a => a.UserName == username)
                    .Select(a => a.Id).ToList()
                    .Select(id => id.ToString()).FirstOrDefault();
            }
        }
    }
}
