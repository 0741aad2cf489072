/*
 * Packs loose field values into a new license notes entity, copying each argument to the property
 * of the same name without checks or defaults.
 */
using PELDAREN.Models;
using PELDAREN.ViewModels;
using System;

namespace PELDAREN.DAL
{
    public class ConverterTrxLicenseNotes
    {
        /// <summary>
        /// Ten positional arguments, six of them strings, so a swapped id, wf_sn or notes value
        /// still compiles; nullable flags and dates passed as null stay null.
        /// </summary>
        public static t_trx_license_notes
          ConfertViewModelToModel(
          String id_trx_lic_notes
          , String id_trx_license
          , String wf_sn
          , String notes
          , Boolean? is_draft
          , Boolean? is_active
          , String created_by
          , DateTime? created_date
          , String updated_by
          , DateTime? updated_date)
        {
            var f = new t_trx_license_notes();
            f = new t_trx_license_notes
            {
                id_trx_lic_notes = id_trx_lic_notes
            , id_trx_license = id_trx_license
            , wf_sn = wf_sn
            , notes = notes
            , is_draft = is_draft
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
