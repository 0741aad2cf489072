/*
 * Holds one familiarization flight record tied to a license id, with rating fields and audit
 * fields, as plain properties with no logic.
 */
using System;

namespace PELDAREN.ViewModels
{
    public class MstLicFamiliarizationFlightViewModel
    {
        public string id_trx_familiarization_flight { get; set; }
        public string id_trx_license { get; set; }
        /// <summary>
        /// The id and group_type_rating are independent strings, and the class does not check that
        /// they match. The nullable dates and flags stay null when unset.
        /// </summary>
        public string id_ratting { get; set; }
        public string group_type_rating { get; set; }
        public Nullable<System.DateTime> recurrent_date { get; set; }
        public Nullable<System.DateTime> expired_date { get; set; }
        public Nullable<bool> is_history { get; set; }
        public Nullable<bool> is_active { get; set; }
        public string created_by { get; set; }
        public Nullable<System.DateTime> created_date { get; set; }
        public string updated_by { get; set; }
        public Nullable<System.DateTime> updated_date { get; set; }
    }
}
