/*
 * Groups one role, by id and as a full MstRoleViewModel, with the menus assigned to it.
 */
using System;
using System.Collections.Generic;

namespace PELDAREN.ViewModels
{
    public class MstRoleMenuViewModel
    {
        public Guid id_role { get; set; }
        public MstRoleViewModel Role { get; set; }
        public List<MstMenuViewModel> Menus { get; set; }
    }
}
