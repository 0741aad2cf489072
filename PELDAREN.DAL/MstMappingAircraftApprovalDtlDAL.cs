/*
 * Gives a detail-level approval mapping lookup whose task is already completed when returned.
 */
using PELDAREN.ViewModels;
using PELDAREN.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace PELDAREN.DAL
{
    public class MstMappingAircraftApprovalDtlDAL
    {
        public static Task<List<MstMappingAircraftApprovalDtlViewModel>> GetListMstMappingAircraftApprovalDtlByIdSopAndIdApprovalGroup(string id_sop_typeAircraft, string id_approval_group)
        {
            var TCS = new TaskCompletionSource<List<MstMappingAircraftApprovalDtlViewModel>>();
            List<MstMappingAircraftApprovalDtlViewModel> listResult = new List<MstMappingAircraftApprovalDtlViewModel>();
            // The task completes at once with the new empty list, so awaiting callers receive zero
            // items.
            TCS.SetResult(listResult);
            return TCS.Task;
        }
    }
}
