using PELDAREN.Models;
using PELDAREN.ViewModels;
using System.Collections.Generic;
using System.Linq;

namespace PELDAREN.DAL
{
    /// <summary>
    /// Users (account with profile) as the mails and lists show them: name, e-mail address, organisation.
    /// </summary>
    public class MstUserDAL
    {
        private static IQueryable<MstUserViewModel> Users(DbEntities db)
        {
            return from login in db.t_mst_user_login
                   join u in db.t_mst_user on login.Id equals u.id_login
                   select new MstUserViewModel
                   {
                       id_user = u.id_user,
                       fullname = u.fullname,
                       emp_no = u.employee_number,
                       email_address = u.email_address ?? login.Email,
                       phone_no = u.phone_number,
                       id_org_type = u.id_org_type,
                       org_name = u.t_mst_organization.org_name,
                       username = login.UserName,
                       created_date = u.created_date
                   };
        }

        /// <summary>The user with this user name (e.g. the applicant who made a licence), or null.</summary>
        public static MstUserViewModel GetMstUserByUsername(string username)
        {
            using (var db = new DbEntities())
                return Users(db).FirstOrDefault(a => a.username == username);
        }

        /// <summary>The active users, by name.</summary>
        public static List<MstUserViewModel> GetMstUser()
        {
            using (var db = new DbEntities())
                return Users(db).Where(a => db.t_mst_user.Any(u => u.id_user == a.id_user && u.is_active == true))
                    .OrderBy(a => a.fullname).ToList();
        }

        /// <summary>
        /// The user who made the licence application with this registration number, with the licence type's name and
        /// the application's date; null when there is no such application.
        /// </summary>
        public static MstUserViewModel GetMstUserByRegNo(string reg_no)
        {
            using (var db = new DbEntities())
            {
                var license = db.t_trx_license.Where(a => a.reg_no == reg_no)
                    .Select(a => new { a.created_by, a.created_date, license_name = a.t_mst_lookup1.lookup_value }).FirstOrDefault();
                if (license == null)
                    return null;
                var user = Users(db).FirstOrDefault(a => a.username == license.created_by) ?? new MstUserViewModel { username = license.created_by };
                user.license_name = license.license_name;
                user.created_date = license.created_date;
                return user;
            }
        }
    }
}
