/*
 * Builds a t_trx_lic_toefl_certificate entity from separately passed column values, copying each
 * argument into the property of the same name.
 */
using PELDAREN.Models;
using PELDAREN.ViewModels;
using System;

namespace PELDAREN.DAL
{
    public class ConverterTrxToeflSertificate
    {
        /// <summary>
        /// Static helper: toefl_test_score may be null, negative or any int, and it is stored
        /// without a range check, as are null identifiers and audit fields.
        /// </summary>
        public static t_trx_lic_toefl_certificate ConfertViewModelToModel(string id_trx_lic_toefl, string id_trx_license, string toefl_certi_no, int? toefl_test_score, bool? is_history, bool? is_active, string created_by, DateTime? created_date, string updated_by, DateTime? updated_date) 
        {
            t_trx_lic_toefl_certificate fin_mod = new t_trx_lic_toefl_certificate();
            fin_mod = new t_trx_lic_toefl_certificate()
            {
                id_trx_lic_toefl = id_trx_lic_toefl,
                id_trx_license = id_trx_license,
                toefl_certi_no = toefl_certi_no,
                toefl_test_score = toefl_test_score,

                is_history = is_history,
                is_active = is_active,
                created_by = created_by,
                created_date = created_date,
                updated_by = updated_by,
                updated_date = updated_date

            };

            // The result is only an in-memory object; persisting it is left to the caller.
            return fin_mod;
        }
    }
}
