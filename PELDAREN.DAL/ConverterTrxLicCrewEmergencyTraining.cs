/*
 * Maps ten separate view-model values onto a new t_trx_lic_crew_emergency_training entity: ids,
 * recurrent and expiry dates, history and active flags, and the four audit fields.
 */
using PELDAREN.Models;
using System;
namespace PELDAREN.DAL
{
    /// <summary>
    /// Only a static factory lives here; there is no state to set up first.
    /// </summary>
    public class ConverterTrxLicCrewEmergencyTraining
    {
        ////<summary>
        ////Converter t_trx_lic_crew_emergency_training for ViewModel to Models
        ////</summary>
        public static t_trx_lic_crew_emergency_training ConfertViewModelToModel(string id_trx_emergency_training,  string id_trx_license,  DateTime?  recurrent_date,  DateTime?  expired_date,  bool?  is_history,  bool?  is_active,  string  created_by,  DateTime?  created_date,  string  updated_by,  DateTime?  updated_date)
        {
            t_trx_lic_crew_emergency_training item = new t_trx_lic_crew_emergency_training();
            // Each argument fills the property with its own name, with no checks; nulls pass
            // through unchanged.
            item = new t_trx_lic_crew_emergency_training()
            {
                id_trx_emergency_training = id_trx_emergency_training,
                id_trx_license = id_trx_license,
                recurrent_date = recurrent_date,
                expired_date = expired_date,
                is_history = is_history,
                is_active = is_active,
                created_by = created_by,
                created_date = created_date,
                updated_by = updated_by,
                updated_date = updated_date,
            };

            // Hands back a new entity that nothing in this class stores.
            return item;
        }
    }
}
