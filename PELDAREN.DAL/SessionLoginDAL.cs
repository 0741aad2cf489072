/*
 * Builds a session view model for a user from the rows of the stored procedure
 * sp_get_user_approval_group, keeping only the first row. The two GetCurrentUser overloads share
 * the same projection, but the second first requires a matching row in t_mst_user_login. Null
 * organisation, role and group code values become empty strings, and the role is turned into a
 * string.
 */
using System.Linq;
using PELDAREN.Models;
using System.Linq.Expressions;
using System.Web;
using System.Net.Mail;
using PELDAREN.ViewModels;
using System.Data;
using System.Data.SqlClient;
using System.Data.Entity.Infrastructure;
using System.Security.Cryptography;
using PELDAREN.Services;
using System.Web.Routing;
using System.Web.Script.Serialization;

namespace PELDAREN.DAL
{
    public class SessionLoginDAL
    {
        public static SessionLoginViewModel GetCurrentUser(string username)
        {
            SessionLoginViewModel GetSession = new SessionLoginViewModel();
            using (var context = new DbEntities())
            {
                // FirstOrDefault replaces the freshly created model, so this overload returns null
                // when the procedure yields no rows.
                GetSession = (from a in context.sp_get_user_approval_group(username) 
                              select new SessionLoginViewModel()
                              {
                                  id_user = a.id_user,
                                  id_org = a.id_org == null ? "" : a.id_org,
                                  id_role = a.id_role == null ? "" : a.id_role.ToString(),
                                  approval_code = a.group_code == null ? "" : a.group_code
                              }).FirstOrDefault();
            }
            return GetSession;
        }

        public static SessionLoginViewModel GetCurrentUser(string username, string password)
        {
            SessionLoginViewModel GetSession = new SessionLoginViewModel();
            using (var context = new DbEntities())
            {
                // The given password is compared as is with the stored PasswordHash column, so
                // callers must pass the value in the same form as stored.
                var UserLogin = context.t_mst_user_login.Where(x => x.UserName == username && x.PasswordHash == password).FirstOrDefault();
                if (UserLogin != null)
                    GetSession = (from a in context.sp_get_user_approval_group(username)
                                  select new SessionLoginViewModel()
                                  {
                                      id_user = a.id_user,
                                      id_org = a.id_org == null ? "" : a.id_org,
                                      id_role = a.id_role == null ? "" : a.id_role.ToString(),
                                      approval_code = a.group_code == null ? "" : a.group_code
                                  }).FirstOrDefault();
            }
            // No matching login leaves the empty model created above rather than null; a matching
            // login with no procedure rows gives null.
            return GetSession;
        }
    }
}
