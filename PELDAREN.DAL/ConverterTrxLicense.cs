/*
 * Packs loose field values into a new license entity, renaming several arguments to the entity's
 * id_ properties, with no checks or defaults.
 */
using PELDAREN.Models;
using PELDAREN.ViewModels;
using System;

namespace PELDAREN.DAL
{
    public class ConverterTrxLicense
    {
        /// <summary>
        /// Despite the method name, no view model is read: all sixteen values arrive as positional
        /// arguments, eleven of them strings, so swapped strings still compile.
        /// </summary>
        public static t_trx_license
          ConvertViewModelToModel(
          String id_trx_license
          , String license_category
          , String license_type
          , String sop_type
          , String vid_applicant
          , String radio_phone_no
          , Int32? flying_hours
          , String license_no
          , String notes
          , String id_wf_status
          , Boolean? is_draft
          , Boolean? is_active
          , String created_by
          , DateTime? created_date
          , String updated_by
          , DateTime? updated_date)
        {
            // license_category, license_type, sop_type and vid_applicant fill the matching id_
            // properties, and flying_hours fills total_flying_hours; a null flying_hours stays
            // null.
            var f = new t_trx_license
            {
                id_trx_license = id_trx_license
            , id_license_category = license_category
            , id_license_type = license_type
            , id_sop_type = sop_type
            , id_applicant = vid_applicant
            , radio_phone_no = radio_phone_no
            , total_flying_hours = flying_hours
            , license_no = license_no
            , notes = notes
            , id_wf_status = id_wf_status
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
