/*
 * Holds one report entry: a report URL linked to an SOP type id, with an active flag and audit
 * fields.
 */
using System;

namespace PELDAREN.Models
{
    public class t_mst_report
    {
        public string id_report { get; set; }
        public string id_sop_type { get; set; }
        public string report_url { get; set; }
        public bool is_active { get; set; }
        public string created_by { get; set; }
        public DateTime created_dt { get; set; }
        public string updated_by { get; set; }
        /// <summary>
        /// Nullable, unlike created_dt, so a row never updated can leave it empty.
        /// </summary>
        public Nullable<DateTime> updated_dt { get; set; }
    }
}
