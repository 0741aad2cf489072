/*
 * Packs ten loose values, from the ids and type rating name through the audit fields, into a new
 * t_trx_lic_aircraft_type_rating entity, so a caller can turn view-model data into a model in one
 * call.
 */
using PELDAREN.Models;
using System;
namespace PELDAREN.DAL
{
    /// <summary>
    /// Holds no instance state; its one static method is called through the class name.
    /// </summary>
    public class ConverterTrxLicAircraftTypeRatting
    {
        ////<summary>
        ////Converter t_trx_lic_aircraft_type_rating for ViewModel to Models
        ////</summary>
        public static t_trx_lic_aircraft_type_rating ConfertViewModelToModel(string id_trx_type_rating,  string id_trx_license,  string type_rating_name,  DateTime?  issued_date,  bool?  is_history,  bool?  is_active,  string  created_by,  DateTime?  created_date,  string  updated_by,  DateTime?  updated_date)
        {
            t_trx_lic_aircraft_type_rating item = new t_trx_lic_aircraft_type_rating();
            // Each argument goes to the property of the same name without checks, so null values
            // stay null on the entity.
            item = new t_trx_lic_aircraft_type_rating()
            {
                id_trx_type_rating = id_trx_type_rating,
                id_trx_license = id_trx_license,
                type_rating_name = type_rating_name,
                issued_date = issued_date,
                is_history = is_history,
                is_active = is_active,
                created_by = created_by,
                created_date = created_date,
                updated_by = updated_by,
                updated_date = updated_date,
            };

            // A new entity per call; nothing here saves it.
            return item;
        }
    }
}
