/*
 * Gathers ten view-model values, record and license ids, recurrent and expiry dates, two flags and
 * audit data, into a new t_trx_lic_crew_resource_management entity in one static call.
 */
using PELDAREN.Models;
using System;
namespace PELDAREN.DAL
{
    /// <summary>
    /// Carries no state; call its static method through the class name.
    /// </summary>
    public class ConverterTrxLicCrewResourceManagement
    {
        ////<summary>
        ////Converter t_trx_lic_crew_resource_management for ViewModel to Models
        ////</summary>
        public static t_trx_lic_crew_resource_management ConfertViewModelToModel(string id_trx_crew_rsc_mgt,  string id_trx_license,  DateTime?  recurrent_date,  DateTime?  expired_date,  bool?  is_history,  bool?  is_active,  string  created_by,  DateTime?  created_date,  string  updated_by,  DateTime?  updated_date)
        {
            t_trx_lic_crew_resource_management item = new t_trx_lic_crew_resource_management();
            // Arguments are assigned unchanged to the properties of the same name; no dates or ids
            // are checked.
            item = new t_trx_lic_crew_resource_management()
            {
                id_trx_crew_rsc_mgt = id_trx_crew_rsc_mgt,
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

            // Gives the caller a new entity that has not been saved.
            return item;
        }
    }
}
