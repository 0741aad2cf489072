/*
 * Reads the flight instructor rating of a licence application (t_trx_lic_flight_instructor) or of
 * an issued licence (t_mst_lic_flight_instructor) into the same view model. Each method opens its
 * own DbEntities context and keeps the row with the latest valid_until_date. It returns that row
 * after the context is disposed, or null when no row matches.
 */
using PELDAREN.Models;
using PELDAREN.ViewModels;
using System.Linq;

namespace PELDAREN.DAL
{
    public class TrxLicFlightInstructorDAL
    {
        /// <summary>
        /// The flight instructor rating of a licence application (the latest valid one when it has
        /// several); null when it has none.
        /// </summary>
        public static TrxLicFlightInstructorViewModel GetTrxLicFlightInstructorByLicenseId(string id_trx_license)
        {
            TrxLicFlightInstructorViewModel item = null;
            using (var db = new DbEntities())
            {
                // Descending valid_until_date puts the longest-running rating first, so of two
                // active rows the later-ending one is returned, whatever order they were inserted
                // in.
                item = db.t_trx_lic_flight_instructor.Where(a => a.id_trx_license == id_trx_license && a.is_active == true)
                    .OrderByDescending(a => a.valid_until_date).Select(a => new TrxLicFlightInstructorViewModel
                    {
                        id_trx_lic_flight_instructor = a.id_trx_lic_flight_instructor,
                        category_code = a.category_code,
                        cfi_number = a.cfi_number,
                        valid_from_date = a.valid_from_date,
                        valid_until_date = a.valid_until_date
                    }).FirstOrDefault();
            }
            return item;
        }

        /// <summary>
        /// The flight instructor rating of an issued licence (the latest valid one).
        /// </summary>
        public static TrxLicFlightInstructorViewModel GetDataByLicenseIdToFlightInstructor(string id_mst_license)
        {
            TrxLicFlightInstructorViewModel item = null;
            using (var db = new DbEntities())
            {
                // No is_active filter applies here, and the master id goes into
                // id_trx_lic_flight_instructor, so that field holds an issued-licence id in this
                // method's results.
                item = db.t_mst_lic_flight_instructor.Where(a => a.id_mst_license == id_mst_license)
                    .OrderByDescending(a => a.valid_until_date).Select(a => new TrxLicFlightInstructorViewModel
                    {
                        id_trx_lic_flight_instructor = a.id_mst_lic_flight_instructor,
                        category_code = a.category_code,
                        cfi_number = a.cfi_number,
                        valid_from_date = a.valid_from_date,
                        valid_until_date = a.valid_until_date
                    }).FirstOrDefault();
            }
            return item;
        }
    }
}
