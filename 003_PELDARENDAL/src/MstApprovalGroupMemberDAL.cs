using PELDAREN.Models;
using PELDAREN.ViewModels;
using PELDAREN.Helpers;

namespace PELDAREN.DAL
{
    /// <summary>
    /// Empty class; it has no members to call.
    /// </summary>
    public class MstApprovalGroupMemberDAL
    {
    }
}
