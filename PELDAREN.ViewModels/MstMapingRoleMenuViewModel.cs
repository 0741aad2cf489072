/*
 * Links one role to one menu by Guid keys, forming a single mapping row.
 */
using System;

namespace PELDAREN.ViewModels
{
    public class MstMapingRoleMenuViewModel
    {
        public Guid id_maping_role_id { get; set; }
        public Guid id_role { get; set; }
        public Guid id_menu { get; set; }
    }
}
