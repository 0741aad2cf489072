/*
 * Stores three nullable short parts named year, month and day for each license type, with audit
 * stamps. The class is properties only, with no logic.
 */
using System;

namespace PELDAREN.Models
{
    public class t_mst_license_expired
    {
        public string id_mst_license_expired { get; set; }
        public string id_license_type { get; set; }
        /// <summary>
        /// A short caps each part at 32767, and null leaves that part unset.
        /// </summary>
        public Nullable<short> expired_year { get; set; }
        public Nullable<short> expired_month { get; set; }
        public Nullable<short> expired_day { get; set; }
        public string created_by { get; set; }
        public Nullable<System.DateTime> created_date { get; set; }
        public string updated_by { get; set; }
        public Nullable<System.DateTime> updated_date { get; set; }
    }
}
