using PELDAREN.Models;
using PELDAREN.ViewModels;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;

namespace PELDAREN.DAL
{
    public class MstMenuDAL
    {
        internal static MstMenuViewModel ToViewModel(t_mst_menu a)
        {
            return new MstMenuViewModel
            {
                id_menu = a.id_menu.ToString(),
                menu_type = a.menu_type,
                menu_name = a.menu_name,
                menu_title = a.menu_title,
                menu_icon = a.menu_icon,
                menu_action = a.menu_action,
                menu_controller = a.menu_controller,
                menu_params = a.menu_params,
                menu_order = a.menu_order,
                parent_id = a.parent_id,
                is_sa = a.is_sa,
                is_active = a.is_active
            };
        }

        /// <summary>
        /// The menus a role can be given (the role's menu page ticks those it has): every active menu, those kept for
        /// super-administrators only when the role is one; in their order.
        /// </summary>
        public static async Task<List<MstMenuViewModel>> GetMappingMenuAsync(Guid id_role)
        {
            using (var db = new DbEntities())
            {
                bool isSa = await db.t_mst_role.AnyAsync(a => a.Id == id_role && a.is_sa);
                var menus = await db.t_mst_menu
                    .Where(a => a.is_active && (isSa || !a.is_sa))
                    .OrderBy(a => a.menu_order)
                    .ToListAsync();
                return menus.Select(ToViewModel).ToList();
            }
        }
    }
}
