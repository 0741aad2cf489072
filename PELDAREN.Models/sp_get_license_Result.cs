/*
 * Carries one license record as plain settable properties with no logic, so callers read and fill
 * it field by field.
 */
using System;

namespace PELDAREN.Models
{
    public class sp_get_license_Result
    {
        public string id_trx_license { get; set; }
        public string id_license_category { get; set; }
        public string id_license_type { get; set; }
        public string id_sop_type { get; set; }
        public string id_applicant { get; set; }
        public string radio_phone_no { get; set; }
        /// <summary>
        /// A null value here means no hour count was given, which is distinct from zero hours.
        /// </summary>
        public Nullable<int> total_flying_hours { get; set; }
        public string aircraft_category_rating { get; set; }
        public string license_no { get; set; }
        public Nullable<System.DateTime> created_date { get; set; }
    }
}
