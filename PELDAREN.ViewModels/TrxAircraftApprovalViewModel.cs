/*
 * Flat record of one approval entry that links an aircraft record, an approval group, a user and a
 * status through string ids, with audit fields.
 */
using System;

namespace PELDAREN.ViewModels
{
    public class TrxAircraftApprovalViewModel
    {
        public string id_trx_aircraft_approval { get; set; }
        public string id_trx_aircraft { get; set; }
        public string id_approval_group { get; set; }
        public string id_user { get; set; }
        public string id_approval_status { get; set; }
        /// <summary>
        /// Because it is nullable, null means unset, which is different from false.
        /// </summary>
        public Nullable<bool> is_active { get; set; }
        public string created_by { get; set; }
        public Nullable<System.DateTime> created_date { get; set; }
        public string updated_by { get; set; }
        public Nullable<System.DateTime> updated_date { get; set; }
    }
}
