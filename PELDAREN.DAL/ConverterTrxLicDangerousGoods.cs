/*
 * Creates a t_trx_lic_dangerous_goods entity from ten view-model values: ids, recurrent and expiry
 * dates, history and active flags, and who created or updated it and when.
 */
using PELDAREN.Models;
using System;
namespace PELDAREN.DAL
{
    /// <summary>
    /// Stateless class whose one static method does all the work.
    /// </summary>
    public class ConverterTrxLicDangerousGoods
    {
        ////<summary>
        ////Converter t_trx_lic_dangerous_goods for ViewModel to Models
        ////</summary>
        public static t_trx_lic_dangerous_goods ConfertViewModelToModel(string id_trx_dangerous_goods,  string id_trx_license,  DateTime?  recurrent_date,  DateTime?  expired_date,  bool?  is_history,  bool?  is_active,  string  created_by,  DateTime?  created_date,  string  updated_by,  DateTime?  updated_date)
        {
            t_trx_lic_dangerous_goods item = new t_trx_lic_dangerous_goods();
            // Same-named properties take the arguments as given, without validation; null values
            // remain null.
            item = new t_trx_lic_dangerous_goods()
            {
                id_trx_dangerous_goods = id_trx_dangerous_goods,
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

            // A new, unsaved entity per call.
            return item;
        }
    }
}
