using PELDAREN.ViewModels;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace PELDAREN.DAL
{
    public class ExtAPIDAL
    {
        /// <summary>
        /// One page of the exam groups whose scans wait for upload, for the user's approval group
        /// and the workflow status (see SpWfSelectExamByStatusForUserInternalDAL.GetDataUploadScanUsingSp);
        /// totalRow is the count of all that match.
        /// </summary>
        public static Task<List<SpWfSelectTrxGroupExamUploadScanViewModel>> GetUploadedScanList(ref int totalRow, string username, string wfStatus, int page, int pageSize,
            string srcValue, string propertyOrder, bool isDescending)
        {
            return SpWfSelectExamByStatusForUserInternalDAL.GetDataUploadScanUsingSp(out totalRow, string.Empty, username, wfStatus, page, pageSize, srcValue, propertyOrder, isDescending);
        }
    }
}
