/*
 * Builds a t_trx_lic_competency_check entity from eleven values: the check and license ids, the
 * rating text, checked and expiry dates, history and active flags, and creator and updater names
 * with times.
 */
using PELDAREN.Models;
using System;
namespace PELDAREN.DAL
{
    /// <summary>
    /// Stateless holder for a single static factory method.
    /// </summary>
    public class ConverterTrxLicCompetencyCheck
    {
        ////<summary>
        ////Converter t_trx_lic_competency_check for ViewModel to Models
        ////</summary>
        public static t_trx_lic_competency_check ConfertViewModelToModel(string id_trx_lic_competency_check,  string id_trx_license,  string rating,  DateTime?  checked_date,  DateTime?  expired_date,  bool?  is_history,  bool?  is_active,  string  created_by,  DateTime?  created_date,  string  updated_by,  DateTime?  updated_date)
        {
            t_trx_lic_competency_check item = new t_trx_lic_competency_check();
            // Every parameter is assigned to the matching property as given; empty or null ratings
            // and dates are not rejected here.
            item = new t_trx_lic_competency_check()
            {
                id_trx_lic_competency_check = id_trx_lic_competency_check,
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

            // Returns a fresh entity that is not yet persisted.
            return item;
        }
    }
}
