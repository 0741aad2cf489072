using System.Collections.Generic;

namespace PELDAREN.ViewModels
{
    /// <summary>
    /// List is not initialised, so it stays null until it is assigned.
    /// </summary>
    public class UserAppRoleMenuViewModel
    {
        public List<MstMenuViewModel> List { get; set; }
    }
}
