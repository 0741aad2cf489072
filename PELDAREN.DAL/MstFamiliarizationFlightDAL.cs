using PELDAREN.ViewModels;
using System.Collections.Generic;

namespace PELDAREN.DAL
{
    public class MstFamiliarizationFlightDAL
    {
        /// <summary>
        /// The familiarization flights of an issued licence, as rows for a new application.
        /// </summary>
        public static List<TrxLicFamiliarizationFlightViewModel> GetDataByLicenseIdToTrx(string id_mst_license)
        {
            return TrxLicFamiliarizationFlightDAL.GetDataByLicenseIdToFamiliarizationFlight(id_mst_license);
        }
    }
}
