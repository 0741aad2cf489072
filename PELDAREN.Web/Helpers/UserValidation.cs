/*
 * Queries and checks run before an account is created. They test whether a user name or e-mail is
 * already stored, each query on its own DbEntities, and whether an address falls outside the
 * listed free mail domains.
 */
using System;
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;
using PELDAREN.Models;

namespace PELDAREN.Helpers
{
    /// <summary>
    /// Checks made before a user account is created.
    /// </summary>
    public static class UserValidation
    {
        /// <summary>Free mail providers: an account must use the address of its organisation.</summary>
        private static readonly string[] PublicMailDomains =
        {
            "gmail.com", "googlemail.com", "yahoo.com", "yahoo.co.id", "ymail.com", "rocketmail.com",
            "hotmail.com", "outlook.com", "live.com", "msn.com", "aol.com", "icloud.com", "me.com", "mail.com", "gmx.com", "zoho.com"
        };

        public static async Task<bool> UsernameIsExist(string username)
        {
            using (DbEntities db = new DbEntities())
                return await db.t_mst_user_login.AnyAsync(a => a.UserName == username);
        }

        public static async Task<bool> EmailIsExist(string email)
        {
            using (DbEntities db = new DbEntities())
                return await db.t_mst_user_login.AnyAsync(a => a.Email == email);
        }

        public static Task<bool> IsMailCorporate(string email)
        {
            int at = (email ?? string.Empty).LastIndexOf('@');
            bool corporate = at > 0 && at < email.Length - 1
                && !PublicMailDomains.Contains(email.Substring(at + 1).Trim(), StringComparer.OrdinalIgnoreCase);
            return Task.FromResult(corporate);
        }
    }
}
