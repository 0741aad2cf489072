/*
 * Loads instrument ratings as TrxLicInstrumentRatingViewModel lists from three sources: an
 * application's active rows, the sp_get_license_instrument_rating procedure, or an issued
 * licence's rows. Each public method opens its own DbEntities context and calls ToList before
 * disposing it, so the result is a list, empty when nothing matches. The issued-licence paths
 * share ToTrx, which turns master rows into history rows that a new application can show beside
 * its own entries.
 */
using PELDAREN.Models;
using PELDAREN.ViewModels;
using System.Collections.Generic;
using System.Linq;

namespace PELDAREN.DAL
{
    public class TrxLicInstrumentRatingDAL
    {
        /// <summary>
        /// The active instrument ratings of a licence application.
        /// </summary>
        public static List<TrxLicInstrumentRatingViewModel> GetListTrxLicInstrumentRatingByLicenseId(string id_trx_license)
        {
            List<TrxLicInstrumentRatingViewModel> list = new List<TrxLicInstrumentRatingViewModel>();
            using (var db = new DbEntities())
            {
                // Rows come oldest check first, and id_sop_type and is_history_value stay unset
                // here, unlike in the joined variant below.
                list = db.t_trx_lic_instrument_rating.Where(a => a.id_trx_license == id_trx_license && a.is_active == true)
                    .OrderBy(a => a.checked_date).Select(a => new TrxLicInstrumentRatingViewModel
                    {
                        id_trx_lic_instrument_rating = a.id_trx_lic_instrument_rating,
                        id_air_sim_type = a.id_air_sim_type,
                        checked_date = a.checked_date,
                        expired_date = a.expired_date,
                        is_history = a.is_history
                    }).ToList();
            }
            return list;
        }

        /// <summary>
        /// As GetListTrxLicInstrumentRatingByLicenseId, joined to the application for its SOP type; the
        /// history flag is also given as the text "TRUE"/"FALSE" that the forms post back in
        /// is_history_value.
        /// </summary>
        public static List<TrxLicInstrumentRatingViewModel> GetListTrxLicInstrumentRatingWithJoinByLicenseId(string id_trx_license)
        {
            List<TrxLicInstrumentRatingViewModel> list = new List<TrxLicInstrumentRatingViewModel>();
            using (var db = new DbEntities())
            {
                // The inner join to t_trx_license supplies id_sop_type from the application. A
                // rating whose application row is absent is dropped rather than returned without a
                // SOP type.
                list = (from a in db.t_trx_lic_instrument_rating
                        join b in db.t_trx_license on a.id_trx_license equals b.id_trx_license
                        where a.id_trx_license == id_trx_license && a.is_active == true
                        orderby a.checked_date
                        select new TrxLicInstrumentRatingViewModel
                        {
                            // is_history_value is derived from is_history: true gives "TRUE", and
                            // any other value gives "FALSE".
                            id_trx_lic_instrument_rating = a.id_trx_lic_instrument_rating,
                            id_air_sim_type = a.id_air_sim_type,
                            id_sop_type = b.id_sop_type,
                            checked_date = a.checked_date,
                            expired_date = a.expired_date,
                            is_history = a.is_history,
                            is_history_value = a.is_history == true ? "TRUE" : "FALSE"
                        }).ToList();
            }
            return list;
        }

        /// <summary>
        /// The instrument ratings of the technical licence data, read through sp_get_license_instrument_rating.
        /// </summary>
        public static List<TrxLicInstrumentRatingViewModel> GetListTrxLicInstrumentRatingTechnicalByLicenseId(string id_trx_license)
        {
            List<TrxLicInstrumentRatingViewModel> list = new List<TrxLicInstrumentRatingViewModel>();
            using (var db = new DbEntities())
            {
                // The procedure decides which rows come back and in what order. Here they are only
                // projected, in that order, with no is_active check added.
                list = db.sp_get_license_instrument_rating(id_trx_license).Select(a => new TrxLicInstrumentRatingViewModel
                {
                    id_trx_lic_instrument_rating = a.id_trx_lic_instrument_rating,
                    id_air_sim_type = a.id_air_sim_type,
                    checked_date = a.checked_date,
                    expired_date = a.expired_date,
                    is_history = a.is_history
                }).ToList();
            }
            return list;
        }

        /// <summary>
        /// The instrument ratings of an issued licence, as history rows for a new application.
        /// </summary>
        public static List<TrxLicInstrumentRatingViewModel> GetDataByLicenseIdToTrxInstrument(string id_mst_license)
        {
            List<TrxLicInstrumentRatingViewModel> list = new List<TrxLicInstrumentRatingViewModel>();
            using (var db = new DbEntities())
            {
                // The licence is matched by id alone, not by is_active. An id with no licence or
                // no ratings yields an empty list, because the join in ToTrx finds nothing.
                list = ToTrx(db, db.t_mst_license.Where(l => l.id_mst_license == id_mst_license)).ToList();
            }
            return list;
        }

        /// <summary>
        /// The instrument ratings of the applicant's most recent issued licence that has any, as
        /// history rows.
        /// </summary>
        public static List<TrxLicInstrumentRatingViewModel> GetListTrxLicInstrumentRatingFromByIdApplicant(string id_applicant)
        {
            List<TrxLicInstrumentRatingViewModel> list = new List<TrxLicInstrumentRatingViewModel>();
            using (var db = new DbEntities())
            {
                // First query: the id of the applicant's newest issued licence by created_date
                // that has at least one instrument rating, or null when none has. Licences without
                // ratings are skipped, so a newer licence lacking them does not hide older
                // ratings.
                var last = db.t_mst_license.Where(l => l.id_applicant == id_applicant && l.t_mst_lic_instrument_rating.Any())
                    .OrderByDescending(l => l.created_date).Select(l => l.id_mst_license).FirstOrDefault();
                // Second query: the ratings of that one licence only, so ratings from older
                // licences are not mixed in.
                list = ToTrx(db, db.t_mst_license.Where(l => l.id_mst_license == last)).ToList();
            }
            return list;
        }

        /// <summary>
        /// Joins the given licences to their master rating rows and marks every result as history.
        /// It copies id_mst_lic_instrument_rating into the trx id field and id_sop_type from the
        /// licence. The query it returns has not run yet, so callers must enumerate it before db is
        /// disposed, as both do with ToList inside their using block.
        /// </summary>
        static IQueryable<TrxLicInstrumentRatingViewModel> ToTrx(DbEntities db, IQueryable<t_mst_license> licenses)
        {
            return from l in licenses
                   join a in db.t_mst_lic_instrument_rating on l.id_mst_license equals a.id_mst_license
                   orderby a.checked_date
                   select new TrxLicInstrumentRatingViewModel
                   {
                       id_trx_lic_instrument_rating = a.id_mst_lic_instrument_rating,
                       id_air_sim_type = a.id_air_sim_type,
                       id_sop_type = l.id_sop_type,
                       checked_date = a.checked_date,
                       expired_date = a.expired_date,
                       is_history = true,
                       is_history_value = "TRUE"
                   };
        }
    }
}
