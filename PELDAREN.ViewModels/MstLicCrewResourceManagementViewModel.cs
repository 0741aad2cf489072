/*
 * Holds one crew resource management record tied to a license id; the dates and flags are
 * nullable, so unset values stay null.
 */
using System;
using PELDAREN.Models;

namespace PELDAREN.ViewModels
{
    public class MstLicCrewResourceManagementViewModel
    {
        public string id_trx_crew_rsc_mgt { get; set; }
        public string id_trx_license { get; set; }
        public Nullable<System.DateTime> recurrent_date { get; set; }
        public Nullable<System.DateTime> expired_date { get; set; }
        public Nullable<bool> is_history { get; set; }
        public Nullable<bool> is_active { get; set; }
    }
}
