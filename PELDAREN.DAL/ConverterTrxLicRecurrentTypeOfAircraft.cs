/*
 * Builds a t_trx_lic_recurrent_type_of_aircraft entity from eleven view-model values: record and
 * license ids, rating, checked and expiry dates, history and active flags, and creation and update
 * names and times.
 */
using PELDAREN.Models;
using System;
namespace PELDAREN.DAL
{
    /// <summary>
    /// Holds no instance data; its single static method is used through the class name.
    /// </summary>
    public class ConverterTrxLicRecurrentTypeOfAircraft
    {
        ////<summary>
        ////Converter t_trx_lic_recurrent_type_of_aircraft for ViewModel to Models
        ////</summary>
        public static t_trx_lic_recurrent_type_of_aircraft ConfertViewModelToModel(string id_trx_recurrent_type,  string id_trx_license,  string rating,  DateTime?  checked_date,  DateTime?  expired_date,  bool?  is_history,  bool?  is_active,  string  created_by,  DateTime?  created_date,  string  updated_by,  DateTime?  updated_date)
        {
            t_trx_lic_recurrent_type_of_aircraft item = new t_trx_lic_recurrent_type_of_aircraft();
            // Every parameter fills the property of the same name without checks, so an empty
            // rating or missing date reaches the entity as passed.
            item = new t_trx_lic_recurrent_type_of_aircraft()
            {
                id_trx_recurrent_type = id_trx_recurrent_type,
                id_trx_license = id_trx_license,
                rating = rating,
                checked_date = checked_date,
                expired_date = expired_date,
                is_history = is_history,
                is_active = is_active,
                created_by = created_by,
                created_date = created_date,
                updated_by = updated_by,
                updated_date = updated_date,
            };

            // Returns a fresh entity; saving it is left to the caller.
            return item;
        }
    }
}
