/*
 * Reads aircraft type ratings either of a licence application (t_trx_lic_aircraft_type_rating, by
 * query or through a stored procedure) or of issued licences (t_mst_lic_aircraft_type_rating). The
 * issued-licence readers all go through ToTrx, which turns issued ratings into application-shaped
 * rows marked as history. Two of them first pick the applicant's most recent issued licence that
 * has ratings, one of those for a single SOP type, and pass only that licence to ToTrx. Every call
 * opens and disposes its own context and returns a fully read list.
 */
using PELDAREN.Models;
using PELDAREN.ViewModels;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace PELDAREN.DAL
{
    public class TrxLicAircraftTypeRatingDAL
    {
        /// <summary>
        /// The active type ratings of a licence application, with the SOP type of that application.
        /// </summary>
        public static List<TrxLicAircraftTypeRatingViewModel> GetListTrxLicAircraftTypeRatingByLicenseId(string id_trx_license)
        {
            List<TrxLicAircraftTypeRatingViewModel> list = new List<TrxLicAircraftTypeRatingViewModel>();
            using (var db = new DbEntities())
            {
                // The inner join to t_trx_license only adds the application's id_sop_type to each
                // row; results come in issued_date order.
                list = (from a in db.t_trx_lic_aircraft_type_rating
                        join b in db.t_trx_license on a.id_trx_license equals b.id_trx_license
                        where a.id_trx_license == id_trx_license && a.is_active == true
                        orderby a.issued_date
                        select new TrxLicAircraftTypeRatingViewModel
                        {
                            id_trx_type_rating = a.id_trx_type_rating,
                            id_trx_license = a.id_trx_license,
                            id_type_rating = a.id_type_rating,
                            id_sop_type = b.id_sop_type,
                            type_rating_name = a.type_rating_name,
                            issued_date = a.issued_date,
                            work_experience = a.work_experience,
                            is_history = a.is_history,
                            is_active = a.is_active,
                            created_by = a.created_by,
                            created_date = a.created_date,
                            updated_by = a.updated_by,
                            updated_date = a.updated_date
                        }).ToList();
            }
            return list;
        }

        /// <summary>
        /// The type ratings of the technical licence data, read through sp_get_license_aircraft_type_rating.
        /// </summary>
        public static List<TrxLicAircraftTypeRatingViewModel> GetListTrxLicAircraftTypeRatingTechnicalByLicenseId(string id_trx_license)
        {
            List<TrxLicAircraftTypeRatingViewModel> list = new List<TrxLicAircraftTypeRatingViewModel>();
            using (var db = new DbEntities())
            {
                // The procedure's rows are copied field by field; unlike the query above,
                // id_sop_type and work_experience are not set here.
                list = db.sp_get_license_aircraft_type_rating(id_trx_license).Select(a => new TrxLicAircraftTypeRatingViewModel
                {
                    id_trx_type_rating = a.id_trx_type_rating,
                    id_trx_license = a.id_trx_license,
                    id_type_rating = a.id_type_rating,
                    type_rating_name = a.type_rating_name,
                    issued_date = a.issued_date,
                    is_history = a.is_history,
                    is_active = a.is_active,
                    created_by = a.created_by,
                    created_date = a.created_date,
                    updated_by = a.updated_by,
                    updated_date = a.updated_date
                }).ToList();
            }
            return list;
        }

        /// <summary>
        /// The type ratings of an issued licence, as history rows for a new application: the row id is
        /// the issued rating's id (callers take a filled id as "history") and id_trx_license is the
        /// application the licence was issued from.
        /// </summary>
        public static List<TrxLicAircraftTypeRatingViewModel> GetDataByLicenseIdToTrxTypeRating(string id_mst_license)
        {
            List<TrxLicAircraftTypeRatingViewModel> list = new List<TrxLicAircraftTypeRatingViewModel>();
            using (var db = new DbEntities())
            {
                // The licence filter is passed to ToTrx as an unrun query, so both parts become
                // one SQL statement; an id that matches no licence gives an empty list.
                list = ToTrx(db, db.t_mst_license.Where(l => l.id_mst_license == id_mst_license)).ToList();
            }
            return list;
        }

        /// <summary>
        /// The type ratings of the applicant's most recent issued licence that has any.
        /// </summary>
        public static List<TrxLicAircraftTypeRatingViewModel> GetDataByLicenseIdToTrxTypeRatingByApplicantId(string id_applicant)
        {
            List<TrxLicAircraftTypeRatingViewModel> list = new List<TrxLicAircraftTypeRatingViewModel>();
            using (var db = new DbEntities())
            {
                // Only licences with at least one rating are considered, so a newer licence
                // without ratings does not hide an older one's ratings; of those, the latest by
                // created_date wins. When none qualifies, last is null.
                var last = db.t_mst_license.Where(l => l.id_applicant == id_applicant && l.t_mst_lic_aircraft_type_rating.Any())
                    .OrderByDescending(l => l.created_date).Select(l => l.id_mst_license).FirstOrDefault();
                // Only the chosen licence's ratings are returned, not those of all the applicant's
                // licences.
                list = ToTrx(db, db.t_mst_license.Where(l => l.id_mst_license == last)).ToList();
            }
            return list;
        }

        /// <summary>
        /// The type ratings of the applicant's most recent issued licence of this SOP type that has any.
        /// </summary>
        public static List<TrxLicAircraftTypeRatingViewModel> GetDataBySopTypeAndApplicantIdToTrxTypeRating(string id_sop_type, string id_applicant)
        {
            List<TrxLicAircraftTypeRatingViewModel> list = new List<TrxLicAircraftTypeRatingViewModel>();
            using (var db = new DbEntities())
            {
                // Makes the same choice as the method above, narrowed to this SOP type. For
                // example, given licences of the requested type from two dates and a newer licence
                // of another type, the ratings come from the later licence of the requested type.
                var last = db.t_mst_license.Where(l => l.id_applicant == id_applicant && l.id_sop_type == id_sop_type && l.t_mst_lic_aircraft_type_rating.Any())
                    .OrderByDescending(l => l.created_date).Select(l => l.id_mst_license).FirstOrDefault();
                list = ToTrx(db, db.t_mst_license.Where(l => l.id_mst_license == last)).ToList();
            }
            return list;
        }

        public static Task<List<TrxLicAircraftTypeRatingViewModel>> GetDataBySopTypeAndApplicantIdToTrxTypeRatingAsync(string id_sop_type, string id_applicant)
        {
            // Runs the synchronous query on a thread-pool thread so the caller's thread is free
            // meanwhile; the database read itself is not asynchronous.
            return Task.Run(() => GetDataBySopTypeAndApplicantIdToTrxTypeRating(id_sop_type, id_applicant));
        }

        static IQueryable<TrxLicAircraftTypeRatingViewModel> ToTrx(DbEntities db, IQueryable<t_mst_license> licenses)
        {
            // The inner join drops licences without ratings. Each row takes the issued rating's id
            // as id_trx_type_rating and the licence's id_trx_license as the application it was
            // issued from. is_history is always true, and the audit fields are left unset.
            return from l in licenses
                   join a in db.t_mst_lic_aircraft_type_rating on l.id_mst_license equals a.id_mst_license
                   orderby a.issued_date
                   select new TrxLicAircraftTypeRatingViewModel
                   {
                       id_trx_type_rating = a.id_mst_type_rating,
                       id_trx_license = l.id_trx_license,
                       id_type_rating = a.id_type_rating,
                       id_sop_type = l.id_sop_type,
                       type_rating_name = a.type_rating_name,
                       issued_date = a.issued_date,
                       is_history = true,
                       is_active = a.is_active
                   };
        }
    }
}
