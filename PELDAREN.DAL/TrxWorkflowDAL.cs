using PELDAREN.ViewModels;
using System.Threading.Tasks;

namespace PELDAREN.DAL
{
    public class TrxWorkflowDAL
    {
        /// <summary>
        /// The workflow step with this serial number (see TrxWfDAL); the task is already complete
        /// when returned.
        /// </summary>
        public static Task<TrxWfViewModel> GetTrxWorkflowBySn(string sn)
        {
            return Task.FromResult(TrxWfDAL.GetTrxWfBySn(sn));
        }
    }
}
