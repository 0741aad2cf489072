/*
 * Loads approval mappings for an aircraft with a single stored procedure call and folds the flat
 * rows into a two-level tree. Each mapping holds its detail entries, and each detail holds its
 * users and one current approval record. All of this runs synchronously before the task is
 * returned.
 */
using PELDAREN.ViewModels;
using PELDAREN.Models;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace PELDAREN.DAL
{
    public class MstMappingAircraftApprovalDAL
    {
        /// <summary>
        /// The caller gets a task that is already completed, so awaiting it adds no concurrency.
        /// Any database error is thrown from this call itself rather than stored in the task.
        /// </summary>
        public static Task<System.Collections.Generic.List<MstMappingAircraftApprovalViewModel>> GetListMstMappingAircraftApprovalByIdSopAndIdApprovalGroup(string id_sop_type_aircraft, string id_trx_aircraft, string username)
        {
            var TCS = new TaskCompletionSource<List<MstMappingAircraftApprovalViewModel>>();
            List<MstMappingAircraftApprovalViewModel> listResult = new List<MstMappingAircraftApprovalViewModel>();
            
              // The final ToList inside this block makes the query run before the context is
              // disposed. Deferring enumeration past the block would read from a disposed context.
              using (var db = new DbEntities())
                 {
                     // Each level's header fields come from the first row of its group, and every
                     // group has at least one row. Example: rows (M,A,u1), (M,A,u2), (M,B,u3) give
                     // one mapping M with detail A holding users u1 and u2, and detail B holding
                     // u3. Each detail's current approval is read from its first row only. If no
                     // rows come back, the result is an empty list.
                     listResult = db.sp_get_mapping_approval_by_id_sop_and_id_approval_group(
                         id_sop_type_aircraft,id_trx_aircraft, username).GroupBy(a => a.id_mst_mapping_aircraft_approval)
                         .Select(a => new MstMappingAircraftApprovalViewModel()
                         {
                             id_mst_mapping_aircraft_approval = a.FirstOrDefault().id_mst_mapping_aircraft_approval,
                             id_approval_group = a.FirstOrDefault().id_approval_group,
                             group_code = a.FirstOrDefault().group_code,
                             group_name = a.FirstOrDefault().group_name,
                             disposition = a.FirstOrDefault().disposition,
                             MstMappingAircraftApprovalDtlViewModel = a.GroupBy(b => b.id_mst_map_aircraft_app_dtl).Select(b => new MstMappingAircraftApprovalDtlViewModel()
                             {
                                 id_mst_map_aircraft_app_dtl = b.FirstOrDefault().id_mst_map_aircraft_app_dtl,
                                 id_approval_group = b.FirstOrDefault().id_approval_group_dtl,
                                 group_code = b.FirstOrDefault().group_code_dtl,
                                 group_name = b.FirstOrDefault().group_name_dtl,
                                 is_approved = b.FirstOrDefault().is_approved,
                                 MstUserViewModel = b.Select(c => new MstUserViewModel()
                                 {
                                     id_user = c.id_user,
                                     fullname = c.fullname,
                                     emp_no = c.employee_number
                                 }).ToList(),
                                 TrxAircraftApprovalViewModel = b.Select(d => new TrxAircraftApprovalViewModel()
                                 {
                                     id_trx_aircraft_approval = d.curr_id_trx_aircraft_approval,
                                     id_approval_group = d.curr_id_approval_group,
                                     id_approval_status = d.curr_id_approval_status,
                                     id_user = d.curr_id_user
                                 }).FirstOrDefault()
                             }).ToList()
                         }).ToList();
                 }
            TCS.SetResult(listResult);
            return TCS.Task;
        }
    }
}
