/*
 * Seeds two roles, a login and user tied to the first role, four menu rows and three role-menu
 * mappings, then calls the sp_get_menu_list procedure by user name and checks which menu rows come
 * back and in what order. Fresh Guids keep these rows apart from those of other tests that share
 * the database.
 */
using System;
using System.Linq;
using PELDAREN.Models;
using Xunit;

namespace PELDAREN.Tests
{
    public class MenuListTests
    {
        [Fact]
        public void TheMenuOfARoleHoldsItsMappedEntriesOnly()
        {
            Guid role = Guid.NewGuid(), otherRole = Guid.NewGuid(), login = Guid.NewGuid();
            Guid parent = Guid.NewGuid(), child = Guid.NewGuid(), unmapped = Guid.NewGuid(), otherRolesEntry = Guid.NewGuid();
            // The user name is built from the login Guid, so each run has its own user.
            string user = login + "@example.org";
            using (var db = new DbEntities())
            {
                foreach (var id in new[] { role, otherRole })
                    db.t_mst_role.Add(new t_mst_role { Id = id, Name = "Role " + id, is_active = true, created_date = DateTime.Now, updated_date = DateTime.Now });
                db.t_mst_user_login.Add(new t_mst_user_login { Id = login, UserName = user, is_active = true });
                db.t_mst_user.Add(new t_mst_user { id_user = login.ToString(), id_login = login, id_role = role, is_active = true });
                // The child is added before its parent and has the lower menu_order (1 against 2),
                // so a list sorted on menu_order alone would put the child first; the assertion
                // below expects the parent first.
                db.t_mst_menu.Add(new t_mst_menu { id_menu = child, menu_title = "Checkout", menu_controller = "Home", menu_action = "Checkout", parent_id = parent, menu_order = 1, is_active = true });
                db.t_mst_menu.Add(new t_mst_menu { id_menu = parent, menu_title = "Licences", menu_order = 2, is_active = true });
                // This entry has no mapping row at all, and the next one is mapped only to the
                // other role; neither may appear in the first role's menu.
                db.t_mst_menu.Add(new t_mst_menu { id_menu = unmapped, menu_title = "Roles", menu_order = 1, is_active = true });
                db.t_mst_menu.Add(new t_mst_menu { id_menu = otherRolesEntry, menu_title = "Dashboard", menu_order = 1, is_active = true });
                db.t_mst_mapping_role_menu.Add(new t_mst_mapping_role_menu { id_maping_role_id = Guid.NewGuid(), id_role = role, id_menu = parent });
                db.t_mst_mapping_role_menu.Add(new t_mst_mapping_role_menu { id_maping_role_id = Guid.NewGuid(), id_role = role, id_menu = child });
                db.t_mst_mapping_role_menu.Add(new t_mst_mapping_role_menu { id_maping_role_id = Guid.NewGuid(), id_role = otherRole, id_menu = otherRolesEntry });
                db.SaveChanges();
            }

            // A new context is used, so the procedure's result is read from what SaveChanges
            // wrote.
            using (var db = new DbEntities())
            {
                var menu = db.sp_get_menu_list(user).ToList();

                // Parents come before their children.
                Assert.Equal(new[] { parent, child }, menu.Select(m => m.id_menu).ToArray());
                Assert.Equal("Checkout", menu[1].menu_title);
                Assert.Equal((byte)1, menu[1].menu_order);
                // An unknown user name gives an empty list rather than an error.
                Assert.Empty(db.sp_get_menu_list("nobody@example.org"));
            }
        }
    }
}
