using PELDAREN.Models;
using PELDAREN.ViewModels;
using System.Linq;
using System.Threading.Tasks;

namespace PELDAREN.DAL
{
    public class TrxLicenseMeasurementDAL
    {
        /// <summary>
        /// The measurement record of a licence application. No measurement data is kept in the
        /// database, so the record carries nothing beyond existing: one for an application that
        /// exists, null otherwise. The task is already complete when returned.
        /// </summary>
        public static Task<TrxLicenseMeasurementViewModel> GetDataByIdTrxLicenseAsync(string id_trx_license)
        {
            using (var db = new DbEntities())
            {
                bool exists = db.t_trx_license.Any(a => a.id_trx_license == id_trx_license);
                return Task.FromResult(exists ? new TrxLicenseMeasurementViewModel() : null);
            }
        }
    }
}
