/*
 * Reads the class ratings of a licence application in two ways. A LINQ query over
 * t_trx_lic_aircraft_category_rating adds the rating's lookup name. The stored procedure
 * sp_get_license_aircraft_category_rating returns rows that are copied without a name. Each call
 * opens and disposes its own context and returns a fully read list.
 */
using PELDAREN.Models;
using PELDAREN.ViewModels;
using System.Collections.Generic;
using System.Linq;

namespace PELDAREN.DAL
{
    public class TrxLicAircraftCategoryRatingDAL
    {
        /// <summary>
        /// The active class ratings of a licence application, named by their lookup value.
        /// </summary>
        public static List<TrxLicAircraftCategoryRatingViewModel> GetListTrxLicAircraftCategoryRatingWithJoinLookupByLicenseId(string id_trx_license)
        {
            List<TrxLicAircraftCategoryRatingViewModel> list = new List<TrxLicAircraftCategoryRatingViewModel>();
            using (var db = new DbEntities())
            {
                // A left join (into plus DefaultIfEmpty) keeps ratings whose id_class_rating
                // matches no lookup; for those rows the two name fields are null. Rows come in
                // issued_date order.
                list = (from a in db.t_trx_lic_aircraft_category_rating
                        join b in db.t_mst_lookup on a.id_class_rating equals b.id_lookup into bs
                        from b in bs.DefaultIfEmpty()
                        where a.id_trx_license == id_trx_license && a.is_active == true
                        orderby a.issued_date
                        select new TrxLicAircraftCategoryRatingViewModel
                        {
                            // class_ratting and id_class_rating_value both receive the same
                            // lookup_value.
                            id_trx_category_rating = a.id_trx_category_rating,
                            id_trx_license = a.id_trx_license,
                            id_class_rating = a.id_class_rating,
                            class_ratting = b.lookup_value,
                            id_class_rating_value = b.lookup_value,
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
        /// The class ratings of the technical licence data, read through
        /// sp_get_license_aircraft_category_rating.
        /// </summary>
        public static List<TrxLicAircraftCategoryRatingViewModel> GetListTrxLicAircraftCategoryRatingByLicenseId(string id_trx_license)
        {
            // No filter or ordering is applied here; the procedure decides which rows come back
            // and in what order.
            List<TrxLicAircraftCategoryRatingViewModel> list = new List<TrxLicAircraftCategoryRatingViewModel>();
            using (var db = new DbEntities())
            {
                // ToList runs inside the using block so every row is read before the context is
                // disposed. The procedure's rows carry no lookup name, so class_ratting and
                // id_class_rating_value stay unset.
                list = db.sp_get_license_aircraft_category_rating(id_trx_license).Select(a => new TrxLicAircraftCategoryRatingViewModel
                {
                    id_trx_category_rating = a.id_trx_category_rating,
                    id_trx_license = a.id_trx_license,
                    id_class_rating = a.id_class_rating,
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
    }
}
