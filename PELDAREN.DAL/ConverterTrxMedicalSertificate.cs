/*
 * Builds a t_trx_lic_medical_certificate entity from separately passed column values, copying each
 * argument into the property of the same name.
 */
using PELDAREN.Models;
using PELDAREN.ViewModels;
using System;

namespace PELDAREN.DAL
{
    public class ConverterTrxMedicalSertificate
    {
        /// <summary>
        /// Static, so no instance is needed. Nulls, empty strings and a from_date later than
        /// until_date are kept exactly as given, because nothing here checks or defaults them.
        /// </summary>
        public static t_trx_lic_medical_certificate ConfertViewModelToModel(string id_trx_lic_med_certi, string id_trx_license, string med_certi_no, DateTime? from_date, DateTime? until_date, bool? is_history, bool? is_active, string created_by, DateTime? created_date, string updated_by, DateTime? updated_date) 
        {
            t_trx_lic_medical_certificate fin_mod = new t_trx_lic_medical_certificate();
            fin_mod = new t_trx_lic_medical_certificate()
            {
                id_trx_lic_med_certi= id_trx_lic_med_certi,
                id_trx_license = id_trx_license,
                med_certi_no = med_certi_no,

                from_date = from_date,
                until_date = until_date,

                is_history = is_history,
                is_active = is_active,
                created_by = created_by,
                created_date = created_date,
                updated_by = updated_by,
                updated_date = updated_date

            };

            // A new entity is returned on every call; nothing here attaches it to a data context
            // or saves it.
            return fin_mod;
        }
    }
}
