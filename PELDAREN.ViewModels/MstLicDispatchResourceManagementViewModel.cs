/*
 * Holds one dispatch resource management record tied to a license id, plus audit fields, as plain
 * properties with no logic.
 */
using System;
using PELDAREN.Models;

namespace PELDAREN.ViewModels
{
    public class MstLicDispatchResourceManagementViewModel
    {
        public string id_trx_dispatch_rsc_mgt { get; set; }
        public string id_trx_license { get; set; }
        public Nullable<System.DateTime> recurrent_date { get; set; }
        public Nullable<System.DateTime> expired_date { get; set; }
        public Nullable<bool> is_history { get; set; }
        public Nullable<bool> is_active { get; set; }
        /// <summary>
        /// The audit fields are plain properties that nothing in this class fills, so the code that
        /// builds the object must set them.
        /// </summary>
        public string created_by { get; set; }
        public Nullable<System.DateTime> created_date { get; set; }
        public string updated_by { get; set; }
        public Nullable<System.DateTime> updated_date { get; set; }
    }
}
