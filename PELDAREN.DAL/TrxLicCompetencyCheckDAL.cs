/*
 * Reads competency check rows for licence screens. Each method opens its own DbEntities context,
 * runs one query and returns a list of TrxLicCompetencyCheckViewModel, which is empty rather than
 * null when nothing matches. Three methods read application-side tables keyed by id_trx_license
 * and keep only rows whose is_active is true. The fourth reads the issued-licence table keyed by
 * id_mst_license, with no active filter, and puts each issued row's id into
 * id_trx_lic_competency_check. Every result is sorted by checked_date ascending, and no method
 * writes data or keeps state between calls.
 */
using PELDAREN.Models;
using PELDAREN.ViewModels;
using System.Collections.Generic;
using System.Linq;

namespace PELDAREN.DAL
{
    public class TrxLicCompetencyCheckDAL
    {
        /// <summary>
        /// The active competency checks of a licence application.
        /// </summary>
        public static List<TrxLicCompetencyCheckViewModel> GetListTrxLicCompetencyCheckByLicenseId(string id_trx_license)
        {
            List<TrxLicCompetencyCheckViewModel> list = new List<TrxLicCompetencyCheckViewModel>();
            using (var db = new DbEntities())
            {
                // The filter and sort run in the database. ToList reads the rows before the using
                // block disposes the context; the query is only run when enumerated, so
                // enumerating it after disposal would fail.
                list = db.t_trx_lic_competency_check.Where(a => a.id_trx_license == id_trx_license && a.is_active == true)
                    .OrderBy(a => a.checked_date).Select(a => new TrxLicCompetencyCheckViewModel
                    {
                        id_trx_lic_competency_check = a.id_trx_lic_competency_check,
                        id_rating = a.id_ratting,
                        rating = a.rating,
                        id_air_sim_type = a.id_air_sim_type,
                        checked_date = a.checked_date,
                        expired_date = a.expired_date
                    }).ToList();
            }
            return list;
        }

        /// <summary>
        /// As GetListTrxLicCompetencyCheckByLicenseId, with the rating named by the aircraft type it
        /// refers to where that type exists.
        /// </summary>
        public static List<TrxLicCompetencyCheckViewModel> GetListTrxLicCompetencyCheckByLicenseIdJoinLookup(string id_trx_license)
        {
            List<TrxLicCompetencyCheckViewModel> list = new List<TrxLicCompetencyCheckViewModel>();
            using (var db = new DbEntities())
            {
                // The into bs / DefaultIfEmpty pair makes a left join, so a check whose id_ratting
                // matches no aircraft type is still returned, and the ?? below keeps its stored
                // rating text. For example, a row with rating "A" whose id_ratting finds a type
                // named "B" comes back as "B"; with no matching type it stays "A".
                list = (from a in db.t_trx_lic_competency_check
                        join b in db.t_mst_aircraft_type on a.id_ratting equals b.id_mst_aircraft_type into bs
                        from b in bs.DefaultIfEmpty()
                        where a.id_trx_license == id_trx_license && a.is_active == true
                        orderby a.checked_date
                        select new TrxLicCompetencyCheckViewModel
                        {
                            id_trx_lic_competency_check = a.id_trx_lic_competency_check,
                            id_rating = a.id_ratting,
                            rating = b.aircraft_type ?? a.rating,
                            id_air_sim_type = a.id_air_sim_type,
                            checked_date = a.checked_date,
                            expired_date = a.expired_date
                        }).ToList();
            }
            return list;
        }

        /// <summary>
        /// The competency checks of the technical licence data.
        /// </summary>
        public static List<TrxLicCompetencyCheckViewModel> GetListTrxLicCompetencyCheckTechnicalByLicenseId(string id_trx_license)
        {
            List<TrxLicCompetencyCheckViewModel> list = new List<TrxLicCompetencyCheckViewModel>();
            using (var db = new DbEntities())
            {
                // Same shape as the application query, but it reads the technical table and never
                // sets id_air_sim_type, so that property keeps the view model's default.
                list = db.t_trx_lic_competency_check_technical.Where(a => a.id_trx_license == id_trx_license && a.is_active == true)
                    .OrderBy(a => a.checked_date).Select(a => new TrxLicCompetencyCheckViewModel
                    {
                        id_trx_lic_competency_check = a.id_trx_lic_competency_check,
                        id_rating = a.id_ratting,
                        rating = a.rating,
                        checked_date = a.checked_date,
                        expired_date = a.expired_date
                    }).ToList();
            }
            return list;
        }

        /// <summary>
        /// The competency checks of an issued licence, as rows for a new application.
        /// </summary>
        public static List<TrxLicCompetencyCheckViewModel> GetDataByLicenseIdToTrxCompetencyCheck(string id_mst_license)
        {
            List<TrxLicCompetencyCheckViewModel> list = new List<TrxLicCompetencyCheckViewModel>();
            using (var db = new DbEntities())
            {
                // Nothing here filters on is_active, so every competency check of the issued
                // licence is copied, ordered by checked_date.
                list = db.t_mst_lic_competency_check.Where(a => a.id_mst_license == id_mst_license)
                    .OrderBy(a => a.checked_date).Select(a => new TrxLicCompetencyCheckViewModel
                    {
                        id_trx_lic_competency_check = a.id_mst_lic_competency_check,
                        id_rating = a.id_ratting,
                        rating = a.rating,
                        id_air_sim_type = a.id_air_sim_type,
                        checked_date = a.checked_date,
                        expired_date = a.expired_date
                    }).ToList();
            }
            return list;
        }
    }
}
