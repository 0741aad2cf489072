/*
 * Turns the class ratings of issued licences into history rows for a new application. Each public
 * read builds a filter over t_mst_license and passes it to ToTrx, which adds the ratings and their
 * lookup names. The list is then materialised before the context closes. Both reads return an
 * empty list when no licence matches.
 */
using PELDAREN.Models;
using PELDAREN.ViewModels;
using System.Collections.Generic;
using System.Linq;

namespace PELDAREN.DAL
{
    /// <summary>
    /// Class ratings of issued licences, named by their lookup value, as history rows for a new
    /// application (the row id is the issued rating's id).
    /// </summary>
    public class MstLicAircraftCategoryRatingDAL
    {
        public static List<TrxLicAircraftCategoryRatingViewModel> GetDataByLicenseIdToTrx(string id_mst_license)
        {
            List<TrxLicAircraftCategoryRatingViewModel> list = new List<TrxLicAircraftCategoryRatingViewModel>();
            using (var db = new DbEntities())
            {
                // ToTrx only composes a query, so ToList must run inside the using; enumerating
                // after disposal would fail.
                list = ToTrx(db, db.t_mst_license.Where(l => l.id_mst_license == id_mst_license)).ToList();
            }
            return list;
        }

        /// <summary>
        /// As GetDataByLicenseIdToTrx, when the licence is the applicant's; empty otherwise.
        /// </summary>
        public static List<TrxLicAircraftCategoryRatingViewModel> GetDataByLicenseIdAndIdApplicantToTrx(string id_mst_license, string id_applicant)
        {
            List<TrxLicAircraftCategoryRatingViewModel> list = new List<TrxLicAircraftCategoryRatingViewModel>();
            using (var db = new DbEntities())
            {
                // The applicant test is part of the licence filter, so a licence id that belongs
                // to someone else gives an empty list.
                list = ToTrx(db, db.t_mst_license.Where(l => l.id_mst_license == id_mst_license && l.id_applicant == id_applicant)).ToList();
            }
            return list;
        }

        /// <summary>
        /// db is passed in so the joins run in the same context and SQL statement as the caller's
        /// licence filter.
        /// </summary>
        static IQueryable<TrxLicAircraftCategoryRatingViewModel> ToTrx(DbEntities db, IQueryable<t_mst_license> licenses)
        {
            // The lookup is a left join: a rating whose id_class_rating has no lookup row is still
            // listed, with null names. Rows come oldest issued first.
            return from l in licenses
                   join a in db.t_mst_lic_aircraft_category_rating on l.id_mst_license equals a.id_mst_license
                   join b in db.t_mst_lookup on a.id_class_rating equals b.id_lookup into bs
                   from b in bs.DefaultIfEmpty()
                   orderby a.issued_date
                   select new TrxLicAircraftCategoryRatingViewModel
                   {
                       // Both class_ratting and id_class_rating_value get the same lookup value.
                       // is_history marks every row as taken from the issued licence.
                       id_trx_category_rating = a.id_mst_category_rating,
                       id_trx_license = l.id_trx_license,
                       id_class_rating = a.id_class_rating,
                       class_ratting = b.lookup_value,
                       id_class_rating_value = b.lookup_value,
                       issued_date = a.issued_date,
                       is_history = true,
                       is_active = a.is_active
                   };
        }
    }
}
