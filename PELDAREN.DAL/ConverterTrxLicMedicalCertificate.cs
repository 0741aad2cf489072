/*
 * Packs loose field values into a new medical certificate entity without checks or defaults.
 */
using PELDAREN.Models;
using PELDAREN.ViewModels;
using System;

namespace PELDAREN.DAL
{
    public class ConverterTrxLicMedicalCertificate
    {
        /// <summary>
        /// Arguments are positional and five are strings, so swapping med_certi_no with an id
        /// compiles silently; the dates are not compared, so an until_date earlier than from_date
        /// passes through.
        /// </summary>
        public static t_trx_lic_medical_certificate
          ConfertViewModelToModel(
          String id_trx_lic_med_certi
          , String id_trx_license
          , String med_certi_no
          , DateTime? from_date
          , DateTime? until_date
          , Boolean? is_history
          , Boolean? is_active
          , String created_by
          , DateTime? created_date
          , String updated_by
          , DateTime? updated_date)
        {
            // Each property takes the argument of the same name, and a null argument stays null.
            var f = new t_trx_lic_medical_certificate
            {
                id_trx_lic_med_certi = id_trx_lic_med_certi
            , id_trx_license = id_trx_license
            , med_certi_no = med_certi_no
            , from_date = from_date
            , until_date = until_date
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
