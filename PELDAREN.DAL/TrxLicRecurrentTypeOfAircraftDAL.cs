/*
 * Reads recurrent checks per aircraft type into TrxLicRecurrentTypeOfAircraftViewModel lists from
 * three tables: an application's rows, its technical-data rows and an issued licence's rows. All
 * three queries share one shape, ascending checked_date and the same five fields, so a form can
 * show any of them alike. Each query runs and is listed inside its own DbEntities context.
 */
using PELDAREN.Models;
using PELDAREN.ViewModels;
using System.Collections.Generic;
using System.Linq;

namespace PELDAREN.DAL
{
    public class TrxLicRecurrentTypeOfAircraftDAL
    {
        /// <summary>
        /// The active recurrent checks per aircraft type of a licence application.
        /// </summary>
        public static List<TrxLicRecurrentTypeOfAircraftViewModel> GetListTrxLicRecurrentTypeOfAircraftByLicenseId(string id_trx_license)
        {
            // The list starts empty and is replaced by the result of ToList, so callers never
            // receive null.
            List<TrxLicRecurrentTypeOfAircraftViewModel> list = new List<TrxLicRecurrentTypeOfAircraftViewModel>();
            using (var db = new DbEntities())
            {
                // Only rows with is_active true are returned, oldest check first.
                list = db.t_trx_lic_recurrent_type_of_aircraft.Where(a => a.id_trx_license == id_trx_license && a.is_active == true)
                    .OrderBy(a => a.checked_date).Select(a => new TrxLicRecurrentTypeOfAircraftViewModel
                    {
                        id_trx_recurrent_type = a.id_trx_recurrent_type,
                        id_rating = a.id_rating,
                        rating = a.rating,
                        checked_date = a.checked_date,
                        expired_date = a.expired_date
                    }).ToList();
            }
            return list;
        }

        /// <summary>
        /// The recurrent checks of the technical licence data.
        /// </summary>
        public static List<TrxLicRecurrentTypeOfAircraftViewModel> GetListTrxLicRecurrentTypeOfAircraftTechnicalByLicenseId(string id_trx_license)
        {
            List<TrxLicRecurrentTypeOfAircraftViewModel> list = new List<TrxLicRecurrentTypeOfAircraftViewModel>();
            using (var db = new DbEntities())
            {
                // Same filter and order as the application query, but over
                // t_trx_lic_recurrent_type_of_aircraft_technical, keyed by the same
                // id_trx_license.
                list = db.t_trx_lic_recurrent_type_of_aircraft_technical.Where(a => a.id_trx_license == id_trx_license && a.is_active == true)
                    .OrderBy(a => a.checked_date).Select(a => new TrxLicRecurrentTypeOfAircraftViewModel
                    {
                        id_trx_recurrent_type = a.id_trx_recurrent_type,
                        id_rating = a.id_rating,
                        rating = a.rating,
                        checked_date = a.checked_date,
                        expired_date = a.expired_date
                    }).ToList();
            }
            return list;
        }

        /// <summary>
        /// The recurrent checks of an issued licence, as rows for a new application.
        /// </summary>
        public static List<TrxLicRecurrentTypeOfAircraftViewModel> GetDataByLicenseIdToTrxRecurrentTypeOfAircraft(string id_mst_license)
        {
            List<TrxLicRecurrentTypeOfAircraftViewModel> list = new List<TrxLicRecurrentTypeOfAircraftViewModel>();
            using (var db = new DbEntities())
            {
                // Issued rows are taken without an is_active filter. id_mst_recurrent_type is
                // stored in id_trx_recurrent_type, so that field holds a master id in this result.
                list = db.t_mst_lic_recurrent_type_of_aircraft.Where(a => a.id_mst_license == id_mst_license)
                    .OrderBy(a => a.checked_date).Select(a => new TrxLicRecurrentTypeOfAircraftViewModel
                    {
                        id_trx_recurrent_type = a.id_mst_recurrent_type,
                        id_rating = a.id_rating,
                        rating = a.rating,
                        checked_date = a.checked_date,
                        expired_date = a.expired_date
                    }).ToList();
            }
            return list;
        }
    }
}
