using PELDAREN.Models;
using PELDAREN.ViewModels;
using System.Linq;
using System.Threading.Tasks;

namespace PELDAREN.DAL
{
    public class TrxApproveApplicantDAL
    {
        /// <summary>
        /// The application with this id if it is active (with the name and id card of whoever
        /// accepted the licence); null otherwise. The task is already complete when returned.
        /// </summary>
        public static Task<TrxLicenseViewModel> GetLicenseByIdTrxLicesnseAndIsActiveAsync(string id_trx_license)
        {
            using (var db = new DbEntities())
            {
                return Task.FromResult(TrxLicenseDAL.Licenses(db).FirstOrDefault(a => a.id_trx_license == id_trx_license && a.is_active == true));
            }
        }
    }
}
