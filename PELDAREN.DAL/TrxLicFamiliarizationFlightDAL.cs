/*
 * Reads familiarization flight rows into TrxLicFamiliarizationFlightViewModel lists, each call
 * with its own DbEntities context and sorted by recurrent_date ascending. The application query
 * matches id_trx_license and keeps rows with is_active true. The issued-licence query matches
 * id_mst_license, has no active filter, and puts id_mst_familiarization_flight into
 * id_trx_familiarization_flight. Both queries carry id_rating and group_type_rating along with the
 * dates.
 */
using PELDAREN.Models;
using PELDAREN.ViewModels;
using System.Collections.Generic;
using System.Linq;

namespace PELDAREN.DAL
{
    public class TrxLicFamiliarizationFlightDAL
    {
        /// <summary>
        /// The active familiarization flights of a licence application.
        /// </summary>
        public static List<TrxLicFamiliarizationFlightViewModel> GetListTrxLicFamiliarizationFlightByLicenseId(string id_trx_license)
        {
            List<TrxLicFamiliarizationFlightViewModel> list = new List<TrxLicFamiliarizationFlightViewModel>();
            using (var db = new DbEntities())
            {
                // Sorting and filtering run in the database, and ToList reads the rows while the
                // context is still open; an application with no active flights gives an empty
                // list.
                list = db.t_trx_lic_familiarization_flight.Where(a => a.id_trx_license == id_trx_license && a.is_active == true)
                    .OrderBy(a => a.recurrent_date).Select(a => new TrxLicFamiliarizationFlightViewModel
                    {
                        id_trx_familiarization_flight = a.id_trx_familiarization_flight,
                        id_rating = a.id_rating,
                        group_type_rating = a.group_type_rating,
                        recurrent_date = a.recurrent_date,
                        expired_date = a.expired_date
                    }).ToList();
            }
            return list;
        }

        /// <summary>
        /// The familiarization flights of an issued licence, as rows for a new application.
        /// </summary>
        public static List<TrxLicFamiliarizationFlightViewModel> GetDataByLicenseIdToFamiliarizationFlight(string id_mst_license)
        {
            List<TrxLicFamiliarizationFlightViewModel> list = new List<TrxLicFamiliarizationFlightViewModel>();
            using (var db = new DbEntities())
            {
                // Inactive issued flights are included, as nothing here checks is_active.
                list = db.t_mst_lic_familiarization_flight.Where(a => a.id_mst_license == id_mst_license)
                    .OrderBy(a => a.recurrent_date).Select(a => new TrxLicFamiliarizationFlightViewModel
                    {
                        id_trx_familiarization_flight = a.id_mst_familiarization_flight,
                        id_rating = a.id_rating,
                        group_type_rating = a.group_type_rating,
                        recurrent_date = a.recurrent_date,
                        expired_date = a.expired_date
                    }).ToList();
            }
            return list;
        }
    }
}
