/*
 * Packs loose field values into a new aircraft category rating entity, with no checks, lookups or
 * defaults.
 */
using PELDAREN.Models;
using PELDAREN.ViewModels;
using System;

namespace PELDAREN.DAL
{
    public class ConverterTrxLicAircraftCategoryRating
    {
        /// <summary>
        /// All ten parameters are positional and five are strings, so swapped string arguments
        /// still compile; nullable dates and flags passed as null stay null.
        /// </summary>
        public static t_trx_lic_aircraft_category_rating
          ConfertViewModelToModel(
          String id_trx_category_rating
          , String id_trx_license
          , String id_class_rating
          , DateTime? issued_date
          , Boolean? is_history
          , Boolean? is_active
          , String created_by
          , DateTime? created_date
          , String updated_by
          , DateTime? updated_date)
        {
            var f = new t_trx_lic_aircraft_category_rating();
            // Each property takes the argument of the same name, so a field the caller leaves null
            // stays null in the entity.
            f = new t_trx_lic_aircraft_category_rating
            {
                id_trx_category_rating = id_trx_category_rating
            , id_trx_license = id_trx_license
            , id_class_rating = id_class_rating
            , issued_date = issued_date
            , is_history = is_history
            , is_active = is_active
            , created_by = created_by
            , created_date = created_date
            , updated_by = updated_by
            , updated_date = updated_date
            };
            return f;
        }
    }
}
