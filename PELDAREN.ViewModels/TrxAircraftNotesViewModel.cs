/*
 * One note entry tied to an aircraft record through id_trx_aircraft, carrying its text, log_type,
 * wf_sn and audit fields.
 */
using System;

namespace PELDAREN.ViewModels
{
    public class TrxAircraftNotesViewModel
    {
        public string id_trx_aircraft_notes { get; set; }
        public string id_trx_aircraft { get; set; }
        public string wf_sn { get; set; }
        public string log_type { get; set; }
        public string notes { get; set; }
        /// <summary>
        /// Has three states: true, false, or null when never set, so readers must handle null.
        /// </summary>
        public Nullable<bool> is_draft { get; set; }
        public Nullable<bool> is_active { get; set; }
        public string created_by { get; set; }
        public Nullable<System.DateTime> created_date { get; set; }
        public string updated_by { get; set; }
        public Nullable<System.DateTime> updated_date { get; set; }
    }
}
