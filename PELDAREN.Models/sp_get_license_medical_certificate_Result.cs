/*
 * Describes one medical certificate tied to a license through id_trx_license, with a from and
 * until date, two flags and audit fields. The class holds data only.
 */
using System;

namespace PELDAREN.Models
{
    public class sp_get_license_medical_certificate_Result
    {
        public string id_trx_lic_med_certi { get; set; }
        public string id_trx_license { get; set; }
        public string med_certi_no { get; set; }
        public string med_certi_name { get; set; }
        public Nullable<System.DateTime> from_date { get; set; }
        public Nullable<System.DateTime> until_date { get; set; }
        /// <summary>
        /// Both flags are nullable, so callers must handle null as well as true and false.
        /// </summary>
        public Nullable<bool> is_history { get; set; }
        public Nullable<bool> is_active { get; set; }
        public string created_by { get; set; }
        public Nullable<System.DateTime> created_date { get; set; }
        public string updated_by { get; set; }
        public Nullable<System.DateTime> updated_date { get; set; }
    }
}
