/*
 * Packs loose field values into a new instrument rating entity without any checks or defaults.
 */
using PELDAREN.Models;
using PELDAREN.ViewModels;
using System;

namespace PELDAREN.DAL
{
    public class ConverterTrxLicInstrumentRating
    {
        /// <summary>
        /// All eleven arguments are positional and five are strings, so a swapped string still
        /// compiles; nullable values such as expired_date stay null when passed null.
        /// </summary>
        public static t_trx_lic_instrument_rating
          ConfertViewModelToModel(
          String id_trx_lic_instrument_rating
          , String vid_trx_license
          , String air_sim_type
          , DateTime? checked_date
          , DateTime? expired_date
          , Boolean? is_history
          , Boolean? is_active
          , String created_by
          , DateTime? created_date
          , String updated_by
          , DateTime? updated_date)
        {
            // vid_trx_license fills id_trx_license and air_sim_type fills id_air_sim_type; every
            // other property shares its argument's name.
            var f = new t_trx_lic_instrument_rating
            {
                id_trx_lic_instrument_rating = id_trx_lic_instrument_rating
            , id_trx_license = vid_trx_license
            , id_air_sim_type = air_sim_type
            , checked_date = checked_date
            , expired_date = expired_date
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
