/*
 * Reads the proficiency check rows of a licence application as TrxLicPpcViewModel lists. They come
 * plain, with the type rating name resolved from t_mst_aircraft_type, or through
 * sp_get_license_ppc. Each method uses its own short-lived DbEntities context and calls ToList
 * before disposing it, returning an empty list when nothing matches.
 */
using PELDAREN.Models;
using PELDAREN.ViewModels;
using System.Collections.Generic;
using System.Linq;

namespace PELDAREN.DAL
{
    public class TrxLicPpcDAL
    {
        /// <summary>
        /// The active proficiency checks of a licence application.
        /// </summary>
        public static List<TrxLicPpcViewModel> GetListTrxLicPpcByLicenseId(string id_trx_license)
        {
            List<TrxLicPpcViewModel> list = new List<TrxLicPpcViewModel>();
            using (var db = new DbEntities())
            {
                // Active rows only, oldest checked_date first. Here ppc_type_rating is the text
                // stored on the row, not a looked-up name.
                list = db.t_trx_lic_ppc.Where(a => a.id_trx_license == id_trx_license && a.is_active == true)
                    .OrderBy(a => a.checked_date).Select(a => new TrxLicPpcViewModel
                    {
                        id_trx_lic_ppc = a.id_trx_lic_ppc,
                        id_ppc_type_rating = a.id_ppc_type_rating,
                        ppc_type_rating = a.ppc_type_rating,
                        id_air_sim_type = a.id_air_sim_type,
                        checked_date = a.checked_date,
                        expired_date = a.expired_date,
                        ppc_pic = a.ppc_pic,
                        is_history = a.is_history
                    }).ToList();
            }
            return list;
        }

        /// <summary>
        /// As GetListTrxLicPpcByLicenseId, with the type rating named by the aircraft type it refers to
        /// where that type exists.
        /// </summary>
        public static List<TrxLicPpcViewModel> GetListTrxLicPpcJoinLookupByLicenseId(string id_trx_license)
        {
            List<TrxLicPpcViewModel> list = new List<TrxLicPpcViewModel>();
            using (var db = new DbEntities())
            {
                // The group join followed by DefaultIfEmpty is a left join, so every active check
                // is kept even when id_ppc_type_rating matches no aircraft type.
                list = (from a in db.t_trx_lic_ppc
                        join b in db.t_mst_aircraft_type on a.id_ppc_type_rating equals b.id_mst_aircraft_type into bs
                        from b in bs.DefaultIfEmpty()
                        where a.id_trx_license == id_trx_license && a.is_active == true
                        orderby a.checked_date
                        select new TrxLicPpcViewModel
                        {
                            // ppc_type_rating prefers the aircraft type's name and falls back to
                            // the stored text. A row whose id matches a named type shows that
                            // name. A row with no match (b null), or whose type has no name, shows
                            // its own ppc_type_rating.
                            id_trx_lic_ppc = a.id_trx_lic_ppc,
                            id_ppc_type_rating = a.id_ppc_type_rating,
                            ppc_type_rating = b.aircraft_type ?? a.ppc_type_rating,
                            id_air_sim_type = a.id_air_sim_type,
                            checked_date = a.checked_date,
                            expired_date = a.expired_date,
                            ppc_pic = a.ppc_pic,
                            is_history = a.is_history
                        }).ToList();
            }
            return list;
        }

        /// <summary>
        /// The proficiency checks of the technical licence data, read through sp_get_license_ppc.
        /// </summary>
        public static List<TrxLicPpcViewModel> GetListTrxLicPpcTechnicalByLicenseId(string id_trx_license)
        {
            List<TrxLicPpcViewModel> list = new List<TrxLicPpcViewModel>();
            using (var db = new DbEntities())
            {
                // Which rows appear and in what order is decided by sp_get_license_ppc. The same
                // eight fields are copied as in the plain query, and no extra filter is applied.
                list = db.sp_get_license_ppc(id_trx_license).Select(a => new TrxLicPpcViewModel
                {
                    id_trx_lic_ppc = a.id_trx_lic_ppc,
                    id_ppc_type_rating = a.id_ppc_type_rating,
                    ppc_type_rating = a.ppc_type_rating,
                    id_air_sim_type = a.id_air_sim_type,
                    checked_date = a.checked_date,
                    expired_date = a.expired_date,
                    ppc_pic = a.ppc_pic,
                    is_history = a.is_history
                }).ToList();
            }
            return list;
        }
    }
}
