/*
 * Reads and writes the personnel profile stored beside each login account. Add and the two Update
 * overloads each open their own DbEntities and save at once. The updates find the profile by its
 * login id and report a missing one through WebRptResult instead of throwing. The two grid methods
 * share GetPage, which joins accounts to profiles, filters by approval state, organisation and
 * search text, then sorts and cuts one page; the approved list then looks up mapped role names for
 * just that page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using PELDAREN.Models;
using PELDAREN.ViewModels;

namespace PELDAREN.Reports.WebReports
{
    /// <summary>
    /// The personnel profile (t_mst_user) kept beside each account (t_mst_user_login), and the
    /// user lists of the account pages.
    /// </summary>
    public static class UserManagementWebRpt
    {
        /// <summary>Adds the profile of a newly created account (model.Id is the account id).</summary>
        public static void Add(UserViewModel model)
        {
            using (DbEntities db = new DbEntities())
            {
                // id_user gets a fresh upper-case GUID string, while id_login ties the profile to
                // the account; Guid.Parse throws if model.Id is not a GUID, before anything is
                // saved.
                db.t_mst_user.Add(new t_mst_user
                {
                    id_user = Guid.NewGuid().ToString().ToUpper(),
                    id_login = Guid.Parse(model.Id),
                    username = model.username,
                    email_address = model.email,
                    fullname = model.full_name,
                    rank = model.Rank,
                    corps_code = model.CorpsCode,
                    nrp = model.Nrp,
                    position = model.Position,
                    status = model.Status,
                    is_external = model.isExternal,
                    agency = model.Agency,
                    agencyCode = model.AgencyCode,
                    is_active = true,
                    created_by = CurrentUserName(),
                    created_date = DateTime.Now
                });
                db.SaveChanges();
            }
        }

        /// <summary>Saves the profile form (EditProfile, EditUser) of the account model.Id.</summary>
        public static WebRptResult Update(UserViewModel model)
        {
            using (DbEntities db = new DbEntities())
            {
                Guid idLogin = Guid.Parse(model.Id);
                t_mst_user user = db.t_mst_user.FirstOrDefault(a => a.id_login == idLogin);
                // A missing profile returns a failure and changes nothing.
                if (user == null)
                    return new WebRptResult { Success = false, Message = "User profile not found" };

                // Each listed field takes the form's value as it is, nulls included; other
                // columns, such as username, agency and is_active, keep their values.
                user.fullname = model.full_name;
                user.email_address = model.email;
                user.nrp = model.Nrp;
                user.birth_place = model.BirthPlace;
                user.birth_date = model.BirthDate;
                user.gender = model.Gender;
                user.education = model.Education;
                user.home_address = model.HomeAddress;
                user.home_telp = model.HomeTelp;
                user.home_city = model.HomeCity;
                user.office_address = model.OfficeAddress;
                user.office_telp = model.OfficeTelp;
                user.rank = model.Rank;
                user.position = model.Position;
                user.corps_code = model.CorpsCode;
                user.status = model.Status;
                user.title_depan = model.titleDepan;
                user.title_belakang = model.titleBelakang;
                // updated_by is null when there is no current request.
                user.updated_by = CurrentUserName();
                user.updated_date = DateTime.Now;
                db.SaveChanges();
                return new WebRptResult { Success = true };
            }
        }

        /// <summary>Keeps the profile's e-mail address as the directory gave it at sign-in.</summary>
        public static WebRptResult Update(LoginViewModel model)
        {
            using (DbEntities db = new DbEntities())
            {
                // model.Id is matched to id_login directly, with no parsing.
                t_mst_user user = db.t_mst_user.FirstOrDefault(a => a.id_login == model.Id);
                if (user == null)
                    return new WebRptResult { Success = false, Message = "User profile not found" };

                user.email_address = model.Email;
                // The change is logged under model.UserName rather than the request's user.
                user.updated_by = model.UserName;
                user.updated_date = DateTime.Now;
                db.SaveChanges();
                return new WebRptResult { Success = true };
            }
        }

        /// <summary>One page of the approved accounts of an organisation, as the user grid binds them.</summary>
        public static object GetUserManagementList(string id_org, string srcValue, int pageIndex, int pageSize, string propertyOrder, bool isDesc)
        {
            int total;
            var rows = GetPage(true, id_org, srcValue, pageIndex, pageSize, propertyOrder, isDesc, out total);
            // Role names are looked up only for the ids on this page.
            Dictionary<Guid, string> roles = RoleNames(rows.Select(a => a.Id));
            // The anonymous shape the grid binds: TotalRow counts every match, while List holds
            // only this page.
            return new
            {
                TotalRow = total,
                List = rows.Select(a => new
                {
                    Id = a.Id.ToString(),
                    a.Email,
                    corps_code = a.CorpsCode,
                    status = a.Status,
                    nrp = a.Nrp,
                    username = a.UserName,
                    nama = a.Name,
                    role = roles.ContainsKey(a.Id) ? roles[a.Id] : a.Role
                }).ToList()
            };
        }

        /// <summary>One page of the accounts waiting for approval, as the approval grid binds them.</summary>
        public static object GetUserManagementAppList(string id_org, string srcValue, int pageIndex, int pageSize, string propertyOrder, bool isDesc)
        {
            int total;
            // false selects accounts awaiting approval; CorpsName, RankName and PositionName carry
            // corps_code, rank and position as stored.
            var rows = GetPage(false, id_org, srcValue, pageIndex, pageSize, propertyOrder, isDesc, out total);
            return new
            {
                TotalRow = total,
                List = rows.Select(a => new
                {
                    Id = a.Id.ToString(),
                    a.UserName,
                    CorpsName = a.CorpsCode,
                    a.Name,
                    a.Email,
                    RankName = a.Rank,
                    PositionName = a.Position
                }).ToList()
            };
        }

        /// <summary>
        /// Flat projection of one account joined to its profile, shared by both grids.
        /// </summary>
        private class UserRow
        {
            public Guid Id { get; set; }
            public string UserName { get; set; }
            public string Email { get; set; }
            public string Name { get; set; }
            public string Nrp { get; set; }
            public string CorpsCode { get; set; }
            public string Rank { get; set; }
            public string Position { get; set; }
            public string Status { get; set; }
            public string Role { get; set; }
            public DateTime? CreatedDate { get; set; }
        }

        private static List<UserRow> GetPage(bool approved, string id_org, string srcValue, int pageIndex, int pageSize, string propertyOrder, bool isDesc, out int total)
        {
            using (DbEntities db = new DbEntities())
            {
                // Inner join, so an account without a profile never appears; a null or empty
                // id_org drops the organisation filter.
                IQueryable<UserRow> query =
                    from l in db.t_mst_user_login
                    join u in db.t_mst_user on l.Id equals u.id_login
                    where l.IsApproved == approved && (string.IsNullOrEmpty(id_org) || u.id_org == id_org)
                    select new UserRow
                    {
                        // Role is the profile's own role name, used when no mapping exists.
                        Id = l.Id, UserName = l.UserName, Email = l.Email, Name = u.fullname, Nrp = u.nrp,
                        CorpsCode = u.corps_code, Rank = u.rank, Position = u.position, Status = u.status, Role = u.t_mst_role.role_name,
                        CreatedDate = l.created_date
                    };
                // Substring match on user name, full name, e-mail or nrp.
                if (!string.IsNullOrEmpty(srcValue))
                    query = query.Where(a => a.UserName.Contains(srcValue) || a.Name.Contains(srcValue) || a.Email.Contains(srcValue) || a.Nrp.Contains(srcValue));

                // Counted after the search filter but before paging, so it is the total the pager
                // needs.
                total = query.Count();
                // Only "username", in any case, sorts by user name; anything else, null included,
                // sorts by account creation date.
                if (string.Equals(propertyOrder, "username", StringComparison.OrdinalIgnoreCase))
                    query = isDesc ? query.OrderByDescending(a => a.UserName) : query.OrderBy(a => a.UserName);
                else
                    query = isDesc ? query.OrderByDescending(a => a.CreatedDate) : query.OrderBy(a => a.CreatedDate);

                // Pages count from 1, and a lower index is treated as 1: pageIndex 3 with pageSize
                // 10 skips 20 rows and takes 10. The ordering above is required, since LINQ to
                // Entities only pages sorted queries.
                return query.Skip((Math.Max(pageIndex, 1) - 1) * pageSize).Take(pageSize).ToList();
            }
        }

        /// <summary>The role name of each account, from its role mapping (else the grid shows its profile's role).</summary>
        private static Dictionary<Guid, string> RoleNames(IEnumerable<Guid> ids)
        {
            // Materialised so the Contains below becomes a SQL IN list.
            List<Guid> list = ids.ToList();
            using (DbEntities db = new DbEntities())
            {
                // Grouping runs in memory; an account with several mappings keeps the first one
                // returned, and the query sets no order.
                return db.t_mst_maping_user_role.Where(a => list.Contains(a.UserId))
                    .Select(a => new { a.UserId, a.t_mst_role.role_name }).ToList()
                    .GroupBy(a => a.UserId).ToDictionary(g => g.Key, g => g.First().role_name);
            }
        }

        private static string CurrentUserName()
        {
            // The null-conditional chain yields null instead of throwing outside a request or
            // without an identity.
            return HttpContext.Current?.User?.Identity?.Name;
        }
    }
}
