/*
 * Turns ten view-model values, the two ids, recurrent and expiry dates, history and active flags
 * and audit fields, into a new t_trx_lic_aviation_security entity through one static call.
 */
using PELDAREN.Models;
using System;
namespace PELDAREN.DAL
{
    /// <summary>
    /// No fields or instance members; callers use the static method directly on the class.
    /// </summary>
    public class ConverterTrxLicAviationSecurity
    {
        ////<summary>
        ////Converter t_trx_lic_aviation_security for ViewModel to Models
        ////</summary>
        public static t_trx_lic_aviation_security ConfertViewModelToModel(string id_trx_aviation_security,  string id_trx_license,  DateTime?  recurrent_date,  DateTime?  expired_date,  bool?  is_history,  bool?  is_active,  string  created_by,  DateTime?  created_date,  string  updated_by,  DateTime?  updated_date)
        {
            t_trx_lic_aviation_security item = new t_trx_lic_aviation_security();
            // Parameters map one-to-one onto same-named properties; no value is validated, trimmed
            // or defaulted.
            item = new t_trx_lic_aviation_security()
            {
                id_trx_aviation_security = id_trx_aviation_security,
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

            // The caller receives a fresh, unsaved entity.
            return item;
        }
    }
}
