/*
 * Declares the public class MstApprovalGroupDAL, which has no members at all.
 */
using PELDAREN.Models;
using PELDAREN.ViewModels;

namespace PELDAREN.DAL
{
    public class MstApprovalGroupDAL
    {
    }
}
