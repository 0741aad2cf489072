using PELDAREN.ViewModels;
using System.Collections.Generic;

namespace PELDAREN.DAL
{
    public class MstReccurentTypeDAL
    {
        /// <summary>
        /// The recurrent checks of an issued licence, as rows for a new application.
        /// </summary>
        public static List<TrxLicRecurrentTypeOfAircraftViewModel> GetDataByLicenseIdToTrx(string id_mst_license)
        {
            return TrxLicRecurrentTypeOfAircraftDAL.GetDataByLicenseIdToTrxRecurrentTypeOfAircraft(id_mst_license);
        }
    }
}
