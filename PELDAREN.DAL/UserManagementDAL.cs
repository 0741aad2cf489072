/*
 * Reads and updates user accounts for sign-in, menus and the account approval pages, pairing each
 * login row with its profile row by id_login. Readers project into view models inside a context
 * opened per call. Several wrap synchronous work in Task.FromResult, so the query finishes before
 * the context is disposed. The approval lists share one projection, ApprovalRows, which Page
 * filters, counts, sorts by a property chosen by name and cuts into pages in memory. Approve and
 * ReviseUserAsync set IsApproved and IsRevised on tracked rows and save them, which moves an
 * account out of or back into the waiting lists.
 */
using PELDAREN.Models;
using PELDAREN.ViewModels;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace PELDAREN.DAL
{
    /// <summary>
    /// Accounts (t_mst_user_login) with their profiles (t_mst_user): the signed-in user, the menus of a role, and the
    /// lists and steps of the account approval pages. An account waits for approval until IsApproved; a revised one
    /// carries the administrator's ReviseNote.
    /// </summary>
    public class UserManagementDAL
    {
        /// <summary>
        /// The string ApproveUserAsync and RevisiUserAsync return on success; failure gives null
        /// rather than another string.
        /// </summary>
        private const string Approved = "sukses";

        /// <summary>
        /// The signed-in user: account, profile, role (is_sa), organisation and first approval group; null when the
        /// account has no profile (not registered in this application).
        /// </summary>
        public static CurrentUserViewModel GetCurrentUser(string username)
        {
            using (var db = new DbEntities())
            {
                // An inner join, so a login with no t_mst_user row yields null below. is_sa and
                // id_user_group are correlated subqueries sent in the same SQL. id_user_group
                // takes the first mapping for the profile's own organisation, with no order and
                // regardless of is_active, and is null when there is none.
                var user = (from login in db.t_mst_user_login
                            join u in db.t_mst_user on login.Id equals u.id_login
                            where login.UserName == username
                            select new
                            {
                                // login.is_active == true turns a null flag into false.
                                login.Id,
                                u.fullname,
                                u.id_org_type,
                                u.id_org,
                                u.id_role,
                                u.id_user,
                                u.agency,
                                u.agencyCode,
                                is_active = login.is_active == true,
                                org_name = u.t_mst_organization.org_name,
                                is_sa = db.t_mst_role.Any(r => r.Id == u.id_role && r.is_sa),
                                id_user_group = db.t_map_user_org.Where(m => m.id_user == u.id_user && m.id_org == u.id_org)
                                    .Select(m => m.id_user_group).FirstOrDefault()
                            }).FirstOrDefault();
                // Returning here skips the approval-group query for accounts without a profile.
                if (user == null)
                    return null;

                // Among the user's active memberships in active groups, the lowest group_code
                // wins, so codes B2 and A1 give A1. With no membership, both group fields stay
                // null.
                var group = (from m in db.t_mst_approval_group_member
                             join g in db.t_mst_approval_group on m.id_approval_group equals g.id_approval_group
                             where m.id_user == user.id_user && m.is_active == true && g.is_active == true
                             orderby g.group_code
                             select new { g.id_approval_group, g.group_code }).FirstOrDefault();

                // id_role is a nullable Guid, written out as its string form or null.
                return new CurrentUserViewModel
                {
                    Id = user.Id.ToString(),
                    FullName = user.fullname,
                    id_org_type = user.id_org_type,
                    id_org = user.id_org,
                    id_role = user.id_role.HasValue ? user.id_role.Value.ToString() : null,
                    id_group_approval = group != null ? group.id_approval_group : null,
                    group_code = group != null ? group.group_code : null,
                    is_sa = user.is_sa,
                    id_user = user.id_user,
                    id_user_group = user.id_user_group,
                    id_org_desc = user.org_name,
                    agency = user.agency,
                    agencyCode = user.agencyCode,
                    is_active = user.is_active
                };
            }
        }

        public static Task<CurrentUserViewModel> GetCurrentUserAsync(string username)
        {
            // Runs the whole query synchronously and wraps the result, so the task is already
            // complete when returned.
            return Task.FromResult(GetCurrentUser(username));
        }

        /// <summary>The user's place in an organisation (t_map_user_org); null when the user is not in it.</summary>
        public static MstUserOrgViewModel GetCurrentUserRole(string id_org, string id_user)
        {
            using (var db = new DbEntities())
            {
                // is_active is an integer flag in this table, so only rows holding 1 count;
                // id_user_group is stored as text.
                string group = db.t_map_user_org.Where(a => a.id_org == id_org && a.id_user == id_user && a.is_active == 1)
                    .Select(a => a.id_user_group).FirstOrDefault();
                if (group == null)
                    return null;
                int id_user_group;
                // A stored group that is not an integer, such as "x", leaves 0 after TryParse,
                // while "3" gives 3; so a found row never returns null.
                int.TryParse(group, out id_user_group);
                return new MstUserOrgViewModel { id_user_group = id_user_group };
            }
        }

        /// <summary>The user group, or null when no active user of any organisation is in it.</summary>
        public static UserGroupViewModel GetUserRoleById(int id_user_group)
        {
            // id_user_group is stored as text in t_map_user_org, so the number is compared in its
            // string form, with 4 matching "4".
            string group = id_user_group.ToString();
            // The returned model carries no data; only whether it is null matters.
            using (var db = new DbEntities())
                return db.t_map_user_org.Any(a => a.id_user_group == group && a.is_active == 1) ? new UserGroupViewModel() : null;
        }

        /// <summary>
        /// The menus of the role with this name (the signed-in user's role claim): its top menus in their order, each
        /// with its sub-menus of the role.
        /// </summary>
        public static List<MstMenuViewModel> GetUserMenu(string role)
        {
            using (var db = new DbEntities())
            {
                // Distinct drops a menu reached through more than one role mapping or more than
                // one role of that name. ToList ends the SQL part, so MstMenuDAL.ToViewModel runs
                // in memory on rows already in menu_order.
                var menus = (from r in db.t_mst_role
                             join rm in db.t_mst_mapping_role_menu on r.Id equals rm.id_role
                             join m in db.t_mst_menu on rm.id_menu equals m.id_menu
                             where r.Name == role && r.is_active && m.is_active
                             select m).Distinct().OrderBy(m => m.menu_order).ToList()
                             .Select(MstMenuDAL.ToViewModel).ToList();
                // Every menu, nested or top, gets its children from among the role's menus. They
                // are compared as strings because parent_id is nullable and id_menu is text. Where
                // keeps menu_order within each child list.
                foreach (var menu in menus)
                    menu.ChildMenu = menus.Where(c => c.parent_id.HasValue && c.parent_id.Value.ToString() == menu.id_menu).ToList();
                // A top-level menu is one with no parent, or whose parent the role cannot see.
                // Menus 1, 5 (parent 1) and 9 (parent 3, not granted) return 1 and 9, with 5
                // appearing only under 1. Child lists refer to the same objects, so deeper levels
                // nest as well.
                return menus.Where(m => !m.parent_id.HasValue || !menus.Any(p => p.id_menu == m.parent_id.Value.ToString())).ToList();
            }
        }

        /// <summary>The active approval groups as choices: id_lookup is the group id, lookup_value its name.</summary>
        public static async Task<List<MstLookupViewModel>> GetAllApprovalGroupAsync()
        {
            using (var db = new DbEntities())
            {
                // Awaited inside the using block, so the context stays open until ToListAsync has
                // read the rows.
                return await db.t_mst_approval_group.Where(a => a.is_active == true).OrderBy(a => a.group_name)
                    .Select(a => new MstLookupViewModel { id_lookup = a.id_approval_group, lookup_value = a.group_name })
                    .ToListAsync();
            }
        }

        /// <summary>The name of the organisation of the account's profile; empty when it has none.</summary>
        public static string GetOrganizationNameByLoginID(string id_login)
        {
            // Guid.Parse throws FormatException for text that is not a Guid, before any query is
            // sent.
            Guid id = Guid.Parse(id_login);
            using (var db = new DbEntities())
            {
                // org_name comes through the profile's organisation navigation; a missing profile
                // and a missing organisation both give null, which becomes empty here.
                return db.t_mst_user.Where(a => a.id_login == id).Select(a => a.t_mst_organization.org_name).FirstOrDefault()
                    ?? string.Empty;
            }
        }

        /// <summary>The signed-in user's account and profile, as the profile page shows it.</summary>
        public static async Task<UserViewModel> GetUsersProfileAsync(string username)
        {
            using (var db = new DbEntities())
            {
                // FirstOrDefaultAsync yields Guid.Empty when no login has this user name, so that
                // value marks the not-found case.
                Guid id = await db.t_mst_user_login.Where(a => a.UserName == username).Select(a => a.Id).FirstOrDefaultAsync();
                // GetUser runs synchronously on the same context, which is still open inside the
                // using block.
                return id == Guid.Empty ? null : GetUser(db, id);
            }
        }

        /// <summary>The account and profile for the user forms; null when the id is no account's.</summary>
        public static Task<UserViewModel> GetUserByIdAsync(string id)
        {
            Guid id_login;
            // TryParse turns a malformed id into a null result instead of an exception.
            if (!Guid.TryParse(id, out id_login))
                return Task.FromResult<UserViewModel>(null);
            // Task.FromResult evaluates GetUser at once, so the query finishes before the context
            // is disposed.
            using (var db = new DbEntities())
                return Task.FromResult(GetUser(db, id_login));
        }

        private static UserViewModel GetUser(DbEntities db, Guid id_login)
        {
            // A left join, so an account without a profile still yields a row. Its profile fields
            // are null, and full_name and phone_number fall back to the login's own values. If one
            // login has several profiles, each gives a row and FirstOrDefault keeps one.
            return (from login in db.t_mst_user_login
                    from u in db.t_mst_user.Where(a => a.id_login == login.Id).DefaultIfEmpty()
                    where login.Id == id_login
                    select new UserViewModel
                    {
                        // OrganizationName and id_org_value both take the organisation's name. Id
                        // is the login Guid as text, while id_login keeps the Guid.
                        Id = login.Id.ToString(),
                        id_login = login.Id,
                        id_user_type = login.IdUserType,
                        username = login.UserName,
                        email = login.Email,
                        full_name = u.fullname ?? login.FullName,
                        phone_number = u.phone_number ?? login.PhoneNumber,
                        org_type = u.id_org_type,
                        id_org = u.id_org,
                        id_org_value = u.t_mst_organization.org_name,
                        OrganizationName = u.t_mst_organization.org_name,
                        id_reg = u.id_reg,
                        id_role = u.id_role,
                        id_org_other_value = u.id_org_other_value,
                        employee_number = u.employee_number,
                        mobile_number = u.mobile_number,
                        fax_number = u.fax_number,
                        npwp_number = u.npwp_number,
                        extension_number = u.extension_number,
                        id_gender = u.id_gender,
                        place_of_birth = u.place_of_birth,
                        date_of_birth = u.date_of_birth,
                        id_nationality = u.id_nationality,
                        id_state = u.id_state,
                        id_district = u.id_district,
                        id_subdist = u.id_subdist,
                        id_village = u.id_village,
                        address = u.address,
                        address_rt = u.address_rt,
                        address_rw = u.address_rw,
                        pos_code = u.pos_code,
                        id_card_number = u.id_card_number,
                        image_user = login.image_user,
                        is_approved = login.IsApproved,
                        is_revised = login.IsRevised,
                        EmailConfirmed = login.EmailConfirmed,
                        IsActive = login.is_active == true,
                        isExternal = u.is_external,
                        MaritalStatus = u.maritalstatus,
                        Gender = u.gender,
                        Status = u.status
                    }).FirstOrDefault();
        }

        /// <summary>An account with its profile for the approval pages; null when the id is no account's.</summary>
        public static Task<UserApprovalViewModel> GetUserApprovalByIdAsync(string id)
        {
            Guid id_login;
            // TryParse turns a malformed id into a null result instead of an exception.
            if (!Guid.TryParse(id, out id_login))
                return Task.FromResult<UserApprovalViewModel>(null);
            // The predicate on the projected query still runs in SQL against login.Id, and it runs
            // before the context is disposed.
            using (var db = new DbEntities())
                return Task.FromResult(ApprovalRows(db).FirstOrDefault(a => a.id_login == id_login));
        }

        /// <summary>
        /// One page of all accounts (1-based pageIndex), narrowed to an organisation and to a user name, name or
        /// e-mail containing srcValue, ordered by the named UserApprovalViewModel property; totalRow counts them all.
        /// </summary>
        public static Task<List<UserApprovalViewModel>> GetUserApprovalAllAsync(ref int totalRow, int pageIndex, int pageSize,
            string id_org = null, string srcValue = null, string propertyOrder = "username", bool isDesc = false)
        {
            // The method is not async, so the ref totalRow is filled while Page runs, before the
            // completed task is returned.
            using (var db = new DbEntities())
                return Task.FromResult(Page(ApprovalRows(db), ref totalRow, pageIndex, pageSize, id_org, srcValue, propertyOrder, isDesc));
        }

        /// <summary>As GetUserApprovalAllAsync, over the accounts that wait for approval.</summary>
        public static Task<List<UserApprovalViewModel>> GetUserApprovedAsync(ref int totalRow, int pageIndex, int pageSize,
            string id_org = null, string srcValue = null, string propertyOrder = "username", bool isDesc = false)
        {
            // Only accounts with IsApproved false are paged: new accounts and those
            // ReviseUserAsync sent back.
            using (var db = new DbEntities())
                return Task.FromResult(Page(ApprovalRows(db).Where(a => !a.is_approved), ref totalRow, pageIndex, pageSize, id_org, srcValue, propertyOrder, isDesc));
        }

        /// <summary>The accounts of an organisation that wait for approval, narrowed to user names containing username.</summary>
        public static async Task<List<UserApprovalViewModel>> GetUserApprovalAsync(string id_org, string username)
        {
            using (var db = new DbEntities())
            {
                var rows = ApprovalRows(db).Where(a => !a.is_approved);
                // Each filter is added only when its value is non-empty, so null or "" leaves that
                // filter off.
                if (!string.IsNullOrEmpty(id_org))
                    rows = rows.Where(a => a.id_org == id_org);
                if (!string.IsNullOrEmpty(username))
                    rows = rows.Where(a => a.username.Contains(username));
                // Unlike Page, this list is sorted and read in SQL, with no paging.
                return await rows.OrderBy(a => a.username).ToListAsync();
            }
        }

        private static IQueryable<UserApprovalViewModel> ApprovalRows(DbEntities db)
        {
            // A left join as in GetUser, so accounts without a profile appear with null profile
            // fields. The query is left unexecuted so callers can filter further.
            return from login in db.t_mst_user_login
                   from u in db.t_mst_user.Where(a => a.id_login == login.Id).DefaultIfEmpty()
                   select new UserApprovalViewModel
                   {
                       // id_card_number is the profile's card number, while id_card_number_file
                       // and letter_of_assignment_file come from the login row.
                       Id = login.Id.ToString(),
                       id_login = login.Id,
                       username = login.UserName,
                       email = login.Email,
                       full_name = u.fullname ?? login.FullName,
                       org_type = u.id_org_type,
                       id_org = u.id_org,
                       id_reg = u.id_reg,
                       id_role = u.id_role,
                       id_org_other_value = u.id_org_other_value,
                       employee_number = u.employee_number,
                       phone_number = u.phone_number ?? login.PhoneNumber,
                       extension_number = u.extension_number,
                       mobile_number = u.mobile_number,
                       fax_number = u.fax_number,
                       npwp_number = u.npwp_number,
                       id_gender = u.id_gender,
                       place_of_birth = u.place_of_birth,
                       date_of_birth = u.date_of_birth,
                       id_nationality = u.id_nationality,
                       id_state = u.id_state,
                       id_district = u.id_district,
                       id_subdist = u.id_subdist,
                       id_village = u.id_village,
                       address = u.address,
                       address_rt = u.address_rt,
                       address_rw = u.address_rw,
                       pos_code = u.pos_code,
                       image_user = login.image_user,
                       id_card_number = u.id_card_number,
                       id_card_number_file = login.id_card_number,
                       letter_of_assignment_file = login.letter_of_assignment,
                       is_approved = login.IsApproved,
                       is_revised = login.IsRevised,
                       EmailConfirmed = login.EmailConfirmed,
                       created_date = login.created_date
                   };
        }

        private static List<UserApprovalViewModel> Page(IQueryable<UserApprovalViewModel> rows, ref int totalRow, int pageIndex, int pageSize,
            string id_org, string srcValue, string propertyOrder, bool isDesc)
        {
            // These filters still run in SQL: id_org must match exactly, and srcValue may match
            // part of the user name, full name or e-mail.
            if (!string.IsNullOrEmpty(id_org))
                rows = rows.Where(a => a.id_org == id_org);
            if (!string.IsNullOrEmpty(srcValue))
                rows = rows.Where(a => a.username.Contains(srcValue) || a.full_name.Contains(srcValue) || a.email.Contains(srcValue));
            // Every matching row is read here, so totalRow counts all of them before paging; the
            // sorting and paging below happen in memory.
            var list = rows.ToList();
            totalRow = list.Count;

            // GetProperty matches the name case-sensitively, so null or an unknown name such as
            // "userName" falls back to username. The property's values must be comparable with
            // each other, because the default comparer sorts them as objects.
            PropertyInfo property = typeof(UserApprovalViewModel).GetProperty(propertyOrder ?? "username") ?? typeof(UserApprovalViewModel).GetProperty("username");
            var ordered = isDesc ? list.OrderByDescending(a => property.GetValue(a)) : list.OrderBy(a => property.GetValue(a));
            // A pageIndex below 1 counts as 1. pageIndex 3 with pageSize 10 skips 20 rows and
            // returns rows 21 to 30; a pageSize of 0 returns none.
            return ordered.Skip((Math.Max(pageIndex, 1) - 1) * pageSize).Take(pageSize).ToList();
        }

        /// <summary>Approves the account of the form with the role chosen there; "sukses" when done, else null.</summary>
        public static async Task<string> ApproveUserAsync(UserApprovalViewModel model)
        {
            using (var db = new DbEntities())
            {
                // Looks up the login by id; the row is tracked, so the changes Approve makes are
                // saved below.
                var login = await db.t_mst_user_login.FirstOrDefaultAsync(a => a.Id == model.id_login);
                if (login == null)
                    return null;
                // The account's own user name is written as updated_by.
                Approve(db, login, model.id_role, login.UserName);
                // One SaveChangesAsync commits the login flags, the profile role and the role
                // mapping together.
                await db.SaveChangesAsync();
                return Approved;
            }
        }

        /// <summary>Approves the account of the user name with the role (a Guid, or empty for none); null when no such account.</summary>
        public static async Task<t_mst_user_login> ApproveUserByUsernameAsync(string username, string approvedBy, string id_role)
        {
            using (var db = new DbEntities())
            {
                var login = await db.t_mst_user_login.FirstOrDefaultAsync(a => a.UserName == username);
                if (login == null)
                    return null;
                Guid role;
                // An id_role that is null, empty or not a Guid becomes no role, so only the flags
                // change.
                Approve(db, login, Guid.TryParse(id_role, out role) ? role : (Guid?)null, approvedBy);
                await db.SaveChangesAsync();
                // Returns the updated login row; the context that loaded it is disposed on leaving
                // this block.
                return login;
            }
        }

        /// <summary>
        /// The account becomes approved and active; with a role, the profile gets it and the account is put in it.
        /// </summary>
        private static void Approve(DbEntities db, t_mst_user_login login, Guid? id_role, string approvedBy)
        {
            // Approval also clears any pending revision and activates the account; updated_date
            // uses local time.
            login.IsApproved = true;
            login.IsRevised = false;
            login.is_active = true;
            login.updated_by = approvedBy;
            login.updated_date = DateTime.Now;
            // Without a role, the profile and the role mappings are left untouched.
            if (!id_role.HasValue)
                return;
            // An account with no profile still gets the role mapping below.
            var profile = db.t_mst_user.FirstOrDefault(a => a.id_login == login.Id);
            if (profile != null)
                profile.id_role = id_role;
            Guid role = id_role.Value;
            // The Any check reads the database, so approving twice with the same role adds no
            // second mapping; mappings to other roles stay as they are.
            if (!db.t_mst_maping_user_role.Any(a => a.UserId == login.Id && a.RoleId == role))
                db.t_mst_maping_user_role.Add(new t_mst_maping_user_role
                {
                    UserId = login.Id,
                    RoleId = role,
                    is_active = true,
                    created_by = approvedBy,
                    created_date = DateTime.Now,
                    updated_by = approvedBy,
                    updated_date = DateTime.Now
                });
        }

        /// <summary>Sends the account of the form back to its user with the note; "sukses" when done, else null.</summary>
        public static async Task<string> RevisiUserAsync(UserApprovalViewModel model, string revisionNote)
        {
            var login = await ReviseUserAsync(a => a.Id == model.id_login, revisionNote);
            // Maps the revised login to the same success string that approval returns.
            return login == null ? null : Approved;
        }

        /// <summary>Sends the account of the user name back with the note; null when no such account.</summary>
        public static Task<t_mst_user_login> ReviseUserByUsernameAsync(string username, string reviseNote)
        {
            return ReviseUserAsync(a => a.UserName == username, reviseNote);
        }

        /// <summary>
        /// Takes an expression rather than a delegate, so FirstOrDefaultAsync can send the
        /// condition to SQL.
        /// </summary>
        private static async Task<t_mst_user_login> ReviseUserAsync(System.Linq.Expressions.Expression<Func<t_mst_user_login, bool>> which, string reviseNote)
        {
            using (var db = new DbEntities())
            {
                var login = await db.t_mst_user_login.FirstOrDefaultAsync(which);
                if (login == null)
                    return null;
                // IsApproved false puts the account back in the waiting lists; is_active is not
                // changed.
                login.IsApproved = false;
                login.IsRevised = true;
                // The note replaces any earlier one.
                login.ReviseNote = reviseNote;
                login.updated_date = DateTime.Now;
                await db.SaveChangesAsync();
                return login;
            }
        }
    }
}
